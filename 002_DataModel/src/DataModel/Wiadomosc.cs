namespace TelraLia
{
    /// <summary>
    /// Informacja o wiadomości przesłanej przez jednego operatora do drugiego.
    /// </summary>
    public class Wiadomosc
    {
        /// <summary>
        /// ID wiadomości.
        /// </summary>
        public int WIA_ID { get; set; }

        /// <summary>
        /// ID operatora do którego jest przeznaczona wiadomość.
        /// </summary>
        public int WIA_OPRID { get; set; }

        /// <summary>
        /// Nadawca wiadomości.
        /// </summary>
        public string Nadawca { get; set; }

        /// <summary>
        /// Data nadania wiadomości.
        /// </summary>
        public System.DateTime Nadano { get; set; }

        /// <summary>
        /// Treść wiadomości.
        /// </summary>
        public string WIA_Tresc { get; set; }
    }
}
