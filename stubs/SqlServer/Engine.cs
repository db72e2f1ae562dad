// Stand-in for Microsoft SQL Server (not the real product): the T-SQL engine. It keeps the database in one SQLite file,
// parses T-SQL with ScriptDom, and runs it through the translation in EngineSql.cs and the interpreter in EngineRun.cs.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using static SqlServerStandIn.Tr;

namespace SqlServerStandIn
{
    /// <summary>
    /// Stands in for a SQL Server instance backed by one SQLite file. Open builds the file from the
    /// schema and seed scripts when it is new. Db holds the shared connection, a cache of table
    /// columns, and the T-SQL text of procedures and functions in the __catalog table. Each Session
    /// runs batches, procedure calls and bulk loads under a lock on Db, and failures come back as
    /// SqlError numbers in the outcome.
    /// </summary>
    public static class Engine
    {
        /// <summary>Opens the database file; a new file first gets the schema script, then the seed script (batches split by GO lines).</summary>
        public static IEngine Open(string dataFile, string schemaPath, string seedPath)
        {
            bool fresh = !File.Exists(dataFile);
            var db = new Db(dataFile);
            if (!fresh) return db;
            try
            {
                foreach (var p in new[] { schemaPath, seedPath })
                    if (!string.IsNullOrEmpty(p)) db.RunScript(p);
                return db;
            }
            catch
            {
                db.Conn.Dispose();
                SqliteConnection.ClearAllPools();
                File.Delete(dataFile);
                throw;
            }
        }
    }

    /// <summary>The database: one SQLite connection shared by all sessions, the table schemas, and the stored procedures
    /// and functions (their T-SQL text, kept in the table __catalog).</summary>
    sealed class Db : IEngine
    {
        public readonly SqliteConnection Conn;
        public Session Current;          // the session running now (for functions called back from SQLite)
        public SqlError Pending;         // an error raised inside such a callback
        readonly Dictionary<string, TableInfo> tables = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, TSqlStatement> routines = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, TSqlScript> parsed = new();
        int temp;

        public Db(string file)
        {
            Conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString());
            Conn.Open();
            // SQL Server's default collation: case-insensitive, trailing spaces ignored.
            var ci = CultureInfo.InvariantCulture.CompareInfo;
            Conn.CreateCollation("NOCASE", (a, b) => ci.Compare(a.TrimEnd(' '), b.TrimEnd(' '), CompareOptions.IgnoreCase));
            Conn.CreateFunction("getdate", () => DateTime.Now.ToString(Cv.Iso, CultureInfo.InvariantCulture));
            Conn.CreateFunction("cv", (object v, string to, long style, string from) =>
                Guard(() => Cv.To(N(v), from == "" ? null : Ty.Parse(from), Ty.Parse(to), (int)style)));
            Conn.CreateFunction("datediff", (string p, object a, object b) => Guard(() => Cv.DateDiff(p, N(a), N(b))));
            Conn.CreateFunction("dateadd", (string p, object n, object d) => Guard(() => Cv.DateAdd(p, N(n), N(d))));
            Conn.CreateFunction("datepart", (string p, object d) => Guard(() => Cv.DatePart(p, N(d))));
            Conn.CreateFunction("treplace", (object s, object a, object b) =>
                N(s) == null || N(a) == null || N(b) == null ? null : Str(a) == "" ? Str(s) : Str(s).Replace(Str(a), Str(b), StringComparison.OrdinalIgnoreCase));
            Conn.CreateFunction("udf", (object[] a) => Guard(() => Udf(a)));
            // With synchronous off, a commit does not wait for the disk, so a crash can lose
            // committed rows; SQL Server's commits are durable.
            Exec("PRAGMA synchronous=OFF; CREATE TABLE IF NOT EXISTS __catalog(name TEXT PRIMARY KEY COLLATE NOCASE, kind TEXT, body TEXT)");
        }

        static object N(object v) => v is DBNull ? null : v;
        static string Str(object v) => Convert.ToString(v, CultureInfo.InvariantCulture);

        object Guard(Func<object> f)
        {
            try { return f(); }
            catch (SqlError e) { Pending = e; throw; }
        }

        public ISession OpenSession() => new Session(this);

        public int NextTemp() => ++temp;

        public void Exec(string sql, params object[] args)
        {
            using var c = Conn.CreateCommand();
            c.CommandText = sql;
            for (int i = 0; i < args.Length; i++) c.Parameters.AddWithValue("$" + i, args[i] ?? DBNull.Value);
            c.ExecuteNonQuery();
        }

        object Scalar(string sql, params object[] args)
        {
            using var c = Conn.CreateCommand();
            c.CommandText = sql;
            for (int i = 0; i < args.Length; i++) c.Parameters.AddWithValue("$" + i, args[i] ?? DBNull.Value);
            return c.ExecuteScalar();
        }

        public TSqlScript Parse(string sql)
        {
            if (parsed.TryGetValue(sql, out var s)) return s;
            var f = new TSql160Parser(true).Parse(new StringReader(sql), out var errs);
            // Every syntax error is reported as number 102 with the parser's own message, not SQL
            // Server's wording.
            if (errs.Count > 0) throw new SqlError(102, errs[0].Message) { Line = errs[0].Line };
            if (parsed.Count > 2000) parsed.Clear();
            return parsed[sql] = (TSqlScript)f;
        }

        public void Invalidate() => tables.Clear();

        /// <summary>A table by name (any case), with each column's SQL Server type from its SQLite declared type.</summary>
        public TableInfo Table(string name)
        {
            if (tables.TryGetValue(name, out var t)) return t;
            if (Scalar("SELECT name FROM sqlite_master WHERE type = 'table' AND name = $0 COLLATE NOCASE AND name NOT LIKE 'sqlite%' AND name <> '__catalog'", name) is not string real)
                return null;
            t = new TableInfo { Name = real, Sql = real };
            using (var c = Conn.CreateCommand())
            {
                c.CommandText = "SELECT name, type, \"notnull\", pk FROM pragma_table_info($0)";
                c.Parameters.AddWithValue("$0", real);
                using var r = c.ExecuteReader();
                while (r.Read())
                    t.Cols.Add(new ColDef { Name = r.GetString(0), Ty = Ty.Parse(r.GetString(1)), Nullable = r.GetInt64(2) == 0, Identity = r.GetString(1) == "INTEGER" && r.GetInt64(3) == 1 });
                foreach (var col in t.Cols) col.Nullable &= !col.Identity;
            }
            return tables[name] = t;
        }

        public void SaveRoutine(string name, string kind, string text, bool create)
        {
            // Only procedures and functions are checked here, so a routine may take a table's
            // name. SQL Server raises 2714 for an existing object of any kind.
            if (create && Scalar("SELECT 1 FROM __catalog WHERE name = $0", name) != null)
                throw Err(2714, $"There is already an object named '{name}' in the database.");
            Exec("INSERT OR REPLACE INTO __catalog(name, kind, body) VALUES ($0, $1, $2)", name, kind, text);
            routines.Clear();
        }

        public void DropRoutine(string name, string kind, bool ifExists)
        {
            if (Routine(name, kind) == null && !ifExists)
                throw Err(3701, $"Cannot drop the {(kind == "P" ? "procedure" : "function")} '{name}', because it does not exist or you do not have permission.");
            Exec("DELETE FROM __catalog WHERE name = $0 AND kind = $1", name, kind);
            routines.Clear();
        }

        public ProcedureStatementBody Proc(string name) => Routine(name, "P") as ProcedureStatementBody;
        public FunctionStatementBody Function(string name) => Routine(name, "F") as FunctionStatementBody;

        TSqlStatement Routine(string name, string kind)
        {
            if (!routines.TryGetValue(kind + name, out var r))
            {
                var body = Scalar("SELECT body FROM __catalog WHERE name = $0 AND kind = $1", name, kind) as string;
                routines[kind + name] = r = body == null ? null : Parse(body).Batches[0].Statements[0];
            }
            return r;
        }

        /// <summary>A scalar user function called from a query: udf('name', args...).</summary>
        object Udf(object[] a)
        {
            var f = Function((string)a[0]);
            var r = new Run(Current ?? new Session(this), new ExecOutcome(), null);
            for (int i = 0; i < f.Parameters.Count; i++)
            {
                var ty = TyOf(f.Parameters[i].DataType);
                r.Vars[f.Parameters[i].VariableName.Value] = new Var { Ty = ty, V = Cv.To(i + 1 < a.Length ? N(a[i + 1]) : null, null, ty) };
            }
            var ret = r.Body(f.StatementList);
            return ret == null ? null : Cv.To(ret.V, ret.T, TyOf(((ScalarFunctionReturnType)f.ReturnType).DataType));
        }

        public SqlError Map(SqliteException e)
        {
            var m = Regex.Match(e.Message, @"constraint failed: (\w+)\.(\w+)");
            string tbl = m.Groups[1].Value, col = m.Groups[2].Value;
            // Key and unique violations name a constraint built from the table name, not the
            // table's real constraint. Any other SQLite failure becomes 50000 with SQLite's text.
            return e.SqliteExtendedErrorCode switch
            {
                1555 => Err(2627, $"Violation of PRIMARY KEY constraint 'PK_{tbl}'. Cannot insert duplicate key in object 'dbo.{tbl}'."),
                2067 => Err(2627, $"Violation of UNIQUE KEY constraint 'UQ_{tbl}'. Cannot insert duplicate key in object 'dbo.{tbl}'."),
                1299 => Err(515, $"Cannot insert the value NULL into column '{col}', table 'dbo.{tbl}'; column does not allow nulls. INSERT fails."),
                _ => Err(50000, e.Message)
            };
        }

        public void RunScript(string path)
        {
            var s = new Session(this);
            var batch = new StringBuilder();
            int line = 0, start = 1;
            foreach (var l in File.ReadLines(path).Append("GO"))
            {
                line++;
                if (!Regex.IsMatch(l, @"^\s*GO\s*(--.*)?$", RegexOptions.IgnoreCase)) { batch.AppendLine(l); continue; }
                var text = batch.ToString();
                batch.Clear();
                if (text.Trim() != "" && s.ExecuteBatch(text).Error is { } e)
                    throw new InvalidDataException($"{Path.GetFileName(path)}, batch from line {start}: error {e.Number}: {e.Message}");
                start = line + 1;
            }
        }
    }

    /// <summary>One client connection: its @@IDENTITY, @@ROWCOUNT and SET NOCOUNT.</summary>
    sealed class Session : ISession
    {
        public readonly Db Db;
        public object Identity;
        public int RowCount;
        public bool NoCount;
        public Session(Db db) { Db = db; }

        public ExecOutcome ExecuteBatch(string sql) => Batch(sql, Array.Empty<Parameter>());
        public ExecOutcome ExecuteSql(string sql, IList<Parameter> parameters) => Batch(sql, parameters ?? Array.Empty<Parameter>());

        ExecOutcome Batch(string sql, IList<Parameter> ps)
        {
            var o = new ExecOutcome();
            Guard(o, () =>
            {
                var r = new Run(this, o, sql);
                foreach (var p in ps)
                {
                    var t = Ty.Of(p);
                    r.Vars[At(p.Name)] = new Var { Ty = t, V = Cv.To(Cv.ToDb(p.Value), null, t) };
                }
                var statements = Db.Parse(sql).Batches.SelectMany(b => b.Statements).ToList();
                try { foreach (var st in statements) r.Exec(st); }
                catch (ReturnSignal) { }
                finally { r.DropTemps(); }
                foreach (var p in ps) if (p.IsOutput) o.OutputValues.Add(Out(p.Name, r.Vars[At(p.Name)]));
            });
            return o;
        }

        public ExecOutcome ExecuteProcedure(string name, IList<Parameter> parameters)
        {
            var o = new ExecOutcome();
            Guard(o, () =>
            {
                var args = (parameters ?? Array.Empty<Parameter>()).Select(p => new Arg { Name = string.IsNullOrEmpty(p.Name) ? null : At(p.Name), V = Cv.ToDb(p.Value), T = Ty.Of(p), Output = p.IsOutput }).ToList();
                var (ret, r) = Call(LastName(name), args, o);
                o.ReturnStatus = ret;
                for (int i = 0; i < args.Count; i++)
                    if (args[i].Output) o.OutputValues.Add(Out(parameters[i].Name, r.Vars[args[i].Bound]));
            });
            return o;
        }

        /// <summary>Calls a stored procedure: binds arguments by name or position, applies defaults, converts to the declared types.</summary>
        public (int, Run) Call(string name, List<Arg> args, ExecOutcome o)
        {
            var p = Db.Proc(name) ?? throw Err(2812, $"Could not find stored procedure '{name}'.");
            var r = new Run(this, o, null);
            int pos = 0;
            foreach (var a in args)
            {
                var decl = a.Name == null
                    ? pos < p.Parameters.Count ? p.Parameters[pos++] : throw Err(8144, $"Procedure or function {name} has too many arguments specified.")
                    : p.Parameters.FirstOrDefault(d => Eq(d.VariableName.Value, a.Name)) ?? throw Err(8145, $"{a.Name} is not a parameter for procedure {name}.");
                var ty = TyOf(decl.DataType);
                a.Bound = decl.VariableName.Value;
                r.Vars[a.Bound] = new Var { Ty = ty, V = Cv.To(a.V, a.T, ty) };
            }
            foreach (var d in p.Parameters)
                if (!r.Vars.ContainsKey(d.VariableName.Value))
                {
                    if (d.Value == null) throw Err(201, $"Procedure or function '{name}' expects parameter '{d.VariableName.Value}', which was not supplied.");
                    var ty = TyOf(d.DataType);
                    r.Vars[d.VariableName.Value] = new Var { Ty = ty, V = Cv.To(r.Eval(d.Value, out var t), t, ty) };
                }
            bool noCount = NoCount;
            try { return (Convert.ToInt32(r.Body(p.StatementList)?.V ?? 0L), r); }
            finally { NoCount = noCount; }
        }

        public IList<ColumnInfo> GetTableColumns(string table)
        {
            lock (Db)
            {
                var t = Db.Table(LastName(table)) ?? throw Err(208, $"Invalid object name '{table}'.");
                return t.Cols.Select(c => c.Ty.Info(c.Name, c.Nullable, c.Identity)).ToList();
            }
        }

        public int BulkInsert(string table, IList<string> columns, IList<object[]> rows)
        {
            var o = new ExecOutcome();
            int n = 0;
            Guard(o, () =>
            {
                var t = Db.Table(LastName(table)) ?? throw Err(208, $"Invalid object name '{table}'.");
                var cols = columns.Select(c => t.Find(c) ?? throw Err(207, $"Invalid column name '{c}'.")).ToList();
                Db.Exec("BEGIN");
                try
                {
                    foreach (var row in rows)
                        Db.Exec($"INSERT INTO {Q(t.Sql)} ({string.Join(", ", cols.Select(c => Q(c.Name)))}) VALUES ({string.Join(", ", cols.Select((c, i) => "$" + i))})",
                            row.Select((v, i) => Cv.To(Cv.ToDb(v), null, cols[i].Ty)).ToArray());
                    n = rows.Count;
                    Db.Exec("COMMIT");
                }
                catch { Db.Exec("ROLLBACK"); throw; }
            });
            return o.Error != null ? throw o.Error : n;
        }

        /// <summary>
        /// Only these three values are reset; SQL Server's connection reset also drops temporary
        /// tables, ends open transactions and restores SET options.
        /// </summary>
        public void Reset() { Identity = null; RowCount = 0; NoCount = false; }

        void Guard(ExecOutcome o, Action a)
        {
            // All sessions share Db's one connection and run one at a time under this lock. There
            // is no concurrency, and no per-connection transaction isolation as SQL Server has.
            lock (Db)
            {
                var prev = Db.Current;
                Db.Current = this;
                try { a(); }
                catch (SqlError e) { o.Error = e; }
                catch (SqliteException e) { o.Error = Db.Pending ?? Db.Map(e); }
                catch (Exception e) { o.Error = Db.Pending ?? Err(50000, e.Message); }
                finally { Db.Pending = null; Db.Current = prev; }
            }
        }

        static string At(string name) => name.StartsWith('@') ? name : "@" + name;

        static Parameter Out(string name, Var v) =>
            new() { Name = name, Type = v.Ty.T, Precision = v.Ty.P, Scale = v.Ty.S, MaxLength = v.Ty.Len, Value = Cv.ToNet(v.V, v.Ty), IsOutput = true };

        /// <summary>The object name a client sent, without database and schema: [Project_Monitor].[dbo].[X], dbo.X, [X] → X.</summary>
        static string LastName(string n)
        {
            // Database and schema parts are dropped, so a name under any schema resolves to the
            // same table or procedure.
            var parts = Regex.Matches(n.Trim(), @"\[((?:[^\]]|\]\])*)\]|[^.\[]+").Select(m => m.Groups[1].Success ? m.Groups[1].Value.Replace("]]", "]") : m.Value.Trim()).ToList();
            return parts.Count > 0 ? parts[^1] : n;
        }
    }
}
