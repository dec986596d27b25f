namespace TelraLia
{
    /// <summary>
    /// Wartość konfiguracji (semafor).
    /// </summary>
    public class KNF
    {
        /// <summary>
        /// Nazwa semafora.
        /// </summary>
        public string KNF_Nazwa { get; set; }

        /// <summary>
        /// Wartość semafora.
        /// </summary>
        public string KNF_Wartosc { get; set; }
    }
}
