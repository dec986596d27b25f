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
    }
}
