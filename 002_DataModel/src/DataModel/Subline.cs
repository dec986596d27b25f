/*
 * Holds one sub-line of a set: its price, quantity and content, and an operation kind marking it
 * as original, added or removed.
 */
namespace TelraLia
{
    public class Subline
    {
        private EnumRodzajPodlinijkiZestawu m_Operacja;
        public long DSL_ID { get; set; }
        public long DSL_DSLIDPowiazana { get; set; }
        public int ZEL_ID { get; set; }
        public int ZGM_ID { get; set; }
        public int DSL_ARTID { get; set; }
        public byte DSL_DLTID { get; set; }
        public decimal DSL_Cena { get; set; }
        public decimal DSL_Ilosc { get; set; }
        public decimal DSL_Zawartosc { get; set; }
        public string DSL_Nazwa { get; set; }

        public EnumRodzajPodlinijkiZestawu Operacja { get { return m_Operacja; } set { m_Operacja = value; } }
        public bool CzyZwiekszaCene { get; set; }
        public bool CzyZmniejszaCene { get; set; }


        /// <summary>
        /// Adds to the current quantity instead of replacing it, so repeated calls accumulate; for
        /// example 2 plus 1.5 gives 3.5, and a negative argument lowers it.
        /// </summary>
        public void Add(decimal IloscDodawana)
        {
            DSL_Ilosc += IloscDodawana;
        }
    }
}
