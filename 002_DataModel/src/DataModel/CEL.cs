namespace TelraLia
{
    /// <summary>
    /// Linijka cennika.
    /// </summary>
    public class CEL
    {
        /// <summary>
        /// ID linijki cennika.
        /// </summary>
        public int CEL_ID { get; set; }

        /// <summary>
        /// ID cennika.
        /// </summary>
        public int CEL_CENID { get; set; }

        /// <summary>
        /// ID artykułu.
        /// </summary>
        public int CEL_ARTID { get; set; }

        /// <summary>
        /// Początek obowiązywania ceny (minuty od północy).
        /// </summary>
        public short CEL_GodzinaOd { get; set; }

        /// <summary>
        /// Koniec obowiązywania ceny (minuty od północy).
        /// </summary>
        public short CEL_GodzinaDo { get; set; }

        /// <summary>
        /// Cena obowiązuje w poniedziałek.
        /// </summary>
        public bool CEL_CzyPn { get; set; }

        /// <summary>
        /// Cena obowiązuje we wtorek.
        /// </summary>
        public bool CEL_CzyWt { get; set; }

        /// <summary>
        /// Cena obowiązuje w środę.
        /// </summary>
        public bool CEL_CzySr { get; set; }

        /// <summary>
        /// Cena obowiązuje w czwartek.
        /// </summary>
        public bool CEL_CzyCz { get; set; }

        /// <summary>
        /// Cena obowiązuje w piątek.
        /// </summary>
        public bool CEL_CzyPt { get; set; }

        /// <summary>
        /// Cena obowiązuje w sobotę.
        /// </summary>
        public bool CEL_CzySo { get; set; }

        /// <summary>
        /// Cena obowiązuje w niedzielę.
        /// </summary>
        public bool CEL_CzyNd { get; set; }

        /// <summary>
        /// Zawartość (porcja).
        /// </summary>
        public decimal CEL_Zawartosc { get; set; }

        /// <summary>
        /// Cena brutto.
        /// </summary>
        public decimal CEL_Cena { get; set; }

        /// <summary>
        /// Cena netto.
        /// </summary>
        public decimal CEL_CenaNetto { get; set; }

        /// <summary>
        /// ID typu linijki cennika.
        /// </summary>
        public int? CEL_CTLID { get; set; }

        public int? CEL_KPWID { get; set; }
    }
}
