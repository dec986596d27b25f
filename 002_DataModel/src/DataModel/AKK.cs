namespace TelraLia
{
    /// <summary>
    /// Kod kreskowy artykułu.
    /// </summary>
    public class AKK
    {
        /// <summary>
        /// ID artykułu.
        /// </summary>
        public int AKK_ARTID { get; set; }

        /// <summary>
        /// ID typu kodu.
        /// </summary>
        public int AKK_AKTID { get; set; }

        /// <summary>
        /// Zawartość dla kodu.
        /// </summary>
        public decimal AKK_Zawartosc { get; set; }

        /// <summary>
        /// Kod kreskowy.
        /// </summary>
        public string AKK_Kod { get; set; }
    }
}
