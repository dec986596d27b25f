/*
 * Buffers log lines in memory and writes them from a dedicated foreground thread into one text
 * file per day under CommonApplicationData\ZALTAREN_Mobile. Get creates the single instance and
 * starts the thread on first use. ZapiszDoLogu stamps each line, appends it under a lock on the
 * shared list and raises Ogloszono. The worker swaps the list out under the same lock, writes
 * outside it, prunes old files at most once a day and sleeps 4 seconds when idle. Setting Stop
 * ends the loop once the list is drained, and a closing marker line is then written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace DrariDex
{
    public class Logowanie
    {
        #region Singleton
        static Logowanie m_ObiektLogowania = null;
        public static Logowanie Get
        {
            get
            {
                if (m_ObiektLogowania == null)
                {
                    m_ObiektLogowania = new Logowanie();
                    m_ObiektLogowania.Start();
                }
                return m_ObiektLogowania;
            }
        }
        #endregion

        #region Zmienne wewnętrzne
        /// <summary>
        /// Shared by caller threads and the writer thread; every access is under a lock on this
        /// list.
        /// </summary>
        List<string> DoZapisania = new List<string>();
        string SciezkaKatalogu = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ZALTAREN_Mobile";
        string m_NazwaPliku = string.Empty;
        /// <summary>
        /// The writer loop runs until this is true and the list is empty. Start and the thread
        /// itself reset it to false.
        /// </summary>
        public bool Stop;
        Thread Watek;
        #endregion

        #region Metody
        /// <summary>
        /// Metoda - Ta metoda jest uruchamiana w osobnym watku, pobiera wszystkie komunikaty do zapisania z listy "DoZapisania"
        /// następnie zapisuje je w pliku na dysku.
        /// Jezeli lista "DoZapisania" jest pusta to metoda czeka 4 sekundy i sprawdza ją ponownie, dopóki nie zostanie ustawiona flaga Stop.
        /// </summary>
        void ZapisDoLoguPlikowego()
        {

            StreamWriter swStream = null;
            string Plik = string.Empty;
            DateTime dtData = DateTime.Today;
            DateTime dtSprawdz = DateTime.MinValue;
            Stop = false;
            int ile = 0;
            string[] Tablica = new string[0];
            // The loop continues after Stop is set until buffered lines are written, so nothing
            // queued before Stop is lost. When the list is idle, the 4-second sleep means Stop may
            // be noticed up to 4 seconds later.
            while (!Stop || DoZapisania.Count > 0)
            {
                {
                    Tablica = new string[0];
                    // Copying and clearing under the lock lets ZapiszDoLogu continue while the
                    // file is written outside it.
                    lock (DoZapisania)
                    {
                        ile = DoZapisania.Count;
                        if (ile > 0)
                        {
                            Tablica = new string[ile];
                            DoZapisania.CopyTo(0, Tablica, 0, ile);
                            DoZapisania.Clear();
                        }
                    }

                    if (Tablica.Length > 0)
                    {
                        dtData = DateTime.Today;
                        // dtSprawdz holds the time of the last cleanup, so Today minus it is
                        // positive only on the first batch and on the first batch of a new day.
                        // Cleanup therefore runs at most once a day.
                        if (dtData.Subtract(dtSprawdz).TotalDays > 0)
                        {
                            if (Directory.Exists(SciezkaKatalogu))
                            {
                                try
                                {
                                    DateTime dt = DateTime.Today;
                                    foreach (string filepath in Directory.EnumerateFiles(SciezkaKatalogu, "*.*"))
                                    {
                                        DateTime dtStworzony = File.GetCreationTime(filepath);
                                        // Every file in the folder, not only log files, is deleted
                                        // once its creation time is more than 10 days old. An
                                        // exception stops the rest of the scan.
                                        if (dt.Subtract(dtStworzony).TotalDays > 10)
                                        {
                                            File.Delete(filepath);
                                        }
                                    }
                                }
                                catch (Exception e) { }
                            }
                            dtSprawdz = DateTime.Now;
                        }
                        Plik = SciezkaKatalogu + "\\Log_" + dtData.ToString("yyyy_MM_dd") + ".txt";
                        try
                        {
                            swStream = new StreamWriter(new FileStream(Plik, FileMode.Append));
                            foreach (string strTxt in Tablica)
                            {
                                swStream.WriteLine(strTxt);
                            }
                            swStream.Close();
                        }
                        catch (Exception)
                        {
                            // On a write failure, the batch has already been removed from the
                            // list, so those lines are dropped.
                            try { swStream?.Close(); } catch (Exception) { }
                        }

                    }
                    else
                    {
                        Thread.Sleep(4000);
                    }
                }
            }
            // After the loop ends, the end marker goes to the file for dtData, the date of the
            // last batch written.
            Plik = SciezkaKatalogu + "\\Log_" + dtData.ToString("yyyy_MM_dd") + ".txt";
            try
            {
                swStream = new StreamWriter(new FileStream(Plik, FileMode.Append));
                swStream.WriteLine("KONIEC LOGOWANIA");
                swStream.Close();
            }
            catch (Exception)
            {
                try { swStream?.Close(); } catch (Exception) { }
            }


        }

        /// <summary>
        /// Metoda - Zwraca zawartość pliku z dzisiejszą datą
        /// </summary>
        /// <returns>Zwracany tekst zawiera zawartość pliku z dzisiejszą datą</returns>
        public string PobierzLog()
        {
            string Zawartosc = string.Empty;
            DateTime dtData = DateTime.Today;

            try
            {
                // On failure, including when there is no file yet for today, the exception message
                // is returned in place of the contents. Lines still buffered are not included.
                StreamReader sr = new StreamReader(SciezkaKatalogu + "\\Log_" + dtData.ToString("yyyy_MM_dd") + ".txt");
                Zawartosc = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception ex)
            {
                Zawartosc = ex.Message;
            }

            return Zawartosc;
        }

        /// <summary>
        /// Metoda - Startuje watek: ZapisDoLoguPlikowego
        /// </summary>
        public void Start()
        {
            if (!Directory.Exists(SciezkaKatalogu))
            {
                try
                {
                    Directory.CreateDirectory(SciezkaKatalogu);
                }
                catch (Exception) { }
            }

            try
            {
                Stop = false;
                Watek = new Thread(ZapisDoLoguPlikowego);
                Watek.Name = "ZapisDoLoguPlikowego";
                // A foreground thread keeps the process alive until Stop is set and the loop
                // finishes.
                Watek.IsBackground = false;
                Watek.Priority = ThreadPriority.BelowNormal;
                Watek.Start();
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Raised from ZapiszDoLogu with the stamped line as sender while the list lock is held.
        /// Handlers therefore run on the caller's thread and delay the writer's next swap.
        /// </summary>
        public event EventHandler Ogloszono;
        /// <summary>
        /// Metoda - Ta metoda wprowadza komunikaty do listy "DoZapisania"
        /// </summary>
        /// <param name="Tekst">Tekst do zapisania</param>
        public void ZapiszDoLogu(string Tekst)
        {
            lock (DoZapisania)
            {
                // The millisecond timestamp is taken at call time, not when the line reaches the
                // file.
                string s = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + Tekst;
                DoZapisania.Add(s);
                if (Ogloszono != null)
                {
                    Ogloszono(s, EventArgs.Empty);
                }
            }
        }
        #endregion
    }
}
