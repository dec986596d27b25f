namespace TelraLia
{
    /// <summary>
    /// Zdefiniowany opis do kuchni.
    /// </summary>
    public class OpisDoKuchni
    {
        /// <summary>
        /// ID kategorii, dla której opis jest dostępny.
        /// </summary>
        public int KAT_ID { get; set; }

        /// <summary>
        /// Treść opisu.
        /// </summary>
        public string Opis { get; set; }
    }
}
