// Stand-in for Microsoft SQL Server (part of stubs/SqlServer): TDS 7.4 data types, token writing and
// parameter reading, as much as System.Data.SqlClient needs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServerStub
{
    /// <summary>
    /// Builds and parses the byte layouts of a TDS conversation. Column describes a result column,
    /// taken either from a declared SQL type name or from the values of fetched rows. TdsWriter
    /// appends little-endian tokens (errors, environment changes, column metadata, browse info,
    /// rows, done) to a memory stream. TdsReader walks a client message from a given position and
    /// turns each RPC parameter into a long, double, decimal, string, byte array or DBNull. Dates
    /// leave the reader as text from DateText and enter the writer through ToDateTime.
    /// </summary>
    enum SqlKind { Int, Bit, Float, Decimal, DateTime, Guid, NVarChar, VarBinary }

    /// <summary>A result column as SQL Server describes it (COLMETADATA, TABNAME, COLINFO).</summary>
    class Column
    {
        public string Name = "";
        public SqlKind Kind = SqlKind.NVarChar;
        /// <summary>Bytes of Int/Float; characters of NVarChar, bytes of VarBinary, -1 for max.</summary>
        public int Size = 4000;
        public byte Precision = 18, Scale;
        public bool Nullable = true, Identity, Key;
        public string BaseTable, BaseColumn;

        public static Column FromDeclaredType(string decl)
        {
            var c = new Column();
            string t = decl.Trim().ToLowerInvariant();
            var args = new List<int>();
            int p = t.IndexOf('(');
            if (p >= 0)
            {
                foreach (var a in t.Substring(p + 1).TrimEnd(')').Split(','))
                {
                    int v;
                    args.Add(int.TryParse(a.Trim(), out v) ? v : -1);
                }
                t = t.Substring(0, p).Trim();
            }
            switch (t)
            {
                case "int": case "integer": case "mediumint": c.Kind = SqlKind.Int; c.Size = 4; break;
                case "bigint": c.Kind = SqlKind.Int; c.Size = 8; break;
                case "smallint": c.Kind = SqlKind.Int; c.Size = 2; break;
                case "tinyint": c.Kind = SqlKind.Int; c.Size = 1; break;
                case "bit": case "boolean": c.Kind = SqlKind.Bit; c.Size = 1; break;
                case "float": case "double": c.Kind = SqlKind.Float; c.Size = 8; break;
                case "real": c.Kind = SqlKind.Float; c.Size = 4; break;
                // Money and smallmoney columns are described here as decimal(19,4) and
                // decimal(10,4), whereas SQL Server describes them with the MONEYN type.
                case "money": c.Kind = SqlKind.Decimal; c.Precision = 19; c.Scale = 4; break;
                case "smallmoney": c.Kind = SqlKind.Decimal; c.Precision = 10; c.Scale = 4; break;
                case "decimal": case "numeric":
                    c.Kind = SqlKind.Decimal;
                    c.Precision = (byte)(args.Count > 0 && args[0] > 0 ? Math.Min(args[0], 38) : 18);
                    c.Scale = (byte)(args.Count > 1 && args[1] > 0 ? args[1] : 0);
                    break;
                // Date, time, datetime2 and datetimeoffset are all described and sent as an 8-byte
                // legacy datetime, whereas SQL Server sends these four with their own TDS types to
                // TDS 7.3 and later clients.
                case "datetime": case "smalldatetime": case "date": case "datetime2": case "time": case "datetimeoffset":
                    c.Kind = SqlKind.DateTime; c.Size = 8; break;
                case "uniqueidentifier": c.Kind = SqlKind.Guid; c.Size = 16; break;
                // Image, timestamp and rowversion become varbinary here, image always as
                // varbinary(max). SQL Server sends image with its own IMAGE type and rowversion as
                // an 8-byte binary.
                case "varbinary": case "binary": case "image": case "blob": case "timestamp": case "rowversion":
                    c.Kind = SqlKind.VarBinary;
                    c.Size = args.Count > 0 && args[0] > 0 && args[0] <= 8000 && t != "image" ? args[0] : -1;
                    break;
                // Every other type name, including char, varchar and text, becomes Unicode
                // nvarchar. SQL Server sends char and varchar in their ANSI types, and text and
                // ntext as TEXT and NTEXT.
                default:
                    c.Kind = SqlKind.NVarChar;
                    c.Size = args.Count > 0 && args[0] > 0 && args[0] <= 4000 && !t.Contains("text") ? args[0] : -1;
                    break;
            }
            return c;
        }

        public static Column FromValues(List<object[]> rows, int i)
        {
            var c = new Column();
            object first = null;
            bool allInt = true;
            foreach (var r in rows)
            {
                object v = r[i];
                if (v == null || v is DBNull) continue;
                if (first == null) first = v;
                if (v is long) allInt &= (long)v >= int.MinValue && (long)v <= int.MaxValue;
                if (v is string && ((string)v).Length > 4000) c.Size = -1;
            }
            if (first is long) { c.Kind = SqlKind.Int; c.Size = allInt ? 4 : 8; }
            else if (first is double) { c.Kind = SqlKind.Float; c.Size = 8; }
            else if (first is byte[]) { c.Kind = SqlKind.VarBinary; c.Size = -1; }
            return c;
        }
    }

    /// <summary>Little-endian buffer for a TDS response.</summary>
    class TdsWriter
    {
        public readonly MemoryStream Stream = new MemoryStream();
        /// <summary>
        /// Every nvarchar column carries this one collation, whereas SQL Server sends each column's
        /// own collation.
        /// </summary>
        public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 }; // Chinese_PRC_CI_AS (code page 936)

        public void Byte(int b) { Stream.WriteByte((byte)b); }
        public void Bytes(byte[] b) { Stream.Write(b, 0, b.Length); }
        public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
        public void Long(long v) { Bytes(BitConverter.GetBytes(v)); }
        public void BVarChar(string s) { s = s ?? ""; Byte(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void USVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        /// <summary>Writes a token with a 2-byte length: the body is built by the action.</summary>
        public void Token(int type, Action<TdsWriter> body)
        {
            var w = new TdsWriter();
            body(w);
            Byte(type);
            UShort((int)w.Stream.Length);
            Bytes(w.Stream.ToArray());
        }

        public void Done(int token, int status, int curCmd, long count)
        {
            Byte(token);
            UShort(status);
            UShort(curCmd);
            Long(count);
        }

        /// <summary>
        /// The server name is always SQLSTUB, the procedure name is empty, and state and line
        /// number are both 1. SQL Server reports its own server name and the procedure, state and
        /// line where the error arose.
        /// </summary>
        public void Error(int number, string message, int severity)
        {
            Token(0xAA, w =>
            {
                w.Int(number);
                w.Byte(1);
                w.Byte(severity);
                w.USVarChar(message);
                w.BVarChar("SQLSTUB");
                w.BVarChar("");
                w.Int(1);
            });
        }

        public void EnvChange(int type, string newValue, string oldValue)
        {
            Token(0xE3, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });
        }

        public void EnvChangeBytes(int type, byte[] newValue, byte[] oldValue)
        {
            Token(0xE3, w =>
            {
                w.Byte(type);
                w.Byte(newValue.Length); w.Bytes(newValue);
                w.Byte(oldValue.Length); w.Bytes(oldValue);
            });
        }

        public void ColMetadata(List<Column> cols)
        {
            Byte(0x81);
            UShort(cols.Count);
            foreach (var c in cols)
            {
                Int(0);
                int flags = (c.Nullable ? 0x01 : 0) | (c.BaseTable != null ? 0x08 : 0) | (c.Identity ? 0x10 : 0);
                UShort(flags);
                switch (c.Kind)
                {
                    case SqlKind.Int: Byte(0x26); Byte(c.Size); break;
                    case SqlKind.Bit: Byte(0x68); Byte(1); break;
                    case SqlKind.Float: Byte(0x6D); Byte(c.Size); break;
                    case SqlKind.Decimal: Byte(0x6A); Byte(DecimalLength(c.Precision)); Byte(c.Precision); Byte(c.Scale); break;
                    case SqlKind.DateTime: Byte(0x6F); Byte(8); break;
                    case SqlKind.Guid: Byte(0x24); Byte(16); break;
                    case SqlKind.NVarChar: Byte(0xE7); UShort(c.Size < 0 ? 0xFFFF : c.Size * 2); Bytes(Collation); break;
                    case SqlKind.VarBinary: Byte(0xA5); UShort(c.Size < 0 ? 0xFFFF : c.Size); break;
                }
                BVarChar(c.Name);
            }
        }

        /// <summary>TABNAME and COLINFO: the base tables and columns and the key columns (browse mode).</summary>
        public void BrowseInfo(List<Column> cols)
        {
            var tables = new List<string>();
            foreach (var c in cols)
            {
                if (c.BaseTable != null && !tables.Contains(c.BaseTable)) tables.Add(c.BaseTable);
            }
            Token(0xA4, w =>
            {
                foreach (var t in tables) { w.Byte(1); w.USVarChar(t); }
            });
            Token(0xA5, w =>
            {
                for (int i = 0; i < cols.Count; i++)
                {
                    var c = cols[i];
                    w.Byte(i + 1);
                    w.Byte(c.BaseTable == null ? 0 : tables.IndexOf(c.BaseTable) + 1);
                    bool different = c.BaseColumn != null && c.BaseColumn != c.Name;
                    w.Byte((c.BaseTable == null ? 0x04 : 0) | (c.Key ? 0x08 : 0) | (different ? 0x20 : 0));
                    if (different) w.BVarChar(c.BaseColumn);
                }
            });
        }

        public void Row(List<Column> cols, object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < cols.Count; i++) Value(cols[i], values[i]);
        }

        void Value(Column c, object v)
        {
            bool isNull = v == null || v is DBNull;
            var inv = CultureInfo.InvariantCulture;
            // a NOT NULL int, bit, float or datetime column is read as the fixed-length type: no length byte
            bool fixedLength = !c.Nullable && c.Kind != SqlKind.Decimal && c.Kind != SqlKind.Guid && c.Kind != SqlKind.NVarChar && c.Kind != SqlKind.VarBinary;
            if (fixedLength && isNull) v = c.Kind == SqlKind.DateTime ? "1900-01-01" : (object)0L;
            else if (fixedLength) isNull = false;
            var tmp = new TdsWriter();
            tmp.ValueWithLength(c, v, isNull, inv);
            byte[] b = tmp.Stream.ToArray();
            int skip = fixedLength ? 1 : 0;
            Stream.Write(b, skip, b.Length - skip);
        }

        void ValueWithLength(Column c, object v, bool isNull, IFormatProvider inv)
        {
            switch (c.Kind)
            {
                case SqlKind.Int:
                    if (isNull) { Byte(0); break; }
                    long l = v is string ? long.Parse((string)v, inv) : Convert.ToInt64(v, inv);
                    Byte(c.Size);
                    if (c.Size == 1) Byte((byte)l);
                    else if (c.Size == 2) UShort((short)l);
                    else if (c.Size == 4) Int(checked((int)l));
                    else Long(l);
                    break;
                case SqlKind.Bit:
                    if (isNull) { Byte(0); break; }
                    Byte(1);
                    Byte(ToBool(v) ? 1 : 0);
                    break;
                case SqlKind.Float:
                    if (isNull) { Byte(0); break; }
                    double d = Convert.ToDouble(v, inv);
                    Byte(c.Size);
                    if (c.Size == 4) Bytes(BitConverter.GetBytes((float)d)); else Bytes(BitConverter.GetBytes(d));
                    break;
                case SqlKind.Decimal:
                    if (isNull) { Byte(0); break; }
                    WriteDecimal(Convert.ToDecimal(v, inv), c);
                    break;
                case SqlKind.DateTime:
                    if (isNull) { Byte(0); break; }
                    DateTime dt = ToDateTime(v);
                    Byte(8);
                    int days = (int)(dt.Date - new DateTime(1900, 1, 1)).TotalDays;
                    long ticks = (long)Math.Round(dt.TimeOfDay.Ticks / 10000.0 * 0.3);
                    if (ticks >= 300L * 86400) { days++; ticks = 0; }
                    Int(days);
                    Int((int)ticks);
                    break;
                case SqlKind.Guid:
                    if (isNull) { Byte(0); break; }
                    Byte(16);
                    Bytes(v is byte[] ? (byte[])v : Guid.Parse(Convert.ToString(v, inv)).ToByteArray());
                    break;
                case SqlKind.NVarChar:
                    if (isNull) { if (c.Size < 0) Long(-1); else UShort(0xFFFF); break; }
                    string s = v is byte[] ? Encoding.UTF8.GetString((byte[])v) : Convert.ToString(v, inv);
                    Sized(Encoding.Unicode.GetBytes(s), c.Size < 0);
                    break;
                case SqlKind.VarBinary:
                    if (isNull) { if (c.Size < 0) Long(-1); else UShort(0xFFFF); break; }
                    Sized(v is byte[] ? (byte[])v : Encoding.UTF8.GetBytes(Convert.ToString(v, inv)), c.Size < 0);
                    break;
            }
        }

        void Sized(byte[] data, bool plp)
        {
            if (!plp) { UShort(data.Length); Bytes(data); return; }
            Long(data.Length);
            if (data.Length > 0) { Int(data.Length); Bytes(data); }
            Int(0);
        }

        static int DecimalLength(int precision)
        {
            return precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;
        }

        void WriteDecimal(decimal d, Column c)
        {
            decimal scaled = decimal.Truncate(Math.Round(d, c.Scale) * (decimal)Math.Pow(10, c.Scale));
            int[] bits = decimal.GetBits(scaled);
            int len = DecimalLength(c.Precision);
            Byte(len);
            Byte(scaled < 0 ? 0 : 1);
            for (int i = 0; i < (len - 1) / 4; i++) Int(i < 3 ? bits[i] : 0);
        }

        public static bool ToBool(object v)
        {
            if (v is string)
            {
                string s = ((string)v).Trim();
                return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
        }

        public static DateTime ToDateTime(object v)
        {
            if (v is string) return DateTime.Parse((string)v, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces);
            return DateTime.FromOADate(Convert.ToDouble(v, CultureInfo.InvariantCulture));
        }

        /// <summary>How dates are stored in SQLite: text that sorts and compares like the dates.</summary>
        public static string DateText(DateTime dt)
        {
            return dt.ToString(dt.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Reads a client message (login, RPC, transaction request).</summary>
    class TdsReader
    {
        readonly byte[] _b;
        public int Pos;
        public TdsReader(byte[] b, int pos) { _b = b; Pos = pos; }
        public bool End { get { return Pos >= _b.Length; } }
        public byte Peek() { return _b[Pos]; }
        public byte Byte() { return _b[Pos++]; }
        public ushort UShort() { var v = BitConverter.ToUInt16(_b, Pos); Pos += 2; return v; }
        public int Int() { var v = BitConverter.ToInt32(_b, Pos); Pos += 4; return v; }
        public long Long() { var v = BitConverter.ToInt64(_b, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(_b, Pos, r, 0, n); Pos += n; return r; }
        public string Unicode(int chars) { var s = Encoding.Unicode.GetString(_b, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVarChar() { return Unicode(Byte()); }

        /// <summary>Skips ALL_HEADERS at the start of a batch, RPC or transaction request.</summary>
        public void SkipHeaders()
        {
            int total = BitConverter.ToInt32(_b, Pos);
            Pos += total;
        }

        /// <summary>Reads one RPC parameter's TYPE_INFO and value, as a value for SQLite.</summary>
        public object ParamValue(Encoding ansi)
        {
            byte type = Byte();
            int len;
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24: // INTN BITN FLTN DATETIMN MONEYN GUID
                case 0x30: case 0x34: case 0x38: case 0x7F: case 0x32: case 0x3E: case 0x3B: case 0x3D: case 0x3A: case 0x3C: case 0x7A:
                {
                    bool fixedType = type != 0x26 && type != 0x68 && type != 0x6D && type != 0x6F && type != 0x6E && type != 0x24;
                    int maxLen = fixedType ? FixedLength(type) : Byte();
                    len = fixedType ? maxLen : Byte();
                    if (len == 0) return DBNull.Value;
                    return Fixed(type, len);
                }
                case 0x6A: case 0x6C: // DECIMALN NUMERICN
                {
                    Byte();
                    Byte();
                    byte scale = Byte();
                    len = Byte();
                    if (len == 0) return DBNull.Value;
                    byte sign = Byte();
                    var parts = new int[4];
                    for (int i = 0; i < (len - 1) / 4; i++) parts[i] = Int();
                    return new decimal(parts[0], parts[1], parts[2], sign == 0, scale);
                }
                case 0x28: // DATEN
                    len = Byte();
                    if (len == 0) return DBNull.Value;
                {
                    byte[] d = Bytes(3);
                    return TdsWriter.DateText(new DateTime(1, 1, 1).AddDays(d[0] | (d[1] << 8) | (d[2] << 16)));
                }
                case 0x29: case 0x2A: case 0x2B: // TIMEN DATETIME2N DATETIMEOFFSETN
                {
                    byte scale = Byte();
                    len = Byte();
                    if (len == 0) return DBNull.Value;
                    int timeLen = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                    long units = 0;
                    for (int i = 0; i < timeLen; i++) units |= (long)Byte() << (8 * i);
                    long ticks = units * (long)Math.Pow(10, 7 - scale);
                    if (type == 0x29) return new TimeSpan(ticks).ToString();
                    int days = Byte() | (Byte() << 8) | (Byte() << 16);
                    // The two offset bytes of a datetimeoffset are skipped, so the value keeps
                    // only the UTC date and time it carries. SQL Server keeps the offset.
                    if (type == 0x2B) Pos += 2;
                    return TdsWriter.DateText(new DateTime(1, 1, 1).AddDays(days).AddTicks(ticks));
                }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: // NVARCHAR NCHAR VARCHAR CHAR
                {
                    int max = UShort();
                    byte[] collation = Bytes(5);
                    byte[] data = max == 0xFFFF ? Plp() : Short();
                    if (data == null) return DBNull.Value;
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : ansi.GetString(data);
                }
                case 0xA5: case 0xAD: // VARBINARY BINARY
                {
                    int max = UShort();
                    byte[] data = max == 0xFFFF ? Plp() : Short();
                    return data == null ? (object)DBNull.Value : data;
                }
                case 0x63: case 0x23: case 0x22: // NTEXT TEXT IMAGE
                {
                    Int();
                    if (type != 0x22) Bytes(5);
                    len = Int();
                    if (len < 0) return DBNull.Value;
                    byte[] data = Bytes(len);
                    return type == 0x63 ? Encoding.Unicode.GetString(data) : type == 0x23 ? ansi.GetString(data) : (object)data;
                }
                default:
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in");
            }
        }

        static int FixedLength(byte type)
        {
            switch (type)
            {
                case 0x30: case 0x32: return 1;
                case 0x34: return 2;
                case 0x38: case 0x3A: case 0x7A: case 0x3B: return 4;
                default: return 8;
            }
        }

        object Fixed(byte type, int len)
        {
            switch (type)
            {
                case 0x26: case 0x30: case 0x34: case 0x38: case 0x7F:
                    return len == 1 ? Byte() : len == 2 ? (long)(short)UShort() : len == 4 ? Int() : Long();
                case 0x68: case 0x32:
                    return (long)Byte();
                case 0x6D: case 0x3B: case 0x3E:
                {
                    double d = len == 4 ? BitConverter.ToSingle(_b, Pos) : BitConverter.ToDouble(_b, Pos);
                    Pos += len;
                    return d;
                }
                case 0x6E: case 0x3C: case 0x7A:
                {
                    long money = len == 4 ? Int() : ((long)Int() << 32) | (uint)Int();
                    return money / 10000m;
                }
                case 0x24:
                    return new Guid(Bytes(16)).ToString().ToUpperInvariant();
                default: // DATETIMN DATETIME SMALLDATETIME
                    if (len == 4)
                    {
                        int sdays = UShort(), minutes = UShort();
                        return TdsWriter.DateText(new DateTime(1900, 1, 1).AddDays(sdays).AddMinutes(minutes));
                    }
                    int days = Int();
                    uint ticks = (uint)Int();
                    var dt = new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
                    return TdsWriter.DateText(dt);
            }
        }

        byte[] Short()
        {
            int n = UShort();
            return n == 0xFFFF ? null : Bytes(n);
        }

        byte[] Plp()
        {
            long total = Long();
            if (total == -1) return null;
            var ms = new MemoryStream();
            while (true)
            {
                int chunk = Int();
                if (chunk == 0) break;
                ms.Write(_b, Pos, chunk);
                Pos += chunk;
            }
            return ms.ToArray();
        }
    }
}
