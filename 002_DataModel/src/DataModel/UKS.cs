namespace TelraLia
{
    /// <summary>
    /// Informacja o układzie stolików.
    /// </summary>
    public class UKS
    {
        /// <summary>
        /// Identyfikator układu stolików.
        /// </summary>
        public int UKS_ID { get; set; }

        /// <summary>
        /// Nazwa układu stolików.
        /// </summary>
        public string UKS_Nazwa { get; set; }

        /// <summary>
        /// ID grupy spotkań specjalnych powiązanych z danym układem stolików.
        /// </summary>
        public int UKS_SSGID { get; set; }

        /// <summary>
        /// Informuje, czy układ stolików jest domyślny.
        /// </summary>
        public bool UKS_CzyDomyslny { get; set; }

        /// <summary>
        /// ID podkładu obrazka powiązanego z układem stolików.
        /// </summary>
        public int UKS_PodkladObrazkaID { get; set; }

        /// <summary>
        /// Szerokość krzesła przy stoliku. Istotne tylko przy edycji układu stolików.
        /// </summary>
        public int UKS_SzerokoscKrzesla { get; set; }

        /// <summary>
        /// Skala boku X rozmieszczenia stolików.
        /// </summary>
        public decimal UKS_SkalaX { get; set; }

        /// <summary>
        /// Skala boku Y rozmieszczenia stolików.
        /// </summary>
        public decimal UKS_SkalaY { get; set; }
    }
}
