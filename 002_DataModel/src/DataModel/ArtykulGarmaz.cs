namespace TelraLia
{
    /// <summary>
    /// Stan garmażerki (artykułu przygotowanego) na grupie stanowisk.
    /// </summary>
    public class ArtykulGarmaz
    {
        /// <summary>
        /// ID artykułu.
        /// </summary>
        public int SXA_ARTID { get; set; }

        /// <summary>
        /// Dostępna ilość.
        /// </summary>
        public decimal SXA_Ilosc { get; set; }

        /// <summary>
        /// Informacja, czy artykuł jest objęty stanem garmażerki.
        /// </summary>
        public bool SXA_CzyWybrany { get; set; }
    }
}
