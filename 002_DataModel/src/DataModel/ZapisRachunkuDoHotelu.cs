namespace TelraLia
{
    /// <summary>
    /// Informacja dla zapisu rachunku na wskazana kontrahenta hotelowego.
    /// </summary>
    public class ZapisRachunkuDoHotelu
    {
        /// <summary>
        /// A long, matching Rachunek.DSR_ID. All IDs here default to 0 when not set.
        /// </summary>
        public long DSRID { get; set; }

        /// <summary>
        /// ID kontrahenta hotelowego.
        /// </summary>
        public long RZNID { get; set; }

        /// <summary>
        /// ID pobytu hotelowego.
        /// </summary>
        public long RZLID { get; set; }

        /// <summary>
        /// ID zapisu kontrahenta hotelowego - KONTRAHENT.
        /// </summary>
        public int KONID { get; set; }
        public long RZMID { get; set; }

        /// <summary>
        /// ID formy płatności.
        /// </summary>
        public byte FPLID { get; set; }
        public string Pokoj { get; set; }
        /// <summary>
        /// Closing type ID as an int, matching TypZamkniecia.TZR_ID. Pokoj above is free text with
        /// no format check.
        /// </summary>
        public int TZRID { get; set; }
    }
}
