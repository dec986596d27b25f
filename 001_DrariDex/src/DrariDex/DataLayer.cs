/*
 * Runs every read and write this code makes against one SQL Server database, with one method per
 * query or procedure call, and maps the rows to model types through Dapper. The constructor builds
 * a connection string from KonfZALTAREN.Singleton, and each method then wraps a new SqlConnection
 * in a single Dapper call. Most methods take a station id or number and return the rows that
 * belong to it. Exceptions do not leave the class: each catch copies the message into m_OpisBledu
 * and returns a fallback such as an empty list, false, 0, -1, an empty string or a new model
 * object. The connection string and the last error text are the only state shared between calls,
 * so configuration must be read before a DataLayer is constructed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using Dapper;

namespace DrariDex
{
    using TelraLia;

    /// <summary>
    /// Dapper opens a closed connection for a call and closes it again afterwards, so no connection
    /// is held open between method calls.
    /// </summary>
    public class DataLayer : IDisposable
    {
        /// <summary>
        /// Set only in the constructor. It stays null when the configuration has not been read, and
        /// every query then fails inside its try and reports through OpisBledu.
        /// </summary>
        string OpisPolaczenia;
        /// <summary>
        /// Exposes the text of the most recent failure. Methods overwrite it on failure but never
        /// clear it on success, so a caller should read it just after a fallback value comes back,
        /// or reset it through the setter before a call.
        /// </summary>
        public string OpisBledu
        {
            get { return m_OpisBledu; }
            set { m_OpisBledu = value; }
        }
        string m_OpisBledu = String.Empty;

        /// <summary>
        /// Builds the connection string only when KonfZALTAREN.Singleton says its settings have
        /// been read.
        /// </summary>
        public DataLayer()
        {
            if (KonfZALTAREN.Singleton.CzyOdczytany)
            {
                // Application Name takes the namespace of the runtime type, which is "DrariDex"
                // for a plain DataLayer. Connection Timeout is given in seconds, and Connection
                // Lifetime=0 lets pooled connections live without an age limit.
                OpisPolaczenia = "Server=" + KonfZALTAREN.Singleton.Serwer + "; UID=" + KonfZALTAREN.Singleton.User + "; PWD=" + KonfZALTAREN.Singleton.Haslo + "; Database=" + KonfZALTAREN.Singleton.Baza + "; Language=English; Application Name=" + this.GetType().Namespace + "; Workstation ID=01; Connection Timeout=200; Connection Lifetime=0; ";

            }
        }
        /// <summary>
        /// Returns the POB_PoleceniaBonownikow rows for one POB_DSRID whose POB_Odpowiedz is not
        /// 'OK', or an empty list on error.
        /// </summary>
        public IEnumerable<Rozkaz> Rozkazy(Int64 dsrId)
        {
            try
            {

                // Under standard SQL null comparison, a row whose POB_Odpowiedz is NULL fails the
                // <> 'OK' test and is left out. The nolock hint lets the read see uncommitted
                // rows.
                return new SqlConnection(OpisPolaczenia).Query<Rozkaz>("select * from POB_PoleceniaBonownikow with (nolock) where POB_Odpowiedz <> 'OK' AND POB_DSRID=@dsrid", new { dsrid = dsrId });

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                // An empty list is returned both on error and when nothing matches, so only
                // OpisBledu tells the two cases apart.
                return new List<Rozkaz>();
            }
        }
        /// <summary>
        /// Deletes the POB_PoleceniaBonownikow row with the given POB_ID. The result is true
        /// whenever the statement runs without an exception.
        /// </summary>
        public bool DeleteRozkaz(int id)
        {
            try
            {

                (new SqlConnection(OpisPolaczenia)).Execute("delete from POB_PoleceniaBonownikow with (rowlock) where POB_ID=@id", new { id = id });
                // The affected-row count from Execute is ignored, so an id that matches no row
                // still returns true.
                return true;

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Looks up STA_ID by the terminal serial number. For example, an unknown serial returns 0
        /// (the default int), a database error returns -1, and two stations sharing a serial make
        /// QuerySingleOrDefault throw, which also returns -1.
        /// </summary>
        public int StaID(string serialNo)
        {
            try
            {
                return (new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<int>("SELECT STA_ID FROM STA_Stanowiska with (nolock) WHERE STA_NumerSeryjnyTerminala=@serialno", new { serialno = serialNo });

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return -1;
            }
        }
        /// <summary>
        /// Same lookup and return rules as StaID, but this reads STA_Nr: 0 for no match, -1 for an
        /// error or a duplicate serial.
        /// </summary>
        public int StaNr(string serialNo)
        {
            try
            {
                return (new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<int>("SELECT STA_Nr FROM STA_Stanowiska with (nolock) WHERE STA_NumerSeryjnyTerminala=@serialno", new { serialno = serialNo });

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return -1;
            }
        }
        /// <summary>
        /// Passes the card number as a parameter and the PIN as the text of an int into
        /// fnOPR_ZalogujOperatora. No matching row yields default(Operator), a database error
        /// yields a new Operator(), and more than one row counts as an error.
        /// </summary>
        public Operator Operator(string Karta, int Pin)
        {
            try
            {
                return (new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<Operator>("select * from fnOPR_ZalogujOperatora('','',@karta," + Pin.ToString() + ")", new { karta = Karta });

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new Operator();
            }
        }

        /// <summary>
        /// Runs no query and always returns an empty list, whatever lang is given.
        /// </summary>
        internal IEnumerable<Napis> Napisy(string lang)
        {
            return new List<Napis>();
        }

        /// <summary>
        /// Calls spPBI_OPRLOGIN with the station number and operator id and returns true only when
        /// its output value is positive. A zero or negative result, or any exception, gives false.
        /// </summary>
        public bool UstawOperatora(int oprId, int staNr)
        {
            try
            {
                // The batch declares @wynik, lets the procedure fill it as an output parameter,
                // and then selects it as a one-row, one-column result for Dapper to read.
                string sql = "declare @wynik int exec spPBI_OPRLOGIN " + SqlKonw.Int(staNr) + "," + SqlKonw.Int(oprId) + ",@wynik output select @wynik as Wynik";
                // Dapper reads the first result set, so the value checked comes from the final
                // select only when the procedure itself returns no rows first.
                if ((new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<int>(sql) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return false;
            }
        }


        /// <summary>
        /// Returns the rows of fnZGM_ListaModyfikacjiDlaArtykuluMobile for the station, ordered by
        /// ZEN_ID and then ZGM_Nazwa, or an empty list on error.
        /// </summary>
        public IEnumerable<GrupaModyfikacji> GrupyModyfikacji(int sta_id)
        {
            try
            {

                return new SqlConnection(OpisPolaczenia).Query<GrupaModyfikacji>("Select * from fnZGM_ListaModyfikacjiDlaArtykuluMobile(" + sta_id.ToString() + ") order by ZEN_ID,ZGM_Nazwa");

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<GrupaModyfikacji>();
            }
        }


        /// <summary>
        /// Returns the ARU_ARTID values whose ARU_SSPID equals the STA_SSPID of the given station.
        /// An unknown station id gives an empty list, the same as an error.
        /// </summary>
        public IEnumerable<int> ARU(int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<int>("SELECT ARU_ARTID FROM dbo.ARU_ArtykulyUkryte WITH (NOLOCK) JOIN dbo.STA_Stanowiska WITH (NOLOCK) ON STA_SSPID=ARU_SSPID AND STA_ID=" + sta_id.ToString());
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<int>();
            }
        }



        /// <summary>
        /// Runs spPBI_ARTZ for a station number and article id and maps whatever rows it returns to
        /// LinijkaZestawu.
        /// </summary>
        public IEnumerable<LinijkaZestawu> LinijkiZestawu(int sta_nr, string artid)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<LinijkaZestawu>("declare @I int exec spPBI_ARTZ " + sta_nr.ToString() + ",@artid,@I", new { artid = artid });
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<LinijkaZestawu>();
            }
        }


        /// <summary>
        /// Returns the rows of fnFPL_ListaFormPlatnosciDlaStanowiskaMobile for the station, sorted
        /// by FPL_Nr.
        /// </summary>
        public IEnumerable<FormaPlatnosci> FormyPlatnosci(int staId)
        {

            try
            {
                return new SqlConnection(OpisPolaczenia).Query<FormaPlatnosci>("select * from fnFPL_ListaFormPlatnosciDlaStanowiskaMobile(" + staId.ToString() + ")  ORDER BY FPL_Nr");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<FormaPlatnosci>();
            }
        }


        /// <summary>
        /// Passes the room text as a parameter to fnRZN_ListaMeldunkowDlaAutoryzacji, together with
        /// an empty first argument, 0, and the server's current time from GETDATE().
        /// </summary>
        public IEnumerable<Meldunek> Meldunki(string Pokoj)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Meldunek>("select * from fnRZN_ListaMeldunkowDlaAutoryzacji('',@pokoj,0,GETDATE())", new { pokoj = Pokoj });
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Meldunek>();
            }
        }
        /// <summary>
        /// Returns the rows of fnOPZ_ListaOpisow for the station, or an empty list on error.
        /// </summary>
        public IEnumerable<OpisDoKuchni> Opisy(int staId)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<OpisDoKuchni>("select * from fnOPZ_ListaOpisow(" + staId.ToString() + ")");

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<OpisDoKuchni>();
            }
        }
        /// <summary>
        /// Reads OST_ID and OST_Nazwa from every row of OST_OpisyStorn. The query does not use
        /// staId.
        /// </summary>
        public IEnumerable<OpisyStorn> OpisyStorn(int staId)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<OpisyStorn>("select OST_ID,OST_Nazwa from OST_OpisyStorn with (nolock)");

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<OpisyStorn>();
            }
        }
        /// <summary>
        /// Returns the rows of fnWIA_NieodczytaneWiadomosciOperatoraDlaBonownika for the given
        /// operator id, mapped to Wiadomosc.
        /// </summary>
        public IEnumerable<Wiadomosc> Messages(int userId)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Wiadomosc>("select * from fnWIA_NieodczytaneWiadomosciOperatoraDlaBonownika(" + userId.ToString() + ")");

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Wiadomosc>();
            }
        }

        /// <summary>
        /// Reads four columns from every row of JEZ_Jezyki, or returns an empty list on error.
        /// </summary>
        public IEnumerable<Jezyk> Jezyki()
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Jezyk>("select JEZ_ID,JEZ_Skrot,JEZ_Nazwa,JEZ_KODISO from JEZ_Jezyki with (nolock)");

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Jezyk>();
            }
        }

        /// <summary>
        /// Calls spWIA_OdczytajWiadomosc with the message id, the operator id and a literal 0. The
        /// result is true whenever the call raises no exception.
        /// </summary>
        public bool SetMsgReaded(int id, int oprId)
        {
            try
            {
                (new SqlConnection(OpisPolaczenia)).Execute("exec spWIA_OdczytajWiadomosc @id, @oprid, 0", new { id = id, oprid = oprId });
                return true;

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Lists the station's categories from fnMobile_ListaKategorii, keeping only those whose
        /// KAT_Kategorie row has all three KAT_CzyCecha flags set to 0.
        /// </summary>
        public IEnumerable<Kategoria> Kategorie(int staId)
        {
            try
            {

                // The inner join also drops any category the function returns that has no row in
                // KAT_Kategorie.
                return new SqlConnection(OpisPolaczenia).Query<Kategoria>("SELECT A.KAT_ID,A.KAT_Nr,A.KAT_Nazwa,A.KAT_KGRID,A.KAT_KATIDNadrzednej,A.KAT_Kolor,KAT_CzyWymuszacOpisDoKuchni FROM dbo.fnMobile_ListaKategorii(" + staId.ToString() + ") A JOIN dbo.KAT_Kategorie B WITH (NOLOCK) ON A.KAT_ID=B.KAT_ID AND KAT_CzyCechaK=0 and KAT_CzyCechaP=0 and KAT_CzyCechaR=0");

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Kategoria>();
            }
        }

        /// <summary>
        /// Maps the result of spKNF_Konfiguracja, called with 0 and the station id, to KNF rows.
        /// </summary>
        public IEnumerable<KNF> KNF(int staId)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<KNF>("exec spKNF_Konfiguracja 0," + staId.ToString());
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<KNF>();
            }
        }

        /// <summary>
        /// Returns the price level that fnCEN_JakiPoziomCenowyDlaStanowiskaWDniu gives for the
        /// station at the current server time. The result is 0 both when there is no value and on
        /// error.
        /// </summary>
        public int CennikDlaStanowiska(int staId)
        {
            try
            {
                String sql = "SELECT dbo.fnCEN_JakiPoziomCenowyDlaStanowiskaWDniu(" + staId.ToString() + ",GETDATE())";


                // Uses Query rather than a single-value call, so an empty result falls through to
                // the default of 0 instead of throwing.
                IEnumerable<int> poziomy = (new SqlConnection(OpisPolaczenia)).Query<int>(sql);

                if (poziomy != null && poziomy.Count() > 0)
                    return poziomy.First();

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
            }

            // Reached both after a caught exception and when the query returned no rows.
            return 0;
        }
        /// <summary>
        /// Reads every row of KAT_Kategorie with the same columns Kategorie returns, but with no
        /// station filter and no flag filter.
        /// </summary>
        public IEnumerable<Kategoria> KategorieAll()
        {

            try
            {

                return new SqlConnection(OpisPolaczenia).Query<Kategoria>("SELECT KAT_ID,KAT_Nr,KAT_Nazwa,KAT_KGRID,KAT_KATIDNadrzednej,KAT_Kolor,KAT_CzyWymuszacOpisDoKuchni FROM KAT_Kategorie WITH (NOLOCK)");

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Kategoria>();
            }
        }

        /// <summary>
        /// Lists operators from fnOPR_ListaOperatorow for a station and operator, with a literal 1
        /// as the third argument, keeping only ids that also exist in OPR_Operatorzy.
        /// </summary>
        public IEnumerable<Operator> OperatorAll(int staid, int oprid)
        {
            try
            {

                // The left join to JEZ_Jezyki keeps operators whose OPR_JEZID has no match, and
                // leaves JEZ_Skrot null for them.
                return new SqlConnection(OpisPolaczenia).Query<Operator>(String.Format("SELECT F.OPR_ID,F.OPR_Skrot,F.OPR_Imie,F.OPR_Nazwisko,F.OPR_JEZID,JEZ_Skrot FROM fnOPR_ListaOperatorow({0},{1},1) F join OPR_Operatorzy O with (nolock) on F.OPR_ID=O.OPR_ID LEFT OUTER JOIN dbo.JEZ_Jezyki WITH (NOLOCK) ON F.OPR_JEZID=JEZ_ID", staid, oprid));

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Operator>();
            }
        }
        /// <summary>
        /// Returns the bill lines from fnDSL_LinijkiRachunkuBezStornMobile in DSL_NrPozycji order.
        /// The operator id is passed as a string parameter, while the bill and station ids go into
        /// the SQL text.
        /// </summary>
        public IEnumerable<Linijka> LinijkiRachunku(Int64 id, int sta_id, String opr_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Linijka>("Select * from fnDSL_LinijkiRachunkuBezStornMobile(" + id.ToString() + "," + sta_id.ToString() + ",@oprid) order by DSL_NrPozycji", new { oprid = opr_id });
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Linijka>();
            }
        }
        /// <summary>
        /// Returns the rows of fnTZR_ListaTypowZamknieciaRachunkuMobile for the station, or an
        /// empty list on error.
        /// </summary>
        public IEnumerable<TypZamkniecia> TypyZamkniecia(int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<TypZamkniecia>("select * from fnTZR_ListaTypowZamknieciaRachunkuMobile (" + sta_id.ToString() + ")");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<TypZamkniecia>();
            }
        }
        /// <summary>
        /// Returns the TXS_TZRID values linked to the sales point of the given station through
        /// TXS_SSPID.
        /// </summary>
        public IEnumerable<int> TXS(int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<int>("SELECT TXS_TZRID FROM dbo.TXS_TzrXSsp with (Nolock) JOIN dbo.STA_Stanowiska with (NOLOCK) ON STA_SSPID=TXS_SSPID where STA_ID=" + sta_id.ToString());
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<int>();
            }
        }

        /// <summary>
        /// Returns true only when spMobileCzyPracujeStanowiskoGlowne returns a positive value for
        /// the station. A zero or negative value, or any exception, gives false.
        /// </summary>
        public bool CzyPracujeStanowiskoGlowne(int staID)
        {
            try
            {
                // `exec @i=` captures the procedure's return code, not a result set, and the
                // trailing select turns it into a row Dapper can read.
                string sql = "declare @i int exec @i=spMobileCzyPracujeStanowiskoGlowne " + SqlKonw.Int(staID) + " select @i as Wynik";
                if ((new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<Int64>(sql) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the single ZMI_TrzyCyfroweKwoty value and treats anything above 0 as true.
        /// </summary>
        public bool CzyKwoty3Cyfrowe()
        {
            try
            {
                string sql = "SELECT ZMI_TrzyCyfroweKwoty FROM dbo.ZMI_Zmienne with (nolock)";
                // No row gives 0 and therefore false. Two or more rows in ZMI_Zmienne make
                // QuerySingleOrDefault throw, which the catch also turns into false.
                if ((new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<Int64>(sql) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return false;
            }
        }


        /// <summary>
        /// Returns the document id that fnDSN_IDDokumentuOtwartejZmiany reports for the station,
        /// and 0 on error.
        /// </summary>
        public Int64 CzyOtwartaZmiana(int staID)
        {
            try
            {
                string sql = "SELECT DBO.fnDSN_IDDokumentuOtwartejZmiany(" + SqlKonw.Int(staID) + ")";

                return (new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<Int64>(sql);

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return 0;
            }
        }

        /// <summary>
        /// Returns the price level from fnCEN_JakiPoziomCenowyDlaStanowiska, which takes no date
        /// argument. Unlike CennikDlaStanowiska, an error returns -1 here rather than 0.
        /// </summary>
        public int AktualnyCennik(int staID)
        {
            try
            {
                string sql = "SELECT DBO.fnCEN_JakiPoziomCenowyDlaStanowiska(" + SqlKonw.Int(staID) + ")";

                return (new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<int>(sql);

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// Reads SSP_EKRIDStartowy for the sales point of the station. An unknown station returns 0
        /// and an error returns -1.
        /// </summary>
        public int EkranStartowy(int staID)
        {
            try
            {
                string sql = "select SSP_EKRIDStartowy from SSP_StanowiskaSprzedazy with (nolock) join  STA_Stanowiska with (nolock) on  STA_SSPID = SSP_ID and STA_ID =" + SqlKonw.Int(staID);
                return (new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<int>(sql);

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return -1;
            }
        }


        /// <summary>
        /// Returns the rows of fnOPU_ListaUprawnienOperatora for the operator, or an empty list on
        /// error.
        /// </summary>
        public IEnumerable<Uprawnienia> Uprawnienia(int opr_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Uprawnienia>("select * from fnOPU_ListaUprawnienOperatora(" + SqlKonw.Int(opr_id) + ")");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Uprawnienia>();
            }
        }

        /// <summary>
        /// Returns the parameter set that fnPAR_OdczytajParametry gives for the station, as a
        /// sequence of Parametry rows.
        /// </summary>
        public IEnumerable<Parametry> Parametry(int sta_id)
        {
            try
            {
                // Every column is wrapped in isnull, so a NULL comes back as 0 for numeric and
                // flag columns or '' for text columns. Mapped properties therefore never receive
                // null from this query.
                return new SqlConnection(OpisPolaczenia).Query<Parametry>(@"select isnull(LGR_ID,0) as LGR_ID,
                                             isnull(LOK_ID,0) as LOK_ID,
                                             isnull(SSG_ID,0) as SSG_ID,
                                            isnull(SSP_ID,0) as SSP_ID,
                                            isnull(STA_ID,0) as STA_ID,
                                            isnull(LOK_Nr,0) as LOK_Nr,
                                            isnull(LOK_Skrot,'') as LOK_Skrot,
                                            isnull(LOK_Nazwa,'') as LOK_Nazwa,
                                            isnull(SSG_Nr,0) as SSG_Nr,
                                            isnull(SSG_Skrot,'') as SSG_Skrot,
                                            isnull(SSG_Nazwa,'') as SSG_Nazwa,
                                            isnull(SSP_Nr,0) as SSP_Nr,
                                            isnull(SSP_Skrot,'') as SSP_Skrot,
                                            isnull(SSP_Nazwa,'') as SSP_Nazwa,
                                            isnull(STA_Nr,0) as STA_Nr,
                                            isnull(STA_Skrot,'') as STA_Skrot,
                                            isnull(STA_Nazwa,'') as STA_Nazwa,
                                            isnull(PAR_SRTID,0) as PAR_SRTID,    
                                            isnull(PAR_MaxIloscKolumnBonowania,0) as PAR_MaxIloscKolumnBonowania,
                                            isnull(PAR_MaxIloscWierszyBonowania,0) as PAR_MaxIloscWierszyBonowania,
                                            isnull(PAR_FirmaNazwa1,'') as PAR_FirmaNazwa1,
                                            isnull(PAR_FirmaNazwa2,'') as PAR_FirmaNazwa2,
                                            isnull(PAR_FirmaNIP,'') as PAR_FirmaNIP,
                                            isnull(PAR_FirmaEuroNIP,'') as PAR_FirmaEuroNIP,
                                            isnull(PAR_FirmaREGON,'') as PAR_FirmaREGON,
                                            isnull(PAR_FirmaKodPocztowy,'') as PAR_FirmaKodPocztowy,
                                            isnull(PAR_FirmaMiejscowosc,'') as PAR_FirmaMiejscowosc,
                                            isnull(PAR_FirmaAdres,'') as PAR_FirmaAdres,
                                            isnull(PAR_FirmaBank,'') as PAR_FirmaBank,
                                            isnull(PAR_FirmaKontoBankowe,'') as PAR_FirmaKontoBankowe,
                                            isnull(PAR_MailDoSerwisu,'') as PAR_MailDoSerwisu,
                                            isnull(PAR_FirmaWojewodztwo,'') as PAR_FirmaWojewodztwo,
                                            isnull(PAR_FirmaPowiat,'') as PAR_FirmaPowiat,
                                            isnull(PAR_FirmaGmina,'') as PAR_FirmaGmina,
                                            isnull(PAR_CzyFiltrowacPrzyciskiWgGarmazerki ,0) as PAR_CzyFiltrowacPrzyciskiWgGarmazerki  ,
                                            isnull(PAR_CzyPokazywacStanGarmazerki ,0) as PAR_CzyPokazywacStanGarmazerki  ,
                                            isnull(PAR_CzyPracujeStyczen ,0) as PAR_CzyPracujeStyczen  ,
                                            isnull(PAR_CzyPracujeLuty ,0) as PAR_CzyPracujeLuty  ,
                                            isnull(PAR_CzyPracujeMarzec ,0) as PAR_CzyPracujeMarzec  ,
                                            isnull(PAR_CzyPracujeKwiecien ,0) as PAR_CzyPracujeKwiecien  ,
                                            isnull(PAR_CzyPracujeMaj ,0) as PAR_CzyPracujeMaj  ,
                                            isnull(PAR_CzyPracujeCzerwiec ,0) as PAR_CzyPracujeCzerwiec  ,
                                            isnull(PAR_CzyPracujeLipiec ,0) as PAR_CzyPracujeLipiec  ,
                                            isnull(PAR_CzyPracujeSierpien ,0) as PAR_CzyPracujeSierpien  ,
                                            isnull(PAR_CzyPracujeWrzesien ,0) as PAR_CzyPracujeWrzesien  ,
                                            isnull(PAR_CzyPracujePazdziernik,0) as PAR_CzyPracujePazdziernik  ,
                                            isnull(PAR_CzyPracujeListopad ,0) as PAR_CzyPracujeListopad  ,
                                            isnull(PAR_CzyPracujeGrudzien ,0) as PAR_CzyPracujeGrudzien  ,
                                            isnull(PAR_CzyObslugaStatusowStolikow ,0) as PAR_CzyObslugaStatusowStolikow  ,
                                            isnull(PAR_CzyAutomatycznieWylogowywac ,0) as PAR_CzyAutomatycznieWylogowywac ,
                                            isnull(PAR_CzyJedenRachunekNaStolik ,0) as PAR_CzyJedenRachunekNaStolik  ,
                                            isnull(PAR_CzyAutomatycznePytanieONumerGoscia ,0) as PAR_CzyAutomatycznePytanieONumerGoscia  ,
                                            isnull(PAR_CzyWybranaFPNaEkranieZamknieciaRachunku ,0) as PAR_CzyWybranaFPNaEkranieZamknieciaRachunku  ,
                                            isnull(PAR_CzyUkrywacCenyZerowe ,0) as PAR_CzyUkrywacCenyZerowe  ,
                                            isnull(PAR_CzyCenyNaKlawiszach ,0) as PAR_CzyCenyNaKlawiszach  ,
                                            isnull(PAR_CzyIgnorowacWymuszenieTZR ,0) as PAR_CzyIgnorowacWymuszenieTZR  ,
                                            isnull(PAR_CzyPytanieOIloscGosci ,0) as PAR_CzyPytanieOIloscGosci  ,
                                            isnull(PAR_CzyStartSprzedazyNaGrafiku ,0) as PAR_CzyStartSprzedazyNaGrafiku ,
                                            isnull(PAR_CzyUkrywacSkladnikiZestawuPoBonowaniu ,0) as PAR_CzyUkrywacSkladnikiZestawuPoBonowaniu ,
                                            isnull(PAR_CzyUkrywacCenyKatalogoweWPOS ,0) as PAR_CzyUkrywacCenyKatalogoweWPOS,
                                            isnull(PAR_CzyFiltrowacPrzyciskiWgCen,0 ) as PAR_CzyFiltrowacPrzyciskiWgCen ,
                                            isnull(PAR_CzyPizzaDzielonaWCenieNajdrozszej,0) as PAR_CzyPizzaDzielonaWCenieNajdrozszej,
                                            isnull(PAR_CzyStornowacWszystkieCzesciPizzy,0) as PAR_CzyStornowacWszystkieCzesciPizzy,
                                            isnull(PAR_NapiwkuARTID,0) as PAR_NapiwkuARTID,
                                            isnull(PAR_NapiwkuNAPID,0) as PAR_NapiwkuNAPID,
                                            isnull(PAR_PytanieOPowodStorna,0) as PAR_PytanieOPowodStorna,
                                            isnull(PAR_PytanieOPowodStornaCalosci,0) as PAR_PytanieOPowodStornaCalosci
                                              from fnPAR_OdczytajParametry(" + sta_id.ToString() + ")");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Parametry>();
            }
        }

        /// <summary>
        /// Returns the room layouts of the station's group, or an empty list on error.
        /// </summary>
        public IEnumerable<UKS> ListaUKS(int sta_id)
        {
            try
            {
                // The batch first puts fnSTA_SSGDlaStanowiska's result into @SSGID and then
                // filters UKS_UkladySali on it. If that result is NULL, the equality test matches
                // no rows.
                string sql = @"DECLARE @SSGID INT SELECT @SSGID = dbo.fnSTA_SSGDlaStanowiska(" + sta_id.ToString() + @") Select UKS_ID,UKS_Nazwa,UKS_SSGID,UKS_CzyDomyslny,UKS_PodkladObrazkaID,UKS_SzerokoscKrzesla,UKS_SkalaX,UKS_SkalaY from UKS_UkladySali with (nolock) where UKS_SSGID=@SSGID";
                return new SqlConnection(OpisPolaczenia).Query<UKS>(sql);

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<UKS>();
            }
        }

        /// <summary>
        /// Returns the station's tables that are neither blocked nor deleted, each joined to its
        /// layout, or an empty list on error.
        /// </summary>
        public IEnumerable<Stolik> ListaStolikow(int sta_id)
        {
            try
            {
                // LTRIM strips leading spaces from STO_Nazwa. A table with no layout match keeps
                // its row through the left join and gets '------' as UKS_Nazwa and 0 as
                // UKS_CzyDomyslny; a NULL STO_UKSID is reported as 0.
                string sql = @"SELECT STO_ID,STO_Nr, STO_Skrot, LTRIM(STO_Nazwa) AS STO_Nazwa, ISNULL(STO_UKSID, 0) AS STO_UKSID
               ,[STO_Ksztalt]
               ,[STO_LiczbaMiejsc]
               ,[STO_X]
               ,[STO_Y]
               ,[STO_KAT]
               ,[STO_Wysokosc]
               ,[STO_Szerokosc]
               ,[STO_Kolor]
               ,[STO_OGTID]
               ,[STO_CzyRozmieszczenieReczne]
               ,[STO_Gora]
               ,[STO_Dol]
               ,[STO_Lewo]
               ,[STO_Prawo]
               ,[STO_KolorKrzeselek]
               , ISNULL(UKS_Nazwa, '------') AS UKS_Nazwa
               , ISNULL(UKS_CzyDomyslny, 0) AS UKS_CzyDomyslny
               , UKS_PodkladObrazkaID

        from fnSTO_ListaStolikow(@staid)
        LEFT JOIN dbo.UKS_UkladySali WITH(NOLOCK) ON UKS_ID = STO_UKSID

        WHERE STO_CzyZablokowany = 0 and STO_CZyUsuniety = 0";


                return new SqlConnection(OpisPolaczenia).Query<Stolik>(sql, new { staid = sta_id });


            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Stolik>();
            }
        }

        /// <summary>
        /// Keeps only the fnFEB_Lista rows for the station whose FEB_CzyDostepny equals 1.
        /// </summary>
        public IEnumerable<FEB> ListaFEB(int sta_id)
        {
            try
            {
                string sql = @"SELECT * from fnFEB_Lista(" + sta_id.ToString() + ") WHERE FEB_CzyDostepny=1";
                return new SqlConnection(OpisPolaczenia).Query<FEB>(sql);

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<FEB>();
            }
        }

        /// <summary>
        /// Maps the rows of fnDSR_ListaZajetosciStolikow for the station to StoXRach. The station
        /// id is passed as a parameter.
        /// </summary>
        public IEnumerable<StoXRach> ListaZajetosciStolikow(int staId)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<StoXRach>("select * from fnDSR_ListaZajetosciStolikow(@staId)", new { staId = staId });
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<StoXRach>();
            }
        }

        /// <summary>
        /// Reads VRAW_Wartosc for the bill. A missing bill and a database error both return 0, so a
        /// zero here does not by itself prove the bill is empty.
        /// </summary>
        public decimal WartoscRachunku(Int64 DSRID)
        {
            try
            {
                return (new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<decimal>("SELECT VRAW_Wartosc FROM dbo.VRAW_RachunkiWartosc WITH (NOLOCK) WHERE VRAW_DSRID=" + DSRID.ToString());
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return 0;
            }
        }

        /// <summary>
        /// Returns the OBR_Image bytes for the id. No matching row gives null, while an error gives
        /// a zero-length array.
        /// </summary>
        public Byte[] Obrazek(int obrId)
        {
            try
            {
                return (new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<Byte[]>("select OBR_Image from OBR_Obrazki with (nolock) WHERE OBR_ID=(" + obrId.ToString() + ")");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new Byte[0];
            }
        }

        /// <summary>
        /// Returns the text that fnKNF_PodajWartosc gives for the trimmed setting name, operator
        /// and station, or "" on error.
        /// </summary>
        public string Semafor(string NazwaSemafora, int STAID, int OPRID)
        {
            try
            {
                // Trim runs inside the try, so a null NazwaSemafora raises an exception there that
                // is caught, recorded in OpisBledu, and answered with "".
                return (new SqlConnection(OpisPolaczenia)).QuerySingleOrDefault<string>("SELECT dbo.fnKNF_PodajWartosc(@nazwa," + SqlKonw.Int(OPRID) + "," + SqlKonw.Int(STAID) + ")", new { nazwa = NazwaSemafora.Trim() });
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return "";
            }
        }

        /// <summary>
        /// Keeps only the fnMobile_ListaKlawiszy rows whose DanaDodatkowa is 2 or 3.
        /// </summary>
        public IEnumerable<Klawisz> ListaKlawiszy(int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Klawisz>("select * from fnMobile_ListaKlawiszy(" + sta_id.ToString() + ") where DanaDodatkowa=2 OR DanaDodatkowa=3");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Klawisz>();
            }
        }

        /// <summary>
        /// Returns each article id at most once, thanks to DISTINCT. These are the ids linked
        /// through AXK_ArtXKat to any category assigned in SXK_SspXKat to the station's sales
        /// point.
        /// </summary>
        public IEnumerable<int> ArtPrzypisane(int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<int>(@"SELECT DISTINCT AXK_ARTID
                FROM dbo.AXK_ArtXKat
                join dbo.SXK_SspXKat on SXK_KATID=AXK_KATID  
                join dbo.SSP_StanowiskaSprzedazy on SXK_SSPID=SSP_ID
                join STA_STANOWISKA on STA_SSPID=SSP_ID and STA_ID= @staid", new { staid = sta_id });

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<int>();
            }
        }

        /// <summary>
        /// Groups the SXA_SsgXArt rows of the station's group by article and SXA_CzyWybrany, taking
        /// the largest quantity and timestamp in each group, newest first.
        /// </summary>
        public IEnumerable<ArtykulGarmaz> ArtGarmaz(int sta_id)
        {
            try
            {
                // Because SXA_CzyWybrany is part of the grouping, an article that has rows with
                // both values of it appears twice in the result.
                return new SqlConnection(OpisPolaczenia).Query<ArtykulGarmaz>(@"SELECT
    SXA_ARTID,
    max(SXA_Ilosc) as SXA_Ilosc,
    SXA_CzyWybrany,
    max(SXA_Timestamp) as maxtimestamp
FROM SXA_SsgXArt sxa, STA_Stanowiska sta, SSP_StanowiskaSprzedazy ssp  with(nolock)
WHERE SXA_SSGID = SSP_SSGID and SSP_ID = STA_SSPID AND STA_ID = @staid
GROUP BY SXA_ARTID, SXA_CzyWybrany
ORDER BY maxtimestamp desc", new { staid = sta_id });

            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<ArtykulGarmaz>();
            }
        }


        /// <summary>
        /// QuerySingle requires exactly one row from fnDSL_SzczegolyLinijki. Zero rows or several
        /// rows throw, and the catch returns a new InfoORecepturze with the message kept in
        /// OpisBledu.
        /// </summary>
        public InfoORecepturze DSLRecept(Int64 dslId, int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).QuerySingle<InfoORecepturze>(@"select ART_Opis,REN_Opis,REN_Skladniki from fnDSL_SzczegolyLinijki(@dslid,@staid)", new { dslid = dslId, staid = sta_id });
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new InfoORecepturze();
            }
        }


        /// <summary>
        /// Runs the same grouped query as the list overload, narrowed to one article. If that
        /// article has rows under two SXA_CzyWybrany values, two groups come back and QuerySingle
        /// throws, so the fallback new ArtykulGarmaz() is returned. An article with no rows ends
        /// the same way.
        /// </summary>
        public ArtykulGarmaz ArtGarmaz(int artId, int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).QuerySingle<ArtykulGarmaz>(@"SELECT SXA_ARTID,
    max(SXA_Ilosc) as SXA_Ilosc,SXA_CzyWybrany,
    max(SXA_Timestamp) as maxtimestamp
FROM SXA_SsgXArt sxa, STA_Stanowiska sta, SSP_StanowiskaSprzedazy ssp  with(nolock)
WHERE SXA_SSGID = SSP_SSGID and SSP_ID = STA_SSPID AND STA_ID = @staid and sxa_artid = @artid
GROUP BY SXA_ARTID, SXA_CzyWybrany
ORDER BY maxtimestamp desc", new { artid = artId, staid = sta_id });
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new ArtykulGarmaz();
            }

        }
        /// <summary>
        /// Returns every fnMobile_ListaKlawiszy row for the station, with no DanaDodatkowa filter,
        /// sorted by opis.
        /// </summary>
        public IEnumerable<Klawisz> ListaKlawiszyMenu(int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Klawisz>("select * from fnMobile_ListaKlawiszy(" + sta_id.ToString() + ") ORDER BY opis");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Klawisz>();
            }
        }


        /// <summary>
        /// Reads all rows of CTL_CennikiTypyLinijek, sorted by CTL_Nr.
        /// </summary>
        public IEnumerable<CTL> ListaCTL()
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<CTL>("select CTL_ID,CTL_Nr,CTL_Skrot,CTL_Nazwa FROM CTL_CennikiTypyLinijek order by CTL_Nr");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<CTL>();
            }
        }


        /// <summary>
        /// Builds the query in two string pieces and reads every row of CEL_CennikiLinijki. The
        /// statement does not use sta_id.
        /// </summary>
        public IEnumerable<CEL> ListaCen(int sta_id)
        {
            try
            {
                string sql = @"SELECT CEL_ID, CEL_CENID, CEL_ARTID, CEL_GodzinaOd, CEL_GodzinaDo, CEL_CzyPn, CEL_CzyWt, CEL_CzySr, CEL_CzyCz, CEL_CzyPt, CEL_CzySo, CEL_CzyNd, CEL_Zawartosc, CEL_Cena, CEL_CenaNetto, CEL_CTLID, CEL_KPWID ";
                sql+=@" FROM CEL_CennikiLinijki WITH(NOLOCK)";

                return new SqlConnection(OpisPolaczenia).Query<CEL>(sql);
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<CEL>();
            }
        }

        /// <summary>
        /// Reads CEN_ID, CEN_Nr and CEN_Nazwa from every row of CEN_Cenniki.
        /// </summary>
        public IEnumerable<CEN> ListaCennikow(int sta_id)
        {
            try
            {
                string sql = @"SELECT CEN_ID, CEN_Nr,CEN_Nazwa   FROM CEN_Cenniki WITH(NOLOCK)";

                return new SqlConnection(OpisPolaczenia).Query<CEN>(sql);
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<CEN>();
            }
        }


        /// <summary>
        /// Passes the station id and a fixed text literal to
        /// fnFRB_ListaFormRabatowaniaDlaStanowiskaMobile and returns the rows sorted by FRB_ID.
        /// </summary>
        public IEnumerable<Rabat> ListaFRB(int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Rabat>("SELECT * from fnFRB_ListaFormRabatowaniaDlaStanowiskaMobile(" + sta_id.ToString() + ",'Wartość ustalona') order by FRB_ID ");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Rabat>();
            }
        }


        /// <summary>
        /// Reads the points columns of all articles. The aliases give the columns the names
        /// PunktyPlus and PunktyMinus, which Dapper then matches by name when filling Punkty.
        /// </summary>
        public IEnumerable<Punkty> ArtykulyPunkty(int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Punkty>("SELECT ART_ID,ART_PunktyPlus AS PunktyPlus,ART_PunktyMinus AS PunktyMinus FROM dbo.ART_Artykuly WITH(NOLOCK)");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Punkty>();
            }
        }

        /// <summary>
        /// Returns the ids of articles whose ART_ARRID is 2 or 3.
        /// </summary>
        public IEnumerable<int> ArtykulyZestawy()
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<int>("select ART_ID from ART_Artykuly with(nolock) where ART_ARRID=2 or ART_ARRID=3");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<int>();
            }
        }

        /// <summary>
        /// Loads the station's articles, but returns the whole list only if every row has a
        /// CzySprzedazZastrzezona value.
        /// </summary>
        public IEnumerable<Artykul> Artykuly(int sta_id)
        {
            try
            {
                IEnumerable<Artykul> lista = new SqlConnection(OpisPolaczenia).Query<Artykul>("select * from fnMobile_ListaTowarow(" + sta_id.ToString() + ")");
                // One null is enough to discard everything: for example, 500 rows with a single
                // null CzySprzedazZastrzezona give an empty list. This path does not set
                // OpisBledu, so the caller cannot tell it from an empty catalogue.
                if (lista.Where(x=>x.CzySprzedazZastrzezona.HasValue==false).Count( )>0)
                {
                    lista = new List<Artykul>();
                }
                return lista;
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Artykul>();
            }
        }

        /// <summary>
        /// Fills only ART_ID and ART_Kolor, for articles whose colour is neither NULL nor 0. Every
        /// other property of the returned Artykul objects keeps its default value.
        /// </summary>
        public IEnumerable<Artykul> ArtKolor()
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Artykul>("select ART_ID, ART_Kolor from ART_Artykuly with (nolock) where ART_kolor is not null and ART_Kolor <> 0");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Artykul>();
            }
        }


        /// <summary>
        /// Reads every article-to-category pair from AXK_ArtXKat.
        /// </summary>
        public IEnumerable<AXK> ListaAXK()
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<AXK>("select AXK_ARTID, AXK_KATID from AXK_ArtXKat with (nolock)");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<AXK>();
            }
        }

        /// <summary>
        /// Reads every row of AKK_ArtykulyKodyKreskowe, or returns an empty list on error.
        /// </summary>
        public IEnumerable<AKK> ListaAKK()
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<AKK>("SELECT AKK_ARTID,AKK_AKTID,AKK_Zawartosc,AKK_Kod FROM dbo.AKK_ArtykulyKodyKreskowe with (nolock)");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<AKK>();
            }
        }

        /// <summary>
        /// Looks up customers by card number through fnKON_OdczytajKarteKlienta, with 1 as its
        /// second argument. Deleted and blocked customers are dropped, and the latest
        /// KON_DataWaznosciKarty comes first.
        /// </summary>
        public IEnumerable<Kontrahent> OdczytajKarteKlienta(string numer, int sta_id)
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Kontrahent>("select * from dbo.fnKON_OdczytajKarteKlienta(@numer,1) where KON_CzyUsuniety = 0 AND KON_CzyZablokowany = 0 order by KON_DataWaznosciKarty desc", new { numer = numer });
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Kontrahent>();
            }
        }



        /// <summary>
        /// Returns every row of fnKON_MobileListaKontrahentow, or an empty list on error.
        /// </summary>
        public IEnumerable<Kontrahent> ListaKontrahentow()
        {
            try
            {
                return new SqlConnection(OpisPolaczenia).Query<Kontrahent>("SELECT * FROM dbo.fnKON_MobileListaKontrahentow()");
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
                return new List<Kontrahent>();
            }
        }

        /// <summary>
        /// Any exception raised here is stored in OpisBledu instead of leaving Dispose, so
        /// disposing never throws from this code.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if ((new SqlConnection(OpisPolaczenia)).State == ConnectionState.Open)
                    (new SqlConnection(OpisPolaczenia)).Close();
            }
            catch (Exception e)
            {
                m_OpisBledu = e.Message;
            }
        }
    }

}
