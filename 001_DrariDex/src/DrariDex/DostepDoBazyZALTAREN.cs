/*
 * Runs SQL against one server whose connection string is built on first use from the KonfZALTAREN
 * singleton and then cached in the instance. PobierzDataSet opens a new connection for each call,
 * runs a text command into a DataSet and closes the connection again; WykonajProcedure does the
 * same for a stored-procedure command the caller builds. PobierzWartosc and PobierzWartoscDecimal
 * call PobierzDataSet and reduce its result to a single number. On failure the methods return null
 * or a negative code, write to the Logowanie log and leave text in m_OstatniBlad, which
 * OstatniBlad hands out once and then clears. Server info messages gathered during a
 * PobierzDataSet call are kept in KomunikatySQL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DrariDex
{
    public class DostepDoBazyZALTAREN
    {
        /// <summary>
        /// Holds the info messages (for example PRINT output) that Polaczenie_InfoMessage appended
        /// during the latest PobierzDataSet call, which resets it before running its command.
        /// </summary>
        public string KomunikatySQL
        {
            get { return m_KomunikatySQL; }
            set { m_KomunikatySQL = value; } 
        }

        /// <summary>
        /// Reading is destructive: the getter returns the accumulated error text and empties it, so
        /// a second read right after returns an empty string.
        /// </summary>
        public string OstatniBlad
        {
            get 
            { 
                string me  = m_OstatniBlad;
                m_OstatniBlad = String.Empty;
                return me;             
            }        
        }

        /// <summary>
        /// Built only while the cached value is empty, so once the configuration has been read the
        /// string is fixed for the life of this instance. If the configuration was never read,
        /// every access logs again and returns an empty string, which callers treat as "cannot
        /// connect".
        /// </summary>
        public string StringPolaczenia
        {
            get
            {
                if (m_StringPolaczenia.Length == 0)
                {
                    if (KonfZALTAREN.Singleton.CzyOdczytany)
                    {
                        m_StringPolaczenia = "Server=" + KonfZALTAREN.Singleton.Serwer +
                                             "; UID=" + KonfZALTAREN.Singleton.User +
                                             "; PWD=" + KonfZALTAREN.Singleton.Haslo +
                                             "; Database=" + KonfZALTAREN.Singleton.Baza +
                                             "; Language=English; Application Name=DrariDex; Workstation ID=01; Connection Timeout=200; Connection Lifetime=0; ";
                    }
                    else
                    {
                        m_OstatniBlad = "Brak konfiguracji SQL";
                        Logowanie.Get.ZapiszDoLogu("Brak konfiguracji SQL");
                    }
                }

                return m_StringPolaczenia;
            }
        }
        string m_KomunikatySQL = String.Empty;
        string m_OstatniBlad = String.Empty;
        string m_StringPolaczenia = String.Empty;

        /// <summary>
        /// Does no work; the connection string is resolved lazily on first use.
        /// </summary>
        public DostepDoBazyZALTAREN()
        {
        }

        /// <summary>
        /// Wykonanie zapytania SELECT i wypełnienie jego wynikami zestawu danych.
        /// </summary>
        /// <param name="p_strKomenda">Treść zapytania SQL (set, select) w formie typu string</param>
        /// <returns>Komplet danych w formie DataSet</returns>
        public DataSet PobierzDataSet(string p_strKomenda)
        {
            return PobierzDataSet(p_strKomenda, false);
        }

        /// <summary>
        /// Walks the whole InnerException chain and joins the messages with "\n\r", so an exception
        /// wrapping two inner ones adds three lines of text. Appends rather than replaces, so
        /// callers clear m_OstatniBlad first when they want only the current error.
        /// </summary>
        private void UstawOpisBledu(System.Exception ex)
        {
            string me = ex.Message;
            while (ex.InnerException != null)
            {
                me = me + "\n\r" + ex.InnerException.Message;
                ex = ex.InnerException;
            }
            m_OstatniBlad += me;
        }

        /// <summary>
        /// Wykonanie zapytania SELECT i wypełnienie jego wynikami zestawu danych
        /// </summary>
        /// <param name="p_strKomenda">Zapytanie SQL w formie typu string</param>
        /// <param name="CzyWieleTabel">Czy wynik może zawierać wiele tabel</param>
        /// <returns>Dane wynikowe w DataSet</returns>
        public DataSet PobierzDataSet(string p_strKomenda, Boolean CzyWieleTabel)
        {
            // Cleared up front, so after the call OstatniBlad holds only errors from this command.
            // Reading StringPolaczenia on the next line may fill it again with the
            // missing-configuration message.
            m_OstatniBlad = String.Empty;
            // Keeps the caller's text unchanged for logging, because p_strKomenda may be given a
            // prefix below.
            String strKomenda = p_strKomenda;
            if (StringPolaczenia.Length == 0)
            {
                Logowanie.Get.ZapiszDoLogu("Błąd w wykonaniu komendy - start połaczenia ->" + strKomenda);
                return null;
            }

            // Utworzenie połączenia z bazą danych
            SqlConnection Polaczenie = new SqlConnection(StringPolaczenia);

            try
            {
                // The prefix is added only when the upper-cased text starts with SELECT at index
                // 0; " SELECT ..." with a leading space or a command starting with WITH or SET
                // gets no prefix and runs at the connection's default isolation level.
                if (p_strKomenda.ToUpper().IndexOf("SELECT") == 0)
                {
                    p_strKomenda = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED \r\n" + p_strKomenda;
                }

                // Allows up to three Open attempts while the state is not Open. An exception from
                // Open ends the method at once with null, so further attempts happen only when
                // Open returns without throwing yet leaves the connection not open.
                int LicznikProb = 3;
                do
                {
                    LicznikProb--;
                    try
                    {
                        Polaczenie.Open();
                    }
                    catch (Exception exSql)
                    {
                        UstawOpisBledu(exSql);
                        Logowanie.Get.ZapiszDoLogu("Błąd w wykonaniu komendy " + strKomenda);
                        Logowanie.Get.ZapiszDoLogu("Błąd połączenia SQL " + m_OstatniBlad);
                        return null;
                    }
                } while (Polaczenie.State != ConnectionState.Open && LicznikProb > 0);

                if (Polaczenie.State != ConnectionState.Open)
                {
                    Logowanie.Get.ZapiszDoLogu("Błąd w wykonaniu komendy - nie udało się otworzyć połączenia " + strKomenda);
                    m_OstatniBlad = "Błąd w wykonaniu komendy - nie udało się otworzyć połączenia " + strKomenda;
                    return null;
                }

                // The handler is attached to a connection created in this call, so messages from
                // earlier calls cannot arrive here.
                m_KomunikatySQL = String.Empty;
                // Ustawiam obsługę komunikatów PRINT z SQL
                Polaczenie.InfoMessage += new SqlInfoMessageEventHandler(Polaczenie_InfoMessage);

                // Utworzenie obiektu polecenia
                SqlCommand Komenda = new SqlCommand(p_strKomenda, Polaczenie);
                Komenda.CommandType = CommandType.Text;
                // SqlCommand.CommandTimeout is measured in seconds.
                Komenda.CommandTimeout = 100000;

                SqlDataReader DataReaderDane = null;
                string NowaTabela = "T";




                DataSet Wynik = new DataSet();
                try
                {
                    // With CzyWieleTabel the adapter creates one table per result set the command
                    // returns; otherwise only the first result set is read, into a single table
                    // named "T". PobierzWartosc and PobierzWartoscDecimal read the last table,
                    // which in the single-table case is "T".
                    if (CzyWieleTabel)
                    {
                        SqlDataAdapter Adapter = new SqlDataAdapter(Komenda);
                        Adapter.Fill(Wynik);
                    }
                    else
                    {
                        // Wykonanie polecenia i zwrócenie pozycji do zestawu danych
                        DataReaderDane = Komenda.ExecuteReader(CommandBehavior.SingleResult);
                        Wynik.Tables.Add(NowaTabela);
                        Wynik.Tables[NowaTabela].Load(DataReaderDane);
                    }
                }
                catch (System.Exception exSql2)
                {
                    // Errors while executing or reading turn into a null result rather than a
                    // partly filled DataSet.
                    UstawOpisBledu(exSql2);
                    Logowanie.Get.ZapiszDoLogu("Błąd w wykonaniu komendy " + strKomenda);
                    Logowanie.Get.ZapiszDoLogu(m_OstatniBlad);
                    return null;
                }
                finally
                {
                    try
                    {
                        // Zamknięcie połączenia z bazą danych
                        if (Polaczenie.State != ConnectionState.Closed)
                        {
                            Polaczenie.Close();
                        }

                        // Zamknięcie DataReadera - ważna jest kolejność
                        if (DataReaderDane != null && !DataReaderDane.IsClosed)
                        {
                            DataReaderDane.Close();
                        }
                    }
                    catch (System.Exception exSql2)
                    {
                        // A failure while closing is logged and added to m_OstatniBlad, but Wynik
                        // is still returned, so a caller can get data and a non-empty OstatniBlad
                        // together.
                        UstawOpisBledu(exSql2);
                        Logowanie.Get.ZapiszDoLogu("Błąd w wykonaniu komendy " + strKomenda);
                        Logowanie.Get.ZapiszDoLogu(m_OstatniBlad);
                    }
                }

                // Zwrócenie rekordu danych
                return Wynik;


            }
            catch (System.Exception exSql)
            {
                UstawOpisBledu(exSql);
                Logowanie.Get.ZapiszDoLogu("Błąd w wykonaniu komendy " + strKomenda);
                Logowanie.Get.ZapiszDoLogu(m_OstatniBlad);
            }
            finally
            {
                // This finally block runs on every exit from the outer try, including the early
                // returns after a failed Open or a failed read, so with a debugger attached each
                // command's original text is logged.
                if (Debugger.IsAttached)
                {
                    Logowanie.Get.ZapiszDoLogu("SQL << " + strKomenda);
                }
            }

            // Reached only when the outer catch handled an exception.
            return null;


        }

        private void Polaczenie_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            m_KomunikatySQL += e.Message;
        }

        public int WykonajProcedure(SqlCommand p_sqlKomenda)
        {
            m_OstatniBlad = String.Empty;
            int RV = 0;
            if (StringPolaczenia.Length == 0)
            {
                Logowanie.Get.ZapiszDoLogu("Błąd w wykonaniu procedury - start połaczenia ");
                return -9999;
            }

            // Utworzenie połączenia z bazą danych
            SqlConnection Polaczenie = new SqlConnection(StringPolaczenia);

            p_sqlKomenda.Connection = Polaczenie;
            p_sqlKomenda.CommandType = System.Data.CommandType.StoredProcedure;
            p_sqlKomenda.CommandTimeout = 90000;

            try
            {
                Polaczenie.Open();
                DateTime DataStartu = DateTime.Now;

                p_sqlKomenda.ExecuteNonQuery();

                // WalkaZNullami.Int2Int is applied to the parameter's raw Value before it is
                // returned.
                RV = WalkaZNullami.Int2Int(p_sqlKomenda.Parameters["@RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                UstawOpisBledu(ex);
                return -9999;
            }
            finally
            {
                // Zamknięcie połączenia z bazą danych
                Polaczenie.Close();
            }
            return RV;
        }

        /// <summary>
        /// Metoda zwracająca liczbę z pierwszej kolumny tabeli bazy danych
        /// </summary>
        /// <param name="Polecenie">Polecenie SQL</param>
        /// <returns>Liczba lub poniżej zera -x x jest powodem niedostepnosci wartości liczbowej</returns>
        public long PobierzWartosc(string Polecenie, bool CzyWieleTabel, out bool CzyBylBlad)
        {
            DataSet WynikZapytania = this.PobierzDataSet(Polecenie, CzyWieleTabel);

            if (WynikZapytania == null)
            {
                CzyBylBlad = true;
                return -9999;
            }

            if (WynikZapytania.Tables.Count == 0)
            {
                CzyBylBlad = true;
                return -9998;
            }

            int Ostatnia = WynikZapytania.Tables.Count - 1;
            if (WynikZapytania.Tables[Ostatnia].Rows.Count == 0)
            {
                CzyBylBlad = true;
                return -9997;
            }

            if (WynikZapytania.Tables[Ostatnia].Rows[0].ItemArray.Length == 0)
            {
                CzyBylBlad = true;
                return -9996;
            }
            else
            {
                CzyBylBlad = false;
                // Only the first column of the first row of the last table is used; any further
                // rows and columns are ignored.
                object ob = WynikZapytania.Tables[Ostatnia].Rows[0].ItemArray[0];
                // The value has already been copied out of the row, so the DataSet can be released
                // before the value is converted.
                WynikZapytania.Dispose();

                if (ob is System.DBNull)
                {
                    return -9995;
                }

                if (ob is Int16)
                {
                    return WalkaZNullami.Short2Short(ob);
                }
                else if (ob is Int32)
                {
                    return WalkaZNullami.Int2Int(ob);
                }
                else if (ob is Int64)
                {
                    return WalkaZNullami.Long2Long(ob);
                }
                else if (ob is Byte)
                {
                    return WalkaZNullami.Byte2Byte(ob);
                }
                else if (ob is bool)
                {
                    // A bit column maps to 1 for true and 0 for false.
                    if (WalkaZNullami.Bool2Bool(ob)) return 1; else return 0;
                }

                return -9994;

            }
        }

        /// <summary>
        /// Metoda zwracająca liczbę z pierwszej kolumny tabeli bazy danych
        /// </summary>
        /// <param name="Polecenie">Polecenie SQL</param>
        /// <returns>Liczba lub poniżej zera -x x jest powodem niedostepnosci wartości liczbowej</returns>
        public Decimal PobierzWartoscDecimal(string Polecenie, out bool CzyBylBlad)
        {
            DataSet WynikZapytania = this.PobierzDataSet(Polecenie, false);

            if (WynikZapytania == null)
            {
                CzyBylBlad = true;
                return -9999;
            }

            if (WynikZapytania.Tables.Count == 0)
            {
                CzyBylBlad = true;
                return -9998;
            }

            int Ostatnia = WynikZapytania.Tables.Count - 1;
            if (WynikZapytania.Tables[Ostatnia].Rows.Count == 0)
            {
                CzyBylBlad = true;
                return -9997;
            }

            if (WynikZapytania.Tables[Ostatnia].Rows[0].ItemArray.Length == 0)
            {
                CzyBylBlad = true;
                return -9996;
            }
            else
            {
                CzyBylBlad = false;
                object ob = WynikZapytania.Tables[Ostatnia].Rows[0].ItemArray[0];
                WynikZapytania.Dispose();

                if (ob is System.DBNull)
                {
                    return -9995;
                }

                if (ob is Int16)
                {
                    return WalkaZNullami.Short2Short(ob);
                }
                else if (ob is Int32)
                {
                    return WalkaZNullami.Int2Int(ob);
                }
                else if (ob is Int64)
                {
                    return WalkaZNullami.Long2Long(ob);
                }
                else if (ob is Byte)
                {
                    return WalkaZNullami.Byte2Byte(ob);
                }
                else if (ob is Decimal)
                {
                    // Decimal values pass through WalkaZNullami.Decimal2Decimal unchanged in
                    // scale, which the long-returning variant cannot do.
                    return WalkaZNullami.Decimal2Decimal(ob);
                }
                else if (ob is bool)
                {
                    if (WalkaZNullami.Bool2Bool(ob)) return 1; else return 0;
                }

                return -9994;

            }
        }

    }
}
