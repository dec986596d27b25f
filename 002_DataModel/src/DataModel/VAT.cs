namespace TelraLia
{
    /// <summary>
    /// Informacja o zdefiniowanej stawce VAT.
    /// </summary>
    public class VAT
    {
        /// <summary>
        /// Kod VAT.
        /// </summary>
        public byte ID;

        /// <summary>
        /// Wartość procentowa stawki VAT.
        /// </summary>
        public decimal Procent;

        /// <summary>
        /// Informuje czy wskazana stawka VAT jest podlegna czy nie jest podlega.
        /// </summary>
        public bool CzyNiePodlega;

        /// <summary>
        /// Informuje czy wskazana stawka VAT jest zwolniona czy nie zwolniona.
        /// </summary>
        public bool CzyZwolniona;

        /// <summary>
        /// Konstruktor bezparametryczny dla obiektu stawki VAT. Tworzy domyślną stawką 0%.
        /// </summary>
        public VAT()
        {
            // The result is ID 0 at 0% with both flags false. That is a taxable 0% rate, not an
            // exempt rate and not one outside VAT.
            ID = 0;
            Procent = 0;
            CzyNiePodlega = false;
            CzyZwolniona = false;
        }

        /// <summary>
        /// Konstruktor parametryczny dla obiektu stawki VAT. 
        /// </summary>
        /// <param name="pID">Kod VAT</param>
        /// <param name="pProcent">Stawka procentowa VAT</param>
        /// <param name="pCzyNiePodlega">Informuje czy stawka jest podlega czy nie.</param>
        /// <param name="pCzyZwolniona">Informuje czy stawka jest zwolniona czy nie.</param>
        public VAT(byte pID, decimal pProcent, bool pCzyNiePodlega, bool pCzyZwolniona)
        {
            // Stored as given with no range check. The two flags may both be true.
            ID = pID;
            Procent = pProcent;
            CzyNiePodlega = pCzyNiePodlega;
            CzyZwolniona = pCzyZwolniona;
        }
    }
}
