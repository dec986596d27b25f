using System;
using System.Collections.Generic;

namespace TelraLia
{
    /// <summary>
    /// Informacje na temat rachunku.
    /// </summary>
    public class Rachunek
    {
        /// <summary>
        /// TZR_ID keeps 0 until a closing type is assigned. Linijki is not created in this class
        /// and stays null until set, so check it before iterating. DSR_DataOstatniejObslugi is text
        /// while DSR_DataOtwarcia is a DateTime, so the two are not directly comparable.
        /// </summary>
        private int m_TZR_ID;

        /// <summary>
        /// Informacje na temat linijki rachunku.
        /// </summary>
        public List<Linijka> Linijki { get; set; }

        /// <summary>
        /// ID rachunku.
        /// </summary>
        public long DSR_ID { get; set; }

        /// <summary>
        /// Dodatkowy opis rachunku.
        /// </summary>
        public string DSR_Opis { get; set; }

        /// <summary>
        /// ID zapisu KONTRAHENT dla rachunku.
        /// </summary>
        public int DSR_KONID { get; set; }

        /// <summary>
        /// Kolor rachunku na stole.
        /// </summary>
        public int Kolor { get; set; }

        /// <summary>
        /// Nazwisko i imię, które został przyporządkowane do rachunku.
        /// </summary>
        public string OPR_NazwiskoIIMie { get; set; }

        /// <summary>
        /// Informuje czy rachunek oczekuje na odbiór przy kuchni.
        /// </summary>
        public bool DSR_CzyGotowyDoOdbioru { get; set; }

        /// <summary>
        /// Data otwarcia rachunku.
        /// </summary>
        public DateTime DSR_DataOtwarcia { get; set; }

        /// <summary>
        /// Data ostatniej modyfikacji rachunku.
        /// </summary>
        public string DSR_DataOstatniejObslugi { get; set; }

        /// <summary>
        /// Informuje czy rachunek przekroczył dostępny czas podczas otwarcia.
        /// </summary>
        public bool DSR_CzyPrzekroczonyCzas { get; set; }

        /// <summary>
        /// ID typu otwarcia.
        /// </summary>
        public byte TOR_ID { get; set; }

        /// <summary>
        /// Cena, na podstawie której jest wyliczona cena na rachunku.
        /// </summary>
        public int CEN_ID { get; set; }

        /// <summary>
        /// ID operatora, na którym został otworzony rachunek.
        /// </summary>
        public int DSR_OPRID { get; set; }

        /// <summary>
        /// ID typu zamknięcia.
        /// </summary>
        public int TZR_ID { get { return m_TZR_ID; } set { m_TZR_ID = value; } }

        /// <summary>
        /// Kwota napiwku liczona domyślnie od rachunku.
        /// </summary>
        public decimal KwotaNapiwku { get; set; }

        /// <summary>
        /// ID formy płatności. 0 w przypadku nienadania jeszcze formy płatności.
        /// </summary>
        public int FPLID { get; set; }

        /// <summary>
        /// Informuje czy rachunek to napiwek.
        /// </summary>
        public bool DSR_CzyNapiwek { get; set; }

        /// <summary>
        /// Drugie ID formy płatności, w przypadku gdy rachunek ma wiele form płatności.
        /// </summary>
        public int DSR_FPLID2 { get; set; }

        /// <summary>
        /// Cena rachunku jaki produkty na nim zostały wycenione bez rabatów.
        /// </summary>
        public decimal DSR_CenaNominalnaBrutto { get; set; }

        /// <summary>
        /// Informuje czy wartość rachunku jest ustalona. Zwykle oznacza to zapłacenie za rachunek.
        /// </summary>
        public bool DSR_CzyWartoscUstalona { get; set; }

        /// <summary>
        /// Kwota ustalona. Zapłacona kwota za rachunek.
        /// </summary>
        public decimal DSR_WartoscUstalona { get; set; }

        /// <summary>
        /// ID rabatu przyciętego dla całego rachunku.
        /// </summary>
        public int DSR_FRBID { get; set; }

        /// <summary>
        /// ID stolika.
        /// </summary>
        public int STO_ID { get; set; }

        /// <summary>
        /// Numer stolika.
        /// </summary>
        public string STO_Nr { get; set; }

        /// <summary>
        /// Skrócona nazwa stolika.
        /// </summary>
        public string STO_Skrot { get; set; }

        /// <summary>
        /// Nr rachunku.
        /// </summary>
        public int DSR_NrRachunku { get; set; }

        /// <summary>
        /// Pełny nr rachunku na rachunku. Zwykle wraz z serią literową.
        /// </summary>
        public string DSR_NrPelny { get; set; }

        /// <summary>
        /// Kept apart from DSR_CenaNominalnaBrutto (price before discounts) and DSR_WartoscUstalona
        /// (settled amount). On a discounted or paid bill the three may differ.
        /// </summary>
        public decimal DSR_KwotaRachunku { get; set; }

        /// <summary>
        /// Czas przygotowania rachunku.
        /// </summary>
        public DateTime? DSR_CzasPrzygotowania { get; set; }

        /// <summary>
        /// Informuje czy rachunek został zapłacony.
        /// </summary>
        public bool Zaplacony { get; set; }

        /// <summary>
        /// NIP z rachunku.
        /// </summary>
        public string NIP { get; set; }

        /// <summary>
        /// Ilość gości wprowadzona na poziome rezerwacji/otwarcia rachunku.
        /// </summary>
        public decimal DSR_IloscGosci { get; set; }

        /// <summary>
        /// Opis pobytu.
        /// </summary>
        public string POB_Opis { get; set; }

        /// <summary>
        /// Zmiana wykonana na rachunku. Używane w przypadku wymiany danych z kuchnią.
        /// </summary>
        public long ts { get; set; }

        /// <summary>
        /// ID rabatu zastrzeżonego powiązany z rachunkiem.
        /// </summary>
        public int DSR_FRBIDN { get; set; }

        /// <summary>
        /// Three-state flag. Null stays distinct from false, so the unset case has to be handled
        /// rather than read as "no".
        /// </summary>
        public bool? Przejmij { get; set; }
        /// <summary>
        /// Plain counter with default 0 and no range check. It holds whatever the sender supplied.
        /// </summary>
        public int IloscRachunkowWstepnych { get; set; }

        /// <summary>
        /// Defaults to 0, which cannot be told apart from an explicit zero amount.
        /// </summary>
        public decimal KwotaFP1 { get; set; }

        /// <summary>
        /// ID operatora, który został wskazany do przekazania rachunku.
        /// </summary>
        public int DSR_OPRPrzekazany { get; set; }
    }
}
