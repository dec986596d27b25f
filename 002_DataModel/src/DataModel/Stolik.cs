namespace TelraLia
{
    /// <summary>
    /// Podstawowe informacje o stoliku.
    /// </summary>
    public class Stolik
    {
        /// <summary>
        /// ID stolika.
        /// </summary>
        public int STO_ID { get; set; }

        /// <summary>
        /// Numer stolika.
        /// </summary>
        public int STO_Nr { get; set; }

        /// <summary>
        /// Skrócona nazwa stolika.
        /// </summary>
        public string STO_Skrot { get; set; }

        /// <summary>
        /// Nazwa stolika.
        /// </summary>
        public string STO_Nazwa { get; set; }

        /// <summary>
        /// ID układu stolików, do którego przypisany jest stolik.
        /// </summary>
        public int STO_UKSID { get; set; }

        /// <summary>
        /// Kształt stolika.
        /// </summary>
        public int STO_Ksztalt { get; set; }

        /// <summary>
        /// Ilość miejsc przy stoliku.
        /// </summary>
        public int STO_LiczbaMiejsc { get; set; }

        /// <summary>
        /// Współrzędna X stolika na układzie stolików.
        /// </summary>
        public int STO_X { get; set; }

        /// <summary>
        /// Współrzędna Y stolika na układzie stolików.
        /// </summary>
        public int STO_Y { get; set; }

        /// <summary>
        /// Zdefiniowany kąt o który jest stolik wychylony.
        /// </summary>
        public float STO_KAT { get; set; }

        /// <summary>
        /// Wysokość stolika. Ta wartość nie powinna być wykorzystywana, bo jest to właściwość niezależna od OPR (aplikacji).
        /// </summary>
        public int STO_Wysokosc { get; set; }

        /// <summary>
        /// Szerokość stolika. Ta wartość nie powinna być wykorzystywana, bo jest to właściwość niezależna od OPR (aplikacji).
        /// </summary>
        public int STO_Szerokosc { get; set; }
        /// <summary>
        /// Colour as an int, like STO_KolorKrzeselek and Rachunek.Kolor. No encoding is fixed in
        /// this class.
        /// </summary>
        public int STO_Kolor { get; set; }
        /// <summary>
        /// Typed as object, so it may hold null, a boxed number or whatever the source supplied.
        /// Check the runtime type before converting it. XML serialization writes an object property
        /// with an xsi:type attribute and handles only types it knows.
        /// </summary>
        public object STO_OGTID { get; set; }

        /// <summary>
        /// Informacja, czy stolikiem można swobodnie przesuwać na układzie stolika, czy musi zachować rozmieszczenie docelowe - domyślne.
        /// </summary>
        public bool STO_CzyRozmieszczenieReczne { get; set; }

        /// <summary>
        /// Liczba miejsc, w kierunku północnym, w przypadku wielomiejscowego stolika.
        /// </summary>
        public int STO_Gora { get; set; }

        /// <summary>
        /// Liczba miejsc, w kierunku południowym, w przypadku wielomiejscowego stolika.
        /// </summary>
        public int STO_Dol { get; set; }

        /// <summary>
        /// Liczba miejsc, w kierunku zachodnim, w przypadku wielomiejscowego stolika.
        /// </summary>
        public int STO_Lewo { get; set; }

        /// <summary>
        /// Liczba miejsc, w kierunku wschodnim, w przypadku wielomiejscowego stolika.
        /// </summary>
        public int STO_Prawo { get; set; }

        /// <summary>
        /// Kolor krzeselek przy stoliku.
        /// </summary>
        public int STO_KolorKrzeselek { get; set; }

        /// <summary>
        /// Nazwa układu stolików - na którym jest stolik.
        /// </summary>
        public string UKS_Nazwa { get; set; }

        /// <summary>
        /// Informuje czy układ stolikowy jest domyślny.
        /// </summary>
        public bool UKS_CzyDomyslny { get; set; }

        /// <summary>
        /// ID podkładu obrazka dla układu stolików.
        /// </summary>
        public int UKS_PodkladObrazkaID { get; set; }
    }
}
