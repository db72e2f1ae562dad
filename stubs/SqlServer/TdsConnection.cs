// Stand-in for Microsoft SQL Server (not the real product): one client connection speaking TDS 7.4 without TLS or MARS —
// PRELOGIN, LOGIN7, SQL batches, RPCs (sp_executesql and procedures by name), attention, and SqlBulkCopy's bulk load.
using System.Net.Sockets;
using System.Text.RegularExpressions;
using static SqlServerStandIn.TdsWriter;

namespace SqlServerStandIn
{
    sealed class TdsConnection
    {
        const int Select = 0xC1, Insert = 0xC3, Delete = 0xC4, Update = 0xC5;     // DONE CurCmd values
        static readonly object EngineLock = new();                                  // the engine is not thread-safe
        static readonly Regex BulkMetadataQuery = new(@"^\s*select @@trancount; SET FMTONLY ON select \* from (.+?) SET FMTONLY OFF ",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex InsertBulk = new(@"^\s*insert bulk (.+?) \(", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static int lastSpid = 50;

        readonly TcpClient client;
        readonly NetworkStream net;
        readonly IEngine engine;
        readonly int spid = Interlocked.Increment(ref lastSpid);
        ISession session;
        int packetSize = 4096, loginPacketSize;
        byte packetId;
        string bulkTable;   // target of the last "insert bulk", filled by the next bulk-load message

        public TdsConnection(TcpClient client, IEngine engine)
        {
            this.client = client;
            this.engine = engine;
            client.NoDelay = true;
            net = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (ReadMessage(out byte type, out byte status, out byte[] data))
                {
                    var w = new TdsWriter();
                    try
                    {
                        if ((status & 0x18) != 0 && session != null) lock (EngineLock) session.Reset();   // pooled connection reused
                        var r = new TdsReader(data);
                        switch (type)
                        {
                            case 0x12: PreLogin(w); break;
                            case 0x10: Login(r, w); break;
                            case 0x01: Batch(r, w); break;
                            case 0x03: Rpc(r, w); break;
                            case 0x07: BulkLoad(r, w); break;
                            case 0x06: w.DoneToken(Done, DoneAttn, 0, 0); break;
                            // Any other message type, such as the transaction manager request
                            // (0x0E) that SqlClient sends for BeginTransaction, ends in error
                            // 50000 here, whereas SQL Server handles it.
                            default: throw new NotSupportedException($"TDS message type 0x{type:X2} is not supported by this stand-in");
                        }
                    }
                    catch (Exception e) when (type is not (0x12 or 0x10))
                    {
                        Console.Error.WriteLine(e);     // answer with an error so the client and the stream stay in step
                        w = new TdsWriter();
                        w.Error(new SqlError(50000, e.Message), "");
                        w.DoneToken(Done, DoneError, 0, 0);
                    }
                    Send(w.ToArray());
                    if (loginPacketSize > 0) (packetSize, loginPacketSize) = (loginPacketSize, 0);
                }
            }
            catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine(e); }
            finally { client.Dispose(); }
        }

        // ---- packets

        bool ReadMessage(out byte type, out byte status, out byte[] data)
        {
            var header = new byte[8];
            var ms = new MemoryStream();
            type = status = 0;
            data = null;
            for (bool first = true; ; first = false)
            {
                if (!ReadFull(header)) return false;
                if (first) (type, status) = (header[0], header[1]);
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFull(body)) return false;
                ms.Write(body);
                if ((header[1] & 0x01) == 0) continue;      // not the end of the message yet
                if ((header[1] & 0x02) != 0) { ms.SetLength(0); first = true; continue; }   // the client dropped this message
                data = ms.ToArray();
                return true;
            }
        }

        bool ReadFull(byte[] b)
        {
            for (int got = 0, n; got < b.Length; got += n)
                if ((n = net.Read(b, got, b.Length - got)) == 0) return false;
            return true;
        }

        void Send(byte[] data)
        {
            int off = 0;
            do
            {
                int n = Math.Min(packetSize - 8, data.Length - off);
                var p = new byte[n + 8];
                p[0] = 0x04;                                            // tabular result
                p[1] = (byte)(off + n == data.Length ? 0x01 : 0x00);    // end of message
                p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
                p[4] = (byte)(spid >> 8); p[5] = (byte)spid;
                p[6] = ++packetId;
                Buffer.BlockCopy(data, off, p, 8, n);
                net.Write(p);
                off += n;
            } while (off < data.Length);
        }

        // ---- login

        static void PreLogin(TdsWriter w)
        {
            // VERSION 11.0.3128, ENCRYPTION not supported (no TLS), INSTOPT matches, THREADID, MARS off
            var options = new (byte Token, byte[] Data)[]
            {
                (0, new byte[] { 11, 0, 0x0C, 0x38, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[4]), (4, new byte[] { 0 }),
            };
            int offset = options.Length * 5 + 1;
            foreach (var (token, d) in options)
            {
                w.Byte(token); w.Byte(offset >> 8); w.Byte(offset); w.Byte(0); w.Byte(d.Length);   // big-endian offset and length
                offset += d.Length;
            }
            w.Byte(0xFF);
            foreach (var (_, d) in options) w.Bytes(d);
        }

        void Login(TdsReader r, TdsWriter w)
        {
            r.Pos = 8;                  // LOGIN7: length, TDS version, then the packet size the client asks for
            int size = r.Int();
            loginPacketSize = size is >= 512 and <= 32767 ? size : 4096;
            lock (EngineLock) session ??= engine.OpenSession();
            // The current database is always reported as this fixed name, with "master" as the old
            // one, whatever database the login asked for; SQL Server reports and switches to the
            // requested or default database.
            w.EnvChange(1, "Project_Monitor", "master");
            w.Sized(0xE3, x => { x.Byte(7); x.Byte(Collation.Length); x.Bytes(Collation); x.Byte(0); });
            w.EnvChange(2, "us_english", "");
            w.Sized(0xAD, x =>
            {
                x.Byte(1);                                  // interface: T-SQL
                x.Bytes(new byte[] { 0x74, 0, 0, 0x04 });   // TDS 7.4
                x.BVarChar("Microsoft SQL Server");
                x.Bytes(new byte[] { 11, 0, 0x0C, 0x38 });
            });
            w.EnvChange(4, loginPacketSize.ToString(), "4096");
            w.DoneToken(Done, 0, 0, 0);
        }

        // ---- SQL batch

        void Batch(TdsReader r, TdsWriter w)
        {
            r.SkipAllHeaders();
            string sql = r.Ucs2(r.Remaining / 2);
            Match m;
            // Only SqlBulkCopy's metadata query and its insert bulk statement are recognized, by
            // pattern. The insert bulk column list and its WITH options, such as CHECK_CONSTRAINTS
            // or FIRE_TRIGGERS, are not read here, while SQL Server parses and applies them.
            if ((m = BulkMetadataQuery.Match(sql)).Success) BulkMetadata(m.Groups[1].Value, w);
            else if ((m = InsertBulk.Match(sql)).Success) { bulkTable = m.Groups[1].Value; w.DoneToken(Done, 0, 0, 0); }
            else
            {
                var o = Exec(() => session.ExecuteBatch(sql));
                Statements(o, w, Done);
                if (o.Error != null) w.Error(o.Error, "");
                w.DoneToken(Done, o.Error != null ? DoneError : 0, 0, 0);
            }
        }

        ExecOutcome Exec(Func<ExecOutcome> run)
        {
            try { lock (EngineLock) return run() ?? new ExecOutcome(); }
            catch (SqlError e) { return new ExecOutcome { Error = e }; }
            catch (Exception e) { Console.Error.WriteLine(e); return new ExecOutcome { Error = new SqlError(50000, e.Message) }; }
        }

        /// <summary>Each statement's result set and DONE / DONEINPROC; SqlClient adds the counts of non-SELECT ones to RecordsAffected.</summary>
        static void Statements(ExecOutcome o, TdsWriter w, byte doneToken)
        {
            foreach (var st in o.Statements ?? new())
            {
                int curCmd = st.Kind switch
                {
                    StatementKind.Select => Select, StatementKind.Insert => Insert,
                    StatementKind.Update => Update, StatementKind.Delete => Delete, _ => 0,
                };
                if (st.Rows != null && st.Rows.Columns.Count > 0)
                {
                    ResultSet(st.Rows, w);
                    w.DoneToken(doneToken, DoneMore | DoneCount, Select, st.RowCount ?? st.Rows.Rows.Count);
                }
                else if (st.RowCount is int n) w.DoneToken(doneToken, DoneMore | DoneCount, curCmd, n);
            }
        }

        static void ResultSet(ResultSet rs, TdsWriter w)
        {
            var rows = rs.Rows.Select(row => rs.Columns.Select((c, i) => Coerce(c.Type, i < row.Length ? row[i] : null)).ToArray()).ToList();
            var cols = rs.Columns.Select((c, i) =>
            {
                int longest = rows.Select(r => r[i] switch { string s => s.Length, byte[] b => b.Length / 2, _ => 0 }).DefaultIfEmpty().Max();
                int scale = c.Type != SqlType.Decimal ? c.Scale : rows.Select(r => r[i] is decimal d ? d.Scale : 0).Append(c.Scale).Max();
                // Decimal columns always report precision 38. Text and binary columns report
                // length 4000, or max when a value in this result is longer. SQL Server reports
                // each column's declared precision and length.
                var t = For(c.Type, 38, (byte)Math.Min(scale, 28), plp: longest > 4000);
                t.Name = c.Name;
                t.Flags = Flags(c);
                return t;
            }).ToList();
            w.ColMetadata(cols);
            foreach (var row in rows) w.Row(cols, row);
        }

        // Always "nullable": SqlClient reads a non-nullable INTN, BITN... column as the fixed-length type.
        static ushort Flags(ColumnInfo c) => (ushort)(0x01 | (c.Identity ? 0x10 : 0));

        // ---- RPC

        sealed record Call(string Name, int ProcId, List<(Parameter P, TdsColumn Type)> Params);

        void Rpc(TdsReader r, TdsWriter w)
        {
            r.SkipAllHeaders();
            var calls = new List<Call>();
            while (!r.Eof)
            {
                int nameLength = r.UShort();
                var call = nameLength == 0xFFFF ? new Call(null, r.UShort(), new()) : new Call(r.Ucs2(nameLength), 0, new());
                r.UShort();     // option flags
                while (!r.Eof && r.Peek() is not (0xFF or 0xFE))
                {
                    string name = r.BVarChar();
                    byte status = r.Byte();
                    var t = r.TypeInfo();
                    var p = new Parameter
                    {
                        Name = name.Length == 0 || name.StartsWith('@') ? name : "@" + name, Type = t.Type, Precision = t.Precision, Scale = t.Scale,
                        MaxLength = t.Plp || t.TdsType is TdsType.TextType or TdsType.NTextType or TdsType.ImageType ? -1 : TdsType.IsUnicode(t.TdsType) ? t.Length / 2 : t.Length,
                        Value = r.Value(t), IsOutput = (status & 0x01) != 0,
                    };
                    call.Params.Add((p, t));
                }
                if (!r.Eof) r.Byte();   // batch separator before the next RPC
                calls.Add(call);
            }
            for (int i = 0; i < calls.Count; i++) RunCall(calls[i], w, last: i == calls.Count - 1);
        }

        void RunCall(Call call, TdsWriter w, bool last)
        {
            var ps = call.Params.Select(x => x.P).ToList();
            ExecOutcome o;
            // Among procedures sent by id, only sp_executesql (id 10) is served. Others such as
            // sp_prepare (11), sp_execute (12) or sp_prepexec (13) get error 2812 here, whereas
            // SQL Server runs them.
            if (call.Name != null) o = Exec(() => session.ExecuteProcedure(call.Name, ps));
            else if (call.ProcId == 10 && ps.Count > 0)     // sp_executesql: statement, declarations (when there are parameters), values
            {
                string sql = Convert.ToString(ps[0].Value);
                bool hasDeclarations = ps.Count > 1 && (ps[1].Name is "" or "@params");
                var values = ps.Skip(hasDeclarations ? 2 : 1).ToList();
                // Only the parameter names are taken from the declaration list; its types are not
                // applied, so each value keeps the type it was sent with, whereas SQL Server
                // converts each value to its declared type.
                var declared = hasDeclarations ? Regex.Matches(Convert.ToString(ps[1].Value), @"@[\w@#$]+").Select(m => m.Value).ToList() : new();
                for (int i = 0; i < values.Count; i++)
                    if (values[i].Name.Length == 0 && i < declared.Count) values[i].Name = declared[i];
                o = Exec(() => session.ExecuteSql(sql, values));
            }
            else o = new ExecOutcome { Error = new SqlError(2812, $"Procedure id {call.ProcId} is not supported by this stand-in.") };

            Statements(o, w, DoneInProc);
            int more = last ? 0 : DoneMore;
            if (o.Error != null)
            {
                w.Error(o.Error, call.Name ?? "");
                w.DoneToken(DoneProc, DoneError | more, 0, 0);
                return;
            }
            w.ReturnStatus(o.ReturnStatus ?? 0);
            for (int i = 0; i < ps.Count; i++)
            {
                var p = ps[i];
                if (!p.IsOutput) continue;
                var final = o.OutputValues?.FirstOrDefault(x => string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase));
                object v = Coerce(p.Type, final != null ? final.Value : p.Value);
                var t = For(p.Type, p.Precision, p.Scale, plp: v is string s && s.Length > 4000 || v is byte[] b && b.Length > 8000);
                w.ReturnValue(i, p.Name, t, v);
            }
            w.DoneToken(DoneProc, more, 0, 0);
        }

        // ---- SqlBulkCopy: metadata query, "insert bulk", then the bulk-load message

        void BulkMetadata(string target, TdsWriter w)
        {
            string table = TableName(target);
            IList<ColumnInfo> cols = null;
            var o = Exec(() => { cols = session.GetTableColumns(table); return null; });
            if (o.Error == null && (cols == null || cols.Count == 0)) o.Error = new SqlError(208, $"Invalid object name '{table}'.");
            if (o.Error != null) { w.Error(o.Error, ""); w.DoneToken(Done, DoneError, 0, 0); return; }

            var tranCount = new[] { For(SqlType.Int) };                 // select @@trancount
            w.ColMetadata(tranCount);
            // @@trancount is always 0 here, even inside a transaction, where SQL Server returns
            // the session's real count.
            w.Row(tranCount, new object[] { 0L });
            w.DoneToken(Done, DoneMore | DoneCount, Select, 1);

            w.ColMetadata(cols.Select(c =>                              // SET FMTONLY ON select * from the table: columns, no rows
            {
                int max = c.Type == SqlType.VarBinary ? 8000 : 4000;
                var t = For(c.Type, c.Precision, c.Scale, plp: c.MaxLength < 0 || c.MaxLength > max, size: c.MaxLength > 0 ? c.MaxLength : max);
                t.Name = c.Name;
                t.Flags = Flags(c);
                return t;
            }).ToList());
            w.DoneToken(Done, DoneMore, Select, 0);

            var collations = new[] { For(SqlType.Int), For(SqlType.NVarChar, size: 128), For(SqlType.VarBinary, size: 5), For(SqlType.NVarChar, size: 128) };
            string[] names = { "colid", "name", "tds_collation_100", "collation_name" };   // sp_tablecollations_100
            for (int i = 0; i < names.Length; i++) collations[i].Name = names[i];
            w.ColMetadata(collations);
            for (int i = 0; i < cols.Count; i++)
            {
                bool text = cols[i].Type == SqlType.NVarChar;
                w.Row(collations, new object[] { (long)(i + 1), cols[i].Name, text ? Collation : null, text ? CollationName : null });
            }
            w.DoneToken(Done, DoneMore | DoneCount, Select, cols.Count);
            w.DoneToken(Done, 0, 0, 0);
        }

        void BulkLoad(TdsReader r, TdsWriter w)
        {
            if (bulkTable == null) throw new InvalidDataException("bulk load without a preceding insert bulk");
            var cols = new List<TdsColumn>();
            var rows = new List<object[]>();
            while (!r.Eof)
            {
                byte token = r.Byte();
                if (token == 0xFD) break;       // DONE
                if (token == 0x81)              // COLMETADATA
                    for (int n = r.UShort(); n > 0; n--)
                    {
                        r.Int(); r.UShort();    // user type, flags
                        var t = r.TypeInfo();
                        if (t.TdsType is TdsType.TextType or TdsType.NTextType or TdsType.ImageType) r.Ucs2(r.UShort());
                        t.Name = r.BVarChar();
                        cols.Add(t);
                    }
                else if (token == 0xD1)         // ROW
                {
                    var row = new object[cols.Count];
                    for (int i = 0; i < row.Length; i++) row[i] = r.Value(cols[i]);
                    rows.Add(row);
                }
                else throw new InvalidDataException($"unexpected token 0x{token:X2} in a bulk load");
            }
            string table = TableName(bulkTable);
            bulkTable = null;
            int count = 0;
            var o = Exec(() => { count = session.BulkInsert(table, cols.Select(c => c.Name).ToList(), rows); return null; });
            if (o.Error != null) { w.Error(o.Error, ""); w.DoneToken(Done, DoneError, 0, 0); }
            else w.DoneToken(Done, DoneCount, Insert, count);
        }

        /// <summary>The table part of a name such as [dbo].[T] or db.dbo.T, without brackets or quotes.</summary>
        static string TableName(string name)
        {
            name = name.Trim();
            // Database and schema parts are dropped, so dbo.T and other.T reach the same table
            // here, whereas SQL Server resolves each part.
            int start = name.EndsWith(']') ? name.LastIndexOf('[') : name.LastIndexOf('.');
            return name[(start + 1)..].Trim('[', ']', '"');
        }
    }
}
