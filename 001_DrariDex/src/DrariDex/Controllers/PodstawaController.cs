/*
 * Base class for the API controllers. It resolves the calling workstation from the Authorization
 * header and supplies shared state: the Separator used to build Skladniki and one KomendySQL
 * instance per controller object. StaInfo checks SchowekKontrolerow first and falls back to
 * DataLayer, caching only resolved workstations.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace DrariDex.Controllers
{
    public class PodstawaController : ApiController
    {

        protected string Separator = "|";
        protected KomendySQL komendy = new KomendySQL();

        /// <summary>
        /// Returns a default object, with STAID and STANR set to 0, whenever the header is absent
        /// or empty; callers treat this as "no workstation" through their STAID or STANR check.
        /// </summary>
        protected InformacjaOStanowisku StaInfo()
        {
            if (!Request.Headers.Contains("Authorization"))
            {
                Logowanie.Get.ZapiszDoLogu("Brak nagłowka Authorization");
                return new InformacjaOStanowisku();
            }
            InformacjaOStanowisku info = new InformacjaOStanowisku();
            info.CzyBrakPrzypisanego = false;
            string ID = string.Empty;
            try
            {
                ID = Request.Headers.GetValues("Authorization").First();
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu("Brak Authorization by pobrać STA_ID " + ex.Message);
                return new InformacjaOStanowisku();
            }
            if (!String.IsNullOrEmpty(ID))
            {
                info = SchowekKontrolerow.Znajdz(ID);
                if (info == null)
                {
                    info = new InformacjaOStanowisku();
                    using (DataLayer dl = new DataLayer())
                    {
                        info.STAID = dl.StaID(ID);
                        info.STANR = dl.StaNr(ID);
                        info.CzyBrakPrzypisanego = false;
                    }
                    // Only a lookup with STAID above 0 is cached, so an unassigned header value is
                    // queried and logged again on every request.
                    if (info.STAID <= 0)
                    {
                        info.CzyBrakPrzypisanego = true;
                        Logowanie.Get.ZapiszDoLogu("Brak przypisanego stanowiska " + ID);
                    }
                    else
                    {
                        SchowekKontrolerow.Dopisz(ID, info);
                    }
                }
            }
            
            return info;
        }
    }
}
