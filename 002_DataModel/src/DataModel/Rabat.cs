namespace TelraLia
{
    /// <summary>
    /// Informacje o rabacie.
    /// </summary>
    public class Rabat
    {
        /// <summary>
        /// ID rabatu.
        /// </summary>
        public int FRB_ID { get; set; }

        /// <summary>
        /// Numer rabatu.
        /// </summary>
        public int FRB_Nr { get; set; }

        /// <summary>
        /// Skrót nazwy rabatu.
        /// </summary>
        public string FRB_Skrot { get; set; }

        /// <summary>
        /// Nazwa rabatu.
        /// </summary>
        public string FRB_Nazwa { get; set; }

        /// <summary>
        /// ID typu rabatu.
        /// </summary>
        public int FRB_FRTID { get; set; }

        /// <summary>
        /// Wartość procentowa rabatu.
        /// </summary>
        public decimal? FRB_ProcentRabatu { get; set; }

        /// <summary>
        /// Stała kwota rabatu.
        /// </summary>
        public decimal? FRB_Kwota { get; set; }
        /// <summary>
        /// Unlike the percent and amount above, which are nullable so a missing value stays
        /// distinct from 0, this string gets no default and stays null until set.
        /// </summary>
        public string FRB_Opis { get; set; }

        /// <summary>
        /// Informuje czy rabat jest przypisany do jakiejkolwiek spotkania specjalnego.
        /// </summary>
        public bool FRB_CzyPrzypisanyDoSSP { get; set; }

        /// <summary>
        /// Informuje czy rabat jest zastrzeżony.
        /// </summary>
        public bool FRB_CzyZastrzezony { get; set; }
    }
}
