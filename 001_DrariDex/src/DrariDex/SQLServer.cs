/*
 * Discovers SQL Server instances, lists user databases on a chosen server and lists STA_Stanowiska
 * rows from a given database. UstawParametrySerwera must run first to set the data source and
 * credentials that both query methods use. Results land in the public lists or a returned DataSet.
 * Failures are not thrown; they are passed to WyjatekHandler when subscribed and signalled by a
 * false or null return.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace DrariDex
{
    public class SQLServer
    {
        private string m_strDataSource = string.Empty;
        /// <summary>
        /// Used when UstawParametrySerwera is never called; the password then stays empty.
        /// </summary>
        private string m_strUserName = "sa";
        private string m_strPassword = string.Empty;

        public List<string> _SerwerySQL = new List<string>();
        public List<string> _PelneSerwerySQL = new List<string>();
        public List<string> _BazySQL = new List<string>();

        public SQLServer()
        {

        }

        public event EventHandler<Exception> WyjatekHandler;

        /// <summary>
        /// Clears all three lists, including _BazySQL, and then fills them from
        /// SqlDataSourceEnumerator, whose first two columns are server name and instance name. The
        /// two server lists stay index-aligned: DB01 with instance SQLEXPRESS adds DB01\SQLEXPRESS
        /// to _PelneSerwerySQL and DB01 to _SerwerySQL.
        /// </summary>
        public void ZaladujListeSerwerow()
        {
            _SerwerySQL.Clear();
            _PelneSerwerySQL.Clear();
            _BazySQL.Clear();
            DataTable dtInstances = SqlDataSourceEnumerator.Instance.GetDataSources();

            foreach (DataRow dr in dtInstances.Rows)
            {
                string i = dr[0].ToString();
                if (dr[1].ToString().Trim().Length > 0)
                {
                    i += "\\" + dr[1].ToString().Trim();
                }
                _PelneSerwerySQL.Add(i);
                _SerwerySQL.Add(dr[0].ToString().Trim());
            }
        }


        /// <summary>
        /// Connects to p_strNazwaBazy on the configured server with a 120-second connect timeout
        /// and returns a DataSet with one table named T holding Numer and Nazwa. Any failure while
        /// building the connection, opening it, executing or loading goes to WyjatekHandler and
        /// returns null.
        /// </summary>
        public DataSet PodajListeStanowisk(string p_strNazwaBazy, bool p_bCzyWszystkieStanowiska)
        {
            SqlConnection con = new SqlConnection();

            SqlDataReader odp = null;
            DataSet dsTabela = new DataSet();

            try
            {
                SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder();
                csb.DataSource = m_strDataSource.Trim();
                csb.InitialCatalog = p_strNazwaBazy ?? string.Empty;
                csb.PersistSecurityInfo = true;
                csb.UserID = m_strUserName ?? string.Empty;
                csb.Password = m_strPassword.Trim();
                csb.ConnectTimeout = 120;
                con = new SqlConnection(csb.ConnectionString);
            }
            catch (Exception wyj)
            {
                if (WyjatekHandler != null)
                {
                    WyjatekHandler(this, wyj);
                }
                return null;
            }
            string sql = string.Empty;

            if (p_bCzyWszystkieStanowiska==false)
            {
                // Collects STA ids from LOG_LOG rows of the last 30 days with LOG_LOTID 12,
                // excluding id 1 and rows with no operator. It then maps those ids through STA,
                // SSP and SSG to their LOK ids.
                sql += @"
declare @dt smalldatetime 
set @dt = getdate()
set @dt = dateadd(day,-30,@dt)

declare @stas table (stas_id int primary key)

insert into @stas SELECT DISTINCT LOG_STAID
    FROM LOG_LOG with (nolock) 
    WHERE LOG_LOTID = 12
        AND LOG_STAID <> 1
        AND LOG_OPRID IS NOT NULL 
        AND LOG_Czas > @dt

declare @loks table (loks_id int primary key)

insert into @loks select distinct SSG_LOKID
from @stas
join STA_Stanowiska with (nolock) on STA_ID = STAS_ID
join SSP_StanowiskaSprzedazy with (nolock) on SSP_ID = STA_SSPID
join SSG_StanowiskaSprzedazyGrupy with (nolock) on SSG_ID = SSP_SSGID";
            }

            // Returns one row per STA_Nr; max() picks a single concatenated STA -> SSP -> SSG ->
            // LOK name when several rows share a number.
            sql += @"
SELECT  
    STA_Nr as Numer,
    max(STA_Nazwa + ' -> ' + SSP_Nazwa + ' -> ' + SSG_Nazwa + ' -> '  + LOK_Nazwa) as Nazwa 
FROM STA_Stanowiska with (nolock) 
    JOIN dbo.SSP_StanowiskaSprzedazy with (nolock)  ON SSP_ID = STA_SSPID 
    JOIN dbo.SSG_StanowiskaSprzedazyGrupy with (nolock)  ON SSG_ID = SSP_SSGID 
    JOIN dbo.LOK_Lokale with (nolock)  ON LOK_ID = SSG_LOKID ";
            if (p_bCzyWszystkieStanowiska==false)
            {
                // Filters by LOK, not by station, so every station of a LOK with recent activity
                // is listed, including stations that logged nothing themselves.
                sql += " join @loks on loks_id =LOK_ID ";
            }
            sql += @" group by STA_NR
ORDER BY STA_Nr";


            SqlCommand cmd = new SqlCommand(sql, con);
            cmd.CommandType = CommandType.Text;

            try
            {
                con.Open();
            }
            catch (Exception wyj)
            {
                if (WyjatekHandler != null)
                {
                    WyjatekHandler(this, wyj);
                }
                return null;
            }
            try
            {
                odp = cmd.ExecuteReader();
            }
            catch (Exception wyj)
            {
                // The connection is closed on each later failure path because it was opened above.
                con.Close();
                if (WyjatekHandler != null)
                {
                    WyjatekHandler(this, wyj);
                }
                return null;
            }

            dsTabela = new DataSet();
            dsTabela.Tables.Add(new DataTable("T"));
            try
            {
                dsTabela.Tables[0].Load(odp, LoadOption.OverwriteChanges);
            }
            catch (Exception wyj)
            {
                con.Close();
                if (WyjatekHandler != null)
                {
                    
                    WyjatekHandler(this, wyj);
                }
                return null;
            }
            con.Close();


            // Marks the loaded rows as unchanged so the DataSet starts with no pending changes.
            dsTabela.AcceptChanges();
            
            return dsTabela;
        }
        /// <summary>
        /// Connects to master on the configured server with a 15-second connect timeout, reads all
        /// database names and keeps the non-system ones in _BazySQL. Returns false via
        /// WyjatekHandler on failure. _BazySQL is cleared only after a successful read, so a failed
        /// call leaves the old list.
        /// </summary>
        public bool ZaladujListeBaz()
        {
            DataTable dtTabela = new DataTable();
            SqlConnection con = new SqlConnection();
            try
            {
                SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder();
                csb.DataSource = m_strDataSource.Trim();
                csb.InitialCatalog = "master";
                csb.PersistSecurityInfo = true;
                csb.UserID = m_strUserName ?? string.Empty;
                csb.Password = m_strPassword.Trim();
                csb.ConnectTimeout = 15;
                con = new SqlConnection(csb.ConnectionString);
                con.Open();
            }
            catch (Exception wyj)
            {
                if (WyjatekHandler != null)
                {
                    WyjatekHandler(this, wyj);
                }
                return false;
            }


            SqlCommand cmd = new SqlCommand("SELECT name FROM sys.databases", con);
            cmd.CommandType = CommandType.Text;
            // CommandTimeout is measured in seconds.
            cmd.CommandTimeout = 60000;
            try
            {

                SqlDataReader dr = cmd.ExecuteReader();
                dtTabela.Load(dr);
            }
            catch (Exception wyj)
            {
                if (WyjatekHandler != null)
                {
                    WyjatekHandler(this, wyj);
                }
                return false;
            }
            finally
            {
                con.Close();
            }

            _BazySQL.Clear();
            List<string> bazySystemowe = new List<string>();
            bazySystemowe.Add("master");
            bazySystemowe.Add("tempdb");
            bazySystemowe.Add("model");
            bazySystemowe.Add("msdb");

            foreach (DataRow row in dtTabela.Rows)
            {
                string strBaza = row.ItemArray[0].ToString().Trim();
                // Uses an exact, case-sensitive comparison against the trimmed name.
                if (!bazySystemowe.Contains(strBaza))
                {
                    _BazySQL.Add(strBaza);
                }

            }
            return true;
        }

        /// <summary>
        /// Only stores the values; nothing is checked or connected here, so the result is always
        /// true and errors appear on the next query.
        /// </summary>
        public bool UstawParametrySerwera(string p_strServerName, string p_strUserName, string p_strPassword)
        {
            m_strDataSource = p_strServerName;
            m_strUserName = p_strUserName;
            m_strPassword = p_strPassword;
            return true;
        }
    }
}
