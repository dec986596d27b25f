namespace DrariDex.SystemyZewnetrzne
{
    /// <summary>
    /// Obciążenie HotelGate24 wraz z linijką rachunku, z której powstało.
    /// </summary>
    public class HotelGate24ObciazenieDoListy
    {
        /// <summary>
        /// Dane obciążenia.
        /// </summary>
        public HotelGate24Obciazenie Dane { get; set; }

        /// <summary>
        /// ID linijki rachunku.
        /// </summary>
        public long DSLID { get; set; }

        /// <summary>
        /// Wynik wysłania obciążenia.
        /// </summary>
        public int Wynik { get; set; }
    }
}
