namespace TelraLia
{
    /// <summary>
    /// Informacja o wersji ZALTARENMobile.
    /// </summary>
    public static class WersjaNumer
    {
        /// <summary>
        /// Aktualny numer wersji.
        /// </summary>
        public static string Wersja { get { return "48.350"; } }
    }
}
