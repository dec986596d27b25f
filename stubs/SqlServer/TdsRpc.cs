// SQL Server stand-in (not Microsoft's product): reads an RPC request ([MS-TDS] 2.2.6.6): the procedure
// (by name, or by id: 10 is sp_executesql) and its parameters with their TYPE_INFO and values, as RpcParameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    static class TdsRpc
    {
        public static void Parse(byte[] msg, bool is72, out string procedure, out List<RpcParameter> parameters)
        {
            var r = new Reader(msg);
            if (is72) r.Pos = (int)r.U32();                    // ALL_HEADERS
            int nameLength = r.U16();
            if (nameLength == 0xFFFF)
            {
                int id = r.U16();
                // Only procedure id 10 gets a name here; any other id becomes "proc id N", whereas
                // SQL Server also recognises its other well-known ids, such as sp_prepare and
                // sp_execute.
                procedure = id == 10 ? "sp_executesql" : "proc id " + id;
            }
            else procedure = r.Unicode(nameLength * 2);
            r.U16();                                             // option flags
            parameters = new List<RpcParameter>();
            while (r.Pos < msg.Length)
            {
                byte next = msg[r.Pos];
                // Reading stops at the first separator, so only the first RPC of a batched request
                // is parsed and run; SQL Server runs each RPC in the batch.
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
                case 0xE7:   // NVARCHAR
                case 0xA5:   // BIGVARBINARY
                {
                    int max = r.U16();
                    bool binary = type == 0xA5;
                    if (!binary) r.Bytes(5);                     // collation
                    byte[] data;
                    if (max == 0xFFFF) data = Plp(r);
                    else { int len = r.U16(); data = len == 0xFFFF ? null : r.Bytes(len); }
                    Set(p, binary, data);
                    break;
                }
                case 0x22:   // IMAGE
                {
                    r.U32();
                    int len = (int)r.U32();
                    Set(p, true, len == -1 ? null : r.Bytes(len));
                    break;
                }
                // Only INTN, NVARCHAR, BIGVARBINARY and IMAGE parameters are read here; any other
                // TDS type, such as bit, datetime or decimal, throws, whereas SQL Server accepts
                // them.
                default:
                    throw new NotSupportedException("parameter " + p.Name + " has TDS type 0x" + type.ToString("X2", CultureInfo.InvariantCulture));
            }
        }

        static void Set(RpcParameter p, bool binary, byte[] data)
        {
            p.Type = binary ? SqlType.VarBinary : SqlType.NVarChar;
            p.Value = binary || data == null ? (object)data : Encoding.Unicode.GetString(data);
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
