/*
 * Static helpers that turn database values into typed values. The X2X converters return a default
 * for null input or any failed conversion instead of throwing: 0, false, an empty string, null or
 * the current time. ToObject fills a new object's properties from a DataRow by matching column
 * names, and UniwersalnyString renders a value as text chosen by its runtime type name.
 */
using System;
using System.Data;
using System.Reflection;

namespace DrariDex
{
    public static class WalkaZNullami
    {
        public static T ToObject<T>(this System.Data.DataRow dataRow) where T : new()
        {
            var item = new T();
            foreach (DataColumn column in dataRow.Table.Columns)
            {
                // Columns are matched to public instance properties by exact, case-sensitive name.
                // Columns with no matching property and DBNull cells are skipped, so those
                // properties keep their default values.
                PropertyInfo property = item.GetType().GetProperty(column.ColumnName);
                if (property != null && dataRow[column] != System.DBNull.Value)
                {
                    // A nullable property is converted to its underlying type, so an int column
                    // fills an int? property. Convert.ChangeType throws for incompatible values,
                    // and this method does not catch that.
                    object val = System.Convert.ChangeType(dataRow[column], Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
                    property.SetValue(item, val, null);
                }
            }
            return item;
        }

        /// <summary>
        /// Zwraca od dowolnego obiektu string reprezentujący
        /// tenże obiekt. Jeśli istnieje dana w bazie to whraca jej wartość
        /// w przeciwnym razie rzuca wyjątek. W klasie obługującej tabele w bazie 
        /// należy stosować zapis this.KOLUMNA, wtedy (null) obługuje ta funkcja
        /// </summary>
        public static string UniwersalnyString(object Weszlo)
        {
            // The switch uses the runtime type name, so Weszlo must not be null, or GetType
            // throws. DBNull and any unlisted type both give an empty string.
            switch (Weszlo.GetType().Name)
            {
                case nameof(DBNull): return "";
                case nameof(DateTime):
                    // Seconds are dropped and hours use the 24-hour clock.
                    return ((DateTime)Weszlo).ToString("yyyy.MM.dd HH:mm");
                case nameof(Int16):
                    return ((Int16)Weszlo).ToString().Trim();
                case nameof(Int32):
                    return ((Int32)Weszlo).ToString().Trim();
                case nameof(Int64):
                    return ((Int64)Weszlo).ToString().Trim();
                case nameof(Byte):
                    return ((Byte)Weszlo).ToString().Trim();
                case nameof(String):
                    return ((String)Weszlo);
                case nameof(Boolean):
                    if ((Boolean)Weszlo)
                        return ("1");
                    else
                        return ("0");
                case nameof(Decimal):
                    // The value is formatted with the current culture and any comma is replaced by
                    // a dot, so 12,5 in a culture that uses a comma becomes "12.5".
                    return ((Decimal)Weszlo).ToString().Trim().Replace(',', '.');
                default:
                    return "";
            }
        }
        public static double Double2Double(object Wejsciowy)
        {
            if (Wejsciowy == null)
                return 0;
            try
            {
                return (System.Convert.ToDouble(Wejsciowy));
            }
            catch
            {
                return 0;
            }
        }
        public static decimal Decimal2Decimal(object Wejsciowy)
        {
            if (Wejsciowy == null)
                return 0;
            try
            {
                // DBNull and unparsable strings both end in the catch block and give 0.
                return (System.Convert.ToDecimal(Wejsciowy));
            }
            catch
            {
                return 0;
            }
        }
        public static bool Bool2Bool(object Wejsciowy)
        {
            if (Wejsciowy == null)
                return false;
            try
            {
                return (System.Convert.ToBoolean(Wejsciowy));
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Zamiana na sam string bez żadnych innych funkcji uniwersalnych
        /// </summary>
        public static string String2StringNull(object Wejsciowy)
        {
            if (Wejsciowy == null)
                return null;
            // Unlike String2String, DBNull gives null here instead of an empty string.
            if (Wejsciowy is System.DBNull)
                return null;
            try
            {
                return (System.Convert.ToString(Wejsciowy));
            }
            catch
            {
                // A failed conversion returns this fixed text instead of throwing, so callers can
                // receive it as an ordinary value.
                return ("Błędny format danych");
            }
        }
        /// <summary>
        /// Zamiana na sam string bez żadnych innych funkcji uniwersalnych
        /// </summary>
        public static string String2String(object Wejsciowy)
        {
            if (Wejsciowy == null)
                return string.Empty;
            try
            {
                // DBNull goes through Convert.ToString, which returns an empty string for it.
                return (System.Convert.ToString(Wejsciowy));
            }
            catch
            {
                return ("Błędny format danych");
            }
        }
        public static long Long2Long(object Wejsciowy)
        {
            if (Wejsciowy == null)
                return 0;
            try
            {
                return (System.Convert.ToInt64(Wejsciowy));
            }
            catch
            {
                return 0;
            }
        }
        public static int Int2Int(object Wejsciowy)
        {
            if (Wejsciowy == null)
                return 0;
            try
            {
                // Convert.ToInt32 rounds halves to even and throws on overflow. So 2.5 gives 2,
                // and a value above Int32.MaxValue gives 0 through the catch block.
                return (System.Convert.ToInt32(Wejsciowy));
            }
            catch
            {
                return 0;
            }
        }
        public static short Short2Short(object Wejsciowy)
        {
            if (Wejsciowy == null)
                return 0;
            try
            {
                return (System.Convert.ToInt16(Wejsciowy));
            }
            catch
            {
                return 0;
            }
        }
        public static byte Byte2Byte(object Wejsciowy)
        {
            if (Wejsciowy == null)
                return 0;
            try
            {
                // Values outside 0 to 255 overflow in Convert.ToByte, so they give 0.
                return (System.Convert.ToByte(Wejsciowy));
            }
            catch
            {
                return 0;
            }
        }
        public static System.DateTime DateTime2DateTime(object Wejsciowy)
        {
            // Null or unparsable input yields the current local time, not DateTime.MinValue.
            if (Wejsciowy == null)
                return System.DateTime.Now;
            try
            {
                return (System.Convert.ToDateTime(Wejsciowy));
            }
            catch
            {
                return System.DateTime.Now;
            }
        }
    }
}
