/*
 * Runs end-to-end checks against the server process shared through SerwerFixture. PobierzTekst
 * compares raw response text, and SerwerFixture.Skrypt runs a script that saves the configuration
 * in a temporary directory and reads it back. The last test signals the server to stop, waits for
 * it to exit and starts it again, then reads that day's log. Every class in this collection shares
 * one fixture, so the server must be running again when that test ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// xUnit gives every class with this collection name the same SerwerFixture instance and does
    /// not run them in parallel with each other.
    /// </summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class SerwerStartTests
    {
        readonly SerwerFixture f;

        public SerwerStartTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public async Task WersjaOdpowiadaNumeremWersji()
        {
            // The endpoint answers with a JSON string, so the raw text includes the quotes.
            Assert.Equal("\"48.350\"", await f.PobierzTekst("api/wersja"));
        }

        [Fact]
        public async Task StanrBezTerminalaNieZnajdujeStanowiska()
        {
            // Bez nagłówka Authorization StaInfo nie pyta bazy i zostawia STANR = 0;
            // z numerem seryjnym spoza STA_Stanowiska odpowiada "-1".
            Assert.Equal("\"0\"", await f.PobierzTekst("api/stanr"));
            // The second argument supplies a terminal serial. An unknown serial yields -1 rather
            // than the 0 returned when no serial is sent.
            Assert.Equal("\"-1\"", await f.PobierzTekst("api/stanr", "BRAK-TERMINALA"));
        }

        [Fact]
        public void UstawieniaZDwukropkiemWracajaPoZapisie()
        {
            // A GUID in the directory name keeps runs from sharing or reusing a configuration
            // directory.
            string katalog = Path.Combine(Path.GetTempPath(), "zenvatix-ust-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(katalog);
            try
            {
                File.WriteAllBytes(Path.Combine(katalog, "configS4Hds.dat"), new byte[0]);
                // The script loads DrariDex.dll from the server's own directory, so it reads and
                // writes the configuration the same way the server does.
                string drariDex = Path.Combine(Path.GetDirectoryName(SerwerFixture.SciezkaSerwera), "DrariDex.dll");
                // One instance saves the values and a fresh instance reads them back. The server,
                // password and port values contain colons and commas, and all three must come back
                // unchanged.
                string wyjscie = SerwerFixture.Skrypt(katalog,
                    $"LoadAssembly(\"{drariDex}\");\n" +
                    "var k = new DrariDex.KonfZALTAREN(); k.Serwer = \"tcp:127.0.0.1,14330\"; k.User = \"sa\"; k.Haslo = \"zal:taren\"; k.Baza = \"ZALTAREN\";\n" +
                    "k.AdresIp = \"127.0.0.1\"; k.Port = 5000; k.ZapiszKonfiguracje();\n" +
                    "var o = new DrariDex.KonfZALTAREN(); o.mOdczytajKonfiguracje();\n" +
                    "Console.WriteLine(\"odczytano=\" + o.Serwer + \"|\" + o.Haslo + \"|\" + o.Port);\n");
                Assert.Contains("odczytano=tcp:127.0.0.1,14330|zal:taren|5000", wyjscie);
            }
            finally
            {
                // This runs in finally, so the directory is removed even when the assertion fails.
                Directory.Delete(katalog, true);
            }
        }

        [Fact]
        public async Task ZatrzymanieUslugiZapisujeOstatnieWpisyLogu()
        {
            // Log serwera: <CommonApplicationData>\ZALTAREN_Mobile\Log_<data>.txt (na Linuksie ukośniki wsteczne są w nazwie pliku).
            string log = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ZALTAREN_Mobile\\Log_" + DateTime.Today.ToString("yyyy_MM_dd") + ".txt";
            // A unique marker tells this run's log entry apart from earlier runs on the same day.
            string znacznik = "zatrzymanie-" + Guid.NewGuid().ToString("N");
            // An unknown semaphore returns JSON null. The request also writes a "Pobieranie
            // semafora" entry to the log.
            Assert.Equal("null", await f.PobierzTekst("api/slowniki/semafor/" + znacznik, "TERM-0001", 2));

            // Zatrzymanie usługi (mono-service na SIGTERM wywołuje OnStop) i ponowny start na tym samym porcie.
            string blokada = Path.Combine(f.KatalogRoboczy, "serwer.lock");
            // The fixture writes the server's process id to serwer.lock.
            using (var serwer = Process.GetProcessById(int.Parse(File.ReadAllText(blokada).Trim())))
            {
                // kill with no signal option sends SIGTERM.
                using (var kill = Process.Start("kill", serwer.Id.ToString()))
                    kill.WaitForExit();
                try
                {
                    Assert.True(serwer.WaitForExit(30000), "serwer nie zakończył się po SIGTERM");
                }
                finally
                {
                    // The lock is removed and the server restarted even if it did not exit in
                    // time, so the rest of the collection still has a server.
                    File.Delete(blokada);
                    await f.UruchomSerwer();
                }
            }

            string tekst;
            // FileShare.ReadWrite lets the test read the log while the restarted server may still
            // have it open for writing.
            using (var sr = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                tekst = sr.ReadToEnd();
            int i = tekst.IndexOf("Pobieranie semafora: " + znacznik);
            Assert.True(i >= 0, "brak wpisu żądania w logu");
            // The stop message is searched for only after this test's request entry, so an entry
            // from an earlier stop cannot satisfy the assertion.
            Assert.Contains("Stop usługi", tekst.Substring(i));
        }
    }
}
