namespace TelraLia
{
    /// <summary>
    /// Informacja o uprawnieniach.
    /// </summary>
    public class Uprawnienia
    {
        /// <summary>
        /// Numer uprawnienia.
        /// </summary>
        public EnumUprawnienia Nr { get; set; }


        /// <summary>
        /// Moc uprawnienia, to głównie informacja o braku, posiadaniu, mocy wydawania autoryzacji na daną operację.
        /// </summary>
        public EnumMocUprawnien Moc { get; set; }
    }

    /// <summary>
    /// Określa moc poszczególnych uprawnień.
    /// </summary>
    public enum EnumMocUprawnien : byte
    {
        /// <summary>
        /// W bazie nie istnieje żaden wpis.
        /// </summary>
        Brak = 1,
        /// <summary>
        /// Brak starts at 1, so 0 matches no named member. Moc on a new Uprawnienia object is 0,
        /// not Brak.
        /// </summary>
        Nie = Brak,
        none = Brak,
        Blokada = Brak,

        /// <summary>
        /// Uprawnienie wymaga autoryzacji przed użyciem.
        /// </summary>
        WymagaAutoryzacji = 2,
        Tak_Haslo = WymagaAutoryzacji,

        /// <summary>
        /// Uprawnienie jest posiadane.
        /// </summary>
        Posiada = 3,
        /// <summary>
        /// ToString() of value 3 returns one of these many names, so compare power by value, never
        /// by name.
        /// </summary>
        Tak = Posiada,
        Moze = Posiada,
        Edytowanie = Posiada,
        ControlModify = Posiada,
        Edycja_wszystko = Posiada,
        Dostep = Posiada,
        Naturalne = Posiada,
        Wybrane = Posiada,
        Write = Posiada,
        Stanowiskowo = Posiada,
        Wyslac = Posiada,
        Odczyt = Posiada,

        /// <summary>
        /// Danemu stanowisku jest umożliwione udzielenie autoryzacji dla danego uprawnienia.
        /// </summary>
        MozeAutoryzowac = 4,
        /// <summary>
        /// The same applies to value 4. All these aliases are one and the same level.
        /// </summary>
        all_access = MozeAutoryzowac,
        Pelen = MozeAutoryzowac,
        Pelna = MozeAutoryzowac,
        FullControl = MozeAutoryzowac,
        Dodawanie_wszystko = MozeAutoryzowac,
        PelnyDostep = MozeAutoryzowac,
        Rozszerzone = MozeAutoryzowac,
        Globalne = MozeAutoryzowac,
        Edit = MozeAutoryzowac,
        Dowolnie = MozeAutoryzowac,
        Wszystko = MozeAutoryzowac
    }
}
