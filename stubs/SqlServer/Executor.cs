// Stand-in for Microsoft SQL Server (part of stubs/SqlServer): runs the statements of a batch on the
// session's SQLite database and writes their results as TDS tokens.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    class Executor : IDisposable
    {
        static long _lastTransactionId;
        /// <summary>SQLSTUB_TRACE set: each statement as SQLite runs it goes to stderr.</summary>
        static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSTUB_TRACE") != null;
        public Database Db;
        SqliteConnection _conn;
        bool _fmtOnly, _browse, _noCount, _inTransaction;
        long _transactionId;
        int _rows;
        public readonly List<string> Errors = new List<string>();

        public Executor(Database db)
        {
            Use(db);
        }

        void Use(Database db)
        {
            if (_conn != null) _conn.Dispose();
            Db = db;
            _conn = new SqliteConnection("Data Source=" + db.Path + ";Pooling=False;Default Timeout=20");
            _conn.Open();
        }

        public void Dispose()
        {
            if (_inTransaction) Exec("ROLLBACK");
            _conn.Dispose();
        }

        /// <summary>sp_reset_connection: back to the login database, options off, open transaction rolled back.</summary>
        public void Reset(Database loginDb, bool keepTransaction)
        {
            if (_inTransaction && !keepTransaction) { Exec("ROLLBACK"); _inTransaction = false; }
            _fmtOnly = _browse = _noCount = false;
            if (Db != loginDb && !_inTransaction) Use(loginDb);
        }

        void Exec(string sql)
        {
            using (var cmd = _conn.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Runs a batch (or the statement of sp_executesql when rpc); false when a statement failed.</summary>
        public bool RunBatch(string sql, Dictionary<string, object> prms, bool rpc, TdsWriter w)
        {
            int doneToken = rpc ? 0xFF : 0xFD;
            List<List<Tok>> stmts;
            try
            {
                stmts = TSql.Split(TSql.Tokenize(sql));
            }
            catch (Exception ex)
            {
                return Fail(w, doneToken, 102, "Incorrect syntax: " + ex.Message);
            }
            if (stmts.Count == 0 && !rpc) w.Done(doneToken, 0, 0, 0);
            for (int i = 0; i < stmts.Count; i++)
            {
                int more = i < stmts.Count - 1 || rpc ? 0x01 : 0;
                try
                {
                    Run(stmts[i], prms, w, doneToken, more);
                }
                catch (SqliteException ex)
                {
                    return Fail(w, doneToken, ErrorNumber(ex), ex.Message.Replace("SQLite Error " + ex.SqliteErrorCode + ": ", ""));
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is NotSupportedException || ex is InvalidOperationException)
                {
                    return Fail(w, doneToken, 245, ex.Message);
                }
            }
            return true;
        }

        bool Fail(TdsWriter w, int doneToken, int number, string message)
        {
            Errors.Add(message);
            w.Error(number, message, 16);
            w.Done(doneToken, 0x02 | (doneToken == 0xFF ? 0x01 : 0), 0, 0);
            return false;
        }

        static int ErrorNumber(SqliteException ex)
        {
            string m = ex.Message;
            if (m.Contains("UNIQUE constraint")) return 2627;
            if (m.Contains("no such table")) return 208;
            if (m.Contains("no such column")) return 207;
            if (m.Contains("syntax error")) return 102;
            if (m.Contains("NOT NULL constraint")) return 515;
            if (m.Contains("FOREIGN KEY")) return 547;
            // SQLite errors whose text matches none of these become 50000, not the specific error
            // number SQL Server would raise.
            return 50000;
        }

        void Run(List<Tok> toks, Dictionary<string, object> prms, TdsWriter w, int doneToken, int more)
        {
            string verb = toks[0].Text.ToUpperInvariant();
            string second = toks.Count > 1 ? toks[1].Text.ToUpperInvariant() : "";
            switch (verb)
            {
                case "SET":
                    bool on = toks.Count > 2 && toks[toks.Count - 1].Is("ON");
                    if (second == "FMTONLY") _fmtOnly = on;
                    else if (second == "NO_BROWSETABLE") _browse = on;
                    else if (second == "NOCOUNT") _noCount = on;
                    w.Done(doneToken, more, 0, 0);
                    return;
                case "USE":
                    if (_inTransaction) throw new InvalidOperationException("USE is not allowed inside a transaction by the stand-in");
                    string old = Db.Name;
                    Use(Databases.Get(toks[1].Text));
                    w.EnvChange(1, Db.Name, old);
                    w.Done(doneToken, more, 0, 0);
                    return;
                case "BEGIN":
                    // BEGIN ... END blocks, which SQL Server accepts, are rejected here as
                    // unsupported.
                    if (second != "TRAN" && second != "TRANSACTION") throw new NotSupportedException("BEGIN blocks are not supported by the stand-in");
                    Begin(w);
                    w.Done(doneToken, more, 0, 0);
                    return;
                case "COMMIT":
                case "ROLLBACK":
                    if (!_inTransaction)
                    {
                        Fail(w, doneToken, verb == "COMMIT" ? 3902 : 3903, "The " + verb + " TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                        return;
                    }
                    End(verb == "COMMIT", w);
                    w.Done(doneToken, more, 0, 0);
                    return;
                // PRINT sends no message and SAVE TRANSACTION sets no savepoint in this stub; SQL
                // Server returns the PRINT text as an informational message, and SAVE marks a
                // point that a later ROLLBACK can return to.
                case "PRINT":
                case "SAVE":
                    w.Done(doneToken, more, 0, 0);
                    return;
                // DECLARE and EXEC, which SQL Server runs, fail here and are reported as error
                // 245.
                case "DECLARE":
                case "EXEC":
                case "EXECUTE":
                    throw new NotSupportedException(verb + " is not supported by the stand-in");
            }
            // CREATE DATABASE, CREATE SCHEMA and ALTER statements that mention a constraint or
            // CHECK report success here without changing anything, whereas SQL Server applies
            // them.
            bool skip = (verb == "CREATE" && (second == "DATABASE" || second == "SCHEMA"))
                || (verb == "ALTER" && toks.Any(t => t.Is("CONSTRAINT") || t.Is("CHECK")));
            if (skip || (_fmtOnly && verb != "SELECT"))
            {
                w.Done(doneToken, more, 0, 0);
                return;
            }
            Statement st = TSql.Translate(toks);
            if (Trace) Console.Error.WriteLine(Db.Name + ": " + st.Sqlite + (prms == null ? "" : " | " + string.Join(", ", prms.Select(p => p.Key + "=" + p.Value))));
            using (var cmd = _conn.CreateCommand())
            {
                cmd.CommandText = st.Sqlite;
                if (prms != null)
                {
                    foreach (var p in prms) cmd.Parameters.AddWithValue(p.Key, p.Value);
                }
                using (var r = cmd.ExecuteReader())
                {
                    if (r.FieldCount > 0)
                    {
                        ResultSet(r, w);
                        int n = _fmtOnly ? 0 : _rows;
                        w.Done(doneToken, more | (_noCount ? 0 : 0x10), 0xC1, n);
                        return;
                    }
                    int curCmd = verb == "INSERT" ? 0xC3 : verb == "DELETE" ? 0xC4 : verb == "UPDATE" ? 0xC5 : 0;
                    int count = curCmd != 0 && !_noCount ? 0x10 : 0;
                    w.Done(doneToken, more | count, curCmd, count != 0 ? r.RecordsAffected : 0);
                }
            }
            if (st.IdentityColumns.Count > 0) Db.CreateIdentity(_conn, st.TableName, st.IdentityColumns);
        }

        void ResultSet(SqliteDataReader r, TdsWriter w)
        {
            DataTable schema = r.GetSchemaTable();
            var rows = new List<object[]>();
            if (!_fmtOnly)
            {
                while (r.Read())
                {
                    var values = new object[r.FieldCount];
                    r.GetValues(values);
                    rows.Add(values);
                }
            }
            _rows = rows.Count;
            var declared = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            var cols = new List<Column>();
            for (int i = 0; i < r.FieldCount; i++)
            {
                DataRow s = schema.Rows[i];
                string table = s["BaseTableName"] as string, baseColumn = s["BaseColumnName"] as string;
                if (string.IsNullOrEmpty(table)) table = null;
                string name = r.GetName(i);
                Column c;
                if (table != null)
                {
                    c = Column.FromDeclaredType(DeclaredType(declared, table, baseColumn));
                    c.BaseTable = table;
                    c.BaseColumn = baseColumn;
                    c.Key = s["IsKey"] is bool && (bool)s["IsKey"];
                    c.Nullable = !(s["AllowDBNull"] is bool) || (bool)s["AllowDBNull"];
                    c.Identity = Db.IsIdentity(table, baseColumn);
                    if (c.Identity) c.Nullable = false;
                }
                else if (name == "last_insert_rowid()")
                {
                    c = new Column { Kind = SqlKind.Decimal, Precision = 38, Scale = 0 };
                    name = "";
                }
                else
                {
                    c = Column.FromValues(rows, i);
                    if (name.Length == 0 || char.IsDigit(name[0]) || !name.All(ch => char.IsLetterOrDigit(ch) || ch == '_')) name = "";
                }
                c.Name = name;
                cols.Add(c);
            }
            w.ColMetadata(cols);
            if (_browse) w.BrowseInfo(cols);
            foreach (var row in rows) w.Row(cols, row);
        }

        /// <summary>The column's type as the CREATE TABLE wrote it, with its length (the reader drops it).</summary>
        string DeclaredType(Dictionary<string, Dictionary<string, string>> cache, string table, string column)
        {
            Dictionary<string, string> types;
            if (!cache.TryGetValue(table, out types))
            {
                types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                using (var cmd = _conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT name, type FROM pragma_table_info($t)";
                    cmd.Parameters.AddWithValue("$t", table);
                    using (var r = cmd.ExecuteReader())
                    {
                        while (r.Read()) types[r.GetString(0)] = r.GetString(1);
                    }
                }
                cache[table] = types;
            }
            string type;
            return types.TryGetValue(column ?? "", out type) ? type : "";
        }

        public void Begin(TdsWriter w)
        {
            // A BEGIN TRAN inside an open transaction does nothing here, and one COMMIT then ends
            // everything; SQL Server counts nesting in @@TRANCOUNT, so its inner COMMIT only
            // lowers the count.
            if (!_inTransaction)
            {
                Exec("BEGIN");
                _inTransaction = true;
                _transactionId = Interlocked.Increment(ref _lastTransactionId);
            }
            w.EnvChangeBytes(8, BitConverter.GetBytes(_transactionId), new byte[0]);
        }

        public void End(bool commit, TdsWriter w)
        {
            if (!_inTransaction) return;
            Exec(commit ? "COMMIT" : "ROLLBACK");
            _inTransaction = false;
            w.EnvChangeBytes(commit ? 9 : 10, new byte[0], BitConverter.GetBytes(_transactionId));
        }
    }
}
