// SQL Server stand-in (not Microsoft's product): the TDS 7.x front end, written from the public [MS-TDS] document.
// TdsServer listens on 127.0.0.1 and runs one thread per client; TdsConnection reads the client's messages
// (PRELOGIN, LOGIN7, SQL batch, RPC, attention) and hands batches and RPCs to the engine's ISession.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    public sealed class TdsServer
    {
        readonly IEngine engine;
        readonly TcpListener listener;
        int nextSpid = 50;

        public TdsServer(IEngine engine, int port)
        {
            this.engine = engine;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "tds-accept" }.Start();
        }

        public void Stop() => listener.Stop();

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                client.NoDelay = true;
                var conn = new TdsConnection(engine, client, (ushort)Interlocked.Increment(ref nextSpid));
                new Thread(conn.Run) { IsBackground = true, Name = "tds-" + conn.Spid }.Start();
            }
        }
    }

    sealed class TdsConnection
    {
        // packet types
        const byte SqlBatch = 1, Rpc = 3, Reply = 4, Attention = 6, Login7 = 16, PreLogin = 18;
        // packet status bits
        const byte EndOfMessage = 0x01, ResetConnection = 0x08, ResetConnectionSkipTran = 0x10;

        public const uint Tds74 = 0x74000004;
        /// <summary>
        /// Every login is sent this one fixed collation whatever database it opens, while SQL
        /// Server reports the collation of the database.
        /// </summary>
        public static readonly byte[] Collation = { 0x15, 0x04, 0xD0, 0x00, 0x00 };   // Polish_CI_AS
        public static readonly string ServerName = Environment.MachineName;

        readonly IEngine engine;
        readonly TcpClient client;
        readonly Stream stream;
        public readonly ushort Spid;
        public int PacketSize = 4096;
        public uint Version = Tds74;
        ISession session;

        public bool Is72 => Version >= 0x72000000;

        public TdsConnection(IEngine engine, TcpClient client, ushort spid)
        {
            this.engine = engine;
            this.client = client;
            stream = client.GetStream();
            Spid = spid;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    var msg = ReadMessage(out byte type, out byte status);
                    if (msg == null) break;
                    switch (type)
                    {
                        // The client's PRELOGIN options are not read, and the reply always reports
                        // encryption as not supported and MARS as off, so no TLS handshake ever
                        // takes place, unlike SQL Server, which can offer or require encryption.
                        case PreLogin: AnswerPreLogin(); break;
                        case Login7: if (!Login(msg)) return; break;
                        case SqlBatch:
                        case Rpc:
                            if (session == null) return;
                            var r = new TdsResponse(this, type == Rpc);
                            if ((status & (ResetConnection | ResetConnectionSkipTran)) != 0)
                            {
                                session.Reset();
                                if (Is72) r.EnvChange(18, new byte[0], new byte[0]);
                            }
                            if (type == SqlBatch) RunBatch(msg, r); else RunRpc(msg, r);
                            r.Finish();
                            break;
                        // The attention is only acknowledged and nothing is cancelled, because a
                        // batch runs to completion on this same thread before the next message is
                        // read.
                        case Attention:
                            var a = new TdsResponse(this, false);
                            a.Done(TdsResponse.DoneToken, TdsResponse.DoneAttn, 0, 0);
                            a.Send(true);
                            break;
                        default:
                            var e = new TdsResponse(this, false);
                            e.Error(40000, 16, "The SQL Server stand-in does not handle TDS packets of type " + type + ".");
                            e.Finish();
                            break;
                    }
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (Exception e) { Console.Error.WriteLine("tds spid " + Spid + ": " + e); }
            finally
            {
                try { session?.Dispose(); } catch (Exception e) { Console.Error.WriteLine("tds spid " + Spid + ": " + e.Message); }
                client.Close();
            }
        }

        void RunBatch(byte[] msg, TdsResponse r)
        {
            int p = Is72 ? (int)BitConverter.ToUInt32(msg, 0) : 0;   // ALL_HEADERS
            string sql = Encoding.Unicode.GetString(msg, p, msg.Length - p);
            Execute(r, () => session.ExecuteBatch(sql, r));
        }

        void RunRpc(byte[] msg, TdsResponse r)
        {
            string proc;
            List<RpcParameter> parameters;
            try { TdsRpc.Parse(msg, Is72, out proc, out parameters); }
            catch (Exception e) { r.Error(8009, 16, "The RPC request could not be read: " + e.Message); return; }
            r.Parameters = parameters;
            Execute(r, () => session.ExecuteRpc(proc, parameters, r));
        }

        static void Execute(TdsResponse r, Action run)
        {
            try { run(); }
            catch (SqlErrorException e) { r.Error(e.Number, e.Severity, e.Message); }
            catch (Exception e)
            {
                Console.Error.WriteLine("engine: " + e);
                r.Error(50000, 16, e.Message);
            }
        }

        void AnswerPreLogin()
        {
            // VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID (empty), MARS (off), TERMINATOR
            var options = new (byte token, byte[] data)[]
            {
                (0x00, new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }),
                (0x01, new byte[] { 0x02 }),
                (0x02, new byte[] { 0x00 }),
                (0x03, new byte[0]),
                (0x04, new byte[] { 0x00 }),
            };
            var body = new MemoryStream();
            int offset = options.Length * 5 + 1;
            foreach (var o in options)
            {
                body.WriteByte(o.token);
                body.WriteByte((byte)(offset >> 8)); body.WriteByte((byte)offset);
                body.WriteByte((byte)(o.data.Length >> 8)); body.WriteByte((byte)o.data.Length);
                offset += o.data.Length;
            }
            body.WriteByte(0xFF);
            foreach (var o in options) body.Write(o.data, 0, o.data.Length);
            var r = new TdsResponse(this, false);
            r.Raw(body.ToArray());
            r.Send(true);
        }

        /// <summary>
        /// The login name and password in the LOGIN7 record are never read or checked, so any login
        /// succeeds if the database opens, whereas SQL Server authenticates the login.
        /// </summary>
        bool Login(byte[] msg)
        {
            uint version = BitConverter.ToUInt32(msg, 4);
            Version = version > Tds74 ? Tds74 : version;
            int packetSize = BitConverter.ToInt32(msg, 8);
            string language = LoginString(msg, 64);
            string database = LoginString(msg, 68);
            if (database.Length == 0) database = "master";
            if (language.Length == 0 || language.Equals("English", StringComparison.OrdinalIgnoreCase)) language = "us_english";
            int newSize = packetSize == 0 ? 4096 : Math.Max(512, Math.Min(32767, packetSize));

            var r = new TdsResponse(this, false);
            try { session = engine.OpenSession(database); }
            catch (Exception e)
            {
                r.Error(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed. " + e.Message);
                r.Error(18456, 14, "Login failed.");
                r.Finish();
                return false;
            }
            r.EnvChange(1, database, "master");
            r.Info(5701, "Changed database context to '" + database + "'.");
            r.EnvChange(7, Collation, new byte[0]);
            r.EnvChange(2, language, "");
            r.Info(5703, "Changed language setting to " + language + ".");
            r.LoginAck("SqlServerStandIn", new byte[] { 16, 0, 0x03, 0xE8 });
            r.EnvChange(4, newSize.ToString(), PacketSize.ToString());
            r.Finish();
            PacketSize = newSize;
            return true;
        }

        // LOGIN7: OffsetLength pairs (offset from the start of the record, length in characters)
        static string LoginString(byte[] msg, int at)
        {
            int offset = BitConverter.ToUInt16(msg, at), length = BitConverter.ToUInt16(msg, at + 2);
            return length == 0 ? "" : Encoding.Unicode.GetString(msg, offset, length * 2);
        }

        /// <summary>One whole message (its packets joined); null when the client has gone.</summary>
        byte[] ReadMessage(out byte type, out byte status)
        {
            type = 0; status = 0;
            var header = new byte[8];
            var body = new MemoryStream();
            bool first = true;
            while (true)
            {
                if (!ReadExactly(header, 8)) return null;
                int length = (header[2] << 8) | header[3];
                if (first) { type = header[0]; status = header[1]; first = false; }
                var data = new byte[length - 8];
                if (!ReadExactly(data, data.Length)) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & EndOfMessage) != 0) return body.ToArray();
            }
        }

        bool ReadExactly(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        public void WritePacket(byte[] data, int count, bool last, ref byte packetId)
        {
            var packet = new byte[count + 8];
            packet[0] = Reply;
            packet[1] = last ? EndOfMessage : (byte)0;
            packet[2] = (byte)((count + 8) >> 8); packet[3] = (byte)(count + 8);
            packet[4] = (byte)(Spid >> 8); packet[5] = (byte)Spid;
            packet[6] = packetId++;
            packet[7] = 0;
            Buffer.BlockCopy(data, 0, packet, 8, count);
            stream.Write(packet, 0, packet.Length);
        }
    }
}
