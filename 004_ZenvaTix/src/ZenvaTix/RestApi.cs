/*
 * Static gateway between the app and its REST backend, built on Refit. Most methods first run a
 * raw TCP probe of the server (IsOnline), then call the Refit proxy from Api, log any failure, and
 * turn it into a fallback value: false, an empty list, a sentinel number or data cached in Stale.
 * Bill-changing operations can also run without a connection. When
 * Stale.CzyMoznaUzywacTrybuOffline allows it, they serialise the change into a Rozkaz, give new
 * objects a temporary FakeID and add the Rozkaz to the Stale.LiteDB queue. Several online
 * operations wait for that queue to drain (CzyMamRozkazyDoWykonania) before they call the server.
 * All shared state lives in Stale: server address, API key, current operator, shift id and the
 * cached reference lists.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading.Tasks;
using TelraLia;
using Newtonsoft.Json;
using Refit;

namespace ZenvaTix
{
    /// <summary>
    /// Has no state of its own except the log tag. Configuration, caches and the offline command
    /// queue all live in Stale, so the behaviour here follows whatever other code has last written
    /// there.
    /// </summary>
    static class RestApi
    {
        /// <summary>
        /// Full type name, used as the tag for every Logging.Error call in this class.
        /// </summary>
        static readonly string LoggingTag = typeof(RestApi).FullName;

        /// <summary>
        /// Builds a new Refit proxy over a new HttpClient from Client on every access. Changes to
        /// Stale.Server, Stale.ApiKey or Stale.Operator therefore apply from the next call. For
        /// example, once Zaloguj has set the operator, the next Api call sends that operator's id
        /// in the UserID header.
        /// </summary>
        public static IApiInterface Api
        {
            get
            {
                return RestService.For<IApiInterface>(Client);
            }
        }
        
        /// <summary>
        /// Creates a new gzip-decompressing handler and HttpClient on every access and configures
        /// them from the current Stale values: base address, optional Authorization header, UserID
        /// header and a 20-second timeout.
        /// </summary>
        public static HttpClient Client
        {
            get
            {
                var handler = new HttpClientHandler()
                {
                    AutomaticDecompression = DecompressionMethods.GZip
                };

                var httpClient = new HttpClient(handler);
                // A missing server address is replaced by a fixed default and written back into
                // Stale.Server. Reading this property therefore changes shared state that IsOnline
                // and later calls then use.
                if (string.IsNullOrEmpty(Stale.Server))
                {
                    Stale.Server = "http://10.10.0.1:5000";
                }
                httpClient.BaseAddress = new Uri(Stale.Server );
                // Clearing first means each request carries only the headers added below.
                httpClient.DefaultRequestHeaders.Clear();
                // The key is sent as the whole Authorization value, with no scheme prefix. When
                // the key is empty, no Authorization header is sent.
                if (!string.IsNullOrEmpty(Stale.ApiKey))
                {
                    httpClient.DefaultRequestHeaders.Add("Authorization", Stale.ApiKey);
                }

                // Before login (Stale.Operator is null) the server sees UserID 0. After login it
                // sees the operator's OPR_ID, for example 17 becomes "17", or "-1" after Zaloguj
                // rejects an operator who is not checked in.
                string id = "0";
                if (Stale.Operator != null)
                {
                    id = Stale.Operator.OPR_ID.ToString();
                }
                // Twenty seconds per request. A slower response surfaces as an exception, which
                // most wrappers below catch and map to their fallback value.
                httpClient.Timeout = new TimeSpan(0, 0, 20);
                    httpClient.DefaultRequestHeaders.Add("UserID", id);
                return httpClient;
            }
        }

        /// <summary>
        /// Reports whether offline commands are still waiting in the local LiteDB queue. It polls
        /// the queue up to ten times and sleeps 500 ms between checks with Thread.Sleep, so it can
        /// block the calling thread for about five seconds.
        /// </summary>
        public static bool CzyMamRozkazyDoWykonania
        {
            get
            {
                // Worked example: if the queue empties after three polls, limit stops at 7 and the
                // property returns false. If the queue never empties, limit reaches 0 after ten
                // sleeps and the property returns true, even when the last entry left during the
                // final sleep.
                var limit = 10;
                while (limit > 0 && Stale.LiteDB.Rozkazy().Count > 0 )
                {
                    limit -= 1;
                    System.Threading.Thread.Sleep(500);
                }

                return limit <= 0;
            }
        }

        /// <summary>
        /// Fetches the app package, gunzips it and writes it to disk. Returns the path written, or
        /// an empty string when the payload is null or empty or when any step throws.
        /// </summary>
        public static async Task<string> Download()
        {
            string filePath = string.Empty;

            // The proxy is built from the address string instead of from Client, so none of the
            // settings Client applies (headers, timeout) are set by this code for this request.
            IApiInterface repository = RestService.For<IApiInterface>(Stale.Server);

            try
            {
                // No IsOnline probe comes first. An unreachable server shows up as an exception
                // here and ends as an empty string.
                byte[] result = await repository.DownloadApp();
                if (result == null || result.Length == 0)
                    return string.Empty;

                var context = global::Android.App.Application.Context;
                var ApplicationId = context.PackageName;

                // Prefers the app-specific external Downloads folder and falls back to internal
                // storage when the external folder is null.
                var dir = context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDownloads);
                if (dir == null)
                {
                    dir = context.FilesDir;
                }

                // The file is named after the package id with an .apk extension. FileMode.Create
                // below replaces any earlier file at that path.
                filePath = System.IO.Path.Combine(dir.AbsolutePath, ApplicationId + ".apk");

                // The payload must be gzip data. Anything else throws during the copy and is
                // reported as an empty string. The streams are disposed before the path is
                // returned.
                using (var ms = new System.IO.MemoryStream(result))
                    using (var gz = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress))
                        using (var fs = System.IO.File.Open(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                        {
                            await gz.CopyToAsync(fs);
                        }

                return filePath;
            }
            catch (ApiException ex)
            {
                // Both catch blocks log under the same label and return the same empty string, so
                // callers cannot tell a Refit API error from a local I/O error.
                Logging.Error(LoggingTag, ex, "Download");
                return string.Empty;
            }
            catch (Exception ex)
            {
                Logging.Error(LoggingTag, ex, "Download");
                return string.Empty;
            }
        }

        /// <summary>
        /// Tests whether any given address accepts a TCP connection within 1.5 s, without touching
        /// Stale. Result codes: -1 for a null or empty address, 1 when the connection succeeds, -3
        /// for any exception, such as a malformed URI, a refused connection or a timeout.
        /// </summary>
        public static async Task<Int32> SprawdzSerwer(string Adres)
        {
            if (string.IsNullOrEmpty(Adres))
                return -1;

            // The Java socket connect blocks, so it runs on a thread-pool thread and the awaiting
            // caller is not held up.
            var Wynik = await Task.Run(() =>
            {
                try
                {
                    // Only host and port are used. When the address has no explicit port, Uri
                    // supplies the scheme default, so an http address without a port is probed on
                    // port 80.
                    Uri server = new Uri(Adres);

                    var timeout = 1500;
                    var s = new Java.Net.Socket();
                    var sa = new Java.Net.InetSocketAddress(server.Host, server.Port);
                    if (sa == null)
                        return -2;
                    s.Connect(sa, timeout);
                    s.Close();

                    return 1;
                }
                catch (Exception ex)
                {
                    // Failures are written with Logging.Trace rather than Logging.Error, so a
                    // failed probe does not add to the error log.
                    Logging.Trace(ex);
                    return -3;
                }
            });

            return Wynik;
        }

        /// <summary>
        /// Reachability probe that most methods here run before every server call. It makes the
        /// same 1.5-second TCP connect as SprawdzSerwer, but against Stale.Server. Each wrapper
        /// call therefore costs one extra connection attempt, and a server that accepts the
        /// connection but fails the HTTP request still counts as online.
        /// </summary>
        public static async Task<bool> IsOnline()
        {
            // With no server configured there is nothing to probe: the shared flag is set to false
            // straight away.
            if (string.IsNullOrEmpty(Stale.Server))
            {
                Stale.CzyPracaOnline = false;
                return false;
            }

            var Wynik = await Task.Run(() =>
            {
                try
                {
                    // A malformed Stale.Server throws here and is reported as offline, the same as
                    // an unreachable host.
                    Uri server = new Uri(Stale.Server);

                    var timeout = 1500;
                    var s = new Java.Net.Socket();
                    var sa = new Java.Net.InetSocketAddress(server.Host, server.Port);
                    if (sa == null)
                        return false;
                    s.Connect(sa, timeout);

                    s.Close();

                    return true;
                }
                catch (Exception ex)
                {
                    Logging.Trace(ex);
                    return false;
                }
            });

            // Updated after every probe, so other code can read the last known connectivity
            // without probing again.
            Stale.CzyPracaOnline = Wynik;
            return Wynik;
        }

        /// <summary>
        /// Returns the server's GetZaokr string. It falls back to "2" both when offline and when
        /// the call fails, so callers get the same default in either case.
        /// </summary>
        public static async Task<string> GetZaokr()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.GetZaokr();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "GetZaokr");
                    return "2";
                }
            }
            else
            {
                return "2";
            }
        }

        /// <summary>
        /// Fetches the CzyGlowneStanowisko flag and caches it in Stale.CzyPracujeStanowiskoGlowne,
        /// which offline forces to false. There is no catch: a failing call reaches the caller and
        /// leaves the cached value as it was.
        /// </summary>
        public static async Task<bool> CzyGlowneStanowisko()
        {
            var online = await IsOnline();
            if (online)
            {
                Stale.CzyPracujeStanowiskoGlowne = await Api.CzyGlowneStanowisko();
                return Stale.CzyPracujeStanowiskoGlowne;
            }
            else
            {
                Stale.CzyPracujeStanowiskoGlowne = false;
                return false;
            }
        }

        /// <summary>
        /// Logs in with a password and, on success, makes that operator current for all later
        /// calls. Result codes: the operator's id on success, -1 when offline or on any exception,
        /// -2 when the server returns no operator or an id not above 0, and -4 when the operator is
        /// not checked in.
        /// </summary>
        public static async Task<Int32> Zaloguj(string Haslo)
        {
            int Wynik = -1;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    Operator op = await Api.LoginAsync(Haslo);
                    if (op != null && op.OPR_ID > 0 )
                    {
                        Stale.Operator = op;
                        Wynik = op.OPR_ID;

                        // The check-in test runs after Stale.Operator is already set.
                        // CzyZameldowany returns true when offline or on error, so only an
                        // explicit false from the server leads to -4.
                        var czyzam = await CzyZameldowany(Stale.Operator.OPR_ID);
                        if (!czyzam)
                        {
                            // Stale.Operator stays assigned with its id set to -1. Later requests
                            // from Client send UserID -1, and calls that read
                            // Stale.Operator.OPR_ID use -1.
                            Stale.Operator.OPR_ID = -1;
                            Wynik = -4;
                            return Wynik;
                        }

                        Jezyk jezyk = null;
                        // Any exception during the lookup is swallowed and treated as "no matching
                        // language".
                        try
                        {
                            jezyk = Stale.Jezyki?.Find(X => X.JEZ_ID == Stale.Operator.OPR_JEZID);
                        }
                        catch (Exception ex)
                        { }

                        // With no match, Stale.Jezyk keeps its previous value. With a match,
                        // Polish is the default and the upper-cased name is searched: a name
                        // containing ENG gives English. ARA is tested last, so a name containing
                        // both ENG and ARA ends up Arabic.
                        if (jezyk != null)
                        {
                            Stale.Jezyk = Napisy.LangPolish;

                            var n = jezyk.JEZ_Nazwa?.ToUpper() ?? "";
                            if (n.Contains("ANG") || n.Contains("ENG"))
                            {
                                Stale.Jezyk = Napisy.LangEnglish;
                            }
                            if (n.Contains("ARA"))
                            {
                                Stale.Jezyk = Napisy.LangArabic;
                            }
                        }

                        // Permissions are loaded only for an operator who logged in and passed the
                        // check-in test. A failure here goes to the catch and returns -1, although
                        // Stale.Operator has already been set.
                        Stale.ListaUprawnien = await Api.ListaUprawnien(Stale.Operator.OPR_ID);
                    }
                    else
                    {
                        Wynik = -2;
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Zaloguj");
                    return -1;
                }
            }

            return Wynik;
        }

        /// <summary>
        /// No online probe is made. On failure the exception message is returned in place of the
        /// server string, so callers cannot tell an error from a real reply by its type.
        /// </summary>
        public static async Task<string> Wersja()
        {
            try
            {
                return await Api.Wersja();
            }
            catch (Exception ex)
            {
                Logging.Error(LoggingTag, ex, "Wersja");
                return ex.Message;
            }
        }

        /// <summary>
        /// Same shape as Wersja: no probe, and the exception message comes back as the result on
        /// failure.
        /// </summary>
        public static async Task<string> StaNR()
        {
            try
            {
                return await Api.StaNR();
            }
            catch (Exception ex)
            {
                Logging.Error(LoggingTag, ex, "StaNR");
                return ex.Message;
            }
        }

        /// <summary>
        /// Forwards the check object to the server's CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaRO.
        /// False covers offline, a logged failure and a genuine "no" alike.
        /// </summary>
        public static async Task<Boolean> CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaROW(SprawdzenieRZL obiektSPR)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaRO(obiektSPR);

                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaROW");
                }
            }

            return false;
        }

        /// <summary>
        /// Sends the ZmianaNapiwku to the server. Offline and failed calls both return false and
        /// nothing is queued, so the change is lost when the server cannot be reached.
        /// </summary>
        public static async Task<Boolean> ZmienNapiwek(ZmianaNapiwku P)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ZmienNapiwek(P);

                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ZmienNapiwek");
                }
            }

            return false;
        }

        /// <summary>
        /// Sends the bill id with the CzyPrzejecie flag. Offline and failure both give false, the
        /// same value as a refusal.
        /// </summary>
        public static async Task<Boolean> PrzejmijRachunek(Int64 DSRID, bool CzyPrzejecie)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.PrzejmijRachunek(DSRID, CzyPrzejecie);

                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "PrzejmijRachunek");
                }
            }

            return false;
        }
        /// <summary>
        /// Passes the bill id and the target operator id. False covers offline, failure and
        /// refusal. Nothing is queued.
        /// </summary>
        public static async Task<Boolean> PrzekazRachunek(Int64 DSRID, Int32 OPRIDkomu)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.PrzekazRachunek(DSRID, OPRIDkomu);

                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "PrzekazRachunek");
                }
            }

            return false;
        }

        /// <summary>
        /// Online-only. Returns the server's bool or false. Compare PrzeliczRachunekIPodajWartosc,
        /// which returns an amount for the same input type.
        /// </summary>
        public static async Task<Boolean> PrzeliczRachunek(PrzeliczenieRachunku P)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.PrzeliczRachunek(P);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "PrzeliczRachunek");
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the server's decimal, or 0 when offline or on failure. That fallback looks the
        /// same as a genuine zero amount.
        /// </summary>
        public static async Task<decimal> PrzeliczRachunekIPodajWartosc(PrzeliczenieRachunku P)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.PrzeliczRachunekIPodajWartosc(P);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "PrzeliczRachunekIPodajWartosc");
                }
            }

            return 0M;
        }

        /// <summary>
        /// No catch: failures reach the caller. Offline returns false without calling the server.
        /// </summary>
        public static async Task<Boolean> OtworzZmiane()
        {
            var online = await IsOnline();
            if (online)
            {
                return await Api.OtworzZmiane();
            }
            return false;
        }

        /// <summary>
        /// Returns the server's long, or -10 when offline, a value outside what a valid shift id
        /// can be here, since the code elsewhere treats ids of 0 or less as no shift. No catch.
        /// </summary>
        public static async Task<long> CzyOtwartaZmiana()
        {
            var online = await IsOnline();
            if (online)
            {
                return await Api.CzyOtwartaZmiana();
            }

            return -10L;
        }

        /// <summary>
        /// Checks whether an operator is checked in; the id is sent as trimmed text. Offline and
        /// failed calls return true, so operations gated on this check go ahead when the server
        /// cannot answer. It runs its own IsOnline probe, so a caller that probes again makes two
        /// connection attempts.
        /// </summary>
        public static async Task<Boolean> CzyZameldowany(Int32 id) //sprawdza czy zameldowany
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Czyopzam(id.ToString().Trim());
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "CzyZameldowany");
                }
            }
            return true;
        }

        /// <summary>
        /// Opens a bill on the server or, when offline mode is allowed, queues it under a temporary
        /// id. Requires Stale.IDZmiany above 0 and a non-null Stale.Operator. With no open shift,
        /// the result object is returned exactly as constructed.
        /// </summary>
        public static async Task<WynikOperacjiAsync> OtworzRachunek(Rachunek rachunek)
        {
            WynikOperacjiAsync W = new WynikOperacjiAsync();

            if (Stale.IDZmiany <= 0)
                return W;

            // Runs before the online probe. An explicit "no" from the server stops here with the
            // not-in-shift message.
            var czyzam = await CzyZameldowany(Stale.Operator.OPR_ID);
            if (!czyzam)
            {
                W.CzyWykonanaPoprawnie = false;
                W.OpisBledu = Napisy.Singleton.Get("you_cant_open_bill_you_are_not_in_shift");
                return W;
            }

            var online = await IsOnline();
            if( online )
            {
                try
                {
                    W.Wynik = await Api.OtworzRachunek(rachunek);
                    // Only a positive bill id from the server counts as success. Zero or a
                    // negative id leaves CzyWykonanaPoprawnie as constructed.
                    if (W.Wynik > 0 )
                    {
                        W.CzyWykonanaPoprawnie = true;
                    }

                    return W;
                }
                catch (Exception ex)
                {
                    // After a failure, W comes back with the flag false, no OpisBledu text and
                    // whatever Wynik it had.
                    W.CzyWykonanaPoprawnie = false;
                    Logging.Error(LoggingTag, ex, "OtworzRachunek");
                }
            }
            else
            {
                // Offline without offline mode leaves W as constructed. With offline mode, the
                // bill is given its FakeID before being serialised, so the queued JSON and the
                // returned Wynik carry the same temporary id.
                if( Stale.CzyMoznaUzywacTrybuOffline )
                {
                    W.CzyWykonanaPoprawnie = true;

                    rachunek.DSR_ID = Stale.LiteDB.FakeID;
                    W.Wynik = rachunek.DSR_ID;

                    var R = new Rozkaz()
                    {
                        OPR_ID = Stale.Operator.OPR_ID,
                        POB_Polecenie = EnumRodzajOperacji.OtworzRachunek,
                        IDZmiany = Stale.IDZmiany,
                        POB_Dane = JsonConvert.SerializeObject(rachunek)
                    };
                    // Adds the command to the same LiteDB queue that CzyMamRozkazyDoWykonania
                    // polls.
                    Stale.LiteDB.DodajRozkaz(R);
                }
            }

            return W;
        }

        /// <summary>
        /// Offline returns the cached Stale.Kontrahenci list itself. A failed online call returns a
        /// new empty list instead of the cache.
        /// </summary>
        public static async Task<List<Kontrahent>> Kontrahenci()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Kontrahenci();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Kontrahenci");
                    return new List<Kontrahent>();
                }
            }
            else
            {
                return Stale.Kontrahenci;
            }
        }
        
        /// <summary>
        /// Same gates as OtworzRachunek, including the same message key for the not-checked-in
        /// case. Offline with offline mode queues the serialised bill and reports success while
        /// leaving Wynik as constructed.
        /// </summary>
        public static async Task<WynikOperacjiAsync> ZamknijRachunek(Rachunek rachunek)
        {
            WynikOperacjiAsync W = new WynikOperacjiAsync();

            if (Stale.IDZmiany <= 0)
                return W;

            var czyzam = await CzyZameldowany(Stale.Operator.OPR_ID);
            if (!czyzam)
            {
                W.CzyWykonanaPoprawnie = false;
                W.OpisBledu = Napisy.Singleton.Get("you_cant_open_bill_you_are_not_in_shift");
                return W;
            }

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    W.Wynik = await Api.ZamknijRachunek(rachunek);
                    // Success is derived from a positive server result. On an exception the flag
                    // keeps its constructed value.
                    W.CzyWykonanaPoprawnie = W.Wynik > 0;
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ZamknijRachunek");
                }
            }
            else if( Stale.CzyMoznaUzywacTrybuOffline )
            {
                W.CzyWykonanaPoprawnie = true;
                var R = new Rozkaz()
                {
                    OPR_ID = Stale.Operator.OPR_ID,
                    POB_Polecenie = EnumRodzajOperacji.ZamknijRachunek,
                    IDZmiany = Stale.IDZmiany,
                    POB_Dane = JsonConvert.SerializeObject( rachunek )
                };
                Stale.LiteDB.DodajRozkaz(R);
            }

            return W;
        }

        /// <summary>
        /// Unlike opening and closing a bill, no check-in test is made here.
        /// </summary>
        public static async Task<WynikOperacjiAsync> WstepnyRachunek(Int64 DSR_ID)
        {
            WynikOperacjiAsync W = new WynikOperacjiAsync();

            if (Stale.IDZmiany <= 0)
                return W;
            
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    W.Wynik = await Api.WstepnyRachunek(DSR_ID);
                    W.CzyWykonanaPoprawnie = W.Wynik > 0;
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "WstepnyRachunek");
                    W.CzyWykonanaPoprawnie = false;
                }
            }
            else if( Stale.CzyMoznaUzywacTrybuOffline )
            {
                // The queued payload is only the bill id as text, for example 1234 becomes "1234",
                // not a serialised object.
                W.CzyWykonanaPoprawnie = true;
                var R = new Rozkaz()
                {
                    OPR_ID = Stale.Operator.OPR_ID,
                    POB_Polecenie = EnumRodzajOperacji.ZmianaStatusuRachunkuNaWstepny,
                    IDZmiany = Stale.IDZmiany,
                    POB_Dane = DSR_ID.ToString()
                };
                Stale.LiteDB.DodajRozkaz(R);
            }

            return W;
        }

        /// <summary>
        /// Returns the image bytes, or an empty array when offline or on failure, so callers should
        /// check Length rather than null.
        /// </summary>
        public static async Task<byte[]> Obrazek(Int32 OBR_ID)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Obrazek(OBR_ID);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Obrazek");
                    return new byte[0];
                }
            }

            return new byte[0];
        }

        /// <summary>
        /// Needs an open shift, a checked-in operator, a reachable server and an empty local queue.
        /// Nothing is queued offline, so every other case returns false.
        /// </summary>
        public static async Task<Boolean> DopiszHotel(ZapisRachunkuDoHotelu dane)
        {
            if (Stale.IDZmiany <= 0)
                return false;

            var czyzam = await CzyZameldowany(Stale.Operator.OPR_ID);
            if (!czyzam)
                return false;

            var online = await IsOnline();
            // Because && short-circuits, the queue wait runs only when the server is reachable,
            // and it can block for about five seconds.
            if ( online && !CzyMamRozkazyDoWykonania )
            {
                try
                {
                    return await Api.DopiszHotel(dane);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "DopiszHotel");
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a status text: one of three fixed literals (no shift, not checked in, or
        /// offline/queue still pending), the exception message on failure, or the server reply with
        /// every double-quote character removed.
        /// </summary>
        public static async Task<String> ZamknijPoAut(ZapisRachunkuAut dane)
        {
            if (Stale.IDZmiany <= 0)
                return "Brak zmiany";

            var czyzam = await CzyZameldowany(Stale.Operator.OPR_ID);
            if (!czyzam)
                return "Brak zameldowania";

            var online = await IsOnline();
            if (online && !CzyMamRozkazyDoWykonania)
            {
                try
                {
                    // The ?. keeps a null reply as null instead of throwing. Stripping quotes
                    // turns a JSON-quoted reply such as "\"OK\"" into OK.
                    return (await Api.zamknijpoaut(dane))?.Replace("\"", "");
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ZamknijPoAut");
                    return ex.Message;
                }
            }

            return "Brak danych";
        }

        /// <summary>
        /// Same gates and string results as ZamknijPoAut, but it posts a ZapisRachunkuBilet through
        /// the bilet endpoint.
        /// </summary>
        public static async Task<String> DopiszBilet(ZapisRachunkuBilet dane)
        {
            if (Stale.IDZmiany <= 0)
                return "Brak zmiany";

            var czyzam = await CzyZameldowany(Stale.Operator.OPR_ID);
            if (!czyzam)
                return "Brak zameldowania";

            var online = await IsOnline();
            if (online && !CzyMamRozkazyDoWykonania)
            {
                try
                {
                    return (await Api.bilet(dane))?.Replace("\"", "");
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "DopiszBilet");
                    return ex.Message;
                }
            }

            return "Brak danych";
        }

        /// <summary>
        /// Needs only an open shift and a reachable server: no check-in test, no queue wait,
        /// nothing queued offline.
        /// </summary>
        public static async Task<Boolean> DopiszPodpis(Podpis dane)
        {
            if (Stale.IDZmiany <= 0)
                return false;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.DopiszPodpis(dane);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "DopiszPodpis");
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the server's long, or 0 for no shift, failure and offline. The offline branch
        /// may queue the change but still returns 0, so a queued change looks the same as one that
        /// was dropped.
        /// </summary>
        public static async Task<long> ZmienTypOtwarcia(Rachunek rachunek)
        {
            if (Stale.IDZmiany <= 0)
                return 0L;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ZmienTypOtwarcia(rachunek);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ZmienTypOtwarcia");
                    return 0L;
                }
            }
            else
            {
                if( Stale.CzyMoznaUzywacTrybuOffline )
                {
                    var R = new Rozkaz()
                    {
                        OPR_ID = Stale.Operator.OPR_ID,
                        POB_Polecenie = EnumRodzajOperacji.ZmianaTypuOtwarcia,
                        IDZmiany = Stale.IDZmiany,
                        POB_Dane = JsonConvert.SerializeObject( rachunek )
                    };
                    Stale.LiteDB.DodajRozkaz(R);
                }
                
                return 0L;
            }
        }


        /// <summary>
        /// Online-only. Offline and failure both return false, so the caller cannot tell them from
        /// a refused logout.
        /// </summary>
        public static async Task<Boolean> Logout(Int32 OPRID)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.logout( OPRID );
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Logout");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when there is no open shift. Online, BlokRachUsun must return true for the
        /// bill before OdlozRachunek is sent. A false from it, or any exception, returns false.
        /// Offline with offline mode, the serialised bill is queued and true is returned.
        /// </summary>
        public static async Task<bool> OdlozRachunek(Rachunek rachunek)
        {
            if (Stale.IDZmiany <= 0)
                return true;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    var blok = await Api.BlokRachUsun(rachunek.DSR_ID);
                    if (blok)
                    {
                        return await Api.OdlozRachunek(rachunek);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "OdlozRachunek");
                }

                return false;
            }
            else
            {
                if( Stale.CzyMoznaUzywacTrybuOffline )
                {
                    var R = new Rozkaz()
                    {
                        OPR_ID = Stale.Operator.OPR_ID,
                        POB_Polecenie = EnumRodzajOperacji.OdlozRachunek,
                        IDZmiany = Stale.IDZmiany,
                        POB_Dane = JsonConvert.SerializeObject(rachunek)
                    };
                    Stale.LiteDB.DodajRozkaz(R);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Online-only. False for offline, failure and a genuine "no" alike.
        /// </summary>
        public static async Task<bool> CzyZamkniety(Int64 id)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.CzyZamkniety(id);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "CzyZamkniety");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the server's int, or -1 when offline or on failure.
        /// </summary>
        public static async Task<Int32> JakiUstawionyNapiwek(Int64 id)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.JakiUstawnionyNapiwek(id);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "JakiUstawionyNapiwek");
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Online-only. False for offline, failure and a genuine "no" alike.
        /// </summary>
        public static async Task<Boolean> CzyUstawionyNapiwek(Int64 id)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.CzyUstawnionyNapiwek(id);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "CzyUstawionyNapiwek");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false straight away when both ids are 0 or below. Offline and failed calls
        /// return true, and failures are not logged, so an unanswered check reads the same as a
        /// yes.
        /// </summary>
        public static async Task<Boolean> CzyJestZamowione(Int64 DSLID, Int64 DSRID)
        {
            if (DSLID <= 0 && DSRID <= 0)
                return false;

            var online = await IsOnline();
            if(online)
            {
                try
                {
                    return await Api.CzyJestZamowione(DSLID, DSRID);
                }
                catch (Exception ex)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Online, the server is called only after the local queue has drained. Otherwise the
        /// storno is queued when offline mode allows it.
        /// </summary>
        public static async Task<bool> StornoRachunek(Int64 id, string Powod)
        {
            if (Stale.IDZmiany <= 0)
                return false;

            var online = await IsOnline();
            if (online && !CzyMamRozkazyDoWykonania)
            {
                try
                {
                    return await Api.StornoRachunek(id, Powod);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "StornoRachunek");
                    return false;
                }
            }
            else
            {
                // This branch also runs when the server is reachable but the queue did not drain
                // within the wait, so the command is queued even while online. It returns false
                // whether or not anything was queued.
                if( Stale.CzyMoznaUzywacTrybuOffline )
                {
                    var R = new Rozkaz()
                    {
                        OPR_ID = Stale.Operator.OPR_ID,
                        POB_Polecenie = EnumRodzajOperacji.StornujRachunek,
                        IDZmiany = Stale.IDZmiany,
                        POB_Dane = id.ToString()
                    };
                    Stale.LiteDB.DodajRozkaz(R);
                }

                return false;
            }
        }

        /// <summary>
        /// Here WynikOperacji.Wynik is a bool and OpisBledu carries the reason: a fixed literal for
        /// no shift or for offline/pending queue, or the exception message. Nothing is queued
        /// offline.
        /// </summary>
        public static async Task<WynikOperacji> PolaczRachunek(Int64 id, string POB_Dane, Int32 oprId)
        {
            if (Stale.IDZmiany <= 0)
                return new WynikOperacji() { Wynik = false, OpisBledu = "Brak zmiany" };

            var online = await IsOnline();
            if (online && !CzyMamRozkazyDoWykonania)
            {
                var IRS = new IdRachunkow()
                {
                    DSR_ID = id,
                    Dane = POB_Dane,
                    OPR_ID = oprId
                };
                try
                {
                    return await Api.PolaczRachunek(IRS);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "PolaczRachunek");
                    return new WynikOperacji() { Wynik = false, OpisBledu = ex.Message };
                }
            }
            else
            {
                return new WynikOperacji() { Wynik = false, OpisBledu = "Brak online" };
            }
        }

        /// <summary>
        /// Bundles id, count, data and operator into IdRachunkow like PolaczRachunek, but reports
        /// only a bool and never queues.
        /// </summary>
        public static async Task<Boolean> PodzielRachunek(Int64 id, Int32 ile, string POB_Dane, Int32 oprId)
        {
            if (Stale.IDZmiany <= 0)
                return false;

            var online = await IsOnline();
            if (online && !CzyMamRozkazyDoWykonania)
            {
                var IRS = new IdRachunkow()
                {
                    DSR_ID = id,
                    Ile = ile,
                    Dane = POB_Dane,
                    OPR_ID = oprId
                };
                try
                {
                    return await Api.PodzielRachunek(IRS);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "PodzielRachunek");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns -1 for no shift or offline, -2 for a failed call, and otherwise the server's
        /// value.
        /// </summary>
        public static async Task<Decimal> IlePunktow(Int64 DSRID)
        {
            if (Stale.IDZmiany <= 0)
                return -1;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.IlePunktow(DSRID);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "IlePunktow");
                    return -2;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Serialises the authorization method to JSON and forwards it with the terminal address
        /// held in Stale. False for no shift, offline or failure.
        /// </summary>
        public static async Task<Boolean> SoftCom(Int64 DSRID, string Transponder, Byte FPLID, Int32 TZRID, SposobAutoryzacjiTransakcjiFull A)
        {
            if (Stale.IDZmiany <= 0)
                return false;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.SoftCom(DSRID, Transponder, FPLID, TZRID, JsonConvert.SerializeObject( A ), Stale.IpTerminalaPolcard);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "SoftCom");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the server's string, or an empty string for no shift, offline or failure.
        /// Callers cannot tell these cases apart.
        /// </summary>
        public static async Task<String> hotelgate24(Int64 DSRID, Int32 NumerGoscia, Int32 IDWaluty)
        {
            if (Stale.IDZmiany <= 0)
                return string.Empty;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.hotelgate24(DSRID, NumerGoscia, IDWaluty);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "hotelgate24");
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same fallbacks as hotelgate24: an empty string for no shift, offline or failure.
        /// </summary>
        public static async Task<String> s4hcard(Int64 DSRID, string KluczStacji, string IdentyfikatorKlienta)
        {
            if (Stale.IDZmiany <= 0)
                return string.Empty;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.s4hcard(DSRID, KluczStacji, IdentyfikatorKlienta);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "s4hcard");
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The API key is passed as a call argument as well as in the Authorization header that
        /// Client adds.
        /// </summary>
        public static async Task<Boolean> BlokRachDod(Int64 DSRID)
        {
            if (Stale.IDZmiany <= 0)
                return false;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.BlokRachDod( DSRID, Stale.ApiKey );
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "BlokRachDod");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same call OdlozRachunek makes before deferring a bill, exposed here on its own. False
        /// for no shift, offline or failure.
        /// </summary>
        public static async Task<Boolean> BlokRachusun(Int64 DSRID)
        {
            if (Stale.IDZmiany <= 0)
                return false;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.BlokRachUsun(DSRID);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "BlokRachusun");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Wraps the bill id and line ids into a ListaGratisow and sends it. False for no shift,
        /// offline or failure, with nothing queued.
        /// </summary>
        public static async Task<Boolean> WpiszGratisy(Int64 DSRID, List<Int64> DSLID)
        {
            if (Stale.IDZmiany <= 0)
                return false;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    var LGR = new ListaGratisow() { DSRID = DSRID, DSLID = DSLID };
                    return await Api.WpiszGratisy(LGR);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "WpiszGratisy");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Adds a line on the server, or offline queues it under a temporary FakeID. Unlike
        /// ZmienIlosc and the change methods after it, it does not wait for the local queue to
        /// drain before calling the server.
        /// </summary>
        public static async Task<WynikOperacjiAsync> DodajLinijke(Linijka linijka)
        {
            WynikOperacjiAsync W = new WynikOperacjiAsync();

            if (Stale.IDZmiany <= 0)
                return W;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    // Before sending, CTL_Skrot is copied from the cached Stale.listaCtl entry
                    // with the same id. With no match, the caller's value stays. A line with no id
                    // gets an empty code. A null Stale.listaCtl throws and ends in the catch
                    // below. This lookup happens only on the online path.
                    if (linijka.DSL_CTLID > 0 )
                    {
                        var ctl = Stale.listaCtl.Where(X => X.CTL_ID == linijka.DSL_CTLID).FirstOrDefault();
                        if( ctl != null )
                            linijka.CTL_Skrot = ctl.CTL_Skrot;
                    }
                    else
                    {
                        linijka.CTL_Skrot = string.Empty;
                    }
                    var wyn = await Api.DodajLinijke(linijka);
                    // Success means a positive Wartosc. OpisBledu is passed through even when the
                    // call succeeded.
                    W.Wynik = wyn.Wartosc;
                    W.OpisBledu = wyn.OpisBledu;
                    W.CzyWykonanaPoprawnie = W.Wynik > 0;
                }
                catch (Exception ex)
                {
                    W.CzyWykonanaPoprawnie = false;
                    Logging.Error(LoggingTag, ex, "DodajLinijke");
                }
            }
            else if( Stale.CzyMoznaUzywacTrybuOffline )
            {
                // Offline, the line gets its temporary id before being serialised, so the queued
                // JSON and the returned Wynik hold the same id.
                linijka.DSL_ID = Stale.LiteDB.FakeID;

                var R = new Rozkaz()
                {
                    OPR_ID = Stale.Operator.OPR_ID,
                    POB_Polecenie = EnumRodzajOperacji.DodajLinijke,
                    IDZmiany = Stale.IDZmiany,
                    POB_Dane = JsonConvert.SerializeObject( linijka )
                };
                Stale.LiteDB.DodajRozkaz(R);

                W.Wynik = linijka.DSL_ID;
                W.CzyWykonanaPoprawnie = true;
            }

            return W;
        }

        /// <summary>
        /// Pattern shared with ZmienRabat, ZmienAtrybuty and UsunLinijke. The server is called only
        /// when it is reachable and the local queue has drained. Otherwise the serialised line is
        /// queued when offline mode allows it. Every path except a successful server call returns
        /// an empty WynikOperacji.
        /// </summary>
        public static async Task<WynikOperacji> ZmienIlosc(Linijka linijka)
        {
            if (Stale.IDZmiany <= 0)
                return new WynikOperacji();

            var online = await IsOnline();
            if (online && !CzyMamRozkazyDoWykonania)
            {
                try
                {
                    return await Api.ZmienIlosc(linijka);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ZmienIlosc");
                    return new WynikOperacji();
                }
            }
            else
            {
                if( Stale.CzyMoznaUzywacTrybuOffline )
                {
                    var R = new Rozkaz()
                    {
                        OPR_ID = Stale.Operator.OPR_ID,
                        POB_Polecenie = EnumRodzajOperacji.ZmienIlosc,
                        IDZmiany = Stale.IDZmiany,
                        POB_Dane = JsonConvert.SerializeObject( linijka )
                    };
                    Stale.LiteDB.DodajRozkaz(R);
                }

                return new WynikOperacji();
            }
        }

        /// <summary>
        /// Same gates and queueing as ZmienIlosc, with ZmienRabat as the queued operation.
        /// </summary>
        public static async Task<WynikOperacji> ZmienRabat(Linijka linijka)
        {
            if (Stale.IDZmiany <= 0)
                return new WynikOperacji();

            var online = await IsOnline();
            if (online && !CzyMamRozkazyDoWykonania)
            {
                try
                {
                    return await Api.ZmienRabat(linijka);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ZmienRabat");
                    return new WynikOperacji();
                }
            }
            else
            {
                if( Stale.CzyMoznaUzywacTrybuOffline )
                {
                    var R = new Rozkaz()
                    {
                        OPR_ID = Stale.Operator.OPR_ID,
                        POB_Polecenie = EnumRodzajOperacji.ZmienRabat,
                        IDZmiany = Stale.IDZmiany,
                        POB_Dane = JsonConvert.SerializeObject( linijka )
                    };
                    Stale.LiteDB.DodajRozkaz(R);
                }

                return new WynikOperacji();
            }
        }

        /// <summary>
        /// Same gates and queueing as ZmienIlosc, with ZmienAtrybutyPozycji as the queued
        /// operation.
        /// </summary>
        public static async Task<WynikOperacji> ZmienAtrybuty(Linijka linijka)
        {
            if (Stale.IDZmiany <= 0)
                return new WynikOperacji();

            var online = await IsOnline();
            if (online && !CzyMamRozkazyDoWykonania)
            {
                try
                {
                    return await Api.ZmienAtrybuty(linijka);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ZmienAtrybuty");
                    return new WynikOperacji();
                }
            }
            else
            {
                if( Stale.CzyMoznaUzywacTrybuOffline )
                {
                    var R = new Rozkaz()
                    {
                        OPR_ID = Stale.Operator.OPR_ID,
                        POB_Polecenie = EnumRodzajOperacji.ZmienAtrybutyPozycji,
                        IDZmiany = Stale.IDZmiany,
                        POB_Dane = JsonConvert.SerializeObject( linijka )
                    };
                    Stale.LiteDB.DodajRozkaz(R);
                }

                return new WynikOperacji();
            }
        }

        /// <summary>
        /// Same gates as ZmienIlosc. The reason goes to the server online, but offline only the
        /// line id is queued as text, so PowodStorna is not kept.
        /// </summary>
        public static async Task<WynikOperacji> UsunLinijke(Int64 id, String PowodStorna)
        {
            if (Stale.IDZmiany <= 0)
                return new WynikOperacji();

            var online = await IsOnline();
            if (online && !CzyMamRozkazyDoWykonania)
            {
                try
                {
                    return await Api.UsunLinijke(id, PowodStorna);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "UsunLinijke");
                    return new WynikOperacji();
                }
            }
            else
            {
                if( Stale.CzyMoznaUzywacTrybuOffline )
                {
                    var R = new Rozkaz()
                    {
                        OPR_ID = Stale.Operator.OPR_ID,
                        POB_Polecenie = EnumRodzajOperacji.UsunLinijke,
                        IDZmiany = Stale.IDZmiany,
                        POB_Dane = id.ToString()
                    };
                    Stale.LiteDB.DodajRozkaz(R);
                }

                return new WynikOperacji();
            }
        }

        /// <summary>
        /// Does nothing unless Stale.CzyDebugZewnetrzny is set. Returns the server reply, or an
        /// empty string when disabled or offline. No catch, so failures reach the caller.
        /// </summary>
        public static async Task<String> SendMessage(string S)
        {
            if (!Stale.CzyDebugZewnetrzny)
                return string.Empty;

            var online = await IsOnline();
            if (online )
            {
                return await Api.SendMessage(S);
            }

            return string.Empty;
        }

        /// <summary>
        /// Loads all bills online, refreshes the waiter list and the last-bills cache, and returns
        /// the list. Offline it returns the cache. A failed call returns an empty list and leaves
        /// both Stale lists as they were.
        /// </summary>
        public static async Task<List<Rachunek>> ListaRachunkow()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    var result = await Api.ListaRachunkow();
                    // Keeps the first bill for each distinct OPR_NazwiskoIIMie, then appends a
                    // synthetic "all" entry with ids 0. For example, bills by A, B, A give [A's
                    // first bill, B's bill, all].
                    Stale.Kelnerzy = result.GroupBy(x => x.OPR_NazwiskoIIMie)
                        .Select(grp => grp.First()).ToList();
                    var Kelner = new Rachunek() { DSR_ID = 0, OPR_NazwiskoIIMie = Napisy.Singleton.Get("all_opr"), DSR_OPRID = 0 };
                    Stale.Kelnerzy.Add(Kelner);
                    // The cache is refilled in place, so other holders of OstatniaListaRachunkow
                    // see the new bills. The offline branch returns this same list instance.
                    Stale.OstatniaListaRachunkow.Clear();
                    Stale.OstatniaListaRachunkow.AddRange(result);
                    return result;
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ListaRachunkow");
                    return new List<Rachunek>();
                }
            }
            else
            {

                return Stale.OstatniaListaRachunkow;
            }
        }

        /// <summary>
        /// Offline returns the cached Stale.ZajeteStoliki. A failed online call returns an empty
        /// list instead.
        /// </summary>
        public static async Task<List<StoXRach>> ZajeteStoliki()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ZajeteStoliki();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ZajeteStoliki");
                    return new List<StoXRach>();
                }
            }
            else
            {
                return Stale.ZajeteStoliki;
            }
        }

        /// <summary>
        /// Returns 0 on a failed call and -1 when offline, so the two cases can be told apart.
        /// </summary>
        public static async Task<Decimal> ArtGarmaz(int artId)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ArtGarmaz(artId);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ArtGarmaz");
                    return 0;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns an empty InfoORecepturze when offline or on failure, never null from these
        /// branches.
        /// </summary>
        public static async Task<InfoORecepturze> RecepturaId(Int64 dslId)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.RecepturaId(dslId);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "RecepturaId");
                    return new InfoORecepturze();
                }
            }
            else
            {
                return new InfoORecepturze();
            }
        }


        /// <summary>
        /// Online failures give an empty list. Offline, the flag chooses between null and a lookup
        /// in the local bill list.
        /// </summary>
        public static async Task<List<Linijka>> LinijkiRachunku(Int64 id, Boolean CzyWPrzypadkuOfflineZwrocicNULL)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.LinijkiRachunku(id);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "LinijkiRachunku");
                    return new List<Linijka>();
                }
            }
            else
            {
                if (CzyWPrzypadkuOfflineZwrocicNULL)
                    return null;

                // The offline lookup uses Stale.ListaRachunkow, not the OstatniaListaRachunkow
                // cache that ListaRachunkow fills. SingleOrDefault throws if two cached bills
                // share the id.
                var Rach = Stale.ListaRachunkow.Where(x => x.DSR_ID == id).SingleOrDefault();
                if (Rach != null)
                    return Rach.Linijki;

                return new List<Linijka>();
            }
        }

        /// <summary>
        /// Unlike ZmienIlosc, it calls the server without waiting for the local queue. Offline, the
        /// change is queued when allowed, and an empty WynikOperacji comes back either way.
        /// </summary>
        public static async Task<WynikOperacji> ZmienOpis(Linijka linijka)
        {
            if (Stale.IDZmiany <= 0)
                return new WynikOperacji();

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ZmienOpis(linijka);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ZmienOpis");
                    return new WynikOperacji();
                }
            }
            else
            {
                if( Stale.CzyMoznaUzywacTrybuOffline )
                {
                    var R = new Rozkaz()
                    {
                        OPR_ID = Stale.Operator.OPR_ID,
                        POB_Polecenie = EnumRodzajOperacji.ZmienOpis,
                        IDZmiany = Stale.IDZmiany,
                        POB_Dane = JsonConvert.SerializeObject( linijka )
                    };
                    Stale.LiteDB.DodajRozkaz(R);
                }

                return new WynikOperacji();
            }
        }

        /// <summary>
        /// Returns the server's matches for the card number, or an empty list when offline or on
        /// failure.
        /// </summary>
        public static async Task<List<Kontrahent>> OdczytajKarte( String numer )
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.OdczytajKarte(numer);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "OdczytajKarte");
                    return new List<Kontrahent>();
                }
            }
            else
            {
                return new List<Kontrahent>();
            }
        }

        /// <summary>
        /// Fetches the server's commands for a bill only when the local queue is empty. Otherwise,
        /// or when offline, it returns an empty list, which looks the same as having no commands.
        /// </summary>
        public static async Task<List<Rozkaz>> Rozkazy(long dsrId)
        {
            var online = await IsOnline();
            if (online && !CzyMamRozkazyDoWykonania)
            {
                try
                {
                    return await Api.Rozkazy( dsrId );
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Rozkazy");
                    return new List<Rozkaz>();
                }
            }
            else
            {
                return new List<Rozkaz>();
            }
        }

        /// <summary>
        /// Online-only. False for offline, failure and refusal alike.
        /// </summary>
        public static async Task<Boolean> UsunRozkaz(Int32 id)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.UsunRozkaz(id);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "UsunRozkaz");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Online, marks the message through the server. Offline, queues the message id as text
        /// when allowed, but still returns false.
        /// </summary>
        public static async Task<Boolean> OdczytajWiadomosci(Int32 id)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Odczytaj(id);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "OdczytajWiadomosci");
                    return false;
                }
            }
            else
            {
                if( Stale.CzyMoznaUzywacTrybuOffline )
                {
                    var R = new Rozkaz()
                    {
                        OPR_ID = Stale.Operator.OPR_ID,
                        POB_Polecenie = EnumRodzajOperacji.OdczytajWiadomosc,
                        IDZmiany = Stale.IDZmiany,
                        POB_Dane = id.ToString()
                    };
                    Stale.LiteDB.DodajRozkaz(R);
                }
                return false;
            }
        }

        /// <summary>
        /// Offline returns Stale.InicjalnyCENID, while a failed online call returns 0.
        /// </summary>
        public static async Task<Int32> IDAktualnegoCEnnika()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.IDAktualnegoCEnnika();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "IDAktualnegoCEnnika");
                    return 0;
                }
            }
            else
            {
                return Stale.InicjalnyCENID;
            }
        }

        /// <summary>
        /// Byte status: 1 granted, 0 refused by the server, 2 for no shift, offline or failure.
        /// Failures are not logged.
        /// </summary>
        public static async Task<byte> ZalozBlokade(long DSRID)
        {
            if (Stale.IDZmiany <= 0)
                return 2;

            var online = await IsOnline();
            if (online)
            {
                try
                {
                    var result = await Api.ZalozBlokade(DSRID);
                    if (result)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                catch (Exception ex)
                {
                    return 2;
                }
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Same 1/0/2 codes as ZalozBlokade, but with no catch, so a failing call reaches the
        /// caller instead of returning 2.
        /// </summary>
        public static async Task<byte> UsunBlokade(long DSRID)
        {
            if (Stale.IDZmiany <= 0)
                return 2;

            var online = await IsOnline();
            if (online)
            {
                    var result = await Api.UsunBlokade(DSRID);
                    if (result)
                    {
                        return 1;
                    }

                    return 0;
            }

            return 2;
        }

        /// <summary>
        /// Same codes and no catch, like UsunBlokade.
        /// </summary>
        public static async Task<byte> AktualizujBlokade(long DSRID)
        {
            if (Stale.IDZmiany <= 0)
                return 2;

            var online = await IsOnline();
            if (online)
            {
                    var result = await Api.AktualizujBlokade(DSRID);
                    if (result)
                    {
                        return 1;
                    }

                    return 0;
            }

            return 2;
        }

        /// <summary>
        /// Returns the server's reply for the named entry, or an empty string when offline. No
        /// catch.
        /// </summary>
        public static async Task<string> Semafor(string nazwa)
        {
            var online = await IsOnline();
            if (online)
            {
                return await Api.Semafor(nazwa);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null when offline, not an empty list. No catch.
        /// </summary>
        public static async Task<List<TelraLia.Meldunek>> ListaMeldunkow(string Pokoj)
        {
            var online = await IsOnline();
            if (online)
            {
                return await Api.ListaMeldunkow(Pokoj);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the server's int, or -1 when offline or on failure.
        /// </summary>
        public static async Task<int> ZnajdzKlienta(string kartaKlienta)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ZnajdzKlienta(kartaKlienta);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ZnajdzKlienta");
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Same shape as Wersja: no probe, and the exception message comes back on failure.
        /// </summary>
        public static async Task<string> WersjaFull()
        {
            try
            {
                return await Api.Wersjafull();
            }
            catch (Exception ex)
            {
                Logging.Error(LoggingTag, ex, "WersjaFull");
                return ex.Message;
            }
        }

        /// <summary>
        /// Returns the package bytes as received, through Api, so Client's headers apply and the
        /// probe runs first. Unlike Download, it does no gunzip and writes no file. Empty array
        /// when offline or on failure.
        /// </summary>
        public static async Task<byte[]> DownloadApp()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.DownloadApp();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "DownloadApp");
                    return new byte[0];
                }
            }
            else
            {
                return new byte[0];
            }
        }

        /// <summary>
        /// Same server call that Zaloguj makes directly. Here offline and failure give an empty
        /// list, which reads as no permissions.
        /// </summary>
        public static async Task<List<Uprawnienia>> ListaUprawnien(Int32 oprId)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ListaUprawnien(oprId);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ListaUprawnien");
                    return new List<Uprawnienia>();
                }
            }
            else
            {
                return new List<Uprawnienia>();
            }
        }

        /// <summary>
        /// Like CzyZameldowany but takes the id as text without trimming. Offline and failure both
        /// return true.
        /// </summary>
        public static async Task<Boolean> Czyopzam(string id)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Czyopzam(id);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Czyopzam");

                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the server's messages, or an empty list when offline or on failure. Nothing is
        /// cached here.
        /// </summary>
        public static async Task<List<Wiadomosc>> Wiadomosci()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Wiadomosci();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Wiadomosci");
                    return new List<Wiadomosc>();
                }
            }
            else
            {
                return new List<Wiadomosc>();
            }
        }

        /// <summary>
        /// Reference-data pattern used by most methods from here on: the server list when
        /// reachable, otherwise the Stale cache, or an empty list when the cache is null. These
        /// methods only read their Stale field and never store what the server returns.
        /// </summary>
        public static async Task<List<Jezyk>> Jezyki()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Jezyki();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Jezyki");
                    return Stale.Jezyki ?? new List<Jezyk>();
                }
            }
            else
            {
                return Stale.Jezyki ?? new List<Jezyk>();
            }
        }

        /// <summary>
        /// Falls back to Stale.Klawisze or an empty list.
        /// </summary>
        public static async Task<List<Klawisz>> Klawisze()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Klawisze();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Klawisze");
                    return Stale.Klawisze ?? new List<Klawisz>();
                }
            }
            else
            {
                return Stale.Klawisze ?? new List<Klawisz>();
            }
        }

        /// <summary>
        /// Falls back to Stale.Ekrany or an empty list.
        /// </summary>
        public static async Task<List<Ekran>> Ekrany()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Ekrany();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Ekrany");
                    return Stale.Ekrany ?? new List<Ekran>();
                }
            }
            else
            {
                return Stale.Ekrany ?? new List<Ekran>();
            }
        }

        /// <summary>
        /// Falls back to Stale.Przyciski or an empty list.
        /// </summary>
        public static async Task<List<Przycisk>> Przyciski()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Przyciski();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Przyciski");
                    return Stale.Przyciski ?? new List<Przycisk>();
                }
            }
            else
            {
                return Stale.Przyciski ?? new List<Przycisk>();
            }
        }

        /// <summary>
        /// Has no Stale cache to fall back on: offline and failure both give an empty list.
        /// </summary>
        public static async Task<List<CEL>> CennikiFull()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.CennikiFull();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "CennikiFull");
                    return new List<CEL>();
                }
            }
            else
            {
                return new List<CEL>();
            }
        }

        /// <summary>
        /// Falls back to Stale.Cenniki or an empty list.
        /// </summary>
        public static async Task<List<CEN>> GetCEN()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.GetCEN();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "GetCEN");
                    return Stale.Cenniki ?? new List<CEN>();
                }
            }
            else
            {
                return Stale.Cenniki ?? new List<CEN>();
            }
        }

        /// <summary>
        /// Returns 0 both when offline and on failure.
        /// </summary>
        public static async Task<Int32> IDEkranuStartowego()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.IDEkranuStartowego();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "IDEkranuStartowego");
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// A failed call falls through to the cache. Stale.Artykuly is a keyed collection, so its
        /// values are copied into a new list; for example, three cached articles give a
        /// three-element list.
        /// </summary>
        public static async Task<List<Artykul>> Artykuly()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Artykuly();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Artykuly");
                }
            }

            return Stale.Artykuly?.Values.ToList() ?? new List<Artykul>();
        }

        /// <summary>
        /// Falls back to Stale.ListaAXK or an empty list.
        /// </summary>
        public static async Task<List<AXK>> ListaAXK()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ListaAXK();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ListaAXK");
                    return Stale.ListaAXK ?? new List<AXK>();
                }
            }
            else
            {
                return Stale.ListaAXK ?? new List<AXK>();
            }
        }

        /// <summary>
        /// Falls back to Stale.ListaAKK or an empty list.
        /// </summary>
        public static async Task<List<AKK>> ListaAKK()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ListaAKK();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ListaAKK");
                    return Stale.ListaAKK ?? new List<AKK>();
                }
            }
            else
            {
                return Stale.ListaAKK ?? new List<AKK>();
            }
        }

        /// <summary>
        /// Falls back to Stale.ListaPunktow or an empty list.
        /// </summary>
        public static async Task<List<Punkty>> GetPunkty()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.GetPunkty();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "GetPunkty");
                    return Stale.ListaPunktow ?? new List<Punkty>();
                }
            }
            else
            {
                return Stale.ListaPunktow ?? new List<Punkty>();
            }
        }

        /// <summary>
        /// A failed call falls through to the same Stale.Rabaty fallback used offline.
        /// </summary>
        public static async Task<List<Rabat>> Rabaty()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Rabaty();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Rabaty");
                }
            }

            return Stale.Rabaty ?? new List<Rabat>();
        }

        /// <summary>
        /// A failed call falls through to Stale.Zel or an empty list.
        /// </summary>
        public static async Task<List<LinijkaZestawu>> Zel()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Zel();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Zel");
                }
            }

            return Stale.Zel ?? new List<LinijkaZestawu>();
        }

        /// <summary>
        /// A failed call falls through to Stale.Zgm or an empty list.
        /// </summary>
        public static async Task<List<GrupaModyfikacji>> Zgm()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Zgm();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Zgm");
                }
            }

            return Stale.Zgm ?? new List<GrupaModyfikacji>();
        }

        /// <summary>
        /// Falls back to Stale.ARU or an empty list.
        /// </summary>
        public static async Task<List<Int32>> Aru()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Aru();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Aru");
                    return Stale.ARU ?? new List<Int32>();
                }
            }
            else
            {
                return Stale.ARU ?? new List<Int32>();
            }
        }

        /// <summary>
        /// Falls back to Stale.TypyOtwarcia or an empty list.
        /// </summary>
        public static async Task<List<TypOtwarcia>> TypyOtwarcia()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.TypyOtwarcia();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "TypyOtwarcia");
                    return Stale.TypyOtwarcia ?? new List<TypOtwarcia>();
                }
            }
            else
            {
                return Stale.TypyOtwarcia ?? new List<TypOtwarcia>();
            }
        }

        /// <summary>
        /// ToList turns whatever sequence the server returns into a List, and a null reply into an
        /// empty list rather than the cache.
        /// </summary>
        public static async Task<List<TypZamkniecia>> TypyZamkniecia()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    var result = await Api.TypyZamkniecia();
                    return result?.ToList() ?? new List<TypZamkniecia>();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "TypyZamkniecia");
                    return Stale.TypyZamkniecia ?? new List<TypZamkniecia>();
                }
            }
            else
            {
                return Stale.TypyZamkniecia ?? new List<TypZamkniecia>();
            }
        }

        /// <summary>
        /// Same shape as TypyZamkniecia: a null reply gives an empty list, and a failure gives
        /// Stale.Sau.
        /// </summary>
        public static async Task<List<SposobAutoryzacjiTransakcjiFull>> Sau()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    var result = await Api.sau();
                    return result?.ToList() ?? new List<SposobAutoryzacjiTransakcjiFull>();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Sau");
                    return Stale.Sau ?? new List<SposobAutoryzacjiTransakcjiFull>();
                }
            }
            else
            {
                return Stale.Sau ?? new List<SposobAutoryzacjiTransakcjiFull>();
            }
        }

        /// <summary>
        /// A null reply gives an empty list, and offline or failure gives Stale.TXS.
        /// </summary>
        public static async Task<List<Int32>> TXS()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    var result = await Api.TXS();
                    return result?.ToList() ?? new List<Int32>();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "TXS");
                    return Stale.TXS ?? new List<Int32>();
                }
            }
            else
            {
                return Stale.TXS ?? new List<Int32>();
            }
        }

        /// <summary>
        /// Falls back to Stale.Kategorie or an empty list.
        /// </summary>
        public static async Task<List<Kategoria>> Kategorie()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Kategorie();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Kategorie");
                    return Stale.Kategorie ?? new List<Kategoria>();
                }
            }
            else
            {
                return Stale.Kategorie ?? new List<Kategoria>();
            }
        }

        /// <summary>
        /// Falls back to Stale.KNF or an empty list.
        /// </summary>
        public static async Task<List<KNF>> Knf()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Knf();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Knf");
                    return Stale.KNF ?? new List<KNF>();
                }
            }
            else
            {
                return Stale.KNF ?? new List<KNF>();
            }
        }

        /// <summary>
        /// A failed call falls through to the cache. The values of Stale.Operators are returned
        /// only when it holds at least one entry; otherwise an empty list.
        /// </summary>
        public static async Task<List<Operator>> Operatorzy()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Operatorzy();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Operatorzy");
                }
            }

            if (Stale.Operators != null && Stale.Operators.Count > 0)
            {
                return Stale.Operators.Values.ToList();
            }

            return new List<Operator>();
        }

        /// <summary>
        /// Offline and failure both return Stale.CENIDStanowiska.
        /// </summary>
        public static async Task<Int32> CennikDlaStanowiska()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.CennikDlaStanowiska();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "CennikDlaStanowiska");
                    return Stale.CENIDStanowiska;
                }
            }
            else
            {
                return Stale.CENIDStanowiska;
            }
        }

        /// <summary>
        /// Falls back to Stale.KategorieAll or an empty list.
        /// </summary>
        public static async Task<List<Kategoria>> KategorieAll()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Kategorieall();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "KategorieAll");
                    return Stale.KategorieAll ?? new List<Kategoria>();
                }
            }
            else
            {
                return Stale.KategorieAll ?? new List<Kategoria>();
            }
        }

        /// <summary>
        /// Falls back to Stale.Opisy or an empty list.
        /// </summary>
        public static async Task<List<OpisDoKuchni>> Opisy()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Opisy();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Opisy");
                    return Stale.Opisy ?? new List<OpisDoKuchni>();
                }
            }
            else
            {
                return Stale.Opisy ?? new List<OpisDoKuchni>();
            }
        }

        /// <summary>
        /// Falls back to Stale.OpisyStorn or an empty list.
        /// </summary>
        public static async Task<List<OpisyStorn>> OpisyStorn()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.OpisyStorn();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "OpisyStorn");
                    return Stale.OpisyStorn ?? new List<OpisyStorn>();
                }
            }
            else
            {
                return Stale.OpisyStorn ?? new List<OpisyStorn>();
            }
        }

        /// <summary>
        /// Falls back to Stale.FEB or an empty list.
        /// </summary>
        public static async Task<List<FEB>> GetFEB()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.GetFEB();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "GetFEB");
                    return Stale.FEB ?? new List<FEB>();
                }
            }
            else
            {
                return Stale.FEB ?? new List<FEB>();
            }
        }

        /// <summary>
        /// Falls back to Stale.FormyPlatnosci or an empty list.
        /// </summary>
        public static async Task<List<FormaPlatnosci>> FormyPlatnosci()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.FormyPlatnosci();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "FormyPlatnosci");
                    return Stale.FormyPlatnosci ?? new List<FormaPlatnosci>();
                }
            }
            else
            {
                return Stale.FormyPlatnosci ?? new List<FormaPlatnosci>();
            }
        }

        /// <summary>
        /// Has no cache: offline and failure both give an empty list for the requested language.
        /// </summary>
        public static async Task<List<Napis>> ListaNapisow(string lang)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ListaNapisow( lang );
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ListaNapisow");
                    return new List<Napis>();
                }
            }
            else
            {
                return new List<Napis>();
            }
        }

        /// <summary>
        /// A failed call falls through. The single cached Stale.Parametry object is wrapped in a
        /// one-element list, or an empty list when it is null.
        /// </summary>
        public static async Task<List<Parametry>> Parametry()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Parametry();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Parametry");
                }
            }

            if (Stale.Parametry != null)
            {
                return new List<Parametry>() { Stale.Parametry };
            }

            return new List<Parametry>();
        }

        /// <summary>
        /// Falls back to Stale.stoliki or an empty list.
        /// </summary>
        public static async Task<List<Stolik>> Stoliki()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Stoliki();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Stoliki");
                    return Stale.stoliki ?? new List<Stolik>();
                }
            }
            else
            {
                return Stale.stoliki ?? new List<Stolik>();
            }
        }

        /// <summary>
        /// Falls back to Stale.ListaUKS or an empty list.
        /// </summary>
        public static async Task<List<UKS>> Uks()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Uks();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Uks");
                    return Stale.ListaUKS ?? new List<UKS>();
                }
            }
            else
            {
                return Stale.ListaUKS ?? new List<UKS>();
            }
        }

        /// <summary>
        /// Falls back to Stale.listaCtl, the same list DodajLinijke reads for CTL_Skrot.
        /// </summary>
        public static async Task<List<CTL>> Ctl()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.Ctl();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "Ctl");
                    return Stale.listaCtl ?? new List<CTL>();
                }
            }
            else
            {
                return Stale.listaCtl ?? new List<CTL>();
            }
        }

        /// <summary>
        /// A failed call falls through. The values of Stale.ArtGarmaz are returned only when it has
        /// entries; otherwise an empty list.
        /// </summary>
        public static async Task<List<ArtykulGarmaz>> ArtGarmaz()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.ArtGarmaz();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "ArtGarmaz");
                }
            }

            if (Stale.ArtGarmaz != null && Stale.ArtGarmaz.Count > 0)
            {
                return Stale.ArtGarmaz.Values.ToList();
            }

            return new List<ArtykulGarmaz>();
        }

        /// <summary>
        /// Falls back to Stale.Przypisane or an empty list.
        /// </summary>
        public static async Task<List<Int32>> GetPrzypisane()
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.GetPrzypisane();
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "GetPrzypisane");
                    return Stale.Przypisane ?? new List<Int32>();
                }
            }
            else
            {
                return Stale.Przypisane ?? new List<Int32>();
            }
        }
        
        /// <summary>
        /// Sends one Rozkaz to the server and returns its long result, or 0 when offline or on
        /// failure. It does not remove the command from the local LiteDB queue.
        /// </summary>
        public static async Task<long> WyslijRozkaz(Rozkaz rozkaz)
        {
            var online = await IsOnline();
            if (online)
            {
                try
                {
                    return await Api.WyslijRozkaz(rozkaz);
                }
                catch (Exception ex)
                {
                    Logging.Error(LoggingTag, ex, "WyslijRozkaz");
                }
            }

            return 0;
        }
    }
}
