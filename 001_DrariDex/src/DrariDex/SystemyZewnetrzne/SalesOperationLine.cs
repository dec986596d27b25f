namespace DrariDex.SystemyZewnetrzne
{
    /// <summary>
    /// Pozycja operacji sprzedaży dla systemu kart klienta.
    /// </summary>
    public class SalesOperationLine
    {
        /// <summary>
        /// ID linijki rachunku.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// ID artykułu.
        /// </summary>
        public int ArticleId { get; set; }

        /// <summary>
        /// Ilość.
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Cena sprzedaży brutto.
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Zawartość.
        /// </summary>
        public decimal Content { get; set; }

        /// <summary>
        /// Stawka VAT w procentach.
        /// </summary>
        public decimal VATRate { get; set; }

        /// <summary>
        /// Opis pozycji.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Punkty za pozycję.
        /// </summary>
        public int Points { get; set; }
    }
}
