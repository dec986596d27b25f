/*
 * Holds what StaInfo resolved for a workstation: STAID, STANR and a flag set when no STAID above
 * zero was found; a fresh instance holds 0, 0 and false.
 */
using System;
using System.Web;

namespace DrariDex.Controllers
{
    public class InformacjaOStanowisku
    {
        private int m_STAID;
        private int m_STANR;
        private Boolean m_CzyBrakPrzypisanego;

        public int STAID { get => m_STAID; set => m_STAID = value; }
        public int STANR { get => m_STANR; set => m_STANR = value; }
        public bool CzyBrakPrzypisanego { get => m_CzyBrakPrzypisanego; set => m_CzyBrakPrzypisanego = value; }
    }
}
