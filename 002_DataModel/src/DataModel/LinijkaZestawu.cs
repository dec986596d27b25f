namespace TelraLia
{
    /// <summary>
    /// Składnik (linijka) zestawu.
    /// </summary>
    public class LinijkaZestawu
    {
        /// <summary>
        /// ID linijki zestawu.
        /// </summary>
        public int ZEL_ID { get; set; }

        /// <summary>
        /// ID artykułu zestawu.
        /// </summary>
        public int ART_ID { get; set; }

        /// <summary>
        /// ID artykułu składnika.
        /// </summary>
        public int ZEL_ARTID { get; set; }

        /// <summary>
        /// Nazwa składnika.
        /// </summary>
        public string ART_Nazwa { get; set; }

        /// <summary>
        /// Kolor składnika.
        /// </summary>
        public int ART_Kolor { get; set; }

        /// <summary>
        /// ID typu linijki cennika.
        /// </summary>
        public int CTL_ID { get; set; }

        /// <summary>
        /// Skrót typu linijki cennika.
        /// </summary>
        public string CTL_Skrot { get; set; }

        /// <summary>
        /// ID grupy modyfikacji, do której należy składnik.
        /// </summary>
        public int? ZGM_ID { get; set; }

        /// <summary>
        /// Maksymalna ilość składników do wybrania w grupie.
        /// </summary>
        public int ZGM_MaxIloscDoWybrania { get; set; }

        /// <summary>
        /// Ilość składnika.
        /// </summary>
        public decimal ZEL_Ilosc { get; set; }

        /// <summary>
        /// Cena składnika w zestawie.
        /// </summary>
        public decimal ZEL_Cena { get; set; }

        /// <summary>
        /// Informacja, czy składnik jest domyślnie wybrany.
        /// </summary>
        public bool ZEL_CzyWybrany { get; set; }

        /// <summary>
        /// Informacja, czy cena składnika jest dodawana do ceny zestawu.
        /// </summary>
        public bool ZEL_CzyCenaDodawanaDoCenyArtykuluSprzedawanego { get; set; }

        /// <summary>
        /// Informacja, czy cena składnika jest odejmowana od ceny zestawu.
        /// </summary>
        public bool ZEL_CzyCenaOdejmowanaOdCenyArtykuluSprzedawanego { get; set; }

        /// <summary>
        /// Informacja, czy odejmowanie może obniżyć cenę poniżej ceny sprzedaży zestawu.
        /// </summary>
        public bool ZEL_CzyCenaOdejmowanaPonizejCenySprzedazyArtykulu { get; set; }

        /// <summary>
        /// Cena składnika z cennika.
        /// </summary>
        public decimal CEL_Cena { get; set; }

        /// <summary>
        /// Zawartość składnika z cennika.
        /// </summary>
        public decimal CEL_Zawartosc { get; set; }

        /// <summary>
        /// Początek obowiązywania ceny (minuty od północy).
        /// </summary>
        public short CEL_GodzinaOd { get; set; }

        /// <summary>
        /// Koniec obowiązywania ceny (minuty od północy).
        /// </summary>
        public short CEL_GodzinaDo { get; set; }

        public bool CEL_CzyPn { get; set; }

        public bool CEL_CzyWt { get; set; }

        public bool CEL_CzySr { get; set; }

        public bool CEL_CzyCz { get; set; }

        public bool CEL_CzyPt { get; set; }

        public bool CEL_CzySo { get; set; }

        public bool CEL_CzyNd { get; set; }
    }
}
