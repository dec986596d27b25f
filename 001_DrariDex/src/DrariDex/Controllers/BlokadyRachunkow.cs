using System.Linq;

namespace DrariDex.Controllers
{
    /// <summary>
    /// Blokady rachunków zakładane przez operatora z danego urządzenia (api/rachunek/blokrachdod).
    /// Blokada trwa do jej usunięcia albo do wylogowania operatora.
    /// </summary>
    public class BlokadyRachunkow : Blokady
    {
        /// <summary>
        /// Start is not called on this instance, so the base class's two-minute sweep does not run
        /// here. Entries stay until Usun or UsunDlaOperatora removes them.
        /// </summary>
        private static BlokadyRachunkow m_Singleton;
        public static BlokadyRachunkow Singleton
        {
            get
            {
                if (m_Singleton == null)
                {
                    m_Singleton = new BlokadyRachunkow();
                }
                return m_Singleton;
            }
        }

        /// <summary>
        /// Zakłada blokadę rachunku. Zwraca true, gdy rachunek był wolny albo jest już zablokowany przez tego samego operatora z tego samego urządzenia.
        /// </summary>
        public bool Dodaj(long DSRID, int OPRID, string Urzadzenie)
        {
            Logowanie.Get.ZapiszDoLogu("Start blokady DSRID :" + DSRID + " OPRID :" + OPRID + " urządzenie :" + Urzadzenie);
            TelraLia.Blokada B = null;
            lock (ListaBlokad)
            {
                if (!ListaBlokad.TryGetValue(DSRID, out B))
                {
                    ListaBlokad.Add(DSRID, new TelraLia.Blokada(DSRID, OPRID, Urzadzenie));
                    return true;
                }

                // The same operator on a different device counts as someone else holding the lock.
                return B.OPRID == OPRID && B.Urzadzenie == Urzadzenie;
            }
        }

        /// <summary>
        /// Usuwa blokadę rachunku.
        /// </summary>
        public new bool Usun(long DSRID)
        {
            base.Usun(DSRID);
            return true;
        }

        /// <summary>
        /// Usuwa wszystkie blokady założone przez operatora.
        /// </summary>
        public bool UsunDlaOperatora(int OPRID)
        {
            lock (ListaBlokad)
            {
                // IDs are copied to a list before removal because the list cannot change during
                // enumeration. Returns true even when nothing was removed.
                foreach (long DSRID in ListaBlokad.Values.Where(X => X.OPRID == OPRID).Select(X => X.DSRID).ToList())
                {
                    ListaBlokad.Remove(DSRID);
                }
            }
            return true;
        }
    }
}
