/*
 * Exercises settling a bill outside the till against the shared server: charging a hotel room
 * within a guest's limit, paying once with a ticket code, reading loyalty points, paying from a
 * SoftCom wristband, and checking the NFC card number byte order in process. Each test opens its
 * own takeaway bill through Rachunek, which posts the bill and one line through Wyslij. It then
 * checks both the endpoint's reply and whether api/rachunek/zamkniety reports the bill closed.
 * SoftCom tests start a separate dotnet process per test, take the terminal's SOFTCOM
 * authorization row from api/rachunek/sau, point the server at that process through the SERWER=
 * parameter, and kill it on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace ZenvaTix.Tests
{
    /// <summary>Rozliczenia rachunku poza kasą: obciążenie pokoju hotelowego, bilet, punkty klienta, opaska SOFTCOM.</summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class HotelTests
    {
        const string Terminal = "TERM-0001";
        const int Kelner = 2, Schabowy = 1, Pierogi = 2;
        const int KlientZKarta = 1;                         // KON 1: 120 punktów, Schabowy daje 3 punkty
        const int Rezerwacja = 1, Meldunek = 1, GoscZLimitem = 1;   // RZL 1: limit 150 zł z blokadą
        const byte FormaHotel = 3, FormaOpaska = 4, FormaGotowka = 1;
        const int ZamkniecieNaPokoj = 3, Paragon = 1;
        readonly SerwerFixture f;

        public HotelTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Every call goes out as terminal TERM-0001 operated by waiter 2; WyslijJson fails the
        /// test on any non-success status, so callers only inspect the JSON body.
        /// </summary>
        Task<JsonElement> Wyslij(HttpMethod metoda, string sciezka, object tresc = null) => f.WyslijJson(metoda, sciezka, tresc, Terminal, Kelner);

        /// <summary>Rachunek na wynos (TOR 2) z jedną pozycją w cenie z cennika.</summary>
        async Task<long> Rachunek(int art, decimal ilosc, int konId = 0)
        {
            // TOR_ID 2 with STO_ID 0 opens a bill tied to no table; the reply body is the new bill
            // id, and a non-positive value means the server refused.
            long id = (await Wyslij(HttpMethod.Post, "api/rachunek", new { TOR_ID = 2, STO_ID = 0, STO_Nr = "", DSR_Opis = "Hotel", DSR_IloscGosci = 1, DSR_KONID = konId })).GetInt64();
            Assert.True(id > 0, "otwarcie rachunku zwróciło " + id);
            // A zero gross price lets the server apply the list price; Schabowy comes back at 32
            // zł, which the limit and credit arithmetic below rely on.
            var w = await Wyslij(HttpMethod.Post, "api/linijka", new { DSL_DSRID = id, DSL_ARTID = art, DSL_Ilosc = ilosc, DSL_Zawartosc = 1, DSL_CenaSprzedazyBrutto = 0, CTL_Skrot = "" });
            Assert.True(w.GetProperty("Wynik").GetBoolean(), "dodanie linijki: " + w);
            return id;
        }

        async Task<bool> Zamkniety(long id) => (await Wyslij(HttpMethod.Get, "api/rachunek/zamkniety/" + id)).GetBoolean();

        [Fact]
        public async Task RachunekNaPokojZamykaSieAPonadLimitGosciaNie()
        {
            // One Schabowy at 32 zł stays under the guest's 150 zł limit, so the check passes and
            // the room charge must close the bill.
            long id = await Rachunek(Schabowy, 1);
            var hotel = new { DSRID = id, RZNID = Rezerwacja, RZLID = GoscZLimitem, KONID = 0, RZMID = Meldunek, FPLID = FormaHotel, Pokoj = "101", TZRID = ZamkniecieNaPokoj };
            Assert.True((await Wyslij(HttpMethod.Put, "api/rachunek/sprawdzhotel", new { RZLID = GoscZLimitem, DSRID = id })).GetBoolean());
            Assert.True((await Wyslij(HttpMethod.Put, "api/rachunek/dopiszhotel", hotel)).GetBoolean());
            Assert.True(await Zamkniety(id));

            // Five Schabowy make 5 × 32 = 160 zł, over the 150 zł limit, so both the check and the
            // charge must fail and the bill stays open.
            long zaDuzy = await Rachunek(Schabowy, 5);
            Assert.False((await Wyslij(HttpMethod.Put, "api/rachunek/sprawdzhotel", new { RZLID = GoscZLimitem, DSRID = zaDuzy })).GetBoolean());
            // The hotel data is rebuilt with only DSRID changed, so the amount is the only
            // difference from the accepted charge above.
            Assert.False((await Wyslij(HttpMethod.Put, "api/rachunek/dopiszhotel", new { hotel.RZNID, hotel.RZLID, hotel.KONID, hotel.RZMID, hotel.FPLID, hotel.Pokoj, hotel.TZRID, DSRID = zaDuzy })).GetBoolean());
            Assert.False(await Zamkniety(zaDuzy));
        }

        [Fact]
        public async Task BiletRozliczaRachunekTylkoRaz()
        {
            long id = await Rachunek(Pierogi, 1);
            // An empty string is the success reply; any other text is an error message.
            Assert.Equal("", (await Wyslij(HttpMethod.Put, "api/rachunek/bilet", new { Bilet = "BIL-0001", DSRID = id, FPLID = FormaGotowka, TZRID = Paragon })).GetString());
            Assert.True(await Zamkniety(id));

            // Reusing the same ticket code on a second bill must be refused with a message
            // starting "Bilet rozliczony", leaving that bill open.
            long drugi = await Rachunek(Pierogi, 1);
            Assert.StartsWith("Bilet rozliczony", (await Wyslij(HttpMethod.Put, "api/rachunek/bilet", new { Bilet = "BIL-0001", DSRID = drugi, FPLID = FormaGotowka, TZRID = Paragon })).GetString());
            Assert.False(await Zamkniety(drugi));
        }

        [Fact]
        public async Task BiletRozliczonyWPoprzednimRokuNieObciazaRachunku()
        {
            // Writes a ticket row straight into BIL_Bilety through a Mono csharp script on the SQL
            // port, bypassing the server; the script prints the affected row count, which must be
            // exactly 1.
            string wyjscie = SerwerFixture.Skrypt(f.KatalogRoboczy, "LoadAssembly(\"System.Data\");\n" +
                $"using (var c = new System.Data.SqlClient.SqlConnection(\"Server=127.0.0.1,{f.PortSql};User Id=sa;Password=zaltaren;Database=ZALTAREN\")) {{\n" +
                "c.Open(); Console.WriteLine(\"wstawiono=\" + new System.Data.SqlClient.SqlCommand(\"INSERT INTO BIL_Bilety VALUES (3, 'BIL-2024', 50.00, '2030-12-31 00:00:00.000', '2024-06-30 12:00:00.000', NULL, NULL)\", c).ExecuteNonQuery()); }\n");
            Assert.Contains("wstawiono=1", wyjscie);

            // The server must treat the inserted ticket as already settled, refuse it and leave
            // the bill open.
            long id = await Rachunek(Pierogi, 1);
            Assert.StartsWith("Bilet rozliczony", (await Wyslij(HttpMethod.Put, "api/rachunek/bilet", new { Bilet = "BIL-2024", DSRID = id, FPLID = FormaGotowka, TZRID = Paragon })).GetString());
            Assert.False(await Zamkniety(id));
        }

        [Fact]
        public async Task PunktyToStanKlientaIPunktyRachunku()
        {
            // Two Schabowy on card customer 1's bill add 2 × 3 = 6 points to the 120 held, so
            // ilepunktow must report 126.
            long id = await Rachunek(Schabowy, 2, KlientZKarta);
            Assert.Equal(120m + 2 * 3m, (await Wyslij(HttpMethod.Get, "api/rachunek/ilepunktow?DSRID=" + id)).GetDecimal());
        }

        [Fact]
        public async Task OpaskaSoftcomPlaciIZamykaRachunek()
        {
            // The band starts with 100 credit; the using block kills the process even when an
            // assertion fails.
            using (var softcom = await SoftCom.Uruchom(await SposobSoftcom(), "OPASKA-1=100"))
            {
                long id = await Rachunek(Schabowy, 1);
                Assert.True((await Wyslij(HttpMethod.Get, softcom.Zapytanie(id, "OPASKA-1", ""))).GetBoolean(), softcom.Wyjscie);
                Assert.True(await Zamkniety(id));
                // Paying the 32 zł Schabowy must lower the band's credit from 100 to 68, read back
                // from the SoftCom process itself.
                Assert.Equal(100m - 32m, await softcom.Kredyt("OPASKA-1"));
            }
        }

        [Fact]
        public async Task SoftcomOdrzucaZlyKlucz()
        {
            using (var softcom = await SoftCom.Uruchom(await SposobSoftcom(), "OPASKA-2=100"))
            {
                long id = await Rachunek(Schabowy, 1);
                // A KEY parameter that does not match the process key must make payment fail,
                // leaving the bill open and the credit at 100.
                Assert.False((await Wyslij(HttpMethod.Get, softcom.Zapytanie(id, "OPASKA-2", "|KEY=zly-klucz"))).GetBoolean());
                Assert.False(await Zamkniety(id));
                Assert.Equal(100m, await softcom.Kredyt("OPASKA-2"));
            }
        }

        [Fact]
        public async Task OpaskaSoftcomZKluczemZeZnakiemRownosci()
        {
            // The key ends with '=' and is also sent as KEY inside the SERWER=... parameter, so
            // payment succeeds only if parameter parsing keeps the '=' characters in the value.
            using (var softcom = await SoftCom.Uruchom(await SposobSoftcom(), "OPASKA-3=100", "a2x1Y3o="))
            {
                long id = await Rachunek(Schabowy, 1);
                Assert.True((await Wyslij(HttpMethod.Get, softcom.Zapytanie(id, "OPASKA-3", "|KEY=a2x1Y3o="))).GetBoolean(), softcom.Wyjscie);
                Assert.True(await Zamkniety(id));
            }
        }

        [Fact]
        public void NumerKartyNfcZCzterechBajtowWTrybachLiczbowych()
        {
            var karta = new Karta();
            // The reader holds the callback only through a WeakReference; the local karta keeps it
            // alive for the whole test.
            var czytnik = new CzytnikKartNFC(new WeakReference<CzytnikKartNFC.AccountCallback>(karta));
            // SposobOdczytuTaguNFC is static and shared, so the previous mode is saved here and
            // restored in finally.
            int sposob = Stale.SposobOdczytuTaguNFC;
            try
            {
                Stale.SposobOdczytuTaguNFC = (int)Stale.eSposobyOdczytuTaguNFC.int_0_1_2_3_4_5_6_7;
                czytnik.OnTagDiscovered(new Android.Nfc.Tag(new byte[] { 0xA1, 0xB2, 0xC3, 0xD4 }));
                // In this mode the first byte is least significant: A1 B2 C3 D4 gives 0xD4C3B2A1 =
                // 3569595041, above int.MaxValue, so the number must come out unsigned.
                Assert.Equal(0xD4C3B2A1L.ToString(), karta.Numer);
                Stale.SposobOdczytuTaguNFC = (int)Stale.eSposobyOdczytuTaguNFC.int_7_6_5_4_3_2_1_0;
                czytnik.OnTagDiscovered(new Android.Nfc.Tag(new byte[] { 0xA1, 0xB2, 0xC3, 0xD4 }));
                // The reversed mode makes the first byte most significant: 0xA1B2C3D4 =
                // 2712847316.
                Assert.Equal(0xA1B2C3D4L.ToString(), karta.Numer);
            }
            finally { Stale.SposobOdczytuTaguNFC = sposob; }
        }

        sealed class Karta : CzytnikKartNFC.AccountCallback
        {
            public string Numer;
            public void OnAccountReceived(string account) => Numer = account;
        }

        /// <summary>Sposób autoryzacji SOFTCOM stanowiska, tak jak aplikacja bierze go z api/rachunek/sau.</summary>
        async Task<JsonElement> SposobSoftcom() =>
            (await Wyslij(HttpMethod.Get, "api/rachunek/sau")).EnumerateArray().Single(s => s.GetProperty("SAT_Nazwa").GetString() == "SOFTCOM");

        /// <summary>Zaślepka SOFTCOM na wolnym porcie z kluczem sposobu autoryzacji (albo podanym); serwer kieruje się na nią parametrem SERWER=.</summary>
        sealed class SoftCom : IDisposable
        {
            Process m_Proces;
            /// <summary>
            /// Filled from the output handler threads; readers lock on it, as Wyjscie does.
            /// </summary>
            readonly StringBuilder m_Wyjscie = new StringBuilder();
            JsonElement m_Sposob;
            int m_Port;
            string m_Klucz;

            public string Wyjscie { get { lock (m_Wyjscie) return m_Wyjscie.ToString(); } }

            public static async Task<SoftCom> Uruchom(JsonElement sposob, string opaska, string klucz = null)
            {
                // Without an explicit key the process gets SAU_DodatkoweParametry from the
                // authorization row, so it matches what the server sends.
                var s = new SoftCom { m_Sposob = sposob, m_Klucz = klucz ?? sposob.GetProperty("SAU_DodatkoweParametry").GetString() };
                s.m_Port = SerwerFixture.WolnyPort();
                string dll = Path.Combine(SerwerFixture.KatalogRepo, "stubs", "SoftCom", "bin", SerwerFixture.Konfiguracja, "net10.0", "SoftComStandIn.dll");
                // RunContinuationsAsynchronously keeps the awaiting code from resuming on the
                // output-reading thread inside the callback.
                var gotowy = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                s.m_Proces = SerwerFixture.Uruchom("dotnet", $"\"{dll}\" {s.m_Port} {s.m_Klucz} {opaska}", Environment.CurrentDirectory, s.m_Wyjscie,
                    linia => { if (linia.Contains("listening on")) gotowy.TrySetResult(true); });
                // Returns only after the process prints "listening on"; if it exits first or 90 s
                // pass, Czekaj throws with its output.
                await SerwerFixture.Czekaj(gotowy.Task, s.m_Proces, s.m_Wyjscie, "zaślepka SOFTCOM");
                return s;
            }

            /// <summary>Zapytanie aplikacji: GET api/rachunek/softcom z opaską, sposobem autoryzacji jako JSON i parametrami terminala.</summary>
            public string Zapytanie(long dsrId, string opaska, string dodatkoweParametry) =>
                $"api/rachunek/softcom?DSRID={dsrId}&Transponder={opaska}&FPLID={FormaOpaska}&TZRID={Paragon}" +
                $"&AJakoString={Uri.EscapeDataString(m_Sposob.GetRawText())}&IpTerminalaPolcard={Uri.EscapeDataString($"SERWER=127.0.0.1:{m_Port}{dodatkoweParametry}")}";

            /// <summary>
            /// Asks the SoftCom process directly for a band's remaining credit, so tests can see
            /// whether a payment actually reached it.
            /// </summary>
            public async Task<decimal> Kredyt(string opaska)
            {
                using (var k = new HttpClient())
                {
                    k.DefaultRequestHeaders.Add("X-API-Key", m_Klucz);
                    var t = JsonDocument.Parse(await k.GetStringAsync($"http://127.0.0.1:{m_Port}/transponder/{opaska}"));
                    return t.RootElement.GetProperty("credit").GetDecimal();
                }
            }

            public void Dispose() => SerwerFixture.Zabij(m_Proces);
        }
    }
}
