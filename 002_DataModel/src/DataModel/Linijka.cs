using System;
using System.Collections.Generic;

namespace TelraLia
{
    /// <summary>
    /// Linijka (pozycja) rachunku.
    /// </summary>
    public class Linijka
    {
        /// <summary>
        /// ID linijki rachunku.
        /// </summary>
        public long DSL_ID { get; set; }

        /// <summary>
        /// ID rachunku, do którego należy linijka.
        /// </summary>
        public long DSL_DSRID { get; set; }

        /// <summary>
        /// Numer pozycji na rachunku.
        /// </summary>
        public int DSL_NrPozycji { get; set; }

        /// <summary>
        /// ID artykułu.
        /// </summary>
        public int DSL_ARTID { get; set; }

        /// <summary>
        /// Nazwa artykułu na linijce.
        /// </summary>
        public string DSL_Nazwa { get; set; }

        /// <summary>
        /// Rodzaj linijki (2 - zestaw, 3 - pizza, składniki zestawu mają własne rodzaje).
        /// </summary>
        public byte DSL_DLTID { get; set; }

        /// <summary>
        /// ID typu linijki cennika.
        /// </summary>
        public int DSL_CTLID { get; set; }

        /// <summary>
        /// Skrót typu linijki cennika.
        /// </summary>
        public string CTL_Skrot { get; set; }

        /// <summary>
        /// Ilość.
        /// </summary>
        public decimal DSL_Ilosc { get; set; }

        /// <summary>
        /// Cena sprzedaży brutto.
        /// </summary>
        public decimal DSL_CenaSprzedazyBrutto { get; set; }

        /// <summary>
        /// Cena nominalna brutto (przed rabatem).
        /// </summary>
        public decimal DSL_CenaNominalnaBrutto { get; set; }

        /// <summary>
        /// Zawartość (porcja) artykułu.
        /// </summary>
        public decimal DSL_Zawartosc { get; set; }

        /// <summary>
        /// ID formy rabatowania linijki.
        /// </summary>
        public int DSL_FRBID { get; set; }

        /// <summary>
        /// Kolejność podawania (serwowania).
        /// </summary>
        public byte DSL_KolejnoscPodawania { get; set; }

        /// <summary>
        /// Numer gościa przy stoliku.
        /// </summary>
        public byte DSL_NrGoscia { get; set; }

        /// <summary>
        /// Ilość części, na które pozycja jest krojona.
        /// </summary>
        public byte DSL_IloscCzesciKrojona { get; set; }

        /// <summary>
        /// Ilość części, na które pozycja jest dzielona (np. pizza).
        /// </summary>
        public byte DSL_IloscCzesciDzielona { get; set; }

        /// <summary>
        /// Ilość talerzy.
        /// </summary>
        public byte DSL_IloscTalerzy { get; set; }

        /// <summary>
        /// Informacja, czy pozycja została już zamówiona (wysłana do kuchni).
        /// </summary>
        public bool DSL_CzyZamowiony { get; set; }

        /// <summary>
        /// Opis dla kuchni.
        /// </summary>
        public string DSL_InformacjeDoKuchni { get; set; }

        /// <summary>
        /// Data zamówienia pozycji.
        /// </summary>
        public DateTime DSL_DataZamowienia { get; set; }

        /// <summary>
        /// Data przygotowania pozycji.
        /// </summary>
        public DateTime DSL_DataPrzygotowania { get; set; }

        /// <summary>
        /// ID linijki powiązanej (nadrzędnej), 0 gdy brak.
        /// </summary>
        public long DSL_DSLIDPowiazana { get; set; }

        /// <summary>
        /// ID linijki powiązanej w drugim stopniu (grupa zamówień, np. części pizzy).
        /// </summary>
        public long DSL_DSLID2StopienPowiazania { get; set; }

        /// <summary>
        /// Informacja, czy linijka jest potwierdzona przez serwer.
        /// </summary>
        public bool CzyPewny { get; set; }

        /// <summary>
        /// ID operatora, który dodaje linijkę.
        /// </summary>
        public int OPR_ID { get; set; }

        /// <summary>
        /// Zakodowane zmiany składników zestawu (ADD|artid|cena|zawartość|, DEL|...).
        /// </summary>
        public string Skladniki { get; set; }

        /// <summary>
        /// Składniki (podlinijki) zestawu.
        /// </summary>
        public List<Subline> sublines { get; set; }

        /// <summary>
        /// Płytka kopia linijki.
        /// </summary>
        public Linijka ShallowCopy()
        {
            return (Linijka)MemberwiseClone();
        }

        /// <summary>
        /// Zwiększenie ilości na linijce.
        /// </summary>
        public void Add(decimal IloscDodawana)
        {
            DSL_Ilosc += IloscDodawana;
        }
    }
}
