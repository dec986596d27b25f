using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace ZenvaTix.Tests
{
    [Collection(SerwerFixture.Kolekcja)]
    public class SerwerStartTests
    {
        readonly SerwerFixture f;

        public SerwerStartTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public async Task WersjaOdpowiadaNumeremWersji()
        {
            Assert.Equal("\"48.350\"", await f.PobierzTekst("api/wersja"));
        }

        [Fact]
        public async Task StanrBezTerminalaNieZnajdujeStanowiska()
        {
            // Bez nagłówka Authorization StaInfo nie pyta bazy i zostawia STANR = 0;
            // z numerem seryjnym spoza STA_Stanowiska odpowiada "-1".
            Assert.Equal("\"0\"", await f.PobierzTekst("api/stanr"));
            Assert.Equal("\"-1\"", await f.PobierzTekst("api/stanr", "BRAK-TERMINALA"));
        }
    }
}
