namespace TelraLia
{
    /// <summary>
    /// Forma płatności dostępna na stanowisku.
    /// </summary>
    public class FormaPlatnosci
    {
        /// <summary>
        /// ID formy płatności.
        /// </summary>
        public int FPL_ID { get; set; }

        /// <summary>
        /// Numer formy płatności.
        /// </summary>
        public int FPL_Nr { get; set; }

        /// <summary>
        /// Nazwa formy płatności.
        /// </summary>
        public string FPL_Nazwa { get; set; }

        /// <summary>
        /// ID typu formy płatności.
        /// </summary>
        public int FPL_FPTID { get; set; }

        /// <summary>
        /// ID sposobu autoryzacji transakcji.
        /// </summary>
        public byte FPL_SAUID { get; set; }

        /// <summary>
        /// ID typu zamknięcia rachunku wymuszanego przez formę płatności.
        /// </summary>
        public int? FPL_TZRID { get; set; }

        /// <summary>
        /// Informacja, czy forma płatności jest zastrzeżona.
        /// </summary>
        public bool FPL_CzyZastrzezona { get; set; }
    }
}
