using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using Xunit;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// Bonowanie na ekranie rachunku (RachunekActivity na zaślepce Androida, wobec prawdziwego serwera):
    /// kategoria z szuflady, artykuł z jej klawiszy, zestaw ze składnikami (SublinesFragment).
    /// </summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class EkranArtykulowTests
    {
        /// <summary>
        /// Article ids of the seed data.
        /// </summary>
        const int Schabowy = 1, Rosol = 4, Zurek = 5, ZestawDnia = 14;
        readonly SerwerFixture f;

        public EkranArtykulowTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public async Task KategoriaIArtykulDodajaLinijkeNaRachunekWSerwerze()
        {
            // Each test opens its own new bill, so the line checks see only what that test booked.
            long dsr = await OtworzRachunekNaEkranie();

            KliknijPozycje<KategoriaAdapter>("Zupy");
            KliknijKlawisz("Żurek");

            var linie = await RestApi.LinijkiRachunku(dsr, false);
            // A manual check instead of an assertion on the count, so a failure shows the screen
            // dump.
            if (linie.Count(l => l.DSL_ARTID == Zurek && l.DSL_Ilosc == 1) != 1) Assert.Fail("brak linijki żurku\n" + Ekran());
        }

        [Fact]
        public async Task ZestawZWybranymiSkladnikamiTrafiaNaRachunek()
        {
            long dsr = await OtworzRachunekNaEkranie();

            KliknijPozycje<KategoriaAdapter>("Dania główne");
            KliknijKlawisz("Zestaw dnia");
            // Opens the set's soup group, picks żurek and confirms with OK.
            KliknijPozycje<GrupaModyfikacjiAdapter>("ZUPA");
            KliknijPozycje<LinijkaZestawuAdapter>("Żurek");   // zamiast domyślnego rosołu
            Wykonaj(() => Widok<Button>(Resource.Id.btnOK).PerformClick());

            var zestaw = (await RestApi.LinijkiRachunku(dsr, false)).SingleOrDefault(l => l.DSL_ARTID == ZestawDnia);
            // A line without sublines is not a set, which is reported with the screen dump.
            if (zestaw?.sublines == null) Assert.Fail("brak zestawu na rachunku\n" + Ekran());
            Assert.Contains(zestaw.sublines, s => s.DSL_ARTID == Zurek && s.DSL_Ilosc == 1);
            // The default rosół may remain as a subline, but only with quantity 0.
            Assert.DoesNotContain(zestaw.sublines, s => s.DSL_ARTID == Rosol && s.DSL_Ilosc > 0);
        }

        [Fact]
        public async Task BezUprawnieniaSprzedazyPOSKlawiszEkranuIKodEanNieBonuja()
        {
            Stale.CzyCzytnikEAN = true;    // ustawienie "czytnik EAN"
            try
            {
                long dsr = await OtworzRachunekNaEkranie();
                // The permission is taken away after the bill is open, so only the later key tap
                // and scan feel it.
                Stale.ListaUprawnien.Single(u => u.Nr == EnumUprawnienia.SprzedazPOS).Moc = EnumMocUprawnien.Nie;   // kelner bez sprzedaży POS

                KliknijKlawisz("Pierogi");                                     // klawisz ekranu POS 1
                Wykonaj(() => Widok<Button>(Resource.Id.btnEAN).PerformClick());
                Wykonaj(() => Device.Scan("5449000000996", ZXing.BarcodeFormat.EAN_13));
                // The scan is booked on the EAN thread, so the test waits a second and then lets
                // the app settle with an empty action.
                await Task.Delay(1000);                                        // kod bonuje wątek EAN
                Wykonaj(() => { });

                Assert.Empty(await RestApi.LinijkiRachunku(dsr, false));
            }
            finally
            {
                Stale.CzyCzytnikEAN = false;
            }
        }

        [Fact]
        public async Task CenaOtwartaBezCenyZKlawiaturyNieDodajeLinijki()
        {
            long dsr = await OtworzRachunekNaEkranie();

            KliknijPozycje<KategoriaAdapter>("Dania główne");
            KliknijKlawisz("Ryba dnia");
            Dialog klawiatura = Device.Dialogs.Last();
            // Ten backspaces clear the suggested price; OK with no price must not add a line.
            for (int i = 0; i < 10; i++) Wykonaj(() => klawiatura.FindViewById<Button>(Resource.Id.klawCofnij).PerformClick());   // podpowiedziana cena skasowana
            Wykonaj(() => klawiatura.FindViewById<Button>(Resource.Id.btnOK).PerformClick());

            Assert.Empty(await RestApi.LinijkiRachunku(dsr, false));
        }

        [Fact]
        public async Task OknoWymuszonegoOpisuNieZnikaOdBackIOpisInnejLinijkiJejNieDubluje()
        {
            long dsr = await OtworzRachunekNaEkranie();
            // The dialog title is looked up through the localized strings, as the app sets it.
            string tytul = Napisy.Singleton.Get("add_description");
            KliknijPozycje<KategoriaAdapter>("Zupy");
            KliknijKlawisz("Żurek");

            KliknijPozycje<KategoriaAdapter>("Dania główne");
            KliknijKlawisz("Pizza");                    // podkategoria Pizza
            KliknijKlawisz("Pizza");                    // Pizza Margherita: kategoria z wymuszonym opisem do kuchni
            // Back must leave the forced-note dialog open; the dialog is then found by its title.
            Wykonaj(Device.Back);
            Dialog opis = Device.Dialogs.LastOrDefault(d => d.Title == tytul);
            Assert.NotNull(opis);
            Wykonaj(() => opis.ClickButton(DialogButtonType.Positive));                    // Anuluj
            Wykonaj(() => Device.Dialogs.Last().ClickButton(DialogButtonType.Positive));   // brak wymaganego opisu

            View zurek = null;
            // Exactly one line is on the bill, the żurek, since the pizza was cancelled.
            Device.Run(() => zurek = Widok<RecyclerView>(Resource.Id.rvLines).Holders.OfType<LinijkaViewHolder>().Single().ItemView);
            // A long press opens the note dialog for that line only.
            Wykonaj(() => zurek.PerformLongClick());
            RecyclerView opisy = Device.Dialogs.Last(d => d.Title == tytul).Window.DecorView.Children.OfType<RecyclerView>().Single();
            Wykonaj(() => StanAplikacji.Kafelek(opisy, "Na szybko").PerformClick());

            var linie = await RestApi.LinijkiRachunku(dsr, false);
            // The note lands on the żurek and no pizza line is added.
            Assert.Equal(new[] { (Zurek, "Na szybko") }, linie.Select(l => (l.DSL_ARTID, l.DSL_InformacjeDoKuchni)));
        }

        [Fact]
        public async Task WymuszonyOpisBezOpisowKategoriiNieDublujeInnejLinijki()
        {
            long dsr = await OtworzRachunekNaEkranie();
            // Takes out the common notes and those of category 4, leaving the pizza with no notes
            // to offer.
            var opisyPizzy = Stale.Opisy.Where(o => o.KAT_ID == 0 || o.KAT_ID == 4).ToList();
            // The finally block puts them back, because Stale is shared with the other tests.
            Stale.Opisy.RemoveAll(opisyPizzy.Contains);     // pizza bez opisów do kuchni
            try
            {
                KliknijPozycje<KategoriaAdapter>("Dania główne");
                KliknijKlawisz("Schabowy");
                KliknijKlawisz("Pizza");
                // With no notes to offer, this tap only shows a message and books nothing.
                KliknijKlawisz("Pizza");                // tylko komunikat o braku opisów

                View schabowy = null;
                Device.Run(() => schabowy = Widok<RecyclerView>(Resource.Id.rvLines).Holders.OfType<LinijkaViewHolder>().Single().ItemView);
                Wykonaj(() => schabowy.PerformLongClick());
                RecyclerView opisy = Device.Dialogs.Last().Window.DecorView.Children.OfType<RecyclerView>().Single();
                Wykonaj(() => StanAplikacji.Kafelek(opisy, "Bez ziemniaków").PerformClick());

                var linie = await RestApi.LinijkiRachunku(dsr, false);
                // The note chosen for the schabowy must reach only that line.
                Assert.Equal(new[] { (Schabowy, "Bez ziemniaków") }, linie.Select(l => (l.DSL_ARTID, l.DSL_InformacjeDoKuchni)));
            }
            finally
            {
                Stale.Opisy.AddRange(opisyPizzy);
            }
        }

        [Fact]
        public async Task ZamianaSkladnikaObnizajacegoCeneNieSchodziPonizejCenyZestawu()
        {
            await OtworzRachunekNaEkranie();
            // domyślny rosół zestawu dnia obniża cenę zestawu, nie poniżej jego ceny
            var rosol = Stale.Zel.Where(z => z.ZEL_ID == 2).ToList();
            rosol.ForEach(z => z.ZEL_CzyCenaOdejmowanaOdCenyArtykuluSprzedawanego = true);
            try
            {
                KliknijPozycje<KategoriaAdapter>("Dania główne");
                KliknijKlawisz("Zestaw dnia");
                Wykonaj(() => Widok<TextView>(Resource.Id.tvPolowa1).PerformClick());
                KliknijPozycje<GrupaModyfikacjiAdapter>("ZUPA");
                KliknijPozycje<LinijkaZestawuAdapter>("Żurek");   // zamiast domyślnego rosołu

                // Swapping the lowering component still leaves the set price at 39, shown in the
                // screen title.
                Assert.Equal(PrezentacjaDecimal.PrezentujKwote(39m), Device.CurrentActivity.Title);
            }
            finally
            {
                rosol.ForEach(z => z.ZEL_CzyCenaOdejmowanaOdCenyArtykuluSprzedawanego = false);
            }
        }

        /// <summary>Kelner zalogowany, słowniki pobrane przez SlownikiService, nowy rachunek otwarty na ekranie rachunku.</summary>
        async Task<long> OtworzRachunekNaEkranie()
        {
            await StanAplikacji.Zaloguj(f);
            // The bill opening must succeed; otherwise the server's error text is shown.
            var w = await RestApi.OtworzRachunek(new Rachunek { TOR_ID = 1, STO_ID = 7, STO_Nr = "7", DSR_Opis = "Stolik 7", DSR_IloscGosci = 2 });
            Assert.True(w.CzyWykonanaPoprawnie, "otwarcie rachunku: " + w.OpisBledu);
            await StanAplikacji.EkranRachunku(w.Wynik);
            return w.Wynik;
        }

        static void Wykonaj(Action a)
        {
            Device.Run(a);
            // Waits up to 60 seconds for the app to go idle, else fails with the screen dump.
            if (!Device.WaitIdle(TimeSpan.FromSeconds(60))) Assert.Fail("aplikacja wciąż zajęta\n" + Ekran());
        }

        /// <summary>Widoki ekranu: aktywność i okna dialogowe nad nią.</summary>
        static IEnumerable<View> Widoki()
        {
            // The roots are the activity's window and each dialog's window.
            var korzenie = new List<View>();
            if (Device.CurrentActivity != null) korzenie.Add(Device.CurrentActivity.Window.DecorView);
            korzenie.AddRange(Device.Dialogs.Select(d => (View)d.Window.DecorView));
            // The stack pops the last root first, so the topmost dialog is searched before the
            // windows under it.
            var stos = new Stack<View>(korzenie);
            while (stos.Count > 0)
            {
                View v = stos.Pop();
                // An invisible view is skipped together with all of its children.
                if (v.Visibility != ViewStates.Visible) continue;
                yield return v;
                if (v is ViewGroup g)
                    foreach (View c in g.Children) stos.Push(c);
            }
        }

        /// <summary>
        /// Throws when no visible view of that type has the id.
        /// </summary>
        static T Widok<T>(int id) where T : View
            => Widoki().OfType<T>().First(v => v.Id == id);

        /// <summary>Stuknięcie pozycji listy (adapter TAdapter) o tym opisie.</summary>
        static void KliknijPozycje<TAdapter>(string opis)
        {
            KategorieViewHolder h = null;
            // The search runs on the device thread and needs an exact match of the row text.
            Device.Run(() => h = Widoki().OfType<RecyclerView>().Where(r => r.GetAdapter() is TAdapter)
                .SelectMany(r => r.Holders).OfType<KategorieViewHolder>().FirstOrDefault(x => x.opis.Text == opis));
            if (h == null) Assert.Fail($"brak pozycji \"{opis}\" na liście {typeof(TAdapter).Name}\n" + Ekran());
            Wykonaj(() => h.ItemView.PerformClick());
        }

        /// <summary>Stuknięcie klawisza ekranu bonowania, którego napis zaczyna się od nazwy.</summary>
        static void KliknijKlawisz(string nazwa)
        {
            Button b = null;
            // A prefix match, so a key is found by its name whatever text follows it; the first
            // match in the walk order is used.
            Device.Run(() => b = Widoki().OfType<Button>().FirstOrDefault(x => x.Text != null && x.Text.StartsWith(nazwa)));
            if (b == null) Assert.Fail($"brak klawisza \"{nazwa}\"\n" + Ekran());
            Wykonaj(() => b.PerformClick());
        }

        /// <summary>
        /// Builds the failure dump: the current activity, every visible non-empty text with its
        /// view id, each dialog's message and any app crashes.
        /// </summary>
        static string Ekran()
        {
            var o = new StringBuilder();
            Device.Run(() =>
            {
                o.AppendLine("== " + Device.CurrentActivity?.GetType().Name);
                foreach (View v in Widoki())
                    if (v is TextView t && !string.IsNullOrEmpty(t.Text))
                        o.AppendLine($"{v.IdName ?? "-"} {v.GetType().Name} \"{t.Text}\"");
                foreach (Dialog d in Device.Dialogs) o.AppendLine("-- dialog " + d.Message);
                foreach (Exception e in Device.Crashes) o.AppendLine("!! " + e.Message);
            });
            return o.ToString();
        }
    }
}
