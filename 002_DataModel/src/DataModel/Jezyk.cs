namespace TelraLia
{
    /// <summary>
    /// Język interfejsu.
    /// </summary>
    public class Jezyk
    {
        /// <summary>
        /// ID języka.
        /// </summary>
        public int JEZ_ID { get; set; }

        /// <summary>
        /// Skrót języka.
        /// </summary>
        public string JEZ_Skrot { get; set; }

        /// <summary>
        /// Nazwa języka.
        /// </summary>
        public string JEZ_Nazwa { get; set; }

        /// <summary>
        /// Kod ISO języka.
        /// </summary>
        public string JEZ_KODISO { get; set; }
    }
}
