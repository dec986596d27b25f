/*
 * Checks offline mode end to end: with offline mode on and the server stopped, four RestApi calls
 * are queued as commands in the local LiteDB store, and once the server is back SyncService
 * replays them. The test builds a bill with two lines and an empty second bill online, stops the
 * server, edits and cancels offline, restarts it, then polls until the queue drains and verifies
 * the server's state. Because the test shares the fixture server with the rest of the collection,
 * the server restart and the reset of the static offline flag sit in finally blocks.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Host;
using TelraLia;
using Xunit;
using static ZenvaTix.Tests.StanAplikacji;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// Praca offline: RestApi kolejkuje rozkazy w bazie lokalnej, SyncService odtwarza je na serwerze (RozkazController),
    /// gdy serwer wróci.
    /// </summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class OfflineTests
    {
        readonly SerwerFixture f;

        public OfflineTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public async Task ZmianyOfflineTrafiajaNaSerwerPoJegoPowrocie()
        {
            await Zaloguj(f);
            // Both bills and lines are created online first, because the queued commands refer to
            // their server ids.
            long dsr = (await RestApi.OtworzRachunek(new Rachunek { TOR_ID = 1, STO_ID = 7, STO_Nr = "7", DSR_Opis = "Stolik 7", DSR_IloscGosci = 2 })).Wynik;
            long pusty = (await RestApi.OtworzRachunek(new Rachunek { TOR_ID = 1, STO_ID = 6, STO_Nr = "6", DSR_Opis = "Stolik 6", DSR_IloscGosci = 1 })).Wynik;
            long a = (await RestApi.DodajLinijke(Zurek(dsr))).Wynik, b = (await RestApi.DodajLinijke(Zurek(dsr))).Wynik;
            Assert.True(dsr > 0 && pusty > 0 && a > 0 && b > 0, f.Wyjscie);

            Stale.CzyMoznaUzywacTrybuOffline = true;
            try
            {
                f.ZatrzymajSerwer();
                try
                {
                    await RestApi.ZmienIlosc(new Linijka { DSL_ID = a, DSL_DSRID = dsr, DSL_Ilosc = 3 });
                    await RestApi.ZmienOpis(new Linijka { DSL_ID = a, DSL_DSRID = dsr, DSL_InformacjeDoKuchni = "bez śmietany" });
                    await RestApi.UsunLinijke(b, "pomyłka");         // 101: POB_Dane = DSL_ID
                    await RestApi.StornoRachunek(pusty, "pomyłka");  // 3: POB_Dane = DSR_ID
                    // Each of the four calls above must have left exactly one queued command.
                    Assert.Equal(4, Stale.LiteDB.Rozkazy().Count);
                }
                finally
                {
                    // Restarting in finally keeps the shared server available to later tests even
                    // when the offline part fails.
                    await f.UruchomSerwer();
                }

                Device.Run(() => Application.Context.StartService(new Intent(Application.Context, typeof(SyncService))));
                // Waits up to 300 × 100 ms = 30 s for the replay to empty the queue.
                for (int i = 0; i < 300 && Stale.LiteDB.Rozkazy().Count > 0; i++) await Task.Delay(100);
            }
            finally
            {
                Stale.CzyMoznaUzywacTrybuOffline = false;
            }

            Assert.Empty(Stale.LiteDB.Rozkazy());
            // Replay must have applied the quantity and kitchen note to line a and removed b,
            // leaving one line, and cancelled the empty bill so it no longer lists.
            var l = Assert.Single(await RestApi.LinijkiRachunku(dsr, false));
            Assert.Equal((a, 3m, "bez śmietany"), (l.DSL_ID, l.DSL_Ilosc, l.DSL_InformacjeDoKuchni));
            Assert.DoesNotContain(pusty, (await RestApi.ListaRachunkow()).Select(r => r.DSR_ID));
        }

        static Linijka Zurek(long dsr) => new Linijka { DSL_DSRID = dsr, DSL_ARTID = 5, DSL_Nazwa = "Żurek", DSL_Ilosc = 1, DSL_Zawartosc = 1, DSL_CTLID = 1, DSL_CenaSprzedazyBrutto = 16, DSL_CenaNominalnaBrutto = 16, DSL_DLTID = 1 };
    }
}
