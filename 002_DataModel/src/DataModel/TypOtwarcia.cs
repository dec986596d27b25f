namespace TelraLia
{
    /// <summary>
    /// Informacja o typie otwarcia rachunku.
    /// </summary>
    public class TypOtwarcia
    {
        /// <summary>
        /// TOR_ID is a byte, matching Rachunek.TOR_ID, so opening type IDs must stay within 0–255.
        /// TOR_EKRID starts at 0 like the other numeric fields.
        /// </summary>
        private int m_TOR_EKRID;

        /// <summary>
        /// ID typu.
        /// </summary>
        public byte TOR_ID { get; set; }

        /// <summary>
        /// Skrócony skrót typu.
        /// </summary>
        public string TOR_Skrot { get; set; }

        /// <summary>
        /// Nazwa typu otwarcia.
        /// </summary>
        public string TOR_Nazwa { get; set; }

        /// <summary>
        /// ID rabatu domyślnego dla typu otwarcia.
        /// </summary>
        public int TOR_FRBID { get; set; }

        /// <summary>
        /// Kolor typu otwarcia.
        /// </summary>
        public int TOR_Kolor { get; set; }

        /// <summary>
        /// Informuje czy dany typ otwarcia rachunku wymaga wskazania stolika.
        /// </summary>
        public bool TOR_CzyWymagaWskazaniaStolika { get; set; }

        /// <summary>
        /// Informuje czy dany typ otwarcia rachunku wymaga wskazania grupy osób.
        /// </summary>
        public bool TOR_CzyGrupowy { get; set; }

        /// <summary>
        /// Informuje czy dany typ otwarcia rachunku na wynos.
        /// </summary>
        public bool TOR_CzyNaWynos { get; set; }

        /// <summary>
        /// Informuje czy dany typ otwarcia rachunku na kartę.
        /// </summary>
        public bool TOR_CzyNaKarte { get; set; }

        /// <summary>
        /// Informuje czy dany typ otwarcia rachunku jest widoczny na ekranie.
        /// </summary>
        public bool TOR_CzyWidocznyNaEkranie { get; set; }

        /// <summary>
        /// Informuje czy dany typ otwarcia rachunku typu dostawa.
        /// </summary>
        public bool TOR_CzyZDostawa { get; set; }

        /// <summary>
        /// Informuje czy dany typ otwarcia rachunku wymaga wskazania kontrahenta.
        /// </summary>
        public bool TOR_CzyWymagaWskazaniaKontrahenta { get; set; }

        /// <summary>
        /// Numer domyślnej stawki VAT jaki ma być zastosowany do pozycji na rachunku.
        /// </summary>
        public byte TOR_VATNr { get; set; }

        /// <summary>
        /// Informuje czy dany typ otwarcia rachunku pozwala na opis.
        /// </summary>
        public bool TOR_CzyPozwalaNaOpis { get; set; }

        /// <summary>
        /// ID ceny powiązanej z danym typem otwarcia.
        /// </summary>
        public int TOR_CENID { get; set; }

        /// <summary>
        /// Informuje czy typ otwarcia jest dostępny.
        /// </summary>
        public bool TOR_CzyDostepny { get; set; }

        /// <summary>
        /// Informuje czy typ otwarcia rachunku typu rezerwacja.
        /// </summary>
        public bool TOR_CzyZRezerwacji { get; set; }

        /// <summary>
        /// Informuje czy typ otwarcia rachunku zastrzeżony.
        /// </summary>
        public bool TOR_CzyZastrzezony { get; set; }

        /// <summary>
        /// Informuje czy dany typ otwarcia rachunku blokuje dodawanie napiwków.
        /// </summary>
        public bool TOR_CzyBlokowacNapiwki { get; set; }

        /// <summary>
        /// Informuje czy dany typ otwarcia rachunku wymaga adnotacji w obsłudze.
        /// </summary>
        public bool TOR_CzyWymagaOpisu { get; set; }
        /// <summary>
        /// Integer with default 0. The copy count below is nullable, so "not given" (null) stays
        /// distinct from an explicit 0.
        /// </summary>
        public int TOR_Kolejnosc { get; set; }

        /// <summary>
        /// Ilość kopii wydruków rachunku.
        /// </summary>
        public int? TOR_IloscEgzemplarzyWydrukuRachunku { get; set; }

        /// <summary>
        /// ID zdefiniowanego ekranu w logicznym ekranie.
        /// </summary>
        public int TOR_EKRID { get { return m_TOR_EKRID; } set { m_TOR_EKRID = value; } }

        /// <summary>
        /// Stanowisko obsługi zdefiniowane dla danego typu otwarcia. W przypadku gdy stanowisko dzisiaj nie jest aktywne, następuje przełączenie na zdefiniowane tu od razu po otwarciu rachunku.
        /// </summary>
        public int TOR_SAUIDPrzedOtwarciem { get; set; }
    }
}
