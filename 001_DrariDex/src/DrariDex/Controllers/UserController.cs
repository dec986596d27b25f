/*
 * Web API endpoints for operator sessions at a terminal. They cover login by numeric code or name,
 * permission and language lists, reading and marking messages, a logout that calls
 * BlokadyRachunkow.Singleton.UsunDlaOperatora, and lookups of the open shift, current price list
 * and start screen for the calling station. Most endpoints create and dispose a DataLayer inside
 * Task.Run and turn any exception into a logged message plus 404. Station-dependent calls rely on
 * StaInfo(), and the message endpoints read the operator id from the UserID header.
 */
using System;
using Newtonsoft.Json;
using TelraLia;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace DrariDex.Controllers
{
    public class UserController : PodstawaController
    {
        [Route("api/user/login/{haslo}")]
        [HttpGet]
        public Operator Get(string haslo)
        {
            int decodedPassword = 0;
            if (!int.TryParse(haslo, out decodedPassword))
            {
                decodedPassword = 0;
            }
            string decodedName = (decodedPassword == 0) ? haslo : string.Empty;

            KonwersjaOperatora konw = new KonwersjaOperatora();
            if (decodedPassword > 0)
            {
                decodedPassword = konw.Zmiana(decodedPassword);
            }
            if (decodedName.Length > 0)
            {
                decodedName = konw.Zmiana(decodedName);
            }

            int staNr = StaInfo().STANR;
            using (var dl = new DataLayer())
            {
                // Login has no try/catch. When no operator matches, a new default Operator is
                // returned instead of an error, so the client must check its fields.
                Operator Op = dl.Operator(decodedName, decodedPassword);
                if (Op != null)
                {
                    if (staNr <= 0)
                    {
                        Op.OPR_ID = -1; // blokuje operatora w systemie gdy nie znajdziemy na liście stanowisk terminala
                        return Op;
                    }
                    // UstawOperatora binds the operator to the station number only when the
                    // station is known, and the success log entry follows that call.
                    dl.UstawOperatora(Op.OPR_ID, staNr);
                    Logowanie.Get.ZapiszDoLogu("Zalogowano operatora o id: " + Op.OPR_ID.ToString());
                }
                else
                {
                    Logowanie.Get.ZapiszDoLogu("Błąd logowania na stanowisku: " + staNr.ToString());
                    Op = new Operator();
                }
                return Op;
            }
        }

        [Route("api/user/uprawnienia/{id}")]
        [HttpGet]
        public async Task<IHttpActionResult> Uprawnienia(int id)
        {
            try
            {
                // The route id selects whose Uprawnienia are listed. No station check is made.
                IEnumerable<Uprawnienia> Uprawnienia = await Task.Run(() => { using (var dl = new DataLayer()) { return dl.Uprawnienia(id); } });

                return Ok(Uprawnienia);
            }
            catch (Exception exc)
            {
                Logowanie.Get.ZapiszDoLogu(exc.Message);
                return NotFound();
            }
        }

        [Route("api/user/logout/{id}")]
        [HttpGet]
        public async Task<IHttpActionResult> Logout(int id)
        {
            try
            {
                // The boolean from UsunDlaOperatora is returned as is. Nothing is awaited, so the
                // body runs synchronously.
                bool ret = BlokadyRachunkow.Singleton.UsunDlaOperatora(id);
                return Ok(ret);
            }
            catch (Exception exc)
            {
                Logowanie.Get.ZapiszDoLogu(exc.Message);
                return NotFound();
            }
        }

        [Route("api/user/messages")]
        [HttpGet]
        public async Task<IHttpActionResult> Messages()
        {
            try
            {
                int oprId;
                // GetValues throws when the UserID header is absent, and the catch turns that into
                // 404. A present but non-numeric value also gives 404.
                if (int.TryParse(Request.Headers.GetValues("UserID").First(), out oprId))
                {
                    IEnumerable<Wiadomosc> ret = await Task.Run(() => { using (var dl = new DataLayer()) { return dl.Messages(oprId); } });
                    return Ok(ret);
                }
                return NotFound();

            }
            catch (Exception exc)
            {
                Logowanie.Get.ZapiszDoLogu(exc.Message);
                return NotFound();
            }
        }

        [Route("api/user/jezyki")]
        [HttpGet]
        public async Task<IHttpActionResult> Jezyki()
        {
            try
            {
                IEnumerable<Jezyk> ret = await Task.Run(() => { using (var dl = new DataLayer()) { return dl.Jezyki(); } });
                return Ok(ret);
            }
            catch (Exception exc)
            {
                Logowanie.Get.ZapiszDoLogu(exc.Message);
                return NotFound();
            }
        }

        [Route("api/user/messages/{id}")]
        [HttpDelete]
        public IHttpActionResult Odczytaj(int id)
        {
            try
            {
                // Unlike the GET message list, marking a message read requires a known station.
                if (StaInfo().STAID <= 0) 
                {
                    return BadRequest("Brak numeru terminala na liście stanowisk");
                }
                int oprId;
                if (int.TryParse(Request.Headers.GetValues("UserID").First(), out oprId))
                {
                    Logowanie.Get.ZapiszDoLogu(string.Format("Odczytano wiadomosc id: {0}", id));
                    using (var dl = new DataLayer())
                    {
                        // The DataLayer result is returned unchanged. The Potwierdź command in
                        // RozkazController converts the same call to 1 or 0.
                        return Ok(dl.SetMsgReaded(id, oprId));
                    }
                }
                return NotFound();
            }
            catch (Exception exc)
            {
                Logowanie.Get.ZapiszDoLogu(exc.Message);
                return NotFound();
            }
        }

        [Route("api/user/zmiana")]
        [HttpGet]
        public async Task<IHttpActionResult> CzyOtwartaZmiana()
        {
            try
            {
                // StaInfo() is evaluated inside the task. A value of zero or less means there is
                // no open shift, and it is only logged and still returned with 200.
                long zmianaId = await Task.Run(() => { using (var dl = new DataLayer()) { return dl.CzyOtwartaZmiana(StaInfo().STAID); } });
                if (zmianaId <= 0)
                {
                    Logowanie.Get.ZapiszDoLogu("Brak otwartej zmiany");
                }
                return Ok(zmianaId);
            }
            catch (Exception exc)
            {
                Logowanie.Get.ZapiszDoLogu(exc.Message);
                return NotFound();
            }
        }

        [Route("api/user/cennik")]
        [HttpGet]
        public async Task<IHttpActionResult> IDAktualnegoCEnnika()
        {
            try
            {
                // Returns whatever AktualnyCennik reports for the station id, zero or negative
                // included, and does not check that the station is known.
                int ret = await Task.Run(() => { using (var dl = new DataLayer()) { return dl.AktualnyCennik(StaInfo().STAID); } });
                return Ok(ret);
            }
            catch (Exception exc)
            {
                Logowanie.Get.ZapiszDoLogu(exc.Message);
                return NotFound();
            }
        }

        [Route("api/user/ekrid")]
        [HttpGet]
        public async Task<IHttpActionResult> IDEkranu()
        {
            try
            {
                // Like the price-list lookup, it passes the station id through without checking it
                // and returns the raw result.
                int ret = await Task.Run(() => { using (var dl = new DataLayer()) { return dl.EkranStartowy(StaInfo().STAID); } });
                return Ok(ret);
            }
            catch (Exception exc)
            {
                Logowanie.Get.ZapiszDoLogu(exc.Message);
                return NotFound();
            }
        }
    }
}
