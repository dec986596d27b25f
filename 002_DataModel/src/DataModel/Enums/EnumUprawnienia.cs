/*
 * Defines the catalogue of permission codes as an int enum, grouped into numeric bands by area.
 * Transmissions are in the teens, system control starts at 101, dictionaries at 211, reservations
 * at 401 and bookkeeping at 1001. Warehouse starts at 3021, sales and catering at 4111, reports at
 * 5001, update at 6000 and the POS module at 10001. In the dictionary, bookkeeping and most
 * document groups the units digit encodes the action: 1 view, 2 add, 3 change, 4 delete, with
 * higher digits for extra operations. Several members are aliases that reuse another member's
 * number, so both names denote one permission, and values are distinct integers rather than bit
 * flags.
 */
namespace TelraLia
{
    /// <summary>
    /// Lista dostępnych uprawnień.
    /// </summary>
    public enum EnumUprawnienia
    {
        /// <summary>
        /// Zero is the enum's default value, so an unassigned field or default(EnumUprawnienia)
        /// reads as Brak rather than as a real permission.
        /// </summary>
        Brak = 0,

        // Transmisje
        TransmisjaZKasamiECR = 10,
        /// <summary>
        /// Transmission codes run consecutively from 10 to 16 with no view/add/change/delete
        /// scheme; each value is a single switch.
        /// </summary>
        TransmisjaZFK = 11,
        TransmisjaZInwentaryzatorami = 12,
        TransmisjaZCentrala = 13,
        ObslugaBramek = 14,
        OtwieranieBramek = 15,
        OdbieranieWiadomosci = 16,

        // Kontrola systemu
        ZakonczenieProgramu = 101,
        PokazanieKonfiguracjiPolaczenia = 102,
        ZmianaKonfiguracjiPolaczenia = 103,
        /// <summary>
        /// Alias of ZmianaKonfiguracjiPolaczenia (103), so a check for either name succeeds for the
        /// same holder. A switch cannot list both as separate case labels because they are one
        /// constant.
        /// </summary>
        ProdukcjaMozliwoscZmianyNrSTA = ZmianaKonfiguracjiPolaczenia,
        PokazanieParametrow = 104,
        ZmianaParametrow = 105,
        /// <summary>
        /// Alias of ZmianaParametrow (105). Enum.ToString on 105 returns one of the two names
        /// without specifying which, so aliased members should not be compared by their string
        /// names.
        /// </summary>
        Admin_bazy_oraz_konfiguracja_modulow = ZmianaParametrow,


        // Modul Slowniki
        PrzegladanieSlownikowArtykulow = 211,
        /// <summary>
        /// The tens digit picks the dictionary and the units digit picks the action. Contractors,
        /// for example, use 221 view, 222 add, 223 change and 224 delete, and the SPA group at
        /// 301-304 keeps the same scheme after the step past 300.
        /// </summary>
        DodawanieDoSlownikowArtykulow = 212,
        ZmianaWSlownikachArtykulow = 213,
        UsuwanieZeSlownikowArtykulow = 214,
        PrzegladanieSlownikowKontrahentow = 221,
        DodawanieDoSlownikowKontrahentow = 222,
        ZmianaWSlownikachKontrahentow = 223,
        UsuwanieZeSlownikowKontrahentow = 224,
        PrzegladanieSlownikowMapy = 231,
        DodawanieDoSlownikowMapy = 232,
        ZmianaWSlownikachMapy = 233,
        UsuwanieZeSlownikowMapy = 234,
        PrzegladanieSlownikowOperatorow = 241,
        DodawanieDoSlownikowOperatorow = 242,
        ZmianaWSlownikachOperatorow = 243,
        UsuwanieZeSlownikowOperatorow = 244,
        PrzegladanieSlownikowOrganizacji = 251,
        DodawanieDoSlownikowOrganizacji = 252,
        ZmianaWSlownikachOrganizacji = 253,
        UsuwanieZeSlownikowOrganizacji = 254,
        PrzegladanieSlownikowSprzedazy = 261,
        DodawanieDoSlownikowSprzedazy = 262,
        ZmianaWSlownikachSprzedazy = 263,
        UsuwanieZeSlownikowSprzedazy = 264,
        PrzegladanieSlownikowFinansowych = 271,
        DodawanieDoSlownikowFinansowych = 272,
        ZmianaWSlownikachFinansowych = 273,
        UsuwanieZeSlownikowFinansowych = 274,
        /// <summary>
        /// 275 extends the financial dictionary group with a fifth action after delete, so it is
        /// not covered by the four-action scheme.
        /// </summary>
        ZmianaKursuWalut = 275,
        PrzegladanieSlownikowZywienia = 281,
        DodawanieDoSlownikowZywienia = 282,
        ZmianaWSlownikachZywienia = 283,
        UsuwanieZeSlownikowZywienia = 284,
        PrzegladanieSlownikowPodstawowych = 291,
        DodawanieDoSlownikowPodstawowych = 292,
        ZmianaWSlownikachPodstawowych = 293,
        UsuwanieZeSlownikowPodstawowych = 294,
        PrzegladanieSlownikowSPA = 301,
        DodawanieDoSlownikowSPA = 302,
        ZmianaWSlownikachSPA = 303,
        UsuwanieZeSlownikowSPA = 304,   


        // Modul Rezerwacji
        PrzegladanieRezerwacji = 401,
        /// <summary>
        /// Reservation codes 401-404 are separate numbers from the POS reservation codes
        /// 10100-10103, so holding one set does not grant the other.
        /// </summary>
        DodawanieRezerwacji = 402,
        ZmianaRezerwacji = 403,
        UsuwanieRezerwacji = 404,

        // Księgowość
        PrzegladanieDokumentowKasowych = 1001,
        /// <summary>
        /// Cash, bank and order documents use the decades 1001, 1011 and 1021, each followed by the
        /// view/add/change/delete units digit.
        /// </summary>
        DodawanieDokumentowKasowych = 1002,
        ZmianaDokumentowKasowych = 1003,
        UsuwanieDokumentowKasowych = 1004,
        PrzegladanieDokumentowBankowych = 1011,
        DodawanieDokumentowBankowych = 1012,
        ZmianaDokumentowBankowych = 1013,
        UsuwanieDokumentowBankowych = 1014,
        PrzegladanieDokumentowZamowien = 1021,
        DodawanieDokumentowZamowien = 1022,
        ZmianaDokumentowZamowien = 1023,
        UsuwanieDokumentowZamowien = 1024,

        // Gospodarka magazynowa
        PrzegladanieOkresowMagazynowych = 3021,
        /// <summary>
        /// Warehouse periods depart from the usual scheme: 3023 closes a period and 3024 reopens
        /// it, instead of change and delete.
        /// </summary>
        DodawanieOkresowMagazynowych = 3022,
        ZamykanieOkresowMagazynowych = 3023,
        OtwieranieOkresowMagazynowych = 3024,
        PrzegladanieDokumentowDostawy = 3111,
        DodawanieDokumentowDostawy = 3112,
        ZmianaDokumentowDostawy = 3113,
        UsuwanieDokumentowDostawy = 3114,
        WczytywanieDokumentowDostaw = 3115,
        PrzegladanieDokumentowZwrotuDoDostawcy = 3131,
        DodawanieDokumentowZwrotuDoDostawcy = 3132,
        ZmianaDokumentowZwrotuDoDostawcy = 3133,
        UsuwanieDokumentowZwrotuDoDostawcy = 3134,
        PrzegladanieFVZakupu = 3151,
        DodawanieFVZakupu = 3152,
        ZmianaFVZakupu = 3153,
        UsuwanieFVZakupu = 3154,
        PrzegladanieFVKorektZakupu = 3171,
        DodawanieFVKorektZakupu = 3172,
        ZmianaFVKorektZakupu = 3173,
        UsuwanieFVKorektZakupu = 3174,
        PrzegladanieDokumentowProdukcji = 3211,
        DodawanieDokumentowProdukcji = 3212,
        ZmianaDokumentowProdukcji = 3213,
        UsuwanieDokumentowProdukcji = 3214,
        /// <summary>
        /// Automatic issue documents have only view (3215) and change (3216); no add or delete code
        /// exists for them.
        /// </summary>
        PrzegladanieDokumentowRozchoduAutomatycznego = 3215,
        ZmianaDokumentowRozchoduAutomatycznego = 3216,
        PrzegladanieDokumentowRozbioru = 3241,
        DodawanieDokumentowRozbioru = 3242,
        ZmianaDokumentowRozbioru = 3243,
        UsuwanieDokumentowRozbioru = 3244,
        PrzegladanieDokumentowRozchoduWewnetrznego = 3311,
        DodawanieDokumentowRozchoduWewnetrznego = 3312,
        ZmianaDokumentowRozchoduWewnetrznego = 3313,
        UsuwanieDokumentowRozchoduWewnetrznego = 3314,
        PrzegladanieDokumentowPrzesunieciaMiedzymagazynowego = 3411,
        DodawanieDokumentowPrzesunieciaMiedzymagazynowego = 3412,
        ZmianaDokumentowPrzesunieciaMiedzymagazynowego = 3413,
        UsuwanieDokumentowPrzesunieciaMiedzymagazynowego = 3414,
        PrzegladanieDokumentowPrzyjeciaWewnetrznego = 3441,
        DodawanieDokumentowPrzyjeciaWewnetrznego = 3442,
        ZmianaDokumentowPrzyjeciaWewnetrznego = 3443,
        UsuwanieDokumentowPrzyjeciaWewnetrznego = 3444,
        PrzegladanieDokumentowWydaniaWewnetrznego = 3461,
        DodawanieDokumentowWydaniaWewnetrznego = 3462,
        ZmianaDokumentowWydaniaWewnetrznego = 3463,
        UsuwanieDokumentowWydaniaWewnetrznego = 3464,
        PrzegladanieDokumentowKorektyStanu = 3511,
        DodawanieDokumentowKorektyStanu = 3512,
        ZmianaDokumentowKorektyStanu = 3513,
        UsuwanieDokumentowKorektyStanu = 3514,
        PrzegladanieArkuszySpisuZNatury = 3601,
        DodawanieArkuszySpisuZNatury = 3602,
        ZmianaArkuszySpisuZNatury = 3603,
        UsuwanieArkuszySpisuZNatury = 3604,
        /// <summary>
        /// 3605-3608 extend the stocktake sheets with settling, undoing a settlement, and viewing
        /// settled sheets and inventory differences.
        /// </summary>
        RozliczanieArkuszySpisuZNatury = 3605,
        CofanieRozliczenieArkuszySpisuZNatury = 3606,
        PrzegladanieRozliczonychSpisowZNatury = 3607,
        PrzegladanieDokumentowRoznicInwentaryzacyjnych = 3608,

        // Sprzedaz
        PrzegladanieFVSprzedazy = 4111,
        DodawanieFVSprzedazy = 4112,
        ZmianaFVSprzedazy = 4113,
        UsuwanieFVSprzedazy = 4114,
        PrzegladanieFVKorektSprzedazy = 4131,
        DodawanieFVKorektSprzedazy = 4132,
        ZmianaFVKorektSprzedazy = 4133,
        UsuwanieFVKorektSprzedazy = 4134,
        PrzegladanieDokumentowWydaniaProduktu = 4211,
        DodawanieDokumentowWydaniaProduktu = 4212,
        ZmianaDokumentowWydaniaProduktu = 4213,
        UsuwanieDokumentowWydaniaProduktu = 4214,
        /// <summary>
        /// 4215 and 4216 pair an operation with its reversal, as 4315 and 4316 do for warehouse
        /// issues and 10070/10071 do for first and later preliminary bills.
        /// </summary>
        RozchodDokumentowSprzedazy = 4215,
        CofniecieRozchoduDokumentowSprzedazy = 4216,
        PrzegladanieRozchoduZDokumentowWydania = 4231,
        ZmianaRozchoduZDokumentowWydania = 4232,
        UsuwanieRozchoduZDokumentowWydania = 4233,
        PrzegladanieAsygnatZDokumentowWydania = 4241,
        ZmianaAsygnatyZDokumentowWydania = 4242,
        UsuwanieAsygnatZDokumentowWydania = 4243,
        PrzegladanieDokumentowPlanowaniaImprez = 4311,
        DodawanieDokumentowPlanowaniaImprez = 4312,
        ZmianaDokumentowPlanowaniaImprez = 4313,
        UsuwanieDokumentowPlanowaniaImprez = 4314,
        RozchodDokumentowMagazynowych = 4315,
        CofniecieRozchoduDokumentowMagazynowych = 4316,
        PrzegladanieAsygnat = 4341,
        ZmianaAsygnat = 4342,
        UsuwanieAsygnat = 4343,

        // Modul gastro fiskalny
        PrzegladanieDokumentowJadlospisu = 4411,
        DodawanieDokumentowJadlospisu = 4412,
        ZmianaDokumentowJadlospisu = 4413,
        UsuwanieDokumentowJadlospisu = 4414,
        RozliczenieProdukcji = 4115,
        PrzegladanieDokumentowSprzedazyDetalicznej = 4511,
        DodawanieDokumentowSprzedazyDetalicznej = 4512,
        ZmianaDokumentowSprzedazyDetalicznej = 4513,
        UsuwanieDokumentowSprzedazyDetalicznej = 4514,

        PrzegladanieSchematowZywienia = 4611,
        DodawanieSchematowZywienia = 4612,
        ZmianaSchematowZywienia = 4613,
        UsuwanieSchematowZywienia = 4614,

        // Raporty
        // 5000 - 5999
        WydrukRaportow = 5001,
        /// <summary>
        /// Reports combine generic actions (5001 print, 5002 preview, 5003 edit) with report kinds
        /// from 5010 and analysis kinds from 5020. A kind code and an action code are separate
        /// values, so one does not imply the other.
        /// </summary>
        PodgladRaportow = 5002,
        EdycjaRaportow = 5003,
        RaportyStanow = 5010,
        RaportyDokumentowMagazynowych = 5011,
        RaportySprzedazy = 5012,
        RaportyKsiegowe = 5013,
        RaportyDziennika = 5014,
        RaportyInne = 5019,
        AnalizySprzedazy = 5020,
        AnalizyZakupow = 5021,
        AnalizyStanow = 5022,
        AnalizyInne = 5023,

        // Aktualizacja
        WykonywanieAktualizacji = 6000,


        // Modul POS
        OtwarcieRachunku = 10001,
        /// <summary>
        /// Alias of OtwarcieRachunku, as RegulowanieRachunkow is of ZamkniecieRachunku. Each pair
        /// is one number, so granting one name grants the other.
        /// </summary>
        Tworzenie_rachunkow = OtwarcieRachunku,
        ZamkniecieRachunku = 10002,
        RegulowanieRachunkow = ZamkniecieRachunku,
        ZamkniecieRachunkuNaRachunekNiefiskalny = 10003,
        Rezerwa1 = 10004, // Operacje na paragonie - twojego i obcego - Menu/Ustawienia/Ustawienia Extra
        ObslugaRachunkuGrupowego = 10005,

        OtwarcieZmiany = 10011,
        ZamkniecieZmiany = 10012,
        RaportFinansowy = 10015,
        RaportFiskalny = 10016,

        StornoPrzedZamowieniem = 10021,
        /// <summary>
        /// This alias and the next both equal 10021, so three names share one number, and
        /// Enum.GetName on 10021 may return any of them.
        /// </summary>
        Moze_storno_niezamowionych_pozycji = StornoPrzedZamowieniem,
        ZamowieniaUsuwaniePozycjiNiezamowionej = StornoPrzedZamowieniem,
        StornoPoZamowieniu = 10022,
        /// <summary>
        /// Alias of StornoPoZamowieniu (10022), so removing ordered items and storno after ordering
        /// cannot be granted separately.
        /// </summary>
        ZamowieniaUsuwaniePozycji = StornoPoZamowieniu,

        LaczenieRachunkow = 10031,
        DzielenieRachunkow = 10032,

        OperacjeNaObcychRachunkach = 10040,
        PodgladObcychRachunkow = 10041,
        PrzejmowanieObcychRachunkow = 10042,
        /// <summary>
        /// Alias of PrzejmowanieObcychRachunkow (10042). Viewing other operators' bills stays a
        /// separate code, 10041.
        /// </summary>
        KelnerPrzejmujeRachunek = PrzejmowanieObcychRachunkow,
        ObslugaRachunkowZPrzekroczonymCzasem = 10043,

        UdzielanieNapiwkow = 10051,
        RozliczanieInnychOperatorow = 10052,
        
        RabatowaniePozycji = 10054,
        /// <summary>
        /// Alias of RabatowaniePozycji (10054), while discounting the whole bill is the separate
        /// code 10059.
        /// </summary>
        Moze_zmieniac_rabaty = RabatowaniePozycji,
        AnulowanieRabatowaniaPozycji = 10055,
        PonownyWydrukRachunku = 10056,
        PonownyWydrukParagonu = 10057,
        ZmianaFormyPlatnosci = 10058,
        RabatowanieRachunku = 10059,
        WartoscUstalona = 10060,
        DowolnaCena = 10061,
        EditujCeneNaBonowaniu = DowolnaCena,
        Zwrot = 10062,
        /// <summary>
        /// Zwrot and this name are one value, 10062, so permission for returns and permission for
        /// negative quantities cannot be separated.
        /// </summary>
        Moze_zmieniac_ilosci_na_minus = Zwrot,
        ZmianaIlosciPrzedZamowieniem = 10063,
        /// <summary>
        /// 10063 carries three names and 10064 below carries two. A change to either number
        /// therefore moves all of its aliases together.
        /// </summary>
        EditujIloscNaBonowaniu = ZmianaIlosciPrzedZamowieniem,
        ZmianaIlosciZmniejszanie_NieWZamowieniu = ZmianaIlosciPrzedZamowieniem,
        ZmianaIlosciPoZamowieniu = 10064,
        ZmianaIlosciZmniejszanie_WZamowieniu = ZmianaIlosciPoZamowieniu,
        ZmianaWagi = 10065,
        ZmianaSkladnikowPrzedZamowieniem = 10066,
        ZmianaSkladnikowPoZamowieniu = 10067,
        PokazanieReceptury = 10068,
        /// <summary>
        /// Alias of PokazanieReceptury (10068).
        /// </summary>
        Moze_ogladac_obiekt_recepture = PokazanieReceptury,

        PrzekazanieRachunku = 10069, // Operacje z przekazywaniem rachunków (dostaw) na inny POS

        WydrukowanieRachunkuWstepnegoPierwszego = 10070,
        WydrukowanieRachunkuWstepnegoKolejnego = 10071,

        WykonanieWplatyDoKasyWPOS = 10072,
        WykonanieWyplatyZKasyWPOS = 10073,
        WykonanieWplatySrodkowNaKarteWPOS = 10074,
        WykonanieWyplatySrodkowZKartyWPOS = 10075,

        WymuszenieOtwarciaSzuflady = 10076,

        /// <summary>
        /// 10077-10081 cover deliveries made from the POS. Settling one's own deliveries (10078)
        /// and other operators' deliveries (10079) are distinct codes.
        /// </summary>
        WykonujeDostawyZPOS = 10077,
        RozliczaWlasneDostawyZPOS = 10078,
        RozliczaObceDostawyZPOS = 10079,
        WyznaczaDostawcowPOS = 10080,
        WycofujeDostawePOS = 10081,

        ZmianaTypuOtwarciaRachunku = 10088,

        RezerwacjePrzegladanie = 10100,
        RezerwacjeDodawanie = 10101,
        RezerwacjeUsuwanie = 10102,
        RezerwacjeZmiana = 10103,

        SprzedazPOS = 10200,
        /// <summary>
        /// 10200 stands apart from the other POS codes, and BonowanieOProdukcie is the same value
        /// under another name.
        /// </summary>
        BonowanieOProdukcie = SprzedazPOS,

        ZastrzezoneFormyPlatnosci = 10300, //widzi tylko wybrane formy platnosci
        SprzedazZastrzezona = 10301, //obsługuje rachunek nawet gdy otoczenie jest ustawione na artykuł do rachunku.
        /// <summary>
        /// Alias of SprzedazZastrzezona (10301), as the next alias is of
        /// ZastrzezoneFormyRabatowania (10302).
        /// </summary>
        MoznaSprzedacArtykulyZastrzezone = SprzedazZastrzezona,
        ZastrzezoneFormyRabatowania = 10302, //możliwość zastrzeżenia formy rabatowania
        Moze_zmieniac_rabaty_zastrzezone = ZastrzezoneFormyRabatowania,
        ZastrzezoneTypyOtwarc = 10303, //dowolna obsługa (jego i obcych) paragonów - otwieranie, zamykanie, podgląd
        ZastrzezoneTypyZamkniec = 10304, //możliwość zastrzeżenia typów zamknięć (gotówka, płatność kartą)

        // Modul Inne
        Testowe = 99999,



        // ------ UNIKAT ------ //
        // Permission that nobody will have
        UprawnienieKtoregoNiktNiePosiada = 100000
    }
}
