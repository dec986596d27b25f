namespace TelraLia
{
    /// <summary>
    /// Napis (tłumaczenie) interfejsu aplikacji.
    /// </summary>
    public class Napis
    {
        /// <summary>
        /// Klucz napisu.
        /// </summary>
        public string Klucz { get; set; }

        /// <summary>
        /// Treść napisu w danym języku.
        /// </summary>
        public string Wartosc { get; set; }
    }
}
