namespace TelraLia
{
    /// <summary>
    /// Operator (kelner) systemu.
    /// </summary>
    public class Operator
    {
        /// <summary>
        /// ID operatora. -1 gdy terminal nie jest na liście stanowisk.
        /// </summary>
        public int OPR_ID { get; set; }

        /// <summary>
        /// Skrót operatora.
        /// </summary>
        public string OPR_Skrot { get; set; }

        /// <summary>
        /// Imię operatora.
        /// </summary>
        public string OPR_Imie { get; set; }

        /// <summary>
        /// Nazwisko operatora.
        /// </summary>
        public string OPR_Nazwisko { get; set; }

        /// <summary>
        /// ID języka operatora.
        /// </summary>
        public int OPR_JEZID { get; set; }

        /// <summary>
        /// Skrót języka operatora.
        /// </summary>
        public string JEZ_Skrot { get; set; }
    }
}
