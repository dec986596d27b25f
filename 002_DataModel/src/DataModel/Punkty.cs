namespace TelraLia
{
    /// <summary>
    /// Informacje dotyczące punktów lojalnościowych związanych z liniami rachunku.
    /// </summary>
    public class Punkty
    {
        /// <summary>
        /// A new instance holds zero points and ART_ID 0. The counts are plain ints with no range
        /// check, so negative values pass through as given.
        /// </summary>
        private int m_PunktyPlus;
        private int m_PunktyMinus;
        private int m_ART_ID;

        /// <summary>
        /// Ilość punktów na plusie. Punkty są do wykorzystania.
        /// </summary>
        public int PunktyPlus { get { return m_PunktyPlus; } set { m_PunktyPlus = value; } }

        /// <summary>
        /// Ilość punktów na minusie. Punkty są dodane do kwoty do zapłaty.
        /// </summary>
        public int PunktyMinus { get { return m_PunktyMinus; } set { m_PunktyMinus = value; } }

        /// <summary>
        /// ID pozycji na stole.
        /// </summary>
        public int ART_ID { get { return m_ART_ID; } set { m_ART_ID = value; } }
    }
}
