namespace TelraLia
{
    /// <summary>
    /// Typ linijki cennika.
    /// </summary>
    public class CTL
    {
        /// <summary>
        /// ID typu linijki cennika.
        /// </summary>
        public int CTL_ID { get; set; }

        /// <summary>
        /// Numer.
        /// </summary>
        public int CTL_Nr { get; set; }

        /// <summary>
        /// Skrót.
        /// </summary>
        public string CTL_Skrot { get; set; }

        /// <summary>
        /// Nazwa.
        /// </summary>
        public string CTL_Nazwa { get; set; }
    }
}
