using System;

namespace TelraLia
{
    /// <summary>
    /// Kontrahent (klient).
    /// </summary>
    public class Kontrahent
    {
        /// <summary>
        /// ID kontrahenta.
        /// </summary>
        public int KON_ID { get; set; }

        /// <summary>
        /// Nazwa kontrahenta.
        /// </summary>
        public string KON_Nazwa { get; set; }

        /// <summary>
        /// NIP kontrahenta.
        /// </summary>
        public string KON_NIP { get; set; }

        /// <summary>
        /// ID domyślnej formy płatności kontrahenta.
        /// </summary>
        public int KON_FPLID { get; set; }

        /// <summary>
        /// Data ważności karty klienta.
        /// </summary>
        public DateTime KON_DataWaznosciKarty { get; set; }

        /// <summary>
        /// Informacja, czy kontrahent jest usunięty.
        /// </summary>
        public bool KON_CzyUsuniety { get; set; }

        /// <summary>
        /// Informacja, czy kontrahent jest zablokowany.
        /// </summary>
        public bool KON_CzyZablokowany { get; set; }
    }
}
