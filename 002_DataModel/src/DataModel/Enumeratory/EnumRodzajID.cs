namespace TelraLia.Enumeratory
{
    /// <summary>
    /// Określa rodzaj identyfikatora (kodu kreskowego) używanego do sprzedaży / dostawy
    /// </summary>
    public enum EnumRodzajID : byte
    {
        /// <summary>
        /// Brak
        /// </summary>
        Brak = 0,
        /// <summary>
        /// Dokument sprzedazy z rachunku. Etykieta X.
        /// Identyfikator X-Forma-Rabat-Pozycja.ID-Walor.Kwota-Ilosc.Cena
        /// </summary>
        DSR = 1,
        /// <summary>
        /// Dokument sprzedazy na pozycji. Etykieta Y.
        /// Identyfikator Y-Forma-Rabat-Pozycja.ID-Walor.Kwota-Ilosc.Cena
        /// </summary>
        DSL = 2
    }
}
