namespace TelraLia
{
    /// <summary>
    /// Klawisz menu bonowania.
    /// </summary>
    public class Klawisz
    {
        /// <summary>
        /// ID klawisza.
        /// </summary>
        public int IDKlawisza { get; set; }

        /// <summary>
        /// ID klawisza nadrzędnego.
        /// </summary>
        public int IDNadrzedny { get; set; }

        /// <summary>
        /// Typ klawisza (1 - kategoria/folder).
        /// </summary>
        public int TypKlawisza { get; set; }

        /// <summary>
        /// Dana klawisza (ID artykułu).
        /// </summary>
        public int Dana { get; set; }

        /// <summary>
        /// Dana dodatkowa klawisza.
        /// </summary>
        public int DanaDodatkowa { get; set; }

        /// <summary>
        /// Numer klawisza.
        /// </summary>
        public int Nr { get; set; }

        /// <summary>
        /// Opis (tekst) klawisza.
        /// </summary>
        public string Opis { get; set; }
    }
}
