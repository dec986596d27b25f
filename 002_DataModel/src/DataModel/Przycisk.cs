namespace TelraLia
{
    /// <summary>
    /// Przycisk na ekranie bonowania.
    /// </summary>
    public class Przycisk
    {
        /// <summary>
        /// ID przycisku.
        /// </summary>
        public int PRZ_ID { get; set; }

        /// <summary>
        /// ID ekranu.
        /// </summary>
        public int PRZ_EKRID { get; set; }

        /// <summary>
        /// ID ekranu nadrzędnego.
        /// </summary>
        public int PRZ_EKRIDParent { get; set; }

        /// <summary>
        /// ID artykułu.
        /// </summary>
        public int PRZ_ARTID { get; set; }

        /// <summary>
        /// ID kategorii.
        /// </summary>
        public int PRZ_KATID { get; set; }

        /// <summary>
        /// ID obrazka.
        /// </summary>
        public int PRZ_OBRID { get; set; }

        /// <summary>
        /// Opis przycisku.
        /// </summary>
        public string PRZ_Opis { get; set; }

        /// <summary>
        /// Kolor przycisku (ARGB).
        /// </summary>
        public int PRZ_Kolor { get; set; }

        /// <summary>
        /// Pozycja X.
        /// </summary>
        public int PRZ_PozycjaX { get; set; }

        /// <summary>
        /// Pozycja Y.
        /// </summary>
        public int PRZ_PozycjaY { get; set; }

        /// <summary>
        /// Szerokość.
        /// </summary>
        public int PRZ_Szerokosc { get; set; }

        /// <summary>
        /// Wysokość.
        /// </summary>
        public int PRZ_Wysokosc { get; set; }

        /// <summary>
        /// Rozmiar czcionki.
        /// </summary>
        public float PRZ_FontSize { get; set; }

        /// <summary>
        /// Informacja, czy opis jest brany z nazwy artykułu.
        /// </summary>
        public bool PRZ_CzyAutomatycznaNazwa { get; set; }
    }
}
