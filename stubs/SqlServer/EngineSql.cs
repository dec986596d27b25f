// SQL Server stand-in (not Microsoft's product): translates the ScriptDom tree of a T-SQL query or DML statement
// into SQLite SQL. Variables become bound parameters, table hints and schema prefixes go, TOP becomes LIMIT,
// T-SQL functions map to SQLite ones; table-valued functions of the routine registry and the catalog views
// (sysobjects, syscolumns, sys.databases) are loaded into TEMP tables for the statement. Also works out the
// SQL Server type of each result column.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>A column of a SELECT list: its name, the type the T-SQL implies (null: unknown),
    /// the variable it assigns (SELECT @v=...), or an unexpanded '*'.</summary>
    sealed class OutCol
    {
        public string Name;
        public SqlType? Type;
        public Variable Target;
        public bool Star;
    }

    sealed class SqlGen
    {
        sealed class Source
        {
            public string Name;                                      // alias, else the table's name
            public List<(string Name, SqlType? Type)> Columns;       // null when unknown
        }

        sealed class Scope
        {
            public Scope Outer;
            public List<Source> Sources = new List<Source>();
        }

        readonly Session s;
        readonly Dictionary<string, Variable> vars;
        public readonly List<object> Params = new List<object>();
        readonly List<string> temps = new List<string>();
        Scope scope;

        public SqlGen(Session session, Dictionary<string, Variable> variables)
        {
            s = session;
            vars = variables;
        }

        public void DropTemps()
        {
            foreach (var t in temps)
                try { s.Execute("DROP TABLE IF EXISTS temp." + Q(t), new List<object>()); } catch (Exception) { }
            temps.Clear();
        }

        static string Q(string name) => "[" + name.Replace("]", "]]") + "]";
        static string Lit(string s) => "'" + s.Replace("'", "''") + "'";
        string P(object value)
        {
            Params.Add(Types.ToSqlite(value));
            return "$p" + Params.Count;
        }

        // ------------------------------------------------------------ types

        public static SqlType TypeOfDataType(DataTypeReference t)
        {
            if (t is SqlDataTypeReference sq) return Types.Parse(sq.SqlDataTypeOption.ToString());
            if (t is XmlDataTypeReference) return SqlType.NVarChar;
            return Types.Parse(t.Name.BaseIdentifier.Value);
        }

        /// <summary>A SQLite declared type as SQL Server sees it; null for none.</summary>
        public static SqlType? DeclType(string decl)
        {
            if (string.IsNullOrWhiteSpace(decl)) return null;
            var d = decl.Trim().ToUpperInvariant();
            if (d == "NUM") return SqlType.Decimal;
            if (d == "INT" || d == "INTEGER") return SqlType.Int;
            return Types.Parse(d.Split(' ')[0]);
        }

        static int Rank(SqlType t)
        {
            switch (t)
            {
                case SqlType.DateTime: return 9;
                case SqlType.Float: return 8;
                case SqlType.Decimal: return 7;
                case SqlType.Money: return 6;
                case SqlType.BigInt: return 5;
                case SqlType.Int: return 4;
                case SqlType.SmallInt: return 3;
                case SqlType.TinyInt: return 2;
                case SqlType.Bit: return 1;
                case SqlType.NVarChar: return 0;
                default: return -1;
            }
        }

        static SqlType? Wider(SqlType? a, SqlType? b)
        {
            if (a == null) return b;
            if (b == null) return a;
            return Rank(a.Value) >= Rank(b.Value) ? a : b;
        }

        /// <summary>The SQL Server type an expression has; null when it can't be told (NULL, unknown column).</summary>
        public SqlType? TypeOf(ScalarExpression e)
        {
            switch (e)
            {
                case ColumnReferenceExpression c: return ColumnType(c);
                case VariableReference v: return vars.TryGetValue(v.Name, out var var) ? var.Type : (SqlType?)null;
                case GlobalVariableExpression _: return SqlType.Int;
                // An integer literal above int's range is typed bigint here, whereas SQL Server
                // types it as numeric, so 3000000000 counts as decimal there.
                case IntegerLiteral i: return long.TryParse(i.Value, out var l) && l <= int.MaxValue ? SqlType.Int : SqlType.BigInt;
                case NumericLiteral _: return SqlType.Decimal;
                case StringLiteral _: return SqlType.NVarChar;
                case ParenthesisExpression p: return TypeOf(p.Expression);
                case UnaryExpression u: return TypeOf(u.Expression);
                case BinaryExpression b:
                    // Any + with a string operand is typed nvarchar here, and Expr turns it into
                    // SQLite concatenation (||); SQL Server converts by type precedence instead,
                    // so '1' + 1 gives the int 2 there but the text '11' here.
                    if (b.BinaryExpressionType == BinaryExpressionType.Add && (IsString(b.FirstExpression) || IsString(b.SecondExpression))) return SqlType.NVarChar;
                    return Wider(TypeOf(b.FirstExpression), TypeOf(b.SecondExpression));
                case CastCall c: return TypeOfDataType(c.DataType);
                case ConvertCall c: return TypeOfDataType(c.DataType);
                case FunctionCall f: return FunctionType(f);
            }
            return null;
        }

        bool IsString(ScalarExpression e) => TypeOf(e) == SqlType.NVarChar;

        SqlType? FunctionType(FunctionCall f)
        {
            var name = f.FunctionName.Value;
            if (s.Engine.Routines.TryGet(name, out var def) && def.Kind == RoutineKind.ScalarFunction) return def.ReturnType;
            SqlType? Arg0() => f.Parameters.Count > 0 ? TypeOf(f.Parameters[0]) : null;
            switch (name.ToUpperInvariant())
            {
                case "ISNULL": return Arg0() ?? (f.Parameters.Count > 1 ? TypeOf(f.Parameters[1]) : null);
                case "GETDATE": return SqlType.DateTime;
                case "LTRIM": return SqlType.NVarChar;
                case "COUNT": return SqlType.Int;
                case "MAX": return Arg0();
            }
            return null;
        }

        SqlType? ColumnType(ColumnReferenceExpression c)
        {
            var src = FindColumn(c, out var col);
            return src == null ? null : col.Type;
        }

        Source FindColumn(ColumnReferenceExpression c, out (string Name, SqlType? Type) col)
        {
            col = default;
            if (c.MultiPartIdentifier == null) return null;
            var ids = c.MultiPartIdentifier.Identifiers;
            var name = ids[ids.Count - 1].Value;
            var qual = ids.Count > 1 ? ids[ids.Count - 2].Value : null;
            for (var sc = scope; sc != null; sc = sc.Outer)
                foreach (var src in sc.Sources)
                {
                    if (qual != null && !string.Equals(src.Name, qual, StringComparison.OrdinalIgnoreCase)) continue;
                    if (src.Columns == null) continue;
                    var i = src.Columns.FindIndex(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (i >= 0) { col = src.Columns[i]; return src; }
                }
            return null;
        }

        // ------------------------------------------------------------ queries

        public string Query(QueryExpression q, List<OutCol> cols)
        {
            if (q is QuerySpecification spec) return Spec(spec, cols);
            throw new SqlErrorException(50000, q.GetType().Name + " is not supported by the stand-in.");
        }

        string OrderBy(OrderByClause o)
        {
            if (o == null) return "";
            return " ORDER BY " + string.Join(", ", o.OrderByElements.Select(e => Expr(e.Expression) + (e.SortOrder == SortOrder.Descending ? " DESC" : "")));
        }

        string Spec(QuerySpecification q, List<OutCol> cols)
        {
            var sc = new Scope { Outer = scope };
            scope = sc;
            try
            {
                string from = "";
                if (q.FromClause != null) from = " FROM " + string.Join(", ", q.FromClause.TableReferences.Select(TableRef));
                var items = new List<string>();
                foreach (var el in q.SelectElements)
                {
                    switch (el)
                    {
                        case SelectStarExpression star:
                            {
                                var qual = star.Qualifier?.Identifiers.Last().Value;
                                var srcs = sc.Sources.Where(x => qual == null || string.Equals(x.Name, qual, StringComparison.OrdinalIgnoreCase)).ToList();
                                if (srcs.Count > 0 && srcs.All(x => x.Columns != null))
                                    foreach (var src in srcs)
                                        foreach (var c in src.Columns)
                                        {
                                            items.Add(Q(src.Name) + "." + Q(c.Name));
                                            cols.Add(new OutCol { Name = c.Name, Type = c.Type });
                                        }
                                else
                                {
                                    items.Add(qual == null ? "*" : Q(qual) + ".*");
                                    cols.Add(new OutCol { Star = true });
                                }
                                break;
                            }
                        case SelectScalarExpression se:
                            {
                                var alias = se.ColumnName?.Value;
                                var sql = Expr(se.Expression);
                                items.Add(alias == null ? sql : sql + " AS " + Q(alias));
                                var name = alias ?? (se.Expression is ColumnReferenceExpression cr && cr.MultiPartIdentifier != null ? cr.MultiPartIdentifier.Identifiers.Last().Value : "");
                                cols.Add(new OutCol { Name = name, Type = TypeOf(se.Expression) });
                                break;
                            }
                        case SelectSetVariable sv:
                            {
                                if (sv.AssignmentKind != AssignmentKind.Equals) throw new SqlErrorException(50000, "Compound assignment is not supported by the stand-in.");
                                var v = Session.Var(vars, sv.Variable.Name);
                                items.Add(Expr(sv.Expression));
                                cols.Add(new OutCol { Name = v.Name, Type = v.Type, Target = v });
                                break;
                            }
                        default: throw new SqlErrorException(50000, el.GetType().Name + " is not supported by the stand-in.");
                    }
                }
                var sb = new System.Text.StringBuilder("SELECT ");
                if (q.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
                sb.Append(string.Join(", ", items)).Append(from);
                if (q.WhereClause != null) sb.Append(" WHERE ").Append(Bool(q.WhereClause.SearchCondition));
                if (q.GroupByClause != null)
                    sb.Append(" GROUP BY ").Append(string.Join(", ", q.GroupByClause.GroupingSpecifications.Select(g =>
                        g is ExpressionGroupingSpecification eg ? Expr(eg.Expression) : throw new SqlErrorException(50000, g.GetType().Name + " is not supported by the stand-in."))));
                sb.Append(OrderBy(q.OrderByClause));
                // Only the TOP count is used: TOP n PERCENT and WITH TIES both become a plain
                // LIMIT n here, so TOP 10 PERCENT returns at most 10 rows, unlike SQL Server.
                if (q.TopRowFilter != null) sb.Append(" LIMIT ").Append(Expr(q.TopRowFilter.Expression));
                return sb.ToString();
            }
            finally { scope = sc.Outer; }
        }

        string TableRef(TableReference t)
        {
            switch (t)
            {
                case NamedTableReference n:
                    {
                        var schema = n.SchemaObject.SchemaIdentifier?.Value;
                        // Apart from the catalog check, the schema is dropped, so dbo.T and
                        // another schema's T reach the same SQLite table, whereas SQL Server keeps
                        // them apart.
                        var name = n.SchemaObject.BaseIdentifier.Value;
                        var alias = n.Alias?.Value;
                        var cat = Catalog(schema, name);
                        if (cat != null) return Load(cat, alias ?? name);
                        var cols = s.Engine.TableColumns(s, name);
                        scope.Sources.Add(new Source { Name = alias ?? name, Columns = cols?.Select(c => (c.Name, DeclType(c.Decl))).ToList() });
                        return Q(name) + (alias != null ? " AS " + Q(alias) : "");
                    }
                case SchemaObjectFunctionTableReference f:
                    {
                        var name = f.SchemaObject.BaseIdentifier.Value;
                        if (!s.Engine.Routines.TryGet(name, out var def) || def.Kind != RoutineKind.TableFunction)
                            throw new BatchAbortException(208, $"Invalid object name '{name}'.");
                        var args = f.Parameters.Select(p => p is DefaultLiteral ? Session.DefaultArg : s.Eval(p, vars)).ToList();
                        return Load(s.CallTable(def, args), f.Alias?.Value ?? name);
                    }
                case QualifiedJoin j:
                    {
                        var left = TableRef(j.FirstTableReference);
                        var right = TableRef(j.SecondTableReference);
                        // Only inner and left outer joins are translated; RIGHT and FULL OUTER
                        // JOIN, which SQL Server accepts, end in the not-supported error below.
                        if (j.QualifiedJoinType != QualifiedJoinType.Inner && j.QualifiedJoinType != QualifiedJoinType.LeftOuter) break;
                        return left + (j.QualifiedJoinType == QualifiedJoinType.LeftOuter ? " LEFT JOIN " : " JOIN ") + right + " ON " + Bool(j.SearchCondition);
                    }
            }
            throw new SqlErrorException(50000, t.GetType().Name + " is not supported by the stand-in.");
        }

        /// <summary>Loads a result set into a TEMP table for this statement and adds it to the scope under the name.</summary>
        string Load(ResultSet rs, string name)
        {
            var table = "zz_t" + (++s.TempSeq);
            string Decl(SqlType t)
            {
                switch (t)
                {
                    case SqlType.NVarChar: return "NVARCHAR COLLATE NOCASE";
                    case SqlType.VarBinary: return "VARBINARY";
                    default: return t.ToString().ToUpperInvariant();
                }
            }
            s.Execute("CREATE TEMP TABLE " + Q(table) + " (" + string.Join(", ", rs.Columns.Select(c => Q(c.Name) + " " + Decl(c.Type))) + ")", new List<object>());
            temps.Add(table);
            if (rs.Rows.Count > 0)
            {
                var sql = "INSERT INTO temp." + Q(table) + " VALUES (" + string.Join(", ", rs.Columns.Select((c, i) => "$p" + (i + 1))) + ")";
                using (var cmd = s.Command(sql, rs.Columns.Select(c => (object)null).ToList()))
                {
                    cmd.Prepare();
                    foreach (var row in rs.Rows)
                    {
                        for (int i = 0; i < rs.Columns.Count; i++) cmd.Parameters[i].Value = Types.ToSqlite(row[i]);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            scope.Sources.Add(new Source { Name = name, Columns = rs.Columns.Select(c => (c.Name, (SqlType?)c.Type)).ToList() });
            return "temp." + Q(table) + " AS " + Q(name);
        }

        // ------------------------------------------------------------ catalog views

        ResultSet Catalog(string schema, string name)
        {
            bool sysOrDbo = schema == null || schema.Equals("dbo", StringComparison.OrdinalIgnoreCase) || schema.Equals("sys", StringComparison.OrdinalIgnoreCase);
            bool isSysobjects = sysOrDbo && name.Equals("sysobjects", StringComparison.OrdinalIgnoreCase);
            bool isSyscolumns = sysOrDbo && name.Equals("syscolumns", StringComparison.OrdinalIgnoreCase);
            bool isDatabases = string.Equals(schema, "sys", StringComparison.OrdinalIgnoreCase) && name.Equals("databases", StringComparison.OrdinalIgnoreCase);
            if (!isSysobjects && !isSyscolumns && !isDatabases) return null;
            if (!isDatabases && s.Engine.TableColumns(s, name) != null) return null;

            var rs = new ResultSet();
            if (isDatabases)
            {
                // sys.databases has only these two columns here, while SQL Server's view has many
                // more, such as state_desc.
                rs.Columns.Add(new Column("name", SqlType.NVarChar));
                rs.Columns.Add(new Column("database_id", SqlType.Int));
                var names = s.Engine.DatabaseNames();
                for (int i = 0; i < names.Count; i++) rs.Rows.Add(new object[] { names[i], i + 1 });
                return rs;
            }

            // objects: the routines of the registry, then the tables and views of the database
            var objects = new List<(string Name, string XType, List<string> Columns)>();
            foreach (var r in s.Engine.Routines.All.OrderBy(r => r.Name, StringComparer.OrdinalIgnoreCase))
                objects.Add((r.Name, r.Kind == RoutineKind.Procedure ? "P" : r.Kind == RoutineKind.TableFunction ? "TF" : "FN", r.Parameters.Select(p => p.Name).ToList()));
            var tables = new List<(string, string)>();
            using (var cmd = s.Command("SELECT name, type FROM sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' ORDER BY name", new List<object>()))
            using (var rd = cmd.ExecuteReader())
                while (rd.Read()) tables.Add((rd.GetString(0), rd.GetString(1)));
            foreach (var (t, type) in tables)
                objects.Add((t, type == "view" ? "V" : "U", s.Engine.TableColumns(s, t)?.Select(c => c.Name).ToList() ?? new List<string>()));

            if (isSysobjects)
            {
                // Ids are positions in the object list built above, made anew per statement, not
                // SQL Server's object ids, and no system objects are listed, unlike SQL Server's
                // sysobjects.
                rs.Columns.Add(new Column("id", SqlType.Int));
                rs.Columns.Add(new Column("name", SqlType.NVarChar));
                rs.Columns.Add(new Column("xtype", SqlType.NVarChar));
                rs.Columns.Add(new Column("type", SqlType.NVarChar));
                for (int i = 0; i < objects.Count; i++) rs.Rows.Add(new object[] { i + 1, objects[i].Name, objects[i].XType, objects[i].XType });
            }
            else
            {
                rs.Columns.Add(new Column("id", SqlType.Int));
                rs.Columns.Add(new Column("name", SqlType.NVarChar));
                rs.Columns.Add(new Column("colid", SqlType.SmallInt));
                for (int i = 0; i < objects.Count; i++)
                    for (int k = 0; k < objects[i].Columns.Count; k++) rs.Rows.Add(new object[] { i + 1, objects[i].Columns[k], (short)(k + 1) });
            }
            return rs;
        }

        // ------------------------------------------------------------ DML

        public string Dml(DataModificationStatement st)
        {
            scope = new Scope();
            switch (st)
            {
                case UpdateStatement u:
                    {
                        var spec = u.UpdateSpecification;
                        if (spec.FromClause != null || spec.TopRowFilter != null || spec.OutputClause != null)
                            throw new SqlErrorException(50000, "UPDATE with FROM, TOP or OUTPUT is not supported by the stand-in.");
                        var table = Target(spec.Target);
                        var sets = new List<string>();
                        foreach (var c in spec.SetClauses)
                        {
                            if (!(c is AssignmentSetClause a) || a.Column == null || a.Variable != null || a.AssignmentKind != AssignmentKind.Equals)
                                throw new SqlErrorException(50000, "Only SET column = value is supported by the stand-in.");
                            sets.Add(Q(a.Column.MultiPartIdentifier.Identifiers.Last().Value) + " = " + Value(a.NewValue, ColumnType(a.Column)));
                        }
                        return "UPDATE " + table + " SET " + string.Join(", ", sets) + (spec.WhereClause != null ? " WHERE " + Bool(spec.WhereClause.SearchCondition) : "");
                    }
                case DeleteStatement d:
                    {
                        var spec = d.DeleteSpecification;
                        if (spec.FromClause != null || spec.TopRowFilter != null || spec.OutputClause != null)
                            throw new SqlErrorException(50000, "DELETE with FROM, TOP or OUTPUT is not supported by the stand-in.");
                        var table = Target(spec.Target);
                        return "DELETE FROM " + table + (spec.WhereClause != null ? " WHERE " + Bool(spec.WhereClause.SearchCondition) : "");
                    }
                case InsertStatement i:
                    {
                        var spec = i.InsertSpecification;
                        var table = Target(spec.Target);
                        var all = scope.Sources[0].Columns ?? new List<(string Name, SqlType? Type)>();
                        var names = spec.Columns.Count > 0 ? spec.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList() : all.Select(c => c.Name).ToList();
                        var types = names.Select(n => all.FirstOrDefault(c => string.Equals(c.Name, n, StringComparison.OrdinalIgnoreCase)).Type).ToList();
                        var head = "INSERT INTO " + table + (spec.Columns.Count > 0 ? " (" + string.Join(", ", names.Select(Q)) + ")" : "");
                        switch (spec.InsertSource)
                        {
                            case ValuesInsertSource v:
                                return head + " VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select((x, k) => Value(x, k < types.Count ? types[k] : null))) + ")"));
                            case SelectInsertSource sel:
                                scope = null;
                                return head + " " + Query(sel.Select, new List<OutCol>());
                        }
                        break;
                    }
            }
            throw new SqlErrorException(50000, st.GetType().Name + " is not supported by the stand-in.");
        }

        string Target(TableReference t)
        {
            if (!(t is NamedTableReference n)) throw new SqlErrorException(50000, "The target of the statement must be a table.");
            var name = n.SchemaObject.BaseIdentifier.Value;
            var cols = s.Engine.TableColumns(s, name);
            if (cols == null) throw new BatchAbortException(208, $"Invalid object name '{name}'.");
            scope.Sources.Add(new Source { Name = name, Columns = cols.Select(c => (c.Name, DeclType(c.Decl))).ToList() });
            return Q(name);
        }

        /// <summary>A value going into a column of the given type: date texts are stored as Types.ToSqlite stores dates.</summary>
        string Value(ScalarExpression e, SqlType? type)
        {
            if (type == SqlType.DateTime) return DateSide(e);
            return Expr(e);
        }

        // ------------------------------------------------------------ expressions

        public string Expr(ScalarExpression e)
        {
            switch (e)
            {
                case ColumnReferenceExpression c:
                    {
                        if (c.ColumnType == Microsoft.SqlServer.TransactSql.ScriptDom.ColumnType.Wildcard) return "*";
                        var ids = c.MultiPartIdentifier.Identifiers;
                        var col = Q(ids[ids.Count - 1].Value);
                        return ids.Count > 1 ? Q(ids[ids.Count - 2].Value) + "." + col : col;
                    }
                case VariableReference v: return P(Session.Var(vars, v.Name).Value);
                case GlobalVariableExpression g:
                    if (g.Name.Equals("@@ERROR", StringComparison.OrdinalIgnoreCase)) return P(s.LastError);
                    throw new SqlErrorException(50000, g.Name + " is not supported by the stand-in.");
                case IntegerLiteral i: return i.Value;
                case NumericLiteral n: return n.Value;
                case StringLiteral st: return Lit(st.Value);
                case NullLiteral _: return "NULL";
                case ParenthesisExpression p: return "(" + Expr(p.Expression) + ")";
                case UnaryExpression u when u.UnaryExpressionType == UnaryExpressionType.Negative: return "-" + Expr(u.Expression);
                // Of the arithmetic operators only + is translated; -, *, / and %, which SQL
                // Server supports, end in the not-supported error below.
                case BinaryExpression b when b.BinaryExpressionType == BinaryExpressionType.Add:
                    return "(" + Expr(b.FirstExpression) + (IsString(b.FirstExpression) || IsString(b.SecondExpression) ? " || " : " + ") + Expr(b.SecondExpression) + ")";
                case FunctionCall f: return Function(f);
                case CastCall c: return Cast(c.DataType, c.Parameter);
                // The style argument of CONVERT is ignored, so a style such as 103 (day first),
                // which SQL Server applies when reading date text, has no effect here.
                case ConvertCall c: return Cast(c.DataType, c.Parameter);
            }
            throw new SqlErrorException(50000, e.GetType().Name + " is not supported by the stand-in.");
        }

        string Function(FunctionCall f)
        {
            var name = f.FunctionName.Value;
            if (f.OverClause != null) throw new SqlErrorException(50000, "OVER is not supported by the stand-in.");
            string Args() => string.Join(", ", f.Parameters.Select(Expr));
            if (s.Engine.Routines.TryGet(name, out var def) && def.Kind == RoutineKind.ScalarFunction)
                return def.Name + "(" + Args() + ")";
            if (f.CallTarget != null)
            {
                var target = f.CallTarget is MultiPartIdentifierCallTarget mt ? string.Join(".", mt.MultiPartIdentifier.Identifiers.Select(i => i.Value)) + "." : "";
                throw new BatchAbortException(4121, $"Cannot find either column \"{target.TrimEnd('.')}\" or the user-defined function or aggregate \"{target}{name}\", or the name is ambiguous.");
            }
            switch (name.ToUpperInvariant())
            {
                // IFNULL returns the non-null argument as it is, whereas SQL Server's ISNULL
                // converts the result to the first argument's type, e.g. cutting the replacement
                // to that type's length.
                case "ISNULL": return "IFNULL(" + Args() + ")";
                case "GETDATE": return P(DateTime.Now);
            }
            // Other names reach SQLite unchanged; SQLite's built-in set has no LEN, CHARINDEX or
            // DATEADD, which SQL Server provides.
            return name + "(" + (f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + Args() + ")";
        }

        string Cast(DataTypeReference type, ScalarExpression x)
        {
            var t = TypeOfDataType(type);
            switch (t)
            {
                case SqlType.Int:
                case SqlType.BigInt:
                case SqlType.SmallInt:
                // SQLite casts text that is not a number to 0, so CAST('abc' AS int) gives 0 here
                // where SQL Server raises a conversion error.
                case SqlType.TinyInt: return "CAST(" + Expr(x) + " AS INTEGER)";
                // Text such as 'true' becomes 0 here, as SQLite reads no number in it, whereas SQL
                // Server converts 'true' to bit 1.
                case SqlType.Bit: return "(CAST(" + Expr(x) + " AS INTEGER) <> 0)";
                case SqlType.Decimal:
                case SqlType.Money:
                    {
                        // Values are SQLite REAL (binary floating point), not exact decimals, and
                        // rounded only when a scale is given; SQL Server's default scale is 0, so
                        // CAST(2.7 AS decimal) gives 3 there but 2.7 here.
                        var sql = "CAST(" + Expr(x) + " AS REAL)";
                        if (type is SqlDataTypeReference sq && sq.Parameters.Count > 1) return "round(" + sql + ", " + sq.Parameters[1].Value + ")";
                        return t == SqlType.Money ? "round(" + sql + ", 4)" : sql;
                    }
                case SqlType.Float: return "CAST(" + Expr(x) + " AS REAL)";
                case SqlType.DateTime:
                    if (x is StringLiteral) return DateSide(x);
                    return "strftime('%Y-%m-%d %H:%M:%f', " + Expr(x) + ")";
                case SqlType.VarBinary: return "CAST(" + Expr(x) + " AS BLOB)";
                // The declared length is not applied, so CAST('abcdef' AS nvarchar(3)) gives 'abc'
                // in SQL Server but the whole text here.
                default: return "CAST(" + Expr(x) + " AS TEXT)";
            }
        }

        /// <summary>An operand compared with (or stored into) a datetime: a date text, literal or variable,
        /// is written the way dates are stored ('yyyy-MM-dd HH:mm:ss.fff').</summary>
        string DateSide(ScalarExpression e)
        {
            string text = e is StringLiteral sl ? sl.Value : e is VariableReference v && Session.Var(vars, v.Name).Value is string vs ? vs : null;
            if (text != null && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var d))
                return Lit(d.ToString(Types.DateFormat, CultureInfo.InvariantCulture));
            return Expr(e);
        }

        // ------------------------------------------------------------ predicates

        public string Bool(BooleanExpression b)
        {
            switch (b)
            {
                case BooleanComparisonExpression c:
                    {
                        string l, r;
                        if (TypeOf(c.FirstExpression) == SqlType.DateTime) { l = Expr(c.FirstExpression); r = DateSide(c.SecondExpression); }
                        else if (TypeOf(c.SecondExpression) == SqlType.DateTime) { l = DateSide(c.FirstExpression); r = Expr(c.SecondExpression); }
                        else { l = Expr(c.FirstExpression); r = Expr(c.SecondExpression); }
                        string op;
                        switch (c.ComparisonType)
                        {
                            case BooleanComparisonType.Equals: op = " = "; break;
                            case BooleanComparisonType.GreaterThan: op = " > "; break;
                            case BooleanComparisonType.LessThan: op = " < "; break;
                            case BooleanComparisonType.GreaterThanOrEqualTo:
                            case BooleanComparisonType.NotLessThan: op = " >= "; break;
                            case BooleanComparisonType.LessThanOrEqualTo:
                            case BooleanComparisonType.NotGreaterThan: op = " <= "; break;
                            case BooleanComparisonType.NotEqualToBrackets:
                            case BooleanComparisonType.NotEqualToExclamation: op = " <> "; break;
                            default: throw new SqlErrorException(50000, c.ComparisonType + " is not supported by the stand-in.");
                        }
                        return l + op + r;
                    }
                case BooleanBinaryExpression bb:
                    return "(" + Bool(bb.FirstExpression) + (bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? " AND " : " OR ") + Bool(bb.SecondExpression) + ")";
                case BooleanNotExpression n: return "NOT (" + Bool(n.Expression) + ")";
                case BooleanParenthesisExpression p: return "(" + Bool(p.Expression) + ")";
                case BooleanIsNullExpression n: return Expr(n.Expression) + (n.IsNot ? " IS NOT NULL" : " IS NULL");
                case InPredicate i:
                    {
                        var list = i.Subquery != null ? Query(i.Subquery.QueryExpression, new List<OutCol>()) : string.Join(", ", i.Values.Select(Expr));
                        return Expr(i.Expression) + (i.NotDefined ? " NOT IN (" : " IN (") + list + ")";
                    }
                case ExistsPredicate x: return "EXISTS (" + Query(x.Subquery.QueryExpression, new List<OutCol>()) + ")";
            }
            // LIKE, BETWEEN and other predicates not matched above, all accepted by SQL Server,
            // end in this error.
            throw new SqlErrorException(50000, b.GetType().Name + " is not supported by the stand-in.");
        }
    }
}
