// Stand-in for Microsoft SQL Server (part of stubs/SqlServer): one client connection, the TDS packets and
// messages (pre-login, login, SQL batch, RPC sp_executesql, transaction-manager requests, attention).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub
{
    class Session
    {
        readonly TcpClient _client;
        readonly NetworkStream _stream;
        int _packetSize = 4096;
        Database _loginDb;
        Executor _exec;
        /// <summary>
        /// This one code page is handed to ParamValue for every RPC parameter, whatever collation
        /// the client sends with it, where SQL Server decodes each value by its own collation.
        /// </summary>
        readonly Encoding _ansi = Encoding.GetEncoding(936);

        public Session(TcpClient client)
        {
            _client = client;
            _stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    int type, status;
                    byte[] msg = Read(out type, out status);
                    if (msg == null) break;
                    var w = new TdsWriter();
                    Handle(type, status, msg, w);
                    Send(w);
                }
            }
            catch (IOException)
            {
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("session ended: " + ex);
            }
            finally
            {
                if (_exec != null) _exec.Dispose();
                _client.Close();
            }
        }

        byte[] Read(out int type, out int status)
        {
            type = status = 0;
            var ms = new MemoryStream();
            var header = new byte[8];
            bool first = true;
            while (true)
            {
                if (!Fill(header)) return null;
                if (first) { type = header[0]; status = header[1]; first = false; }
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!Fill(body)) return null;
                ms.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return ms.ToArray();
            }
        }

        bool Fill(byte[] buf)
        {
            int got = 0;
            while (got < buf.Length)
            {
                int n = _stream.Read(buf, got, buf.Length - got);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }

        void Send(TdsWriter w)
        {
            byte[] data = w.Stream.ToArray();
            int chunk = _packetSize - 8, id = 1;
            var packet = new MemoryStream();
            for (int off = 0; off < data.Length || off == 0; off += chunk, id++)
            {
                int len = Math.Min(chunk, data.Length - off);
                bool last = off + len >= data.Length;
                packet.WriteByte(0x04);
                packet.WriteByte((byte)(last ? 0x01 : 0x00));
                packet.WriteByte((byte)((len + 8) >> 8));
                packet.WriteByte((byte)(len + 8));
                packet.Write(new byte[] { 0, 0, (byte)id, 0 }, 0, 4);
                packet.Write(data, off, len);
                if (last) break;
            }
            byte[] all = packet.ToArray();
            _stream.Write(all, 0, all.Length);
        }

        void Handle(int type, int status, byte[] msg, TdsWriter w)
        {
            if ((status & 0x18) != 0 && _exec != null) _exec.Reset(_loginDb, (status & 0x10) != 0);
            switch (type)
            {
                case 0x12: PreLogin(w); break;
                case 0x10: Login(msg, w); break;
                case 0x01:
                {
                    var r = new TdsReader(msg, 0);
                    r.SkipHeaders();
                    _exec.RunBatch(Encoding.Unicode.GetString(msg, r.Pos, msg.Length - r.Pos), null, false, w);
                    break;
                }
                case 0x03: Rpc(msg, w); break;
                case 0x0E: TransactionRequest(msg, w); break;
                case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
                default:
                    w.Error(50000, "TDS message type 0x" + type.ToString("X2") + " is not supported by the stand-in", 16);
                    w.Done(0xFD, 0x02, 0, 0);
                    break;
            }
        }

        static void PreLogin(TdsWriter w)
        {
            // VERSION 11.0, ENCRYPTION NOT_SUP, INSTOPT ok, THREADID empty, MARS off
            byte[][] options = { new byte[] { 11, 0, 0x0C, 0x38, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Byte(i);
                w.Byte(offset >> 8); w.Byte(offset);
                w.Byte(options[i].Length >> 8); w.Byte(options[i].Length);
                offset += options[i].Length;
            }
            w.Byte(0xFF);
            foreach (var o in options) w.Bytes(o);
        }

        void Login(byte[] msg, TdsWriter w)
        {
            int size = BitConverter.ToInt32(msg, 8);
            int ibDb = BitConverter.ToUInt16(msg, 68), cchDb = BitConverter.ToUInt16(msg, 70);
            string dbName = Encoding.Unicode.GetString(msg, ibDb, cchDb * 2);
            try
            {
                _loginDb = Databases.Get(dbName);
                _exec = new Executor(_loginDb);
            }
            catch (Exception ex)
            {
                w.Error(4060, "Cannot open database \"" + dbName + "\" requested by the login. " + ex.Message, 11);
                w.Done(0xFD, 0x02, 0, 0);
                return;
            }
            w.EnvChange(1, _loginDb.Name, "master");
            w.EnvChangeBytes(7, TdsWriter.Collation, new byte[0]);
            w.EnvChange(2, "us_english", "");
            w.Token(0xAD, t =>
            {
                t.Byte(1);
                t.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                t.BVarChar("Microsoft SQL Server");
                t.Bytes(new byte[] { 11, 0, 0x0C, 0x38 });
            });
            if (size >= 512 && size <= 32767)
            {
                w.EnvChange(4, size.ToString(), _packetSize.ToString());
                _packetSize = size;
            }
            w.Done(0xFD, 0, 0, 0);
        }

        void Rpc(byte[] msg, TdsWriter w)
        {
            var r = new TdsReader(msg, 0);
            r.SkipHeaders();
            while (!r.End)
            {
                int nameLen = r.UShort();
                string proc = nameLen == 0xFFFF ? ProcName(r.UShort()) : r.Unicode(nameLen);
                r.UShort();
                var values = new List<object>();
                var prms = new Dictionary<string, object>();
                string error = null;
                while (!r.End && r.Peek() != 0xFF && r.Peek() != 0x80)
                {
                    string name = r.BVarChar();
                    r.Byte();
                    object v;
                    try
                    {
                        v = r.ParamValue(_ansi);
                    }
                    catch (NotSupportedException ex)
                    {
                        error = ex.Message;
                        r.Pos = msg.Length;
                        break;
                    }
                    values.Add(v);
                    // The second parameter, the declaration list, is never read, so parameter
                    // types come only from the values as sent and not from the declarations as in
                    // SQL Server.
                    if (values.Count > 2 && name.Length > 0) prms[(name.StartsWith("@") ? name : "@" + name).ToLowerInvariant()] = v;
                }
                bool ok = false;
                if (error == null && !proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    error = "Could not find stored procedure '" + proc + "' (the stand-in runs only sp_executesql).";
                }
                if (error == null) ok = _exec.RunBatch(values[0] as string ?? "", prms, true, w);
                else w.Error(2812, error, 16);
                w.Byte(0x79);
                w.Int(ok ? 0 : 1);
                w.Done(0xFE, (ok ? 0 : 0x02) | (r.End ? 0 : 0x01), 0, 0);
                if (!r.End) r.Byte();
            }
        }

        static string ProcName(int id)
        {
            // Only procedure id 10 gets a name here; any other id, and any named procedure but
            // sp_executesql, ends in error 2812, where SQL Server would run it.
            return id == 10 ? "sp_executesql" : "proc id " + id;
        }

        void TransactionRequest(byte[] msg, TdsWriter w)
        {
            var r = new TdsReader(msg, 0);
            r.SkipHeaders();
            int request = r.UShort();
            // Only begin (5), commit (7) and rollback (8) do anything; any other request gets a
            // bare DONE, and the isolation level and name that come with a begin are not read,
            // unlike SQL Server.
            if (request == 5)
            {
                _exec.Begin(w);
            }
            else if (request == 7 || request == 8)
            {
                r.Bytes(r.Byte());
                int flags = r.End ? 0 : r.Byte();
                _exec.End(request == 7, w);
                if ((flags & 1) != 0) _exec.Begin(w);
            }
            w.Done(0xFD, 0, 0, 0);
        }
    }
}
