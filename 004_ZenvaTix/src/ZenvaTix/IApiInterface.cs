/*
 * Declares the REST calls the app makes to its server as a Refit interface, one method per
 * endpoint. Each attribute gives the HTTP verb and a path under the client's base address. {name}
 * segments are filled from the parameter of that name, [Query] values go into the query string,
 * and [Body] objects become the request body. Results are deserialized from the response into the
 * Task's type. Several methods share one verb and path and differ only in what they send.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Interfejs REST serwera mobilnego (DrariDex). Implementacja: Refit.g.cs.
    /// Nagłówki Authorization (klucz urządzenia) i UserID (operator) ustawia RestApi.Client.
    /// Akcje bez [Route] na serwerze idą trasą domyślną api/{controller}/{id}.
    /// </summary>
    public interface IApiInterface
    {
        #region App

        /// <summary>
        /// A Task&lt;string&gt; result is the raw response body as Refit reads it, with no JSON
        /// parsing; the same holds for every string-returning call here.
        /// </summary>
        [Get("/api/zaokr")]
        Task<string> GetZaokr();

        /// <summary>
        /// A PUT with no body: S travels only in the query string, as /api/sendmessage?S=...,
        /// escaped by Refit.
        /// </summary>
        [Put("/api/sendmessage")]
        Task<string> SendMessage([Query] string S);

        [Get("/api/wersja")]
        Task<string> Wersja();

        [Get("/api/wersjafull")]
        Task<string> Wersjafull();

        [Get("/api/stanr")]
        Task<string> StaNR();

        [Get("/api/androidapp")]
        Task<byte[]> DownloadApp();

        #endregion

        #region User

        /// <summary>
        /// AliasAs binds the password parameter to the {haslo} placeholder, since the C# name
        /// differs from the one in the path.
        /// </summary>
        [Get("/api/user/login/{haslo}")]
        Task<Operator> LoginAsync([AliasAs("haslo")] string password);

        /// <summary>
        /// The reply is read as a long, so the server must answer with a bare JSON number, not true
        /// or false.
        /// </summary>
        [Get("/api/user/zmiana")]
        Task<long> CzyOtwartaZmiana();

        [Get("/api/app/glowne")]
        Task<bool> CzyGlowneStanowisko();

        /// <summary>
        /// Path segments are filled by name, so ListaUprawnien(7) requests /api/user/uprawnienia/7.
        /// </summary>
        [Get("/api/user/uprawnienia/{id}")]
        Task<List<Uprawnienia>> ListaUprawnien(int id);

        [Get("/api/user/logout/{id}")]
        Task<bool> logout(int id);

        [Get("/api/slowniki/czyopzam/{id}")]
        Task<bool> Czyopzam(string id);

        [Get("/api/user/messages")]
        Task<List<Wiadomosc>> Wiadomosci();

        [Get("/api/user/jezyki")]
        Task<List<Jezyk>> Jezyki();

        [Delete("/api/user/messages/{id}")]
        Task<bool> Odczytaj(int id);

        #endregion

        #region Art

        [Get("/api/art/przyciski")]
        Task<List<Klawisz>> Klawisze();

        [Get("/api/art/ekrany")]
        Task<List<Ekran>> Ekrany();

        [Get("/api/art/przyciskiekr")]
        Task<List<Przycisk>> Przyciski();

        [Get("/api/art/celfull")]
        Task<List<CEL>> CennikiFull();

        [Get("/api/art/cen")]
        Task<List<CEN>> GetCEN();

        [Get("/api/user/cennik")]
        Task<int> IDAktualnegoCEnnika();

        [Get("/api/user/ekrid")]
        Task<int> IDEkranuStartowego();

        [Get("/api/art")]
        Task<List<Artykul>> Artykuly();

        [Get("/api/art/axk")]
        Task<List<AXK>> ListaAXK();

        [Get("/api/art/akk")]
        Task<List<AKK>> ListaAKK();

        [Get("/api/art/punkty")]
        Task<List<Punkty>> GetPunkty();

        [Get("/api/art/rabaty")]
        Task<List<Rabat>> Rabaty();

        [Get("/api/art/zelv2")]
        Task<List<LinijkaZestawu>> Zel();

        [Get("/api/art/zgm")]
        Task<List<GrupaModyfikacji>> Zgm();

        [Get("/api/art/aru")]
        Task<List<int>> Aru();

        #endregion

        #region Slowniki

        [Get("/api/rachunek/typy")]
        Task<List<TypOtwarcia>> TypyOtwarcia();

        [Get("/api/rachunek/typyz")]
        Task<IEnumerable<TypZamkniecia>> TypyZamkniecia();

        [Get("/api/rachunek/sau")]
        Task<IEnumerable<SposobAutoryzacjiTransakcjiFull>> sau();

        [Get("/api/rachunek/txs")]
        Task<IEnumerable<int>> TXS();

        [Get("/api/slowniki/kat")]
        Task<List<Kategoria>> Kategorie();

        [Get("/api/slowniki/knf")]
        Task<List<KNF>> Knf();

        [Get("/api/slowniki/opr")]
        Task<List<Operator>> Operatorzy();

        [Get("/api/slowniki/stacen")]
        Task<int> CennikDlaStanowiska();

        [Get("/api/slowniki/katall")]
        Task<List<Kategoria>> Kategorieall();

        [Get("/api/slowniki/opis")]
        Task<List<OpisDoKuchni>> Opisy();

        [Get("/api/slowniki/opisstorn")]
        Task<List<OpisyStorn>> OpisyStorn();

        [Get("/api/slowniki/feb")]
        Task<List<FEB>> GetFEB();

        [Get("/api/slowniki/formyp")]
        Task<List<FormaPlatnosci>> FormyPlatnosci();

        [Get("/api/slowniki/semafor/{Nazwa}")]
        Task<string> Semafor(string Nazwa);

        [Get("/api/slowniki/napisy/{lang}")]
        Task<List<Napis>> ListaNapisow(string lang);

        [Get("/api/slowniki/meldunki/{Pokoj}")]
        Task<List<Meldunek>> ListaMeldunkow(string Pokoj);

        [Get("/api/slowniki/parametry")]
        Task<List<Parametry>> Parametry();

        [Get("/api/slowniki/stoliki")]
        Task<List<Stolik>> Stoliki();

        [Get("/api/slowniki/uks")]
        Task<List<UKS>> Uks();

        [Get("/api/slowniki/obrazek/{obrId}")]
        Task<byte[]> Obrazek(int obrId);

        [Get("/api/customer")]
        Task<List<Kontrahent>> Kontrahenci();

        [Get("/api/customer/karta/{numer}")]
        Task<List<Kontrahent>> OdczytajKarte(string numer);

        [Get("/api/art/ctl")]
        Task<List<CTL>> Ctl();

        [Get("/api/art/garmaz")]
        Task<List<ArtykulGarmaz>> ArtGarmaz();

        [Get("/api/art/przypisane")]
        Task<List<int>> GetPrzypisane();

        #endregion

        #region Rachunek

        /// <summary>
        /// Another PUT without a body; the card number travels as ?KartaKlienta=...
        /// </summary>
        [Put("/api/rachunek/znajdzklienta")]
        Task<int> ZnajdzKlienta([Query] string KartaKlienta);

        /// <summary>
        /// A [Body] object is serialized by Refit's content serializer, JSON by default, into the
        /// request body.
        /// </summary>
        [Put("/api/rachunek/sprawdzhotel")]
        Task<bool> CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaRO([Body] SprawdzenieRZL obiektSPR);

        [Put("/api/rachunek/zmiennapiwek")]
        Task<bool> ZmienNapiwek([Body] ZmianaNapiwku P);

        [Put("/api/rachunek/przelicz")]
        Task<bool> PrzeliczRachunek([Body] PrzeliczenieRachunku P);

        // PUT api/rachunek: trasa domyślna, akcję (Przejmij / Przekaz / Wyjdz) serwer wybiera po parametrach.
        [Put("/api/rachunek")]
        Task<bool> PrzejmijRachunek([Query] long DSRID, [Query] bool CzyPrzejecie);

        /// <summary>
        /// With DSRID 5 and OPRIDkomu 2 this sends PUT /api/rachunek?DSRID=5&amp;OPRIDkomu=2, which
        /// differs from PrzejmijRachunek only in the second query name.
        /// </summary>
        [Put("/api/rachunek")]
        Task<bool> PrzekazRachunek([Query] long DSRID, [Query] int OPRIDkomu);

        /// <summary>
        /// Sends the same PrzeliczenieRachunku body as PrzeliczRachunek, but to another path, and
        /// reads the answer as a decimal instead of a flag.
        /// </summary>
        [Put("/api/rachunek/przeliczipodajwartosc")]
        Task<decimal> PrzeliczRachunekIPodajWartosc([Body] PrzeliczenieRachunku P);

        /// <summary>
        /// Overload of ArtGarmaz: the id fills the path, as in /api/art/garmaz/12, and the answer
        /// is a single decimal instead of a list.
        /// </summary>
        [Get("/api/art/garmaz/{id}")]
        Task<decimal> ArtGarmaz(int id);

        [Get("/api/art/receptura/{id}")]
        Task<InfoORecepturze> RecepturaId(long id);

        [Get("/api/rachunek/stoliki")]
        Task<List<StoXRach>> ZajeteStoliki();

        [Get("/api/rachunek")]
        Task<List<Rachunek>> ListaRachunkow();

        [Get("/api/rachunek/zamkniety/{id}")]
        Task<bool> CzyZamkniety(long id);

        [Get("/api/rachunek/czyustawionynapiwek/{id}")]
        Task<bool> CzyUstawnionyNapiwek(long id);

        [Get("/api/rachunek/jakiustawionynapiwek/{id}")]
        Task<int> JakiUstawnionyNapiwek(long id);

        /// <summary>
        /// A POST with the whole Rachunek as the body; the reply is read as a long.
        /// </summary>
        [Post("/api/rachunek")]
        Task<long> OtworzRachunek([Body] Rachunek rachunek);

        [Put("/api/rachunek/typo")]
        Task<long> ZmienTypOtwarcia([Body] Rachunek rachunek);

        [Put("/api/rachunek/dopiszhotel")]
        Task<bool> DopiszHotel([Body] ZapisRachunkuDoHotelu dane);

        [Put("/api/rachunek/zamknijpoaut")]
        Task<string> zamknijpoaut([Body] ZapisRachunkuAut dane);

        [Put("/api/rachunek/bilet")]
        Task<string> bilet([Body] ZapisRachunkuBilet dane);

        [Put("/api/rachunek/dopiszpodpis")]
        Task<bool> DopiszPodpis([Body] Podpis P);

        // RachunekController.Wyjdz (trasa domyślna, rachunek w treści)
        [Put("/api/rachunek")]
        Task<bool> OdlozRachunek([Body] Rachunek rachunek);

        [Put("/api/rachunek/zamknij")]
        Task<long> ZamknijRachunek([Body] Rachunek rachunek);

        [Put("/api/rachunek/wstepny")]
        Task<long> WstepnyRachunek([Query] long DSR_ID);

        [Put("/api/rachunek/polacz")]
        Task<WynikOperacji> PolaczRachunek([Body] IdRachunkow dane);

        [Put("/api/rachunek/podziel")]
        Task<bool> PodzielRachunek([Body] IdRachunkow dane);

        [Get("/api/rachunek/ilepunktow")]
        Task<decimal> IlePunktow([Query] long DSRID);

        /// <summary>
        /// Every parameter goes into the query string, as in
        /// ?DSRID=5&amp;Transponder=...&amp;FPLID=2&amp;TZRID=3&amp;AJakoString=...&amp;IPterminalaPolcard=...,
        /// with the byte and int values written as decimal numbers.
        /// </summary>
        [Get("/api/rachunek/softcom")]
        Task<bool> SoftCom([Query] long DSRID, [Query] string Transponder, [Query] byte FPLID, [Query] int TZRID, [Query] string AJakoString, [Query] string IPterminalaPolcard);

        [Get("/api/rachunek/hotelgate24")]
        Task<string> hotelgate24([Query] long DSRID, [Query] int NumerGoscia, [Query] int IDWaluty);

        [Get("/api/rachunek/s4hcard")]
        Task<string> s4hcard([Query] long DSRID, [Query] string KluczStacji, [Query] string IdentyfikatorKlienta);

        [Get("/api/rachunek/blokrachdod")]
        Task<bool> BlokRachDod([Query] long DSRID, [Query] string Urzadzenie);

        [Get("/api/rachunek/blokrachusun")]
        Task<bool> BlokRachUsun([Query] long DSRID);

        [Put("/api/rachunek/wpiszgratisy")]
        Task<bool> WpiszGratisy([Body] ListaGratisow G);

        // RachunekController.Delete(long id, string Powod) (trasa domyślna)
        [Delete("/api/rachunek/{id}")]
        Task<bool> StornoRachunek(long id, [Query] string Powod);

        #endregion

        #region Linijka

        // LinijkaController.CzyJestZamowione (trasa domyślna, parametry w zapytaniu)
        [Get("/api/linijka")]
        Task<bool> CzyJestZamowione([Query] long DSLID, [Query] long DSRID);

        [Get("/api/linijka/{id}")]
        Task<List<Linijka>> LinijkiRachunku(long id);

        /// <summary>
        /// The line id goes in the path and the reason in the query, so UsunLinijke(9, "x") sends
        /// DELETE /api/linijka/9?PowodStorna=x.
        /// </summary>
        [Delete("/api/linijka/{id}")]
        Task<WynikOperacji> UsunLinijke(long id, [Query] string PowodStorna);

        // LinijkaController.ZmienIlos (trasa domyślna)
        [Put("/api/linijka")]
        Task<WynikOperacji> ZmienIlosc([Body] Linijka linijka);

        /// <summary>
        /// ZmienRabat, ZmienOpis and ZmienAtrybuty all send the whole Linijka; only the path
        /// differs between them.
        /// </summary>
        [Put("/api/linijka/rabat")]
        Task<WynikOperacji> ZmienRabat([Body] Linijka linijka);

        [Put("/api/linijka/opis")]
        Task<WynikOperacji> ZmienOpis([Body] Linijka linijka);

        // LinijkaController.ZmienKolejnosc
        [Put("/api/linijka/atrybuty")]
        Task<WynikOperacji> ZmienAtrybuty([Body] Linijka linijka);

        /// <summary>
        /// A POST of a Linijka to the same path the ZmienIlosc PUT uses; the verb alone separates
        /// the two calls.
        /// </summary>
        [Post("/api/linijka")]
        Task<WynikOperacji> DodajLinijke([Body] Linijka linijka);

        #endregion

        #region Rozkaz

        /// <summary>
        /// Rozkaz is also the type LiteDBHelper keeps in its local queue; here one is posted and
        /// the reply is read as a long.
        /// </summary>
        [Post("/api/rozkaz")]
        Task<long> WyslijRozkaz([Body] Rozkaz rozkaz);

        /// <summary>
        /// Rozkazy(12) requests /api/rozkaz/12.
        /// </summary>
        [Get("/api/rozkaz/{dsrId}")]
        Task<List<Rozkaz>> Rozkazy(long dsrId);

        [Delete("/api/rozkaz/{id}")]
        Task<bool> UsunRozkaz(int id);

        #endregion

        #region Blokady

        /// <summary>
        /// The three lock calls all take a bill id in the path; removing uses DELETE, while setting
        /// and refreshing use GET.
        /// </summary>
        [Delete("/api/rachunek/blokadausun/{id}")]
        Task<bool> UsunBlokade(long id);

        [Get("/api/rachunek/blokadazaloz/{id}")]
        Task<bool> ZalozBlokade(long id);

        [Get("/api/rachunek/blokadaaktual/{id}")]
        Task<bool> AktualizujBlokade(long id);

        [Get("/api/rachunek/otworzzmiane")]
        Task<bool> OtworzZmiane();

        #endregion
    }
}
