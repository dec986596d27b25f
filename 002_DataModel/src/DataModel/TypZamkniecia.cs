namespace TelraLia
{
    /// <summary> 
    /// Informacja o typie zamknięcia rachunku.
    /// </summary>
    public class TypZamkniecia
    {
        /// <summary>
        /// ID typu zamknięcia.
        /// </summary>
        public int TZR_ID { get; set; }

        /// <summary>
        /// Skrócona nazwa typu zamknięcia.
        /// </summary>
        public string TZR_Skrot { get; set; }

        /// <summary>
        /// Nazwa typu zamknięcia.
        /// </summary>
        public string TZR_Nazwa { get; set; }

        /// <summary>
        /// Informuje czy typ zamknięcia jest paragonem.
        /// </summary>
        public bool TZRCzyParagon { get; set; }

        /// <summary>
        /// Informuje czy typ zamknięcia jest rachunkiem.
        /// </summary>
        public bool TZR_CzyRachunek { get; set; }

        /// <summary>
        /// Informuje czy typ zamknięcia jest fakturą.
        /// </summary>
        public bool TZR_CzyFaktura { get; set; }

        /// <summary>
        /// Informuje czy dany typ zamknięcia jest zastrzeżony.
        /// </summary>
        public bool TZR_CzyZastrzezony { get; set; }
    }
}
