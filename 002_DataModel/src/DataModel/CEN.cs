namespace TelraLia
{
    /// <summary>
    /// Cennik.
    /// </summary>
    public class CEN
    {
        /// <summary>
        /// ID cennika.
        /// </summary>
        public int CEN_ID { get; set; }

        /// <summary>
        /// Numer cennika.
        /// </summary>
        public int CEN_Nr { get; set; }

        /// <summary>
        /// Nazwa cennika.
        /// </summary>
        public string CEN_Nazwa { get; set; }
    }
}
