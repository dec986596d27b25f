using System.ComponentModel;

namespace TelraLia
{
    /// <summary>
    /// Informacja o typie podlinijki zestawu. Podlinijki zestawu to informacja jaka pojawia się w serwerze cen i jest opisem głównej pozycji jaką uruchomiono.
    /// </summary>
    public enum EnumRodzajPodlinijkiZestawu : byte
    {
        /// <summary>
        /// To nie jest podlinijka zestawu a normalna oryginalna linijka sprzedaży.
        /// </summary>
        [Description("NO")]
        Brak = 0,
        /// <summary>
        /// Aliases share the value above them. The Description codes NO, ORG, ADD and DEL sit only
        /// on the first-named members, so reading the attribute through an alias name finds none.
        /// </summary>
        Puste = Brak,
        [Description("ORG")]
        Oryginalny = 1,
        Neutralny = Oryginalny,
        Normal = Oryginalny,
        Domyslna = Oryginalny,
        [Description("ADD")]
        Dodawany = 2,
        Dodaj = Dodawany,
        Dodanie = Dodawany,
        DodajOczekujaca = Dodawany,
        DoDodania = Dodawany,
        Dodatek = Dodawany,
        [Description("DEL")]
        Usuwany = 3,
        UsunNaStole = Usuwany,
        Skasowanie = Usuwany,
    }
}
