using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.FloatingActionButton;
using TelraLia;
using Xunit;
using static ZenvaTix.Tests.StanAplikacji;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// Złącza aplikacji i okna ustawień serwera: przycisk nowego rachunku po planie sali, logowanie bez zmiany,
    /// odpowiedzi tekstowe rozliczeń, pobranie aktualizacji do plików aplikacji,
    /// brak serwera przy sprawdzaniu wersji, okno ustawień po pierwszym zapisie.
    /// </summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class PolaczeniaTests : IDisposable
    {
        readonly SerwerFixture f;

        public PolaczeniaTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        public void Dispose() => Zamknij();

        [Fact]
        public async Task PoPlanieSaliWszystkiePrzyciskOtwieraNowyRachunek()
        {
            await Zaloguj(f);
            // With the graphic plan off, the table plan is reached through the menu action below.
            Stale.CzyPokazujemyGrafikStolikow = false;
            Device.Run(() => Application.Context.StartActivity(new Intent(Application.Context, typeof(MainActivity))));
            Czekaj();
            var main = Assert.IsType<MainActivity>(Device.CurrentActivity);

            Device.Run(() => main.PerformOptionsItemSelected(main.OptionsMenu.FindItem(Resource.Id.action_old_new_list)));   // plan sali
            Czekaj();
            // The "all" tile must leave the new-bill button visible and working.
            Kliknij(Kafelek(main.FindViewById<RecyclerView>(Resource.Id.rvSala), Napisy.Singleton.Get("all")));

            var fab = main.FindViewById<FloatingActionButton>(Resource.Id.fab);
            Assert.Equal(ViewStates.Visible, fab.Visibility);
            Kliknij(fab);
            Assert.NotNull(main.SupportFragmentManager.FindFragmentByTag("typo"));
        }

        [Fact]
        public async Task PinBezOtwartejZmianyPytaOOtwarcieIWchodziNaEkranGlowny()
        {
            var (ekran, wyjscie) = StartAplikacjiTests.KonsolaNa("TERM-0004",   // taras: zmiany nie otwiera nikt inny
                "type etServer 127.0.0.1:" + f.PortSerwera, "tap btnReload", "waitfor buttonOKLogin",
                "type editTextHasloLogin 2222", "tap buttonOKLogin", "button negative",   // kelner ma 10011 (Posiada); najpierw "Nie"
                "type editTextHasloLogin 2222", "tap buttonOKLogin", "button positive", "waitfor fab",
                "back", "button positive", "waitfor buttonOKLogin");   // wylogowanie z jedynego ekranu głównego

            Assert.True(wyjscie.Contains("-- dialog message \"Czy chcesz otworzyć zmianę ?\"") && wyjscie.Contains("== MainActivity")
                && ekran.Contains("== LoginActivity") && !ekran.Contains("Brak otwartej zmiany"), wyjscie + f.Wyjscie);
            // "-1" means the terminal has no open shift, so any other value shows the shift was
            // opened.
            Assert.NotEqual("-1", await f.PobierzTekst("api/user/zmiana", "TERM-0004"));
        }

        [Fact]
        public async Task BrakSerweraPrzySprawdzaniuWersjiPokazujeBrakPolaczeniaZamiastAktualizacji()
        {
            await Zaloguj(f);
            Device.Run(() => Application.Context.StartActivity(new Intent(Application.Context, typeof(LoginActivity))));
            Czekaj();
            var login = Assert.IsType<LoginActivity>(Device.CurrentActivity);
            // Nothing listens on a freshly chosen free port, so the version check cannot reach a
            // server.
            Stale.Server = "http://127.0.0.1:" + SerwerFixture.WolnyPort();   // serwer nie odpowiada
            Device.Run(() => login.FindViewById<EditText>(Resource.Id.editTextHasloLogin).Text = "2222");
            Kliknij(login.FindViewById<Button>(Resource.Id.buttonOKLogin));

            Assert.Contains(Device.ShownDialogs, d => d.Message?.StartsWith(Napisy.Singleton.Get("no_connection")) == true);
            // The progress fragment must not be left on screen after the connection fails.
            Assert.Null(login.SupportFragmentManager.FindFragmentByTag("progress-05"));
        }

        [Fact]
        public async Task PobranaAktualizacjaZostajeWPlikachAplikacjiIIdzieDoInstalacji()
        {
            // The package the server offers for download sits in files next to the server
            // executable. It is deleted in finally.
            string apkSerwera = Path.Combine(Path.GetDirectoryName(SerwerFixture.SciezkaSerwera), "files", "pl.zaltaren.zenvatix.apk");
            Directory.CreateDirectory(Path.GetDirectoryName(apkSerwera));
            File.WriteAllBytes(apkSerwera, new byte[] { 0x50, 0x4B, 3, 4 });
            string apk = Path.Combine(Application.Context.FilesDir.Path, Application.Context.PackageName + ".apk");
            // The local copy is removed first, so the compared bytes can only come from this
            // download.
            File.Delete(apk);
            try
            {
                await Zaloguj(f, slowniki: false);
                Device.Run(() => Application.Context.StartActivity(new Intent(Application.Context, typeof(MainActivity))));
                Czekaj();
                var main = Assert.IsType<MainActivity>(Device.CurrentActivity);
                Device.Run(() => main.PerformOptionsItemSelected(main.OptionsMenu.FindItem(Resource.Id.action_download)));   // Pobierz
                // Polls for up to 30 s until the toast naming the install action appears.
                for (int i = 0; i < 300 && !Device.Toasts.ToList().Any(t => t.Contains(Intent.ActionInstallPackage)); i++) await Task.Delay(100);

                Assert.Contains(Device.Toasts.ToList(), t => t.Contains(Intent.ActionInstallPackage));
                Assert.Equal(new byte[] { 0x50, 0x4B, 3, 4 }, File.ReadAllBytes(apk));
            }
            finally
            {
                File.Delete(apkSerwera);
            }
        }

        [Fact]
        public async Task BiletIZamkniecieAutoryzacjaOddajaTekstBezCudzyslowow()
        {
            await Zaloguj(f, slowniki: false);
            long id = (await f.WyslijJson(HttpMethod.Post, "api/rachunek", new { TOR_ID = 2, STO_ID = 0, STO_Nr = "", DSR_Opis = "Bilet", DSR_IloscGosci = 1, DSR_KONID = 0 },
                SlownikiTests.Terminal, Stale.Operator.OPR_ID)).GetInt64();

            // Both answers must arrive as plain text, so the comparison fails if JSON quotes are
            // left in.
            Assert.Equal("Brak biletu", await RestApi.DopiszBilet(new ZapisRachunkuBilet { Bilet = "BIL-BRAK", DSRID = id, FPLID = 1, TZRID = 1 }));
            Assert.Equal("", await RestApi.ZamknijPoAut(new ZapisRachunkuAut { DSRID = id, OpisAut = "AUT-1", FPLID = 1, TZRID = 1 }));
            Assert.True((await f.WyslijJson(HttpMethod.Get, "api/rachunek/zamkniety/" + id, null, SlownikiTests.Terminal, Stale.Operator.OPR_ID)).GetBoolean());
        }

        [Fact]
        public void OknoUstawienPoZapiszIStartSerwujeBaze()
        {
            // The window runs in its own working directory, so its settings file does not touch
            // other tests.
            string katalog = Path.Combine(f.KatalogRoboczy, "okno");
            Directory.CreateDirectory(katalog);
            File.WriteAllBytes(Path.Combine(katalog, "configS4Hds.dat"), new byte[0]);   // pierwsze ustawienie: pusty plik w katalogu roboczym
            string b = Path.GetDirectoryName(SerwerFixture.SciezkaSerwera);
            int port = SerwerFixture.WolnyPort();

            // Private fields and click handlers are reached by reflection. Save runs before Start,
            // so the server starts with the settings just written.
            string wyjscie = SerwerFixture.Skrypt(katalog,
                $"LoadAssembly(\"System.Windows.Forms\"); LoadAssembly(\"{b}/System.Net.Http.Formatting.dll\");\n" +
                $"LoadAssembly(\"{b}/System.Web.Http.dll\"); LoadAssembly(\"{b}/ZALTARENMobileServer.exe\");\n" +
                "using System.Reflection; using System.Windows.Forms;\n" +
                "var okno = new ZALTARENMobileServer.FrmSerwis();\n" +
                "Func<string, object> pole = n => okno.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(okno);\n" +
                $"((Control)pole(\"txtSerwer\")).Text = \"127.0.0.1,{f.PortSql}\"; ((Control)pole(\"txtUzytkownik\")).Text = \"sa\";\n" +
                $"((Control)pole(\"cmbBaza\")).Text = \"ZALTAREN\"; ((Control)pole(\"txtAdresIp\")).Text = \"127.0.0.1\"; ((NumericUpDown)pole(\"numPort\")).Value = {port};\n" +
                "foreach (var n in new[] { \"btnZapisz_Click\", \"btnStart_Click\" })\n" +
                "    okno.GetType().GetMethod(n, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(okno, new object[] { okno, EventArgs.Empty });\n" +
                "var k = new System.Net.WebClient(); k.Headers.Add(\"Authorization\", \"TERM-0001\");\n" +
                $"Console.WriteLine(\"stanr=\" + k.DownloadString(\"http://127.0.0.1:{port}/api/stanr\"));\n" +
                "Environment.Exit(0);\n", okno: true);

            // The body is a JSON string, so the expected text includes the quotes around 1.
            Assert.True(wyjscie.Contains("stanr=\"1\""), wyjscie);
        }
    }
}
