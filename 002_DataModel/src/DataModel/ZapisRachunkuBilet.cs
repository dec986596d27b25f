namespace TelraLia
{
    /// <summary>
    /// Informacja dla zapisu rachunku na wskazany rachunek z modułu biletów.
    /// </summary>
    public class ZapisRachunkuBilet
    {
        /// <summary>
        /// Informacja o wybranym bilecie dla zapisu rachunku.
        /// </summary>
        public string Bilet { get; set; }

        /// <summary>
        /// ID rachunku.
        /// </summary>
        public long DSRID { get; set; }

        /// <summary>
        /// ID kategorii imprezy.
        /// </summary>
        public int KATIDIMprez { get; set; }

        /// <summary>
        /// ID rabatu imprezy.
        /// </summary>
        public short FRBIDIMprez { get; set; }

        /// <summary>
        /// ID formy płatności.
        /// </summary>
        public byte FPLID { get; set; }
        /// <summary>
        /// FRBIDIMprez is a short while Rabat.FRB_ID is an int. FPLID is a byte, so large IDs do
        /// not fit.
        /// </summary>
        public int TZRID { get; set; }
    }
}
