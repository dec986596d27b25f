/*
 * Turns .NET values into text for building SQL statements. Nullable overloads return the literal
 * null, strings get single quotes doubled, decimals use '.' as the separator, booleans become 0 or
 * 1 and dates use yyyy-MM-dd HH:mm. None of the methods add surrounding quotes.
 */
using System;

namespace DrariDex
{
    public static class SqlKonw
    {
        /// <summary>
        /// Years before 1900 become the fixed text 2001-01-01 00:00, so DateTime.MinValue is
        /// replaced. Seconds are dropped, so 14:05:59 is written as 14:05.
        /// </summary>
        public static string Dat(DateTime p_datData)
        {
            if (p_datData.Year < 1900)
            {
                return "2001-01-01 00:00";
            }
            return p_datData.ToString("yyyy-MM-dd HH:mm");
        }

        public static string Dat(DateTime? p_datData)
        {
            if (p_datData.HasValue == true)
            {
                return Dat(p_datData.Value);
            }

            return "null";
        }

        /// <summary>
        /// Null and empty both give an empty string; single quotes are doubled, so O'Brien becomes
        /// O''Brien.
        /// </summary>
        public static string Str(string p_strString)
        {
            if (string.IsNullOrEmpty(p_strString) == false)
            {
                return p_strString.Replace("'", "''");
            }

            return "";
        }
        public static string Dec(decimal pdecDecimal)
        {
            // Keeps up to nine decimals without trailing zeros, then turns a comma decimal
            // separator into a dot. Under a comma culture, 12.50 formats as 12,5 and ends as 12.5.
            // The format has no grouping, so only the separator is replaced.
            return pdecDecimal.ToString("0.#########").Replace(',', '.');
        }

        public static string Dec(decimal? pdecDecimal)
        {
            if (pdecDecimal.HasValue)
            {
                return pdecDecimal.Value.ToString("0.#########").Replace(',', '.');
            }
            return "null";
        }

        public static string Bol(bool pbolBool)
        {
            if (pbolBool == false)
            {
                return "0";
            }
            return "1";
        }

        public static string Int(int intInteger)
        {
            return intInteger.ToString().Trim();
        }

        public static string Int(int? intInteger)
        {
            if (intInteger.HasValue)
            {
                return intInteger.Value.ToString().Trim();
            }
            return "null";
        }
        public static string Lon(Int64 lonLong)
        {
            return lonLong.ToString().Trim();
        }
        public static string Sho(short shoShort)
        {
            return shoShort.ToString().Trim();
        }

        public static string Byt(short bytByte)
        {
            return bytByte.ToString().Trim();
        }

        public static string Byt(short? bytByte)
        {
            if (bytByte.HasValue)
            {
                return bytByte.Value.ToString().Trim();
            }
            return "null";
        }

        public static string Lon(Int64? lonLong)
        {
            if (lonLong.HasValue)
            {
                return lonLong.Value.ToString().Trim();
            }
            return "null";
        }

        /// <summary>
        /// Picks a conversion by runtime type name: DBNull gives null, dates use Dat's minute
        /// format without its 1900 check, and integers and bytes give plain digits. Booleans give 0
        /// or 1, decimals use default formatting with ',' turned into '.', strings are returned
        /// unchanged and any other type gives an empty string.
        /// </summary>
        private static string KonwersjaDoStringa(object Weszlo)
        {
            string TypDanych = Weszlo.GetType().Name;
            if (TypDanych == "DBNull")
            {
                return "null";
            }
            if (TypDanych == "DateTime")
            {
                return Convert.ToDateTime(Weszlo).ToString("yyyy-MM-dd HH:mm");
            }
            if (TypDanych == "Int16")
            {
                return Convert.ToInt16(Weszlo).ToString().Trim();
            }
            if (TypDanych == "Int32")
            {
                return Convert.ToInt32(Weszlo).ToString().Trim();
            }
            if (TypDanych == "Int64")
            {
                return Convert.ToInt64(Weszlo).ToString().Trim();
            }
            if (TypDanych == "Byte")
            {
                return Convert.ToByte(Weszlo).ToString().Trim();
            }
            if (Weszlo.GetType() == typeof(String))
            {
                return Convert.ToString(Weszlo);
            }
            if (TypDanych == "Boolean")
            {
                if (Convert.ToBoolean(Weszlo) == false)
                {
                    return "0";
                }
                return "1";
            }
            if (TypDanych == "Decimal")
            {
                return Convert.ToDecimal(Weszlo).ToString().Trim().Replace(',', '.');
            }
            return "";
        }
    }
}
