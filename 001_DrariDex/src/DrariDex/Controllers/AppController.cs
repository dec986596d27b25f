/*
 * Exposes Web API endpoints for client stations. One writes a message to the log, several return
 * version strings and the rounding precision, one returns the station number from StaInfo, one
 * serves a gzip-compressed apk file and one reports whether the main station is working. Each
 * action stands alone and shares no state with the others. The actions that query the database
 * open a DataLayer for that call and dispose it before returning.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Http;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace DrariDex.Controllers
{
    public class AppController : PodstawaController
    {

        [HttpPut]
        [Route("api/sendmessage")]
        public string SendMessage(string S)
        {
            // The message text is logged as received, and the fixed reply "OK" is returned
            // whatever the text was.
            Logowanie.Get.ZapiszDoLogu(S);
            return "OK";
        }
        [HttpGet]
        [Route("api/wersja")]
        public string GetVersion()
        {
            Logowanie.Get.ZapiszDoLogu("pobrano wersję");
            return TelraLia.WersjaNumer.Wersja;
        }
        [HttpGet]
        [Route("api/zaokr")]
        public string GetZaokr()
        {
            using (DataLayer D = new DataLayer())
            {
                // Returns the number of decimal places as text: "3" when CzyKwoty3Cyfrowe returns
                // true, otherwise "2".
                if (D.CzyKwoty3Cyfrowe()) return "3";
                else return "2";
            }
        }
        [HttpGet]
        [Route("api/wersjafull")]
        public string GetVersionFull()
        {
            // A value of 0 counts as not yet set, so komendy.UstawRodzajProcedury is called first.
            // The value is then read again from the shared KonfZALTAREN singleton.
            if (KonfZALTAREN.Singleton.RodzajProceduryZamfull == 0)
            {
                komendy.UstawRodzajProcedury();
            }
            return (KonfZALTAREN.Singleton.RodzajProceduryZamfull).ToString().Trim();
        }
        [HttpGet]
        [Route("api/stanr")]
        public string GetSta()
        {
            var IST = StaInfo();
            // When the station has no assignment, "-1" is returned instead of its STANR.
            if (IST.CzyBrakPrzypisanego) return "-1";
            return IST.STANR.ToString();
        }
        /// <summary>
        /// Zwraca spakowany (GZIP) plik instalacyjny aplikacji Android.
        /// </summary>
        [HttpGet]
        [Route("api/androidapp")]
        public byte[] GetAndroidApp()
        {
            try
            {
                string sciezka = System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                    "files", "pl.zaltaren.zenvatix.apk");

                // A missing file gives an empty array, not null. Null is returned only from the
                // catch block below.
                if (!File.Exists(sciezka))
                {
                    Logowanie.Get.ZapiszDoLogu("Brak pliku apk w " + sciezka);
                    return new byte[0];
                }

                byte[] data = File.ReadAllBytes(sciezka);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The GZipStream must be disposed before ms.ToArray() so that its final
                    // compressed block is flushed into ms. Reading ms inside this using block
                    // would return incomplete data.
                    using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress))
                    {
                        using (MemoryStream OryginalF = new MemoryStream(data))
                        {
                            OryginalF.CopyTo(zip);
                        }
                    }
                    Logowanie.Get.ZapiszDoLogu("Trwa wysyłanie pliku apk " + sciezka);
                    return ms.ToArray();
                }
            }

            catch (Exception E)
            {
                Logowanie.Get.ZapiszDoLogu(E.Message);
                return null;
            }
        }

        /// <summary>
        /// Metoda sprawdza, czy pracuje stanowisko główne.
        /// </summary>
        [Route("api/app/glowne")]
        [HttpGet]
        public async Task<IHttpActionResult> CzyGlownePracuje()
        {
            try
            {
                // The database query runs inside Task.Run so the request thread is not held while
                // it waits. StaInfo() is also evaluated inside that task.
                bool czypracuje = await Task.Run(() =>
                 {
                     using (DataLayer DL = new DataLayer())
                     {
                         return (DL.CzyPracujeStanowiskoGlowne(StaInfo().STAID));
                     }
                 });

                if (!czypracuje)
                {
                    Logowanie.Get.ZapiszDoLogu("Nie pracuje stanowisko główne");
                }

                return Ok(czypracuje);
            }
            catch (Exception E)
            {
                Logowanie.Get.ZapiszDoLogu(E.Message);
                // Any exception during the check becomes a 404 NotFound response and is not
                // rethrown.
                return NotFound();
            }
        }

    }

}
