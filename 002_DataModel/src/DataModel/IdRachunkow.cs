namespace TelraLia
{
    /// <summary>
    /// Dane do dzielenia i łączenia rachunków.
    /// </summary>
    public class IdRachunkow
    {
        /// <summary>
        /// ID rachunku.
        /// </summary>
        public long DSR_ID { get; set; }

        /// <summary>
        /// Ilość.
        /// </summary>
        public int Ile { get; set; }

        /// <summary>
        /// Dane operacji.
        /// </summary>
        public string Dane { get; set; }

        /// <summary>
        /// ID operatora.
        /// </summary>
        public int OPR_ID { get; set; }
    }
}
