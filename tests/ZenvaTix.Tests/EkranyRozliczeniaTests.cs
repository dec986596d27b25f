/*
 * Covers merging, splitting and closing a bill from the bill screen. Otworz creates a bill on
 * table 1 with the given (article, quantity) lines through RestApi. Menu fires an options item,
 * and EkranZamkniecia and EkranPodzialu open the close and split screens. Linijka finds a row on
 * the split screen by line id. Results are checked on the server: open bills, lines, and the POS
 * commands returned by Rozkazy. Tests also check whether the activity is finishing. Each test logs
 * in before Otworz, since Otworz relies on an active session.
 */
using System;
using System.Linq;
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
    /// Łączenie, podział i zamknięcie rachunku z ekranu rachunku (RachunekActivity): prawdziwe fragmenty aplikacji
    /// na zaślepce Androida wobec prawdziwego serwera.
    /// </summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class EkranyRozliczeniaTests : IDisposable
    {
        /// <summary>
        /// Article ids used for the bill lines in these tests.
        /// </summary>
        const int Schabowy = 1, Cola = 6;
        readonly SerwerFixture f;

        public EkranyRozliczeniaTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Opens one bill and adds lines in argument order, each with DSL_Zawartosc 1 and a zero
        /// sale price. It asserts that the bill id is positive and that every add succeeds, and
        /// returns the new bill id.
        /// </summary>
        async Task<long> Otworz(params (int art, decimal ilosc)[] linijki)
        {
            var w = await RestApi.OtworzRachunek(new Rachunek { TOR_ID = 1, STO_ID = 1, STO_Nr = "1", DSR_Opis = "Stolik 1", DSR_IloscGosci = 2 });
            Assert.True(w.CzyWykonanaPoprawnie && w.Wynik > 0, "otwarcie rachunku: " + w.OpisBledu);
            foreach (var (art, ilosc) in linijki)
            {
                var l = await RestApi.DodajLinijke(new Linijka { DSL_DSRID = w.Wynik, DSL_ARTID = art, DSL_Ilosc = ilosc, DSL_Zawartosc = 1, DSL_CenaSprzedazyBrutto = 0, CTL_Skrot = "" });
                Assert.True(l.CzyWykonanaPoprawnie, "dodanie linijki: " + l.OpisBledu);
            }
            return w.Wynik;
        }

        static void Menu(Activity a, int id)
        {
            // The options item is looked up in the activity's menu and fired on the UI thread,
            // then Czekaj runs before returning.
            Device.Run(() => a.PerformOptionsItemSelected(a.OptionsMenu.FindItem(id)));
            Czekaj();
        }

        /// <summary>Ekran zamknięcia rachunku id z wybraną formą płatności.</summary>
        async Task<RachunekActivity> EkranZamkniecia(long id, string forma)
        {
            // Tapping btnClose shows the payment form list, and the tile named forma is chosen
            // from it.
            var act = await EkranRachunku(id);
            Kliknij(act.FindViewById<Button>(Resource.Id.btnClose));
            Kliknij(Kafelek(act.FindViewById<RecyclerView>(Resource.Id.closebill_payform_list), forma));
            return act;
        }

        /// <summary>Kwota pierwszej formy płatności z klawiatury.</summary>
        static void PierwszaWplata(Activity act, int klawisz)
        {
            // Tapping the first amount field opens a keypad dialog; one digit key and OK set the
            // amount.
            Kliknij(act.FindViewById<TextView>(Resource.Id.closebill_fpl1));
            var klawiatura = Device.Dialogs.Last();
            Kliknij(klawiatura.FindViewById<Button>(klawisz));
            Kliknij(klawiatura.FindViewById<Button>(Resource.Id.btnOK));
        }

        /// <summary>Rachunek ze schabowym (zostaje) i 2 szt. coli otwarty na ekranie podziału (act, widok podzial); przed: rachunki otwarte przed podziałem.</summary>
        async Task<(long id, long zostaje, long cola, System.Collections.Generic.List<long> przed, RachunekActivity act, View podzial)> EkranPodzialu()
        {
            await Zaloguj(f);
            // Lines: one Schabowy, which stays, and 2 Cola, which the split tests move.
            long id = await Otworz((Schabowy, 1), (Cola, 2));
            var linijki = await RestApi.LinijkiRachunku(id, false);
            // Single assumes each article appears on exactly one line of this bill.
            long zostaje = linijki.Single(l => l.DSL_ARTID == Schabowy).DSL_ID, cola = linijki.Single(l => l.DSL_ARTID == Cola).DSL_ID;
            // Open bill ids before the split, used to detect the bill the split creates.
            var przed = (await RestApi.ListaRachunkow()).Select(r => r.DSR_ID).ToList();
            var act = await EkranRachunku(id);

            Menu(act, Resource.Id.action_podziel);
            // The split view is the fragment shown in fragmentRachunek after the menu action.
            return (id, zostaje, cola, przed, act, act.SupportFragmentManager.FindFragmentById(Resource.Id.fragmentRachunek).View);
        }

        /// <summary>Podział rachunku: linijka dsl z listy na ekranie podziału.</summary>
        static View Linijka(View podzial, long dsl)
            => podzial.FindViewById<RecyclerView>(Resource.Id.recyclerView).Holders.OfType<LinijkaViewHolder>().Single(h => h.DSLID == dsl).ItemView;

        [Fact]
        public async Task PolaczenieDwochRachunkowZostawiaJeden()
        {
            await Zaloguj(f);
            // Both bills are on table 1, so either can be merged into the other.
            long a = await Otworz((Schabowy, 1)), b = await Otworz((Cola, 1));
            var act = await EkranRachunku(a);

            Menu(act, Resource.Id.action_polacz);
            var lista = act.FindViewById<RecyclerView>(Resource.Id.recyclerViewPolaczRachunek);
            // The row position is taken from the server list, which assumes the merge picker lists
            // bills in the same order.
            int poz = (await RestApi.ListaRachunkow()).FindIndex(r => r.DSR_ID == b);
            Kliknij(lista.Holders[poz].ItemView);
            Kliknij(act.FindViewById<Button>(Resource.Id.polaczRachunekButton));

            var otwarte = (await RestApi.ListaRachunkow()).Select(r => r.DSR_ID).ToList();
            Assert.Contains(a, otwarte);
            Assert.DoesNotContain(b, otwarte);
            // Order matters: a's own Schabowy line comes first, then the Cola from b.
            Assert.Equal(new[] { Schabowy, Cola }, (await RestApi.LinijkiRachunku(a, false)).Select(l => l.DSL_ARTID));
            // A finished merge closes the bill screen.
            Assert.True(act.IsFinishing);
        }

        [Fact]
        public async Task PodzialPrzenosiWybranaLinijkeNaNowyRachunek()
        {
            var (id, zostaje, przenoszona, przed, act, podzial) = await EkranPodzialu();
            Kliknij(Linijka(podzial, przenoszona));
            Kliknij(Device.Dialogs.Last().FindViewById<Button>(Resource.Id.btn1));   // PrzeniesLinijkeFragment: całe 2 szt. do R1
            // Leaving the split screen is what creates the new bill on the server.
            Kliknij(podzial.FindViewById<Button>(Resource.Id.btnWyjdz));

            // Exactly one bill appears that was not open before the split.
            long nowy = (await RestApi.ListaRachunkow()).Select(r => r.DSR_ID).Except(przed).Single();
            Assert.Equal(new[] { zostaje }, (await RestApi.LinijkiRachunku(id, false)).Select(l => l.DSL_ID));
            var przeniesiona = Assert.Single(await RestApi.LinijkiRachunku(nowy, false));
            // Expects the whole line moved: Cola with quantity 2.
            Assert.Equal((Cola, 2m), (przeniesiona.DSL_ARTID, przeniesiona.DSL_Ilosc));
            Assert.True(act.IsFinishing);
        }

        [Fact]
        public async Task LinijkaZRachunku3WracaNaRachunekGlowny()
        {
            var (id, _, cola, przed, _, podzial) = await EkranPodzialu();
            Kliknij(Linijka(podzial, cola));
            Kliknij(Device.Dialogs.Last().FindViewById<Button>(Resource.Id.btn3));   // całe 2 szt. do R3
            // Switches the split view to R3, so the next tap on the Cola row moves it back.
            Kliknij(podzial.FindViewById<Button>(Resource.Id.btn3));
            Kliknij(Linijka(podzial, cola));                                         // z R3 z powrotem
            Kliknij(podzial.FindViewById<Button>(Resource.Id.btnWyjdz));

            // No bill was created, and the original still has both lines.
            Assert.Empty((await RestApi.ListaRachunkow()).Select(r => r.DSR_ID).Except(przed));
            Assert.Equal(2, (await RestApi.LinijkiRachunku(id, false)).Count);
        }

        [Fact]
        public async Task LinijkaPrzenoszonaDwaRazyTrafiaCalaNaNowyRachunek()
        {
            var (id, zostaje, cola, przed, _, podzial) = await EkranPodzialu();
            for (int i = 0; i < 2; i++)                                               // po 1 szt. do R1
            {
                Kliknij(Linijka(podzial, cola));
                // btnLess lowers the quantity in the move dialog from 2 to 1 before the line is
                // sent to R1; two rounds move 1 + 1.
                Kliknij(Device.Dialogs.Last().FindViewById<Button>(Resource.Id.btnLess));
                Kliknij(Device.Dialogs.Last().FindViewById<Button>(Resource.Id.btn1));
            }
            Kliknij(podzial.FindViewById<Button>(Resource.Id.btnWyjdz));

            // Both moves land on the same new bill, where the assertions below expect a single
            // Cola line of 2.
            long nowy = (await RestApi.ListaRachunkow()).Select(r => r.DSR_ID).Except(przed).Single();
            Assert.Equal(new[] { zostaje }, (await RestApi.LinijkiRachunku(id, false)).Select(l => l.DSL_ID));
            var przeniesiona = Assert.Single(await RestApi.LinijkiRachunku(nowy, false));
            Assert.Equal((Cola, 2m), (przeniesiona.DSL_ARTID, przeniesiona.DSL_Ilosc));
        }

        [Fact]
        public async Task ZamkniecieKartaWysylaPolecenieZamknieciaDoPosa()
        {
            await Zaloguj(f);
            long id = await Otworz((Cola, 1));
            var act = await EkranRachunku(id);

            Kliknij(act.FindViewById<Button>(Resource.Id.btnClose));
            Kliknij(Kafelek(act.FindViewById<RecyclerView>(Resource.Id.closebill_payform_list), "Karta płatnicza"));
            Kliknij(Kafelek(act.FindViewById<RecyclerView>(Resource.Id.closebill_close_types), "Paragon"));
            Kliknij(act.FindViewById<Button>(Resource.Id.closebill_close));

            // On failure the message lists every dialog's title and message.
            Assert.True(act.IsFinishing, string.Join("\n", Device.Dialogs.Select(d => d.Title + " " + d.Message)));
            // Paid bills are kept in listaZaplaconych keyed by bill id.
            Assert.True(Stale.listaZaplaconych.ContainsKey(id));
            // Exactly one POS command is queued for the bill.
            Assert.Single(await RestApi.Rozkazy(id));
        }

        [Fact]
        public async Task CzesciowaPierwszaWplataBezDrugiejFormyNieZamykaRachunku()
        {
            await Zaloguj(f);
            long id = await Otworz((Cola, 1));
            var act = await EkranZamkniecia(id, "Karta płatnicza");

            Kliknij(Kafelek(act.FindViewById<RecyclerView>(Resource.Id.closebill_close_types), "Paragon"));
            PierwszaWplata(act, Resource.Id.klaw5);                                   // 5 z 9 zł, bez drugiej formy
            Kliknij(act.FindViewById<Button>(Resource.Id.closebill_close));

            // The screen stays open and no POS command is queued.
            Assert.False(act.IsFinishing);
            Assert.Empty(await RestApi.Rozkazy(id));
        }

        [Fact]
        public async Task ZaznaczonyPierwszyWierszZmieniaPierwszaFormePlatnosci()
        {
            await Zaloguj(f);
            var act = await EkranZamkniecia(await Otworz((Cola, 1)), "Gotówka");
            // The first payment is entered before the first form is changed, so the change happens
            // on a row that already has an amount.
            PierwszaWplata(act, Resource.Id.klaw5);

            Kliknij(act.FindViewById<TextView>(Resource.Id.closebill_payform1));
            Kliknij(Kafelek(act.FindViewById<RecyclerView>(Resource.Id.closebill_payform_list), "Karta płatnicza"));

            Assert.Equal("Karta płatnicza", act.FindViewById<TextView>(Resource.Id.closebill_payform1).Text);
            // Expects form id 2 as the first form and no second form, so the card replaced cash
            // instead of being added.
            Assert.Equal((2, 0), (Stale.Rachunek.FPLID, Stale.Rachunek.DSR_FPLID2));
        }

        [Fact]
        public async Task RabatPoWyborzeTypuZamknieciaINipuZachowujeWybor()
        {
            await Zaloguj(f);
            long id = await Otworz((Cola, 1));
            var act = await EkranZamkniecia(id, "Karta płatnicza");

            Kliknij(Kafelek(act.FindViewById<RecyclerView>(Resource.Id.closebill_close_types), "Paragon"));
            Kliknij(act.FindViewById<Button>(Resource.Id.closebill_nip));
            var nip = Device.Dialogs.Last();
            // The NIP dialog's only child is an EditText; it is filled and confirmed in one UI
            // step.
            Device.Run(() =>
            {
                ((EditText)nip.Window.DecorView.Children.Single()).Text = "5260000000";
                nip.ClickButton(DialogButtonType.Positive);
            });
            Czekaj();
            Kliknij(Kafelek(act.FindViewById<RecyclerView>(Resource.Id.closebill_discount_list), "Rabat 10% na rachunek"));

            // The NIP entered before the discount is still on the cached bill.
            Assert.Equal("5260000000", Stale.Rachunek.NIP);
            Kliknij(act.FindViewById<Button>(Resource.Id.closebill_close));
            Assert.True(act.IsFinishing, string.Join("\n", Device.Dialogs.Select(d => d.Title + " " + d.Message)));
            Assert.StartsWith("1|0|5|2|", Assert.Single(await RestApi.Rozkazy(id)).POB_Dane);   // paragon, rabat 10%, karta
        }

        [Fact]
        public async Task EkranZamknieciaBezRachunkuWracaBezBledu()
        {
            await Zaloguj(f);
            var act = await EkranRachunku(await Otworz((Cola, 1)));
            // Crash count before the fragment is recreated, used as the baseline.
            int bledy = Device.Crashes.Count;

            Stale.Rachunek = null;                                                    // ekran zamknięcia odtworzony bez rachunku
            // A fresh ZamknijRachunekFragment replaces frameProgress and is added to the back
            // stack while Stale.Rachunek is null.
            Device.Run(() => act.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frameProgress, new ZamknijRachunekFragment()).AddToBackStack("zamknij").Commit());
            Czekaj();

            // No crash was recorded while the fragment started without a bill.
            Assert.Equal(bledy, Device.Crashes.Count);
        }

        /// <summary>
        /// Runs Zamknij after every test.
        /// </summary>
        public void Dispose() => Zamknij();
    }
}
