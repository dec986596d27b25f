/*
 * Drives a bill's life through the server's HTTP endpoints as a terminal would: opening table
 * bills, adding lines and set components, splitting, merging, cancelling with and without
 * permission, closing, and rejecting bad requests. Helpers wrap the fixture's WyslijJson with a
 * fixed terminal serial and a default waiter operator. Each test opens fresh bills and finds them
 * by id, so bills left by other tests in the shared database do not affect the checks. Line prices
 * are sent as zero so the server applies its price list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace ZenvaTix.Tests
{
    /// <summary>Życie rachunku przez punkty końcowe serwera: otwarcie, linijki, podział, łączenie, storno, zamknięcie.</summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class RachunekTests
    {
        const string Terminal = "TERM-0001";
        const int Kelner = 2, Kierownik = 1;
        const int Schabowy = 1, Cola = 6, ZestawDnia = 14, Pierogi = 2, Zurek = 5;
        readonly SerwerFixture f;

        public RachunekTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// opr defaults to the waiter; the storno test passes the manager id to act with more
        /// rights.
        /// </summary>
        Task<JsonElement> Wyslij(HttpMethod metoda, string sciezka, object tresc = null, int opr = Kelner) => f.WyslijJson(metoda, sciezka, tresc, Terminal, opr);

        async Task<long> Otworz(int stolik)
        {
            // TOR_ID 1 opens a table bill; the reply body is the new bill id.
            long id = (await Wyslij(HttpMethod.Post, "api/rachunek", new { TOR_ID = 1, STO_ID = stolik, STO_Nr = stolik.ToString(), DSR_Opis = "Stolik " + stolik, DSR_IloscGosci = 2 })).GetInt64();
            Assert.True(id > 0, "otwarcie rachunku zwróciło " + id);
            return id;
        }

        /// <summary>
        /// Returns the raw reply, unlike DodajId, so tests can inspect a refused add; set
        /// components travel under the property name sublines.
        /// </summary>
        async Task<JsonElement> Dodaj(long dsr, int art, decimal ilosc, object sublines = null, int opr = Kelner) =>
            await Wyslij(HttpMethod.Post, "api/linijka", new { DSL_DSRID = dsr, DSL_ARTID = art, DSL_Ilosc = ilosc, DSL_Zawartosc = 1, DSL_CenaSprzedazyBrutto = 0, CTL_Skrot = "", sublines }, opr);

        async Task<long> DodajId(long dsr, int art, decimal ilosc, object sublines = null)
        {
            var w = await Dodaj(dsr, art, ilosc, sublines);
            Assert.True(w.GetProperty("Wynik").GetBoolean(), "dodanie linijki: " + w);
            // Wartosc holds the id of the new line.
            return w.GetProperty("Wartosc").GetInt64();
        }

        async Task<List<JsonElement>> Linijki(long dsr) => (await Wyslij(HttpMethod.Get, "api/linijka/" + dsr)).EnumerateArray().ToList();

        /// <summary>
        /// Ids of the bills the server lists as open; closed, merged and split-off bills are
        /// detected by their presence or absence here.
        /// </summary>
        async Task<List<long>> OtwarteRachunki() => (await Wyslij(HttpMethod.Get, "api/rachunek")).EnumerateArray().Select(r => r.GetProperty("DSR_ID").GetInt64()).ToList();

        [Fact]
        public async Task RachunekNaStolikuJestNaLiscieINaPlanieSali()
        {
            long id = await Otworz(3);
            // The bill must appear in the open list with its table and opening waiter, and in the
            // floor-plan list under DSR_STOID.
            var rach = (await Wyslij(HttpMethod.Get, "api/rachunek")).EnumerateArray().Single(r => r.GetProperty("DSR_ID").GetInt64() == id);
            Assert.Equal(3, rach.GetProperty("STO_ID").GetInt32());
            Assert.Equal(Kelner, rach.GetProperty("DSR_OPRID").GetInt32());
            var stolik = (await Wyslij(HttpMethod.Get, "api/rachunek/stoliki")).EnumerateArray().Single(s => s.GetProperty("DSR_ID").GetInt64() == id);
            Assert.Equal(3, stolik.GetProperty("DSR_STOID").GetInt32());
        }

        [Fact]
        public async Task LinijkiMajaCenyZCennikaAZestawSkladniki()
        {
            long id = await Otworz(4);
            await DodajId(id, Schabowy, 2);
            // Operacja 2 = ADD: Pierogi w cenie zestawu, Żurek z dopłatą 2 zł (ZEL_CzyCenaDodawana...)
            await DodajId(id, ZestawDnia, 1, new[] { new { DSL_ARTID = Pierogi, DSL_Cena = 24m, DSL_Zawartosc = 1m, Operacja = 2 }, new { DSL_ARTID = Zurek, DSL_Cena = 2m, DSL_Zawartosc = 1m, Operacja = 2 } });

            var linie = await Linijki(id);
            Assert.Equal(2, linie.Count);
            Assert.Equal(32m, linie[0].GetProperty("DSL_CenaSprzedazyBrutto").GetDecimal());
            var skladniki = linie[1].GetProperty("sublines").EnumerateArray().Select(s => s.GetProperty("DSL_ARTID").GetInt32()).ToList();
            Assert.Equal(new[] { Pierogi, Zurek }, skladniki);
            decimal wartosc = (await Wyslij(HttpMethod.Put, "api/rachunek/przeliczipodajwartosc", new { DSRID = id })).GetDecimal();
            // Bill value traced: 2 × 32 for Schabowy, 39 for the set with Pierogi included, plus
            // the 2 zł Żurek surcharge, 64 + 39 + 2 = 105; the open list must show the same
            // amount.
            Assert.Equal(2 * 32m + 39m + 2m, wartosc);
            var naLiscie = (await Wyslij(HttpMethod.Get, "api/rachunek")).EnumerateArray().Single(r => r.GetProperty("DSR_ID").GetInt64() == id);
            Assert.Equal(wartosc, naLiscie.GetProperty("DSR_KwotaRachunku").GetDecimal());
        }

        [Fact]
        public async Task PodzialPrzenosiTylkoWybranaPozycje()
        {
            long id = await Otworz(5);
            long zostaje = await DodajId(id, Schabowy, 1);
            long przenoszona = await DodajId(id, Cola, 2);
            // The open list is captured first so the new bill can be found as the only id that
            // appears after the split.
            var przed = await OtwarteRachunki();

            // Dane starts with the id of the Cola line; only that line may leave the original
            // bill.
            Assert.True((await Wyslij(HttpMethod.Put, "api/rachunek/podziel", new { DSR_ID = id, Ile = 2, Dane = $"{przenoszona}|0|2|" })).GetBoolean());

            long nowy = (await OtwarteRachunki()).Except(przed).Single();
            Assert.Equal(new[] { zostaje }, (await Linijki(id)).Select(l => l.GetProperty("DSL_ID").GetInt64()));
            Assert.Equal(new[] { przenoszona }, (await Linijki(nowy)).Select(l => l.GetProperty("DSL_ID").GetInt64()));
        }

        [Fact]
        public async Task PolaczenieZostawiaJedenRachunek()
        {
            long a = await Otworz(1), b = await Otworz(2);
            await DodajId(a, Schabowy, 1);
            await DodajId(b, Cola, 1);

            // Dane lists bills to merge into DSR_ID, each followed by '|'; b must drop off the
            // open list and its line move to a.
            var w = await Wyslij(HttpMethod.Put, "api/rachunek/polacz", new { DSR_ID = a, Dane = b + "|" });
            Assert.True(w.GetProperty("Wynik").GetBoolean(), w.ToString());

            var otwarte = await OtwarteRachunki();
            Assert.Contains(a, otwarte);
            Assert.DoesNotContain(b, otwarte);
            Assert.Equal(2, (await Linijki(a)).Count);
        }

        [Fact]
        public async Task StornoZamowionejPozycjiWymagaUprawnienia10022()
        {
            long id = await Otworz(6);
            long dsl = await DodajId(id, Schabowy, 1);
            Assert.True((await Wyslij(HttpMethod.Put, "api/rachunek", new { DSR_ID = id, DSR_OPRID = Kelner })).GetBoolean());   // wyjście: pozycja zamówiona

            // Once ordered, the line cannot be removed by a waiter, nor can the whole bill be
            // cancelled; the manager's removal then succeeds.
            var kelner = await Wyslij(HttpMethod.Delete, $"api/linijka/{dsl}?PowodStorna=pomylka", null, Kelner);
            Assert.False(kelner.GetProperty("Wynik").GetBoolean());
            Assert.Single(await Linijki(id));
            Assert.False((await Wyslij(HttpMethod.Delete, $"api/rachunek/{id}?Powod=pomylka", null, Kelner)).GetBoolean());

            var kierownik = await Wyslij(HttpMethod.Delete, $"api/linijka/{dsl}?PowodStorna=pomylka", null, Kierownik);
            Assert.True(kierownik.GetProperty("Wynik").GetBoolean(), kierownik.ToString());
            Assert.Empty(await Linijki(id));
        }

        [Fact]
        public async Task ZamknietegoRachunkuNieMoznaZmienic()
        {
            long id = await Otworz(1);
            long dsl = await DodajId(id, Cola, 1);
            // An empty string means the close succeeded; afterwards the bill is flagged closed and
            // drops off the open list.
            Assert.Equal("", (await Wyslij(HttpMethod.Put, "api/rachunek/zamknijpoaut", new { DSRID = id, OpisAut = "karta", FPLID = 2, TZRID = 1 })).GetString());
            Assert.True((await Wyslij(HttpMethod.Get, "api/rachunek/zamkniety/" + id)).GetBoolean());
            Assert.DoesNotContain(id, await OtwarteRachunki());

            // Adding to a closed bill must fail with a message containing "zamknięty", and
            // changing an existing line's quantity must fail too.
            var dodanie = await Dodaj(id, Schabowy, 1);
            Assert.False(dodanie.GetProperty("Wynik").GetBoolean());
            Assert.Contains("zamknięty", dodanie.GetProperty("OpisBledu").GetString());
            var zmiana = await Wyslij(HttpMethod.Put, "api/linijka", new { DSL_ID = dsl, DSL_Ilosc = 3 });
            Assert.False(zmiana.GetProperty("Wynik").GetBoolean());
        }

        [Fact]
        public async Task WstepnyBezOperatoraLubBezRachunkuJestOdrzucany()
        {
            // f.Wyslij is used because WyslijJson asserts success; the first request has no UserID
            // header, the second names no bill, and both must get 400.
            using (var odp = await f.Wyslij(HttpMethod.Put, "api/rachunek/wstepny?DSR_ID=0", Terminal))
                Assert.Equal(System.Net.HttpStatusCode.BadRequest, odp.StatusCode);
            using (var odp = await f.Wyslij(HttpMethod.Put, "api/rachunek/wstepny?DSR_ID=0", Terminal, Kelner))
                Assert.Equal(System.Net.HttpStatusCode.BadRequest, odp.StatusCode);
        }
    }
}
