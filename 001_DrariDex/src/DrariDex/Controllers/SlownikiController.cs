/*
 * Serves lookup data for the calling workstation over HTTP GET routes under api/slowniki. Most
 * actions follow one path: read STAID from StaInfo() on the base controller, answer 400 when it is
 * not positive, write a log line, run one DataLayer query on the thread pool inside a using block,
 * and return the result with 200. A caught exception is logged by its message alone and answered
 * with 404. Translations take a different path and are read from JSON files beside the executing
 * assembly instead of from DataLayer.
 */
using Newtonsoft.Json;
using TelraLia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Http;

namespace DrariDex.Controllers
{
    /// <summary>
    /// Kategoria procedur slownikowych
    /// </summary>
    public class SlownikiController : PodstawaController
    {
        /// <summary>
        /// Lista operatorow z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/opr")]
        public async Task<IHttpActionResult> Opr()
        {
            // The station lookup sits inside the try, so an exception thrown by StaInfo() is also
            // logged and turned into a 404 rather than escaping the action.
            try
            {
                // STAID is the workstation the request belongs to; zero or a negative value stops
                // the request with 400 before any database work is started.
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak numeru terminala na liście stanowisk");

                Logowanie.Get.ZapiszDoLogu("Pobieranie listy operatorów");

                // Task.Run moves the synchronous DataLayer call onto the thread pool so the action
                // can await it, and the using block disposes the DataLayer as soon as the lambda
                // returns.
                var retVal = await Task.Run(() =>
                {
                    // ToList enumerates the operators inside the using block, so the list is
                    // complete before the DataLayer is disposed and is what gets serialized.
                    using (var dataLayer = new DataLayer())
                        return dataLayer.OperatorAll(posID, 0).ToList();

                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                // Only e.Message reaches the log, without the stack trace, and the client receives
                // 404 for every kind of failure, including database errors.
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// cennik dla stanowiska
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/stacen")]
        public async Task<IHttpActionResult> CennikDlaStanowiska()
        {
            try
            {
                // Same gate as in Opr: a workstation with a non-positive STAID gets 400 and the
                // price list is never queried.
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak numeru terminala na liście stanowisk");

                Logowanie.Get.ZapiszDoLogu($"Pobieranie cennika dla stanowiska o id: {posID}");

                // The object returned by CennikDlaStanowiska is passed to Ok unchanged, so its
                // serialized shape is whatever DataLayer produces for this station.
                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.CennikDlaStanowiska(posID);

                });
                // return the cennik
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Sprawdza czy operator o podanym id jest zameldowany do pracy na stanowisku
        /// </summary>
        /// <param name="id">id operatora</param>
        [HttpGet]
        [Route("api/slowniki/czyopzam/{id}")]
        public async Task<IHttpActionResult> Czyopzam(string id)
        {
            try
            {
                // oprId starts at 0 and is only replaced by a successful parse; for example "12"
                // gives 12, while "abc" or an empty segment returns 400.
                int oprId = 0;
                if (!int.TryParse(id, out oprId))
                    return BadRequest("Blad parametru oprid");

                // Unlike the other station-based actions, posId is passed on here without the
                // positive check.
                var posId = StaInfo().STAID;
                // The check runs synchronously on the request thread through komendy, with no
                // await, and its answer is returned as it is.
                var retVal = komendy.CzyOperatorZameldowanyDoPracy(oprId, posId);

                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Lista kategorii dla stanowiska z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/kat")]
        public async Task<IHttpActionResult> Kat()
        {
            try
            {
                // The category list is filtered by this station ID, in contrast to KatAll below.
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak numeru terminala na liście stanowisk");

                Logowanie.Get.ZapiszDoLogu($"Pobieranie listy kategorii dla stanowiska o id: {posID}");

                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.Kategorie(posID);

                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Lista KNF-ow (kategoria certyfikatu bezpieczenstwa - sanepid) dla stanowiska z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/knf")]
        public async Task<IHttpActionResult> Knf()
        {
            try
            {
                // Same station gate and thread-pool pattern as Kat; only the DataLayer method
                // differs.
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak numeru terminala na liście stanowisk");

                Logowanie.Get.ZapiszDoLogu($"Pobieranie listy KNF dla stanowiska o id: {posID}");

                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.KNF(posID);

                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Lista kategorii wszystkich stanowisk z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/katall")]
        public async Task<IHttpActionResult> KatAll()
        {
            try
            {
                // Here posID only gates the request and appears in the log; KategorieAll takes no
                // argument, so every station gets the same list.
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak numeru terminala na liście stanowisk");

                Logowanie.Get.ZapiszDoLogu($"Pobieranie listy kategorii dla stanowiska o id: {posID}");

                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.KategorieAll();
                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Lista opisow dla stanowiska z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/opis")]
        public async Task<IHttpActionResult> Opis()
        {
            try
            {
                // The station ID both gates the request and selects which descriptions DataLayer
                // returns.
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak numeru terminala na liście stanowisk");

                Logowanie.Get.ZapiszDoLogu($"Pobieranie listy opisow dla stanowiska o id: {posID}");

                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.Opisy(posID);

                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Lista opisow dla stanowiska z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/opisstorn")]
        public async Task<IHttpActionResult> OpisyStorn()
        {
            try
            {
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak numeru terminala na liście stanowisk");

                // The log text matches Opis, so the log alone does not show which of the two
                // description lists was requested.
                Logowanie.Get.ZapiszDoLogu($"Pobieranie listy opisow dla stanowiska o id: {posID}");

                // OpisyStorn is queried for the same station, giving the second description list.
                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.OpisyStorn(posID);

                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Lista form platnosci dla stanowiska z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/formyp")]
        public async Task<IHttpActionResult> FormyPlatnosci()
        {
            try
            {
                // Payment forms are loaded per station, so two workstations can receive different
                // lists.
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak numeru terminala na liście stanowisk");

                Logowanie.Get.ZapiszDoLogu($"Pobieranie listy form płatności dla stanowiska o id: {posID}");

                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.FormyPlatnosci(posID);
                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Lista meldunków
        /// </summary>
        /// <param name="Pokoj">numer pokoju</param>
        [HttpGet]
        [Route("api/slowniki/meldunki/{pokoj}")]
        public async Task<IHttpActionResult> ListaMeldunkow(string Pokoj)
        {
            try
            {
                // This action checks no station and writes no log line before the query; the room
                // string from the route is passed to Meldunki as it arrives.
                var retVal = await Task.Run(() =>
                {
                    // The route segment {pokoj} binds to the Pokoj parameter because Web API
                    // matches parameter names without regard to case.
                    using (var dataLayer = new DataLayer())
                        return dataLayer.Meldunki(Pokoj);
                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Pobiera paczke napisow dla jezyka lang
        /// </summary>
        /// <param name="lang"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("api/slowniki/napisy/{lang}")]
        public async Task<IHttpActionResult> Napisy(string lang)
        {
            // The file is looked up next to the executing assembly; for lang "pl" the path is its
            // directory plus translations\pl.json.
            var path = Path.Combine( Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "translations", lang+".json");
            // A missing file is not an error to the client: it is logged and answered with 200 and
            // an empty list, the same reply as an empty translation file.
            if (!File.Exists(path))
            {
                Logowanie.Get.ZapiszDoLogu($"Brak pliku tłumaczeń dla jezyka {lang} w {path}");
                return Ok(new List<Napis>());
            }
            
            // There is no try here, so a read or JSON error is not logged by this action and is
            // left to the framework instead of becoming a 404.
            using (StreamReader reader = File.OpenText(path))
            {
                // The whole file is deserialized at once as a JSON array of Napis objects, and the
                // reader is closed when the using block ends.
                var retVal = (List<Napis>)new JsonSerializer().Deserialize(reader, typeof(List<Napis>));

                return Ok(retVal);
            }
            
        }

        /// <summary>
        /// Lista UKS dla stanowiska z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/uks")]
        public async Task<IHttpActionResult> GetUks()
        {
            try
            {
                // The UKS list uses the same station gate, thread-pool query and 404-on-exception
                // pattern as the actions above.
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak terminala na liście stanowisk");

                Logowanie.Get.ZapiszDoLogu($"Pobieranie listy uks dla stanowiska o id: {posID}");

                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.ListaUKS(posID);

                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Lista Stolikow dla stanowiska z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/stoliki")]
        public async Task<IHttpActionResult> GetStolik()
        {
            try
            {
                // Tables are listed per station ID, with a non-positive ID refused with 400 before
                // the query.
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak terminala na liście stanowisk");

                Logowanie.Get.ZapiszDoLogu($"Pobieranie listy stolików dla stanowiska o id: {posID}");

                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.ListaStolikow(posID);

                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Lista FEB dla stanowiska z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/feb")]
        public async Task<IHttpActionResult> GetFEB()
        {
            try
            {
                var posID = StaInfo().STAID;
                if (posID <= 0)
                    return BadRequest("Brak terminala na liście stanowisk");

                Logowanie.Get.ZapiszDoLogu($"Pobieranie listy stolików dla stanowiska o id: {posID}");

                // ListaFEB is queried with the station ID and its result is returned unchanged
                // with 200.
                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.ListaFEB(posID);

                });
                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Lista parametrow z serwera
        /// </summary>
        [HttpGet]
        [Route("api/slowniki/parametry")]
        public async Task<IHttpActionResult> Parametry()
        {
            // Here the station check and the log line sit before the try, so an exception from
            // StaInfo() or from logging is not caught by the catch below.
            var posID = StaInfo().STAID;
            if (posID <= 0)
                return BadRequest("Brak terminala na liście stanowisk");

            Logowanie.Get.ZapiszDoLogu($"Pobieranie listy parametrów dla stanowiska o id: {posID}");
            try
            {
                var retVal = await Task.Run(() =>
                {
                    // StaInfo() is read a second time inside the thread-pool lambda rather than
                    // reusing the posID checked above.
                    using (var dataLayer = new DataLayer())
                        return dataLayer.Parametry(StaInfo().STAID);
                });

                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Zwraca obrazek
        /// </summary>
        /// <param name="obrId">id obrazka</param>
        [HttpGet]
        [Route("api/slowniki/obrazek/{obrId}")]
        public async Task<IHttpActionResult> Obraz(int obrId)
        {
            // posID gates the request only; the image is fetched by obrId alone, so the station
            // does not influence which image comes back.
            var posID = StaInfo().STAID;
            if (posID <= 0)
                return BadRequest("Brak terminala na liście stanowisk");

            Logowanie.Get.ZapiszDoLogu($"Pobieranie obrazka id: {obrId}");
            try
            {
                // The value from Obrazek is passed to Ok without conversion, so the client
                // receives it in its serialized form.
                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.Obrazek(obrId);
                });

                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }

        /// <summary>
        /// Pobiera informacje o semaforze
        /// </summary>
        /// <param name="nazwa">nazwa semafora</param>
        [HttpGet]
        [Route("api/slowniki/semafor/{nazwa}")]
        public async Task<IHttpActionResult> Semafor(string nazwa)
        {
            // As in Parametry and Obraz, these checks are outside the try, so their exceptions are
            // not turned into 404.
            var posID = StaInfo().STAID;
            if (posID <= 0)
                return BadRequest("Brak terminala na liście stanowisk");

            var OPRID = 0;
            // The operator comes from the UserID request header; a missing header or a non-integer
            // first value returns 400, while "UserID: 7" gives OPRID 7.
            if (!Request.Headers.Contains("UserID") || !Int32.TryParse(Request.Headers.GetValues("UserID").FirstOrDefault(), out OPRID))
                return BadRequest("Błąd konwersji operatora");

            Logowanie.Get.ZapiszDoLogu($"Pobieranie semafora: {nazwa}");
            try
            {
                // The semaphore is looked up by its name together with the station and operator
                // IDs, so all three identify the result.
                var retVal = await Task.Run(() =>
                {
                    using (var dataLayer = new DataLayer())
                        return dataLayer.Semafor(nazwa, posID, OPRID);
                });

                return Ok(retVal);
            }
            catch (Exception e)
            {
                Logowanie.Get.ZapiszDoLogu(e.Message);
                return NotFound();
            }
        }
    }
}
