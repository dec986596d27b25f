using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// Start aplikacji na zaślepce Androida: konsola urządzenia (stubs/Android/Console) uruchamia LoginActivity,
    /// a komendy idą na jej standardowe wejście, jak z pliku. Każdy test ma świeży katalog danych urządzenia.
    /// </summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class StartAplikacjiTests
    {
        readonly SerwerFixture f;

        public StartAplikacjiTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// The parent of the test output folder names the build configuration, e.g.
        /// bin/Debug/net10.0/ gives Debug, so the console comes from the same configuration.
        /// </summary>
        static string SciezkaKonsoli => Path.Combine(SerwerFixture.KatalogRepo, "stubs", "Android", "Console", "bin",
            new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name, "net10.0", "DeviceConsole.dll");

        static (string ekran, string wyjscie) Konsola(params string[] komendy) => KonsolaNa(SlownikiTests.Terminal, komendy);

        /// <summary>Uruchamia konsolę urządzenia o danym ANDROID_ID z komendami; zwraca ekran po ostatniej komendzie i całe wyjście.</summary>
        internal static (string ekran, string wyjscie) KonsolaNa(string terminal, params string[] komendy)
        {
            // A new GUID folder per run keeps runs from sharing device data; it is removed in the
            // finally block.
            string dane = Path.Combine(Path.GetTempPath(), "zenvatix-urzadzenie-" + Guid.NewGuid().ToString("N"));
            var psi = new ProcessStartInfo("dotnet", $"\"{SciezkaKonsoli}\" --data \"{dane}\" --android-id {terminal}")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            try
            {
                using (var p = Process.Start(psi))
                {
                    // Stderr is drained asynchronously from the start so the console cannot stall
                    // on a full error pipe while input is still being written.
                    var bledy = p.StandardError.ReadToEndAsync();
                    // "quit" ends the console after the last command, and closing stdin marks the
                    // end of input.
                    foreach (string k in komendy.Append("quit"))
                        p.StandardInput.WriteLine(k);
                    p.StandardInput.Close();
                    var wyjscie = p.StandardOutput.ReadToEndAsync();
                    // After 180 seconds the console and its child processes are killed, and
                    // whatever output exists is still returned.
                    if (!p.WaitForExit(180000))
                        p.Kill(true);
                    // Stderr is kept only in the full text used for failure messages, not in the
                    // screen.
                    string tekst = wyjscie.Result + bledy.Result;
                    string ostatni = wyjscie.Result;
                    // Cuts from the last echo of the last command, e.g. "\n> show", so only the
                    // final screen is checked; with no commands the search is for "\n> ", and with
                    // no match the whole output is returned.
                    int i = ostatni.LastIndexOf("\n> " + komendy.LastOrDefault(), StringComparison.Ordinal);
                    return (i >= 0 ? ostatni.Substring(i) : ostatni, tekst);
                }
            }
            finally
            {
                try { Directory.Delete(dane, true); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Points the app at the test server and waits for the login screen before any PIN is
        /// entered.
        /// </summary>
        string[] Ustawienia => new[]
        {
            "type etServer 127.0.0.1:" + f.PortSerwera,
            "tap btnReload",
            "waitfor buttonOKLogin",
        };

        [Fact]
        public void PierwszyStartOtwieraUstawienia()
        {
            var (ekran, wyjscie) = Konsola("show");

            Assert.True(ekran.Contains("== SettingsActivity") && ekran.Contains("etServer EditText"), wyjscie);
        }

        [Fact]
        public void PinKelneraLogujeIPokazujeOtwarteRachunki()
        {
            var (ekran, wyjscie) = Konsola(Ustawienia.Concat(new[]
            {
                "tap button2Login", "tap button2Login", "tap button2Login", "tap button2Login", "tap buttonOKLogin",
            }).ToArray());

            Assert.True(ekran.Contains("== MainActivity") && ekran.Contains("RachunekListaFragment"), wyjscie + f.Wyjscie);
            Assert.Contains("TV1_opis TextView \"Stolik 1\"", ekran);
        }

        [Fact]
        public async Task NieprzeczytanaWiadomoscOperatoraPokazanaPoZalogowaniuIPrzeczytana()
        {
            const string Tresc = "Stolik 5 zarezerwowany na 18:00";   // WIA_Wiadomosci 1 dla operatora 1 (PIN 1111)
            var (ekran, wyjscie) = Konsola(Ustawienia.Concat(new[]
            {
                "tap button1Login", "tap button1Login", "tap button1Login", "tap button1Login", "tap buttonOKLogin", "waitfor - " + Tresc,
            }).ToArray());

            Assert.True(ekran.Contains("== ActivityWiadomosc") && ekran.Contains(Tresc), wyjscie + f.Wyjscie);
            // The message no longer appears for operator 1, so showing it marked it read on the
            // server.
            Assert.DoesNotContain(Tresc, await f.PobierzTekst("api/user/messages", SlownikiTests.Terminal, 1));
        }

        [Fact]
        public void ZlyPinPokazujeBladIZostajeNaLogowaniu()
        {
            var (ekran, wyjscie) = Konsola(Ustawienia.Concat(new[] { "type editTextHasloLogin 9876", "tap buttonOKLogin" }).ToArray());

            Assert.True(ekran.Contains("== LoginActivity") && ekran.Contains("editTextHasloLogin EditText bg=#FFFF0000"), wyjscie);
        }
    }
}
