namespace TelraLia
{
    /// <summary>
    /// Podpis gościa pod rachunkiem.
    /// </summary>
    public class Podpis
    {
        /// <summary>
        /// ID rachunku.
        /// </summary>
        public long DSRID { get; set; }

        /// <summary>
        /// ID dokumentu.
        /// </summary>
        public long DSNID { get; set; }

        /// <summary>
        /// Obraz podpisu.
        /// </summary>
        public byte[] Dane { get; set; }
    }
}
