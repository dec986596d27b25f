using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Xunit;
using ZenvaTix.Fragments;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// Wspólne kroki testów ekranów aplikacji na zaślepce Androida wobec prawdziwego serwera.
    /// </summary>
    static class StanAplikacji
    {
        static readonly TimeSpan Limit = TimeSpan.FromSeconds(60);

        /// <summary>Aplikacja na stanowisku SlownikiTests.Terminal wobec serwera, nikt nie zalogowany.</summary>
        internal static void Stanowisko(string serwer)
        {
            Stale.Server = serwer;
            Stale.ApiKey = SlownikiTests.Terminal;
            Stale.Logout();
        }

        /// <summary>Kelner 2222 na stanowisku, bez rozkazów offline w bazie lokalnej (inaczej RestApi czeka i kolejkuje);
        /// ze słownikami: pobranymi przez SlownikiService.</summary>
        internal static async Task Zaloguj(SerwerFixture f, bool slowniki = true)
        {
            Stanowisko(f.Adres.TrimEnd('/'));
            // Cleared before logging in, so no offline command left by an earlier test holds
            // RestApi back.
            Stale.LiteDB.UsunBaze();
            Assert.True(await RestApi.Zaloguj("2222") == 2, f.Wyjscie);
            Stale.IDZmiany = await RestApi.CzyOtwartaZmiana();
            ResourceMap.AppAssembly = typeof(RachunekActivity).Assembly;
            // SlownikiZaladowane outlives a single test, so the service is started at most once
            // while it stays set; with slowniki false the wait is skipped.
            if (!slowniki || Stale.SlownikiZaladowane) return;
            Device.Run(() => Application.Context.StartService(new Intent(Application.Context, typeof(SlownikiService))));
            // 600 polls of 100 ms give about 60 seconds, the same as Limit.
            for (int i = 0; i < 600 && !Stale.SlownikiZaladowane; i++) await Task.Delay(100);
            Assert.True(Stale.SlownikiZaladowane, "słowniki nie pobrane\n" + f.Wyjscie);
        }

        /// <summary>Rachunek dsr (Stale.Rachunek z linijkami) otwarty w RachunekActivity, jak z listy rachunków.</summary>
        internal static async Task<RachunekActivity> EkranRachunku(long dsr)
        {
            // Single fails the test if dsr is not among the listed bills or appears twice.
            Stale.Rachunek = (await RestApi.ListaRachunkow()).Single(r => r.DSR_ID == dsr);
            Stale.Rachunek.Linijki = await RestApi.LinijkiRachunku(dsr, false);
            Device.Run(() => Application.Context.StartActivity(typeof(RachunekActivity)));
            Czekaj();
            var ekran = Assert.IsType<RachunekActivity>(Device.CurrentActivity);
            Assert.IsType<RachunekLinieFragment>(ekran.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress));
            return ekran;
        }

        internal static void Czekaj() => Assert.True(Device.WaitIdle(Limit), "aplikacja nie skończyła kroku");

        internal static void Kliknij(View v)
        {
            Device.Run(() => v.PerformClick());
            Czekaj();
        }

        /// <summary>
        /// Only holders the RecyclerView currently has are searched; a missing or repeated name
        /// fails the test.
        /// </summary>
        internal static View Kafelek(RecyclerView rv, string nazwa)
            => rv.Holders.OfType<KafelekViewHolder>().Single(h => h.tvNazwa.Text == nazwa).ItemView;

        /// <summary>Zamyka aktywności po teście.</summary>
        internal static void Zamknij()
        {
            // The list is copied first so the loop does not walk Device.Activities while Finish
            // may change it.
            Device.Run(() => { foreach (var a in Device.Activities.ToList()) a.Finish(); });
            // The result is ignored so cleanup never fails a test.
            Device.WaitIdle(Limit);
        }
    }
}
