namespace TelraLia
{
    /// <summary>
    /// Definiuje rodzaj operacji na koncie rachunku, a tym samym rachunku.
    /// </summary>
    public enum EnumRodzajOperacji : byte
    {
        /// <summary>
        /// The numbers travel as a byte in Rozkaz.POB_Polecenie, so they must stay within 0–255 and
        /// must not be renumbered. Brak is the default of an unset field, so a new Rozkaz carries
        /// Brak.
        /// </summary>
        Brak = 0,

        /// <summary>
        /// Nowy rachunek w obsłudze. Otwarcie rachunku.
        /// </summary>
        OtwarcieNowegoRachunku = 1,
        /// <summary>
        /// Aliases share the numeric value and compare equal. ToString() or serialization of value
        /// 1 picks one of the names, which may not be the one written in code, so compare by value,
        /// not by name.
        /// </summary>
        OtwarcieRachunku = OtwarcieNowegoRachunku,
        OtworzRachunek = OtwarcieNowegoRachunku,
        OpenBill = OtwarcieNowegoRachunku,

        /// <summary>
        /// Wystawienie rachunku, posumowanie kwot i przygotowanie do oczekiwania na płatność.
        /// </summary>
        ZamkniecieRachunku = 2,
        ZamknijRachunek = ZamkniecieRachunku,
        Zamkniecie = ZamkniecieRachunku,
        /// <summary>
        /// This alias has value 2 despite its name. It is handled as closing the bill, not as
        /// WyjscieZRachunku (7).
        /// </summary>
        WyjscieZRachunkuiWyslijPolecenieDoPOSa = ZamkniecieRachunku,

        /// <summary>
        /// Przywrócenie rachunku do stanu początkowego, ustawienie typu otwarcia na typ realizowany z poziomu sali, a seryjnie anulowanie wszystkich pozycji.
        /// </summary>
        StornoCalosci = 3,
        Storno = StornoCalosci,
        StornujRachunek = StornoCalosci,

        /// <summary>
        /// Zmiana typu otwarcia, w sytuacji gdy rachunek nie ma potwierdzonych pozycji i nie ma zapłacenia rachunku.
        /// </summary>
        ZmianaTypuOtwarcia = 4,
        /// <summary>
        /// ZmianaStolika shares value 4 with ZmianaTypuOtwarcia, so a receiver cannot tell the two
        /// apart.
        /// </summary>
        ZmianaStolika = ZmianaTypuOtwarcia,

        /// <summary>
        /// Łączenie rachunków w obrębie jednego stanowiska sprzedaży.
        /// </summary>
        LaczenieRachunkow = 5,

        /// <summary>
        /// Dzielenie rachunków w obrębie jednego stanowiska sprzedaży.
        /// </summary>
        DzielenieRachunkow = 6,

        /// <summary>
        /// Wyjście z rachunku - ekran główny Salowego.
        /// </summary>
        WyjscieZRachunku = 7,
        WyjsciezRachunku = WyjscieZRachunku,
        OdlozRachunek = WyjscieZRachunku,

        /// <summary>
        /// Zapisanie opisu dla rachunku w oparciu o ustawienia wymagalności n typie otwarcia rachunku. 
        /// </summary>
        ZapisanieOpisuZdefiniowanego = 10,

        /// <summary>
        /// Pytanie o dostępnych gości hotelowych.
        /// </summary>
        PytanieoGosciHotelowych = 50,
        /// <summary>
        /// Value 51 has no alias. It follows the hotel guest query at 50.
        /// </summary>
        KsiegowanieWHotelu = 51, //Zapis rachunku do hotelu - f4

        /// <summary>
        /// Dodanie pozycji na rachunek.
        /// </summary>
        DodaniePozycji = 100,

        /// <summary>
        /// Anulowanie pozycji na rachunku. Anulowanie wszelkich pozycji z poziomu obsługi.
        /// </summary>
        StornoPozycji = 101,
        SkasujLinijkę = StornoPozycji,
        UsunLinijke = StornoPozycji,

        /// <summary>
        /// Zmiana ilości dla dodania linijki na rachunku.
        /// </summary>
        ZmianaIlosci = 102,
        ZmienIlosc = ZmianaIlosci,

        /// <summary>
        /// Definiuje opis, w przypadku gdy dana pozycja została podpisana na rachunku.
        /// </summary>
        DodanieOpisu = 103,
        ZmianaOpisu = DodanieOpisu,
        ZmienOpis = DodanieOpisu,

        /// <summary>
        /// Zdefiniowanie rabatu wybranej linijki rachunku.
        /// </summary>
        RabatDoLinijki = 104,
        ZmianaRabatu = RabatDoLinijki,
        ZmienRabat = RabatDoLinijki,

        /// <summary>
        /// Skasowanie rabatu wybranej linijki rachunku.
        /// </summary>
        UsunRabatDoLinijki = 105,

        /// <summary>
        /// Zmiana kolejności wykonania pozycji kuchennej na oczekiwaniu na wydruk.
        /// </summary>
        ZmienKolejnoscSerwowania = 106,
        /// <summary>
        /// Attribute changes share 106 with the serving order change and arrive as the same
        /// command.
        /// </summary>
        ZmianaAtrybutów = ZmienKolejnoscSerwowania,
        ZmienAtrybutyPozycji = ZmienKolejnoscSerwowania,

        /// <summary>
        /// Dodanie nowej pozycji zapisanej offline (pozycja przesłana w całości, z tymczasowym ID).
        /// </summary>
        DodaniePozycjiSerializacja = 107,
        DodajLinijkę = DodaniePozycjiSerializacja,
        DodajLinijke = DodaniePozycjiSerializacja,
        /// <summary>
        /// Alias of 107, the variant that carries the whole line with a temporary ID.
        /// </summary>
        PostujLinieBezposrednio = DodaniePozycjiSerializacja,

        /// <summary>
        /// Wydanie pozycji.
        /// </summary>
        WydaniePozycji = 108,

        /// <summary>
        /// Oznaczenie pozycji jako wydrukowanej.
        /// </summary>
        ZmianaPozycjiNaWydrukowana = 109,

        /// <summary>
        /// Wydruk rachunku wstępnego.
        /// </summary>
        WydrukRachunkuWstepnego = 150,
        /// <summary>
        /// Both aliases resolve to 150, the preliminary bill print.
        /// </summary>
        WyslaniePoleceniaDoPOSawyjsciow1rachunek = WydrukRachunkuWstepnego,
        ZmianaStatusuRachunkuNaWstepny = WydrukRachunkuWstepnego,

        /// <summary>
        /// Wysłanie ustawienia operacji informującej o odczytaniu wiadomości.
        /// </summary>
        OdczytajWiadomosc = 151,
        /// <summary>
        /// Alias of 151. Confirming and reading a message are the same command.
        /// </summary>
        Potwierdź = OdczytajWiadomosc,

        /// <summary>
        /// Pakiet testowy - sprawdzenie połączenia z serwerem.
        /// </summary>
        TestowyPakiet = 200
    }
}
