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
        /// Uprawnienie wymaga autoryzacji przed użyciem.
        /// </summary>
        WymagaAutoryzacji = 2,

        /// <summary>
        /// Uprawnienie jest posiadane.
        /// </summary>
        Posiada = 3,

        /// <summary>
        /// Danemu stanowisku jest umożliwione udzielenie autoryzacji dla danego uprawnienia.
        /// </summary>
        MozeAutoryzowac = 4
    }
}
