/*
 * Each test logs in, prepares a bill, opens the bill screen, drives it with clicks, and then reads
 * the bill's lines back from the server to check the effect. The bill is either seeded bill 1 or a
 * fresh bill on table 6 holding one Żurek line, created through RestApi. UI reads and writes go
 * through Device.Run. Linijki polls because the line list refreshes in the background. Dispose
 * calls Zamknij after every test, so each test starts by logging in again.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using Xunit;
using ZenvaTix.Fragments;
using static ZenvaTix.Tests.StanAplikacji;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// Ekran rachunku (RachunekActivity z linijkami i menu linijki) na zaślepce Androida wobec prawdziwego serwera.
    /// </summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class EkranRachunkuTests : IDisposable
    {
        /// <summary>
        /// Fixture shared by the collection; tests pass it to Zaloguj and use it to send raw
        /// requests as another terminal.
        /// </summary>
        readonly SerwerFixture f;

        public EkranRachunkuTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public async Task RachunekZBazyPokazujeSwojeLinijki()
        {
            await Zaloguj(f);
            var ekran = await EkranRachunku(1);

            // Checking for a known dish first means an empty server list cannot make the
            // comparison below pass vacuously.
            var naSerwerze = (await RestApi.LinijkiRachunku(1, false)).Select(l => l.DSL_Nazwa).ToList();
            Assert.Contains("Schabowy z ziemniakami", naSerwerze);
            // Compares names in server order; Linijki waits until exactly that many rows are
            // shown.
            Assert.Equal(naSerwerze, Linijki(ekran, naSerwerze.Count).Select(h => h.tvNazwa.Text));
        }

        [Fact]
        public async Task NumerGosciaZMenuLinijkiTrafiaDoSerwera()
        {
            await Zaloguj(f);
            // A fresh bill keeps this test's single line apart from the seeded bill 1; Wynik is
            // the new bill's id.
            var r = await RestApi.OtworzRachunek(new Rachunek { TOR_ID = 1, STO_ID = 6, STO_Nr = "6", DSR_Opis = "Stolik 6", DSR_IloscGosci = 3 });
            var l = await RestApi.DodajLinijke(new Linijka { DSL_DSRID = r.Wynik, DSL_ARTID = 5, DSL_Nazwa = "Żurek", DSL_Ilosc = 1, DSL_Zawartosc = 1, DSL_CTLID = 1, DSL_CenaSprzedazyBrutto = 16, DSL_CenaNominalnaBrutto = 16, DSL_DLTID = 1 });
            // On failure the message joins both server error descriptions.
            Assert.True(r.CzyWykonanaPoprawnie && l.CzyWykonanaPoprawnie, r.OpisBledu + l.OpisBledu);

            var ekran = await EkranRachunku(r.Wynik);
            // Tapping the only row puts LinijkaMenuFragment into frameProgress, which the next
            // line asserts.
            Kliknij(Linijki(ekran, 1).Single().ItemView);
            var menu = Assert.IsType<LinijkaMenuFragment>(ekran.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress));
            Kliknij(menu.View.FindViewById<Button>(Resource.Id.btnGuest));
            // The guest picker is reached through its fragment tag "gosc".
            var goscie = ekran.SupportFragmentManager.FindFragmentByTag("gosc").View.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            Kliknij(Kafelek(goscie, "2"));
            Kliknij(menu.View.FindViewById<Button>(Resource.Id.btnOk));

            // The line is found on the server by the id returned when it was added.
            Assert.Equal(2, (await RestApi.LinijkiRachunku(r.Wynik, false)).Single(x => x.DSL_ID == l.Wynik).DSL_NrGoscia);
            // z powrotem na linijkach rachunku
            Assert.IsType<RachunekLinieFragment>(ekran.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress));
        }

        [Fact]
        public async Task PustyOpisDoKuchniZMenuLinijkiKasujeOpisNaSerwerze()
        {
            // The line starts with the kitchen note "Bez jajka", so clearing it produces a visible
            // change.
            var (dsr, dsl) = await RachunekZZurkiem("Bez jajka");
            var ekran = await EkranRachunku(dsr);
            Kliknij(Linijki(ekran, 1).Single().ItemView);
            var menu = Assert.IsType<LinijkaMenuFragment>(ekran.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress));
            Device.Run(() => menu.View.FindViewById<EditText>(Resource.Id.etInfo).Text = "");
            Kliknij(menu.View.FindViewById<Button>(Resource.Id.btnOk));

            // The cleared note must come back as an empty string, not null.
            Assert.Equal("", (await RestApi.LinijkiRachunku(dsr, false)).Single(x => x.DSL_ID == dsl).DSL_InformacjeDoKuchni);
        }

        [Fact]
        public async Task StornoOdrzuconePrzezSerwerZostawiaLinijkeNaRachunku()
        {
            var (dsr, dsl) = await RachunekZZurkiem(null);
            var ekran = await EkranRachunku(dsr);
            Kliknij(Linijki(ekran, 1).Single().ItemView);
            var menu = Assert.IsType<LinijkaMenuFragment>(ekran.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress));
            Kliknij(menu.View.FindViewById<Button>(Resource.Id.btnDelete));     // niezamówiona: kelner może ją stornować
            // zanim potwierdzi, ten kelner odkłada rachunek na drugim stanowisku: żurek idzie do kuchni (storno po zamówieniu wymaga autoryzacji)
            await f.WyslijJson(HttpMethod.Put, "api/rachunek", new { DSR_ID = dsr, DSR_OPRID = 2 }, "TERM-0002", 2);
            // The PUT above, sent from TERM-0002 as operator 2, lands between opening the
            // confirmation and pressing Yes, so the storno reaches the server after the bill has
            // changed hands.
            Device.Run(() => Device.Dialogs.Last().ClickButton(DialogButtonType.Positive));   // Tak
            Czekaj();

            // After the rejection the line must still exist on the server, in the app's cached
            // Stale.Rachunek, and an error dialog must be shown.
            Assert.Contains(await RestApi.LinijkiRachunku(dsr, false), x => x.DSL_ID == dsl);
            Assert.Contains(Stale.Rachunek.Linijki, x => x.DSL_ID == dsl);
            Assert.Contains(Device.Dialogs, d => d.Message.StartsWith(Napisy.Singleton.Get("general error")));
        }

        /// <summary>Kelner zalogowany, nowy rachunek na stoliku 6 z linijką żurku (z tym opisem do kuchni).</summary>
        async Task<(long dsr, long dsl)> RachunekZZurkiem(string opis)
        {
            // Login comes first because the REST calls below run as the logged-in waiter.
            await Zaloguj(f);
            var r = await RestApi.OtworzRachunek(new Rachunek { TOR_ID = 1, STO_ID = 6, STO_Nr = "6", DSR_Opis = "Stolik 6", DSR_IloscGosci = 3 });
            var l = await RestApi.DodajLinijke(new Linijka { DSL_DSRID = r.Wynik, DSL_ARTID = 5, DSL_Nazwa = "Żurek", DSL_Ilosc = 1, DSL_Zawartosc = 1, DSL_CTLID = 1, DSL_CenaSprzedazyBrutto = 16, DSL_CenaNominalnaBrutto = 16, DSL_DLTID = 1, DSL_InformacjeDoKuchni = opis });
            Assert.True(r.CzyWykonanaPoprawnie && l.CzyWykonanaPoprawnie, r.OpisBledu + l.OpisBledu);
            return (r.Wynik, l.Wynik);
        }

        /// <summary>Linijki na ekranie, gdy jest ich tyle (odświeżenie z serwera idzie w tle).</summary>
        static LinijkaViewHolder[] Linijki(RachunekActivity ekran, int ile)
        {
            // Polls up to 100 times, sleeping 100 ms between tries except before the first (about
            // 10 s), until the row count equals ile. Otherwise it returns the last snapshot, so
            // the caller's assertion reports the wrong count.
            LinijkaViewHolder[] h = null;
            for (int i = 0; i < 100 && h?.Length != ile; i++)
            {
                if (i > 0) Thread.Sleep(100);
                // Holders are read inside Device.Run; the OfType filter keeps only line rows.
                Device.Run(() => h = ekran.FindViewById<RecyclerView>(Resource.Id.rvLines).Holders.OfType<LinijkaViewHolder>().ToArray());
            }
            return h;
        }

        /// <summary>
        /// Runs Zamknij after every test so the next one starts from a closed app state.
        /// </summary>
        public void Dispose() => Zamknij();
    }
}
