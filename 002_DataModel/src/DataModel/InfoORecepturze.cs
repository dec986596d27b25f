namespace TelraLia
{
    /// <summary>
    /// Informacja o recepturze pozycji.
    /// </summary>
    public class InfoORecepturze
    {
        /// <summary>
        /// Opis artykułu.
        /// </summary>
        public string ART_Opis { get; set; }

        /// <summary>
        /// Opis receptury.
        /// </summary>
        public string REN_Opis { get; set; }

        /// <summary>
        /// Składniki receptury.
        /// </summary>
        public string REN_Skladniki { get; set; }
    }
}
