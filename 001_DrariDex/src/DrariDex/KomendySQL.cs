/*
 * Builds T-SQL batches as concatenated text, with values formatted through SqlKonw, and runs them
 * through one DostepDoBazyZALTAREN object per instance. The first value or DataSet that comes back
 * is turned into C# results. Most write operations execute a stored procedure into a variable and
 * then select that variable, so the caller sees a positive number on success; methods map it to a
 * bool, turn it into a message or return the raw code. Rows are read with WalkaZNullami converters
 * into objects such as TypOtwarcia, Rachunek and SposobAutoryzacjiTransakcjiFull. Some methods
 * call others in a fixed order, for example ZamknijPoAutoryzacji and Stornuj, and
 * UstawRodzajProcedury stores a detected mode in KonfZALTAREN.Singleton that DodajLinijkeAPI later
 * reads.
 */
using TelraLia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DrariDex
{
    public class KomendySQL:IDisposable
    {
        /// <summary>
        /// The shared access object used by every method except the second spDSR_PrzypiszRZN
        /// overload. KomunikatySQL and OpisBledu read from it, so they describe only calls made
        /// through this field. It is set once in the constructor and is never replaced or disposed
        /// here.
        /// </summary>
        DostepDoBazyZALTAREN ObiektDostepuDoBazySQL;

        /// <summary>
        /// Zwraca liczbę złożoną ze wszystkich cyfr, jakie znajdzie w stringu, ignorując pozostałe znaki. Nie pomaga nawet znak '-' na początku stringu. zwraca 0 w przypadku braku cyfr
        /// </summary>
        public int LiczbaIntegerWStringu(string input)
        {
            // Digits are copied in order and everything else is dropped, including a leading minus
            // sign and inner spaces. For example, " a1-2b3 " yields "123" and so 123, and "-5"
            // yields 5. A null input throws at Trim.
            StringBuilder stringBuilder = new StringBuilder();
            int result;
            string text = input.Trim();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsDigit(c))
                {
                    stringBuilder.Append(c);
                }
            }
            // TryParse fails and the result falls back to 0 in three cases: no digit was found
            // (empty text), the digits exceed int range as in "99999999999", or char.IsDigit
            // accepted a non-ASCII Unicode digit that int parsing rejects.
            if (!int.TryParse(stringBuilder.ToString(), out result))
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Messages collected by the shared access object; calls made through a separately created
        /// access object do not show up here.
        /// </summary>
        public string KomunikatySQL => this.ObiektDostepuDoBazySQL.KomunikatySQL;

        /// <summary>
        /// Last error text of the shared access object, to be read after a method has returned a
        /// failure value.
        /// </summary>
        public string OpisBledu => this.ObiektDostepuDoBazySQL.OstatniBlad;

        public KomendySQL()
        {
            // One access object per KomendySQL instance; all queries on this instance go through
            // it.
            this.ObiektDostepuDoBazySQL = new DostepDoBazyZALTAREN();
        }

        /// <summary>
        /// Builds the list of SAU rows joined with their SAT rows and attaches to each the
        /// SAS_Parametry configured for the given station. Returns an empty list when the DataSet
        /// is null or lacks either result table.
        /// </summary>
        public List<SposobAutoryzacjiTransakcjiFull> Sau(int STAID)
        {
            List<SposobAutoryzacjiTransakcjiFull> list = new List<SposobAutoryzacjiTransakcjiFull>();

            // Two SELECT statements run in one batch, so the DataSet carries two tables: table 0
            // holds every SAU row joined to SAT, and table 1 holds only this station's SAS rows.
            DataSet dataSet = this.ObiektDostepuDoBazySQL.PobierzDataSet("select * from SAU_SposobyAutoryzacjiTransakcji join SAT_SystemyAutoryzacjiTransakcji with (nolock) on SAU_SATID=SAT_ID select * from SAS_SposobyAutoryzacjiTransakcjiStanowiska where SAS_STAID=" + STAID.ToString(), true);
            if (dataSet == null)
            {
                return list;
            }
            // Both tables are required; if the second is missing the list stays empty even when
            // table 0 has rows.
            if (dataSet.Tables.Count < 2)
            {
                return list;
            }
            foreach (DataRow dataRow in dataSet.Tables[0].Rows)
            {
                SposobAutoryzacjiTransakcjiFull sposobAutoryzacjiTransakcjiFull = SposobAutoryzacjiTransakcjiFull.FromDataRow(dataRow);
                // DataTable.Select filters the station rows in memory by SAU id. When several rows
                // match, only the first supplies SAS_Parametry; when none match, the property
                // keeps whatever FromDataRow set.
                DataRow[] array = dataSet.Tables[1].Select("SAS_SAUID=" + sposobAutoryzacjiTransakcjiFull.SAU_ID.ToString());
                if (array != null && array.Length != 0)
                {
                    sposobAutoryzacjiTransakcjiFull.SAS_Parametry = WalkaZNullami.String2String(array[0]["SAS_Parametry"]);
                }
                list.Add(sposobAutoryzacjiTransakcjiFull);
            }
            return list;
        }

        /// <summary>
        /// Returns the version function's DataSet unchanged, so the caller has to handle a null or
        /// empty result.
        /// </summary>
        public DataSet WersjaProgramu()
        {
            string sqlStatement = "SELECT * FROM dbo.fnHIW_AktualnaWersja()";


            return this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement);
        }

        /// <summary>
        /// True only when the function value read by PobierzWartosc is positive; the error flag is
        /// ignored.
        /// </summary>
        public bool CzyOperatorZameldowanyDoPracy(int OPRID, int STAID)
        {
            string sqlStatement = string.Format("SELECT dbo.fnCZP_CzyOperatorZameldowanyDoPracy(" + SqlKonw.Int(OPRID) + "," + STAID.ToString() + ")");
            bool errorBool = false;
            return this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool) > 0;
        }

        /// <summary>
        /// Stores a signature image for a DSR/DSN id pair through a stored-procedure command with
        /// typed SqlParameters, the only method here built that way. A RETURN_VALUE parameter is
        /// registered with ParameterDirection.ReturnValue, and the integer that WykonajProcedure
        /// gives back is returned unchanged.
        /// </summary>
        public int ZapiszPodpis(byte[] Podpis, long DSRID, long DSNID)
        {
            SqlCommand selectCommand = new SqlCommand("spPOK_Edytuj");
            selectCommand.CommandType = CommandType.StoredProcedure;
            selectCommand.Parameters.Add("@POK_DSRID", SqlDbType.BigInt);
            selectCommand.Parameters.Add("@POK_DSNID", SqlDbType.BigInt);
            selectCommand.Parameters.Add("@POK_PodpisKlienta", SqlDbType.Image);
            selectCommand.Parameters.Add("@RETURN_VALUE", SqlDbType.Int);
            selectCommand.Parameters["@RETURN_VALUE"].Direction = ParameterDirection.ReturnValue;
            selectCommand.Parameters["@POK_PodpisKlienta"].Value = Podpis;
            selectCommand.Parameters["@POK_DSRID"].Value = DSRID;
            selectCommand.Parameters["@POK_DSNID"].Value = DSNID;

            return this.ObiektDostepuDoBazySQL.WykonajProcedure(selectCommand);
        }

        /// <summary>
        /// Runs spDSN_OtwarcieZmiany and normalises its code: any positive code without an error
        /// becomes 100, so callers can compare against that single value.
        /// </summary>
        public int OtwarcieZmiany(int p_iSTA_ID, int p_iZalogowanyUzytkownik)
        {
            string sqlStatement = "declare @I int exec @I=spDSN_OtwarcieZmiany " + SqlKonw.Int(p_iSTA_ID) + ","
                + SqlKonw.Int(p_iZalogowanyUzytkownik) + " select @I as I";

            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            // Example: a procedure result of 7 returns 100, while -3 or 0 is returned as is. When
            // the error flag is set, the raw value is returned even if it is positive.
            if (!errorBool && num > 0)
            {
                return 100;
            }
            return (int)num;
        }

        /// <summary>
        /// Sends one batch that clears DSL_CzyWydanieGratisu on every line of record DSRID, sets it
        /// on each id in DSLID, commits, and writes a log entry listing the changed ids. Returns
        /// true only when the batch reaches its final SELECT 100 and no error is flagged.
        /// </summary>
        public bool WpiszGratisy(int p_iSTA_ID, int p_iZalogowanyUzytkownik, long DSRID, List<long> DSLID)
        {
            string sqlStatement = "begin transaction ";
            // Resetting all lines first makes DSLID the complete set: lines missing from it end
            // with DSL_CzyWydanieGratisu=0. Both kinds of update also set DSL_CzyWyslane=0.
            sqlStatement += " UPDATE dbo.DSL_DokumentySprzedazyLinijki WITH (ROWLOCK) SET DSL_CzyWyslane=0,DSL_CzyWydanieGratisu=0 WHERE DSL_DSRID= " + SqlKonw.Lon(DSRID);
            // After each UPDATE, a nonzero @@ERROR rolls back the whole transaction and selects -1
            // (reset step) or -2 (a listed line), which the caller sees as false.
            sqlStatement += " IF @@ERROR>0 BEGIN ROLLBACK TRANSACTION SELECT -1 RETURN end ";
            string ZmienioneDSLID = string.Empty;
            foreach (var item in DSLID)
            {
                // Builds a comma-separated id text for the log: ids 5 and 9 give "5,9". An empty
                // DSLID leaves only the reset update and an empty id text.
                if (ZmienioneDSLID.Length > 0)
                    ZmienioneDSLID += ",";
                ZmienioneDSLID += item;
                sqlStatement += " UPDATE dbo.DSL_DokumentySprzedazyLinijki WITH (ROWLOCK) SET DSL_CzyWyslane=0,DSL_CzyWydanieGratisu=1 WHERE DSL_ID= " + SqlKonw.Lon(item);
                sqlStatement += " IF @@ERROR>0 BEGIN ROLLBACK TRANSACTION SELECT -2 RETURN end ";
            }
            // The log procedure runs after COMMIT, outside the transaction, so the line updates
            // are already committed when it executes.
            sqlStatement += " Commit transaction ";
            sqlStatement += "EXEC dbo.spLOG_Zapisz @LOG_OPRID =" + SqlKonw.Int(p_iZalogowanyUzytkownik) + ",";
            sqlStatement += " @LOG_LOTID =15, @LOG_LOPID =1,  @LOG_STAID =" + SqlKonw.Int(p_iSTA_ID) + ",@LOG_Klucz = " + SqlKonw.Lon(DSRID) + ",";
            sqlStatement += " @LOG_Tabela = 'DSR_DokumentySprzedazyRachunki', @LOG_Zapis ='Zmieniono WydanieGratisu dla " + ZmienioneDSLID + "', @LOG_CzyWyslane = 0 select 100";
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (!errorBool && num > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads DSR_NrRachunku for one record. A return of -1 means the query reported an error;
        /// otherwise the long is cast to int.
        /// </summary>
        public int NumerRachunkuZID(long DSRID)
        {
            string sqlStatement = "select DSR_NrRachunku as I from DSR_DokumentySprzedazyRachunki with (nolock) where DSR_ID=" + DSRID.ToString();
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (errorBool)
            {
                return -1;
            }
            return (int)num;
        }

        /// <summary>
        /// Returns the rows of a table function for one DSR id as a DataSet, which may be null or
        /// empty.
        /// </summary>
        public DataSet RachunekHotelGate24(long dsrId)
        {
            string cmdText = "select * from fnDSRRachunekDlaHotelGate24 (" + SqlKonw.Lon(dsrId) + ")";
            return this.ObiektDostepuDoBazySQL.PobierzDataSet(cmdText);
        }

        /// <summary>
        /// Executes a stored procedure for one DSR id and returns its result sets, passing true as
        /// PobierzDataSet's second argument, as Sau does.
        /// </summary>
        public DataSet RachunekZALTARENCard(long dsrId)
        {
            string cmdText = "exec spDSR_RachunekDlaZALTARENCard " + SqlKonw.Lon(dsrId);
            return this.ObiektDostepuDoBazySQL.PobierzDataSet(cmdText, true);
        }

        /// <summary>
        /// Adds two point functions: one evaluated for the record with station and operator, and
        /// one for the record's KON_ID. Returns -1 when an error is flagged or the sum is negative,
        /// so a genuinely negative total also shows as -1.
        /// </summary>
        public decimal IlePunktow(int p_iSTA_ID, int p_iZalogowanyUzytkownik, long DSRID)
        {
            string sqlStatement = "DECLARE @KONID INT,@STAID INT,@OPRID INT,@DSRID BIGINT ";
            // @DSRID and @KONID are both taken from the DSR row itself; if no row has that id,
            // both variables stay NULL.
            sqlStatement += " SELECT @DSRID = DSR_ID, @KONID = DSR_KONID FROM dbo.DSR_DokumentySprzedazyRachunki WITH(NOLOCK) WHERE DSR_ID =" + SqlKonw.Lon(DSRID);
            sqlStatement += " SELECT @STAID = " + SqlKonw.Int(p_iSTA_ID) + ", @OPRID = " + SqlKonw.Int(p_iZalogowanyUzytkownik);
            sqlStatement += " SELECT (dbo.fnKOP_IloscPunktowDSR(@STAID, @OPRID, @DSRID) + dbo.fnKOP_IloscPunktow(0, @KONID) ) as X";
            bool errorBool = false;
            decimal num = this.ObiektDostepuDoBazySQL.PobierzWartoscDecimal(sqlStatement, out errorBool);
            if (!errorBool && num >= 0m)
            {
                return num;
            }
            return -1m;
        }

        /// <summary>
        /// Reads the restriction code for a limit entry and role id. A query error returns 200; any
        /// other value is cast to byte.
        /// </summary>
        public byte RestrykcjaLimituROP(long RZLID, int ROPID)
        {
            string sqlStatement = "select dbo.fnROW_RestrykcjaLimituROP(" + SqlKonw.Lon(RZLID) + "," + SqlKonw.Int(ROPID) + ") as I";
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (errorBool)
            {
                return 200;
            }
            // The long-to-byte cast keeps only the low 8 bits in the default unchecked context, so
            // 256 becomes 0 and -1 becomes 255.
            return (byte)num;
        }

        /// <summary>
        /// Declared as int but cast through byte like RestrykcjaLimituROP, so values fall in
        /// 0..255, with 200 returned on a query error.
        /// </summary>
        public int CzyRachunekWLimitachROP(long DSRID, long RZLID)
        {
            string sqlStatement = "select dbo.fnROW_CzyDSRPrzekraczaROW(" + SqlKonw.Lon(DSRID) + "," + SqlKonw.Lon(RZLID) + ") as I";
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (errorBool)
            {
                return 200;
            }
            return (byte)num;
        }

        /// <summary>
        /// Restriction code 1 allows the addition outright. Codes 2 and 3 allow it only when the
        /// limit check returns 0 or 1. Every other code, including the error value 200, refuses.
        /// Example: restriction 2 with limit result 1 gives true; restriction 2 with limit result 2
        /// gives false.
        /// </summary>
        public bool CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaROW(long RZLID, long DSRID)
        {
            // ROPID is always passed as 0 from here.
            byte result = RestrykcjaLimituROP(RZLID, 0);
            if (result == 1)
            {
                return true;
            }
            if (result == 2 || result == 3)
            {
                int resultLimita = CzyRachunekWLimitachROP(DSRID, RZLID);
                if (resultLimita == 0 || resultLimita == 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lists the opening types for station STAID. Only rows with TOR_CzyZDostawa = 0 and
        /// TOR_CzyDostepny = 1 are requested, so those two properties carry the same value on every
        /// item. An empty list means no rows, no table or a null DataSet.
        /// </summary>
        public List<TypOtwarcia> TypyOtwarcia(int STAID)
        {
            List<TypOtwarcia> list = new List<TypOtwarcia>();
            DataSet dataSet = this.ObiektDostepuDoBazySQL.PobierzDataSet("select * from fnTOR_ListaTypowOtwarcRachunkow (" + STAID.ToString() + ") where TOR_CzyZDostawa = 0 and TOR_CzyDostepny = 1");
            if (dataSet == null)
            {
                return list;
            }
            if (dataSet.Tables.Count == 0)
            {
                return list;
            }
            // Each column is read by name, so a column missing from the function's result makes
            // the DataRow indexer throw an ArgumentException instead of giving a default.
            foreach (DataRow dataRow in dataSet.Tables[0].Rows)
            {
                TypOtwarcia typOtwarcia = new TypOtwarcia();
                typOtwarcia.TOR_ID = WalkaZNullami.Byte2Byte(dataRow["TOR_ID"]);
                typOtwarcia.TOR_Skrot = WalkaZNullami.String2String(dataRow["TOR_Skrot"]);
                typOtwarcia.TOR_Nazwa = WalkaZNullami.String2String(dataRow["TOR_Nazwa"]);
                typOtwarcia.TOR_FRBID = WalkaZNullami.Int2Int(dataRow["TOR_FRBID"]);
                typOtwarcia.TOR_Kolor = WalkaZNullami.Int2Int(dataRow["TOR_Kolor"]);
                typOtwarcia.TOR_CzyWymagaWskazaniaStolika = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyWymagaWskazaniaStolika"]);
                typOtwarcia.TOR_CzyGrupowy = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyGrupowy"]);
                typOtwarcia.TOR_CzyNaWynos = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyNaWynos"]);
                typOtwarcia.TOR_CzyNaKarte = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyNaKarte"]);
                typOtwarcia.TOR_CzyWidocznyNaEkranie = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyWidocznyNaEkranie"]);
                typOtwarcia.TOR_CzyZDostawa = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyZDostawa"]);
                typOtwarcia.TOR_CzyWymagaWskazaniaKontrahenta = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyWymagaWskazaniaKontrahenta"]);
                typOtwarcia.TOR_VATNr = WalkaZNullami.Byte2Byte(dataRow["TOR_VATNr"]);
                typOtwarcia.TOR_CzyPozwalaNaOpis = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyPozwalaNaOpis"]);
                typOtwarcia.TOR_CENID = WalkaZNullami.Int2Int(dataRow["TOR_CENID"]);
                typOtwarcia.TOR_CzyDostepny = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyDostepny"]);
                typOtwarcia.TOR_CzyZRezerwacji = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyZRezerwacji"]);
                typOtwarcia.TOR_CzyZastrzezony = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyZastrzezony"]);
                typOtwarcia.TOR_CzyBlokowacNapiwki = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyBlokowacNapiwki"]);
                typOtwarcia.TOR_CzyWymagaOpisu = WalkaZNullami.Bool2Bool(dataRow["TOR_CzyWymagaOpisu"]);
                typOtwarcia.TOR_Kolejnosc = WalkaZNullami.Int2Int(dataRow["TOR_Kolejnosc"]);
                typOtwarcia.TOR_IloscEgzemplarzyWydrukuRachunku = WalkaZNullami.Int2Int(dataRow["TOR_IloscEgzemplarzyWydrukuRachunku"]);
                typOtwarcia.TOR_EKRID = WalkaZNullami.Int2Int(dataRow["TOR_EKRID"]);
                typOtwarcia.TOR_SAUIDPrzedOtwarciem = WalkaZNullami.Int2Int(dataRow["TOR_SAUIDPrzedOtwarciem"]);
                list.Add(typOtwarcia);
            }
            return list;
        }

        /// <summary>
        /// Runs spDSR_ZmienNapiwek with operator, station, record and FRB id in that positional
        /// order; true only for a positive code with no error.
        /// </summary>
        public bool ZmienNapiwek(long DSRID, int STAID, int OPRID, int FRBID)
        {
            string sqlStatement = "declare @I int exec @I=spDSR_ZmienNapiwek " + SqlKonw.Int(OPRID) + ",";
            sqlStatement += SqlKonw.Int(STAID) + "," + SqlKonw.Lon(DSRID) + "," + SqlKonw.Int(FRBID) + " select @I as I";
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (!errorBool && num > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recalculates a record through spDSL_PrzeliczDokumentSprzedazy. The arguments are
        /// positional and begin with the literals 1 and 0, so their order must match the
        /// procedure's parameter list. The fixed value and the tip amount are always sent, next to
        /// their flags. True only for a positive code without error.
        /// </summary>
        public bool PrzeliczRachunek(long DSRID, int STAID, int OPRID, int FRBID, bool CzyWartoscUstalona, decimal WartoscUstalona, bool CzyNapiwek, decimal WartoscNapiwku, byte FPLID)
        {
            string sqlStatement = "declare @I int exec @I=spDSL_PrzeliczDokumentSprzedazy 1,0," + SqlKonw.Lon(DSRID) + ",";
            sqlStatement += SqlKonw.Int(STAID) + "," + SqlKonw.Int(OPRID) + "," + SqlKonw.Int(FRBID) + "," + SqlKonw.Byt(FPLID) + "," + SqlKonw.Bol(CzyWartoscUstalona) + ",";
            sqlStatement += SqlKonw.Dec(WartoscUstalona) + "," + SqlKonw.Bol(CzyNapiwek) + "," + SqlKonw.Dec(WartoscNapiwku) + " select @I as I";
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (!errorBool && num > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes two procedure calls: it first writes payment form FPLID, then closes the record
        /// with TZRID. The close is attempted only if the first call succeeded, and the first call
        /// is not reverted if the close fails.
        /// </summary>
        public bool DSR_ZamknijRachunekWgFPL(int STAID, long DSRID, byte FPLID, int OPRID, int TZRID)
        {
            bool errorbool = false;
            string sqlStatement = "declare @i int exec @i=spDSL_WpiszFormyPlatnosci " + SqlKonw.Lon(DSRID)
                + "," + SqlKonw.Byt(FPLID);
            sqlStatement += ",0,0,0," + SqlKonw.Int(STAID) + "," + SqlKonw.Int(OPRID) + " select @i as Wynik";
            long i = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorbool);
            // The payment step accepts any non-negative code, including 0, while the closing step
            // below requires a positive one.
            if (errorbool||i<0)
            {
                return false;
            }
            // The literals 0 and '' fill the procedure's last two positional arguments.
            sqlStatement = "declare @i int exec @i=spDSR_ZamknijRachunek "+SqlKonw.Lon(DSRID) + "," + SqlKonw.Int(STAID) + ",";
            sqlStatement += SqlKonw.Int(OPRID) + "," + SqlKonw.Int(TZRID) + ",0,'' select @i as Wynik";
            i = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorbool);
            if (!errorbool && i > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string on success or a fixed message on failure. The ticket is looked
        /// up by its text and refused when it is not found, already settled, or has a settlement
        /// line attached. Only then is spDSR_PrzypiszRachunekDoBiletu called.
        /// </summary>
        public string DopiszRachunekDoBiletu(ZapisRachunkuBilet Dane, int STAID, int OPRID)
        {
            int BILID = 0;
            DataRow row = null;
            string sqlStatement = "select * from fnBIL_ZnajdzBilet('" + SqlKonw.Str(Dane.Bilet) + "')";
            // Only the first row of the first table is used; when nothing is found, BILID stays 0
            // and row stays null.
            using (DataSet ds = this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement))
            {
                if (ds != null)
                {
                    if ((ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                    {
                        row = ds.Tables[0].Rows[0];
                        BILID = WalkaZNullami.Int2Int(row["BIL_ID"]);
                    }
                }
            }
            if (row == null)
                return "Brak biletu";
            // A settlement date counts only when it is not DBNull and its year is after 1900; a
            // stored date in 1900 or earlier is treated as not settled.
            if (row["BIL_DataRozliczenia"] != DBNull.Value && WalkaZNullami.DateTime2DateTime(row["BIL_DataRozliczenia"]).Year > 1900)
            {
                return "Bilet rozliczony ";
            }
            // A positive BIL_DSLIDRozliczenia means a settlement line exists, so the ticket is
            // reported as being settled.
            if (WalkaZNullami.Long2Long(row["BIL_DSLIDRozliczenia"])>0)
            {
                return "Bilet w trakcie rozliczania";  
            }

            sqlStatement = "declare @I bigint exec @I= spDSR_PrzypiszRachunekDoBiletu " + SqlKonw.Lon(Dane.DSRID) + "," + SqlKonw.Int(STAID) + ",";
            sqlStatement += SqlKonw.Int(BILID) + "," + SqlKonw.Int(OPRID) + "," + SqlKonw.Int(Dane.KATIDIMprez) + "," + SqlKonw.Sho(Dane.FRBIDIMprez) + " select @I as I ";
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            // Procedure codes map to messages: -50 and -10 each have their own text, any other
            // negative code gets the generic one, and 0 or any positive value counts as success.
            // The error flag is not consulted.
            if (num == -50)
                return "Nie można obciążyć dziecka";
            if (num == -10)
                return "Przekroczony limit";
            if (num < 0)
                return "Błąd podczas obciążania rachunku";
            return string.Empty;
        }

        /// <summary>
        /// Runs a fixed sequence: reject a staId of 0 or less, store OpisAut in the record, record
        /// the exit through DSR_Wyjscie, then write the payment form and close. Each step runs only
        /// if the previous one returned true, and completed steps are not undone when a later one
        /// fails.
        /// </summary>
        public bool ZamknijPoAutoryzacji(long DSRID, string OpisAut, byte FPLID, int TZRID,int oprId,int staId)
        {
            if (staId <= 0)
            {
                return false;
            }
            if (!spDSR_Opiszrachunek(DSRID, OpisAut))
            {
                return false;
            }
            if (!DSR_Wyjscie(DSRID, oprId, staId))
            {
                return false;
            }
            return DSR_ZamknijRachunekWgFPL(staId, DSRID, FPLID,oprId,TZRID);
        }

        /// <summary>
        /// Writes the text into DSR_NrPokojuHotelowego and sets DSR_CzyWyslane=0 for one record.
        /// Returns true when the value read back is positive and no error is flagged.
        /// </summary>
        public bool spDSR_Opiszrachunek(long DSRID, string Pokoj)
        {
            string sqlStatement = "update dbo.DSR_DokumentySprzedazyRachunki WITH (ROWLOCK) SET DSR_NrPokojuHotelowego = '";
            sqlStatement += SqlKonw.Str(Pokoj) + "',DSR_CzyWyslane=0 where DSR_ID=" + SqlKonw.Lon(DSRID) + " IF @@Error>0 select -1 as I select 1 as I";
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (!errorBool && num > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes the RZN, RZL, KON and RZM ids for a record to spDSR_PrzypiszRZN and reports
        /// success as a bool. STAID is the first parameter here but the last in the overload below,
        /// which sends the same statement.
        /// </summary>
        public bool spDSR_PrzypiszRZN(int STAID, long p_lDSRID, int p_iOPRID, long p_lRZNID, long p_lRZLID, int p_iKONID, long p_lRZMID)
        {
            string sqlStatement = "declare @i int Exec @i=spDSR_PrzypiszRZN " + SqlKonw.Lon(p_lDSRID) + ",";
            sqlStatement += SqlKonw.Int(STAID) + "," + SqlKonw.Int(p_iOPRID) + ",";
            sqlStatement += SqlKonw.Lon(p_lRZNID) + "," + SqlKonw.Lon(p_lRZLID) + "," + SqlKonw.Int(p_iKONID) + ",";
            sqlStatement += SqlKonw.Lon(p_lRZMID) + " select @i as Wynik";
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (!errorBool && num > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the function's first cell as a bool. A null DataSet or a missing row gives
        /// false, so false also covers a failed query.
        /// </summary>
        public bool CzyRachunekZamkniety(long ID)
        {
            string sqlStatement = "SELECT DBO.fnDSR_CzyRachunekJestZamkniety(" + SqlKonw.Lon(ID) + ")";
            DataSet dataSet = this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement);
            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                return false;
            }
            return WalkaZNullami.Bool2Bool(dataSet.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// The IF EXISTS batch always selects one BIT. It is 1 when some DSU row for the record has
        /// DSU_FRBIDNapiwek above 0; missing data maps to false.
        /// </summary>
        public bool CzyUstawionyNapiwek(long ID)
        {
            string sqlStatement = "IF EXISTS (SELECT DSU_ID FROM dbo.DSU_DokumentySprzedazyUzupelnienie WITH (NOLOCK) ";
            sqlStatement += " WHERE DSU_DSRID = " + SqlKonw.Lon(ID) + " AND ISNULL(DSU_FRBIDNapiwek,0)> 0) SELECT CONVERT(BIT,1) AS I ELSE SELECT CONVERT(BIT, 0) AS I";
            DataSet dataSet = this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement);
            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                return false;
            }
            return WalkaZNullami.Bool2Bool(dataSet.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Returns DSU_FRBIDNapiwek from the first DSU row for the record, with NULL turned into 0
        /// by ISNULL. A result of 0 also covers no row or no result.
        /// </summary>
        public int JakiUstawionyNapiwek(long ID)
        {
            string sqlStatement = "SELECT ISNULL(DSU_FRBIDNapiwek,0) AS I FROM dbo.DSU_DokumentySprzedazyUzupelnienie WITH (NOLOCK) WHERE DSU_DSRID=" + SqlKonw.Lon(ID);
            DataSet dataSet = this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement);
            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                return 0;
            }
            return WalkaZNullami.Int2Int(dataSet.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Runs spEdytujPOB_PoleceniaBonownikow and returns its code cast to int. Here staId is
        /// sent as quoted text, unlike the int station ids elsewhere. The leading 0 and the
        /// trailing '' and 0 are fixed positional arguments.
        /// </summary>
        internal int WyslijPolecenieDoPosa(long POB_DSRID, byte POB_POlecenie, string POB_Dane, string staId)
        {
            string sqlStatement = "declare @i int exec @I=spEdytujPOB_PoleceniaBonownikow 0,'" + SqlKonw.Str(staId) + "',";
            sqlStatement += SqlKonw.Lon(POB_DSRID) + "," + SqlKonw.Byt(POB_POlecenie) + ",'" + SqlKonw.Str(POB_Dane);
            sqlStatement += "','',0 select @i as Wynik";
            bool errorBool = false;
            return (int)this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
        }

        /// <summary>
        /// Reads records for a station number and an operator id (sent as text) from a table
        /// function and maps each row to a new Rachunek. Fields the function does not supply get
        /// fixed defaults. An empty list means no rows or no data.
        /// </summary>
        public List<Rachunek> ListaRachunkow(int sta_nr,string oprId)
        {
            List<Rachunek> lista = new List<Rachunek>();
            string sqlStatement = "select * from fnDSR_ListaRachunkowBonownikAndroid ("+sta_nr.ToString() +",'" + SqlKonw.Str(oprId) + "')";
            DataSet dataSet = this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement);
            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                return lista;
            }
            Rachunek rachunek = null;
            foreach (DataRow dataRow in dataSet.Tables[0].Rows)
            {
                rachunek = new Rachunek();
                rachunek.DSR_ID = WalkaZNullami.Long2Long(dataRow["DSR_ID"]);
                rachunek.DSR_Opis = WalkaZNullami.String2String(dataRow["DSR_Opis"]);
                rachunek.DSR_KONID = WalkaZNullami.Int2Int(dataRow["DSR_KONID"]);
                rachunek.Kolor = WalkaZNullami.Int2Int(dataRow["Kolor"]);
                rachunek.OPR_NazwiskoIIMie = WalkaZNullami.String2StringNull(dataRow["OPR_NazwiskoIIMie"]);
                rachunek.DSR_CzyGotowyDoOdbioru = WalkaZNullami.Bool2Bool(dataRow["DSR_CzyGotowyDoOdbioru"]);
                rachunek.DSR_DataOtwarcia = WalkaZNullami.DateTime2DateTime(dataRow["DSR_DataOtwarcia"]);
                rachunek.DSR_DataOstatniejObslugi = WalkaZNullami.String2StringNull(dataRow["DSR_DataOstatniejObslugi"]);
                rachunek.DSR_CzyPrzekroczonyCzas = WalkaZNullami.Bool2Bool(dataRow["DSR_CzyPrzekroczonyCzas"]);
                rachunek.TOR_ID = WalkaZNullami.Byte2Byte(dataRow["TOR_ID"]);
                rachunek.CEN_ID = 0;
                rachunek.DSR_OPRID = WalkaZNullami.Int2Int(dataRow["DSR_OPRID"]);
                rachunek.TZR_ID = 0;
                rachunek.KwotaNapiwku = 0.00M;
                rachunek.FPLID = 0;
                rachunek.DSR_CzyNapiwek = false;
                rachunek.DSR_FPLID2 = 0;
                rachunek.DSR_CenaNominalnaBrutto = 0.00M;
                rachunek.DSR_CzyWartoscUstalona = false;
                rachunek.DSR_WartoscUstalona = 0.00M;
                rachunek.DSR_FRBID = WalkaZNullami.Int2Int(dataRow["DSR_FRBID"]);
                rachunek.STO_ID = WalkaZNullami.Int2Int(dataRow["STO_ID"]);
                rachunek.STO_Nr = string.Empty;
                rachunek.STO_Skrot = string.Empty;
                rachunek.DSR_NrRachunku = WalkaZNullami.Int2Int(dataRow["DSR_NrRachunku"]);
                rachunek.DSR_NrPelny = WalkaZNullami.String2StringNull(dataRow["DSR_NrPelny"]);
                rachunek.DSR_KwotaRachunku = WalkaZNullami.Decimal2Decimal(dataRow["DSR_KwotaRachunku"]);
                // DSR_OPRIDPrzekazany is optional in the result; when the column is absent, the
                // property is set to -1.
                if (dataRow.Table.Columns.Contains("DSR_OPRIDPrzekazany"))
                {
                    rachunek.DSR_OPRPrzekazany = WalkaZNullami.Int2Int(dataRow["DSR_OPRIDPrzekazany"]);
                }
                else
                {
                    rachunek.DSR_OPRPrzekazany = -1;
                }

                // Ensures Linijki is an empty list whether or not the Rachunek constructor already
                // created one.
                if (rachunek.Linijki != null)
                {
                    rachunek.Linijki.Clear();
                }
                else
                {
                    rachunek.Linijki = new List<Linijka>();
                }

                rachunek.DSR_CzasPrzygotowania = null;
                rachunek.Zaplacony = false;
                rachunek.NIP = string.Empty;
                rachunek.DSR_IloscGosci = 0.00M;
                // POB_Opis, ts and IloscRachunkowWstepnych are required columns; the indexer
                // throws if any of them is missing.
                rachunek.POB_Opis = WalkaZNullami.String2StringNull(dataRow["POB_Opis"]);
                rachunek.ts = WalkaZNullami.Long2Long(dataRow["ts"]);
                rachunek.Przejmij = false;
                rachunek.IloscRachunkowWstepnych = WalkaZNullami.Int2Int(dataRow["IloscRachunkowWstepnych"]);
                lista.Add(rachunek);
            }
            return lista;
        }

        public bool CzyBazaJestGotowaDoPracy()
        {
            string sqlStatement = "DECLARE @I NVARCHAR(1000)\r\n" +
                        "SELECT TOP 1 @I = Zdarzenie FROM dbo.LogInstalacji ORDER BY IDZapisu DESC\r\n" +
                        "IF @I LIKE '%spstartbazydanych%' BEGIN SELECT 1 AS I RETURN END\r\n" +
                        "IF @I LIKE '%DB READ' BEGIN SELECT 1 AS I RETURN end\r\n" +
                        "SELECT 0 AS I";
            bool errorBool = false;
            // The value is compared first, but a flagged error still makes the method return false
            // regardless of that value.
            bool success = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool) > 0L;
            if (errorBool)
            {
                return false;
            }
            return success;
        }

        public void UstawRodzajProcedury()
        {
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc("SELECT COUNT(syscolumns.name) AS I FROM dbo.syscolumns INNER JOIN  dbo.sysobjects ON dbo.syscolumns.id = dbo.sysobjects.id  " +
                "AND   dbo.sysobjects.name = 'spPBI_ZAMLFull' AND dbo.syscolumns.name = '@p_tiIloscTalerzy'", false, out errorBool);
            // On a query error the stored mode is left as it was. It can therefore stay 0, and the
            // next DodajLinijkeAPI call then retries detection.
            if (errorBool)
            {
                return;
            }
            KonfZALTAREN.Singleton.RodzajProceduryZamfull = (num <= 0L) ? (byte)1 : (byte)2;
        }

        /// <summary>
        /// With p_lDSRID above 0 it checks every line of that record; otherwise it checks the
        /// single line p_lDSLID. A line counts when it has no DSL_DataStorna and its DSL_DLSID is
        /// above 2. Returns true for a selected 1; the error flag is ignored.
        /// </summary>
        public bool CzyJestZamowione(long p_lDSRID, long p_lDSLID)
        {
            string sqlStatement;
            if (p_lDSRID > 0)
            {
                sqlStatement = "IF EXISTS(SELECT DSL_ID FROM dbo.DSL_DokumentySprzedazyLinijki WITH (NOLOCK) WHERE DSL_DSRID=" + p_lDSRID.ToString().Trim()
                    + " AND DSL_DataStorna IS NULL AND DSL_DLSID > 2 ) SELECT 1 ELSE SELECT 0";
            }
            else
            {
                sqlStatement = "IF EXISTS(SELECT DSL_ID FROM dbo.DSL_DokumentySprzedazyLinijki WITH (NOLOCK) WHERE DSL_ID=" + p_lDSLID.ToString().Trim()
                    + " AND DSL_DataStorna IS NULL AND DSL_DLSID > 2 ) SELECT 1 ELSE SELECT 0";
            }
            bool errorBool = false;
            return this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool) > 0;
        }

        /// <summary>
        /// Adds a line through spPBI_ZAMLFull and returns the value read back, which is then used
        /// as the new DSL_ID. The argument list depends on the detected procedure mode, so
        /// detection runs first while the mode is still 0.
        /// </summary>
        public long DodajLinijkeAPI(long p_lDSRID, int p_iARTID, decimal p_decCenaSprzedazyBrutto, decimal p_decIloscJMS, decimal p_decZawartosc, string p_strCTL_Skrot, string p_strInformacjeDoKuchni, string p_strSkladniki, byte kolejnosc, byte nr_goscia, long id_powiazana, int staNr, string oprId,
            DateTime p_datDataZamowienia, byte IleCzesciKrojona, byte IleCzesciDzielona, byte IloscTalerzy, bool CzyZablokowacRabatowanie)
        {
            bool errorBool = false;
            long result = 0L;
            if (KonfZALTAREN.Singleton.RodzajProceduryZamfull == 0)
            {
                this.UstawRodzajProcedury();
            }
            string sqlStatement = "declare @I int exec spPBI_ZAMLFull ";
            sqlStatement += SqlKonw.Int(staNr) + "," + SqlKonw.Lon(p_lDSRID) + ",";
            sqlStatement += SqlKonw.Int(p_iARTID) + "," + SqlKonw.Dec(p_decCenaSprzedazyBrutto) + ",";
            sqlStatement += SqlKonw.Dec(p_decIloscJMS) + "," + SqlKonw.Dec(p_decZawartosc) + ",'";
            sqlStatement += SqlKonw.Str(p_strCTL_Skrot) + "','" + SqlKonw.Str(p_strInformacjeDoKuchni) + "',";
            // kolejnosc and nr_goscia are bytes, widened to int for SqlKonw.Int.
            sqlStatement += "'" + SqlKonw.Str(p_strSkladniki) + "'," + SqlKonw.Int(kolejnosc) + "," + SqlKonw.Int(nr_goscia) + ",";
            sqlStatement += "'" + SqlKonw.Str(oprId) + "'," + SqlKonw.Lon(id_powiazana);
            // Mode 2 appends the cut and split counts, plate count, order date and discount lock.
            // In any other mode these inputs are not sent.
            if (KonfZALTAREN.Singleton.RodzajProceduryZamfull == 2)
            {
                sqlStatement += "," + SqlKonw.Byt(IleCzesciKrojona) + "," + SqlKonw.Byt(IleCzesciDzielona) + ",";
                sqlStatement += SqlKonw.Byt(IloscTalerzy) + ",'" + SqlKonw.Dat(p_datDataZamowienia) + "', ";
                sqlStatement += SqlKonw.Bol(CzyZablokowacRabatowanie);
            }
            sqlStatement += ",@I output ";
            result = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            // Outside mode 2 the order date is not passed to the procedure, so for a future date
            // the new line is updated afterwards, and that update's result is not checked.
            // Example: mode 1, result 512 and an order date of tomorrow lead to an update of
            // DSL_ID 512.
            if (result > 0 && p_datDataZamowienia > DateTime.Now && KonfZALTAREN.Singleton.RodzajProceduryZamfull<2)
            {
                sqlStatement = "UPDATE dbo.DSL_DokumentySprzedazyLinijki WITH (ROWLOCK) SET DSL_DataZamowienia='" + SqlKonw.Dat(p_datDataZamowienia) + "',DSL_CzyWyslane=0 WHERE DSL_ID="+result.ToString();
                this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            }
            return result;
        }

        public long DodajDoRachunku(long p_lDSRID, int p_iARTID, byte p_byDLTID, decimal p_decCenaSprzedazyBrutto, decimal p_decCenaNominalnaBrutto, decimal p_decIloscJMS, decimal p_decZawartosc, byte p_byKolejnoscPodawania, byte p_byNrGoscia, DateTime p_dtDataZamowienia, string p_strOpis, string p_strInformacjeDoKuchni, bool p_bCzyWydanieGratisu, byte p_byIloscCzesciKrojona, byte p_byIloscCzesciDzielona, byte p_byIloscTalerzy, int p_iCTLID, long p_lDSLIDPowiazana, string p_strSkladniki, long p_lRZLID, int STAID, int OPRID)
        {
            string sqlStatement = "declare @I int, @DSL_ID bigint exec @i=spDSL_DodajDoRachunku ";
            sqlStatement += SqlKonw.Lon(p_lDSRID) + "," + SqlKonw.Int(STAID) + ",";
            sqlStatement += SqlKonw.Int(OPRID) + "," + SqlKonw.Int(p_iARTID) + "," + SqlKonw.Byt(p_byDLTID) + ",";
            sqlStatement += SqlKonw.Dec(p_decCenaSprzedazyBrutto) + "," + SqlKonw.Dec(p_decCenaNominalnaBrutto) + ",";
            sqlStatement += SqlKonw.Dec(p_decIloscJMS) + "," + SqlKonw.Dec(p_decZawartosc) + ",";
            // The null after the guest number and the trailing 0,'','','' are fixed positional
            // arguments.
            sqlStatement += SqlKonw.Byt(p_byKolejnoscPodawania) + "," + SqlKonw.Byt(p_byNrGoscia) + ",null,'";
            sqlStatement += SqlKonw.Str(p_strOpis) + "','" + SqlKonw.Str(p_strInformacjeDoKuchni) + "'," + SqlKonw.Bol(p_bCzyWydanieGratisu) + ",";
            sqlStatement += SqlKonw.Byt(p_byIloscCzesciKrojona) + "," + SqlKonw.Byt(p_byIloscCzesciDzielona) + "," + SqlKonw.Byt(p_byIloscTalerzy) + ",";
            sqlStatement += SqlKonw.Int(p_iCTLID) + "," + SqlKonw.Lon(p_lDSLIDPowiazana) + ",'" + SqlKonw.Str(p_strSkladniki) + "'," + SqlKonw.Lon(p_lRZLID) + ",0,'','','',@DSL_ID output ";
            sqlStatement += " if @I<0 select @I as Wynik else select isnull(@DSL_ID,0) as Wynik";

            bool errorBool = false;
            return ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
        }

        /// <summary>
        /// Passes the new quantity and DLS id for a line to spDSL_ZmienIlosc and returns the raw
        /// code; the operator id is sent as quoted text.
        /// </summary>
        public long ZmienIloscWLinijce(long p_lDSL_ID, decimal p_decNowaIlosc, byte DLSID, string oprId, int staId)
        {
            string sqlStatement = "declare @i int Exec @i=spDSL_ZmienIlosc " + SqlKonw.Lon(p_lDSL_ID) + ",";
            sqlStatement += SqlKonw.Int(staId) + ",'" + SqlKonw.Str(oprId) + "',";
            sqlStatement += SqlKonw.Dec(p_decNowaIlosc) + "," + SqlKonw.Byt(DLSID) + " select @i as wynik";

            bool errorBool = false;
            return this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
        }

        /// <summary>
        /// Passes FRB id p_FRB_ID for a line to spDSL_Rabatuj and returns the code as read.
        /// </summary>
        public long ZmienRabatWLinijce(long p_lDSL_ID, int p_FRB_ID, string oprId, int staId)
        {
            string sqlStatement = "declare @i int Exec @i=spDSL_Rabatuj " + SqlKonw.Lon(p_lDSL_ID) + ",";
            sqlStatement += SqlKonw.Int(staId) + ",'" + SqlKonw.Str(oprId) + "',";
            // Zero or negative ids are sent as SQL null instead of a number.
            if (p_FRB_ID > 0)
            {
                sqlStatement += SqlKonw.Int(p_FRB_ID);
            }
            else
            {
                sqlStatement += "null ";
            }
            sqlStatement += " select @i as wynik";

            bool errorBool = false;
            return this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
        }

        /// <summary>
        /// Sends p_Opis for a line through spDSL_ZmienInformacjeDoKuchni and returns the code.
        /// </summary>
        public long DodajOpis(long p_lDSL_ID, string p_Opis, string oprId, int staId)
        {
            string sqlStatement = "declare @i int Exec @i=spDSL_ZmienInformacjeDoKuchni " + SqlKonw.Lon(p_lDSL_ID) + ",";
            sqlStatement += SqlKonw.Int(staId) + ",'" + SqlKonw.Str(oprId) + "','";
            sqlStatement += SqlKonw.Str(p_Opis) + "' select @i as wynik";

            bool errorBool = false;
            return this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
        }

        /// <summary>
        /// Sends p_Kol and p_Gosc for a line through spDSL_ZmienAtrybuty, with NULL as the last
        /// argument, and returns the code.
        /// </summary>
        public long ZmienAtrybuty(long p_lDSL_ID, int p_Kol, int p_Gosc, string oprId, int staId)
        {
            string sqlStatement = "declare @i int Exec @i=spDSL_ZmienAtrybuty " + SqlKonw.Lon(p_lDSL_ID) + ",";
            sqlStatement += SqlKonw.Int(staId) + ",'" + SqlKonw.Str(oprId) + "',";
            sqlStatement += SqlKonw.Int(p_Kol) + "," + SqlKonw.Int(p_Gosc) + ",NULL select @i as wynik";
            bool errorBool = false;
            return this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
        }

        /// <summary>
        /// Passes newOpr first, then the acting operator and the station, to
        /// spDSR_PrzypisanieRachunkuInnemuKelnerowi and returns the raw code.
        /// </summary>
        public long PrzypiszOperatora(long p_lDSR_ID, int newOpr, int oprId, int staId)
        {
            string sqlStatement = "declare @i int Exec @i=spDSR_PrzypisanieRachunkuInnemuKelnerowi " + SqlKonw.Lon(p_lDSR_ID) + ",";
            sqlStatement += SqlKonw.Int(newOpr) + "," + SqlKonw.Int(oprId) + "," + SqlKonw.Int(staId) + " select @i as Wynik";
            bool errorbool;
            return this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorbool);
        }

        /// <summary>
        /// Calls spDSR_PrzejmijRachunek with CzyPrzejecie as its last argument; true for a positive
        /// code, and the error flag is not read.
        /// </summary>
        public bool PrzejmijRachunek(long p_lDSR_ID, int oprId, int staId, bool CzyPrzejecie)
        {
            string sqlStatement = "declare @i int Exec @i=spDSR_PrzejmijRachunek " + SqlKonw.Lon(p_lDSR_ID) + ",";
            sqlStatement += SqlKonw.Int(staId) + "," + SqlKonw.Int(oprId) + "," + SqlKonw.Bol(CzyPrzejecie) + " select @i as Wynik";
            bool errorbool;
            return this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorbool) > 0L;
        }

        /// <summary>
        /// Sends the sender and receiver operator ids with a fixed trailing 1 to
        /// spDSR_PrzekazOperatorowi; true for a positive code.
        /// </summary>
        public bool PrzekazRachunek(long p_lDSR_ID, int oprIdNnadawca, int opridodbiorca, int staid)
        {
            string sqlStatement = "declare @i int Exec @i=spDSR_PrzekazOperatorowi " + SqlKonw.Lon(p_lDSR_ID) + ",";
            sqlStatement += SqlKonw.Int(staid) + "," + SqlKonw.Int(oprIdNnadawca) + "," + SqlKonw.Int(opridodbiorca) +",1 select @i as Wynik";
            bool errorbool;
            return this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorbool) > 0L;
        }

        /// <summary>
        /// First collects the ids of lines with no DSL_DSLIDPowiazana whose
        /// DSL_DSLID2StopienPowiazania equals this line's id or this line's own
        /// DSL_DSLID2StopienPowiazania. It then calls spDSL_Stornuj for this line and for each
        /// collected id in turn. It stops at the first code of 0 or less and returns that code,
        /// without undoing earlier calls; otherwise it returns the last positive code.
        /// </summary>
        public long Stornuj(long p_lDSL_ID, string oprId, int staId ,string PrzyczynaStorna=null)
        {
            string  sqlStatement = "declare @MOJEID bigint,@GLOWNEID bigint set @MOJEID = " + SqlKonw.Lon(p_lDSL_ID) +
                " select @GLOWNEID = isnull(DSL_DSLID2StopienPowiazania, 0) from DSL_DokumentySprzedazyLinijki with (nolock) where DSL_ID = @MOJEID ";
            sqlStatement += " select DSL_ID from DSL_DokumentySprzedazyLinijki where DSL_DSLIDPowiazana is null and (DSL_DSLID2StopienPowiazania= @MOJEID or DSL_DSLID2StopienPowiazania = @GLOWNEID) and DSL_ID<>@MOJEID";

            DataSet dataSet = this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement);
            List<long> lista = new List<long>();
            // A null DataSet or one with no table leaves the list empty, so only the given line is
            // processed.
            if (dataSet != null)
            {
                if (dataSet.Tables.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        lista.Add(WalkaZNullami.Long2Long(row.ItemArray[0]));
                    }
                }
            }


            sqlStatement = "declare @i int Exec @i=spDSL_Stornuj " + SqlKonw.Lon(p_lDSL_ID) + ",";
            sqlStatement += SqlKonw.Int(staId) + ",'" + SqlKonw.Str(oprId) + "','" + SqlKonw.Str(PrzyczynaStorna) + "' select @i as Wynik";
           bool errorBool = false;
         long  num = 0L;
            num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            // The collected lines are processed only after the given line's call returned a
            // positive code.
            if (num <= 0)
            {
                return num;
            }
            foreach (long item in lista)
            {
                sqlStatement = "declare @i int Exec @i=spDSL_Stornuj " + SqlKonw.Lon(item) + ",";
                sqlStatement += SqlKonw.Int(staId) + ",'" + SqlKonw.Str(oprId) + "','" + SqlKonw.Str(PrzyczynaStorna) + "' select @i as Wynik";
                num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
                if (num <= 0)
                {
                    return num;
                }
            }

            return num;
        }

        /// <summary>
        /// Makes the same procedure call as the first overload but returns the code cast to int. It
        /// runs through a new access object created for this call, so its messages and errors never
        /// reach KomunikatySQL or OpisBledu.
        /// </summary>
        public int spDSR_PrzypiszRZN(long p_lDSRID, int p_iOPRID, long p_lRZNID, long p_lRZLID, int p_iKONID, long p_lRZMID,int staId)
        {
            string sqlStatement = "declare @i int Exec @i=spDSR_PrzypiszRZN " + SqlKonw.Lon(p_lDSRID) + ",";
            sqlStatement += SqlKonw.Int(staId) + "," + SqlKonw.Int(p_iOPRID) + ",";
            sqlStatement += SqlKonw.Lon(p_lRZNID) + "," + SqlKonw.Lon(p_lRZLID) + "," + SqlKonw.Int(p_iKONID) + ",";
            sqlStatement += SqlKonw.Lon(p_lRZMID) + " select @i as Wynik";
            bool errorBool = false;
            DostepDoBazyZALTAREN dostepDoBazyZALTAREN = new DostepDoBazyZALTAREN();
            return (int)dostepDoBazyZALTAREN.PobierzWartosc(sqlStatement, false, out errorBool);
        }

        public long OtworzRachunek(int p_iCENID, decimal p_dWartoscUstalona, DateTime p_dtCzasPrzygotowania, string p_strOpis, int p_iSTOID, string p_strNrStolika, byte p_byTORID, byte p_byTZRID, int p_iKONID, string p_strOpisDostawy, string p_strTelefon, decimal p_dIloscGosci, bool p_bCzyRachunekZKontrolaSalda, int p_iFRBID, int p_iOBSID, int p_iADRID, int p_iFRBIDFormyPlatnosci, int p_iZalogowanyUzytkownik, long p_lRZNID, bool CzyWartoscUstalona, int staId)
        {
            string CzasPrzygotowania = SqlKonw.Dat(p_dtCzasPrzygotowania);
            // Without CzyWartoscUstalona, the fixed value is sent as SQL null.
            string WartoscUstalona = CzyWartoscUstalona ? SqlKonw.Dec(p_dWartoscUstalona) : "null";
            // A preparation time at or before now is sent as null. Otherwise the formatted text is
            // quoted only if it is longer than 5 characters; shorter text is inserted unquoted.
            if (p_dtCzasPrzygotowania <= DateTime.Now)
            {
                CzasPrzygotowania = "null";
            }
            else if (CzasPrzygotowania.Length > 5)
            {
                CzasPrzygotowania = "'" + CzasPrzygotowania + "'";
            }
            string sqlStatement = "declare @i int,@DSR_ID Bigint SET @DSR_ID=0 Exec @i=spDSR_OtworzRachunek @DSR_ID output,";
            sqlStatement += SqlKonw.Int(staId) + "," + SqlKonw.Int(p_iCENID) + "," + WartoscUstalona + ",";
            sqlStatement += CzasPrzygotowania + "," + SqlKonw.Int(p_iZalogowanyUzytkownik) + ",'" + SqlKonw.Str(p_strOpis) + "'," + SqlKonw.Int(p_iSTOID) + ",'" + SqlKonw.Str(p_strNrStolika) + "',";
            sqlStatement += SqlKonw.Byt(p_byTORID) + "," + SqlKonw.Byt(p_byTZRID) + "," + SqlKonw.Int(p_iKONID) + ",'" + SqlKonw.Str(p_strOpisDostawy) + "','";
            sqlStatement += SqlKonw.Str(p_strTelefon) + "'," + SqlKonw.Dec(p_dIloscGosci) + "," + SqlKonw.Bol(p_bCzyRachunekZKontrolaSalda) + ",";
            sqlStatement += SqlKonw.Int(p_iFRBID) + "," + SqlKonw.Int(p_iOBSID) + "," + SqlKonw.Int(p_iADRID) + "," + SqlKonw.Int(p_iFRBIDFormyPlatnosci) + ",";
            sqlStatement += SqlKonw.Lon(p_lRZNID) + " if @I<0 set @DSR_ID=@I select @DSR_ID as Wynik";
            bool errorBool = false;
            return this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
        }

        /// <summary>
        /// Returns KON_ID of one contractor whose card text matches, who is not deleted or blocked,
        /// and whose card is still valid at the server's current time. TOP 1 picks one row when
        /// several match, and the long is cast to int.
        /// </summary>
        public int ZnajdzKlienta(string Karta)
        {
            string sqlStatement = "SELECT TOP 1 KON_ID FROM KON_Kontrahenci with (NOLOCK) WHERE KON_ZapisNaKarcie='" + SqlKonw.Str(Karta) + "' AND KON_CzyUsuniety=0 AND KON_CzyZablokowany=0 AND KON_DataWaznosciKarty>=GETDATE()";
            bool errorBool = false;
            return (int)this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
        }

        /// <summary>
        /// zmiana typu otwarcia rachunku
        /// </summary>
        public long ZmienTypOtwarciaRachunku(long p_lDSRID, DateTime? p_dtCzasPrzygotowania, string p_strOpis, int? p_iSTOID, string p_strNrStolika, byte p_byTORID, int? p_iKONID, string p_strOpisDostawy, string p_strTelefon, int? p_iOBSID, int? p_iADRID, int staId, int oprId)
        {
            // Runs spDSR_ZmienTypOtwarcia. Whether a preparation time is given is sent as a
            // separate flag, and the nullable ids go through SqlKonw overloads. The literals
            // 0,null,0,null and 0,'',0 fill fixed positions, and the raw code is returned.
            bool czyMaCzasPrzygotowania = p_dtCzasPrzygotowania.HasValue;

            string CzasPrzygotowania = SqlKonw.Dat(p_dtCzasPrzygotowania);
            // As in OtworzRachunek, only text longer than 5 characters is quoted.
            if (CzasPrzygotowania.Length > 5)
            {
                CzasPrzygotowania = "'" + CzasPrzygotowania + "'";
            }
            string sqlStatement = "declare @i int exec @i=spDSR_ZmienTypOtwarcia " + SqlKonw.Lon(p_lDSRID) + ",";
            sqlStatement += SqlKonw.Int(staId) + "," + SqlKonw.Bol(czyMaCzasPrzygotowania) + "," + CzasPrzygotowania + ",";
            sqlStatement += "0,null,0,null,";
            sqlStatement += SqlKonw.Int(oprId) + ",'" + SqlKonw.Str(p_strOpis) + "',";
            sqlStatement += SqlKonw.Int(p_iSTOID) + ",'" + SqlKonw.Str(p_strNrStolika) + "',";
            sqlStatement += SqlKonw.Byt(p_byTORID) + "," + SqlKonw.Int(p_iKONID) + ",'" + SqlKonw.Str(p_strOpisDostawy) + "','";
            sqlStatement += SqlKonw.Str(p_strTelefon) + "'," + SqlKonw.Int(p_iOBSID) + "," + SqlKonw.Int(p_iADRID) + ",";
            sqlStatement += "0,'',0 select @I as WynikProcedury";
            bool errorBool = false;
            return ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
        }

        /// <summary>
        /// Runs spDSR_Wyjscie and reads the first cell of the DataSet; true only when it is
        /// positive, false when no data comes back.
        /// </summary>
        public bool DSR_Wyjscie(long p_lDSR_ID, int oprId, int staId)
        {
            string sqlStatement = "declare @I int exec @i=spDSR_Wyjscie " + SqlKonw.Lon(p_lDSR_ID) + "," + SqlKonw.Int(staId) + ",";
            sqlStatement += SqlKonw.Int(oprId) + " select @I as Wynik";
            DataSet dataSet = this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement);
            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                return false;
            }
            return WalkaZNullami.Int2Int(dataSet.Tables[0].Rows[0][0]) > 0;
        }

        /// <summary>
        /// Sends the nip text for a record to spDSU_NIPDoParagonu; true only when the first cell is
        /// positive.
        /// </summary>
        public bool DodajNIP(long p_lDSR_ID, int oprId, int staId, string nip)
        {
            string sqlStatement = "declare @I int exec @i=spDSU_NIPDoParagonu " + SqlKonw.Lon(p_lDSR_ID) + "," + SqlKonw.Int(staId) + ",";
            sqlStatement += SqlKonw.Int(oprId) + ",'" + SqlKonw.Str(nip) + "' select @I as Wynik"; 
            DataSet dataSet = this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement);
            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                return false;
            }
            return WalkaZNullami.Int2Int(dataSet.Tables[0].Rows[0][0]) > 0;
        }

        /// <summary>
        /// Uses two batches. The first checks whether any uncancelled, unlinked lines remain and
        /// whether the operator's level is high enough; the second runs spDSR_StornujWszystko.
        /// Returns true only when both give positive values without an error flag.
        /// </summary>
        public bool StornujWszystko(long p_lDSR_ID, int oprId, int staId, string Powod)
        {
            bool errorBool = false;
            long num = 0L;
            string sqlStatement = "DECLARE @ILOSC INT,@MOC INT ";
            sqlStatement += " SELECT @ILOSC=COUNT(DSL_ID) FROM dbo.DSL_DokumentySprzedazyLinijki WITH (NOLOCK) WHERE DSL_DSRID=" + p_lDSR_ID.ToString() + " AND DSL_DataStorna IS NULL AND DSL_DSLIDPowiazana IS NULL ";
            // With no such lines the check selects 100, which lets the second call run as well.
            sqlStatement += " IF ISNULL(@ILOSC,0)<=0 BEGIN    SELECT 100 END ELSE BEGIN ";
            sqlStatement += " SELECT @MOC=dbo.fnOPR_PoziomUprawnienia(" + oprId.ToString() + ",10022) ";
            // The operator's level from fnOPR_PoziomUprawnienia for 10022 must be 3 or more; a
            // lower level selects -1, so the method returns false before the second call. Example:
            // 4 open lines at level 2 give -1 and false, while level 3 gives 3 and the call
            // proceeds.
            sqlStatement += " IF @MOC>=3  SELECT @MOC ELSE  SELECT - 1 END ";
            num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (errorBool)
            {
                return false;
            }
            if (num <= 0)
            {
                return false;
            }
            sqlStatement = "declare @I int exec @i=spDSR_StornujWszystko " + SqlKonw.Lon(p_lDSR_ID) + ",";
            sqlStatement += SqlKonw.Int(staId) + "," + SqlKonw.Int(oprId) + ",'" + SqlKonw.Str(Powod) + "' select @i as Wynik";
            errorBool = false;
            num = 0L;
            num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (errorBool)
            {
                return false;
            }
            if (num > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes the room text and the current local time, formatted by SqlKonw.Dat, to a table
        /// function; the first argument is an empty string and the third is 0.
        /// </summary>
        public DataSet ListaRezerwacjiDlaAutoryzacji(string p_strPokoj)
        {
            string sqlStatement = "select * from fnRZN_ListaMeldunkowDlaAutoryzacji('',";
            sqlStatement += "'" + SqlKonw.Str(p_strPokoj) + "',0,'" + SqlKonw.Dat(DateTime.Now) + "')";
            return this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement, true);
        }

        /// <summary>
        /// Returns the rights of one operator from a table function as a DataSet.
        /// </summary>
        public DataSet ListaUprawnien(int p_iIDPracownika)
        {
            string sqlStatement = "select * from fnOPU_ListaUprawnienOperatora(" + SqlKonw.Int(p_iIDPracownika) + ")";
            return this.ObiektDostepuDoBazySQL.PobierzDataSet(sqlStatement, true);
        }

        /// <summary>
        /// Sends p_iIloscRachunkow, p_strLinijki as one quoted text and a fixed trailing 0 to
        /// spDSR_PodzielDlaPOS; true only for a positive code without error.
        /// </summary>
        public bool PodzielRachunek(long p_lDSR_ID, int p_iIloscRachunkow, string p_strLinijki,int staId,int oprId)
        {
            string sqlStatement = "declare @i int exec @i=spDSR_PodzielDlaPOS " + SqlKonw.Lon(p_lDSR_ID) + ",";
            sqlStatement += SqlKonw.Int(staId) + "," + SqlKonw.Int(oprId) + ",";
            sqlStatement += SqlKonw.Int(p_iIloscRachunkow) + ",'" + SqlKonw.Str(p_strLinijki) + "',0 select @i as Wynik";
            bool errorBool = false;
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, false, out errorBool);
            if (errorBool)
            {
                return false;
            }
            if (num > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs spDSR_Polacz for DSRID1 with Dolaczane sent as one quoted text; true only for a
        /// positive code without error.
        /// </summary>
        public bool Polacz(long DSRID1, string Dolaczane, int staId, int oprId)
        {
            string sqlStatement = "declare @I int exec @i=spDSR_Polacz " + SqlKonw.Lon(DSRID1) + ",";
            sqlStatement += SqlKonw.Int(staId) + "," + SqlKonw.Int(oprId) + ",'" + SqlKonw.Str(Dolaczane) + "' ";
            sqlStatement += " select @I as Wynik";
            bool errorBool = false;
            // Unlike the other calls in this class, PobierzWartosc receives true as its second
            // argument here.
            long num = this.ObiektDostepuDoBazySQL.PobierzWartosc(sqlStatement, true, out errorBool);
            if (errorBool)
            {
                return false;
            }
            if (num > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing; the shared access object is neither disposed nor cleared.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
