/*
 * Exposes a Web API controller for working with bills: listing and opening them, recalculating,
 * closing, splitting and merging, locking, and passing bill data to outside systems. Almost every
 * action follows the same sequence. It reads the operator id from the first "UserID" request
 * header, then resolves the calling terminal through the inherited StaInfo(). It rejects the
 * request when no terminal is found, and only then hands the work to the shared komendy object or
 * a short-lived DataLayer. Several closing actions chain stored steps in a fixed order (describe,
 * DSR_Wyjscie, close by payment form) and stop at the first step that reports failure. Results
 * come back as Ok with a bool, id, string or list, while missing headers or data give BadRequest.
 */
using Newtonsoft.Json;
using DrariDex.SystemyZewnetrzne;
using TelraLia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace DrariDex.Controllers
{
    /// <summary>
    /// StaInfo(), komendy and Separator are not declared in this class, so they come from
    /// PodstawaController. Each action relies on them being ready before it runs.
    /// </summary>
    public class RachunekController : PodstawaController
    {
        /// <summary>
        /// Conventional GET on the controller route with no extra segment. Lists bills for the
        /// current terminal and operator, passing the header value on as a string without
        /// converting it to a number.
        /// </summary>
        public async Task<IHttpActionResult> Get()
        {
            // Without the header the method goes straight to the final BadRequest. No terminal
            // lookup or logging happens in that case.
            if (Request.Headers.Contains("UserID"))
            {
                string OPRID = Request.Headers.GetValues("UserID").First();
                // This action checks StaInfo().STANR, while the other actions in this controller
                // check STAID. A value of zero or below means the terminal is not on the station
                // list.
                int STANR = StaInfo().STANR;
                if (STANR <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu(string.Format("Pobieranie listy rachunków dla stanowiska o nr: {0}", STANR));
                try
                {
                    // Any exception from the listing is logged by its message only and reported to
                    // the client as 404, not as a server error.
                    return Ok<List<Rachunek>>(komendy.ListaRachunkow(STANR, OPRID));
                }
                catch (Exception z)
                {
                    Logowanie.Get.ZapiszDoLogu(z.Message);
                    return NotFound();
                }
            }
            else
            {
                return BadRequest("Brak uzytkownika w zapytaniu");
            }
        }

        /// <summary>
        /// Returns the opening types configured for the terminal, looked up by STAID through
        /// komendy. The call runs synchronously even though the action is declared async.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/typy")]
        public async Task<IHttpActionResult> TypyOtwarcia()
        {
            int STAID = StaInfo().STAID;
            if (STAID <= 0)
            {
                return BadRequest("Brak terminala na liście stanowisk");
            }
            try
            {
                IEnumerable<TypOtwarcia> LT = komendy.TypyOtwarcia(STAID);

                return Ok<IEnumerable<TypOtwarcia>>(LT);
            }
            catch (Exception z)
            {
                Logowanie.Get.ZapiszDoLogu(z.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Closing types are read on a thread-pool thread through Task.Run. A new DataLayer is
        /// built for this one call and disposed as soon as the lambda returns its result.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/typyz")]
        public async Task<IHttpActionResult> TypyZamkniecia()
        {
            int STAID = StaInfo().STAID;
            if (STAID <= 0)
            {
                return BadRequest("Brak terminala na liście stanowisk");
            }
            try
            {
                // If DL.TypyZamkniecia throws inside Task.Run, the exception resurfaces at this
                // await. It is then caught below and turned into a 404.
                IEnumerable<TypZamkniecia> LT = await Task.Run<IEnumerable<TypZamkniecia>>(() =>
                {
                    using (DataLayer DL = new DataLayer())
                    {
                        return DL.TypyZamkniecia(STAID);
                    }
                });
                return Ok<IEnumerable<TypZamkniecia>>(LT);
            }
            catch (Exception z)
            {
                Logowanie.Get.ZapiszDoLogu(z.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Returns the full transaction authorisation options for the terminal. It uses a fresh
        /// KomendySQL instance instead of the shared komendy field.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/sau")]
        public async Task<IHttpActionResult> sau()
        {
            int STAID = StaInfo().STAID;
            if (STAID <= 0)
            {
                return BadRequest("Brak terminala na liście stanowisk");
            }
            try
            {
                IEnumerable<SposobAutoryzacjiTransakcjiFull> LT = new KomendySQL().Sau(STAID);
                return Ok<IEnumerable<SposobAutoryzacjiTransakcjiFull>>(LT);
            }
            catch (Exception z)
            {
                Logowanie.Get.ZapiszDoLogu(z.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Returns a plain list of integers for the terminal from DataLayer.TXS. It follows the
        /// same Task.Run, using and catch pattern as TypyZamkniecia.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/txs")]
        public async Task<IHttpActionResult> TXS()
        {
            int STAID = StaInfo().STAID;
            if (STAID <= 0)
            {
                return BadRequest("Brak terminala na liście stanowisk");
            }
            try
            {
                IEnumerable<int> LT = await Task.Run<IEnumerable<int>>(() =>
                {
                    using (DataLayer DL = new DataLayer())
                    {
                        return DL.TXS(STAID);
                    }
                });
                return Ok<IEnumerable<int>>(LT);
            }
            catch (Exception z)
            {
                Logowanie.Get.ZapiszDoLogu(z.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Returns the table occupancy list (StoXRach rows) for this terminal. It uses a per-call
        /// DataLayer on a worker thread, and any failure becomes a 404.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/stoliki")]
        public async Task<IHttpActionResult> ZajeteStoliki()
        {
            int STAID = StaInfo().STAID;
            if (STAID <= 0)
            {
                return BadRequest("Brak terminala na liście stanowisk");
            }
            try
            {
                IEnumerable<StoXRach> LT = await Task.Run<IEnumerable<StoXRach>>(() =>
                 {
                     using (DataLayer DL = new DataLayer())
                     {
                         return DL.ListaZajetosciStolikow(STAID);
                     }
                 });
                return Ok<IEnumerable<StoXRach>>(LT);
            }
            catch (Exception z)
            {
                Logowanie.Get.ZapiszDoLogu(z.Message);
                return NotFound();
            }
        }


        /// <summary>
        /// Opens a shift for the terminal and operator. The response is true only when
        /// komendy.OtwarcieZmiany returns a positive value; zero or a negative code gives false and
        /// is written to the log with that code.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/otworzzmiane")]
        public IHttpActionResult OtworzZmiane()
        {
            if (Request.Headers.Contains("UserID"))
            {
                // Convert.ToInt32 throws on a non-numeric header value. This method has no try
                // block, so such an exception leaves the action unhandled.
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu("Otwarcie zmiany");
                int ret = komendy.OtwarcieZmiany(STAID, OPRID);
                if (ret > 0) { Logowanie.Get.ZapiszDoLogu("Otwarto zmianę"); }
                else
                {
                    Logowanie.Get.ZapiszDoLogu("Błąd otwarcia zmiany " + ret.ToString());
                }
                return Ok<bool>(ret > 0);
            }
            else
            {
                // A missing header is logged here, and the code then falls through to the plain
                // BadRequest below.
                Logowanie.Get.ZapiszDoLogu("Brak użytkownika otwarcie zmiany");
            }
            return BadRequest();
        }

        /// <summary>
        /// Asks komendy for the point balance tied to bill DSRID. A result of zero or more is
        /// returned as-is, while a negative result, like a missing header, ends in a BadRequest
        /// with no message.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/ilepunktow")]
        public IHttpActionResult IlePunktow(long DSRID)
        {
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu("Pytanie o ilość punktów");
                decimal ret = komendy.IlePunktow(STAID, OPRID, DSRID);
                if (ret >= 0) { return Ok<decimal>(ret); }
            }
            return BadRequest();
        }


        /// <summary>
        /// Sends a bill to the Softcom payment integration. The chosen authorisation method arrives
        /// as a JSON string in the query (AJakoString) and is deserialized into
        /// SposobAutoryzacjiTransakcjiFull before anything is sent.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/softcom")]
        public IHttpActionResult softcom(long DSRID, string Transponder, byte FPLID, int TZRID, string AJakoString, string IpTerminalaPolcard)
        {
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                SposobAutoryzacjiTransakcjiFull WybranySposob;
                // A JSON parse failure stops the request with a 400 that carries the exception
                // text. Nothing reaches WysylkaSOFTCOM in that case.
                try
                {
                    WybranySposob = JsonConvert.DeserializeObject<SposobAutoryzacjiTransakcjiFull>(AJakoString);
                }
                catch (Exception X)
                {
                    Logowanie.Get.ZapiszDoLogu("Błąd konwersji autoryzacji" + X.Message);
                    return BadRequest("Błąd konwersji autoryzacji" + X.Message);
                }


                Logowanie.Get.ZapiszDoLogu("rachunek softcom zamykanie");
                // WysylkaSOFTCOM is disposed by the using block on both paths. That includes the
                // early Ok(false) return when SendToSOFTCOM reports failure.
                using (WysylkaSOFTCOM WYS = new WysylkaSOFTCOM(WybranySposob, IpTerminalaPolcard))
                {
                    // A failed send is reported as 200 with false rather than as an error status,
                    // so callers must check the body.
                    if (!WYS.SendToSOFTCOM(Transponder, DSRID, FPLID, TZRID, OPRID, STAID))
                    {
                        Logowanie.Get.ZapiszDoLogu("Błąd wysyłki do Softcom");
                        return Ok(false);
                    }
                }
                return Ok(true);
            }
            return BadRequest();
        }



        /// <summary>
        /// Builds HotelGate24 charge entries from the bill's lines without sending them anywhere.
        /// The caller receives the list, with each entry paired with its bill line id (DSLID) and a
        /// Wynik of 0.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/hotelgate24")]
        public IHttpActionResult hotelgate24(long DSRID, int NumerGoscia, int IDWaluty)
        {
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu("rachunek hotelgate24");
                int NrR = komendy.NumerRachunkuZID(DSRID);
                List<HotelGate24ObciazenieDoListy> lista = new List<HotelGate24ObciazenieDoListy>();
                // A null DataSet or one with no tables throws instead of returning BadRequest.
                // Since there is no catch here, the exception leaves the action.
                using (DataSet DS = komendy.RachunekHotelGate24(DSRID))
                {
                    if (DS == null || DS.Tables.Count == 0)
                    {
                        throw new Exception("Brak danych rachunku");
                    }
                    else
                    {
                        int Numer = 0;
                        decimal SumaK = 0;
                        // Each row of the first table becomes one charge, and only the first table
                        // is read. WalkaZNullami converts DB nulls before they are used.
                        foreach (DataRow DR in DS.Tables[0].Rows)
                        {
                            long DSLID = WalkaZNullami.Long2Long(DR["DSLID"]);
                            string Kategoria = WalkaZNullami.String2String(DR["KategoriaHotelowa"]);
                            int NrVAT = WalkaZNullami.Int2Int(DR["NumerStawkiVAT"]);
                            // The stored VAT percent is turned into a fraction: 23 becomes 0.23,
                            // and a null read through Decimal2Decimal becomes 0 divided by 100.
                            decimal ProcVAT = WalkaZNullami.Decimal2Decimal(DR["ProcentVAT"]) / 100;
                            decimal Ilosc = WalkaZNullami.Decimal2Decimal(DR["Ilosc"]);
                            decimal Cena = WalkaZNullami.Decimal2Decimal(DR["Cena"]);
                            SumaK += Ilosc * Cena;
                            string SKrot = WalkaZNullami.String2String(DR["KATSkrot"]);
                            int ARTID = WalkaZNullami.Int2Int(DR["ARTID"]);
                            string NazwaP = WalkaZNullami.String2String(DR["Nazwa"]);
                            // The sellable item id is the integer that
                            // komendy.LiczbaIntegerWStringu extracts from the row's
                            // KategoriaHotelowa text. It is recomputed for each row.
                            Numer = komendy.LiczbaIntegerWStringu(Kategoria);
                            // Currency and guest come from the query for every line, so all
                            // charges on one bill share the same IDWaluty and NumerGoscia.
                            HotelGate24Obciazenie Obciazenie = new HotelGate24Obciazenie()
                            {
                                CurrencyId = IDWaluty,
                                Price = Cena,
                                PriceType = 1,//NETTO
                                Count = Ilosc,
                                VatRatePercentage = ProcVAT,
                                Name = NazwaP,
                                LocalId = 0,
                                HotelGuestId = NumerGoscia,
                                SellableItemId = Numer
                            };
                            lista.Add(new HotelGate24ObciazenieDoListy() { Dane = Obciazenie, DSLID = DSLID, Wynik = 0 });
                        }
                    }
                }
                return Ok<List<HotelGate24ObciazenieDoListy>>(lista);
            }
            return BadRequest();
        }


        /// <summary>
        /// Builds a SalesOperation for a customer card from the bill. Its header comes from the
        /// first row of table 0 and one line comes from each row of table 1, so the DataSet needs
        /// at least two tables and a row in the first.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/s4hcard")]
        public IHttpActionResult s4hcard(long DSRID, string KluczStacji, string IdentyfikatorKlienta)
        {
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu("rachunek hotelgate24");
                int NrR = komendy.NumerRachunkuZID(DSRID);
                SalesOperation so;
                using (DataSet DS = komendy.RachunekZALTARENCard(DSRID))
                {
                    // These three checks run in order, and each returns a distinct 400 message.
                    // Reading Tables[1] and Rows[0] below depends on them having passed.
                    if (DS == null)
                    {
                        return BadRequest("Brak możliwości pobrania danych");
                    }
                    if (DS.Tables.Count < 2)
                    {
                        return BadRequest("Brak możliwości pobrania danych brak tabel");
                    }
                    if (DS.Tables[0].Rows.Count < 1)
                    {
                        return BadRequest("Brak możliwości pobrania danych brak wiersza w tabeli DSR");
                    }

                    so = new SalesOperation();
                    so.LocalityCode = KluczStacji;
                    so.OriginalId = DSRID;
                    // The operation is stamped with the server's local time when the request runs,
                    // not with any time stored on the bill.
                    so.Date = DateTime.Now;
                    so.CardCode = IdentyfikatorKlienta;
                    so.Descrption = WalkaZNullami.String2String(DS.Tables[0].Rows[0]["DSR_Opis"]);
                    so.IsPayedByPoints = false;
                    so.Lines = new List<SalesOperationLine>();
                    SalesOperationLine son = null;
                    // Each line copies id, article, quantity, gross sale price, content and VAT
                    // percent from the DSL_ columns. Description and points are always reset to
                    // empty and 0.
                    foreach (DataRow DR in DS.Tables[1].Rows)
                    {
                        son = new SalesOperationLine();
                        son.Id = WalkaZNullami.Long2Long(DR["DSL_ID"]);
                        son.ArticleId = WalkaZNullami.Int2Int(DR["DSL_ARTID"]);
                        son.Quantity = WalkaZNullami.Decimal2Decimal(DR["DSL_Ilosc"]);
                        son.Price = WalkaZNullami.Decimal2Decimal(DR["DSL_CenaSprzedazyBrutto"]);
                        son.Content = WalkaZNullami.Decimal2Decimal(DR["DSL_Zawartosc"]);
                        son.VATRate = WalkaZNullami.Decimal2Decimal(DR["DSL_VATProcent"]);
                        son.Description = String.Empty;
                        son.Points = 0;
                        so.Lines.Add(son);
                    }
                }
                // The object is serialized to JSON here and then returned as a string. With the
                // default JSON formatter the client gets a quoted JSON text that must be parsed a
                // second time.
                return Ok<string>(JsonConvert.SerializeObject(so));
            }
            return BadRequest();
        }

        /// <summary>
        /// Registers a lock on bill DSRID for this operator and the named device in
        /// BlokadyRachunkow.Singleton. When Dodaj returns false the client gets a 400, not a false
        /// body.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/blokrachdod")]
        public IHttpActionResult BlokRachDod(long DSRID, string Urzadzenie)
        {
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu("Pytanie o blokadę rachunku");
                bool ret = BlokadyRachunkow.Singleton.Dodaj(DSRID, OPRID, Urzadzenie);
                if (ret) { return Ok<bool>(ret); }
            }
            return BadRequest();
        }


        /// <summary>
        /// Removes the BlokadyRachunkow lock for DSRID. As with adding, a false result from Usun is
        /// turned into a BadRequest.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/blokrachusun")]
        public IHttpActionResult BlokRachUsun(long DSRID)
        {
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu("Usuwanie blokady rachunku");
                bool ret = BlokadyRachunkow.Singleton.Usun(DSRID);
                if (ret) { return Ok<bool>(ret); }
            }
            return BadRequest();
        }

        /// <summary>
        /// Writes the freebies given in the body (bill id and line id) through
        /// komendy.WpiszGratisy. A true result returns Ok(true), while false falls through to
        /// BadRequest.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/wpiszgratisy")]
        public IHttpActionResult WpiszGratisy(ListaGratisow G)
        {
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu("Pytanie o ilość punktów");
                bool ret = komendy.WpiszGratisy(STAID, OPRID, G.DSRID, G.DSLID);
                if (ret) { return Ok<bool>(ret); }
            }
            return BadRequest();
        }

        /// <summary>
        /// Conventional DELETE that reverses every line of bill id with the given reason through
        /// StornujWszystko. Only when that succeeds does it also run DSR_Wyjscie for the bill.
        /// </summary>
        [HttpDelete()]
        public IHttpActionResult Delete(long id, string Powod)
        {
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu("Usuwanie rachunku:" + id.ToString());
                bool bo = komendy.StornujWszystko(id, OPRID, STAID, Powod);
                if (!bo)
                {
                    Logowanie.Get.ZapiszDoLogu("Usuwanie rachunku:" + id.ToString());
                }
                else
                {
                    // The result of DSR_Wyjscie is ignored. The response reports only whether the
                    // reversal succeeded.
                    komendy.DSR_Wyjscie(id, OPRID, STAID);
                }
                return Ok<bool>(bo);
            }
            return BadRequest();
        }

        /// <summary>
        /// Removes the Blokady entry for bill id. This separate lock store is keyed only by bill
        /// id, and the action always answers true once the terminal is known, whatever Usun did.
        /// </summary>
        [HttpDelete()]
        [Route("api/rachunek/blokadausun/{id}")]
        public IHttpActionResult BlokadaUsun(long id)
        {
            int STAID = StaInfo().STAID;
            if (STAID <= 0)
            {
                return BadRequest("Brak terminala na liście stanowisk");
            }
            Blokady.Get.Usun(id);
            return Ok<bool>(true);
        }
        /// <summary>
        /// Places a Blokady lock on bill id for this terminal. The id is validated before the
        /// terminal lookup, so a zero or negative id never triggers StaInfo().
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/blokadazaloz/{id}")]
        public IHttpActionResult ZalozBlokade(long id)
        {
            if (id <= 0)
            {
                return BadRequest("Brak danych rachunku");
            }
            int STAID = StaInfo().STAID;
            if (STAID <= 0)
            {
                return BadRequest("Brak terminala na liście stanowisk");
            }
            // The bool from Blokady.Get.Dodaj is passed straight to the client, so false here is a
            // normal 200 response.
            bool Ret = Blokady.Get.Dodaj(id, STAID);
            return Ok<bool>(Ret);
        }

        /// <summary>
        /// Refreshes the existing Blokady lock for bill id. It always answers true after the id and
        /// terminal checks pass.
        /// </summary>
        [HttpGet]
        [Route("api/rachunek/blokadaaktual/{id}")]
        public IHttpActionResult AktualizujBlokade(long id)
        {
            if (id <= 0)
            {
                return BadRequest("Brak danych rachunku");
            }
            int STAID = StaInfo().STAID;
            if (STAID <= 0)
            {
                return BadRequest("Brak terminala na liście stanowisk");
            }
            Blokady.Get.Aktualizuj(id);
            return Ok<bool>(true);
        }

        /// <summary>
        /// Looks up a customer by card number and returns komendy's integer result unchanged. The
        /// operator id is parsed but not used in the lookup itself.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/znajdzklienta")]
        public IHttpActionResult ZnajdzKlienta(string KartaKlienta)
        {
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu("Szukanie klienta z karty " + KartaKlienta);
                return Ok<int>(komendy.ZnajdzKlienta(KartaKlienta));
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }

        }

        /// <summary>
        /// Changes the opening type and related bill fields of an existing bill. The values come
        /// from the posted Rachunek, and the long returned by komendy is passed through as the
        /// result.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/typo")]
        public IHttpActionResult ZmienTypOtwarcia(Rachunek rachunek)
        {
            if (rachunek == null) return BadRequest("Brak danych rachunku");
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());

                // The terminal check runs only after the header check, so a request missing both
                // gets "Brak uzytkownika".
                int STAID = StaInfo().STAID; if (STAID <= 0) return BadRequest("Brak terminala na liście stanowisk");
                Logowanie.Get.ZapiszDoLogu(string.Format("Zmiana typu otwarcia rachunku ID {0} nr {1}", rachunek.DSR_ID, rachunek.DSR_NrRachunku));
                return Ok<long>(komendy.ZmienTypOtwarciaRachunku(rachunek.DSR_ID, rachunek.DSR_CzasPrzygotowania, rachunek.DSR_Opis, rachunek.STO_ID, rachunek.STO_Nr, rachunek.TOR_ID, rachunek.DSR_KONID, rachunek.DSR_Opis, "", 0, 0, STAID, OPRID));
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }

        /// <summary>
        /// Closes a bill after an outside authorisation in three steps that stop at the first
        /// failure: store OpisAut as the bill description, run DSR_Wyjscie, then close by
        /// FPLID/TZRID. An empty string in the body means success.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/zamknijpoaut")]
        public IHttpActionResult zamknijpoaut(ZapisRachunkuAut dane)
        {
            if (dane == null) return BadRequest("Brak danych rachunku");

            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());

                int STAID = StaInfo().STAID; if (STAID <= 0) return BadRequest("Brak terminala na liście stanowisk");
                // The ternary-inside-IsNullOrEmpty construction reduces to one rule: when
                // spDSR_Opiszrachunek returns false, the action answers "Błąd opisu biletu".
                if (!string.IsNullOrEmpty(komendy.spDSR_Opiszrachunek(dane.DSRID, dane.OpisAut) ? string.Empty : "Błąd opisu biletu")) return Ok<string>("Błąd opisu biletu");
                // The same pattern applies here. A false DSR_Wyjscie returns "Błąd podliczenia
                // biletu", and the message tested in the condition is not the one sent.
                if (!string.IsNullOrEmpty(komendy.DSR_Wyjscie(dane.DSRID, OPRID, STAID) ? string.Empty : "Błąd podsumowania")) return Ok<string>("Błąd podliczenia biletu");

                return Ok<string>(komendy.DSR_ZamknijRachunekWgFPL(STAID, dane.DSRID, dane.FPLID, OPRID, dane.TZRID) ? string.Empty : "Błąd zamykania rachunku");
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }

        /// <summary>
        /// Attaches the bill to a ticket and then closes it. The steps are DopiszRachunekDoBiletu,
        /// describe with the ticket text, DSR_Wyjscie and close by payment form. Each failure
        /// returns its own message with status 200, and success returns an empty string.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/bilet")]
        public IHttpActionResult DopiszBilet(ZapisRachunkuBilet dane)
        {
            if (dane == null) return BadRequest("Brak danych rachunku");

            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());

                int STAID = StaInfo().STAID; if (STAID <= 0) return BadRequest("Brak terminala na liście stanowisk");
                Logowanie.Get.ZapiszDoLogu("Zapis rachunku do biletu ID " + dane.DSRID.ToString() + " bilet " + dane.Bilet);
                string s = komendy.DopiszRachunekDoBiletu(dane, STAID, OPRID);
                // DopiszRachunekDoBiletu signals success with an empty or null string. Any other
                // text is an error that is sent back unchanged, and the remaining steps are
                // skipped.
                if (!string.IsNullOrEmpty(s)) { return Ok<string>(s); }
                if (!komendy.spDSR_Opiszrachunek(dane.DSRID, dane.Bilet)) return Ok<string>("Błąd opisu biletu");
                if (!komendy.DSR_Wyjscie(dane.DSRID, OPRID, STAID)) return Ok<string>("Błąd podliczenia biletu");
                return Ok<string>(komendy.DSR_ZamknijRachunekWgFPL(STAID, dane.DSRID, dane.FPLID, OPRID, dane.TZRID) ? string.Empty : "Błąd zamykania rachunku");
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }
        /// <summary>
        /// Charges the bill to a hotel stay. It assigns the reservation ids, writes the room as the
        /// description, runs DSR_Wyjscie and then closes by payment form, and any failed step
        /// returns false without running the later steps.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/dopiszhotel")]
        public IHttpActionResult DopiszHotel(ZapisRachunkuDoHotelu dane)
        {
            if (dane == null) return BadRequest("Brak danych rachunku");

            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());

                int STAID = StaInfo().STAID; if (STAID <= 0) return BadRequest("Brak terminala na liście stanowisk");
                Logowanie.Get.ZapiszDoLogu(string.Format("Zapis rachunku do hotelu ID {0}", dane.DSRID));
                if (!komendy.spDSR_PrzypiszRZN(STAID, dane.DSRID, OPRID, dane.RZNID, dane.RZLID, dane.KONID, dane.RZMID)) return Ok<bool>(false);
                if (!komendy.spDSR_Opiszrachunek(dane.DSRID, dane.Pokoj)) return Ok<bool>(false);
                if (!komendy.DSR_Wyjscie(dane.DSRID, OPRID, STAID)) return Ok<bool>(false);
                return Ok<bool>(komendy.DSR_ZamknijRachunekWgFPL(STAID, dane.DSRID, dane.FPLID, OPRID, dane.TZRID));
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }



        /// <summary>
        /// Changes the tip setting of bill DSRID to the discount or charge id FRBID. The bool from
        /// komendy.ZmienNapiwek is passed through unchanged.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/zmiennapiwek")]
        public IHttpActionResult ZmienNapiwek(ZmianaNapiwku P)
        {
            if (P == null) return BadRequest("Brak danych rachunku");
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID; if (STAID <= 0) return BadRequest("Brak terminala na liście stanowisk");
                Logowanie.Get.ZapiszDoLogu(string.Format("Przeliczenie rachunku o ID {0}", P.DSRID));
                return Ok<bool>(komendy.ZmienNapiwek(P.DSRID, STAID, OPRID, P.FRBID));
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }

        /// <summary>
        /// Recalculates a bill with the fixed-value, tip and payment-form options from the body.
        /// The response is just the success flag from komendy.PrzeliczRachunek.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/przelicz")]
        public IHttpActionResult PrzeliczRachunek(PrzeliczenieRachunku P)
        {
            if (P == null) return BadRequest("Brak danych rachunku");
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID; if (STAID <= 0) return BadRequest("Brak terminala na liście stanowisk");
                Logowanie.Get.ZapiszDoLogu(string.Format("Przeliczenie rachunku o ID {0}", P.DSRID));
                return Ok<bool>(komendy.PrzeliczRachunek(P.DSRID, STAID, OPRID, P.FRBID, P.CzyWartoscUstalona, P.WartoscUstalona, P.CzyNapiwek, P.KwotaNapiwku, P.FPLID));
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }
        /// <summary>
        /// Recalculates like PrzeliczRachunek and then reads the bill's new value from a fresh
        /// DataLayer.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/przeliczipodajwartosc")]
        public IHttpActionResult PrzeliczRachunekIPodajWartosc(PrzeliczenieRachunku P)
        {
            if (P == null) return BadRequest("Brak danych rachunku");
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID; if (STAID <= 0) return BadRequest("Brak terminala na liście stanowisk");
                Logowanie.Get.ZapiszDoLogu(string.Format("Przeliczenie rachunku o ID {0}", P.DSRID));

                // On failure the action returns the integer 0. As JSON this looks the same as a
                // successful bill worth 0, so the client cannot tell the two apart by the body.
                if (!komendy.PrzeliczRachunek(P.DSRID, STAID, OPRID, P.FRBID, P.CzyWartoscUstalona, P.WartoscUstalona, P.CzyNapiwek, P.KwotaNapiwku, P.FPLID)) return Ok<int>(0);
                using (DataLayer DL = new DataLayer())
                {
                    return Ok<decimal>(DL.WartoscRachunku(P.DSRID));
                }
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }

        /// <summary>
        /// Stores signature data for bill DSRID and the DSNID given in the body. A positive id from
        /// ZapiszPodpis becomes true, and zero or less becomes false.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/dopiszpodpis")]
        public IHttpActionResult DopiszPodpis(Podpis P)
        {
            if (P == null) return BadRequest("Brak danych podpisu");
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID; if (STAID <= 0) return BadRequest("Brak terminala na liście stanowisk");
                Logowanie.Get.ZapiszDoLogu(string.Format("Dodanie podpisu {0}", P.DSRID));
                return Ok<bool>(komendy.ZapiszPodpis(P.Dane, P.DSRID, P.DSNID) > 0 ? true : false);
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }

        /// <summary>
        /// Asks komendy whether bill DSRID may be attached to the hotel entry RZLID under its
        /// restriction rule. The bool answer is returned as-is.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/sprawdzhotel")]
        public IHttpActionResult CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaRO(SprawdzenieRZL obiektSPR)
        {
            if (obiektSPR == null) return BadRequest("Brak danych rachunku");
            if (Request.Headers.Contains("UserID"))
            {
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID; if (STAID <= 0) return BadRequest("Brak terminala na liście stanowisk");
                Logowanie.Get.ZapiszDoLogu(string.Format("Kontrola przed zapisem rachunku do hotelu ID {0}", obiektSPR.DSRID));
                return Ok<bool>(komendy.CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaROW(obiektSPR.RZLID, obiektSPR.DSRID));
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }

        /// <summary>
        /// Conventional PUT that leaves a bill. If the caller is not the bill's operator and
        /// Przejmij is true or unset, the bill is first reassigned to the caller; after that,
        /// DSR_Wyjscie runs and its result is returned.
        /// </summary>
        [HttpPut]
        public IHttpActionResult Wyjdz(Rachunek rachunek)
        {
            if (rachunek == null) return BadRequest("Brak danych rachunku");
            if (Request.Headers.Contains("UserID"))
            {
                int STAID = StaInfo().STAID;
                if (STAID <= 0) { return BadRequest("Brak terminala na liście stanowisk"); }
                // FirstOrDefault with Convert.ToInt32 gives 0 for a null value. The OPRID > 0 test
                // below then skips the reassignment step.
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").FirstOrDefault());
                if (OPRID > 0 && OPRID != rachunek.DSR_OPRID)
                {
                    // A null Przejmij counts as true here. So a client that omits the flag takes
                    // over a bill it did not own before leaving it.
                    if (rachunek.Przejmij ?? true)
                    {
                        komendy.PrzypiszOperatora(rachunek.DSR_ID, OPRID, OPRID, STAID);
                    }
                }
                Logowanie.Get.ZapiszDoLogu(string.Format("Wyjście z rachunku {0} nr {1} na stanowisku o id: {2}", rachunek.DSR_ID, rachunek.DSR_NrRachunku, STAID));
                return Ok<bool>(komendy.DSR_Wyjscie(rachunek.DSR_ID, OPRID, STAID));
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }


        /// <summary>
        /// Takes over bill DSRID or releases it, depending on CzyPrzejecie. The outcome is logged
        /// after the call and the bool is returned.
        /// </summary>
        [HttpPut]
        public IHttpActionResult Przejmij(long DSRID, bool CzyPrzejecie)
        {
            if (DSRID <= 0) return BadRequest("Brak danych rachunku");
            if (Request.Headers.Contains("UserID"))
            {
                int STAID = StaInfo().STAID;
                if (STAID <= 0) { return BadRequest("Brak terminala na liście stanowisk"); }
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").FirstOrDefault());
                bool bo = komendy.PrzejmijRachunek(DSRID, OPRID, STAID, CzyPrzejecie);
                Logowanie.Get.ZapiszDoLogu(string.Format("Przejęcie rachunku {0} na stanowisku o id: {1} przejęcie {2}", DSRID, STAID, CzyPrzejecie));
                return Ok<bool>(bo);
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }

        /// <summary>
        /// Hands bill DSRID from the calling operator to OPRIDkomu at this terminal. Whether the
        /// handover succeeded is decided entirely by komendy.PrzekazRachunek.
        /// </summary>
        [HttpPut]
        public IHttpActionResult Przekaz(long DSRID, Int32 OPRIDkomu)
        {
            if (DSRID <= 0) return BadRequest("Brak danych rachunku");
            if (Request.Headers.Contains("UserID"))
            {
                int STAID = StaInfo().STAID;
                if (STAID <= 0) { return BadRequest("Brak terminala na liście stanowisk"); }
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").FirstOrDefault());
                bool bo = komendy.PrzekazRachunek(DSRID, OPRID, OPRIDkomu, STAID);
                Logowanie.Get.ZapiszDoLogu(string.Format("Przekazanie rachunku {0} na stanowisku o id: {1} operatorowi {2}", DSRID, STAID, OPRIDkomu));
                return Ok<bool>(bo);
            }
            else
            {
                return BadRequest("Brak uzytkownika");
            }
        }

        /// <summary>
        /// Queues closing of an open bill on the POS rather than closing it here. The response is
        /// the id of the queued command, and an already closed bill gets 404 with nothing sent.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/zamknij")]
        public IHttpActionResult Zamknij(Rachunek rachunek)
        {
            if (rachunek == null) return BadRequest("Brak danych rachunku");
            long IDWys = 0;
            if (Request.Headers.Contains("UserID"))
            {
                Logowanie.Get.ZapiszDoLogu(string.Format("Zamknięcie rachunku {0}", rachunek.DSR_ID));
                int OPRID = Convert.ToInt32(Request.Headers.GetValues("UserID").First());
                int STAID = StaInfo().STAID;
                if (STAID <= 0) { return BadRequest("Brak terminala na liście stanowisk"); }

                if (!komendy.CzyRachunekZamkniety(rachunek.DSR_ID))
                {
                    // DSR_Wyjscie must succeed before anything is queued. If it fails, the NIP,
                    // operator and POS steps are all skipped.
                    if (!komendy.DSR_Wyjscie(rachunek.DSR_ID, OPRID, STAID))
                    {
                        return BadRequest("Błąd wyjścia z rachunku");
                    }

                    // A blank or whitespace-only NIP is skipped. A failed DodajNIP is only logged
                    // and does not stop the closing.
                    if (!string.IsNullOrEmpty(rachunek.NIP?.Trim()))
                    {
                        if (!komendy.DodajNIP(rachunek.DSR_ID, OPRID, STAID, rachunek.NIP))
                        {
                            Logowanie.Get.ZapiszDoLogu("Błąd dodania nipu " + rachunek.DSR_ID.ToString());
                        }
                    }

                    if (OPRID != rachunek.DSR_OPRID)
                    {
                        // This is the reverse of Wyjdz: the bill is reassigned back to its
                        // recorded operator only when Przejmij is explicitly false. A null value
                        // counts as true, so no reassignment happens.
                        if (!(rachunek.Przejmij ?? true))
                        {
                            komendy.PrzypiszOperatora(rachunek.DSR_ID, rachunek.DSR_OPRID, OPRID, STAID);
                        }
                    }
                    // The POS command parameters are one string of fields, each followed by the
                    // inherited Separator. In order they are: TZR_ID, a literal 0, DSR_FRBID,
                    // FPLID, DSR_FPLID2, KwotaFP1, the fixed-value flag and amount, the tip flag
                    // and amount, DSR_KONID, and the caller's OPRID.
                    string Param = SqlKonw.Int(rachunek.TZR_ID) + Separator + SqlKonw.Int(0)
                        + Separator + SqlKonw.Int(rachunek.DSR_FRBID) + Separator + SqlKonw.Int(rachunek.FPLID) + Separator + SqlKonw.Int(rachunek.DSR_FPLID2) + Separator + SqlKonw.Dec(rachunek.KwotaFP1)
                        + Separator + SqlKonw.Bol(rachunek.DSR_CzyWartoscUstalona) + Separator + SqlKonw.Dec(rachunek.DSR_WartoscUstalona)
                        + Separator + SqlKonw.Bol(rachunek.DSR_CzyNapiwek) + Separator + SqlKonw.Dec(rachunek.KwotaNapiwku) + Separator + SqlKonw.Int(rachunek.DSR_KONID)
                        + Separator + OPRID.ToString() + Separator;
                    // Command code 2 is used for closing, while Wstepny sends code 1. The terminal
                    // id is passed as text, and the returned id is what the client receives.
                    IDWys = komendy.WyslijPolecenieDoPosa(rachunek.DSR_ID, 2, Param, STAID.ToString());
                    Logowanie.Get.ZapiszDoLogu(string.Format("Wykonano wyjście i wysłano polecenie zamknięcia do POSa ID {0}", IDWys));
                }
                else
                {
                    return NotFound();
                }

                return Ok<long>(IDWys);
            }
            else
            {
                return BadRequest();
            }
        }

        /// <summary>
        /// Queues a preliminary bill print on the POS with command code 1 and parameter "1". The
        /// request needs both the header and a positive DSR_ID, or it gets a plain BadRequest.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/wstepny")]
        public IHttpActionResult Wstepny(long DSR_ID)
        {
            if (Request.Headers.Contains("UserID") && DSR_ID > 0)
            {
                long IDWys = 0;
                string OPRID = Request.Headers.GetValues("UserID").First();
                int STAID = StaInfo().STAID;
                if (STAID <= 0) { return BadRequest("Brak terminala na liście stanowisk"); }

                IDWys = komendy.WyslijPolecenieDoPosa(DSR_ID, 1, "1", STAID.ToString());
                Logowanie.Get.ZapiszDoLogu(string.Format("Wysłano polecenie rachunek wstępny do POSa ID {0}", IDWys));
                return Ok<long>(IDWys);
            }
            else
            {
                return BadRequest();
            }
        }

        // POST api/<controller>

        [HttpPost]
        public IHttpActionResult Post(Rachunek rachunek)
        {
            if (rachunek == null)
            {
                return BadRequest("Brak danych rachunku");
            }
            if (Request.Headers.Contains("UserID"))
            {
                long IDR;
                string OPRID = Request.Headers.GetValues("UserID").First();
                int STAID = StaInfo().STAID;
                if (STAID <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                // Only CEN_ID, description, table id and number, opening type, customer and guest
                // count come from the body. All other arguments are fixed literals. The header is
                // converted with Convert.ToInt32, which throws on non-numeric text.
                IDR = komendy.OtworzRachunek(rachunek.CEN_ID, 0, DateTime.Now, rachunek.DSR_Opis, rachunek.STO_ID, rachunek.STO_Nr, rachunek.TOR_ID, 1,
                            rachunek.DSR_KONID, "", "", rachunek.DSR_IloscGosci, false, 0, 0, 0, 0, Convert.ToInt32(OPRID), 0, false, STAID);

                Logowanie.Get.ZapiszDoLogu("Dodano rachunek: " + IDR.ToString() + " Operator: " + OPRID);
                return Ok<long>(IDR);
            }
            else
            {
                return BadRequest();
            }
        }

        /// <summary>
        /// Splits bill DSR_ID using the amount Ile and the line data in Dane. The bool from
        /// komendy.PodzielRachunek is returned.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/podziel")]
        public IHttpActionResult Podziel(IdRachunkow dane)
        {
            if (Request.Headers.Contains("UserID") && dane != null)
            {
                int STAID = StaInfo().STAID;
                // This action and Polacz reject only a STAID of exactly 0, not every value of 0 or
                // below as the other actions do.
                if (STAID == 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                int OPRID;
                // TryParse leaves OPRID at 0 when the header is not a number. A positive OPR_ID in
                // the body then replaces the header value entirely.
                Int32.TryParse(Request.Headers.GetValues("UserID").First(), out OPRID);
                if (dane.OPR_ID > 0) OPRID = dane.OPR_ID;
                bool b = komendy.PodzielRachunek(dane.DSR_ID, dane.Ile, dane.Dane, STAID, OPRID);
                Logowanie.Get.ZapiszDoLogu(string.Format("Podział rachunku wynik {0}", b));
                return Ok<bool>(b);
            }
            else
            {
                return BadRequest();
            }
        }

        /// <summary>
        /// Merges the bills listed in Dane into DSR_ID. It returns a WynikOperacji with the success
        /// flag, error text and a Wartosc that is always 0.
        /// </summary>
        [HttpPut]
        [Route("api/rachunek/polacz")]
        public IHttpActionResult Polacz(IdRachunkow dane)
        {
            if (Request.Headers.Contains("UserID") && dane != null)
            {
                int STAID = StaInfo().STAID;
                if (STAID == 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }
                int OPRID;
                Int32.TryParse(Request.Headers.GetValues("UserID").First(), out OPRID);
                if (dane.OPR_ID > 0) OPRID = dane.OPR_ID;
                WynikOperacji w = new WynikOperacji();
                w.Wartosc = 0;
                w.Wynik = komendy.Polacz(dane.DSR_ID, dane.Dane, STAID, OPRID);
                // OpisBledu is read from the shared komendy instance straight after Polacz. It
                // holds whatever text that object has at that moment.
                w.OpisBledu = komendy.OpisBledu;
                Logowanie.Get.ZapiszDoLogu(string.Format("Połączenie rachunku wynik {0}", w.Wynik));
                return Ok<WynikOperacji>(w);
            }
            else
            {
                return BadRequest();
            }
        }
        /// <summary>
        /// Reports whether bill id is closed. It needs neither the UserID header nor a terminal,
        /// and any exception becomes a 404.
        /// </summary>
        [Route("api/rachunek/zamkniety/{id}")]
        [HttpGet]
        public IHttpActionResult CzyZamkniety(long id)
        {
            try
            {
                bool czyZa = komendy.CzyRachunekZamkniety(id);
                Logowanie.Get.ZapiszDoLogu(string.Format("Rachunek {0} zamkniety   {1}", id, czyZa));
                return Ok<bool>(czyZa);
            }
            catch (Exception z)
            {
                Logowanie.Get.ZapiszDoLogu(z.Message);
                return NotFound();
            }
        }
        /// <summary>
        /// Reports whether bill id has a tip set. Like CzyZamkniety, it skips the header and
        /// terminal checks and maps exceptions to 404.
        /// </summary>
        [Route("api/rachunek/czyustawionynapiwek/{id}")]
        [HttpGet]
        public IHttpActionResult CzyUstawionyNapiwek(long id)
        {
            try
            {
                bool czyUstawiony = komendy.CzyUstawionyNapiwek(id);
                Logowanie.Get.ZapiszDoLogu(string.Format("Rachunek {0} ma ustawiony napiwek {1}", id, czyUstawiony));
                return Ok<bool>(czyUstawiony);
            }
            catch (Exception z)
            {
                Logowanie.Get.ZapiszDoLogu(z.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Returns the FRBID of the tip set on bill id as an integer, as provided by komendy.
        /// Failures are logged and answered with 404.
        /// </summary>
        [Route("api/rachunek/jakiustawionynapiwek/{id}")]
        [HttpGet]
        public IHttpActionResult JakiUstawionyNapiwek(long id)
        {
            try
            {
                int FRBIDNapiwku = komendy.JakiUstawionyNapiwek(id);
                Logowanie.Get.ZapiszDoLogu(string.Format("Rachunek {0} ma ustawiony napiwek {1}", id, FRBIDNapiwku));
                return Ok<int>(FRBIDNapiwku);
            }
            catch (Exception z)
            {
                Logowanie.Get.ZapiszDoLogu(z.Message);
                return NotFound();
            }
        }
    }
}
