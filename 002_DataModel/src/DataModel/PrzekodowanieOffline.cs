namespace TelraLia
{
    /// <summary>
    /// Przekodowanie tymczasowego ID (nadanego offline) na ID nadane przez serwer.
    /// </summary>
    public class PrzekodowanieOffline
    {
        /// <summary>
        /// ID tymczasowe.
        /// </summary>
        public long Stare { get; set; }

        /// <summary>
        /// ID nadane przez serwer.
        /// </summary>
        public long Nowe { get; set; }

        public PrzekodowanieOffline()
        {
        }

        public PrzekodowanieOffline(long stare, long nowe)
        {
            Stare = stare;
            Nowe = nowe;
        }
    }
}
