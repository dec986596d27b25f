namespace TelraLia
{
    /// <summary>
    /// Meldunek gościa hotelowego (do obciążenia pokoju).
    /// </summary>
    public class Meldunek
    {
        /// <summary>
        /// ID meldunku.
        /// </summary>
        public long RZM_ID { get; set; }

        /// <summary>
        /// ID rezerwacji.
        /// </summary>
        public long RZN_ID { get; set; }

        /// <summary>
        /// ID kontrahenta rezerwacji.
        /// </summary>
        public int RZN_KONID { get; set; }

        /// <summary>
        /// Nazwa zasobu (pokoju).
        /// </summary>
        public string ZAS_Nazwa { get; set; }

        /// <summary>
        /// Opis meldunku (gość).
        /// </summary>
        public string Opis { get; set; }

        /// <summary>
        /// Identyfikatory rozdzielone znakiem |.
        /// </summary>
        public string Ids { get; set; }

        /// <summary>
        /// Pozostały limit obciążenia.
        /// </summary>
        public decimal PozostalyLimit { get; set; }
    }
}
