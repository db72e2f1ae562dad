// Stand-in for Microsoft SQL Server (not the real product): runs T-SQL statements of one batch, procedure or function
// call: control flow and variables here in C#, queries and DML through their SQLite translation.
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using static SqlServerStandIn.Tr;

namespace SqlServerStandIn
{
    sealed class Var { public Ty Ty; public object V; public TableInfo Table; }   // Table: a table variable

    sealed class Arg { public string Name, Bound; public object V; public Ty T; public bool Output; }

    sealed class ReturnSignal : Exception { public object V; public Ty T; }

    /// <summary>One scope of execution: a batch, or one call of a procedure or function.</summary>
    sealed class Run
    {
        public readonly Session S;
        public readonly Db Db;
        readonly ExecOutcome O;
        readonly string text;
        public readonly Dictionary<string, Var> Vars = new(StringComparer.OrdinalIgnoreCase);
        public object ScopeIdentity;
        readonly List<string> temps = new();

        public Run(Session s, ExecOutcome o, string text) { S = s; Db = s.Db; O = o; this.text = text; }

        public Var Var(string name) =>
            Vars.TryGetValue(name, out var v) && v.Table == null ? v : throw Err(137, $"Must declare the scalar variable \"{name}\".");
        public TableInfo TableVar(string name) =>
            Vars.TryGetValue(name, out var v) && v.Table != null ? v.Table : throw Err(1087, $"Must declare the table variable \"{name}\".");
        public TableInfo Table(SchemaObjectName n) =>
            Db.Table(n.BaseIdentifier.Value) ?? throw Err(208, $"Invalid object name '{n.BaseIdentifier.Value}'.");

        public TableInfo Target(TableReference t, out string alias)
        {
            switch (t)
            {
                case NamedTableReference n: alias = n.Alias?.Value ?? n.SchemaObject.BaseIdentifier.Value; return Table(n.SchemaObject);
                case VariableTableReference v: alias = v.Alias?.Value ?? v.Variable.Name; return TableVar(v.Variable.Name);
                default: throw Err(102, "The SQL Server stand-in does not support this DML target.");
            }
        }

        object Value(string n) => n.ToLowerInvariant() switch
        {
            "@@identity" => S.Identity,
            "@@rowcount" => (long)S.RowCount,
            "scope_identity()" => ScopeIdentity,
            _ => Var(n).V
        };

        SqliteCommand Cmd(string sql, Tr tr)
        {
            var c = Db.Conn.CreateCommand();
            c.CommandText = sql;
            foreach (var v in tr.Vars) c.Parameters.AddWithValue(PName(v), Value(v) ?? DBNull.Value);
            return c;
        }

        public void Exec(TSqlStatement st)
        {
            switch (st)
            {
                case SelectStatement s: Select(s); break;
                case InsertStatement i: { var tr = new Tr(this); Dml(tr.Insert(i.InsertSpecification, out var ti), tr, StatementKind.Insert, ti); break; }
                case UpdateStatement u: { var tr = new Tr(this); Dml(tr.Update(u.UpdateSpecification, out var ti), tr, StatementKind.Update, ti); break; }
                case DeleteStatement d: { var tr = new Tr(this); Dml(tr.Delete(d.DeleteSpecification, out var ti), tr, StatementKind.Delete, ti); break; }
                case TruncateTableStatement t:
                    var tt = Table(t.TableName);
                    Db.Exec($"DELETE FROM {Q(tt.Sql)}");
                    if (tt.HasIdentity) Db.Exec("DELETE FROM sqlite_sequence WHERE name = $0", tt.Sql);   // TRUNCATE reseeds the identity
                    break;
                case DeclareVariableStatement d:
                    foreach (var e in d.Declarations)
                    {
                        var v = Vars[e.VariableName.Value] = new Var { Ty = TyOf(e.DataType) };
                        if (e.Value != null) Assign(v, Eval(e.Value, out var t), t);
                    }
                    break;
                case DeclareTableVariableStatement dt:
                    var name = "tv" + Db.NextTemp();
                    var tv = new TableInfo { Name = dt.Body.VariableName.Value, Sql = name };
                    Db.Exec(new Tr(this).TableDdl(name, dt.Body.Definition, true, tv));
                    temps.Add(name);
                    Vars[tv.Name] = new Var { Table = tv };
                    break;
                case SetVariableStatement sv:
                    // Only plain SET @v = expression runs here, and compound forms such as SET @v
                    // += 1 are rejected, whereas SQL Server accepts them.
                    if (sv.Expression == null || sv.AssignmentKind != AssignmentKind.Equals) throw Err(102, "The SQL Server stand-in does not support this SET.");
                    Assign(Var(sv.Variable.Name), Eval(sv.Expression, out var st2), st2);
                    break;
                case IfStatement i:
                    if (Pred(i.Predicate)) Exec(i.ThenStatement);
                    else if (i.ElseStatement != null) Exec(i.ElseStatement);
                    break;
                case WhileStatement w: while (Pred(w.Predicate)) Exec(w.Statement); break;
                case BeginEndBlockStatement b: foreach (var x in b.StatementList.Statements) Exec(x); break;
                case ReturnStatement r:
                    Ty rt = null;
                    throw new ReturnSignal { V = r.Expression == null ? null : Eval(r.Expression, out rt), T = rt };
                // Of the options this kind of SET statement covers, only NOCOUNT has an effect
                // here; SQL Server applies the others it names as well.
                case PredicateSetStatement p: if ((p.Options & SetOptions.NoCount) != 0) S.NoCount = p.IsOn; break;
                // PRINT sends no message and USE switches no database in this stub, unlike SQL
                // Server, where PRINT returns its text to the client as an informational message
                // and USE changes the session's current database.
                case PrintStatement or SetOnOffStatement or SetCommandStatement or UseStatement: break;
                case ExecuteStatement e: Call(e); break;
                case CreateTableStatement c:
                    var tn = c.SchemaObjectName.BaseIdentifier.Value;
                    if (Db.Table(tn) != null) throw Err(2714, $"There is already an object named '{tn}' in the database.");
                    Db.Exec(new Tr(this).TableDdl(tn, c.Definition, false, new TableInfo()));
                    Db.Invalidate();
                    break;
                case AlterTableAddTableElementStatement a: AlterAdd(a); break;
                case DropTableStatement d:
                    foreach (var o in d.Objects)
                    {
                        var ti = Db.Table(o.BaseIdentifier.Value);
                        if (ti != null) Db.Exec($"DROP TABLE {Q(ti.Sql)}");
                        else if (!d.IsIfExists) throw Err(3701, $"Cannot drop the table '{o.BaseIdentifier.Value}', because it does not exist or you do not have permission.");
                    }
                    Db.Invalidate();
                    break;
                case ProcedureStatementBody p: Db.SaveRoutine(p.ProcedureReference.Name.BaseIdentifier.Value, "P", Text(p), p is CreateProcedureStatement); break;
                case FunctionStatementBody f: Db.SaveRoutine(f.Name.BaseIdentifier.Value, "F", Text(f), f is CreateFunctionStatement); break;
                case DropProcedureStatement dp: foreach (var o in dp.Objects) Db.DropRoutine(o.BaseIdentifier.Value, "P", dp.IsIfExists); break;
                case DropFunctionStatement df: foreach (var o in df.Objects) Db.DropRoutine(o.BaseIdentifier.Value, "F", df.IsIfExists); break;
                default: throw Err(102, $"The SQL Server stand-in does not support {st.GetType().Name}.");
            }
        }

        string Text(TSqlFragment f) => text?.Substring(f.StartOffset, f.FragmentLength) ?? throw Err(102, "CREATE is not allowed here.");

        void Assign(Var v, object value, Ty from) => v.V = Cv.To(value, from, v.Ty);

        /// <summary>A scalar expression's value (literals and variables directly, the rest through SQLite).</summary>
        public object Eval(ScalarExpression e, out Ty t)
        {
            switch (e)
            {
                case NullLiteral: t = null; return null;
                case StringLiteral s: t = Ty.Text; return s.Value;
                case IntegerLiteral i when long.TryParse(i.Value, out var l): t = Ty.Int; return l;
                case VariableReference v: var x = Var(v.Name); t = x.Ty; return x.V;
            }
            var tr = new Tr(this);
            var ex = tr.Expr(e, new Scope(null));
            t = ex.T;
            using var c = Cmd("SELECT " + ex.S, tr);
            var r = c.ExecuteScalar();
            return r is DBNull ? null : r;
        }

        bool Pred(BooleanExpression b)
        {
            var tr = new Tr(this);
            using var c = Cmd($"SELECT CASE WHEN {tr.Bool(b, new Scope(null))} THEN 1 ELSE 0 END", tr);
            return (long)c.ExecuteScalar() == 1;
        }

        void Select(SelectStatement s)
        {
            if (s.Into != null) throw Err(102, "The SQL Server stand-in does not support SELECT INTO.");
            var tr = new Tr(this);
            var cols = new List<OutCol>();
            var sql = tr.Query(s.QueryExpression, null, cols);
            var rows = new List<object[]>();
            using (var c = Cmd(sql, tr))
            using (var r = c.ExecuteReader())
                while (r.Read())
                {
                    var a = new object[cols.Count];
                    for (int i = 0; i < a.Length; i++) a[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                    rows.Add(a);
                }
            S.RowCount = rows.Count;
            if (cols.Exists(c => c.Var != null))   // SELECT @v = ...: the last row's values
            {
                if (rows.Count > 0)
                    for (int i = 0; i < cols.Count; i++) Assign(Var(cols[i].Var), rows[^1][i], cols[i].Ty);
                return;
            }
            var rs = new ResultSet { Rows = rows };
            for (int i = 0; i < cols.Count; i++)
            {
                var t = cols[i].Ty ?? Infer(rows, i);
                rs.Columns.Add(t.Info(cols[i].Name));
                foreach (var row in rows) row[i] = Cv.ToNet(row[i], t);
            }
            O.Statements.Add(new StatementResult { Kind = StatementKind.Select, Rows = rs, RowCount = S.NoCount ? null : rows.Count });
        }

        static Ty Infer(List<object[]> rows, int i)
        {
            var v = rows.Select(r => r[i]).FirstOrDefault(x => x != null);
            return v switch
            {
                long => rows.All(r => r[i] is not long l || l is >= int.MinValue and <= int.MaxValue) ? Ty.Int : Ty.BigInt,
                double => Ty.Float,
                byte[] => Ty.Parse("varbinary"),
                _ => Ty.Text
            };
        }

        void Dml(string sql, Tr tr, StatementKind k, TableInfo ti)
        {
            int n;
            using (var c = Cmd(sql, tr)) n = c.ExecuteNonQuery();
            if (k == StatementKind.Insert && n > 0 && ti.HasIdentity)
                S.Identity = ScopeIdentity = SQLitePCL.raw.sqlite3_last_insert_rowid(Db.Conn.Handle);
            S.RowCount = n;
            O.Statements.Add(new StatementResult { Kind = k, RowCount = S.NoCount ? null : n });
        }

        void AlterAdd(AlterTableAddTableElementStatement a)
        {
            var ti = Table(a.SchemaObjectName);
            if (a.Definition.TableConstraints.Count > 0) throw Err(102, "The SQL Server stand-in does not support ALTER TABLE ADD CONSTRAINT.");
            var tr = new Tr(this);
            foreach (var c in a.Definition.ColumnDefinitions)
            {
                if (ti.Find(c.ColumnIdentifier.Value) != null)
                    throw Err(2705, $"Column names in each table must be unique. Column name '{c.ColumnIdentifier.Value}' in table '{ti.Name}' is specified more than once.");
                Db.Exec($"ALTER TABLE {Q(ti.Sql)} ADD COLUMN {tr.ColumnDdl(c, false, out _)}");
            }
            Db.Invalidate();
        }

        void Call(ExecuteStatement e)
        {
            var spec = e.ExecuteSpecification;
            if (spec.ExecutableEntity is not ExecutableProcedureReference { ProcedureReference.ProcedureReference: not null } pr)
                throw Err(102, "The SQL Server stand-in does not support this EXEC.");
            var args = pr.Parameters.Select(p => new Arg { Name = p.Variable?.Name, V = Eval(p.ParameterValue, out var t), T = t, Output = p.IsOutput }).ToList();
            var (ret, callee) = S.Call(pr.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value, args, O);
            for (int i = 0; i < args.Count; i++)
                if (args[i].Output && pr.Parameters[i].ParameterValue is VariableReference vr)
                {
                    var pv = callee.Vars[args[i].Bound];
                    Assign(Var(vr.Name), pv.V, pv.Ty);
                }
            if (spec.Variable != null) Assign(Var(spec.Variable.Name), (long)ret, Ty.Int);
        }

        /// <summary>Runs a procedure or function body in this scope; RETURN ends it with its value.</summary>
        public ReturnSignal Body(StatementList body)
        {
            try { foreach (var st in body?.Statements ?? new List<TSqlStatement>()) Exec(st); return null; }
            catch (ReturnSignal r) { return r; }
            finally { DropTemps(); }
        }

        public void DropTemps()
        {
            foreach (var t in temps) Db.Exec($"DROP TABLE IF EXISTS temp.{Q(t)}");
            temps.Clear();
        }
    }
}
