/*
 * Keeps database and web-listener settings (server, user, password, database, address, port, HTTPS
 * and debug flags) in one lazily created instance and persists them as a DES-encrypted,
 * semicolon-separated text file. The Singleton getter creates the object and loads the file at
 * once, recording success in CzyOdczytany. Reading and writing both call mUstawKlucz first, which
 * sets the key, the IV and the two candidate file paths. A copy in the current directory is
 * preferred over the one under the common application data folder. BaseUri and RegulaPortu build
 * an address from AdresIp and Port, and SaveBaseUri and GetBaseUri keep that address under the
 * baseUri app setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Configuration;
using System.Net.Sockets;
using System.Net;

namespace DrariDex
{
    public class KonfZALTAREN
    {
        public byte RodzajProceduryZamfull;
        #region Singleton
        private static KonfZALTAREN m_Obiekt;
        /// <summary>
        /// The first access creates the instance and loads the encrypted file immediately.
        /// CzyOdczytany stays false when loading fails, so callers can tell a missing or unreadable
        /// file from a loaded one. Later accesses return the same object without rereading the
        /// file.
        /// </summary>
        public static KonfZALTAREN Singleton
        {
            get
            {
                if (m_Obiekt == null)
                {
                    m_Obiekt = new KonfZALTAREN();
                    m_Obiekt.CzyOdczytany = false;
                    if (m_Obiekt.mOdczytajKonfiguracje() == true)
                    {
                        m_Obiekt.CzyOdczytany = true;
                    }
                }
                return m_Obiekt;
            }
        }
        #endregion

        #region Konstruktor

        /// <summary>
        /// Constructing an instance directly loads nothing, and properties keep their defaults
        /// until mOdczytajKonfiguracje is called.
        /// </summary>
        public KonfZALTAREN()
        {
            
        }

        #endregion

        #region Metody

        #region BazaDanych
        public string RegulaPortu
        {
            get
            {
                return string.Format("http://{0}:{1}/", AdresIp, Port);
            }
        }
        public string BaseUri
        {
            get
            {
                if ((String.IsNullOrEmpty(AdresIp) == false) && (Port > 0))
                {
                    var schema = UseHttps ? "https" : "http";
                    return string.Format("{2}://{0}:{1}/", AdresIp, Port, schema);
                }
                return null;
            }
        }
        /// <summary>
        /// Resolves the machine's own host name through DNS and takes the first IPv4 entry in the
        /// returned order, skipping IPv6 entries. Returns an empty string when there is none.
        /// m_LokalneIP is cleared first so a result from an earlier call is not reused.
        /// </summary>
        public string LokalneIp()
        {
            m_LokalneIP = null;
            IPHostEntry host;
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    m_LokalneIP = ip;
                    break;
                }
            }
            return m_LokalneIP == null ? string.Empty : m_LokalneIP.ToString();
        }

        /// <summary>
        /// Flattens the current working directory into one upper-case token by turning ':', '\\',
        /// '%', spaces and dots into underscores. For example, C:\Program Files\App.v2 becomes
        /// C__PROGRAM_FILES_APP_V2.
        /// </summary>
        public string LokalnyKatalog
        {
            get
            {
                return Environment.CurrentDirectory.Replace(':', '_').
                    Replace('\\', '_').
                    Replace('%', '_').
                    Replace(' ', '_').
                    Replace('.', '_').
                    Trim().ToUpper();
            }
        }

        /// <summary>
        /// Ensures the ZALTAREN folder exists under the common application data folder and returns
        /// its path. If creating it fails, the result is an empty string. Path.Combine in
        /// mUstawKlucz then yields just the bare file name, which resolves against the current
        /// directory.
        /// </summary>
        public string DaneAplikacji
        {
            get
            {
                if (Directory.Exists(
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        NAZWAPODKATALOGU)) == false)
                {
                    try
                    {
                        Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                            NAZWAPODKATALOGU));
                    }
                    catch (System.Exception)
                    {
                        return "";
                    }
                }
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    NAZWAPODKATALOGU);
            }
        }

        public string NAZWAPODKATALOGU
        {
            get
            {
                return "ZALTAREN";
            }
        }

        string m_Serwer = string.Empty;
        public string Serwer
        {
            get
            {
                return m_Serwer;
            }
            set
            {
                m_Serwer = value;
            }
        }

        string m_User = string.Empty;
        public string User
        {
            get
            {
                return m_User;
            }
            set
            {
                m_User = value;
            }
        }

        string m_Haslo = string.Empty;
        public string Haslo
        {
            get
            {
                return m_Haslo;
            }
            set
            {
                m_Haslo = value;
            }
        }

        string m_Baza = string.Empty;
        public string Baza
        {
            get
            {
                return m_Baza;
            }
            set
            {
                m_Baza = value;
            }
        }

        /// <summary>
        /// An empty value is replaced on read by LokalneIp() and kept, so the lookup runs once,
        /// while assigning an empty string makes the next read resolve again. ZapiszKonfiguracje
        /// reads through this getter, so an empty address is saved as the resolved local one.
        /// </summary>
        string m_AdresIp = string.Empty;
        public string AdresIp
        {
            get
            {
                if (m_AdresIp.Length == 0)
                {
                    m_AdresIp = LokalneIp();
                }
                return m_AdresIp;
            }
            set
            {
                m_AdresIp = value;
            }
        }

        /// <summary>
        /// Stays 0 until it is set or loaded, and BaseUri returns null while it is not positive.
        /// </summary>
        int m_Port;
        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        public bool UseHttps;

        #endregion


        /// <summary>
        /// Set by the Singleton getter from the result of the first load; later calls to
        /// mOdczytajKonfiguracje do not update it.
        /// </summary>
        public bool CzyOdczytany
        {
            get { return m_CzyOdczytany;}
            set { m_CzyOdczytany = value;}
        }
        /// <summary>
        /// Stored in the file as CzyDebug:1 or CzyDebug:0.
        /// </summary>
        public bool CzyDebug
        {
            get { return m_CzyDebug; }
            set { m_CzyDebug = value; }
        }
        #region Predefiniowane

        /// <summary>
        /// Both paths stay empty until mUstawKlucz runs; m_strPlik then points under DaneAplikacji
        /// and m_strPlikLokalny under the current directory.
        /// </summary>
        protected string m_strPlik = "";
        protected string m_strPlikLokalny = "";
        
        protected string m_strKlucz = "";


        /// <summary>
        /// DES works on 8-byte blocks with an 8-byte key, hence both sizes. mUstawKlucz replaces
        /// these arrays with the values used for both reading and writing.
        /// </summary>
        private byte[] m_tab_byKlucz = new byte[8];
        private byte[] m_tab_byIV = new byte[8];

        /// <summary>
        /// The body runs once per instance, guarded by m_bKluczUstawiony, and sets the DES key and
        /// IV together with both file paths. Reader and writer must share the same key and file, so
        /// both public methods call this first. The paths are fixed at the first call, so a later
        /// change of the current directory does not move them.
        /// </summary>
        private void mUstawKlucz()
        {
            if (m_bKluczUstawiony == true)
            {
                return;
            }
            if (m_tab_byKlucz == null)
            {
                m_tab_byKlucz = new byte[8];
            }

            m_tab_byKlucz = new Byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 };

            if (m_tab_byIV == null)
            {
                m_tab_byIV = new byte[8];
            }
            m_tab_byIV = new Byte[8] { 24, 29, 23, 24, 23, 23, 22, 26 };


            m_bKluczUstawiony = true;


            // Reading DaneAplikacji here can create the application data folder as a side effect.
            m_strPlik = Path.Combine(DaneAplikacji, "configS4Hds.dat");

            m_strPlikLokalny = Path.Combine(Environment.CurrentDirectory, "configS4Hds.dat");
        }

        #endregion

        /// <summary>
        /// Prefers the copy in the current directory when it exists and opens; otherwise it falls
        /// back to the application data copy and returns false if that is absent or cannot be
        /// opened. It decrypts with the same DES key and IV as ZapiszKonfiguracje and decodes as
        /// UTF-16 (UnicodeEncoding), which must match the writer. Any decryption error, such as a
        /// file written with another key, returns false with all properties untouched.
        /// </summary>
        public bool mOdczytajKonfiguracje()
        {
            mUstawKlucz();

            FileStream fsOdczyt = null;
            if ((m_strPlikLokalny.Length > 0) && (File.Exists(m_strPlikLokalny)))
            {
                try
                {
                    fsOdczyt = new FileStream(m_strPlikLokalny, FileMode.Open, FileAccess.Read);
                }
                catch
                {
                    // A local file that cannot be opened is not an error; the application data
                    // copy is tried next.
                    fsOdczyt = null;
                }
            }
            if (fsOdczyt == null)
            {
                if (!File.Exists(m_strPlik))
                {
                    return false;
                }
                try
                {
                    fsOdczyt = new FileStream(m_strPlik, FileMode.Open, FileAccess.Read);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            string strKonfiguracja = "";
            try
            {
                ICryptoTransform xtransf = new DESCryptoServiceProvider() { IV = m_tab_byIV, Key = m_tab_byKlucz }.CreateDecryptor();
                fsOdczyt.Position = 0;
                using (CryptoStream cs = new CryptoStream(fsOdczyt, xtransf, CryptoStreamMode.Read))
                {
                    using (StreamReader sr = new StreamReader(cs, new UnicodeEncoding()))
                    {
                        strKonfiguracja = sr.ReadToEnd();

                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // The stream is disposed on every path, including the early return from the catch.
                if (fsOdczyt != null)
                {
                    fsOdczyt.Dispose();
                }
            }
            string[] strTabKonfiguracja = strKonfiguracja.Split(';');
            // A file written by ZapiszKonfiguracje splits into nine pieces: eight entries plus the
            // empty text after the final ';'. Fewer than four pieces means the content is
            // unreadable, and nothing is assigned.
            if (strTabKonfiguracja.Length < 4)
            {
                return false;
            }
            string[] strTabWartosc = new string[0];
            // Each segment is tested against every key with independent substring checks, so the
            // order of entries in the file does not matter. Keys absent from the file keep their
            // current values.
            foreach (string strKon in strTabKonfiguracja)
            {
                if (strKon.Contains("Serwer:"))
                {
                    // Splitting at the first ':' only keeps a value that itself contains ':'
                    // whole. The Uzytkownik, Haslo, BazaDanych and AdresIp branches below do the
                    // same.
                    strTabWartosc = strKon.Split(new char[] { ':' }, 2);
                    if (strTabWartosc.Length > 1)
                    {
                        Serwer = strTabWartosc[1].Trim();
                    }
                }
                if (strKon.Contains("Uzytkownik"))
                {
                    strTabWartosc = strKon.Split(new char[] { ':' }, 2);
                    if (strTabWartosc.Length > 1)
                    {
                        User = strTabWartosc[1].Trim();
                    }
                }

                if (strKon.Contains("Haslo"))
                {
                    strTabWartosc = strKon.Split(new char[] { ':' }, 2);
                    if (strTabWartosc.Length > 1)
                    {
                        Haslo = strTabWartosc[1].Trim();
                    }
                }
                if (strKon.Contains("BazaDanych"))
                {
                    strTabWartosc = strKon.Split(new char[] { ':' }, 2);
                    if (strTabWartosc.Length > 1)
                    {
                        Baza = strTabWartosc[1].Trim();
                    }
                }
                if (strKon.Contains("AdresIp"))
                {
                    strTabWartosc = strKon.Split(new char[] { ':' }, 2);
                    if (strTabWartosc.Length > 1)
                    {
                        AdresIp = strTabWartosc[1].Trim();
                    }
                }
                if (strKon.Contains("Port"))
                {
                    // Here the split is on every ':' and the second piece is parsed, so ' Port:
                    // 8080' gives 8080. A value that is not an integer throws inside the try, and
                    // Port keeps its previous value.
                    strTabWartosc = strKon.Split(':');
                    if (strTabWartosc.Length > 1)
                    {
                        try
                        {
                            Port = int.Parse(strTabWartosc[1].Trim());
                        }
                        catch
                        {
                            
                        }
                    }
                }
                if (strKon.Contains("UseHttps"))
                {
                    strTabWartosc = strKon.Split(':');
                    if (strTabWartosc.Length > 1)
                    {
                        try
                        {
                            // bool.Parse accepts True or False in any letter case, matching the
                            // bool.ToString output the writer produces. Anything else leaves
                            // UseHttps unchanged.
                            UseHttps = bool.Parse(strTabWartosc[1].Trim());
                        }
                        catch
                        {

                        }
                    }
                }
                if (strKon.Contains("CzyDebug"))
                {
                    strTabWartosc = strKon.Split(':');
                    if (strTabWartosc.Length > 1)
                    {
                        try
                        {
                            // Any text after the colon that contains '1' turns debug on; the
                            // writer stores 1 or 0.
                            CzyDebug = strTabWartosc[1].Contains("1");
                        }
                        catch
                        {

                        }
                    }
                }
            }
            // Success means the file decrypted and had at least four segments, not that every key
            // was found.
            return true;
        }

        /// <summary>
        /// Overwrites the current-directory copy only if it already exists; otherwise it writes the
        /// application data copy, so this method never creates a local copy. FileMode.Create
        /// truncates the target before writing. Returns false if no file can be opened or
        /// encryption fails.
        /// </summary>
        public bool ZapiszKonfiguracje()
        {
            mUstawKlucz();

            FileStream fsZapis = null;
            if ((m_strPlikLokalny.Length > 0) && (File.Exists(m_strPlikLokalny)))
            {
                try
                {
                    fsZapis = new FileStream(m_strPlikLokalny, FileMode.Create);
                }
                catch (Exception)
                {
                    fsZapis = null;
                }
            }
            if (fsZapis == null)
            {
                try
                {
                    fsZapis = new FileStream(m_strPlik, FileMode.Create);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            // Uses the 'Key: value;' layout that mOdczytajKonfiguracje parses: entries split on
            // ';', with values taken after the first ':' and trimmed.
            string strKonfiguracja = "Serwer: " + Serwer + "; Uzytkownik: " + User +
                "; Haslo: " + Haslo + "; BazaDanych: " + Baza + "; AdresIp: " + AdresIp + "; Port: " + Port.ToString()+"; UseHttps: "+UseHttps.ToString()+"; CzyDebug:"+(CzyDebug?"1":"0")+";";
            try
            {
                ICryptoTransform xtransf = new DESCryptoServiceProvider() { IV = m_tab_byIV, Key = m_tab_byKlucz }.CreateEncryptor();
                fsZapis.Position = 0;
                using (CryptoStream cs = new CryptoStream(fsZapis, xtransf, CryptoStreamMode.Write))
                {
                    using (StreamWriter sw = new StreamWriter(cs, new UnicodeEncoding()))
                    {
                        sw.Write(strKonfiguracja);

                        // Closing the writer flushes through the CryptoStream, so the final padded
                        // DES block reaches the file before the finally block disposes it.
                        sw.Close();
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (fsZapis != null)
                {
                    fsZapis.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the baseUri entry from the executable's configuration file and returns null when
        /// the key is absent.
        /// </summary>
        public string GetBaseUri()
        {
            var appSettings = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings;
            return appSettings.Settings["baseUri"]?.Value;            
        }

        public void SaveBaseUri()
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The old entry is removed before the current BaseUri is added, and then only modified
            // settings are written back.
            config.AppSettings.Settings.Remove("baseUri");
            config.AppSettings.Settings.Add("baseUri", BaseUri);
            config.Save(ConfigurationSaveMode.Minimal);
        }

        /// <summary>
        /// Takes the value of the first ';'-separated entry and removes that entry from
        /// r_strKonfiguracja, so repeated calls walk through the string. It checks only that
        /// p_strParametr occurs somewhere, but reads the value as if the entry starts with it. For
        /// example, 'Serwer: SQL1; Port: 80' with 'Serwer:' returns 'SQL1' and leaves ' Port: 80'.
        /// Without a ';', the rest of the string is taken and the input becomes empty.
        /// </summary>
        protected string mstrOdczytajParametr(ref string r_strKonfiguracja, string p_strParametr)
        {
            if (r_strKonfiguracja.IndexOf(p_strParametr) == -1)
            {
                return "";
            }
            int intPoz = r_strKonfiguracja.IndexOf(';');
            string strWynik = "";
            if (intPoz == -1)
            {
                intPoz = r_strKonfiguracja.Length;
                strWynik = r_strKonfiguracja.Substring(p_strParametr.Length, intPoz - p_strParametr.Length);
                r_strKonfiguracja = "";
            }
            else
            {
                strWynik = r_strKonfiguracja.Substring(p_strParametr.Length, intPoz - p_strParametr.Length);
                intPoz++;
                r_strKonfiguracja = r_strKonfiguracja.Substring(intPoz, r_strKonfiguracja.Length - intPoz);
            }
            return strWynik.TrimStart(' ');
        }

        /// <summary>
        /// Set by mUstawKlucz so the key, IV and paths are assigned only once.
        /// </summary>
        bool m_bKluczUstawiony;
        bool m_CzyOdczytany;
        private bool m_CzyDebug;
        private System.Net.IPAddress m_LokalneIP;



        #endregion

    }
}
