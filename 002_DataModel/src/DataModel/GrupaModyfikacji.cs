namespace TelraLia
{
    /// <summary>
    /// Grupa modyfikacji (wyboru składników) zestawu.
    /// </summary>
    public class GrupaModyfikacji
    {
        /// <summary>
        /// ID zestawu.
        /// </summary>
        public int ZEN_ID { get; set; }

        /// <summary>
        /// ID artykułu zestawu.
        /// </summary>
        public int ART_ID { get; set; }

        /// <summary>
        /// ID grupy modyfikacji.
        /// </summary>
        public int ZGM_ID { get; set; }

        /// <summary>
        /// Skrót grupy.
        /// </summary>
        public string ZGM_Skrot { get; set; }

        /// <summary>
        /// Nazwa grupy.
        /// </summary>
        public string ZGM_Nazwa { get; set; }

        /// <summary>
        /// Minimalna ilość składników do wybrania.
        /// </summary>
        public int ZGM_MinIloscDoWybrania { get; set; }

        /// <summary>
        /// Maksymalna ilość składników do wybrania.
        /// </summary>
        public int ZGM_MaxIloscDoWybrania { get; set; }
    }
}
