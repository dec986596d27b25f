// SQL Server stand-in (not Microsoft's product): the contract between the TDS front end (Tds*.cs),
// the T-SQL engine (Engine*.cs) and the ZALTAREN routines (Routines/*.cs).
using System;
using System.Collections.Generic;

namespace SqlServerStandIn
{
    /// <summary>The SQL Server types that travel to the client.</summary>
    public enum SqlType { Int, BigInt, SmallInt, TinyInt, Bit, Decimal, Money, Float, NVarChar, DateTime, VarBinary }

    public sealed class Column
    {
        public string Name;
        public SqlType Type;
        public byte Precision = 18, Scale = 4;
        public Column(string name, SqlType type) { Name = name; Type = type; }
    }

    /// <summary>A result set. Values are CLR values of the column's type
    /// (int, long, short, byte, bool, decimal, double, string, DateTime, byte[]) or null for NULL.</summary>
    public sealed class ResultSet
    {
        public List<Column> Columns = new List<Column>();
        public List<object[]> Rows = new List<object[]>();

        public int IndexOf(string name) => Columns.FindIndex(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        public ResultSet SetType(string name, SqlType type)
        {
            int i = IndexOf(name);
            Columns[i].Type = type;
            foreach (var r in Rows) r[i] = Types.ToClr(r[i], type);
            return this;
        }
    }

    /// <summary>What the engine hands back to the TDS front end while it runs a batch or an RPC, in order.</summary>
    public interface IBatchSink
    {
        void ResultSet(ResultSet rs);                                   // COLMETADATA + ROWs + DONE/DONEINPROC with the row count
        void RowCount(long rows);                                       // DONE/DONEINPROC with a count (INSERT/UPDATE/DELETE)
        void Info(string message);                                      // INFO (PRINT)
        void Error(int number, byte severity, string message);          // ERROR
        void ReturnStatus(int value);                                   // RETURNSTATUS of an RPC procedure
        void ReturnValue(string name, SqlType type, object value);      // RETURNVALUE of an OUTPUT parameter of an RPC
    }

    public sealed class RpcParameter
    {
        public string Name;      // with '@', may be empty for positional ones
        public SqlType Type;
        public object Value;     // CLR value as above, null for NULL
        public bool Output;
    }

    /// <summary>One client connection.</summary>
    public interface ISession : IDisposable
    {
        void ExecuteBatch(string sql, IBatchSink sink);
        /// <summary>sp_executesql (first parameter the statement, second the declarations, then the values) or a stored procedure by name.</summary>
        void ExecuteRpc(string procedure, IList<RpcParameter> parameters, IBatchSink sink);
        /// <summary>The reset a pooled connection sends: an open transaction is rolled back.</summary>
        void Reset();
    }

    public interface IEngine
    {
        ISession OpenSession(string database);
    }

    /// <summary>Raised by a routine or the engine: becomes an ERROR token and sets @@ERROR.</summary>
    public class SqlErrorException : Exception
    {
        public int Number;
        public byte Severity;
        public SqlErrorException(int number, string message, byte severity = 16) : base(message) { Number = number; Severity = severity; }
    }
}
