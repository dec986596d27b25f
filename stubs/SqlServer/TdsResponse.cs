// SQL Server stand-in (not Microsoft's product): the tabular result the TDS front end sends back
// ([MS-TDS] 2.2.7): what the engine reports through IBatchSink becomes COLMETADATA/ROW/DONE*, INFO, ERROR,
// RETURNSTATUS and RETURNVALUE tokens, cut into packets of the connection's packet size.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    sealed class TdsResponse : IBatchSink
    {
        public const byte DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        const ushort CmdSelect = 0xC1, CmdExecute = 0xE0;

        readonly TdsConnection conn;
        readonly bool rpc;
        readonly MemoryStream buf = new MemoryStream();
        byte packetId = 1;

        // The DONE of the last statement waits here: it gets DONE_MORE when another token follows it.
        bool pending;
        byte pendingToken;
        ushort pendingStatus, pendingCmd;
        long pendingCount;
        bool errorSinceDone, anyError, returnStatusSent;

        /// <summary>The RPC's parameters, for the ordinals of RETURNVALUE tokens.</summary>
        public IList<RpcParameter> Parameters;

        public TdsResponse(TdsConnection conn, bool rpc)
        {
            this.conn = conn;
            this.rpc = rpc;
        }

        // ---- IBatchSink ----

        public void ResultSet(ResultSet rs)
        {
            if (rs.Columns.Count == 0) { StatementDone(0, 0, 0); return; }
            var cols = rs.Columns.Select((c, i) => Describe(c.Type, c.Precision, c.Scale, rs.Rows.Select(r => r[i]))).ToArray();
            Token(0x81);
            U16(cols.Length);
            for (int i = 0; i < cols.Length; i++)
            {
                UserTypeAndFlags();
                TypeInfo(cols[i]);
                BVarChar(rs.Columns[i].Name ?? "");
            }
            Spill();
            foreach (var row in rs.Rows)
            {
                Token(0xD1);
                for (int i = 0; i < cols.Length; i++) Value(cols[i], row[i]);
                Spill();
            }
            StatementDone(DoneCount, CmdSelect, rs.Rows.Count);
        }

        public void RowCount(long rows) => StatementDone(DoneCount, 0, rows);

        public void Info(string message) => Info(0, message);

        public void Error(int number, byte severity, string message)
        {
            Message(0xAA, number, severity, message);
            errorSinceDone = anyError = true;
        }

        public void ReturnStatus(int value)
        {
            Token(0x79);
            I32(value);
            returnStatusSent = true;
        }

        public void ReturnValue(string name, SqlType type, object value)
        {
            var col = Describe(type, 18, 4, new[] { value });
            int ordinal = 0;
            if (Parameters != null)
            {
                int i = Parameters.ToList().FindIndex(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
                if (i >= 0) ordinal = i;
            }
            Token(0xAC);
            U16(ordinal);
            BVarChar(name);
            B(0x01);                 // output parameter
            UserTypeAndFlags();
            TypeInfo(col);
            Value(col, value);
            Spill();
        }

        // ---- login and protocol tokens ----

        public void Info(int number, string message) => Message(0xAB, number, 0, message);

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            Token(0xE3);
            U16(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2);
            B(type);
            BVarChar(newValue);
            BVarChar(oldValue);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            Token(0xE3);
            U16(1 + 1 + newValue.Length + 1 + oldValue.Length);
            B(type);
            B((byte)newValue.Length); Bytes(newValue);
            B((byte)oldValue.Length); Bytes(oldValue);
        }

        public void LoginAck(string program, byte[] programVersion)
        {
            Token(0xAD);
            U16(1 + 4 + 1 + program.Length * 2 + 4);
            B(1);                                       // SQL_TSQL
            uint v = conn.Version;                      // sent high byte first
            B((byte)(v >> 24)); B((byte)(v >> 16)); B((byte)(v >> 8)); B((byte)v);
            BVarChar(program);
            Bytes(programVersion);
        }

        public void Done(byte token, ushort status, ushort cmd, long count)
        {
            B(token);
            U16(status);
            U16(cmd);
            if (conn.Is72) I64(count); else I32((int)count);
        }

        public void Raw(byte[] data) => Bytes(data);

        /// <summary>Ends the response: the last DONE (DONEPROC for an RPC) goes without DONE_MORE.</summary>
        public void Finish()
        {
            if (rpc)
            {
                if (!returnStatusSent && !anyError) ReturnStatus(0);
                FlushPending();
                Done(DoneProcToken, anyError ? DoneError : (ushort)0, CmdExecute, 0);
            }
            else if (pending)
            {
                pending = false;
                Done(pendingToken, (ushort)(pendingStatus | (errorSinceDone ? DoneError : 0)), pendingCmd, pendingCount);
            }
            else Done(DoneToken, errorSinceDone ? DoneError : (ushort)0, 0, 0);
            Send(true);
        }

        public void Send(bool last)
        {
            Spill();
            conn.WritePacket(buf.GetBuffer(), (int)buf.Length, last, ref packetId);
            buf.SetLength(0);
        }

        // ---- helpers ----

        void StatementDone(ushort status, ushort cmd, long count)
        {
            FlushPending();
            pending = true;
            pendingToken = rpc ? DoneInProcToken : DoneToken;
            pendingStatus = (ushort)(status | (errorSinceDone ? DoneError : 0));
            pendingCmd = cmd;
            pendingCount = count;
            errorSinceDone = false;
        }

        void FlushPending()
        {
            if (!pending) return;
            pending = false;
            Done(pendingToken, (ushort)(pendingStatus | DoneMore), pendingCmd, pendingCount);
        }

        void Token(byte token)
        {
            FlushPending();
            B(token);
        }

        void Message(byte token, int number, byte severity, string message)
        {
            message = message ?? "";
            if (message.Length > 4000) message = message.Substring(0, 4000);
            // The state is always 1, the line number (577) always 1 and the procedure name always
            // empty in this stub, whereas SQL Server sends the message's own state, the line of
            // the batch that raised it and the name of the procedure it came from.
            string server = TdsConnection.ServerName, proc = "";
            Token(token);
            U16(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + (conn.Is72 ? 4 : 2));
            I32(number);
            B(1);                // state
            B(severity);         // class
            U16(message.Length); Bytes(Encoding.Unicode.GetBytes(message));
            BVarChar(server);
            BVarChar(proc);
            if (conn.Is72) I32(1); else U16(1);   // line number
        }

        /// <summary>Sends whole packets while more than one packet's worth is waiting.</summary>
        void Spill()
        {
            int size = conn.PacketSize - 8;
            if (buf.Length <= size) return;
            var data = buf.ToArray();
            int at = 0;
            while (data.Length - at > size)
            {
                var chunk = new byte[size];
                Buffer.BlockCopy(data, at, chunk, 0, size);
                conn.WritePacket(chunk, size, false, ref packetId);
                at += size;
            }
            buf.SetLength(0);
            buf.Write(data, at, data.Length - at);
        }

        void UserTypeAndFlags()
        {
            if (conn.Is72) I32(0); else U16(0);
            // Every column and return value is flagged nullable in this stub, whereas SQL Server
            // sets fNullable from each column's actual nullability.
            U16(0x0001);         // fNullable
        }

        // ---- column types ----

        sealed class ColumnType
        {
            public SqlType Type;
            public bool Max;
            public byte Precision, Scale;
        }

        static ColumnType Describe(SqlType type, byte precision, byte scale, IEnumerable<object> values)
        {
            var c = new ColumnType { Type = type, Precision = precision, Scale = scale };
            switch (type)
            {
                case SqlType.NVarChar:
                    c.Max = values.Any(v => v != null && Text(v).Length > 4000);
                    break;
                case SqlType.VarBinary:
                    c.Max = values.Any(v => v is byte[] b ? b.Length > 8000 : v != null && Encoding.UTF8.GetByteCount(Text(v)) > 8000);
                    break;
                case SqlType.Decimal:
                    // Precision falls back to 18 when out of range and then widens to the digits
                    // the sent values need (capped at 38); SQL Server reports the declared
                    // precision and scale of the column or expression instead.
                    if (c.Precision < 1 || c.Precision > 38) c.Precision = 18;
                    if (c.Scale > c.Precision) c.Scale = c.Precision;
                    foreach (var v in values)
                        if (v != null)
                        {
                            int digits = Mantissa(v, c.Scale).ToString().Length;
                            if (digits > c.Precision) c.Precision = (byte)Math.Min(38, digits);
                        }
                    break;
            }
            return c;
        }

        void TypeInfo(ColumnType c)
        {
            switch (c.Type)
            {
                case SqlType.Int: B(0x26); B(4); break;
                case SqlType.BigInt: B(0x26); B(8); break;
                case SqlType.SmallInt: B(0x26); B(2); break;
                case SqlType.TinyInt: B(0x26); B(1); break;
                case SqlType.Bit: B(0x68); B(1); break;
                case SqlType.Decimal: B(0x6A); B(17); B(c.Precision); B(c.Scale); break;
                case SqlType.Money: B(0x6E); B(8); break;
                case SqlType.Float: B(0x6D); B(8); break;
                case SqlType.DateTime: B(0x6F); B(8); break;
                // Binary columns go out as 8000 bytes or MAX, and text as NVARCHAR of 8000 bytes
                // or MAX, chosen from the values being sent; SQL Server sends each column's
                // declared maximum length.
                case SqlType.VarBinary: B(0xA5); U16(c.Max ? 0xFFFF : 8000); break;
                default: B(0xE7); U16(c.Max ? 0xFFFF : 8000); Bytes(TdsConnection.Collation); break;
            }
        }

        void Value(ColumnType c, object v)
        {
            if (v is DBNull) v = null;
            var ci = CultureInfo.InvariantCulture;
            switch (c.Type)
            {
                case SqlType.Int: if (v == null) B(0); else { B(4); I32(Convert.ToInt32(v, ci)); } break;
                case SqlType.BigInt: if (v == null) B(0); else { B(8); I64(Convert.ToInt64(v, ci)); } break;
                case SqlType.SmallInt: if (v == null) B(0); else { B(2); U16((ushort)Convert.ToInt16(v, ci)); } break;
                case SqlType.TinyInt: if (v == null) B(0); else { B(1); B(Convert.ToByte(v, ci)); } break;
                case SqlType.Bit: if (v == null) B(0); else { B(1); B(Convert.ToBoolean(v, ci) ? (byte)1 : (byte)0); } break;
                case SqlType.Float: if (v == null) B(0); else { B(8); I64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, ci))); } break;
                case SqlType.Money:
                    if (v == null) B(0);
                    else
                    {
                        long m = (long)Math.Round(Convert.ToDecimal(v, ci) * 10000m, MidpointRounding.AwayFromZero);
                        B(8); I32((int)(m >> 32)); I32((int)m);
                    }
                    break;
                case SqlType.Decimal:
                    if (v == null) B(0);
                    else
                    {
                        var mantissa = Mantissa(v, c.Scale);
                        B(17);
                        B(mantissa.Sign < 0 ? (byte)0 : (byte)1);
                        var mag = BigInteger.Abs(mantissa).ToByteArray(isUnsigned: true, isBigEndian: false);
                        var bytes = new byte[16];
                        Buffer.BlockCopy(mag, 0, bytes, 0, Math.Min(16, mag.Length));
                        Bytes(bytes);
                    }
                    break;
                case SqlType.DateTime:
                    if (v == null) B(0);
                    else
                    {
                        var d = v is DateTime dt ? dt : Convert.ToDateTime(v, ci);
                        int days = (int)(d.Date - new DateTime(1900, 1, 1)).TotalDays;
                        long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                        if (ticks >= 300L * 86400) { days++; ticks -= 300L * 86400; }
                        B(8); I32(days); I32((int)ticks);
                    }
                    break;
                case SqlType.VarBinary:
                    VarData(c.Max, v == null ? null : v as byte[] ?? Encoding.UTF8.GetBytes(Text(v)));
                    break;
                default:
                    VarData(c.Max, v == null ? null : Encoding.Unicode.GetBytes(Text(v)));
                    break;
            }
            Spill();
        }

        static string Text(object v) =>
            v is string s ? s : v is bool b ? (b ? "1" : "0") : v is DateTime d ? d.ToString(Types.DateFormat, CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);

        /// <summary>The value times 10^scale, rounded: what DECIMALN carries.</summary>
        static BigInteger Mantissa(object v, byte scale)
        {
            decimal d = Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture), Math.Min((int)scale, 28), MidpointRounding.AwayFromZero);
            int[] bits = decimal.GetBits(d);
            var m = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
            int have = (bits[3] >> 16) & 0xFF;
            m *= BigInteger.Pow(10, scale - have);
            return bits[3] < 0 ? -m : m;
        }

        /// <summary>USHORT-length data, or PLP (one chunk) for the MAX types; null as the NULL of each.</summary>
        void VarData(bool max, byte[] data)
        {
            if (!max)
            {
                if (data == null) { U16(0xFFFF); return; }
                U16(data.Length); Bytes(data);
                return;
            }
            if (data == null) { I64(-1); return; }
            I64(data.Length);
            int size = conn.PacketSize - 8, at = 0;
            while (at < data.Length)
            {
                // each chunk ends where the current packet ends
                int room = size - (int)(buf.Length % size) - 4;
                if (room <= 0) room += size;
                int n = Math.Min(room, data.Length - at);
                I32(n);
                buf.Write(data, at, n);
                at += n;
            }
            I32(0);
        }

        // ---- little-endian writers ----

        void B(byte b) => buf.WriteByte(b);
        void Bytes(byte[] b) => buf.Write(b, 0, b.Length);
        void U16(int v) { buf.WriteByte((byte)v); buf.WriteByte((byte)(v >> 8)); }
        void I32(int v) { for (int i = 0; i < 4; i++) buf.WriteByte((byte)(v >> (8 * i))); }
        void I64(long v) { for (int i = 0; i < 8; i++) buf.WriteByte((byte)(v >> (8 * i))); }
        void BVarChar(string s)
        {
            if (s.Length > 255) s = s.Substring(0, 255);
            B((byte)s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }
    }
}
