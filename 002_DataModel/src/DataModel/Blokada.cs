using System;

namespace TelraLia
{
    /// <summary>
    /// Blokada rachunku przed jednoczesną obsługą z kilku urządzeń.
    /// </summary>
    public class Blokada
    {
        /// <summary>
        /// Czas założenia lub ostatniej aktualizacji blokady.
        /// </summary>
        public DateTime Czas { get; set; }

        /// <summary>
        /// ID zablokowanego rachunku.
        /// </summary>
        public long DSRID { get; }

        /// <summary>
        /// ID stanowiska, które założyło blokadę.
        /// </summary>
        public int STAID { get; }

        /// <summary>
        /// ID operatora, który założył blokadę.
        /// </summary>
        public int OPRID { get; }

        /// <summary>
        /// Urządzenie (numer terminala), z którego założono blokadę.
        /// </summary>
        public string Urzadzenie { get; }

        public Blokada(long DSRID, int STAID)
        {
            this.DSRID = DSRID;
            this.STAID = STAID;
            Czas = DateTime.Now;
        }

        public Blokada(long DSRID, int OPRID, string Urzadzenie)
        {
            this.DSRID = DSRID;
            this.OPRID = OPRID;
            this.Urzadzenie = Urzadzenie;
            Czas = DateTime.Now;
        }
    }
}
