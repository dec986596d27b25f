/*
 * Holds the device's local LiteDB file. It keeps a queue of Rozkaz records numbered by an
 * in-memory counter, a falling counter of negative temporary ids stored in the file, and two maps
 * from a temporary id to a server id, one for bills and one for lines. Every database access runs
 * under m_Lock, so calls from several threads are serialized over the one LiteDatabase. The
 * constructor reads the highest stored Rozkaz id, so numbering continues after a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiteDB;
using Newtonsoft.Json;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Lokalna baza urządzenia (LiteDB, jeden plik): kolejka rozkazów do wysłania po powrocie połączenia,
    /// tymczasowe (ujemne) ID nadawane offline i przekodowania tych ID na ID nadane przez serwer.
    /// </summary>
    public class LiteDBHelper
    {
        private const string KolekcjaRozkazow = "rozkazy";
        private const string KolekcjaLicznikow = "liczniki";
        private const string KolekcjaPrzekodowanDSR = "przekodowaniadsr";
        private const string KolekcjaPrzekodowanDSL = "przekodowaniadsl";

        /// <summary>
        /// Guards both m_Baza and m_OstatniRozkazID; UsunBaze swaps m_Baza under this lock too.
        /// </summary>
        private readonly object m_Lock = new object();
        private readonly string m_Sciezka;
        private LiteDatabase m_Baza;
        /// <summary>
        /// Holds the last Rozkaz id given out; DodajRozkaz pre-increments it, so with 5 stored the
        /// next Rozkaz gets 6, and an empty queue starts at 0.
        /// </summary>
        private int m_OstatniRozkazID;

        public LiteDBHelper(string dbPath)
        {
            m_Sciezka = dbPath;
            m_Baza = new LiteDatabase(m_Sciezka);
            UstawRozkazID();
        }

        #region Rozkazy

        /// <summary>Rozkazy czekające na wysłanie, w kolejności dodania.</summary>
        public List<Rozkaz> Rozkazy()
        {
            lock (m_Lock)
            {
                // Sorting by Id gives the order of adding, since ids only grow between resets.
                return m_Baza.GetCollection<Rozkaz>(KolekcjaRozkazow).FindAll().OrderBy(x => x.Id).ToList();
            }
        }

        public void DodajRozkaz(Rozkaz R)
        {
            lock (m_Lock)
            {
                // Any Id the caller set is overwritten; LiteDB maps the Id property to the
                // document _id, which both delete methods use.
                R.Id = ++m_OstatniRozkazID;
                m_Baza.GetCollection<Rozkaz>(KolekcjaRozkazow).Insert(R);
            }
        }

        public void DeleteRozkaz(int id)
        {
            lock (m_Lock)
            {
                m_Baza.GetCollection<Rozkaz>(KolekcjaRozkazow).Delete(id);
            }
        }

        public void DeleteRozkaz(List<int> ids)
        {
            lock (m_Lock)
            {
                var kolekcja = m_Baza.GetCollection<Rozkaz>(KolekcjaRozkazow);
                foreach (int id in ids)
                {
                    kolekcja.Delete(id);
                }
            }
        }

        /// <summary>Kolejne ID rozkazów liczone od największego zapisanego.</summary>
        public void UstawRozkazID()
        {
            lock (m_Lock)
            {
                var kolekcja = m_Baza.GetCollection<Rozkaz>(KolekcjaRozkazow);
                m_OstatniRozkazID = kolekcja.Count() > 0 ? kolekcja.Max(x => x.Id) : 0;
            }
        }

        /// <summary>Usuwa rozkazy z innej zmiany niż bieżąca (gdy zmiana jest znana).</summary>
        public void WywalStareRozkazy()
        {
            long zmiana = Stale.IDZmiany;
            // A shift id of 0 or below is treated as unknown, and nothing is deleted.
            if (zmiana <= 0) return;
            lock (m_Lock)
            {
                m_Baza.GetCollection<Rozkaz>(KolekcjaRozkazow).DeleteMany(x => x.IDZmiany != zmiana);
            }
        }

        /// <summary>Usuwa jeszcze niewysłane dodanie linijki DSLID; true, gdy takie było.</summary>
        public bool UsunRozkazDodaniaLinijki(long dslId)
        {
            lock (m_Lock)
            {
                var kolekcja = m_Baza.GetCollection<Rozkaz>(KolekcjaRozkazow);
                bool usunieto = false;
                // ToList reads all matching records before any delete, so the loop does not walk a
                // collection it is changing.
                foreach (var R in kolekcja.FindAll().Where(x => x.POB_Polecenie == EnumRodzajOperacji.DodajLinijke).ToList())
                {
                    Linijka L = null;
                    try
                    {
                        L = JsonConvert.DeserializeObject<Linijka>(R.POB_Dane);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "UsunRozkazDodaniaLinijki");
                    }
                    if (L != null && L.DSL_ID == dslId)
                    {
                        // Every queued add for that line is removed, and a single successful
                        // delete is enough to return true; a payload that cannot be parsed is
                        // kept.
                        usunieto |= kolekcja.Delete(R.Id);
                    }
                }
                return usunieto;
            }
        }

        #endregion

        #region ID offline

        /// <summary>Kolejne tymczasowe ID (ujemne) dla rachunku lub linijki założonej offline.</summary>
        public long FakeID
        {
            get
            {
                lock (m_Lock)
                {
                    var liczniki = m_Baza.GetCollection(KolekcjaLicznikow);
                    var licznik = liczniki.FindById("FakeID");
                    // The first call returns -1, later ones one less than the stored value: stored
                    // -3 gives -4, which is saved back so the sequence survives a restart.
                    long wartosc = licznik == null ? -1 : licznik["Wartosc"].AsInt64 - 1;
                    liczniki.Upsert(new BsonDocument { ["_id"] = "FakeID", ["Wartosc"] = wartosc });
                    return wartosc;
                }
            }
        }

        public void DodajPrzekodowanieDSR(PrzekodowanieOffline P)
        {
            DodajPrzekodowanie(KolekcjaPrzekodowanDSR, P);
        }

        public void DodajPrzekodowanieDSL(PrzekodowanieOffline P)
        {
            DodajPrzekodowanie(KolekcjaPrzekodowanDSL, P);
        }

        /// <summary>ID nadane przez serwer dla tymczasowego ID; gdy nieznane - to samo ID.</summary>
        public long ZnajdzPrzekodowanieDSR(long Stare)
        {
            return ZnajdzPrzekodowanie(KolekcjaPrzekodowanDSR, Stare);
        }

        public long ZnajdzPrzekodowanieDSL(long Stare)
        {
            return ZnajdzPrzekodowanie(KolekcjaPrzekodowanDSL, Stare);
        }

        private void DodajPrzekodowanie(string kolekcja, PrzekodowanieOffline P)
        {
            lock (m_Lock)
            {
                // Entries are keyed by the temporary id, so mapping the same id again replaces the
                // earlier server id.
                m_Baza.GetCollection(kolekcja).Upsert(new BsonDocument { ["_id"] = P.Stare, ["Nowe"] = P.Nowe });
            }
        }

        private long ZnajdzPrzekodowanie(string kolekcja, long Stare)
        {
            lock (m_Lock)
            {
                var doc = m_Baza.GetCollection(kolekcja).FindById(Stare);
                // An id with no entry comes back unchanged: 123 gives 123, while -2 mapped to 881
                // gives 881.
                return doc == null ? Stare : doc["Nowe"].AsInt64;
            }
        }

        #endregion

        /// <summary>Kasuje plik bazy i zakłada pustą.</summary>
        public bool UsunBaze()
        {
            lock (m_Lock)
            {
                // The database is disposed before its file is deleted; the "-log" file beside it
                // goes too, so /x/baza.db also removes /x/baza-log.db.
                m_Baza.Dispose();
                File.Delete(m_Sciezka);
                string log = Path.Combine(Path.GetDirectoryName(m_Sciezka) ?? string.Empty, Path.GetFileNameWithoutExtension(m_Sciezka) + "-log" + Path.GetExtension(m_Sciezka));
                File.Delete(log);
                m_Baza = new LiteDatabase(m_Sciezka);
                // The new file holds no Rozkaz records and no FakeID counter, so the next Rozkaz
                // gets 1 and the next FakeID gets -1.
                m_OstatniRozkazID = 0;
                return true;
            }
        }
    }
}
