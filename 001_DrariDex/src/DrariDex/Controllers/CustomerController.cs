/*
 * Serves customer (Kontrahent) data over Web API. One action returns the full list, and the other
 * looks up customers by card number for the calling workstation. Both actions first resolve STAID
 * through the inherited StaInfo and answer BadRequest when it is zero or less. They then run the
 * blocking DataLayer call on the thread pool and turn any exception into a logged 404.
 */
using TelraLia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace DrariDex.Controllers
{
    public class CustomerController : PodstawaController
    {
        [GzipCompression]
        public async Task <IHttpActionResult> Get()
        {
            // STAID only gates this action and appears in the log; the list query itself is called
            // without a workstation.
            int STAID = StaInfo().STAID;
            if (STAID <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            Logowanie.Get.ZapiszDoLogu($"Pobieranie listy kontrahentów dla stanowiska o id: {STAID}");
            
            try
            {
                IEnumerable<Kontrahent> kontrahenci = await Task.Run(() =>
                    {
                        using (DataLayer dl = new DataLayer())
                        {
                            return dl.ListaKontrahentow();
                        }
                    }
                );
                return Ok(kontrahenci);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [HttpGet]
        [Route("api/customer/karta/{numer}")]
        public async Task<IHttpActionResult> OdczytajKarte(string numer)
        {
            int STAID = StaInfo().STAID;
            if (STAID <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            Logowanie.Get.ZapiszDoLogu($"Pobieranie kontrahenta dla karty: {numer}");
            try
            {
                List<Kontrahent> szukane = await Task.Run(() =>
                {
                using (DataLayer dl = new DataLayer())
                {
                    // ToList runs the query inside the using block, so the rows are read before
                    // the DataLayer is disposed; the card number and STAID go to the lookup
                    // unchanged.
                    return dl.OdczytajKarteKlienta(numer, STAID).ToList();
                }
                }
                );
                return Ok(szukane);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }

        }
    }
}
