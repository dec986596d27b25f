namespace TelraLia
{
    /// <summary>
    /// Informacja o zmianie ustawienia napiwków dla rachunku.
    /// </summary>
    public class ZmianaNapiwku
    {
        /// <summary>
        /// Both IDs default to 0. FRBID is an int, like Rachunek.DSR_FRBID.
        /// </summary>
        private long m_DSRID;
        private int m_FRBID;

        /// <summary>
        /// ID rachunku.
        /// </summary>
        public long DSRID { get { return m_DSRID; } set { m_DSRID = value; } }

        /// <summary>
        /// ID rabatu.
        /// </summary>
        public int FRBID { get { return m_FRBID; } set { m_FRBID = value; } }
    }
}
