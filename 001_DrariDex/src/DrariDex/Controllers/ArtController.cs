/*
 * Serves read-only HTTP GET endpoints under api/art that return article, price, discount,
 * set-component, button and screen data for the calling station. Almost every action first reads
 * the station from StaInfo(), inherited from PodstawaController, and answers 400 when the id or
 * number is zero or negative. GetCtl skips that check. The data calls are synchronous, so each
 * action wraps a short-lived DataLayer or DostepDoBazyZALTAREN call in Task.Run and awaits it. Any
 * exception is reduced to its message in the log and returned to the client as 404, so a client
 * cannot tell a failed query from a missing resource.
 */
using TelraLia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace DrariDex.Controllers
{
    public class ArtController : PodstawaController
    {
        [GzipCompression]
        public async Task<IHttpActionResult> Get()
        {           
            // StaInfo() is read once, before any database work. A non-positive STAID refuses the
            // request with 400, and no log entry is written for it, because the logging on the
            // next step comes after the check.
            int staId = StaInfo().STAID;
            if (staId <= 0) 
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            Logowanie.Get.ZapiszDoLogu("Pobieranie artykułów");
            try
            {
                // The DataLayer is created and disposed inside the Task.Run delegate. Its lifetime
                // is therefore confined to the worker thread, and it is released before the result
                // comes back to this method.
                var wynik = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        return komendy.Artykuly(staId);
                    }
                });

                return Ok(wynik);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace or inner exceptions.
                // The client sees a plain 404 whatever went wrong.
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
         }

        public Artykul Get(int id)
        {
            return new Artykul
            {
                ART_ID = id,
                ART_Nazwa = "Generic"
            };
        }

        [Route("api/art/przypisane")]
        [HttpGet]
        public async Task<IHttpActionResult> GetPrzypisane()
        {
            // Same check-then-query pattern as Get(). Unlike Get(), nothing is logged before the
            // query runs.
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            try
            {
                var wynik = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        return komendy.ArtPrzypisane(staId);
                    }
                });

                return Ok(wynik);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/garmaz")]
        [HttpGet]
        public async Task<IHttpActionResult> GetGarmaz()
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            try
            {
                var wynik = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        // Uses the single-argument ArtGarmaz overload, which takes only the
                        // station. GetGarmazById below calls the two-argument overload for one
                        // article.
                        return komendy.ArtGarmaz(staId);
                    }
                });

                return Ok(wynik);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/punkty")]
        [HttpGet]
        public async Task<IHttpActionResult> GetPunkty()
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            try
            {
                var wynik = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        return komendy.ArtykulyPunkty(staId);
                    }
                });

                return Ok(wynik);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/garmaz/{id}")]
        [HttpGet]
        public async Task<IHttpActionResult> GetGarmazById(int id)
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            try
            {
                var wynik = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        // The route id and the station id are passed together, so the lookup is
                        // scoped to this station.
                        return komendy.ArtGarmaz(id, staId);
                    }
                });

                // Only the SXA_Ilosc value is sent back, not the whole record. An exception raised
                // while reading it is handled by the catch below in the same way as a query
                // failure.
                return Ok(wynik.SXA_Ilosc);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/receptura/{id}")]
        [HttpGet]
        public async Task<IHttpActionResult> RecepturaId(Int64 id)
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            try
            {
                InfoORecepturze dane = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        // DSLRecept receives both the recipe article id and the station. The
                        // InfoORecepturze result is returned unchanged.
                        return komendy.DSLRecept(id,staId);
                    }
                });
                return Ok(dane);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/przyciski")]
        [HttpGet]
        public async Task<IHttpActionResult> GetButtons()
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            try
            {
                var wynik = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        // ListaKlawiszyMenu is filtered by station. This differs from the two
                        // raw-SQL button and screen endpoints that follow.
                        return komendy.ListaKlawiszyMenu(staId);
                    }
                });

                return Ok(wynik);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/ekrany")]
        [HttpGet]
        public async Task<IHttpActionResult> GetButtonsDef()
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            // The query text is fixed and contains no request data. The station id checked above
            // is not used in it, so every accepted station gets the same screen list.
            string zapytanie = "select * from fnEKR_EkranyLista()";
            DostepDoBazyZALTAREN pobierzEkrany = new DostepDoBazyZALTAREN();
            try
            {
                var toRet = await Task.Run(() =>
                {
                    return pobierzEkrany.PobierzDataSet(zapytanie, true);
                });

                // Tables[0] is the first result set. If the DataSet holds no tables, indexing
                // throws and the catch turns that into 404. The DataTable itself is handed to Ok
                // for serialization.
                return Ok(toRet.Tables[0]);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/przyciskiekr")]
        [HttpGet]
        public async Task<IHttpActionResult> GetEkrany()
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }
                        
            // Returns button rows except those whose PRZ_KATID belongs to a category with any of
            // KAT_CzyCechaK, KAT_CzyCechaP or KAT_CzyCechaR set to 1. WITH (NOLOCK) reads the
            // category table without shared locks, so rows from uncommitted transactions can
            // affect the filter. As in GetButtonsDef, the station is checked but not used in the
            // query.
            string zapytanie = @"select [PRZ_ID] ,[PRZ_EKRID],[PRZ_EKRIDParent],[PRZ_ARTID],[PRZ_KATID],[PRZ_PozycjaX],[PRZ_PozycjaY],[PRZ_Wysokosc],[PRZ_Szerokosc],[PRZ_Opis]        ,[PRZ_Kolor]
        ,[PRZ_OBRID]
        ,[PRZ_FontName]
        ,[PRZ_FontSize]
        ,[PRZ_CzyFontBold]
        ,[PRZ_CzyFontItalic]
        ,[PRZ_CzyFontUnderline]
        ,[PRZ_FontColor]
        ,[Usun]
        ,[PRZ_CzyAutomatycznaNazwa]
        ,[PRZ_CzyAutomatycznaCena]   from fnPRZ_PrzyciskiLista() where PRZ_KATID NOT IN(SELECT KAT_ID FROM dbo.KAT_Kategorie WITH (NOLOCK) WHERE KAT_CzyCechaK=1 OR KAT_CzyCechaP=1 OR KAT_CzyCechaR=1)";
            // A new DostepDoBazyZALTAREN is created per request and is captured by the Task.Run
            // delegate below.
            DostepDoBazyZALTAREN pobierzEkrany = new DostepDoBazyZALTAREN();
            try
            {
                var toRet = await Task.Run(() =>
                {
                    return pobierzEkrany.PobierzDataSet(zapytanie, true);
                });

                return Ok(toRet.Tables[0]);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/axk")]
        [HttpGet]
        public async Task<IHttpActionResult> GetAxk()
        {
            // The station check only gates access. ListaAXK takes no station argument, so every
            // accepted station receives the same list.
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            try
            {
                var wynik = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        return komendy.ListaAXK();
                    }
                });

                return Ok(wynik);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/akk")]
        [HttpGet]
        public async Task<IHttpActionResult> GetAKK()
        {
            // Same as GetAxk: the station is checked, but ListaAKK is called without it.
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }

            try
            {
                var wynik = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        return komendy.ListaAKK();
                    }
                });

                return Ok(wynik);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/rabaty")]
        [HttpGet]
        public async Task<IHttpActionResult> GetDiscounts()
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }
            // The log entry records the station id before the query runs. If the query fails, the
            // log therefore shows this line followed by the exception message.
            Logowanie.Get.ZapiszDoLogu(string.Format("Pobieranie listy rabatów dla stanowiska o id: {0}", staId));
            try
            {
                var rabaty = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        return komendy.ListaFRB(staId);
                    }
                });

                return Ok(rabaty);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/celfull")]
        [HttpGet]
        [GzipCompression]
        public async Task<IHttpActionResult> GetCEL()
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }
            Logowanie.Get.ZapiszDoLogu(string.Format("Pobieranie listy pełnej cenników dla stanowiska o id: {0}", staId));
            try
            {
                var cennik = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        // Calls ListaCen for the station. GetCEN below calls ListaCennikow and
                        // writes the same log text, so the log alone does not show which of the
                        // two ran.
                        return komendy.ListaCen(staId);
                    }
                });

                return Ok(cennik);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/cen")]
        [HttpGet]
        public async Task<IHttpActionResult> GetCEN()
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }
            Logowanie.Get.ZapiszDoLogu(string.Format("Pobieranie listy pełnej cenników dla stanowiska o id: {0}", staId));
            try
            {
                var cennik = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        return komendy.ListaCennikow(staId);
                    }
                });

                return Ok(cennik);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/ctl")]
        [HttpGet]
        public async Task<IHttpActionResult> GetCtl()
        {
            // No StaInfo() check here: any caller reaches ListaCTL, and nothing is logged unless
            // it fails.
            try
            {
                var ctl = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        return komendy.ListaCTL();
                    }
                });

                return Ok(ctl);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/zelv2/{artid}")]
        [HttpGet]
        public async Task<IHttpActionResult> SkladnikiZestawowARTID(Int64 artid)
        {            
            // Reads STANR (the station number) rather than STAID, because LinijkiZestawu is keyed
            // by number. A non-positive number is refused.
            int staNr = StaInfo().STANR;
            if (staNr <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }
            Logowanie.Get.ZapiszDoLogu(string.Format("Pobieranie listy dodatków dla stanowiska o nr: {0}", staNr));
            try
            {
                // Starts as an empty list and is replaced inside the delegate through the closure.
                // If LinijkiZestawu throws, the catch returns 404 instead of this empty list.
                IEnumerable<LinijkaZestawu> wynik = new List<LinijkaZestawu>();

                await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        // StaInfo() is called again on the worker thread rather than reusing
                        // staNr. The Int64 article id is converted to text because LinijkiZestawu
                        // takes it as a string.
                        wynik = komendy.LinijkiZestawu(StaInfo().STANR, artid.ToString());
                    }
                });
                return Ok(wynik);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/zelv2")]
        [HttpGet]
        [GzipCompression]
        public async Task<IHttpActionResult> SkladnikiZestawow2()
        {            
            try
            {
                // The station check sits inside the try here, unlike the other actions. An
                // exception thrown by StaInfo() itself is therefore logged and mapped to 404
                // rather than escaping.
                int staId = StaInfo().STAID;
                if (staId <= 0)
                {
                    return BadRequest("Nie znaleziono stanowiska");
                }
                Logowanie.Get.ZapiszDoLogu(string.Format("Pobieranie listy składników zestawów dla stanowiska id: {0}", staId));

                var wynik = new List<LinijkaZestawu>();
              
                // One DataLayer serves all three steps: the set-article lookup, the per-article
                // line queries on the worker thread, and the colour lookup. The using block
                // encloses the await, so disposal waits until the Task.Run has finished.
                using (DataLayer komendy = new DataLayer())
                {
                    // ToList materializes the set article ids on this thread before the worker
                    // loop enumerates them.
                    var listawgzestawy = komendy.ArtykulyZestawy().ToList();

                    wynik = await Task.Run(() =>
                    {
                        var temp = new List<LinijkaZestawu>();

                        // Issues one LinijkiZestawu query per set article and concatenates the
                        // results in article order. For example, three set articles returning 2, 0
                        // and 4 lines give a 6-element list.
                        foreach (var art in listawgzestawy)
                        {
                            temp.AddRange(komendy.LinijkiZestawu(StaInfo().STANR, art.ToString()));
                        }

                        return temp;
                    });



                    // Colours are attached only after every line has been collected, using a
                    // single ArtKolor call instead of one call per line.
                    var artlisColors = komendy.ArtKolor();
                    foreach (var lz in wynik)
                    {
                        // Each line does a linear search of the colour list, so the cost is lines
                        // times colour entries. If an ART_ID appears more than once, the first
                        // entry wins.
                        var kolorx = artlisColors.Where(x => x.ART_ID == lz.ZEL_ARTID).FirstOrDefault();
                        if (kolorx != null)
                        {
                            // A null colour becomes the default value of its type. Lines with no
                            // matching article keep whatever ART_Kolor LinijkiZestawu gave them.
                            lz.ART_Kolor = kolorx.ART_Kolor.GetValueOrDefault(); 
                        }
                    }


                }

                return Ok(wynik);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/zgm")]
        [HttpGet]
        public async Task<IHttpActionResult> GrupyModyfikacji()
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }
            Logowanie.Get.ZapiszDoLogu(string.Format("Pobieranie grup modyfikacji dla stanowiska o id: {0}", staId));
            try
            {
                var grupy = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        // GrupyModyfikacji is filtered by the checked station id, and its result
                        // is returned unchanged.
                        return komendy.GrupyModyfikacji(staId);
                    }
                });

                return Ok(grupy);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }

        [Route("api/art/aru")]
        [HttpGet]
        public async Task<IHttpActionResult> Aru()
        {
            int staId = StaInfo().STAID;
            if (staId <= 0)
            {
                return BadRequest("Nie znaleziono stanowiska");
            }
            Logowanie.Get.ZapiszDoLogu(string.Format("Pobieranie ARU dla stanowiska o id: {0}", staId));
            try
            {
                var ukryte = await Task.Run(() =>
                {
                    using (DataLayer komendy = new DataLayer())
                    {
                        // ARU is called with the station id, and its result is passed straight to
                        // Ok with no further processing.
                        return komendy.ARU(staId);
                    }
                });

                return Ok(ukryte);
            }
            catch (Exception ex)
            {
                Logowanie.Get.ZapiszDoLogu(ex.Message);
                return NotFound();
            }
        }
    }
}
