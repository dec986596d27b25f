// SQL Server stand-in (not Microsoft's product): SqlServerStandIn <port> <database-file> [--seed]
// Serves the ZALTAREN database (a SQLite file) over TDS on 127.0.0.1:<port>. With --seed, or when the file does
// not exist, the database is made afresh from schema.sql (and, with --seed, seed.sql) found beside the program.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: SqlServerStandIn <port> <database-file> [--seed]");
                return 2;
            }
            string file = Path.GetFullPath(args[1]);
            bool seed = args.Skip(2).Contains("--seed");
            if (seed || !File.Exists(file)) Create(file, seed);

            var server = new TdsServer(new Engine(file), port);
            server.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);

            var stop = new ManualResetEventSlim();
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); }))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
                stop.Wait();
            server.Stop();
            return 0;
        }

        static void Create(string file, bool seed)
        {
            foreach (var f in new[] { file, file + "-journal", file + "-wal", file + "-shm" })
                if (File.Exists(f)) File.Delete(f);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString()))
            {
                db.Open();
                RunFile(db, "schema.sql");
                if (seed) RunFile(db, "seed.sql");
            }
        }

        static void RunFile(SqliteConnection db, string name)
        {
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, name));
                cmd.ExecuteNonQuery();
            }
        }
    }
}
