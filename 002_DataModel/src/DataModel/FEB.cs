namespace TelraLia
{
    /// <summary>
    /// Funkcja (cecha) dostępna na stanowisku.
    /// </summary>
    public class FEB
    {
        /// <summary>
        /// ID funkcji (1 - ilość, 3 - cena, 4 - nr gościa, 5 - kolejność, 6 - opóźnienie).
        /// </summary>
        public int FEB_ID { get; set; }

        /// <summary>
        /// Informacja, czy funkcja jest dostępna.
        /// </summary>
        public bool FEB_CzyDostepny { get; set; }
    }
}
