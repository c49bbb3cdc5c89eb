// Stand-in for Microsoft SQL Server: SQL Server can't run here, so this small server speaks enough of TDS 7.4
// for System.Data.SqlClient on 127.0.0.1 and hands every statement to SQLite (Microsoft.Data.Sqlite), one
// SQLite file per database. It accepts any login.
//   dotnet SqlServerStub.dll [--port 1433] [--data <folder>] [--schema <database>=<file.sql>]...
// A schema file (T-SQL, GO lines allowed) runs when its database's file is created; a database name ending
// in '_' matches every database whose name starts with it (UFDATA_=... for UFDATA_001_2015).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    /// <summary>One database: its SQLite file and its identity columns.</summary>
    class Database
    {
        public string Name, Path;
        readonly HashSet<string> _identity = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public bool IsIdentity(string table, string column)
        {
            lock (_identity) return _identity.Contains(table + "." + column);
        }

        public void LoadIdentity(SqliteConnection conn)
        {
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS __identity (tbl TEXT, col TEXT); SELECT tbl, col FROM __identity";
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read()) lock (_identity) _identity.Add(r.GetString(0) + "." + r.GetString(1));
                }
            }
        }

        /// <summary>SQLite has no IDENTITY: a trigger gives a new row without a value its rowid, which is what @@IDENTITY returns.</summary>
        public void CreateIdentity(SqliteConnection conn, string table, List<string> columns)
        {
            foreach (var col in columns)
            {
                using (var cmd = conn.CreateCommand())
                {
                    string t = table.Replace("\"", "\"\""), c = col.Replace("\"", "\"\"");
                    // Identity values come from the rowid, so the seed and increment that SQL
                    // Server would use for an IDENTITY column play no part here.
                    cmd.CommandText = "CREATE TRIGGER \"__identity_" + t + "_" + c + "\" AFTER INSERT ON \"" + t + "\" WHEN NEW.\"" + c
                        + "\" IS NULL BEGIN UPDATE \"" + t + "\" SET \"" + c + "\" = NEW.rowid WHERE rowid = NEW.rowid; END;"
                        + " INSERT INTO __identity (tbl, col) VALUES ($t, $c)";
                    cmd.Parameters.AddWithValue("$t", table);
                    cmd.Parameters.AddWithValue("$c", col);
                    cmd.ExecuteNonQuery();
                }
                lock (_identity) _identity.Add(table + "." + col);
            }
        }
    }

    static class Databases
    {
        public static string DataFolder = "sqlserver-data";
        public static readonly List<KeyValuePair<string, string>> Schemas = new List<KeyValuePair<string, string>>();
        static readonly Dictionary<string, Database> _open = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);

        public static Database Get(string name)
        {
            if (string.IsNullOrEmpty(name)) name = "master";
            lock (_open)
            {
                Database db;
                if (_open.TryGetValue(name, out db)) return db;
                string file = name;
                foreach (char ch in System.IO.Path.GetInvalidFileNameChars()) file = file.Replace(ch, '_');
                db = new Database { Name = name, Path = System.IO.Path.Combine(DataFolder, file.ToLowerInvariant() + ".db") };
                // A database that has no file yet is created on first use, so a login naming any
                // database succeeds, where SQL Server refuses a database that does not exist.
                bool create = !File.Exists(db.Path);
                using (var conn = new SqliteConnection("Data Source=" + db.Path + ";Pooling=False"))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "PRAGMA journal_mode=WAL";
                        cmd.ExecuteNonQuery();
                    }
                    db.LoadIdentity(conn);
                }
                _open[name] = db;
                if (create) RunSchemas(db);
                return db;
            }
        }

        static void RunSchemas(Database db)
        {
            foreach (var s in Schemas)
            {
                bool match = s.Key.EndsWith("_") ? db.Name.StartsWith(s.Key, StringComparison.OrdinalIgnoreCase)
                    : db.Name.Equals(s.Key, StringComparison.OrdinalIgnoreCase);
                if (!match) continue;
                using (var ex = new Executor(db))
                {
                    foreach (string batch in TSql.ScriptBatches(File.ReadAllText(s.Value)))
                    {
                        ex.RunBatch(batch, null, false, new TdsWriter());
                    }
                    foreach (var e in ex.Errors) Console.Error.WriteLine(s.Value + ": " + e);
                }
                Console.WriteLine("database " + db.Name + " created from " + s.Value);
            }
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            int port = 1433;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") Databases.DataFolder = args[i + 1];
                else if (args[i] == "--schema")
                {
                    int eq = args[i + 1].IndexOf('=');
                    Databases.Schemas.Add(new KeyValuePair<string, string>(args[i + 1].Substring(0, eq), args[i + 1].Substring(eq + 1)));
                }
                else
                {
                    Console.Error.WriteLine("usage: SqlServerStub [--port 1433] [--data <folder>] [--schema <database>=<file.sql>]...");
                    return 2;
                }
            }
            foreach (var s in Databases.Schemas)
            {
                if (!File.Exists(s.Value)) Console.Error.WriteLine("schema file not found: " + s.Value);
            }
            Directory.CreateDirectory(Databases.DataFolder);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", data in " + Path.GetFullPath(Databases.DataFolder));
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
            }
        }
    }
}
