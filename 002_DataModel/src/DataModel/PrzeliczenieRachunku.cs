namespace TelraLia
{
    /// <summary>
    /// Dane do przeliczenia rachunku przed zamknięciem.
    /// </summary>
    public class PrzeliczenieRachunku
    {
        /// <summary>
        /// ID rachunku.
        /// </summary>
        public long DSRID { get; set; }

        /// <summary>
        /// ID formy rabatowania.
        /// </summary>
        public int FRBID { get; set; }

        /// <summary>
        /// Informacja, czy rachunek ma wartość ustaloną.
        /// </summary>
        public bool CzyWartoscUstalona { get; set; }

        /// <summary>
        /// Wartość ustalona.
        /// </summary>
        public decimal WartoscUstalona { get; set; }

        /// <summary>
        /// Informacja, czy do rachunku dodawany jest napiwek.
        /// </summary>
        public bool CzyNapiwek { get; set; }

        /// <summary>
        /// Kwota napiwku.
        /// </summary>
        public decimal KwotaNapiwku { get; set; }

        /// <summary>
        /// ID formy płatności.
        /// </summary>
        public byte FPLID { get; set; }
    }
}
