namespace TelraLia
{
    /// <summary>
    /// Artykuł dostępny do sprzedaży na stanowisku.
    /// </summary>
    public class Artykul
    {
        /// <summary>
        /// ID artykułu.
        /// </summary>
        public int ART_ID { get; set; }

        /// <summary>
        /// Numer artykułu.
        /// </summary>
        public int ART_Nr { get; set; }

        /// <summary>
        /// Skrót nazwy artykułu.
        /// </summary>
        public string ART_Skrot { get; set; }

        /// <summary>
        /// Nazwa artykułu.
        /// </summary>
        public string ART_Nazwa { get; set; }

        /// <summary>
        /// Opis artykułu.
        /// </summary>
        public string ART_Opis { get; set; }

        /// <summary>
        /// Rodzaj artykułu (2 - zestaw, 3 - pizza).
        /// </summary>
        public int ART_ARRID { get; set; }

        /// <summary>
        /// Cena katalogowa.
        /// </summary>
        public decimal ART_CenaKatalogowa { get; set; }

        /// <summary>
        /// Informacja, czy cena jest podawana przy sprzedaży.
        /// </summary>
        public bool ART_CzyCenaOtwarta { get; set; }

        /// <summary>
        /// Ilość miejsc po przecinku dla ilości sprzedaży.
        /// </summary>
        public int? ART_PrecyzjaSprzedazy { get; set; }

        /// <summary>
        /// Kolor klawisza artykułu (ARGB).
        /// </summary>
        public int? ART_Kolor { get; set; }

        /// <summary>
        /// Informacja, czy sprzedaż artykułu jest zastrzeżona (wymaga uprawnienia).
        /// </summary>
        public bool? CzySprzedazZastrzezona { get; set; }

        /// <summary>
        /// Cena sprzedaży wyliczona z cennika.
        /// </summary>
        public decimal CenaSprzedazy { get; set; }
    }
}
