namespace TelraLia
{
    /// <summary>
    /// Ekran (układ) przycisków bonowania.
    /// </summary>
    public class Ekran
    {
        /// <summary>
        /// ID ekranu.
        /// </summary>
        public int EKR_ID { get; set; }

        /// <summary>
        /// Nazwa ekranu.
        /// </summary>
        public string EKR_Nazwa { get; set; }

        /// <summary>
        /// Szerokość ekranu.
        /// </summary>
        public int EKR_Szerokosc { get; set; }

        /// <summary>
        /// Wysokość ekranu.
        /// </summary>
        public int EKR_Wysokosc { get; set; }
    }
}
