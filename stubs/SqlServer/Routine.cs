// SQL Server stand-in (not Microsoft's product): how the ZALTAREN routines (stored procedures and functions)
// are declared, and what they are handed when the engine calls them. Each file in Routines/ holds a class
// implementing IRoutineModule; Routines.LoadAll finds them all.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public interface IRoutineModule
    {
        void Register(Routines r);
    }

    public enum RoutineKind { Procedure, TableFunction, ScalarFunction }

    public sealed class RoutineParameter
    {
        public string Name;          // with '@'
        public SqlType Type;
        public bool Output;
        public bool HasDefault;
        public object Default;
    }

    public sealed class RoutineDef
    {
        public string Name;
        public RoutineKind Kind;
        public List<RoutineParameter> Parameters;
        public SqlType ReturnType;                       // scalar functions
        public Func<RoutineContext, int> Procedure;      // returns the RETURN value
        public Func<RoutineContext, ResultSet> Table;
        public Func<RoutineContext, object> Scalar;
    }

    public sealed class Routines
    {
        readonly Dictionary<string, RoutineDef> all = new Dictionary<string, RoutineDef>(StringComparer.OrdinalIgnoreCase);

        /// <summary>parameters: T-SQL declarations, e.g. "@DSR_ID bigint output, @STA_ID int, @Opis nvarchar(100) = ''".</summary>
        public void Procedure(string name, string parameters, Func<RoutineContext, int> body) =>
            Add(new RoutineDef { Name = name, Kind = RoutineKind.Procedure, Parameters = ParseParameters(parameters), Procedure = body });

        public void TableFunction(string name, string parameters, Func<RoutineContext, ResultSet> body) =>
            Add(new RoutineDef { Name = name, Kind = RoutineKind.TableFunction, Parameters = ParseParameters(parameters), Table = body });

        public void ScalarFunction(string name, string parameters, SqlType returns, Func<RoutineContext, object> body) =>
            Add(new RoutineDef { Name = name, Kind = RoutineKind.ScalarFunction, Parameters = ParseParameters(parameters), ReturnType = returns, Scalar = body });

        void Add(RoutineDef d) => all[d.Name] = d;

        /// <summary>Case-insensitive; a leading "dbo." (any case, brackets too) is ignored.</summary>
        public bool TryGet(string name, out RoutineDef def)
        {
            name = name.Replace("[", "").Replace("]", "");
            if (name.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase)) name = name.Substring(4);
            return all.TryGetValue(name, out def);
        }

        public IEnumerable<RoutineDef> All => all.Values;

        public static Routines LoadAll()
        {
            var r = new Routines();
            foreach (var t in typeof(Routines).Assembly.GetTypes().Where(t => typeof(IRoutineModule).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
                ((IRoutineModule)Activator.CreateInstance(t)).Register(r);
            return r;
        }

        public static List<RoutineParameter> ParseParameters(string text)
        {
            var list = new List<RoutineParameter>();
            if (string.IsNullOrWhiteSpace(text)) return list;
            foreach (var part in SplitTop(text))
            {
                var p = part.Trim();
                var eq = p.IndexOf('=');
                string def = null;
                if (eq >= 0) { def = p.Substring(eq + 1).Trim(); p = p.Substring(0, eq).Trim(); }
                var words = p.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                var rp = new RoutineParameter { Name = words[0], Type = Types.Parse(words[1]) };
                rp.Output = words.Skip(2).Any(w => w.Equals("output", StringComparison.OrdinalIgnoreCase) || w.Equals("out", StringComparison.OrdinalIgnoreCase));
                if (def != null)
                {
                    rp.HasDefault = true;
                    if (!def.Equals("null", StringComparison.OrdinalIgnoreCase))
                        rp.Default = Types.ToClr(def.Trim('\'').TrimStart('N').Trim('\''), rp.Type);
                }
                list.Add(rp);
            }
            return list;
        }

        static IEnumerable<string> SplitTop(string s)
        {
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == ',' && depth == 0) { yield return s.Substring(start, i - start); start = i + 1; }
            }
            yield return s.Substring(start);
        }
    }

    /// <summary>What a routine is handed: its arguments (in declared order, defaults filled in, converted to the
    /// declared type; output parameters are written back to the caller), the session's SQLite connection and
    /// transaction, and the ways to answer (result sets and PRINT for procedures).</summary>
    public sealed class RoutineContext
    {
        public RoutineDef Def;
        public object[] Args;
        public SqliteConnection Db;
        public SqliteTransaction Transaction;
        public Action<ResultSet> SendImpl;
        public Action<string> PrintImpl;
        public DateTime Now = DateTime.Now;

        int Index(string name)
        {
            if (!name.StartsWith("@")) name = "@" + name;
            int i = Def.Parameters.FindIndex(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new ArgumentException("No parameter " + name + " in " + Def.Name);
            return i;
        }

        /// <summary>An argument by its parameter name (with or without '@'); null for NULL. Setting one writes an OUTPUT parameter.</summary>
        public object this[string name]
        {
            get => Args[Index(name)];
            set => Args[Index(name)] = Types.ToClr(value, Def.Parameters[Index(name)].Type);
        }

        public T Arg<T>(string name, T ifNull = default)
        {
            var v = this[name];
            if (v == null) return ifNull;
            var t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs SQLite SQL with parameters $1, $2, ... bound to args (bool, DateTime and decimal are stored as SQLite keeps them here).</summary>
        public ResultSet Query(string sql, params object[] args)
        {
            using (var cmd = Command(sql, args))
            using (var rd = cmd.ExecuteReader())
                return Types.Read(rd);
        }

        public int Execute(string sql, params object[] args)
        {
            using (var cmd = Command(sql, args))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>The first column of the first row, converted to T; ifNone when there is no row or NULL.</summary>
        public T Scalar<T>(string sql, T ifNone, params object[] args)
        {
            var rs = Query(sql, args);
            if (rs.Rows.Count == 0 || rs.Rows[0][0] == null) return ifNone;
            var t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(rs.Rows[0][0], t, CultureInfo.InvariantCulture);
        }

        /// <summary>MAX(column)+1 of a table (the tables have no IDENTITY here).</summary>
        public long NextId(string table, string column) => Scalar<long>($"SELECT IFNULL(MAX({column}),0)+1 FROM {table}", 1);

        public SqliteCommand Command(string sql, object[] args)
        {
            var cmd = Db.CreateCommand();
            cmd.Transaction = Transaction;
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("$" + (i + 1), Types.ToSqlite(args[i]));
            return cmd;
        }

        /// <summary>Procedures only: sends a result set to the caller.</summary>
        public void Send(ResultSet rs) => SendImpl(rs);

        public void Print(string message) => PrintImpl(message);
    }

    /// <summary>How SQL Server types map to CLR values and to what SQLite stores.</summary>
    public static class Types
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        public static SqlType Parse(string decl)
        {
            var d = decl.ToLowerInvariant();
            int p = d.IndexOf('(');
            if (p >= 0) d = d.Substring(0, p);
            d = d.Trim().Trim('[', ']');
            switch (d)
            {
                case "int": case "integer": return SqlType.Int;
                case "bigint": return SqlType.BigInt;
                case "smallint": return SqlType.SmallInt;
                case "tinyint": return SqlType.TinyInt;
                case "bit": case "boolean": return SqlType.Bit;
                case "decimal": case "numeric": return SqlType.Decimal;
                case "money": case "smallmoney": return SqlType.Money;
                case "float": case "real": case "double": return SqlType.Float;
                case "datetime": case "smalldatetime": case "date": case "datetime2": return SqlType.DateTime;
                case "varbinary": case "binary": case "image": case "blob": return SqlType.VarBinary;
                default: return SqlType.NVarChar;
            }
        }

        /// <summary>Converts a value (a CLR value, a SQLite value or text) to the CLR value of a SQL type.</summary>
        public static object ToClr(object v, SqlType t)
        {
            if (v == null || v is DBNull) return null;
            var ci = CultureInfo.InvariantCulture;
            switch (t)
            {
                case SqlType.Int: return v is string s1 ? int.Parse(s1.Trim(), ci) : Convert.ToInt32(v, ci);
                case SqlType.BigInt: return v is string s2 ? long.Parse(s2.Trim(), ci) : Convert.ToInt64(v, ci);
                case SqlType.SmallInt: return Convert.ToInt16(v, ci);
                case SqlType.TinyInt: return Convert.ToByte(v, ci);
                case SqlType.Bit: return v is string s3 ? (s3 == "1" || s3.Equals("true", StringComparison.OrdinalIgnoreCase)) : Convert.ToBoolean(v, ci);
                case SqlType.Decimal:
                case SqlType.Money: return v is double dd ? Math.Round((decimal)dd, 4) : Convert.ToDecimal(v, ci);
                case SqlType.Float: return Convert.ToDouble(v, ci);
                case SqlType.DateTime:
                    if (v is DateTime) return v;
                    return DateTime.Parse(Convert.ToString(v, ci), ci);
                case SqlType.VarBinary: return v as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(v, ci));
                default: return v is bool b ? (b ? "1" : "0") : v is DateTime dt ? dt.ToString(DateFormat, ci) : Convert.ToString(v, ci);
            }
        }

        /// <summary>What SQLite stores for a CLR value: bool as 0/1, DateTime as text, decimal as REAL.</summary>
        public static object ToSqlite(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                case bool b: return b ? 1 : 0;
                case DateTime d: return d.ToString(DateFormat, CultureInfo.InvariantCulture);
                case decimal m: return (double)m;
                default: return v;
            }
        }

        /// <summary>The type of a result column from its values.</summary>
        public static SqlType FromValue(object sample)
        {
            switch (sample)
            {
                case long l: return l >= int.MinValue && l <= int.MaxValue ? SqlType.Int : SqlType.BigInt;
                case int _: return SqlType.Int;
                case double _: return SqlType.Float;
                case byte[] _: return SqlType.VarBinary;
                case string _: return SqlType.NVarChar;
                default: return SqlType.Int;
            }
        }

        /// <summary>Reads a typed result set. A column's type is the one given in slots (the type the T-SQL expression implies),
        /// else the declared type of its table column, else the type of its values; its name the one given, else the reader's.</summary>
        public static ResultSet Read(SqliteDataReader rd, IList<(string Name, SqlType? Type)> slots = null)
        {
            int n = rd.FieldCount;
            // A column has a declared type only when it comes from a table column (BaseColumnName is set);
            // for other columns GetDataTypeName answers with the storage class of a value, so they go by their values.
            var decls = new string[n];
            System.Data.DataTable schema = null;
            try { schema = rd.GetSchemaTable(); } catch { }
            for (int i = 0; i < n; i++)
                if (schema != null && schema.Rows[i]["BaseColumnName"] is string) decls[i] = rd.GetDataTypeName(i);
            var raw = new List<object[]>();
            while (rd.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++) row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
                raw.Add(row);
            }
            var rs = new ResultSet();
            for (int i = 0; i < n; i++)
            {
                // a REAL among whole numbers (SQLite keeps 206.00 as an integer) makes the column a number with a fraction
                object sample = raw.Select(r => r[i]).FirstOrDefault(x => x is double) ?? raw.Select(r => r[i]).FirstOrDefault(x => x != null);
                var given = slots != null && i < slots.Count ? slots[i] : default;
                SqlType t = given.Type ?? SqlGen.DeclType(decls[i]) ?? FromValue(sample);
                if (t == SqlType.Int && raw.Any(r => r[i] is long l && (l > int.MaxValue || l < int.MinValue))) t = SqlType.BigInt;
                var col = new Column(given.Name ?? rd.GetName(i), t);
                try { foreach (var r in raw) ToClr(r[i], t); }
                catch (Exception) { col.Type = FromValue(sample); }
                rs.Columns.Add(col);
            }
            foreach (var r in raw)
            {
                for (int i = 0; i < n; i++) r[i] = ToClr(r[i], rs.Columns[i].Type);
                rs.Rows.Add(r);
            }
            return rs;
        }
    }
}
