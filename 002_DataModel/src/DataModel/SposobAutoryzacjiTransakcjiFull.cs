/*
 * Maps one database row describing a transaction authorization method into a plain object whose
 * properties default to zero, false or empty strings. FromDataRow checks each expected column with
 * HasColumn before reading it, so a query that omits a column leaves that property at its
 * constructor default instead of failing. Text, flag and copy-count columns go through the
 * tolerant String2String, Bool2Bool and Obj2Byte helpers, which absorb null, DBNull and conversion
 * errors. The ID, type and port columns are converted directly, so a bad value there throws and
 * FromDataRow returns null instead of a partly filled object.
 */
using System;
using System.Data;

namespace TelraLia
{
    public class SposobAutoryzacjiTransakcjiFull
    {
        private byte m_SAU_ID;
        private string m_SAU_Nazwa;
        private short m_SAU_SATID;
        private string m_SAU_Serwer;
        private string m_SAU_KatalogWymiany;
        private int m_SAU_Port;
        private string m_SAU_Baza;
        private string m_SAU_User;
        private string m_SAU_Haslo;
        private string m_SAU_DodatkoweParametry;
        private bool m_SAU_CzyBlokowacWydrukZamowien;
        private bool m_SAU_CzyBlokowacRozchod;
        private bool m_SAU_CzyBlokowacLimit; private bool m_SAU_CzyAutoryzowacPrzyWejsciuWZamkniecie;
        private string m_SAU_ZmianaFormyPlatnosci;
        private string m_SAS_Parametry;
        private string m_IPTerminalaPolcardSemafor;
        private string m_SAT_Nazwa;
        private bool m_SAU_CzyWlasnaDrukarka;
        private bool m_SAU_CzyLogiBibliotekiZewnetrznej;
        private byte m_SAU_IloscKopiiWydruku;
        private string m_SAU_MID;

        /// <summary>
        /// Gives every field a non-null default so consumers can read string properties without
        /// null checks, including after FromDataRow skips columns the row does not have.
        /// </summary>
        public SposobAutoryzacjiTransakcjiFull()
        {
            m_SAU_ID = 0;
            m_SAU_Nazwa = string.Empty;
            m_SAU_SATID = 0;
            m_SAU_Serwer = string.Empty;
            m_SAU_KatalogWymiany = string.Empty;
            m_SAU_Port = 0;
            m_SAU_Baza = string.Empty;
            m_SAU_User = string.Empty;
            m_SAU_Haslo = string.Empty;
            m_SAU_DodatkoweParametry = string.Empty;
            m_SAU_CzyBlokowacWydrukZamowien = false;
            m_SAU_CzyBlokowacRozchod = false;
            m_SAU_CzyBlokowacLimit = false;
            m_SAU_CzyAutoryzowacPrzyWejsciuWZamkniecie = false;
            m_SAU_ZmianaFormyPlatnosci = string.Empty;
            m_SAS_Parametry = string.Empty;
            m_IPTerminalaPolcardSemafor = string.Empty;
            m_SAT_Nazwa = string.Empty;
            m_SAU_CzyWlasnaDrukarka = false;
            m_SAU_CzyLogiBibliotekiZewnetrznej = false;
            m_SAU_IloscKopiiWydruku = 0;
            m_SAU_MID = string.Empty;
        }

        public byte SAU_ID { get { return m_SAU_ID; } set { m_SAU_ID = value; } }
        public string SAU_Nazwa { get { return m_SAU_Nazwa; } set { m_SAU_Nazwa = value; } }
        public short SAU_SATID { get { return m_SAU_SATID; } set { m_SAU_SATID = value; } }
        public string SAU_Serwer { get { return m_SAU_Serwer; } set { m_SAU_Serwer = value; } }
        public string SAU_KatalogWymiany { get { return m_SAU_KatalogWymiany; } set { m_SAU_KatalogWymiany = value; } }
        public int SAU_Port { get { return m_SAU_Port; } set { m_SAU_Port = value; } }
        public string SAU_Baza { get { return m_SAU_Baza; } set { m_SAU_Baza = value; } }
        public string SAU_User { get { return m_SAU_User; } set { m_SAU_User = value; } }
        public string SAU_Haslo { get { return m_SAU_Haslo; } set { m_SAU_Haslo = value; } }
        public string SAU_DodatkoweParametry { get { return m_SAU_DodatkoweParametry; } set { m_SAU_DodatkoweParametry = value; } }
        public bool SAU_CzyBlokowacWydrukZamowien { get { return m_SAU_CzyBlokowacWydrukZamowien; } set { m_SAU_CzyBlokowacWydrukZamowien = value; } }
        public bool SAU_CzyBlokowacRozchod { get { return m_SAU_CzyBlokowacRozchod; } set { m_SAU_CzyBlokowacRozchod = value; } }
        public bool SAU_CzyBlokowacLimit { get { return m_SAU_CzyBlokowacLimit; } set { m_SAU_CzyBlokowacLimit = value; } }
        public bool SAU_CzyAutoryzowacPrzyWejsciuWZamkniecie { get { return m_SAU_CzyAutoryzowacPrzyWejsciuWZamkniecie; } set { m_SAU_CzyAutoryzowacPrzyWejsciuWZamkniecie = value; } }
        public string SAU_ZmianaFormyPlatnosci { get { return m_SAU_ZmianaFormyPlatnosci; } set { m_SAU_ZmianaFormyPlatnosci = value; } }
        public string SAS_Parametry { get { return m_SAS_Parametry; } set { m_SAS_Parametry = value; } }
        public string IPTerminalaPolcardSemafor { get { return m_IPTerminalaPolcardSemafor; } set { m_IPTerminalaPolcardSemafor = value; } }
        public string SAT_Nazwa { get { return m_SAT_Nazwa; } set { m_SAT_Nazwa = value; } }
        public bool SAU_CzyWlasnaDrukarka { get { return m_SAU_CzyWlasnaDrukarka; } set { m_SAU_CzyWlasnaDrukarka = value; } }
        public bool SAU_CzyLogiBibliotekiZewnetrznej { get { return m_SAU_CzyLogiBibliotekiZewnetrznej; } set { m_SAU_CzyLogiBibliotekiZewnetrznej = value; } }
        public byte SAU_IloscKopiiWydruku { get { return m_SAU_IloscKopiiWydruku; } set { m_SAU_IloscKopiiWydruku = value; } }
        public string SAU_MID { get { return m_SAU_MID; } set { m_SAU_MID = value; } }

        /// <summary>
        /// Returns an empty string for null or DBNull, the Convert.ToString text otherwise, and the
        /// marker "----" if the conversion throws.
        /// </summary>
        public static string String2String(Object Weszlo)
        {
            if ((Weszlo == null) || (Weszlo is System.DBNull)) return string.Empty;
            try { return System.Convert.ToString(Weszlo); }
            catch { return "----"; }
        }

        /// <summary>
        /// Returns false for null, DBNull or any value Convert.ToBoolean rejects; for example the
        /// string "yes" raises FormatException and yields false, while the integer 1 or the string
        /// "True" yields true.
        /// </summary>
        public static bool Bool2Bool(Object Weszlo)
        {
            if ((Weszlo == null) || (Weszlo is System.DBNull)) return false;
            try { return Convert.ToBoolean(Weszlo); }
            catch { return false; }
        }

        /// <summary>
        /// Returns 0 for null, DBNull or a value that does not fit a byte; for example 300 makes
        /// Convert.ToByte throw OverflowException, so the result is 0 rather than a wrapped value.
        /// </summary>
        public static byte Obj2Byte(Object Weszlo)
        {
            if ((Weszlo == null) || (Weszlo is System.DBNull)) return 0;
            try { return Convert.ToByte(Weszlo); }
            catch { return 0; }
        }

        /// <summary>
        /// Lets FromDataRow tolerate result sets with fewer columns, because indexing a DataRow by
        /// a column name it does not have throws; every read below is guarded by this check.
        /// </summary>
        private static bool HasColumn(DataRow row, string columnName)
        {
            if (row == null) return false;
            if (row.Table == null) return false;

            return row.Table.Columns.Contains(columnName);
        }

        /// <summary>
        /// A null row yields a default instance, not null; null comes back only when a conversion
        /// inside the try throws. Callers must therefore handle both a null result and an object
        /// holding only default values.
        /// </summary>
        public static SposobAutoryzacjiTransakcjiFull FromDataRow(DataRow row)
        {
            var c = new SposobAutoryzacjiTransakcjiFull();

            try
            {
                if (row != null)
                {
                    // DBNull is tested before Convert.ToByte, so a null ID leaves 0; a non-null
                    // value above 255 throws OverflowException and the whole method returns null.
                    if (HasColumn(row, "SAU_ID") && row["SAU_ID"] != System.DBNull.Value) c.SAU_ID = Convert.ToByte(row["SAU_ID"]);
                    if (HasColumn(row, "SAU_Nazwa")) c.SAU_Nazwa = String2String(row["SAU_Nazwa"]);
                    // The else branch sets 0, the same as the constructor default, when the column
                    // is absent or holds DBNull.
                    if (HasColumn(row, "SAU_SATID") && row["SAU_SATID"] != System.DBNull.Value) c.SAU_SATID = Convert.ToInt16(row["SAU_SATID"]);
                    else c.SAU_SATID = 0;
                    if (HasColumn(row, "SAU_Serwer")) c.SAU_Serwer = String2String(row["SAU_Serwer"]);
                    if (HasColumn(row, "SAU_KatalogWymiany")) c.SAU_KatalogWymiany = String2String(row["SAU_KatalogWymiany"]);
                    // Same pattern as the type ID: Convert.ToInt32 on a non-numeric string throws
                    // FormatException, which ends in a null result for the whole row.
                    if (HasColumn(row, "SAU_Port") && row["SAU_Port"] != System.DBNull.Value) c.SAU_Port = Convert.ToInt32(row["SAU_Port"]);
                    else c.SAU_Port = 0;

                    if (HasColumn(row, "SAU_Baza")) c.SAU_Baza = String2String(row["SAU_Baza"]);
                    if (HasColumn(row, "SAU_User")) c.SAU_User = String2String(row["SAU_User"]);
                    if (HasColumn(row, "SAU_Haslo")) c.SAU_Haslo = String2String(row["SAU_Haslo"]);
                    if (HasColumn(row, "SAU_DodatkoweParametry")) c.SAU_DodatkoweParametry = String2String(row["SAU_DodatkoweParametry"]);
                    // Flags use Bool2Bool, so one unparsable flag becomes false instead of
                    // aborting the whole mapping.
                    if (HasColumn(row, "SAU_CzyBlokowacWydrukZamowien")) c.SAU_CzyBlokowacWydrukZamowien = Bool2Bool(row["SAU_CzyBlokowacWydrukZamowien"]);
                    if (HasColumn(row, "SAU_CzyBlokowacRozchod")) c.SAU_CzyBlokowacRozchod = Bool2Bool(row["SAU_CzyBlokowacRozchod"]);
                    if (HasColumn(row, "SAU_CzyBlokowacLimit")) c.SAU_CzyBlokowacLimit = Bool2Bool(row["SAU_CzyBlokowacLimit"]);
                    if (HasColumn(row, "SAU_CzyAutoryzowacPrzyWejsciuWZamkniecie")) c.SAU_CzyAutoryzowacPrzyWejsciuWZamkniecie = Bool2Bool(row["SAU_CzyAutoryzowacPrzyWejsciuWZamkniecie"]);
                    if (HasColumn(row, "SAU_ZmianaFormyPlatnosci")) c.SAU_ZmianaFormyPlatnosci = String2String(row["SAU_ZmianaFormyPlatnosci"]);

                    if (HasColumn(row, "SAT_Nazwa")) c.SAT_Nazwa = String2String(row["SAT_Nazwa"]);
                    if (HasColumn(row, "SAU_CzyWlasnaDrukarka")) c.SAU_CzyWlasnaDrukarka = Bool2Bool(row["SAU_CzyWlasnaDrukarka"]);
                    if (HasColumn(row, "SAU_CzyLogiBibliotekiZewnetrznej")) c.SAU_CzyLogiBibliotekiZewnetrznej = Bool2Bool(row["SAU_CzyLogiBibliotekiZewnetrznej"]);
                    // The copy count goes through Obj2Byte, so an out-of-range value becomes 0,
                    // whereas an out-of-range SAU_ID makes the method return null.
                    if (HasColumn(row, "SAU_IloscKopiiWydruku")) c.SAU_IloscKopiiWydruku = Obj2Byte(row["SAU_IloscKopiiWydruku"]);

                    if (HasColumn(row, "SAU_MID")) c.SAU_MID = String2String(row["SAU_MID"]);
                }
            }
            catch (Exception)
            {
                // Discards the partly filled instance so callers never receive an object where
                // only the columns before the failing one were applied.
                return null;
            }

            return c;
        }
    }
}
