// SQL Server stand-in (not Microsoft's product): the T-SQL engine. Batches are parsed with ScriptDom; control flow
// (DECLARE, SET, IF, BEGIN/END, transactions, EXEC of the ZALTAREN routines, PRINT, RETURN) runs here in C#,
// queries and DML are translated to SQLite SQL (EngineSql.cs) and run on the database file.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    public sealed class Engine : IEngine
    {
        internal readonly string DatabaseFile;
        internal readonly Routines Routines;
        readonly ConcurrentDictionary<string, List<(string Name, string Decl)>> tables = new ConcurrentDictionary<string, List<(string, string)>>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> databases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public Engine(string databaseFile)
        {
            DatabaseFile = databaseFile;
            Routines = Routines.LoadAll();
            databases.Add(Path.GetFileNameWithoutExtension(databaseFile));
            using (var c = new SqliteConnection(ConnectionString))
            {
                c.Open();
                using (var cmd = c.CreateCommand()) { cmd.CommandText = "PRAGMA journal_mode=WAL"; cmd.ExecuteNonQuery(); }
            }
        }

        internal string ConnectionString => new SqliteConnectionStringBuilder { DataSource = DatabaseFile, DefaultTimeout = 60 }.ToString();

        public ISession OpenSession(string database)
        {
            // Any database name is accepted and recorded, and every name shares the one SQLite
            // file; SQL Server refuses a login to a database that does not exist.
            if (!string.IsNullOrEmpty(database) && !database.Equals("master", StringComparison.OrdinalIgnoreCase))
                lock (databases) databases.Add(database);
            return new Session(this);
        }

        internal List<string> DatabaseNames()
        {
            lock (databases) return new[] { "master" }.Concat(databases.OrderBy(d => d, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>Columns (name, declared type) of a table or view of the database; null when there is none.</summary>
        internal List<(string Name, string Decl)> TableColumns(Session s, string table)
        {
            if (tables.TryGetValue(table, out var cols)) return cols;
            cols = new List<(string, string)>();
            using (var cmd = s.Command("SELECT name, type FROM pragma_table_info($p1)", new List<object> { table }))
            using (var rd = cmd.ExecuteReader())
                while (rd.Read()) cols.Add((rd.GetString(0), rd.IsDBNull(1) ? "" : rd.GetString(1)));
            if (cols.Count == 0) return null;
            return tables[table] = cols;
        }
    }

    sealed class Variable
    {
        public string Name;
        public SqlType Type;
        public object Value;
    }

    enum Flow { Next, Return, Abort }

    /// <summary>An error that ends the batch (SQL Server's compile and name-binding errors).</summary>
    sealed class BatchAbortException : SqlErrorException
    {
        public BatchAbortException(int number, string message, byte severity = 16) : base(number, message, severity) { }
    }

    sealed class Session : ISession
    {
        internal readonly Engine Engine;
        internal readonly SqliteConnection Db;
        internal SqliteTransaction Tx;
        internal int TranCount;
        internal int LastError;
        internal int TempSeq;
        internal Exception UdfError;
        IBatchSink sink;

        public Session(Engine engine)
        {
            Engine = engine;
            Db = new SqliteConnection(engine.ConnectionString);
            Db.Open();
            foreach (var def in engine.Routines.All.Where(d => d.Kind == RoutineKind.ScalarFunction))
            {
                var d = def;
                Db.CreateFunction<object>(d.Name, args => CallScalar(d, args), false);
            }
        }

        public void Dispose()
        {
            Reset();
            Db.Dispose();
        }

        public void Reset()
        {
            if (Tx != null) { Tx.Rollback(); Tx.Dispose(); Tx = null; }
            TranCount = 0;
        }

        internal SqliteCommand Command(string sql, List<object> pars)
        {
            var cmd = Db.CreateCommand();
            cmd.Transaction = Tx;
            cmd.CommandText = sql;
            for (int i = 0; i < pars.Count; i++) cmd.Parameters.AddWithValue("$p" + (i + 1), pars[i] ?? DBNull.Value);
            return cmd;
        }

        internal int Execute(string sql, List<object> pars)
        {
            using (var cmd = Command(sql, pars)) return cmd.ExecuteNonQuery();
        }

        // ---------------------------------------------------------------- batches

        public void ExecuteBatch(string sql, IBatchSink sink) => Run(sql, new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase), sink);

        void Run(string sql, Dictionary<string, Variable> vars, IBatchSink sink)
        {
            this.sink = sink;
            var parser = new TSql160Parser(true);
            var script = parser.Parse(new StringReader(sql), out IList<ParseError> errors) as TSqlScript;
            if (errors.Count > 0 || script == null)
            {
                // Every parse error becomes error 102 with only the parser's first message, and no
                // statement of the script runs; SQL Server reports each syntax error under its own
                // number.
                LastError = 102;
                sink.Error(102, 15, errors.Count > 0 ? errors[0].Message : "Incorrect syntax.");
                return;
            }
            foreach (var batch in script.Batches)
                if (RunList(batch.Statements, vars) == Flow.Abort) return;
        }

        Flow RunList(IList<TSqlStatement> list, Dictionary<string, Variable> vars)
        {
            foreach (var st in list)
            {
                var f = RunStatement(st, vars);
                if (f != Flow.Next) return f;
            }
            return Flow.Next;
        }

        Flow RunStatement(TSqlStatement st, Dictionary<string, Variable> vars)
        {
            try
            {
                var f = Dispatch(st, vars);
                if (!(st is IfStatement || st is BeginEndBlockStatement)) LastError = 0;
                return f;
            }
            catch (Exception e)
            {
                var err = AsSqlError(e);
                LastError = err.Number;
                sink.Error(err.Number, err.Severity, err.Message);
                return err is BatchAbortException ? Flow.Abort : Flow.Next;
            }
        }

        internal SqlErrorException AsSqlError(Exception e)
        {
            if (e is SqliteException && UdfError != null) { e = UdfError; }
            UdfError = null;
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            switch (e)
            {
                case SqlErrorException s: return s;
                case SqliteException q: return FromSqlite(q);
                case FormatException _:
                case InvalidCastException _:
                case OverflowException _: return new SqlErrorException(245, "Conversion failed: " + e.Message);
                default: return new SqlErrorException(50000, e.Message);
            }
        }

        static SqlErrorException FromSqlite(SqliteException e)
        {
            var m = Regex.Match(e.Message, "'(.*)'\\.?$", RegexOptions.Singleline);
            var text = m.Success ? m.Groups[1].Value : e.Message;
            string Arg(string prefix) => text.Substring(prefix.Length).Trim();
            if (text.StartsWith("no such table:")) return new BatchAbortException(208, $"Invalid object name '{Arg("no such table:")}'.");
            if (text.StartsWith("no such column:"))
            {
                var c = Arg("no such column:");
                return c.Contains('.') ? new BatchAbortException(4104, $"The multi-part identifier \"{c}\" could not be bound.") : new BatchAbortException(207, $"Invalid column name '{c}'.");
            }
            if (text.StartsWith("ambiguous column name:")) return new BatchAbortException(209, $"Ambiguous column name '{Arg("ambiguous column name:")}'.");
            if (text.StartsWith("no such function:")) return new BatchAbortException(195, $"'{Arg("no such function:")}' is not a recognized built-in function name.");
            if (text.StartsWith("UNIQUE constraint failed") || text.StartsWith("PRIMARY KEY")) return new SqlErrorException(2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key (" + text + ").", 14);
            if (text.StartsWith("NOT NULL constraint failed:")) return new SqlErrorException(515, $"Cannot insert the value NULL into column '{Arg("NOT NULL constraint failed:")}'; column does not allow nulls.");
            if (text.StartsWith("FOREIGN KEY constraint failed")) return new SqlErrorException(547, "The statement conflicted with a FOREIGN KEY constraint.");
            return new SqlErrorException(50000, text);
        }

        Flow Dispatch(TSqlStatement st, Dictionary<string, Variable> vars)
        {
            switch (st)
            {
                case DeclareVariableStatement d:
                    foreach (var el in d.Declarations)
                    {
                        var name = el.VariableName.Value;
                        if (vars.ContainsKey(name)) throw new BatchAbortException(134, $"The variable name '{name}' has already been declared. Variable names must be unique within a query batch or stored procedure.", 15);
                        var v = new Variable { Name = name, Type = SqlGen.TypeOfDataType(el.DataType) };
                        vars[name] = v;
                        if (el.Value != null) v.Value = Types.ToClr(Eval(el.Value, vars), v.Type);
                    }
                    return Flow.Next;

                case SetVariableStatement s:
                    {
                        var v = Var(vars, s.Variable.Name);
                        // Compound assignments such as SET @v += 1 raise an error here, though SQL
                        // Server supports them.
                        if (s.AssignmentKind != AssignmentKind.Equals) throw new SqlErrorException(50000, "Compound assignment is not supported by the stand-in.");
                        v.Value = Types.ToClr(Eval(s.Expression, vars), v.Type);
                        return Flow.Next;
                    }

                case SelectStatement s: Select(s, vars); return Flow.Next;
                case InsertStatement _:
                case UpdateStatement _:
                case DeleteStatement _:
                    {
                        var gen = new SqlGen(this, vars);
                        try { sink.RowCount(Execute(gen.Dml((DataModificationStatement)st), gen.Params)); }
                        finally { gen.DropTemps(); }
                        return Flow.Next;
                    }

                case IfStatement i:
                    {
                        bool cond = Test(i.Predicate, vars);
                        LastError = 0;
                        if (cond) return RunStatement(i.ThenStatement, vars);
                        return i.ElseStatement != null ? RunStatement(i.ElseStatement, vars) : Flow.Next;
                    }

                case BeginEndBlockStatement b: return RunList(b.StatementList.Statements, vars);
                case ReturnStatement _: return Flow.Return;

                case BeginTransactionStatement _:
                    if (Tx == null) Tx = Db.BeginTransaction();
                    TranCount++;
                    return Flow.Next;
                case CommitTransactionStatement _:
                    if (TranCount == 0) throw new SqlErrorException(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    if (--TranCount == 0) { Tx.Commit(); Tx.Dispose(); Tx = null; }
                    return Flow.Next;
                case RollbackTransactionStatement _:
                    if (Tx == null) throw new SqlErrorException(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    // Any ROLLBACK, named or not, rolls back the whole transaction; SQL Server
                    // rolls back only to the savepoint when a savepoint name is given.
                    Reset();
                    return Flow.Next;

                case PrintStatement p:
                    sink.Info(Convert.ToString(Types.ToClr(Eval(p.Expression, vars), SqlType.NVarChar), CultureInfo.InvariantCulture) ?? "");
                    return Flow.Next;

                case ExecuteStatement e: Exec(e.ExecuteSpecification, vars); return Flow.Next;

                // The isolation level is accepted and ignored here; SQL Server changes the
                // session's locking behaviour.
                case SetTransactionIsolationLevelStatement _:
                    return Flow.Next;

                default:
                    // Any other statement, such as WHILE, CREATE or SELECT INTO a table, ends the
                    // batch here with error 102, though SQL Server runs them.
                    throw new BatchAbortException(102, $"The statement {st.GetType().Name} is not supported by the SQL Server stand-in.", 15);
            }
        }

        internal static Variable Var(Dictionary<string, Variable> vars, string name)
        {
            if (!vars.TryGetValue(name, out var v)) throw new BatchAbortException(137, $"Must declare the scalar variable \"{name}\".", 15);
            return v;
        }

        /// <summary>The value of an expression that reads no table column (CLR or SQLite value; null for NULL).</summary>
        internal object Eval(ScalarExpression e, Dictionary<string, Variable> vars)
        {
            switch (e)
            {
                case NullLiteral _: return null;
                case IntegerLiteral i: return long.Parse(i.Value, CultureInfo.InvariantCulture);
                case NumericLiteral n: return decimal.Parse(n.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                case StringLiteral s: return s.Value;
                case VariableReference v: return Var(vars, v.Name).Value;
                case UnaryExpression u when u.UnaryExpressionType == UnaryExpressionType.Negative && (u.Expression is IntegerLiteral || u.Expression is NumericLiteral):
                    var x = Eval(u.Expression, vars);
                    return x is long l ? (object)(-l) : -(decimal)x;
            }
            var gen = new SqlGen(this, vars);
            try
            {
                var sql = "SELECT " + gen.Expr(e);
                object value;
                using (var cmd = Command(sql, gen.Params)) value = cmd.ExecuteScalar();
                if (value is DBNull) return null;
                var t = gen.TypeOf(e);
                return t.HasValue ? Types.ToClr(value, t.Value) : value;
            }
            finally { gen.DropTemps(); }
        }

        internal bool Test(BooleanExpression b, Dictionary<string, Variable> vars)
        {
            var gen = new SqlGen(this, vars);
            try
            {
                var sql = "SELECT CASE WHEN " + gen.Bool(b) + " THEN 1 ELSE 0 END";
                using (var cmd = Command(sql, gen.Params)) return Convert.ToInt64(cmd.ExecuteScalar()) == 1;
            }
            finally { gen.DropTemps(); }
        }

        void Select(SelectStatement s, Dictionary<string, Variable> vars)
        {
            if (s.Into != null) throw new SqlErrorException(50000, "SELECT INTO is not supported by the stand-in.");
            var gen = new SqlGen(this, vars);
            try
            {
                var cols = new List<OutCol>();
                var sql = gen.Query(s.QueryExpression, cols);
                using (var cmd = Command(sql, gen.Params))
                using (var rd = cmd.ExecuteReader())
                {
                    // When some items assign variables, the items that do not are silently dropped
                    // and no result set is sent; SQL Server rejects a SELECT that mixes variable
                    // assignment with data retrieval (error 141).
                    if (cols.Any(c => c.Target != null))
                    {
                        object[] last = null;
                        while (rd.Read())
                        {
                            last = new object[rd.FieldCount];
                            for (int i = 0; i < last.Length; i++) last[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
                        }
                        if (last != null)
                            for (int i = 0; i < cols.Count; i++)
                                if (cols[i].Target != null) cols[i].Target.Value = Types.ToClr(last[i], cols[i].Target.Type);
                        return;
                    }
                    sink.ResultSet(ReadResult(rd, cols));
                }
            }
            finally { gen.DropTemps(); }
        }

        /// <summary>Builds a typed result set: the type the T-SQL expression implies, else what Types.Read finds.</summary>
        internal static ResultSet ReadResult(SqliteDataReader rd, List<OutCol> cols)
        {
            // a '*' that could not be expanded stands for the reader's columns that the other items leave over
            var slots = new List<(string Name, SqlType? Type)>();
            int stars = rd.FieldCount - cols.Count(c => !c.Star);
            foreach (var c in cols)
                if (!c.Star) slots.Add((c.Name ?? "", c.Type));
                else for (int k = 0; k < stars; k++) slots.Add((rd.GetName(slots.Count), null));
            return Types.Read(rd, slots);
        }

        // ---------------------------------------------------------------- routines

        sealed class Arg
        {
            public string Name;        // null when positional
            public object Value;
            public bool IsDefault;
            public bool Output;
            public Variable Target;    // EXEC ... @v OUTPUT
            public int Index = -1;     // the routine parameter it binds to
        }

        void Exec(ExecuteSpecification spec, Dictionary<string, Variable> vars)
        {
            if (!(spec.ExecutableEntity is ExecutableProcedureReference pr) || pr.ProcedureReference?.ProcedureReference == null)
                throw new SqlErrorException(50000, "Only EXEC of a stored procedure is supported by the stand-in.");
            var name = pr.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value;
            if (!Engine.Routines.TryGet(name, out var def) || def.Kind != RoutineKind.Procedure)
                throw new SqlErrorException(2812, $"Could not find stored procedure '{name}'.");
            var args = new List<Arg>();
            foreach (var p in pr.Parameters)
            {
                var a = new Arg { Name = p.Variable?.Name, Output = p.IsOutput };
                if (p.ParameterValue is DefaultLiteral) a.IsDefault = true;
                else
                {
                    a.Value = Eval(p.ParameterValue, vars);
                    if (p.IsOutput && p.ParameterValue is VariableReference vr) a.Target = Var(vars, vr.Name);
                }
                args.Add(a);
            }
            var ctx = Bind(def, args);
            int rc = CallProcedure(ctx);
            foreach (var a in args)
                if (a.Target != null && def.Parameters[a.Index].Output) a.Target.Value = Types.ToClr(ctx.Args[a.Index], a.Target.Type);
            if (spec.Variable != null)
            {
                var v = Var(vars, spec.Variable.Name);
                v.Value = Types.ToClr(rc, v.Type);
            }
        }

        RoutineContext Bind(RoutineDef def, List<Arg> args)
        {
            var values = new object[def.Parameters.Count];
            var set = new bool[values.Length];
            int pos = 0;
            foreach (var a in args)
            {
                int i;
                if (a.Name == null)
                {
                    i = pos++;
                    if (i >= values.Length) throw new SqlErrorException(8144, $"Procedure or function {def.Name} has too many arguments specified.");
                }
                else
                {
                    i = def.Parameters.FindIndex(p => string.Equals(p.Name, a.Name, StringComparison.OrdinalIgnoreCase));
                    if (i < 0) throw new SqlErrorException(8145, $"{a.Name} is not a parameter for procedure {def.Name}.");
                }
                a.Index = i;
                if (a.IsDefault) continue;
                set[i] = true;
                try { values[i] = Types.ToClr(a.Value, def.Parameters[i].Type); }
                catch (Exception) { throw new SqlErrorException(8114, $"Error converting data type to {def.Parameters[i].Type.ToString().ToLowerInvariant()}."); }
            }
            for (int i = 0; i < values.Length; i++)
                if (!set[i])
                {
                    var p = def.Parameters[i];
                    if (p.HasDefault) values[i] = p.Default;
                    else if (!p.Output || def.Kind != RoutineKind.Procedure)
                        throw new SqlErrorException(201, $"Procedure or function '{def.Name}' expects parameter '{p.Name}', which was not supplied.");
                }
            return new RoutineContext
            {
                Def = def,
                Args = values,
                Db = Db,
                Transaction = Tx,
                SendImpl = rs => sink.ResultSet(rs),
                PrintImpl = m => sink.Info(m),
            };
        }

        /// <summary>Runs a procedure; outside an explicit transaction its writes are grouped in one (committed whatever happens, as autocommit would).</summary>
        int CallProcedure(RoutineContext ctx)
        {
            if (Tx != null) return ctx.Def.Procedure(ctx);
            Tx = Db.BeginTransaction();
            ctx.Transaction = Tx;
            try { return ctx.Def.Procedure(ctx); }
            finally
            {
                if (Tx != null) { Tx.Commit(); Tx.Dispose(); Tx = null; }
            }
        }

        /// <summary>A table-valued function of the registry called from a FROM clause.</summary>
        internal ResultSet CallTable(RoutineDef def, List<object> args)
        {
            var ctx = Bind(def, args.Select(a => new Arg { Value = a, IsDefault = a == DefaultArg }).ToList());
            return def.Table(ctx);
        }

        internal static readonly object DefaultArg = new object();

        object CallScalar(RoutineDef def, object[] args)
        {
            try
            {
                var ctx = Bind(def, args.Select(a => new Arg { Value = a is DBNull ? null : a }).ToList());
                return Types.ToSqlite(Types.ToClr(def.Scalar(ctx), def.ReturnType));
            }
            catch (Exception e)
            {
                UdfError = e;
                throw;
            }
        }

        // ---------------------------------------------------------------- RPC

        public void ExecuteRpc(string procedure, IList<RpcParameter> parameters, IBatchSink sink)
        {
            this.sink = sink;
            var name = procedure.Replace("[", "").Replace("]", "");
            if (name.StartsWith("sys.", StringComparison.OrdinalIgnoreCase)) name = name.Substring(4);
            try
            {
                if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) ExecuteSql(parameters, sink);
                else RunProcedureRpc(name, parameters, sink);
            }
            catch (Exception e)
            {
                var err = AsSqlError(e);
                LastError = err.Number;
                sink.Error(err.Number, err.Severity, err.Message);
            }
        }

        void ExecuteSql(IList<RpcParameter> parameters, IBatchSink sink)
        {
            if (parameters.Count == 0 || !(parameters[0].Value is string text))
                throw new SqlErrorException(214, "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.");
            var vars = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
            var decls = parameters.Count > 1 ? Routines.ParseParameters(parameters[1].Value as string ?? "") : new List<RoutineParameter>();
            var given = parameters.Skip(2).ToList();
            var outputs = new List<(RpcParameter Rpc, Variable Var)>();
            for (int i = 0; i < decls.Count; i++)
            {
                var d = decls[i];
                var rpc = given.FirstOrDefault(g => string.Equals(g.Name, d.Name, StringComparison.OrdinalIgnoreCase))
                          ?? (i < given.Count && string.IsNullOrEmpty(given[i].Name) ? given[i] : null);
                if (rpc == null)
                    throw new SqlErrorException(8178, $"The parameterized query '({parameters[1].Value})' expects the parameter '{d.Name}', which was not supplied.");
                var v = new Variable { Name = d.Name, Type = d.Type, Value = Types.ToClr(rpc.Value, d.Type) };
                vars[d.Name] = v;
                if (rpc.Output) outputs.Add((rpc, v));
            }
            Run(text, vars, sink);
            // The return status sent is 0 even when statements of the batch raised errors; SQL
            // Server's sp_executesql returns a nonzero status on failure.
            sink.ReturnStatus(0);
            foreach (var o in outputs) sink.ReturnValue(o.Rpc.Name, o.Rpc.Type, Types.ToClr(o.Var.Value, o.Rpc.Type));
        }

        void RunProcedureRpc(string name, IList<RpcParameter> parameters, IBatchSink sink)
        {
            if (!Engine.Routines.TryGet(name, out var def) || def.Kind != RoutineKind.Procedure)
                throw new SqlErrorException(2812, $"Could not find stored procedure '{name}'.");
            var args = parameters.Select(p => new Arg { Name = string.IsNullOrEmpty(p.Name) ? null : p.Name, Value = p.Value, Output = p.Output }).ToList();
            var ctx = Bind(def, args);
            int rc = CallProcedure(ctx);
            LastError = 0;
            sink.ReturnStatus(rc);
            for (int i = 0; i < parameters.Count; i++)
                if (parameters[i].Output)
                    sink.ReturnValue(parameters[i].Name, parameters[i].Type, Types.ToClr(def.Parameters[args[i].Index].Output ? ctx.Args[args[i].Index] : parameters[i].Value, parameters[i].Type));
        }
    }
}
