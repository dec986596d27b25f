using System;
using System.IO;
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

        [Fact]
        public void UstawieniaZDwukropkiemWracajaPoZapisie()
        {
            string katalog = Path.Combine(Path.GetTempPath(), "zenvatix-ust-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(katalog);
            try
            {
                File.WriteAllBytes(Path.Combine(katalog, "configS4Hds.dat"), new byte[0]);
                string drariDex = Path.Combine(Path.GetDirectoryName(SerwerFixture.SciezkaSerwera), "DrariDex.dll");
                string wyjscie = SerwerFixture.Skrypt(katalog,
                    $"LoadAssembly(\"{drariDex}\");\n" +
                    "var k = new DrariDex.KonfZALTAREN(); k.Serwer = \"tcp:127.0.0.1,14330\"; k.User = \"sa\"; k.Haslo = \"zal:taren\"; k.Baza = \"ZALTAREN\";\n" +
                    "k.AdresIp = \"127.0.0.1\"; k.Port = 5000; k.ZapiszKonfiguracje();\n" +
                    "var o = new DrariDex.KonfZALTAREN(); o.mOdczytajKonfiguracje();\n" +
                    "Console.WriteLine(\"odczytano=\" + o.Serwer + \"|\" + o.Haslo + \"|\" + o.Port);\n");
                Assert.Contains("odczytano=tcp:127.0.0.1,14330|zal:taren|5000", wyjscie);
            }
            finally
            {
                Directory.Delete(katalog, true);
            }
        }
    }
}
