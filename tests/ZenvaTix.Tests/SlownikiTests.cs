/*
 * Checks the station and dictionary endpoints against the seeded database. Pobierz sends a GET
 * through the fixture with an optional terminal serial and operator id. It fails on any non-2xx
 * status, with the path, status, body and server output in the message, and then deserializes the
 * body with Newtonsoft. UzytkownikTests imports Pobierz and the terminal constants statically.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TelraLia;
using Xunit;

namespace ZenvaTix.Tests
{
    /// <summary>Stanowisko po numerze seryjnym terminala i słowniki, które aplikacja pobiera z serwera.</summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class SlownikiTests
    {
        internal const string Terminal = "TERM-0001";          // STA_ID 1, punkt sprzedaży 1 (Bar)
        internal const string TerminalOgrodka = "TERM-0003";   // STA_ID 4, STA_Nr 3, punkt sprzedaży 2 (Ogródek)
        readonly SerwerFixture f;

        public SlownikiTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>GET z nagłówkami aplikacji; odpowiedź musi być 2xx, treść JSON czytana jak w aplikacji (Newtonsoft).</summary>
        internal static async Task<T> Pobierz<T>(SerwerFixture f, string sciezka, string terminal, int? oprId = null)
        {
            // The using block disposes the response once the body has been read.
            using (var odp = await f.Wyslij(HttpMethod.Get, sciezka, terminal, oprId))
            {
                string tekst = await odp.Content.ReadAsStringAsync();
                Assert.True(odp.IsSuccessStatusCode, $"{sciezka}: {(int)odp.StatusCode} {tekst}\n{f.Wyjscie}");
                // For T = string, the JSON string is unwrapped, so callers compare "1" without
                // quotes.
                return JsonConvert.DeserializeObject<T>(tekst);
            }
        }

        [Fact]
        public async Task NumerStanowiskaWedlugNumeruSeryjnego()
        {
            // The endpoint returns the station number, not its id: TERM-0003 has STA_ID 4 but
            // STA_Nr 3, so it answers "3".
            Assert.Equal("1", await Pobierz<string>(f, "api/stanr", Terminal));
            Assert.Equal("2", await Pobierz<string>(f, "api/stanr", "TERM-0002"));
            Assert.Equal("3", await Pobierz<string>(f, "api/stanr", TerminalOgrodka));
        }

        [Fact]
        public async Task SlownikiOdpowiadajaDanymiBazy()
        {
            // No terminal header is sent because these lists are not tied to a station.
            // Assert.Equal on sequences also checks the order.
            Assert.Equal(new[] { "NORM", "DUZA", "MALA" }, (await Pobierz<CTL[]>(f, "api/art/ctl", null)).Select(c => c.CTL_Skrot));
            Assert.Equal(new[] { "pl-PL", "en-GB" }, (await Pobierz<Jezyk[]>(f, "api/user/jezyki", null)).Select(j => j.JEZ_KODISO));

            var kategorie = await Pobierz<Kategoria[]>(f, "api/slowniki/katall", Terminal);
            // The ids are sorted first, so only the set must be exactly 1 through 6, not the
            // response order.
            Assert.Equal(Enumerable.Range(1, 6), kategorie.Select(k => k.KAT_ID).OrderBy(i => i));
            var pizza = kategorie.Single(k => k.KAT_Nazwa == "Pizza");
            // Pizza is a child of category 1 and requires a note to the kitchen.
            Assert.True(pizza.KAT_KATIDNadrzednej == 1 && pizza.KAT_CzyWymuszacOpisDoKuchni);
        }

        [Fact]
        public async Task TerminalSpozaListyStanowiskNieDostajeSlownika()
        {
            // Wyslij is used directly because Pobierz would fail the test on the 400 status.
            using (var odp = await f.Wyslij(HttpMethod.Get, "api/slowniki/katall", "NIEMA-9999"))
            {
                Assert.Equal(HttpStatusCode.BadRequest, odp.StatusCode);
                Assert.Contains("Brak numeru terminala na liście stanowisk", await odp.Content.ReadAsStringAsync());
            }
        }

        [Fact]
        public async Task FormyPlatnosciICennikWedlugPunktuSprzedazy()
        {
            // Bar: bez przypisanych form płatności (wszystkie dostępne); jego cennik od daty (styczeń) minął, więc cennik punktu.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, (await Pobierz<FormaPlatnosci[]>(f, "api/slowniki/formyp", Terminal)).Select(p => p.FPL_ID));
            Assert.Equal(1, await Pobierz<int>(f, "api/slowniki/stacen", Terminal));

            // Ogródek: tylko gotówka i karta; cennik 2 obowiązuje od daty bez końca.
            Assert.Equal(new[] { 1, 2 }, (await Pobierz<FormaPlatnosci[]>(f, "api/slowniki/formyp", TerminalOgrodka)).Select(p => p.FPL_ID));
            // The Ogródek terminal maps to price list 2, unlike the Bar terminal's 1.
            Assert.Equal(2, await Pobierz<int>(f, "api/slowniki/stacen", TerminalOgrodka));
        }
    }
}
