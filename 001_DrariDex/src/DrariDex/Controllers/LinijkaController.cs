/*
 * Exposes the lines (Linijka) of a bill to Web API clients. Clients can read lines grouped into
 * top lines with their components, add a line, change quantity, discount, kitchen note or serving
 * attributes, and reverse a line. Every action except the parameterless Get and CzyJestZamowione
 * needs a UserID header and a workstation resolved by the inherited StaInfo. Writes go through the
 * shared komendy object, whose OpisBledu is read right after a failed call to fill WynikOperacji.
 * Once those checks pass, write actions answer Ok even when the command fails, so clients must
 * inspect Wynik and OpisBledu rather than the HTTP status.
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
    public class LinijkaController : PodstawaController
    {
        // GET api/<controller>/
        public IHttpActionResult Get()
        {
            // Listing without a bill id is not offered; this overload always answers 404.
            return NotFound();
        }

        // GET api/<controller>/5
        public async Task<IHttpActionResult> Get(long id)
        {
            // Without a UserID header the action falls through to the BadRequest at its end,
            // before STAID is even resolved.
            if (Request.Headers.Contains("UserID"))
            {
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Nie znaleziono stanowiska");
                }

                string OPRID = Request.Headers.GetValues("UserID").First();

                try
                {
                    List<Linijka> linie = new List<Linijka>();

                    await Task.Run(() =>
                    {     
                        using (DataLayer dl = new DataLayer())
                        {
                            var wszystkie = dl.LinijkiRachunku(id, STAID, OPRID);
                            // Only lines with DSL_DSLIDPowiazana equal to 0 become entries of the
                            // response, in the order returned. A child line appears only inside
                            // its parent's sublines, so a child whose parent is not in the result
                            // set is not returned at all.
                            foreach (Linijka item in wszystkie.Where(x=>x.DSL_DSLIDPowiazana == 0).ToList())
                            {
                                // sprawdz czy linijka jest z menu
                                if (item.DSL_DLTID == 2 || item.DSL_DLTID == 3)
                                {
                                    // sprawdz czy są składniki menu
                                    var podlinie = wszystkie.Where(s => s.DSL_DSLIDPowiazana == item.DSL_ID).ToList();
                                    // For line types 2 and 3, every line whose DSL_DSLIDPowiazana
                                    // equals this line's DSL_ID is copied into a Subline; for
                                    // example, a parent with DSL_ID 40 collects the children
                                    // pointing at 40. Lines of other types are added without
                                    // sublines being assigned here.
                                    List<Subline> sublines = new List<Subline>();
                                    foreach (var linia in podlinie)
                                    {
                                        // The child's DSL_CenaSprzedazyBrutto is carried as
                                        // Subline.DSL_Cena, the field that Post later writes into
                                        // Skladniki.
                                        sublines.Add(new Subline()
                                        {
                                            DSL_ID = linia.DSL_ID,
                                            DSL_DSLIDPowiazana = linia.DSL_DSLIDPowiazana,
                                            DSL_ARTID = linia.DSL_ARTID,
                                            DSL_DLTID = linia.DSL_DLTID,
                                            DSL_Cena = linia.DSL_CenaSprzedazyBrutto,
                                            DSL_Ilosc = linia.DSL_Ilosc,
                                            DSL_Zawartosc = linia.DSL_Zawartosc,
                                            DSL_Nazwa = linia.DSL_Nazwa
                                        });
                                    }
                                    item.sublines = sublines;
                                }
                                linie.Add(item);
                            }
                        }
                    });
                    // linie is filled inside Task.Run and read only after the await completes, so
                    // it is not used concurrently.
                    return Ok(linie);
                }
                catch (Exception ex)
                {
                    Logowanie.Get.ZapiszDoLogu(ex.Message);
                    // Any exception while reading or grouping is logged by message only and
                    // answered with 404.
                    return NotFound();
                }

            }
            return BadRequest("Brak usera");
        }

        [HttpGet]
        public IHttpActionResult CzyJestZamowione(long DSLID, long DSRID)
        {
            // Needs no UserID or workstation. The two ids are passed to komendy with DSRID first
            // and DSLID second, the reverse of this action's parameter order.
            return Ok(komendy.CzyJestZamowione(DSRID, DSLID));
        }
        // POST api/<controller>
        [HttpPost]
        public IHttpActionResult Post(Linijka WybranaLinijka)
        {
            if (WybranaLinijka == null)
            {
                return BadRequest("Brak danych linijki");
            }

            WynikOperacji result = new WynikOperacji();

            if (Request.Headers.Contains("UserID"))
            {
                // komenda na backend
                string OPRID = Request.Headers.GetValues("UserID").First();
                // Unlike the other writes, adding a line identifies the workstation by STANR
                // rather than STAID.
                int STANR = StaInfo().STANR;
                if (STANR <= 0)
                {
                    return BadRequest("Nie znaleziono stanowiska");
                }

                // Each Subline carries an Operacja chosen by the client. The ones that change the
                // set are serialised into WybranaLinijka.Skladniki, appended to whatever text it
                // already holds.
                if (WybranaLinijka.sublines != null)
                {
                    // sprawdzam czy są puste operacje wynikające ze składników
                    if (WybranaLinijka.sublines.Where(x => x.Operacja == EnumRodzajPodlinijkiZestawu.Puste).Count() > 0)
                    {
                        // Empty operations are only logged; the filter below skips them together
                        // with Neutralny ones.
                        Logowanie.Get.ZapiszDoLogu("Istnieją pozycje bez wypełnionej operacji na podlinijce");
                    }
                    foreach (var item in WybranaLinijka.sublines.Where(X => X.Operacja != EnumRodzajPodlinijkiZestawu.Neutralny && X.Operacja != EnumRodzajPodlinijkiZestawu.Puste))
                    {
                        // Dodaj writes ADD and UsunNaStole writes DEL. Any other operation hits
                        // continue, which moves to the next subline and skips the three fields
                        // below, so it leaves no trace in Skladniki.
                        switch (item.Operacja)
                        {
                            case EnumRodzajPodlinijkiZestawu.Dodaj:
                                WybranaLinijka.Skladniki += "ADD" + Separator;
                                break;
                            case EnumRodzajPodlinijkiZestawu.UsunNaStole:
                                WybranaLinijka.Skladniki += "DEL" + Separator;
                                break;
                            default:
                                continue;
                        }
                        // Each recorded subline adds four Separator-terminated fields: operation,
                        // article id, price and content. For example, Dodaj with DSL_ARTID 15,
                        // DSL_Cena 3.5 and DSL_Zawartosc 1 yields ADD|15|3.5|1|. InvariantCulture
                        // keeps the decimal point a dot whatever the server culture is.
                        WybranaLinijka.Skladniki += item.DSL_ARTID.ToString() + Separator;
                        WybranaLinijka.Skladniki += item.DSL_Cena.ToString(System.Globalization.CultureInfo.InvariantCulture) + Separator;
                        WybranaLinijka.Skladniki += item.DSL_Zawartosc.ToString(System.Globalization.CultureInfo.InvariantCulture) + Separator;
                    }
                }

                // The UserID header must still be present for this action to run, even when a
                // positive OPR_ID in the body replaces its value.
                if (WybranaLinijka.OPR_ID > 0) // użyj użytkownika z linijki
                {
                    OPRID = WybranaLinijka.OPR_ID.ToString();
                }

                // Wartosc holds what DodajLinijkeAPI returns, and every field of the posted line
                // is forwarded together with the resolved STANR and OPRID.
                result.Wartosc = komendy.DodajLinijkeAPI(
                    WybranaLinijka.DSL_DSRID,
                    WybranaLinijka.DSL_ARTID,
                    WybranaLinijka.DSL_CenaSprzedazyBrutto,
                    WybranaLinijka.DSL_Ilosc,
                    WybranaLinijka.DSL_Zawartosc,
                    WybranaLinijka.CTL_Skrot,
                    WybranaLinijka.DSL_InformacjeDoKuchni,
                    WybranaLinijka.Skladniki,
                    WybranaLinijka.DSL_KolejnoscPodawania,
                    WybranaLinijka.DSL_NrGoscia,
                    WybranaLinijka.DSL_DSLIDPowiazana,
                    STANR,
                    OPRID,
                    WybranaLinijka.DSL_DataZamowienia,
                    WybranaLinijka.DSL_IloscCzesciKrojona,
                    WybranaLinijka.DSL_IloscCzesciDzielona,
                    WybranaLinijka.DSL_IloscTalerzy,
                    false);

                // Here 0 also counts as a failure, whereas the PUT and DELETE actions below treat
                // only negative values as errors.
                if (result.Wartosc <= 0)
                {
                    Logowanie.Get.ZapiszDoLogu($"Bład dodawania linijki {result.Wartosc} do rachunku {WybranaLinijka.DSL_DSRID}");
                    // When komendy gives no OpisBledu text, KomunikatySQL is used as the error
                    // description instead.
                    result.OpisBledu = komendy.OpisBledu;
                    if (result.OpisBledu.Length == 0)
                        result.OpisBledu = komendy.KomunikatySQL;

                }
                else
                {
                    result.Wynik = true;
                    Logowanie.Get.ZapiszDoLogu($"Dodano linijkę {result}");
                }

                return Ok(result);

            }
            return BadRequest("Brak operatora");
        }



        // PUT api/<controller>/5
        [HttpPut]
        public IHttpActionResult ZmienIlos(Linijka linijka)
        {
            if (linijka == null)
            {
                return BadRequest("Brak danych linijki");
            }

            if (Request.Headers.Contains("UserID"))
            {
                string OPRID = Request.Headers.GetValues("UserID").First();
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Nie znaleziono stanowiska");
                }

                WynikOperacji result = new WynikOperacji();
                // DSL_ID and DSL_Ilosc come from the body; the third argument is always 1 here.
                result.Wartosc = komendy.ZmienIloscWLinijce(linijka.DSL_ID, linijka.DSL_Ilosc, 1, OPRID, STAID);

                // Only a negative Wartosc is a failure, so 0 is reported with Wynik true.
                if (result.Wartosc < 0)
                {
                    result.OpisBledu = komendy.OpisBledu;
                }
                else
                {
                    result.Wynik = true;
                }
                Logowanie.Get.ZapiszDoLogu($"Zmiana ilości w linijce {result}");
                return Ok(result);
            }
            // Unlike Post, a missing UserID here gets a BadRequest with no message text.
            Logowanie.Get.ZapiszDoLogu($"Brak operatora");
            return BadRequest();
        }

        [HttpPut]
        [Route("api/linijka/rabat")]
        public IHttpActionResult ZmienRabat(Linijka linijka)
        {
            if (linijka == null)
            {
                return BadRequest("Brak danych linijki");
            }

            if (Request.Headers.Contains("UserID"))
            {
                string OPRID = Request.Headers.GetValues("UserID").First();
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Nie znaleziono stanowiska");
                }

                WynikOperacji result = new WynikOperacji();
                // Only DSL_ID and DSL_FRBID are read from the body; the rest of the posted line is
                // ignored.
                result.Wartosc = komendy.ZmienRabatWLinijce(linijka.DSL_ID, linijka.DSL_FRBID, OPRID, STAID);

                if (result.Wartosc < 0)
                {
                    result.OpisBledu = komendy.OpisBledu;
                }
                else
                {
                    result.Wynik = true;
                }
                Logowanie.Get.ZapiszDoLogu($"Zmiana rabatu w linijce {result}");
                return Ok(result);
            }
            Logowanie.Get.ZapiszDoLogu($"Brak operatora");
            return BadRequest();
        }

        [HttpPut]
        [Route("api/linijka/opis")]
        public IHttpActionResult ZmienOpis(Linijka linijka)
        {
            if (linijka == null) return BadRequest("Brak danych linijki");
            if (Request.Headers.Contains("UserID"))
            {
                string OPRID = Request.Headers.GetValues("UserID").First();
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Nie znaleziono stanowiska");
                }

                WynikOperacji result = new WynikOperacji();
                // DSL_InformacjeDoKuchni from the body is passed as the note for line DSL_ID.
                result.Wartosc = komendy.DodajOpis(linijka.DSL_ID, linijka.DSL_InformacjeDoKuchni, OPRID, STAID);

                if (result.Wartosc < 0)
                {
                    result.OpisBledu = komendy.OpisBledu;
                }
                else
                {
                    result.Wynik = true;
                }
                Logowanie.Get.ZapiszDoLogu($"Zmiana opisu w linijce {result}");
                return Ok(result);
            }
            Logowanie.Get.ZapiszDoLogu($"Brak operatora");
            return BadRequest();
        }

        [HttpPut]
        [Route("api/linijka/atrybuty")]
        public IHttpActionResult ZmienKolejnosc(Linijka linijka)
        {
            if (linijka == null) return BadRequest("Brak danych linijki");
            if (Request.Headers.Contains("UserID"))
            {
                string OPRID = Request.Headers.GetValues("UserID").First();
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Nie znaleziono stanowiska");
                }

                WynikOperacji result = new WynikOperacji();
                // DSL_KolejnoscPodawania and DSL_NrGoscia are always sent together, so a client
                // changing one must still send the current value of the other, or that field's
                // default goes through.
                result.Wartosc = komendy.ZmienAtrybuty(linijka.DSL_ID, linijka.DSL_KolejnoscPodawania, linijka.DSL_NrGoscia, OPRID, STAID);

                if (result.Wartosc < 0)
                {
                    result.OpisBledu = komendy.OpisBledu;
                }
                else
                {
                    result.Wynik = true;
                }
                Logowanie.Get.ZapiszDoLogu($"Zmiana kolejnosci podawania w linijce {result}");
                return Ok(result);
            }
            Logowanie.Get.ZapiszDoLogu($"Brak operatora");
            return BadRequest();
        }

        // DELETE api/<controller>/5
        [HttpDelete]
        public IHttpActionResult Delete(long id, string PowodStorna)
        {
            if (Request.Headers.Contains("UserID"))
            {
                // komenda na backend
                string OPRID = Request.Headers.GetValues("UserID").First();
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Nie znaleziono stanowiska");
                }

                WynikOperacji result = new WynikOperacji();
                // PowodStorna comes from the query string and may be null or empty. It is passed
                // through as is and mentioned in the log only when non-empty.
                result.Wartosc = komendy.Stornuj(id, OPRID, STAID, PowodStorna);

                if (result.Wartosc < 0)
                {
                    result.OpisBledu = komendy.OpisBledu;
                }
                else
                {
                    result.Wynik = true;
                }
                Logowanie.Get.ZapiszDoLogu($"Storno linijki ID {id} {(String.IsNullOrEmpty(PowodStorna) ? "" : "powód " + PowodStorna)} wynik {result}");
                return Ok(result);
            }
            return BadRequest("Brak operatora");
        }
    }
}
