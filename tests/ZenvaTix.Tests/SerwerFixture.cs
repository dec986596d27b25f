/*
 * Provides one shared backend for every test class in the Serwer collection: xUnit creates
 * SerwerFixture once, calls InitializeAsync before the first test and DisposeAsync after the last.
 * Startup runs in a fixed order: pick two free loopback ports, start the SQL process on a fresh
 * database in a temp directory and wait for its listening line, write the server configuration
 * through a Mono csharp script, create the HTTP client, then launch the server under mono-service
 * and poll api/wersja. Tests reuse the static helpers Uruchom, Czekaj, Skrypt, WolnyPort and Zabij
 * for their own processes. Output goes into lock-guarded buffers that Wyjscie joins for failure
 * messages.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// Kolekcja testów, które dzielą jeden uruchomiony serwer: [Collection(SerwerFixture.Kolekcja)].
    /// </summary>
    [CollectionDefinition(SerwerFixture.Kolekcja)]
    public class SerwerKolekcja : ICollectionFixture<SerwerFixture>
    {
    }

    /// <summary>
    /// Uruchamia zaślepkę SQL Server na świeżej bazie z danymi startowymi, zapisuje ustawienia serwera
    /// zapisem KonfZALTAREN (przez powłokę csharp Mono) i startuje serwer mobilny przez mono-service.
    /// </summary>
    public sealed class SerwerFixture : IAsyncLifetime
    {
        public const string Kolekcja = "Serwer";
        /// <summary>
        /// Upper bound for each Czekaj wait, used both for helper processes and for server startup.
        /// </summary>
        static readonly TimeSpan CzasStartu = TimeSpan.FromSeconds(90);

        public string KatalogRoboczy { get; private set; }
        public string PlikBazy { get; private set; }
        public int PortSql { get; private set; }
        public int PortSerwera { get; private set; }
        public string Adres => $"http://127.0.0.1:{PortSerwera}/";
        public HttpClient Klient { get; private set; }

        Process m_Sql;
        Process m_Serwer;
        readonly StringBuilder m_WyjscieSql = new StringBuilder();
        readonly StringBuilder m_WyjscieSerwera = new StringBuilder();

        /// <summary>Katalog z ZenvaTix.slnx.</summary>
        public static string KatalogRepo
        {
            get
            {
                var d = new DirectoryInfo(AppContext.BaseDirectory);
                // Walks up from the test binary directory until the solution file is found;
                // reaching the file-system root without it throws.
                while (d != null && !File.Exists(Path.Combine(d.FullName, "ZenvaTix.slnx")))
                    d = d.Parent;
                return d?.FullName ?? throw new InvalidOperationException("Nie znaleziono ZenvaTix.slnx nad " + AppContext.BaseDirectory);
            }
        }

        /// <summary>Debug albo Release, jak ten projekt testów (bin/&lt;konfiguracja&gt;/net10.0/).</summary>
        internal static string Konfiguracja => new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;

        /// <summary>
        /// Konfiguracja trims the trailing separator from a directory like .../bin/Debug/net10.0/
        /// and takes the parent name, Debug, so these paths select the matching build.
        /// </summary>
        public static string SciezkaZaslepkiSql => Path.Combine(KatalogRepo, "stubs", "SqlServer", "bin", Konfiguracja, "net10.0", "SqlServerStandIn.dll");
        public static string SciezkaSerwera => Path.Combine(KatalogRepo, "003_ZALTARENMobileServer", "bin", Konfiguracja, "net48", "ZALTARENMobileServer.exe");

        public async Task InitializeAsync()
        {
            // A new GUID-named directory keeps this run's database, config, lock file and scripts
            // apart from any other run.
            KatalogRoboczy = Path.Combine(Path.GetTempPath(), "zenvatix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(KatalogRoboczy);
            PlikBazy = Path.Combine(KatalogRoboczy, "zaltaren.db");
            PortSql = WolnyPort();
            PortSerwera = WolnyPort();

            var gotowySql = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            // --seed fills the fresh database with the starting data the tests' ids rely on;
            // readiness is the exact listening line for this port.
            m_Sql = Uruchom("dotnet", $"\"{SciezkaZaslepkiSql}\" {PortSql} \"{PlikBazy}\" --seed", KatalogRoboczy, m_WyjscieSql,
                linia => { if (linia.Contains($"listening on 127.0.0.1:{PortSql}")) gotowySql.TrySetResult(true); });
            await Czekaj(gotowySql.Task, m_Sql, m_WyjscieSql, "zaślepka SQL Server");

            // Needs both ports and a running SQL process, and must finish before the server starts
            // in the same directory.
            ZapiszUstawienia();

            // The client must exist before UruchomSerwer, whose readiness poll uses it; the 60 s
            // timeout caps each test request.
            Klient = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip }) { BaseAddress = new Uri(Adres), Timeout = TimeSpan.FromSeconds(60) };
            await UruchomSerwer();
        }

        /// <summary>Startuje serwer mobilny (mono-service) i czeka na api/wersja; po ZatrzymajSerwer na tym samym porcie.</summary>
        public async Task UruchomSerwer()
        {
            m_Serwer = Uruchom("mono-service", $"--debug -l:\"{PlikBlokady}\" -d:\"{KatalogRoboczy}\" \"{SciezkaSerwera}\"",
                KatalogRoboczy, m_WyjscieSerwera, null);
            // CzekajNaWersje never finishes on its own; Czekaj ends the wait when the server exits
            // or 90 s pass.
            await Czekaj(CzekajNaWersje(), m_Serwer, m_WyjscieSerwera, "serwer mobilny");
        }

        string PlikBlokady => Path.Combine(KatalogRoboczy, "serwer.lock");

        /// <summary>Zatrzymuje serwer mobilny: aplikacja traci połączenie (praca offline). Zabity mono-service zostawia
        /// plik blokady, z którym nie wystartuje ponownie.</summary>
        public void ZatrzymajSerwer()
        {
            Zabij(m_Serwer);
            // The lock file is removed after the kill so the next UruchomSerwer can start on the
            // same port and directory.
            File.Delete(PlikBlokady);
        }

        /// <summary>Zapisuje configS4Hds.dat w katalogu roboczym przez KonfZALTAREN.ZapiszKonfiguracje.</summary>
        void ZapiszUstawienia()
        {
            // ZapiszKonfiguracje pisze do katalogu roboczego tylko gdy plik już tam jest.
            File.WriteAllBytes(Path.Combine(KatalogRoboczy, "configS4Hds.dat"), new byte[0]);
            string drariDex = Path.Combine(Path.GetDirectoryName(SciezkaSerwera), "DrariDex.dll");
            string wyjscie = Skrypt(KatalogRoboczy,
                $"LoadAssembly(\"{drariDex}\");\n" +
                "var k = DrariDex.KonfZALTAREN.Singleton;\n" +
                $"k.Serwer = \"127.0.0.1,{PortSql}\"; k.User = \"sa\"; k.Haslo = \"zaltaren\"; k.Baza = \"ZALTAREN\";\n" +
                $"k.AdresIp = \"127.0.0.1\"; k.Port = {PortSerwera}; k.UseHttps = false;\n" +
                "Console.WriteLine(\"zapisano=\" + k.ZapiszKonfiguracje());\n");
            // The script prints the result of ZapiszKonfiguracje; anything but True aborts startup
            // and shows the script output.
            if (!wyjscie.Contains("zapisano=True"))
                throw new InvalidOperationException("Nie zapisano ustawień serwera:\n" + wyjscie);
        }

        /// <summary>Uruchamia skrypt powłoki csharp Mono w katalogu (okno: pod Xvfb, do 120 s, inaczej do 60 s); zwraca jego wyjście.</summary>
        internal static string Skrypt(string katalog, string skrypt, bool okno = false)
        {
            // Each call overwrites skrypt.csx in the directory, so scripts run in one directory
            // must not overlap.
            File.WriteAllText(Path.Combine(katalog, "skrypt.csx"), skrypt);
            var wyjscie = new StringBuilder();
            using (var p = Uruchom(okno ? "xvfb-run" : "csharp", (okno ? "-a csharp " : "") + "skrypt.csx", katalog, wyjscie, null))
            {
                // After 120 s under Xvfb, or 60 s otherwise, the whole process tree is killed.
                if (!p.WaitForExit(okno ? 120000 : 60000))
                    p.Kill(true);
                // The parameterless WaitForExit also waits until the redirected output has been
                // read, so the returned text is complete.
                p.WaitForExit();
            }
            lock (wyjscie) return wyjscie.ToString();
        }

        async Task CzekajNaWersje()
        {
            while (true)
            {
                try
                {
                    // Any success status counts as ready; refused connections raise
                    // HttpRequestException and are retried every 300 ms.
                    using (var odp = await Klient.GetAsync("api/wersja"))
                        if (odp.IsSuccessStatusCode)
                            return;
                }
                catch (HttpRequestException) { }
                await Task.Delay(300);
            }
        }

        internal static async Task Czekaj(Task zadanie, Process proces, StringBuilder wyjscie, string co)
        {
            var koniec = DateTime.UtcNow + CzasStartu;
            while (!zadanie.IsCompleted)
            {
                // Checked before the deadline so a crashed process reports its exit code and
                // output at once rather than as a timeout.
                if (proces.HasExited)
                    throw new InvalidOperationException($"{co} zakończył się (kod {proces.ExitCode}):\n{wyjscie}");
                if (DateTime.UtcNow > koniec)
                    throw new TimeoutException($"{co} nie wystartował w {CzasStartu.TotalSeconds} s:\n{wyjscie}");
                // Wakes at least every 200 ms to re-check the process and the deadline.
                await Task.WhenAny(zadanie, Task.Delay(200));
            }
            // Awaiting the finished task rethrows any exception it ended with.
            await zadanie;
        }

        internal static Process Uruchom(string program, string argumenty, string katalog, StringBuilder wyjscie, Action<string> linia)
        {
            var psi = new ProcessStartInfo(program, argumenty)
            {
                WorkingDirectory = katalog,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
            };
            var p = new Process { StartInfo = psi };
            // One handler serves stdout and stderr, so both streams interleave in one buffer; a
            // null line marks end of stream and is skipped.
            DataReceivedEventHandler zapis = (s, e) =>
            {
                if (e.Data == null) return;
                lock (wyjscie) wyjscie.AppendLine(e.Data);
                // The readiness callback runs on the reading thread, outside the lock.
                linia?.Invoke(e.Data);
            };
            p.OutputDataReceived += zapis;
            p.ErrorDataReceived += zapis;
            p.Start();
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }

        internal static int WolnyPort()
        {
            // Port 0 lets the system choose a free loopback port, which is read and then released
            // for the caller to bind.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Żądanie z nagłówkami, które wysyła aplikacja: Authorization = numer seryjny terminala, UserID = OPR_ID.</summary>
        public HttpRequestMessage Zadanie(HttpMethod metoda, string sciezka, string serial = null, int? oprId = null)
        {
            var z = new HttpRequestMessage(metoda, sciezka);
            if (serial != null)
                z.Headers.TryAddWithoutValidation("Authorization", serial);
            if (oprId != null)
                z.Headers.TryAddWithoutValidation("UserID", oprId.Value.ToString());
            return z;
        }

        public Task<HttpResponseMessage> Wyslij(HttpMethod metoda, string sciezka, string serial = null, int? oprId = null)
            => Klient.SendAsync(Zadanie(metoda, sciezka, serial, oprId));

        /// <summary>Żądanie z treścią JSON, które musi się udać; zwraca JSON odpowiedzi.</summary>
        public async Task<JsonElement> WyslijJson(HttpMethod metoda, string sciezka, object tresc, string serial, int oprId)
        {
            var z = Zadanie(metoda, sciezka, serial, oprId);
            // Null content sends no body, as the GET and DELETE calls need.
            if (tresc != null) z.Content = JsonContent.Create(tresc);
            using (var odp = await Klient.SendAsync(z))
            {
                string tekst = await odp.Content.ReadAsStringAsync();
                // The failure message carries the status, response body and all process output.
                Assert.True(odp.IsSuccessStatusCode, $"{metoda} {sciezka}: {(int)odp.StatusCode} {tekst}\n{Wyjscie}");
                // Clone detaches the element from the parsed document so it stays usable after
                // this method returns.
                return JsonDocument.Parse(tekst).RootElement.Clone();
            }
        }

        public async Task<string> PobierzTekst(string sciezka, string serial = null, int? oprId = null)
        {
            // Returns the body whatever the status code.
            using (var odp = await Wyslij(HttpMethod.Get, sciezka, serial, oprId))
                return await odp.Content.ReadAsStringAsync();
        }

        /// <summary>Co serwer i zaślepka SQL wypisały do tej pory (do komunikatów błędów testów).</summary>
        public string Wyjscie
        {
            get
            {
                // Both buffers are locked so neither changes while being joined.
                lock (m_WyjscieSerwera) lock (m_WyjscieSql)
                    return "--- serwer ---\n" + m_WyjscieSerwera + "--- SQL ---\n" + m_WyjscieSql;
            }
        }

        public Task DisposeAsync()
        {
            // The server is stopped before the SQL process it uses; errors deleting the working
            // directory are ignored.
            Klient?.Dispose();
            Zabij(m_Serwer);
            Zabij(m_Sql);
            try { Directory.Delete(KatalogRoboczy, true); } catch (Exception) { }
            return Task.CompletedTask;
        }

        internal static void Zabij(Process p)
        {
            // Accepts null or an already exited process; exceptions are swallowed, waiting is
            // capped at 10 s, and the handle is disposed in every case.
            if (p == null) return;
            try
            {
                if (!p.HasExited)
                    p.Kill(true);
                p.WaitForExit(10000);
            }
            catch (Exception) { }
            p.Dispose();
        }
    }
}
