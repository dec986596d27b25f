namespace TelraLia
{
    /// <summary>
    /// Kategoria artykułów.
    /// </summary>
    public class Kategoria
    {
        /// <summary>
        /// ID kategorii.
        /// </summary>
        public int KAT_ID { get; set; }

        /// <summary>
        /// Numer kategorii.
        /// </summary>
        public int KAT_Nr { get; set; }

        /// <summary>
        /// Nazwa kategorii.
        /// </summary>
        public string KAT_Nazwa { get; set; }

        /// <summary>
        /// ID grupy kategorii.
        /// </summary>
        public int KAT_KGRID { get; set; }

        /// <summary>
        /// ID kategorii nadrzędnej.
        /// </summary>
        public int KAT_KATIDNadrzednej { get; set; }

        /// <summary>
        /// Kolor kategorii.
        /// </summary>
        public int KAT_Kolor { get; set; }

        /// <summary>
        /// Informacja, czy dla pozycji z kategorii wymuszany jest opis do kuchni.
        /// </summary>
        public bool KAT_CzyWymuszacOpisDoKuchni { get; set; }
    }
}
