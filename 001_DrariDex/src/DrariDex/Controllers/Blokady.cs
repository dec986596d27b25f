/*
 * Keeps an in-memory table of locks, keyed by DSRID and each owned by one STAID, behind a single
 * lazily created instance. Get creates the instance on first use and starts a background thread.
 * Once a minute that thread drops every lock whose Czas is two or more minutes old. Aktualizuj
 * refreshes Czas to keep a lock alive, and Usun releases a lock early. Every access to ListaBlokad
 * is serialized by locking the list object itself.
 */
using System;
using System.Linq;
using System.Threading;

namespace DrariDex.Controllers
{
    public class Blokady
    {
        public Blokady()
        {
        }

        private Thread WatekCzyszczenia;
        private bool CzyStop;
        private static Blokady m_Obiekt;
        private static readonly object m_Zamek = new object();
        public static Blokady Get
        {
            get
            {
                lock (m_Zamek)
                {
                    if (m_Obiekt == null)
                    {
                        m_Obiekt = new Blokady();
                        // The cleanup thread is started as part of first creation, so callers of
                        // Get never need to call Start themselves.
                        m_Obiekt.Start();
                    }
                }
                return m_Obiekt;
            }
        }

        public void Usun(long DSRID)
        {
            try
            {
                lock (ListaBlokad)
                {
                    ListaBlokad.Remove(DSRID);
                }
            }
            catch (Exception)
            {
            }
        }
        public void Aktualizuj(long DSRID)
        {
            lock (ListaBlokad)
            {
                if (ListaBlokad.Keys.Contains(DSRID))
                {
                    ListaBlokad[DSRID].Czas = DateTime.Now;
                }
            }
        }
        /// <summary>
        /// Returns true when the DSRID was free and is now locked for this STAID, or when the same
        /// STAID already holds it. A lock held by another station gives false and is left
        /// unchanged.
        /// </summary>
        public bool Dodaj(long DSRID, int STAID)
        {
            Logowanie.Get.ZapiszDoLogu("Start blokady DSRID :" + DSRID + " STAID :" + STAID);
            TelraLia.Blokada B = null;
            lock (ListaBlokad)
            {
                if (!ListaBlokad.TryGetValue(DSRID, out B))
                {
                    B = new TelraLia.Blokada(DSRID, STAID);
                    ListaBlokad.Add(DSRID, B);
                    return true;
                }

                return B.STAID == STAID;
            }
        }

        private void Czysc()
        {
            CzyStop = false;
            while (!CzyStop)
            {
                DateTime Teraz = DateTime.Now;
                System.Collections.Generic.List<long> DoUsuniecia = null;
                lock (ListaBlokad)
                {
                    // Example: a lock refreshed at 10:00 survives a pass at 10:01:59 and is
                    // removed by the first pass at or after 10:02. Because the thread sleeps a
                    // minute between passes, an unrefreshed lock can live up to about three
                    // minutes.
                    DoUsuniecia = ListaBlokad.Values.Where(X => Teraz.Subtract(X.Czas).TotalMinutes >= 2)
                                              .Select(X => X.DSRID).ToList();
                    if (DoUsuniecia != null && DoUsuniecia.Count > 0)
                    {
                        foreach (long L in DoUsuniecia)
                        {
                            ListaBlokad.Remove(L);
                        }
                    }

                }
                Thread.Sleep(60 * 1000);
            }
        }
        public void Start()
        {
            WatekCzyszczenia = new Thread(Czysc);
            WatekCzyszczenia.Priority = ThreadPriority.BelowNormal;
            // As a background thread it does not keep the process alive. Stop only sets CzyStop,
            // so the loop ends after its current sleep finishes.
            WatekCzyszczenia.IsBackground = true;
            WatekCzyszczenia.Start();
        }
        public void Stop()
        {
            CzyStop = true;
        }
        protected System.Collections.Generic.SortedList<long, TelraLia.Blokada> ListaBlokad =
            new System.Collections.Generic.SortedList<long, TelraLia.Blokada>();
    }
}
