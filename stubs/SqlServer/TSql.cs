// Stand-in for Microsoft SQL Server (part of stubs/SqlServer): splits T-SQL batches into statements and
// rewrites the few T-SQL forms the project's SQL uses into SQLite SQL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStub
{
    enum TokKind { Word, Quoted, Str, Num, Var, SysVar, Sym }

    class Tok
    {
        public TokKind Kind;
        public string Text;
        public Tok(TokKind kind, string text) { Kind = kind; Text = text; }
        public bool Is(string word) { return Kind == TokKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
        public bool IsSym(string s) { return Kind == TokKind.Sym && Text == s; }
        public override string ToString() { return Text; }
    }

    /// <summary>One T-SQL statement of a batch, with its SQLite form.</summary>
    class Statement
    {
        public string Verb;
        public string Sqlite;
        /// <summary>Identity columns of a CREATE TABLE (SQLite has no IDENTITY).</summary>
        public List<string> IdentityColumns = new List<string>();
        public string TableName;
    }

    static class TSql
    {
        static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "DROP", "ALTER", "USE", "SET", "BEGIN", "COMMIT",
            "ROLLBACK", "DECLARE", "EXEC", "EXECUTE", "TRUNCATE", "PRINT", "SAVE"
        };

        public static List<Tok> Tokenize(string sql)
        {
            var list = new List<Tok>();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && sql[i + 1] == '-')
                {
                    while (i < n && sql[i] != '\n') i++;
                    continue;
                }
                if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int e = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2;
                    continue;
                }
                if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\''))
                {
                    int s = c == '\'' ? i : i + 1;
                    var sb = new StringBuilder("'");
                    int j = s + 1;
                    while (j < n)
                    {
                        if (sql[j] == '\'')
                        {
                            if (j + 1 < n && sql[j + 1] == '\'') { sb.Append("''"); j += 2; continue; }
                            break;
                        }
                        sb.Append(sql[j++]);
                    }
                    sb.Append('\'');
                    list.Add(new Tok(TokKind.Str, sb.ToString()));
                    i = j + 1;
                    continue;
                }
                if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var sb = new StringBuilder();
                    int j = i + 1;
                    while (j < n)
                    {
                        if (sql[j] == close)
                        {
                            if (j + 1 < n && sql[j + 1] == close) { sb.Append(close); j += 2; continue; }
                            break;
                        }
                        sb.Append(sql[j++]);
                    }
                    list.Add(new Tok(TokKind.Quoted, sb.ToString()));
                    i = j + 1;
                    continue;
                }
                if (c == '@')
                {
                    int j = i + 1;
                    bool sys = j < n && sql[j] == '@';
                    if (sys) j++;
                    while (j < n && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '#' || sql[j] == '$' || sql[j] == '@')) j++;
                    list.Add(new Tok(sys ? TokKind.SysVar : TokKind.Var, sql.Substring(i, j - i)));
                    i = j;
                    continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    int j = i;
                    while (j < n && (char.IsLetterOrDigit(sql[j]) || sql[j] == '.')) j++;
                    list.Add(new Tok(TokKind.Num, sql.Substring(i, j - i)));
                    i = j;
                    continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    int j = i;
                    while (j < n && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '#' || sql[j] == '$')) j++;
                    list.Add(new Tok(TokKind.Word, sql.Substring(i, j - i)));
                    i = j;
                    continue;
                }
                string two = i + 1 < n ? sql.Substring(i, 2) : null;
                if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||" || two == "!<" || two == "!>")
                {
                    list.Add(new Tok(TokKind.Sym, two));
                    i += 2;
                    continue;
                }
                list.Add(new Tok(TokKind.Sym, c.ToString()));
                i++;
            }
            return list;
        }

        /// <summary>Splits a batch into statements: at ';' and where a statement keyword starts a new one.</summary>
        public static List<List<Tok>> Split(List<Tok> toks)
        {
            var result = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0;
            bool sawValues = false, sawSet = false;
            foreach (var t in toks)
            {
                if (t.IsSym(";") && depth == 0)
                {
                    if (cur.Count > 0) result.Add(cur);
                    cur = new List<Tok>();
                    sawValues = sawSet = false;
                    continue;
                }
                if (depth == 0 && cur.Count > 0 && t.Kind == TokKind.Word && Starters.Contains(t.Text) && StartsNew(t, cur, sawValues, sawSet))
                {
                    result.Add(cur);
                    cur = new List<Tok>();
                    sawValues = sawSet = false;
                }
                if (t.IsSym("(")) depth++;
                if (t.IsSym(")")) depth--;
                if (depth == 0 && t.Is("VALUES")) sawValues = true;
                if (depth == 0 && t.Is("SET")) sawSet = true;
                cur.Add(t);
            }
            if (cur.Count > 0) result.Add(cur);
            return result;
        }

        static bool StartsNew(Tok t, List<Tok> cur, bool sawValues, bool sawSet)
        {
            Tok first = cur[0], prev = cur[cur.Count - 1];
            if (first.Is("CREATE") && !t.Is("CREATE")) return false;
            if (t.Is("SELECT"))
            {
                if (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT")) return false;
                return !(first.Is("INSERT") && !sawValues) && !first.Is("WITH");
            }
            if (t.Is("UPDATE") || t.Is("DELETE")) return !(prev.Is("ON") || prev.Is("FOR"));
            if (t.Is("SET")) return !(first.Is("UPDATE") && !sawSet);
            return true;
        }

        public static Statement Translate(List<Tok> src)
        {
            var st = new Statement { Verb = src[0].Text.ToUpperInvariant() };
            var toks = new List<Tok>();
            for (int i = 0; i < src.Count; i++)
            {
                Tok t = src[i];
                // dbo.Table -> Table (one SQLite file per database, no schemas)
                if ((t.Is("dbo") || (t.Kind == TokKind.Quoted && t.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase)))
                    && i + 1 < src.Count && src[i + 1].IsSym(".")) { i++; continue; }
                if (t.Kind == TokKind.SysVar)
                {
                    // changes() counts only rows written by the last INSERT, UPDATE or DELETE, so
                    // after a SELECT it differs from @@ROWCOUNT in SQL Server, which counts the
                    // rows returned; @@TRANCOUNT and @@ERROR are always 0 here, even inside a
                    // transaction or after a failed statement.
                    string v = t.Text.ToUpperInvariant();
                    // last_insert_rowid() gives the rowid of the latest insert on the connection
                    // into any table, even one without an identity column, where SQL Server's
                    // @@IDENTITY tracks only identity values; SCOPE_IDENTITY() below maps to the
                    // same call and so is not limited to the current scope.
                    if (v == "@@IDENTITY") toks.Add(new Tok(TokKind.Word, "last_insert_rowid()"));
                    else if (v == "@@ROWCOUNT") toks.Add(new Tok(TokKind.Word, "changes()"));
                    else if (v == "@@TRANCOUNT" || v == "@@ERROR") toks.Add(new Tok(TokKind.Num, "0"));
                    else if (v == "@@VERSION") toks.Add(new Tok(TokKind.Str, "'Microsoft SQL Server stand-in over SQLite'"));
                    else toks.Add(t);
                    continue;
                }
                if (t.Kind == TokKind.Word && i + 2 < src.Count && src[i + 1].IsSym("(") && src[i + 2].IsSym(")"))
                {
                    string f = t.Text.ToUpperInvariant();
                    // datetime() returns text to the whole second, without the fractional seconds
                    // SQL Server keeps, and SYSDATETIME gets the same value as GETDATE.
                    string r = f == "GETDATE" || f == "SYSDATETIME" ? "datetime('now','localtime')"
                        : f == "GETUTCDATE" ? "datetime('now')" : f == "SCOPE_IDENTITY" ? "last_insert_rowid()"
                        : f == "NEWID" ? "upper(hex(randomblob(4))||'-'||hex(randomblob(2))||'-'||hex(randomblob(2))||'-'||hex(randomblob(2))||'-'||hex(randomblob(6)))" : null;
                    if (r != null) { toks.Add(new Tok(TokKind.Word, r)); i += 2; continue; }
                }
                if (t.Is("ISNULL") && i + 1 < src.Count && src[i + 1].IsSym("(")) { toks.Add(new Tok(TokKind.Word, "IFNULL")); continue; }
                // LENGTH counts trailing spaces, which LEN in SQL Server leaves out.
                if (t.Is("LEN") && i + 1 < src.Count && src[i + 1].IsSym("(")) { toks.Add(new Tok(TokKind.Word, "LENGTH")); continue; }
                if (t.Is("CURRENT_TIMESTAMP")) { toks.Add(new Tok(TokKind.Word, "datetime('now','localtime')")); continue; }
                // table hints: WITH (NOLOCK)
                if (t.Is("WITH") && i + 3 < src.Count && src[i + 1].IsSym("(") && (src[i + 2].Is("NOLOCK") || src[i + 2].Is("ROWLOCK") || src[i + 2].Is("UPDLOCK")))
                {
                    while (i < src.Count && !src[i].IsSym(")")) i++;
                    continue;
                }
                if (t.Kind == TokKind.Var) { toks.Add(new Tok(TokKind.Var, t.Text.ToLowerInvariant())); continue; }
                toks.Add(t);
            }
            // SELECT [DISTINCT] TOP n ... -> ... LIMIT n
            if (toks.Count > 2 && toks[0].Is("SELECT"))
            {
                int p = toks[1].Is("DISTINCT") || toks[1].Is("ALL") ? 2 : 1;
                if (p < toks.Count && toks[p].Is("TOP"))
                {
                    string limit;
                    int len;
                    if (toks[p + 1].IsSym("(")) { limit = toks[p + 2].Text; len = 4; }
                    else { limit = toks[p + 1].Text; len = 2; }
                    toks.RemoveRange(p, len);
                    toks.Add(new Tok(TokKind.Word, "LIMIT"));
                    toks.Add(new Tok(TokKind.Num, limit));
                }
            }
            if (st.Verb == "CREATE" && toks.Count > 2 && toks[1].Is("TABLE")) toks = CreateTable(toks, st);
            else if (st.Verb == "CREATE" && toks.Any(x => x.Is("INDEX"))) toks = CreateIndex(toks);
            st.Sqlite = Join(toks);
            return st;
        }

        static List<Tok> CreateTable(List<Tok> toks, Statement st)
        {
            int open = toks.FindIndex(x => x.IsSym("("));
            st.TableName = toks[open - 1].Text;
            var outp = toks.Take(open + 1).ToList();
            int i = open + 1, depth = 0;
            var item = new List<Tok>();
            for (; i < toks.Count; i++)
            {
                Tok t = toks[i];
                if (t.IsSym("(")) depth++;
                if (t.IsSym(")") && depth == 0)
                {
                    outp.AddRange(TableItem(item, st));
                    outp.Add(t);
                    break;
                }
                if (t.IsSym(")")) depth--;
                if (t.IsSym(",") && depth == 0)
                {
                    outp.AddRange(TableItem(item, st));
                    outp.Add(t);
                    item = new List<Tok>();
                    continue;
                }
                item.Add(t);
            }
            return outp; // anything after the column list (ON [PRIMARY], TEXTIMAGE_ON ...) is dropped
        }

        static List<Tok> TableItem(List<Tok> item, Statement st)
        {
            var r = new List<Tok>();
            bool constraint = item[0].Is("CONSTRAINT") || item[0].Is("PRIMARY") || item[0].Is("UNIQUE") || item[0].Is("FOREIGN") || item[0].Is("CHECK");
            bool identity = false, text = false;
            for (int i = 0; i < item.Count; i++)
            {
                Tok t = item[i];
                if (t.Is("CLUSTERED") || t.Is("NONCLUSTERED") || t.Is("ROWGUIDCOL")) continue;
                if (t.Is("WITH") && i + 1 < item.Count && item[i + 1].IsSym("(")) { i = SkipParens(item, i + 1); continue; }
                if (t.Is("ON") && i + 1 < item.Count && !item[i + 1].Is("DELETE") && !item[i + 1].Is("UPDATE")) { i++; continue; }
                if (!constraint && i == 1)
                {
                    string type = t.Text.ToLowerInvariant();
                    text = type.Contains("char") || type.Contains("text") || type == "uniqueidentifier" || type == "sysname" || type == "xml";
                    r.Add(new Tok(TokKind.Word, t.Text));
                    if (i + 1 < item.Count && item[i + 1].IsSym("("))
                    {
                        int close = SkipParens(item, i + 1);
                        // Lengths stay in the type, but SQLite does not enforce them, so a string
                        // too long for the column is stored whole instead of failing as in SQL
                        // Server.
                        if (!item[i + 2].Is("MAX")) r.AddRange(item.GetRange(i + 1, close - i));
                        i = close;
                    }
                    continue;
                }
                if (!constraint && t.Is("IDENTITY"))
                {
                    identity = true;
                    if (i + 1 < item.Count && item[i + 1].IsSym("(")) i = SkipParens(item, i + 1);
                    continue;
                }
                r.Add(t);
            }
            if (identity)
            {
                // the column gets rowid by a trigger (see Databases.CreateIdentity); NOT NULL would refuse the insert first
                st.IdentityColumns.Add(item[0].Text);
                for (int i = 0; i + 1 < r.Count; i++)
                {
                    if (r[i].Is("NOT") && r[i + 1].Is("NULL")) { r.RemoveRange(i, 2); i--; }
                }
            }
            // NOCASE folds only ASCII letters, so comparisons of other letters stay
            // case-sensitive, unlike a case-insensitive SQL Server collation.
            if (text) r.Add(new Tok(TokKind.Word, "COLLATE NOCASE"));
            return r;
        }

        static List<Tok> CreateIndex(List<Tok> toks)
        {
            var r = new List<Tok>();
            for (int i = 0; i < toks.Count; i++)
            {
                if (toks[i].Is("CLUSTERED") || toks[i].Is("NONCLUSTERED")) continue;
                r.Add(toks[i]);
                // Everything after the key columns is dropped, including INCLUDE, index options
                // and a WHERE filter, so a filtered unique index here applies to every row.
                if (toks[i].IsSym("(")) { int close = SkipParens(toks, i); r.AddRange(toks.GetRange(i + 1, close - i)); break; }
            }
            return r;
        }

        static int SkipParens(List<Tok> toks, int open)
        {
            int depth = 0;
            for (int i = open; i < toks.Count; i++)
            {
                if (toks[i].IsSym("(")) depth++;
                if (toks[i].IsSym(")") && --depth == 0) return i;
            }
            return toks.Count - 1;
        }

        public static string Join(IEnumerable<Tok> toks)
        {
            var sb = new StringBuilder();
            foreach (var t in toks)
            {
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(t.Kind == TokKind.Quoted ? "\"" + t.Text.Replace("\"", "\"\"") + "\"" : t.Text);
            }
            return sb.ToString();
        }

        /// <summary>Splits a schema script at its GO lines.</summary>
        public static IEnumerable<string> ScriptBatches(string script)
        {
            var sb = new StringBuilder();
            foreach (var line in script.Replace("\r", "").Split('\n'))
            {
                if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase)) { yield return sb.ToString(); sb.Clear(); }
                else sb.Append(line).Append('\n');
            }
            yield return sb.ToString();
        }
    }
}
