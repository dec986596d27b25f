namespace TelraLia
{
    /// <summary>
    /// Informacja o wykonaniu dowolnej operacji.
    /// </summary>
    public class WynikOperacji
    {
        /// <summary>
        /// Defaults are Wartosc 0, Wynik false and OpisBledu empty (field initializer below), so a
        /// new result reads as failed until Wynik is set.
        /// </summary>
        private long m_Wartosc;
        private bool m_Wynik;

        /// <summary>
        /// ID lub inna konieczna informacja o przebiegu wykonywanej operacji.
        /// </summary>
        public long Wartosc { get { return m_Wartosc; } set { m_Wartosc = value; } }

        /// <summary>
        /// Informuje czy dana operacje wykonana jest bezbłędnie.
        /// </summary>
        public bool Wynik { get { return m_Wynik; } set { m_Wynik = value; } }

        /// <summary>
        /// Opis błędu.
        /// </summary>
        public string OpisBledu { get { return m_OpisBledu; } set { m_OpisBledu = value; } }
        private string m_OpisBledu = string.Empty;
    }
}
