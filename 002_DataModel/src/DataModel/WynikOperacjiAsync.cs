namespace TelraLia
{
    /// <summary>
    /// Informacja o wykonaniu dowolnej operacji.
    /// </summary>
    public class WynikOperacjiAsync
    {
        /// <summary>
        /// Opis błędu.
        /// </summary>
        public string OpisBledu { get; set; }

        /// <summary>
        /// ID lub inna konieczna informacja o przebiegu wykonywanej operacji.
        /// </summary>
        public long Wynik { get; set; }

        /// <summary>
        /// Informuje czy dana operacje wykonana jest bezbłędnie.
        /// </summary>
        public bool CzyWykonanaPoprawnie { get; set; }

        /// <summary>
        /// The same defaults as WynikOperacji, but here Wynik is the long value and
        /// CzyWykonanaPoprawnie is the flag. The member names swap meaning between the two types.
        /// </summary>
        public WynikOperacjiAsync()
        {
            Wynik = 0;
            CzyWykonanaPoprawnie = false;
            OpisBledu = string.Empty;
        }
    }
}
