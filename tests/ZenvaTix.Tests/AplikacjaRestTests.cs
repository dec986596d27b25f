/*
 * Drives the app's REST client against a live server and with none. The server tests point the
 * shared static app state at the fixture's address, log in by PIN and check the operator and
 * permission list the login fills. A module initializer sends XDG_DATA_HOME, and with it the app's
 * local database and offline queue, to a fresh temporary directory before any test runs. The
 * offline tests aim the app at a refused port or at a listener that drops each connection, then
 * check the queued commands and their temporary ids, or a failed bill opening when offline mode is
 * off.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TelraLia;
using Xunit;

namespace ZenvaTix.Tests
{
    /// <summary>
    /// Warstwa REST aplikacji (RestApi: Refit, IApiInterface, Refit.g.cs) wobec prawdziwego serwera.
    /// Stale jest wspólne: testy idą po kolei w kolekcji serwera.
    /// </summary>
    [Collection(SerwerFixture.Kolekcja)]
    public class AplikacjaRestTests
    {
        readonly SerwerFixture f;

        public AplikacjaRestTests(SerwerFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public async Task ZalogujPinemUstawiaOperatoraIJegoUprawnienia()
        {
            // Every test sets the station address first, because it lives in shared static state
            // that the offline tests point elsewhere.
            StanAplikacji.Stanowisko(f.Adres.TrimEnd('/'));

            int wynik = await RestApi.Zaloguj("2222");

            // On failure the message carries the login result and the server's captured output.
            Assert.True(wynik == 2, "Zaloguj = " + wynik + "\n" + f.Wyjscie);
            Assert.Equal("Jan", Stale.Operator.OPR_Imie);
            // The login also fills Stale.ListaUprawnien, where permission 10001 must come back
            // with full power.
            Assert.Contains(Stale.ListaUprawnien, u => (int)u.Nr == 10001 && u.Moc == EnumMocUprawnien.Posiada);
        }

        [Fact]
        public async Task ZalogujNieznanymPinemZwracaMinusDwa()
        {
            StanAplikacji.Stanowisko(f.Adres.TrimEnd('/'));

            // An unknown PIN gives -2 and leaves no operator with a positive id.
            Assert.Equal(-2, await RestApi.Zaloguj("9876"));
            Assert.True(Stale.Operator.OPR_ID <= 0);
        }
    }

    /// <summary>Pliki aplikacji (LocalApplicationData z localdata.db, bazą lokalną z kolejką offline) w katalogu
    /// tymczasowym tego przebiegu testów, jak w konsoli urządzenia, a nie we wspólnym ~/.local/share.</summary>
    static class DaneAplikacji
    {
        /// <summary>
        /// A module initializer runs once when the test assembly loads, so the app finds this data
        /// directory from its first use.
        /// </summary>
        [ModuleInitializer]
        internal static void Ustaw()
        {
            // The Guid suffix gives each run its own directory, so no run sees another's
            // localdata.db.
            string dane = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zenvatix-dane-" + Guid.NewGuid().ToString("N"))).FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dane);
            // Cleanup errors are swallowed so that a directory already gone or still in use cannot
            // fail process exit.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(dane, true); } catch (Exception) { } };
        }
    }

    /// <summary>Bez serwera; Stale i baza lokalna są wspólne, więc ta kolekcja idzie sama.</summary>
    [CollectionDefinition(AplikacjaOfflineKolekcja.Kolekcja, DisableParallelization = true)]
    public class AplikacjaOfflineKolekcja
    {
        public const string Kolekcja = "AplikacjaOffline";
    }

    [Collection(AplikacjaOfflineKolekcja.Kolekcja)]
    public class AplikacjaOfflineTests
    {
        [Fact]
        public async Task BezSerweraRachunekILinijkaCzekajaWKolejceZTymczasowymiID()
        {
            // Nothing listens on this port, so requests are refused and the app switches to
            // offline work.
            StanAplikacji.Stanowisko("http://127.0.0.1:" + ZamknietyPort());
            Stale.Operator = new Operator { OPR_ID = 2 };
            Stale.IDZmiany = 1;
            Stale.CzyMoznaUzywacTrybuOffline = true;
            // Emptying the local database leaves the queue holding only this test's commands.
            Stale.LiteDB.UsunBaze();

            var rachunek = await RestApi.OtworzRachunek(new Rachunek { DSR_Opis = "offline" });
            var linijka = await RestApi.DodajLinijke(new Linijka { DSL_DSRID = rachunek.Wynik, DSL_ARTID = 1, DSL_Ilosc = 1 });

            Assert.False(Stale.CzyPracaOnline);
            Assert.True(rachunek.CzyWykonanaPoprawnie && linijka.CzyWykonanaPoprawnie);
            // Offline ids are negative and distinct, so they cannot clash with each other or with
            // ids the server gives.
            Assert.True(rachunek.Wynik < 0 && linijka.Wynik < 0 && linijka.Wynik != rachunek.Wynik);

            var kolejka = Stale.LiteDB.Rozkazy();
            // The queue keeps the commands in the order they were made, each stamped with the
            // current operator and shift.
            Assert.Equal(new[] { EnumRodzajOperacji.OtworzRachunek, EnumRodzajOperacji.DodajLinijke }, kolejka.Select(r => r.POB_Polecenie));
            Assert.All(kolejka, r => Assert.True(r.OPR_ID == 2 && r.IDZmiany == 1));
            // The queued JSON payload carries the temporary id, which the later id mapping has to
            // replace.
            Assert.Equal(rachunek.Wynik, JsonConvert.DeserializeObject<Rachunek>(kolejka[0].POB_Dane).DSR_ID);
            var zapisana = JsonConvert.DeserializeObject<Linijka>(kolejka[1].POB_Dane);
            Assert.Equal((linijka.Wynik, rachunek.Wynik), (zapisana.DSL_ID, zapisana.DSL_DSRID));

            // linijka skasowana, zanim poszła do serwera, znika z kolejki
            Assert.True(Stale.LiteDB.UsunRozkazDodaniaLinijki(linijka.Wynik));
            // Removing the queued line leaves only the bill-opening command.
            Assert.Equal(EnumRodzajOperacji.OtworzRachunek, Assert.Single(Stale.LiteDB.Rozkazy()).POB_Polecenie);

            // ID nadane przez serwer zastępuje tymczasowe; nieznane zostaje
            Stale.DodajPrzekodowanieDSRID(rachunek.Wynik, 77);
            // Once the temporary id is mapped to 77, lookups return 77; an id with no mapping,
            // here the temporary one less 100, comes back unchanged.
            Assert.Equal(77, Stale.PobierzNowyDSR(rachunek.Wynik));
            Assert.Equal(rachunek.Wynik - 100, Stale.PobierzNowyDSR(rachunek.Wynik - 100));
        }

        [Fact]
        public async Task SerwerZrywajacyPolaczeniePoSondzieDajeNieudaneOtwarcieRachunku()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);   // sonda się łączy, a żądanie HTTP zostaje bez odpowiedzi
            l.Start();
            // The accept loop has no exit of its own; stopping the listener in the finally block
            // is what ends it.
            _ = Task.Run(async () => { while (true) (await l.AcceptTcpClientAsync()).Close(); });
            try
            {
                StanAplikacji.Stanowisko("http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port);
                Stale.Operator = new Operator { OPR_ID = 2 };
                Stale.IDZmiany = 1;
                // With offline mode off, the dropped connection has to surface as a failure
                // instead of a queued command.
                Stale.CzyMoznaUzywacTrybuOffline = false;

                Assert.False((await RestApi.OtworzRachunek(new Rachunek { DSR_Opis = "zerwane" })).CzyWykonanaPoprawnie);
            }
            finally
            {
                l.Stop();
            }
        }

        /// <summary>
        /// Binding to port 0 lets the system pick a free port, which is released at once so that
        /// connections to it are refused.
        /// </summary>
        static int ZamknietyPort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
