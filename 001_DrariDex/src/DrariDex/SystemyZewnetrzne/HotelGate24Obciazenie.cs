namespace DrariDex.SystemyZewnetrzne
{
    /// <summary>
    /// Obciążenie konta gościa w systemie hotelowym HotelGate24 (jedna pozycja rachunku).
    /// </summary>
    public class HotelGate24Obciazenie
    {
        /// <summary>
        /// ID waluty.
        /// </summary>
        public int CurrencyId { get; set; }

        /// <summary>
        /// Cena.
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Rodzaj ceny (1 - netto).
        /// </summary>
        public int PriceType { get; set; }

        /// <summary>
        /// Ilość.
        /// </summary>
        public decimal Count { get; set; }

        /// <summary>
        /// Stawka VAT jako ułamek (0.08 = 8%).
        /// </summary>
        public decimal VatRatePercentage { get; set; }

        /// <summary>
        /// Nazwa pozycji.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Lokalne ID pozycji.
        /// </summary>
        public int LocalId { get; set; }

        /// <summary>
        /// ID gościa hotelowego.
        /// </summary>
        public int HotelGuestId { get; set; }

        /// <summary>
        /// ID pozycji sprzedaży w HotelGate24 (numer z kategorii hotelowej).
        /// </summary>
        public int SellableItemId { get; set; }
    }
}
