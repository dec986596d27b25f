/*
 * Web API endpoints for the Rozkaz records of a bill: GET lists them by dsrId, DELETE removes one
 * by id, and POST runs a queued offline command. Every endpoint first needs a positive station id
 * from StaInfo() and answers 400 otherwise. GET and DELETE use a DataLayer that is created and
 * disposed for each request. POST reads the command kind from POB_Polecenie, then either
 * deserializes POB_Data as JSON or parses it as a number, depending on that kind, and passes the
 * values to komendy. Most POST branches return a numeric code with status 200, and -1 comes from
 * most parse failures and from an unknown kind.
 */
using Newtonsoft.Json;
using TelraLia;
using System;
using System.Net.Http;
using System.Linq;
using System.Web.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;

namespace DrariDex.Controllers
{
    public class RozkazController : PodstawaController
    {

        /// <summary>
        /// Returns 200 with the Rozkaz list for dsrId. Task.Run moves the synchronous DataLayer
        /// query off the request thread, and the using block disposes the DataLayer inside that
        /// task.
        /// </summary>
        [Route("api/rozkaz/{dsrId}")]
        [HttpGet]
        public async Task<IHttpActionResult> Get(long dsrId)
        {
            try
            {
                // A station id of zero or below means the calling terminal is not on the station
                // list, so nothing is read.
                if (StaInfo().STAID <= 0)
                {
                    return BadRequest("Brak numeru terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu(string.Format("Pobieranie listy rozkazów rachunku o id: {0}", dsrId));
                IEnumerable<Rozkaz> Rozkazy = await Task.Run(() => { using (var dl = new DataLayer()) { return dl.Rozkazy(dsrId); } });
                return Ok(Rozkazy);
            }
            catch (Exception exc)
            {
                // Any exception, from the station lookup or from the query, is logged by its
                // message only and reported as 404. An empty list is not an error and still comes
                // back as 200.
                Logowanie.Get.ZapiszDoLogu(exc.Message);
                return NotFound();
            }
        }

        [Route("api/rozkaz/{id}")]
        [HttpDelete]
        public IHttpActionResult Delete(int id)
        {
            try
            {
                if (StaInfo().STAID <= 0)
                {
                    return BadRequest("Brak numeru terminala na liście stanowisk");
                }
                Logowanie.Get.ZapiszDoLogu(string.Format("Usuwanie rozkazu id: {0}", id));
                using (var dl = new DataLayer())
                {
                    return Ok(dl.DeleteRozkaz(id));
                }
            }
            catch (Exception exc)
            {
                Logowanie.Get.ZapiszDoLogu(exc.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Only checks that a UserID header is present. The operator id used for every command
        /// comes from rozkaz.OPR_ID in the body, not from the header. Exceptions from
        /// deserialization or from komendy are not caught in this method.
        /// </summary>
        public IHttpActionResult Post(Rozkaz rozkaz)
        {
            if (Request.Headers.Contains("UserID"))
            {
                long lret = 0;
                int ret = 0;
                int oprid = 0;
                oprid = rozkaz.OPR_ID;

                // stationId is passed to most komendy calls. staNr is fetched separately because
                // DodajLinijkeAPI takes the station number instead.
                int stationId = StaInfo().STAID;
                if (stationId <= 0)
                {
                    return BadRequest("Brak terminala na liście stanowisk");
                }

                int staNr = StaInfo().STANR;
 
                // Dla poleceń
                Rachunek r = null;
                bool wynik = false;
                Linijka ln = null;
                string strCmd;
                // Sep is appended after every field written to strCmd and to ln.Skladniki,
                // including the last one.
                string Sep = "|";

                Logowanie.Get.ZapiszDoLogu(string.Format("Otrzymano rozkaz offline typu {0:g}", rozkaz.POB_Polecenie));
                switch (rozkaz.POB_Polecenie)
                {
                    // A connectivity check that returns the literal string and touches no data.
                    case EnumRodzajOperacji.TestowyPakiet:
                        return Ok("test");

                    case EnumRodzajOperacji.OtwarcieRachunku:
                        r = JsonConvert.DeserializeObject<Rachunek>(rozkaz.POB_Dane);
                        Logowanie.Get.ZapiszDoLogu("Rozkaz offline: Otwarcie nowego rachunku");
                        // The open time is the server's DateTime.Now, not a time from the payload.
                        // stationId and oprid identify where and by whom the bill was opened.
                        lret = komendy.OtworzRachunek(
                            r.CEN_ID, 0,
                            DateTime.Now, r.DSR_Opis, r.STO_ID, r.STO_Nr, r.TOR_ID, 1, r.DSR_KONID, "", "", r.DSR_IloscGosci, false, 0, 0, 0, 0, oprid, 0, false, stationId);
                        // A negative lret is an error code. It is only logged and is still
                        // returned with 200, so the client must check its sign.
                        if (lret < 0)
                        {
                            Logowanie.Get.ZapiszDoLogu(String.Format("Bład otwarcia rachunku {0}", lret));
                        }
                        return Ok(lret);

                    case EnumRodzajOperacji.WyjsciezRachunku:
                        r = JsonConvert.DeserializeObject<Rachunek>(rozkaz.POB_Dane);
                        wynik = komendy.DSR_Wyjscie(r.DSR_ID, oprid, stationId);
                        Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Wyjście z rachunku {0}", r.DSR_ID));
                        // The boolean from DSR_Wyjscie is returned as 1 or 0.
                        return Ok(wynik ? 1 : 0);

                    case EnumRodzajOperacji.WyjscieZRachunkuiWyslijPolecenieDoPOSa:
                        r = JsonConvert.DeserializeObject<Rachunek>(rozkaz.POB_Dane);
                        // Builds twelve pipe-separated fields in a fixed order, each followed by
                        // Sep. The second field is always SqlKonw.Int(0) and the last is the raw
                        // oprid, so with oprid 7 the string ends in "|7|".
                        strCmd = SqlKonw.Int(r.TZR_ID) + Sep +
                            SqlKonw.Int(0) + Sep +
                            SqlKonw.Int(r.DSR_FRBID) + Sep +
                            SqlKonw.Int(r.FPLID) + Sep +
                            SqlKonw.Int(r.DSR_FPLID2) + Sep +
                            SqlKonw.Dec(r.KwotaFP1) + Sep +
                            SqlKonw.Bol(r.DSR_CzyWartoscUstalona) + Sep +
                            SqlKonw.Dec(r.DSR_WartoscUstalona) + Sep +
                            SqlKonw.Bol(r.DSR_CzyNapiwek) + Sep +
                            SqlKonw.Dec(r.KwotaNapiwku) + Sep +
                            SqlKonw.Int(r.DSR_KONID) + Sep +
                            oprid.ToString() + Sep;

                        // The result of DSR_Wyjscie is ignored. The command is sent even if
                        // leaving the bill failed, and only the result of the send is returned.
                        komendy.DSR_Wyjscie(r.DSR_ID, oprid, stationId);
                        ret = komendy.WyslijPolecenieDoPosa(r.DSR_ID, 2, strCmd, stationId.ToString());

                        Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Wyjście z {0} i wysłanie polecenia zamknięcia do POSa wynik {1}", r.DSR_ID, ret));

                        return Ok(ret);

                    case EnumRodzajOperacji.WyslaniePoleceniaDoPOSawyjsciow1rachunek:
                        // Here POB_Data holds only the bill id as a number. The fixed arguments 1
                        // and "1" take the place of the command string built in the branch above.
                        if (long.TryParse(rozkaz.POB_Dane, out lret))
                        {
                            ret = komendy.WyslijPolecenieDoPosa(lret, 1, "1", stationId.ToString());
                            Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Wysłano polecenie rachunku wstępnego do POSa wynik {0}", ret));
                            return Ok(ret);
                        }
                        else
                        {
                            Logowanie.Get.ZapiszDoLogu("Rozkaz offline: błąd odkodowania numeru");
                            return Ok(-1);
                        }

                    case EnumRodzajOperacji.Storno:
                        // A non-numeric payload returns -1 without calling komendy. SkasujLinijkę
                        // follows the same pattern, and Potwierdź returns 0 instead.
                        if (!long.TryParse(rozkaz.POB_Dane, out lret))
                        {
                            return Ok(-1);
                        }
                        Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Storno rachunku {0}", lret));
                        wynik = komendy.StornujWszystko(lret, oprid, stationId, null);
                        return Ok(wynik ? 1 : 0);

                    case EnumRodzajOperacji.ZmianaTypuOtwarcia:
                        r = JsonConvert.DeserializeObject<Rachunek>(rozkaz.POB_Dane);
                        Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Zmiana typu otwarcia dla rachunku {0} TOR_ID {1} STO_ID {2}", r.DSR_ID, r.TOR_ID, r.STO_ID));
                        return Ok(komendy.ZmienTypOtwarciaRachunku(r.DSR_ID, r.DSR_CzasPrzygotowania, r.DSR_Opis, r.STO_ID, r.STO_Nr, r.TOR_ID, r.DSR_KONID, r.DSR_Opis, "", 0, 0, stationId, oprid));

                    // The sublines of a set are flattened into ln.Skladniki before the call. Each
                    // Dodanie or Skasowanie entry appends a marker followed by the article id,
                    // price and content. Normal entries add nothing.
                    case EnumRodzajOperacji.DodajLinijkę: 
                        ln = JsonConvert.DeserializeObject<Linijka>(rozkaz.POB_Dane);
                        if (ln.sublines != null)
                        {
                            foreach (Subline s in ln.sublines)
                            {
                                switch (s.Operacja)
                                {
                                    case EnumRodzajPodlinijkiZestawu.Normal:
                                        break;
                                    case EnumRodzajPodlinijkiZestawu.Dodanie:
                                        ln.Skladniki += "ADD" + Sep;
                                        break;
                                    case EnumRodzajPodlinijkiZestawu.Skasowanie:
                                        ln.Skladniki += "DEL" + Sep;
                                        break;
                                    // An unknown Operacja value skips the rest of the loop body,
                                    // so it adds neither a marker nor any values.
                                    default:
                                        continue;
                                }

                                if (s.Operacja != EnumRodzajPodlinijkiZestawu.Normal)
                                {
                                    ln.Skladniki += s.DSL_ARTID.ToString() + Sep;    // Identyfikator artykułu
                                    // InvariantCulture keeps '.' as the decimal separator whatever
                                    // the server culture is. An added article 15 priced 4.5 with
                                    // content 1 therefore appends "ADD|15|4.5|1|".
                                    ln.Skladniki += s.DSL_Cena.ToString(CultureInfo.InvariantCulture) + Sep;    // Cena artykułu
                                    ln.Skladniki += s.DSL_Zawartosc.ToString(CultureInfo.InvariantCulture) + Sep;   // zawartość artykułu
                                }
                            }
                        }
                        // The flattened text is appended to whatever Skladniki already held in the
                        // payload. oprid is passed as a string here, and the last flag is false.
                        lret = komendy.DodajLinijkeAPI(ln.DSL_DSRID,
                            ln.DSL_ARTID,
                            ln.DSL_CenaSprzedazyBrutto,
                            ln.DSL_Ilosc,
                            ln.DSL_Zawartosc,
                            ln.CTL_Skrot,
                            ln.DSL_InformacjeDoKuchni,
                            ln.Skladniki,
                            ln.DSL_KolejnoscPodawania,
                            ln.DSL_NrGoscia,
                            ln.DSL_DSLIDPowiazana,
                            staNr,
                            oprid.ToString(),
                            ln.DSL_DataZamowienia,
                            ln.DSL_IloscCzesciKrojona,
                            ln.DSL_IloscCzesciDzielona,
                            ln.DSL_IloscTalerzy,
                            false
                            );
                        Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Dodano linijkę wynik {0}", lret));
                        return Ok(lret);

                    case EnumRodzajOperacji.ZmianaIlosci:
                        ln = JsonConvert.DeserializeObject<Linijka>(rozkaz.POB_Dane); 
                        // Each line-edit branch takes only the fields it needs from the
                        // deserialized Linijka, keyed by DSL_ID.
                        Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Zmiana ilości {0:0.###} dla {1}", ln.DSL_Ilosc, ln.DSL_ID));
                        return Ok(komendy.ZmienIloscWLinijce(ln.DSL_ID, ln.DSL_Ilosc, 1, oprid.ToString(), stationId));

                    case EnumRodzajOperacji.ZmianaRabatu:
                        ln = JsonConvert.DeserializeObject<Linijka>(rozkaz.POB_Dane);
                        Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Zmiana rabatu {0:0.###} dla {1}", ln.DSL_Ilosc, ln.DSL_ID));
                        return Ok(komendy.ZmienRabatWLinijce(ln.DSL_ID, ln.DSL_FRBID, oprid.ToString(), stationId));

                    case EnumRodzajOperacji.ZmianaOpisu:
                        ln = JsonConvert.DeserializeObject<Linijka>(rozkaz.POB_Dane);
                        Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Zmiana opisu {0:0.###} dla {1}", ln.DSL_Ilosc, ln.DSL_ID));
                        return Ok(komendy.DodajOpis(ln.DSL_ID, ln.DSL_InformacjeDoKuchni, oprid.ToString(), stationId));

                    case EnumRodzajOperacji.ZmianaAtrybutów:
                        ln = JsonConvert.DeserializeObject<Linijka>(rozkaz.POB_Dane);
                        Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Zmiana kolejnosci/nr goscia dla {0}", ln.DSL_ID));
                        return Ok(komendy.ZmienAtrybuty(ln.DSL_ID, ln.DSL_KolejnoscPodawania, ln.DSL_NrGoscia, oprid.ToString(), stationId));

                    case EnumRodzajOperacji.SkasujLinijkę:
                        if (long.TryParse(rozkaz.POB_Dane, out lret))
                        {
                            string powod = null;
                            // powod is always null here, so the log shows an empty reason and
                            // Stornuj receives null.
                            Logowanie.Get.ZapiszDoLogu(String.Format("Rozkaz offline: Storno {0} powód {1}", lret, powod));
                            return Ok(komendy.Stornuj(lret, oprid.ToString(), stationId, powod));
                        }
                        return Ok(-1);


                    case EnumRodzajOperacji.Potwierdź:
                        int msgid;
                        // The parsed number is a message id. Marking it read goes straight through
                        // DataLayer instead of komendy, and the boolean result is returned as 1 or
                        // 0.
                        if (int.TryParse(rozkaz.POB_Dane, out msgid))
                        {
                            using (var dl = new DataLayer())
                            {
                                return Ok(dl.SetMsgReaded(msgid, oprid) ? 1 : 0);
                            }
                        }
                        return Ok(0);

                    // Any other kind is logged and answered with -1, still with status 200.
                    default:
                        Logowanie.Get.ZapiszDoLogu("Nie wykonano żadnej operacji");
                        return Ok(-1);
                }
            }
            else
            {
                // Without a UserID header no command runs and the payload is not read.
                return BadRequest("Brak usera");
            }
        }
    }
}
