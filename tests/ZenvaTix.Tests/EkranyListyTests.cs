/*
 * EkranGlowny logs in without dictionaries, fills the Stale caches itself from RestApi, and then
 * starts MainActivity, because the screens read those caches. The tests then drive the new-bill
 * dialog opened by the FAB, the floor plan, the operator picker and the contractor picker. They
 * compare what they see with the server's list of open bills. Some tests first act as another
 * terminal (TERM-0002) through the fixture's raw requests to set up locks. Dispose runs Zamknij
 * after each test.
 */
using System;
using System.Collections.Generic;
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
using Xunit;
using ZenvaTix.Fragments;
using static ZenvaTix.Tests.StanAplikacji;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// Lista rachunków, plan sali, okno nowego rachunku i okna wyboru (kontrahent, kelner): prawdziwe aktywności i fragmenty aplikacji na zaślepce Androida
    /// wobec prawdziwego serwera.
    /// </summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class EkranyListyTests : IDisposable
    {
        /// <summary>
        /// Fixture shared by the collection; used for login and for requests sent as a second
        /// terminal.
        /// </summary>
        readonly SerwerFixture f;

        public EkranyListyTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>Kelner 2222 zalogowany, słowniki tak, jak to zostawiają SlownikiService i LoginActivity; potem MainActivity
        /// (z planem sali, gdy grafik).</summary>
        async Task<MainActivity> EkranGlowny(bool grafik = false)
        {
            // Calls Zamknij before logging in, so EkranGlowny can follow other setup in the same
            // test without an earlier screen staying open.
            Dispose();
            await Zaloguj(f, slowniki: false);
            // Cleared, then refilled keyed by ART_ID, so articles left by an earlier test do not
            // remain and duplicate ids simply overwrite.
            Stale.Artykuly.Clear();
            foreach (var a in await RestApi.Artykuly()) Stale.Artykuly[a.ART_ID] = a;
            Stale.TypyOtwarcia = await RestApi.TypyOtwarcia();
            Stale.stoliki = await RestApi.Stoliki();
            // Only the first parameter row is used.
            Stale.Parametry = (await RestApi.Parametry()).First();
            // Passing grafik forces the floor plan; otherwise the server parameter
            // PAR_CzyStartSprzedazyNaGrafiku decides.
            Stale.CzyPokazujemyGrafikStolikow = grafik || Stale.Parametry.PAR_CzyStartSprzedazyNaGrafiku;
            Stale.ListaUKS = await RestApi.Uks();

            // Started on the UI thread from the application context; after Czekaj the test asserts
            // that MainActivity is the current activity.
            Device.Run(() => Application.Context.StartActivity(new Intent(Application.Context, typeof(MainActivity))));
            Czekaj();
            return Assert.IsType<MainActivity>(Device.CurrentActivity);
        }

        [Fact]
        public async Task ListaRachunkowPokazujeOtwartyRachunekZBazy()
        {
            var main = await EkranGlowny();

            var lista = main.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            // The seeded bill row is picked by its displayed number text; Single fails if it
            // appears zero or several times.
            var rachunek = lista.Holders.OfType<RachunekListaViewHolder>().Single(h => h.TvNumer.Text == "1/1/2026 / S1");
            Assert.Equal("Kowalski Jan", rachunek.TvOperator.Text);
            Assert.Equal("Na sali", rachunek.TvTypOtwarcia.Text);
        }

        [Fact]
        public async Task NowyRachunekNaSaliWymagaGosciIOtwieraSieNaWskazanymStoliku()
        {
            var main = await EkranGlowny();
            Kliknij(main.FindViewById<FloatingActionButton>(Resource.Id.fab));
            var okno = main.SupportFragmentManager.FindFragmentByTag("typo").View;
            // Open bill ids taken before any table is chosen, so a bill created later can be told
            // apart.
            var przed = (await RestApi.ListaRachunkow()).Select(r => r.DSR_ID).ToList();

            Kliknij(Kafelek(okno.FindViewById<RecyclerView>(Resource.Id.rv_types), "Na sali"));
            var stoliki = okno.FindViewById<RecyclerView>(Resource.Id.rv_tables);
            Kliknij(Kafelek(stoliki, "S2"));

            // bez liczby gości (PAR_CzyPytanieOIloscGosci) rachunek się nie otwiera
            Assert.Equal(Napisy.Singleton.Get("number_of_guests"), okno.FindViewById<TextView>(Resource.Id.tv_header).Text);
            // No bill may have been created while the guest count was still missing.
            Assert.Equal(przed, (await RestApi.ListaRachunkow()).Select(r => r.DSR_ID).ToList());

            // With a guest count typed in, tapping S2 again is what opens the bill.
            Device.Run(() => okno.FindViewById<EditText>(Resource.Id.et_guests).Text = "3");
            Kliknij(Kafelek(stoliki, "S2"));

            // Single asserts that exactly one new bill appeared.
            var nowy = (await RestApi.ListaRachunkow()).Single(r => !przed.Contains(r.DSR_ID));
            // Expects table 2, opening type 1, and the app's current bill to be the new one.
            Assert.Equal((2, (byte)1, nowy.DSR_ID), (nowy.STO_ID, nowy.TOR_ID, Stale.Rachunek.DSR_ID));
            Assert.IsType<RachunekActivity>(Device.CurrentActivity);
        }

        [Fact]
        public async Task RachunekWybranyZeStolikaZKilkomaRachunkamiJestBlokowanyJakZListy()
        {
            await Zaloguj(f, slowniki: false);
            // Two extra bills on table 3, so tapping the table shows a dialog listing its bills
            // instead of opening one directly.
            for (int i = 0; i < 2; i++)
                await RestApi.OtworzRachunek(new TelraLia.Rachunek { TOR_ID = 1, STO_ID = 3, STO_Nr = "3", DSR_Opis = "Stolik 3", DSR_IloscGosci = 2 });
            // Also includes any bill already open on table 3, so all of them get locked.
            var ids = (await RestApi.ListaRachunkow()).Where(r => r.STO_ID == 3).Select(r => r.DSR_ID).ToList();
            foreach (long id in ids)    // inne urządzenie już edytuje rachunki stolika
                Assert.True((await f.Wyslij(HttpMethod.Get, $"api/rachunek/blokrachdod?DSRID={id}&Urzadzenie=INNE", "TERM-0002", 3)).IsSuccessStatusCode);
            // Forces the floor plan even if the server parameter is off.
            var main = await EkranGlowny(grafik: true);

            // The table view is found among all window views by its Tag "3".
            Kliknij(Widoki(main.Window.DecorView).OfType<TextView>().Single(t => t.Tag?.ToString() == "3"));
            // The newest dialog is the list of the table's bills; it holds a single RecyclerView.
            var rachunki = Widoki(Device.Dialogs.Last().Window.DecorView).OfType<RecyclerView>().Single();
            Kliknij(rachunki.Holders[0].ItemView);

            Assert.IsType<MainActivity>(Device.CurrentActivity);
            Assert.Equal(Napisy.Singleton.Get("bill_blocked"), Device.Dialogs.Last().Message);
            // Releases the locks as the same terminal and operator that set them.
            foreach (long id in ids) await f.Wyslij(HttpMethod.Get, "api/rachunek/blokrachusun?DSRID=" + id, "TERM-0002", 3);
        }

        [Fact]
        public async Task FiltrKelnerowNiePochlaniaKlawiszyInnychNizEnter()
        {
            // EkranGlowny runs first so the dictionaries are loaded before the bill screen opens.
            await EkranGlowny();
            var act = await EkranRachunku(1);
            // The hand-over option opens the operator picker, found below by tag "operator".
            Device.Run(() => act.PerformOptionsItemSelected(act.OptionsMenu.FindItem(Resource.Id.action_przekaz)));
            Czekaj();
            var filtr = act.SupportFragmentManager.FindFragmentByTag("operator").View.FindViewById<EditText>(Resource.Id.OPetEdytuj);

            // Starts as true, so the assertion fails if the dispatch never runs.
            bool pochloniety = true;
            Device.Run(() => pochloniety = filtr.DispatchKey(Keycode.Del));     // kasowanie z klawiatury sprzętowej trafia do pola
            Assert.False(pochloniety);
        }

        [Fact]
        public async Task ZamkniecieWyboruKontrahentaPrzedOdpowiedziaSerweraZdejmujeLadowanie()
        {
            var main = await EkranGlowny();
            Stale.Kontrahenci = new List<TelraLia.Kontrahent>();     // lista pobierana z serwera przy otwarciu okna
            Kliknij(main.FindViewById<FloatingActionButton>(Resource.Id.fab));
            var fm = main.SupportFragmentManager;
            var okno = fm.FindFragmentByTag("typo").View;

            // Click, dismiss and both ExecutePendingTransactions run in one UI step. This makes
            // the fragment tagged "dialog menu" findable right after the click and closes it
            // before the server's answer is handled.
            Device.Run(() =>
            {
                Kafelek(okno.FindViewById<RecyclerView>(Resource.Id.rv_types), "Gość hotelowy").PerformClick();
                fm.ExecutePendingTransactions();
                ((KontrahentFragment)fm.FindFragmentByTag("dialog menu")).Dismiss();   // kelner zamyka okno od razu
                fm.ExecutePendingTransactions();
            });
            Czekaj();

            Assert.Null(fm.FindFragmentByTag("dialog menu"));
            // Neither the dialog nor the loading fragment tagged "progress-06" may remain.
            Assert.Null(fm.FindFragmentByTag("progress-06"));
        }

        /// <summary>
        /// Pre-order walk: the view itself comes first, then each child's subtree. Children are
        /// copied with ToList before recursing.
        /// </summary>
        static IEnumerable<View> Widoki(View v) =>
            new[] { v }.Concat(v is ViewGroup g ? g.Children.ToList().SelectMany(Widoki) : Enumerable.Empty<View>());

        /// <summary>
        /// Runs Zamknij after every test.
        /// </summary>
        public void Dispose() => Zamknij();
    }
}
