namespace TelraLia
{
    /// <summary>
    /// Informacje o zależności stolika do rachunku.
    /// </summary>
    public class StoXRach 
    {
        /// <summary>
        /// ID rachunku - DSR.
        /// </summary>
        public long DSR_ID { get; set; }

        /// <summary>
        /// Nr rachunku.
        /// </summary>
        public int DSR_NrRachunku { get; set; }

        /// <summary>
        /// Kwota rachunku.
        /// </summary>
        public decimal DSR_KwotaRachunku { get; set; }

        /// <summary>
        /// Nazwisko i imię przypisane do rachunku.
        /// </summary>
        public string OPR_NazwiskoIImie { get; set; }

        /// <summary>
        /// Numer stolika.
        /// </summary>
        public int STO_Nr { get; set; }

        /// <summary>
        /// ID stolika.
        /// </summary>
        public int DSR_STOID { get; set; }
    }
}
