/*
 * Tests operator endpoints using the shared Pobierz helper and terminal constants. A login reports
 * its outcome in OPR_ID: the operator's id on success, 0 when no operator matches, and -1 for a
 * terminal outside the station list. The shift test expects the Ogródek terminal to have no open
 * shift at the start, and it leaves one open in the shared database.
 */
using System.Linq;
using System.Threading.Tasks;
using TelraLia;
using Xunit;
using static ZenvaTix.Tests.SlownikiTests;

namespace ZenvaTix.Tests
{
    /// <summary>Operator na stanowisku: logowanie, uprawnienia, zmiana, artykuły stanowiska.</summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class UzytkownikTests
    {
        /// <summary>
        /// Operator 2 is Jan, who logs in with PIN 2222.
        /// </summary>
        const int Kelner = 2;
        readonly SerwerFixture f;

        public UzytkownikTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public async Task LogowaniePinemLubKartaZwracaOperatora()
        {
            var jan = await Pobierz<Operator>(f, "api/user/login/2222", Terminal);
            Assert.Equal((2, "Jan", "PL"), (jan.OPR_ID, jan.OPR_Imie, jan.JEZ_Skrot));
            // A card number logs in operator 1, the same operator whose permissions are read as
            // the manager's below.
            Assert.Equal(1, (await Pobierz<Operator>(f, "api/user/login/CARD-0001", Terminal)).OPR_ID);

            Assert.Equal(0, (await Pobierz<Operator>(f, "api/user/login/9876", Terminal)).OPR_ID);       // nikt nie ma tego PIN-u
            Assert.Equal(-1, (await Pobierz<Operator>(f, "api/user/login/2222", "NIEMA-9999")).OPR_ID);  // terminal spoza listy stanowisk
        }

        [Fact]
        public async Task UprawnieniaOperatoraZIchMoca()
        {
            var kelner = await Pobierz<Uprawnienia[]>(f, "api/user/uprawnienia/" + Kelner, null);
            // Permission numbers are compared as ints. The waiter holds 10011 outright, but 10022
            // needs authorization by someone else.
            Assert.Equal(EnumMocUprawnien.Posiada, kelner.Single(u => (int)u.Nr == 10011).Moc);
            Assert.Equal(EnumMocUprawnien.WymagaAutoryzacji, kelner.Single(u => (int)u.Nr == 10022).Moc);

            var kierownik = await Pobierz<Uprawnienia[]>(f, "api/user/uprawnienia/1", null);
            Assert.Contains(kierownik, u => (int)u.Nr == 10011);
            // Each manager permission must rank at least Posiada in the enum, so no entry may need
            // authorization.
            Assert.All(kierownik, u => Assert.True(u.Moc >= EnumMocUprawnien.Posiada, u.Nr + ": " + u.Moc));
            Assert.Equal(EnumMocUprawnien.MozeAutoryzowac, kierownik.Single(u => (int)u.Nr == 10022).Moc);
        }

        [Fact]
        public async Task OtwartaZmianaMaIdIDrugiejNieMoznaOtworzyc()
        {
            Assert.Equal(1L, await Pobierz<long>(f, "api/user/zmiana", Terminal));          // zmiana baru z danych startowych
            Assert.Equal(-1L, await Pobierz<long>(f, "api/user/zmiana", TerminalOgrodka));   // brak zmiany: liczba ujemna, jak ją czyta logowanie

            // The waiter's id is sent as the operator. The first open on a terminal without a
            // shift returns true.
            Assert.True(await Pobierz<bool>(f, "api/rachunek/otworzzmiane", TerminalOgrodka, Kelner));
            long zmiana = await Pobierz<long>(f, "api/user/zmiana", TerminalOgrodka);
            // The new id must be above 1, because shift 1 is the Bar's from the seed data.
            Assert.True(zmiana > 1, "id zmiany " + zmiana);

            // A second open is refused, and the terminal keeps the same shift id.
            Assert.False(await Pobierz<bool>(f, "api/rachunek/otworzzmiane", TerminalOgrodka, Kelner));
            Assert.Equal(zmiana, await Pobierz<long>(f, "api/user/zmiana", TerminalOgrodka));
        }

        [Fact]
        public async Task ArtykulyStanowiskaWCenachJegoCennika()
        {
            var bar = await Pobierz<Artykul[]>(f, "api/art", Terminal);    // odpowiedź spakowana GZip
            Assert.Equal(9m, bar.Single(a => a.ART_Skrot == "COLA").CenaSprzedazy);
            Assert.True(bar.Single(a => a.ART_Skrot == "PIWO").CzySprzedazZastrzezona);
            Assert.False(bar.Single(a => a.ART_Skrot == "COLA").CzySprzedazZastrzezona);

            var ogrodek = await Pobierz<Artykul[]>(f, "api/art", TerminalOgrodka);
            // The same article costs 9 at the Bar and 6 at Ogródek, because each station uses its
            // own price list.
            Assert.Equal(6m, ogrodek.Single(a => a.ART_Skrot == "COLA").CenaSprzedazy);
        }
    }
}
