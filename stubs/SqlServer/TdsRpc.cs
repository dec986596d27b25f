// SQL Server stand-in (not Microsoft's product): reads an RPC request ([MS-TDS] 2.2.6.6): the procedure
// (by name, or by id: 10 is sp_executesql) and its parameters with their TYPE_INFO and values, as RpcParameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    static class TdsRpc
    {
        static readonly string[] ProcIds =
        {
            null, "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute", "sp_cursorprepexec", "sp_cursorunprepare",
            "sp_cursorfetch", "sp_cursoroption", "sp_cursorclose", "sp_executesql", "sp_prepare", "sp_execute", "sp_prepexec",
            "sp_prepexecrpc", "sp_unprepare",
        };

        static TdsRpc() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        public static void Parse(byte[] msg, bool is72, out string procedure, out List<RpcParameter> parameters)
        {
            var r = new Reader(msg);
            if (is72) r.Pos = (int)r.U32();                    // ALL_HEADERS
            int nameLength = r.U16();
            if (nameLength == 0xFFFF)
            {
                int id = r.U16();
                procedure = id < ProcIds.Length && ProcIds[id] != null ? ProcIds[id] : "proc id " + id;
            }
            else procedure = r.Unicode(nameLength * 2);
            r.U16();                                             // option flags
            parameters = new List<RpcParameter>();
            while (r.Pos < msg.Length)
            {
                byte next = msg[r.Pos];
                if (next == 0x80 || next == 0xFE || next == 0xFF) break;   // a further RPC of a batch: not used by the clients here
                var p = new RpcParameter();
                p.Name = r.Unicode(r.Byte() * 2);
                p.Output = (r.Byte() & 0x01) != 0;
                ReadValue(r, p);
                parameters.Add(p);
            }
        }

        static void ReadValue(Reader r, RpcParameter p)
        {
            byte type = r.Byte();
            switch (type)
            {
                case 0x26:   // INTN
                {
                    int size = r.Byte(), len = r.Byte();
                    p.Type = size == 1 ? SqlType.TinyInt : size == 2 ? SqlType.SmallInt : size == 4 ? SqlType.Int : SqlType.BigInt;
                    if (len == 1) p.Value = r.Byte();
                    else if (len == 2) p.Value = (short)r.U16();
                    else if (len == 4) p.Value = (int)r.U32();
                    else if (len == 8) p.Value = r.I64();
                    break;
                }
                case 0x68:   // BITN
                {
                    r.Byte();
                    p.Type = SqlType.Bit;
                    if (r.Byte() != 0) p.Value = r.Byte() != 0;
                    break;
                }
                case 0x6A:   // DECIMALN
                case 0x6C:   // NUMERICN
                {
                    r.Byte();
                    r.Byte();                                    // precision
                    byte scale = r.Byte();
                    p.Type = SqlType.Decimal;
                    int len = r.Byte();
                    if (len == 0) break;
                    bool positive = r.Byte() == 1;
                    var mag = new BigInteger(r.Bytes(len - 1), isUnsigned: true, isBigEndian: false);
                    decimal d = (decimal)mag;
                    for (int i = 0; i < scale; i++) d /= 10m;
                    p.Value = positive ? d : -d;
                    break;
                }
                case 0x6E:   // MONEYN
                {
                    r.Byte();
                    p.Type = SqlType.Money;
                    int len = r.Byte();
                    if (len == 4) p.Value = (int)r.U32() / 10000m;
                    else if (len == 8) { long hi = (int)r.U32(); long lo = r.U32(); p.Value = ((hi << 32) | lo) / 10000m; }
                    break;
                }
                case 0x6D:   // FLTN
                {
                    r.Byte();
                    p.Type = SqlType.Float;
                    int len = r.Byte();
                    if (len == 4) p.Value = (double)BitConverter.ToSingle(r.Bytes(4), 0);
                    else if (len == 8) p.Value = BitConverter.ToDouble(r.Bytes(8), 0);
                    break;
                }
                case 0x6F:   // DATETIMN
                {
                    r.Byte();
                    p.Type = SqlType.DateTime;
                    int len = r.Byte();
                    var origin = new DateTime(1900, 1, 1);
                    if (len == 4) { int days = r.U16(), minutes = r.U16(); p.Value = origin.AddDays(days).AddMinutes(minutes); }
                    else if (len == 8)
                    {
                        int days = (int)r.U32(); long ticks = r.U32();
                        p.Value = origin.AddDays(days).AddTicks((long)Math.Round(ticks * (double)TimeSpan.TicksPerSecond / 300.0));
                    }
                    break;
                }
                case 0x28:   // DATEN
                {
                    p.Type = SqlType.DateTime;
                    if (r.Byte() == 3) p.Value = Date(r);
                    break;
                }
                case 0x2A:   // DATETIME2N
                {
                    int scale = r.Byte();
                    p.Type = SqlType.DateTime;
                    int len = r.Byte();
                    if (len == 0) break;
                    var time = r.Bytes(len - 3);
                    long units = 0;
                    for (int i = time.Length - 1; i >= 0; i--) units = (units << 8) | time[i];
                    for (int i = scale; i < 7; i++) units *= 10;
                    p.Value = Date(r).AddTicks(units);
                    break;
                }
                case 0x24:   // GUID
                {
                    r.Byte();
                    p.Type = SqlType.NVarChar;
                    int len = r.Byte();
                    if (len == 16) p.Value = new Guid(r.Bytes(16)).ToString();
                    break;
                }
                case 0xE7:   // NVARCHAR
                case 0xEF:   // NCHAR
                case 0xA7:   // BIGVARCHAR
                case 0xAF:   // BIGCHAR
                case 0xA5:   // BIGVARBINARY
                case 0xAD:   // BIGBINARY
                {
                    int max = r.U16();
                    bool binary = type == 0xA5 || type == 0xAD;
                    byte[] collation = binary ? null : r.Bytes(5);
                    byte[] data;
                    if (max == 0xFFFF) data = Plp(r);
                    else { int len = r.U16(); data = len == 0xFFFF ? null : r.Bytes(len); }
                    Set(p, type, collation, data);
                    break;
                }
                case 0x22:   // IMAGE
                case 0x23:   // TEXT
                case 0x63:   // NTEXT
                {
                    r.U32();
                    byte[] collation = type == 0x22 ? null : r.Bytes(5);
                    int len = (int)r.U32();
                    Set(p, type, collation, len == -1 ? null : r.Bytes(len));
                    break;
                }
                default:
                    throw new NotSupportedException("parameter " + p.Name + " has TDS type 0x" + type.ToString("X2", CultureInfo.InvariantCulture));
            }
        }

        static void Set(RpcParameter p, byte type, byte[] collation, byte[] data)
        {
            switch (type)
            {
                case 0xA5: case 0xAD: case 0x22:
                    p.Type = SqlType.VarBinary;
                    p.Value = data;
                    break;
                case 0xE7: case 0xEF: case 0x63:
                    p.Type = SqlType.NVarChar;
                    p.Value = data == null ? null : Encoding.Unicode.GetString(data);
                    break;
                default:
                    p.Type = SqlType.NVarChar;
                    p.Value = data == null ? null : Ansi(collation).GetString(data);
                    break;
            }
        }

        /// <summary>The code page of a collation's LCID (the low 20 bits); UTF-8 when its fUTF8 bit is set.</summary>
        static Encoding Ansi(byte[] collation)
        {
            if ((collation[3] & 0x04) != 0) return Encoding.UTF8;
            int lcid = collation[0] | (collation[1] << 8) | ((collation[2] & 0x0F) << 16);
            try { return Encoding.GetEncoding(new CultureInfo(lcid).TextInfo.ANSICodePage); }
            catch (Exception) { return Encoding.GetEncoding(1252); }
        }

        static DateTime Date(Reader r)
        {
            var b = r.Bytes(3);
            return new DateTime(1, 1, 1).AddDays(b[0] | (b[1] << 8) | (b[2] << 16));
        }

        static byte[] Plp(Reader r)
        {
            ulong total = r.U64();
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true)
            {
                int chunk = (int)r.U32();
                if (chunk == 0) break;
                var b = r.Bytes(chunk);
                ms.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        sealed class Reader
        {
            readonly byte[] data;
            public int Pos;
            public Reader(byte[] data) { this.data = data; }
            public byte Byte() => data[Pos++];
            public int U16() { int v = data[Pos] | (data[Pos + 1] << 8); Pos += 2; return v; }
            public uint U32() { uint v = BitConverter.ToUInt32(data, Pos); Pos += 4; return v; }
            public long I64() { long v = BitConverter.ToInt64(data, Pos); Pos += 8; return v; }
            public ulong U64() { ulong v = BitConverter.ToUInt64(data, Pos); Pos += 8; return v; }
            public byte[] Bytes(int n)
            {
                if (Pos + n > data.Length) throw new InvalidDataException("the request ends inside a value");
                var b = new byte[n];
                Buffer.BlockCopy(data, Pos, b, 0, n);
                Pos += n;
                return b;
            }
            public string Unicode(int bytes) => Encoding.Unicode.GetString(Bytes(bytes));
        }
    }
}
