namespace TelraLia
{
    /// <summary>
    /// Stored as a byte. Values start at 1, so the default 0 matches no named result.
    /// </summary>
    public enum EnumWynikSzukaniaCeny : byte
    {
        NieMaCenyWcale = 1,
        JestCenaWInnymCzasie = 2,
        PrawidlowoZnaleziona = 3,
        /// <summary>
        /// Alias of PrawidlowoZnaleziona (3).
        /// </summary>
        DlaCennikaBieżącego = PrawidlowoZnaleziona,

        /// <summary>
        /// Brak artykułu na liście towarów.
        /// </summary>
        BrakTowaru = 4,

        /// <summary>
        /// Cena znaleziona w cenniku ogólnym (OBN), a nie w cenniku bieżącym.
        /// </summary>
        OgolnyCennikOBN = 5,

        /// <summary>
        /// Artykuł ma na pewno cenę dowolną (PBC) - cena podawana przy sprzedaży.
        /// </summary>
        WiemNaPewnoZeArtPosiadaDowolnaCenePBC = 6
    }
}
