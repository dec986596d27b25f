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
using TelraLia;
using Xunit;
using ZenvaTix.Fragments;
using static ZenvaTix.Tests.StanAplikacji;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// Restauracja z danych startowych sięga ścieżek aplikacji (napój z kodu EAN, cena z klawiatury, obciążenie pokoju z ekranu
    /// zamknięcia, lista napiwków), a zaślepka SQL liczy to, co czytają wywołujący (grosze na liście, napiwek w przeliczeniu).
    /// </summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class DaneStartoweTests : IDisposable
    {
        /// <summary>
        /// Article ids of the seed data.
        /// </summary>
        const int Schabowy = 1, Pierogi = 2, Cola = 6;
        readonly SerwerFixture f;

        public DaneStartoweTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Calls the server directly, bypassing the app's REST client, and returns the parsed JSON
        /// response.
        /// </summary>
        Task<System.Text.Json.JsonElement> Wyslij(HttpMethod metoda, string sciezka, object tresc = null) =>
            f.WyslijJson(metoda, sciezka, tresc, SlownikiTests.Terminal, 2);

        /// <summary>Rachunek na stoliku 6 z linijką w podanej cenie (0: cena z cennika).</summary>
        async Task<long> Otworz(int art, decimal cena = 0)
        {
            // The new bill's id is the whole response body, read as a 64-bit integer.
            long id = (await Wyslij(HttpMethod.Post, "api/rachunek", new { TOR_ID = 1, STO_ID = 6, STO_Nr = "6", DSR_Opis = "Stolik 6", DSR_IloscGosci = 1 })).GetInt64();
            var w = await Wyslij(HttpMethod.Post, "api/linijka", new { DSL_DSRID = id, DSL_ARTID = art, DSL_Ilosc = 1, DSL_Zawartosc = 1, DSL_CenaSprzedazyBrutto = cena, CTL_Skrot = "" });
            // A failed line insertion stops the test here and shows the raw response.
            Assert.True(w.GetProperty("Wynik").GetBoolean(), "dodanie linijki: " + w);
            return id;
        }

        /// <summary>
        /// Runs the action on the device thread and then waits for the app to settle, so the next
        /// step sees its effects.
        /// </summary>
        static void Wykonaj(Action a)
        {
            Device.Run(a);
            Czekaj();
        }

        /// <summary>
        /// Depth-first, each view before its children; unlike the helper in EkranArtykulowTests it
        /// keeps invisible views too.
        /// </summary>
        static IEnumerable<View> Widoki(View v) =>
            new[] { v }.Concat(v is ViewGroup g ? g.Children.ToList().SelectMany(Widoki) : Enumerable.Empty<View>());

        [Fact]
        public async Task NapojZKoduEanICenaZKlawiaturyTrafiajaNaSerwer()
        {
            await Zaloguj(f);
            // Dispose switches this off again, because Stale is shared with the other tests.
            Stale.CzyCzytnikEAN = true;    // ustawienie "czytnik EAN"
            long id = (await RestApi.OtworzRachunek(new Rachunek { TOR_ID = 1, STO_ID = 6, STO_Nr = "6", DSR_Opis = "Stolik 6", DSR_IloscGosci = 1 })).Wynik;
            var act = await EkranRachunku(id);

            Kliknij(act.FindViewById<Button>(Resource.Id.btnEAN));
            Wykonaj(() => Device.Scan("5449000000996", ZXing.BarcodeFormat.EAN_13));
            // The scan is booked asynchronously, so this polls the bill up to 100 times at 100 ms,
            // about ten seconds, stopping as soon as the cola line appears.
            for (int i = 0; i < 100 && !(await RestApi.LinijkiRachunku(id, false)).Any(l => l.DSL_ARTID == Cola); i++) await Task.Delay(100);

            Kliknij(act.FindViewById<Button>(Resource.Id.btnPrice));      // kelner: Dowolna cena z autoryzacją (2) wystarcza
            var klawiatura = Device.Dialogs.Last();
            // Keys 1, 2, comma and 5, then OK, enter 12,5, the price the pierogi line must carry.
            foreach (int k in new[] { Resource.Id.klaw1, Resource.Id.klaw2, Resource.Id.klawPrzecinek, Resource.Id.klaw5, Resource.Id.btnOK })
                Kliknij(klawiatura.FindViewById<Button>(k));
            // The typed price goes to the next article tapped, here the pierogi key.
            Kliknij(Widoki(act.Window.DecorView).OfType<Button>().First(b => b.Text.StartsWith("Pierogi")));   // klawisz ekranu POS 1

            var linie = await RestApi.LinijkiRachunku(id, false);
            Assert.Equal(new[] { (Cola, 9m), (Pierogi, 12.5m) }, linie.Select(l => (l.DSL_ARTID, l.DSL_CenaSprzedazyBrutto)));
            // The bill total is the sum of the two lines: 9 + 12.5 = 21.5.
            Assert.Equal(21.5m, (await RestApi.ListaRachunkow()).Single(r => r.DSR_ID == id).DSR_KwotaRachunku);
        }

        [Fact]
        public async Task KwotaZGroszamiNaLiscieIPlanieSaliPoKwocieCalkowitej()
        {
            // One bill at the price-list price and one at a price with a fractional part, both on
            // the same article.
            long calkowita = await Otworz(Schabowy), zGroszami = await Otworz(Schabowy, 20.30m);

            var lista = (await Wyslij(HttpMethod.Get, "api/rachunek")).EnumerateArray().ToList();
            // The price-list bill lists as a whole 32, the other keeps its 20.30 both on the list
            // and on the table plan.
            Assert.Equal(32m, lista.Single(r => r.GetProperty("DSR_ID").GetInt64() == calkowita).GetProperty("DSR_KwotaRachunku").GetDecimal());
            Assert.Equal(20.30m, lista.Single(r => r.GetProperty("DSR_ID").GetInt64() == zGroszami).GetProperty("DSR_KwotaRachunku").GetDecimal());
            var stoliki = (await Wyslij(HttpMethod.Get, "api/rachunek/stoliki")).EnumerateArray();
            Assert.Equal(20.30m, stoliki.Single(s => s.GetProperty("DSR_ID").GetInt64() == zGroszami).GetProperty("DSR_KwotaRachunku").GetDecimal());
        }

        [Fact]
        public async Task PrzeliczenieZNapiwkiemPodajeRachunekINapiwek()
        {
            long id = await Otworz(Pierogi, 30m);
            // A 5 tip on a 30 bill gives 35; the same call without a tip gives back 30.
            Assert.Equal(35m, (await Wyslij(HttpMethod.Put, "api/rachunek/przeliczipodajwartosc", new { DSRID = id, CzyNapiwek = true, KwotaNapiwku = 5m, FPLID = 1 })).GetDecimal());
            Assert.Equal(30m, (await Wyslij(HttpMethod.Put, "api/rachunek/przeliczipodajwartosc", new { DSRID = id, CzyNapiwek = false, FPLID = 1 })).GetDecimal());
        }

        [Fact]
        public async Task ObciazeniePokojuZEkranuZamknieciaZamykaRachunekIDrukujeWstepny()
        {
            await Zaloguj(f);
            long id = await Otworz(Schabowy);
            var act = await EkranRachunku(id);

            // Closing path: pay form room charge, close type to the room, then confirm.
            Kliknij(act.FindViewById<Button>(Resource.Id.btnClose));
            Kliknij(Kafelek(act.FindViewById<RecyclerView>(Resource.Id.closebill_payform_list), "Obciążenie pokoju"));
            Kliknij(Kafelek(act.FindViewById<RecyclerView>(Resource.Id.closebill_close_types), "Na pokój"));
            Kliknij(act.FindViewById<Button>(Resource.Id.closebill_close));
            var pokoj = Device.Dialogs.Last();                           // SAT 8: pytanie o numer pokoju
            // The text is set without waiting; the following Wykonaj waits for the app after the
            // confirm click.
            Device.Run(() => Widoki(pokoj.Window.DecorView).OfType<EditText>().First().Text = "101");
            Wykonaj(() => pokoj.ClickButton(DialogButtonType.Positive));
            var recepcja = Device.Dialogs.Last().Window.DecorView;       // RecepcjaFragment: goście pokoju
            // Picks the first guest listed for the room.
            Kliknij(recepcja.FindViewById<RecyclerView>(Resource.Id.listaGosci).Holders[0].ItemView);
            Kliknij(recepcja.FindViewById<Button>(Resource.Id.btnOk));
            Wykonaj(() => Device.Dialogs.Last().ClickButton(DialogButtonType.Positive));   // podpis w porządku

            // On failure the message lists every dialog's title and message.
            Assert.True(act.IsFinishing, string.Join("\n", Device.Dialogs.Select(d => d.Title + " " + d.Message)));
            Assert.True((await Wyslij(HttpMethod.Get, "api/rachunek/zamkniety/" + id)).GetBoolean());
            Assert.Contains(await RestApi.Rozkazy(id), r => (int)r.POB_Polecenie == 1);   // rachunek wstępny po obciążeniu
        }

        [Fact]
        public async Task OknoNapiwkowListujeTylkoNapiwki()
        {
            await Zaloguj(f);
            var act = await EkranRachunku(await Otworz(Schabowy));

            // The tip window opens from the bill screen's options menu.
            Wykonaj(() => act.PerformOptionsItemSelected(act.OptionsMenu.FindItem(Resource.Id.action_napiwek)));
            var lista = Device.Dialogs.Last().Window.DecorView.FindViewById<RecyclerView>(Resource.Id.rvRabaty);
            // Only the single tip form is listed; the other discount forms stay out.
            Assert.Equal(new[] { "Napiwek 10%" }, lista.Holders.OfType<KafelekViewHolder>().Select(h => h.tvNazwa.Text));
        }

        [Fact]
        public async Task PonowneStuknieciePozostalegoGosciaZostajePrzyNim()
        {
            await Zaloguj(f);
            long id = await Otworz(Schabowy);
            var act = await EkranRachunku(id);
            // A real guest of room 101, as the server lists it.
            var zofia = (await RestApi.ListaMeldunkow("101")).Single(m => m.Opis == "Zofia Wiśniewska");
            // pierwszy na liście: gość innego meldunku z wyczerpanym limitem
            var goscie = new List<Meldunek> { new Meldunek { RZM_ID = 2, ZAS_Nazwa = "101", Opis = "Adam Nowak", Ids = "2|3", PozostalyLimit = 0 }, zofia };
            // The fragment gets a fixed list: a made-up guest of another check-in with no limit
            // left, then the real guest, for a 32 bill.
            Wykonaj(() => new RecepcjaFragment { ListaMeldunkow = goscie, KwotaRachunku = 32m, FPLID = 3, TZRID = 3 }.Show(act.SupportFragmentManager, "recepcja"));
            var lista = Device.Dialogs.Last().Window.DecorView.FindViewById<RecyclerView>(Resource.Id.listaGosci);

            // Taps the real guest, the second row.
            Kliknij(lista.Holders[1].ItemView);
            Kliknij(lista.Holders.Single().ItemView);                   // jedyny pozostały wiersz: znów Zofia

            // Tapping the remaining guest again must keep the fragment open and raise no
            // limit-exceeded message.
            Assert.NotNull(act.SupportFragmentManager.FindFragmentByTag("recepcja"));
            Assert.DoesNotContain(Device.Dialogs, d => d.Message != null && d.Message.StartsWith(Napisy.Singleton.Get("limit_exceeded")));
        }

        /// <summary>
        /// xUnit makes a new instance per test, so this runs after each one.
        /// </summary>
        public void Dispose()
        {
            Stale.CzyCzytnikEAN = false;
            Zamknij();
        }
    }
}
