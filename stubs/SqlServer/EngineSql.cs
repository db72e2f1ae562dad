// Stand-in for Microsoft SQL Server (not the real product): translates T-SQL queries and DML (ScriptDom syntax trees)
// into SQLite SQL, typing each expression so that strings concatenate, dates convert and results carry SQL Server types.
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    sealed class ColDef { public string Name; public Ty Ty; public bool Identity, Nullable = true; }

    sealed class TableInfo
    {
        public string Name, Sql;                       // the T-SQL name, and the SQLite table it lives in
        public List<ColDef> Cols = new();
        public ColDef Find(string n) => Cols.Find(c => Tr.Eq(c.Name, n));
        public bool HasIdentity => Cols.Exists(c => c.Identity);
    }

    /// <summary>A translated expression: SQLite text and its SQL Server type (null = unknown, e.g. NULL).</summary>
    readonly record struct E(string S, Ty T);

    sealed class OutCol { public string Name; public Ty Ty; public string Var; }   // Var: SELECT @v = ...

    sealed class Scope
    {
        public readonly List<(string Alias, TableInfo T)> Srcs = new();
        public readonly Scope Outer;
        public Scope(Scope outer) { Outer = outer; }
    }

    /// <summary>One statement's translation; Vars lists the variables it reads, bound as SQLite parameters.</summary>
    sealed class Tr
    {
        readonly Run rx;
        public readonly List<string> Vars = new();
        public Tr(Run rx) { this.rx = rx; }

        public static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        public static string Q(string id) => "\"" + id.Replace("\"", "\"\"") + "\"";
        static string Lit(string s) => "'" + s.Replace("'", "''") + "'";
        public static string PName(string v) => "@v_" + Regex.Replace(v.ToLowerInvariant(), "[^a-z0-9_]", "_");
        public static SqlError Err(int n, string m) => new(n, m);
        static SqlError Unsupported(TSqlFragment f) => Err(102, $"The SQL Server stand-in does not support {f.GetType().Name} here.");
        static string Last(MultiPartIdentifier m) => m.Identifiers[^1].Value;

        // ---------- queries
        public string Query(QueryExpression q, Scope outer, List<OutCol> cols, Ty[] fit = null)
        {
            switch (q)
            {
                case QuerySpecification qs: return Spec(qs, outer, cols, fit);
                case QueryParenthesisExpression p: return "SELECT * FROM (" + Query(p.QueryExpression, outer, cols, fit) + ")";
                case BinaryQueryExpression b:
                    var c2 = new List<OutCol>();
                    var op = b.BinaryQueryExpressionType switch
                    {
                        BinaryQueryExpressionType.Union => b.All ? " UNION ALL " : " UNION ",
                        BinaryQueryExpressionType.Except => " EXCEPT ",
                        _ => " INTERSECT "
                    };
                    var sql = Query(b.FirstQueryExpression, outer, cols, fit) + op + Query(b.SecondQueryExpression, outer, c2, fit);
                    for (int i = 0; i < cols.Count && i < c2.Count; i++) cols[i].Ty ??= c2[i].Ty;
                    return sql + OrderBy(b.OrderByClause, null, cols);
                default: throw Unsupported(q);
            }
        }

        string Spec(QuerySpecification qs, Scope outer, List<OutCol> cols, Ty[] fit)
        {
            var sc = new Scope(outer);
            var from = qs.FromClause == null ? "" : " FROM " + string.Join(", ", qs.FromClause.TableReferences.Select(t => From(t, sc)));
            var items = new List<string>();
            foreach (var el in qs.SelectElements)
                switch (el)
                {
                    case SelectStarExpression st:
                        var qual = st.Qualifier == null ? null : Last(st.Qualifier);
                        int n = items.Count;
                        foreach (var (alias, t) in sc.Srcs)
                            if (qual == null || Eq(alias, qual))
                                foreach (var c in t.Cols) { items.Add(Q(alias) + "." + Q(c.Name)); cols.Add(new OutCol { Name = c.Name, Ty = c.Ty }); }
                        if (items.Count == n) throw Err(4104, $"The multi-part identifier \"{qual}\" could not be bound.");
                        break;
                    case SelectScalarExpression se:
                        var e = Expr(se.Expression, sc);
                        items.Add(e.S);
                        cols.Add(new OutCol { Name = se.ColumnName?.Value ?? ColName(se.Expression), Ty = e.T });
                        break;
                    case SelectSetVariable sv:
                        var v = Expr(sv.Expression, sc);
                        items.Add(v.S);
                        cols.Add(new OutCol { Var = sv.Variable.Name, Ty = v.T });
                        break;
                }
            if (fit != null)
            {
                if (fit.Length != items.Count)
                    throw Err(121, "The select list for the INSERT statement contains " + (items.Count < fit.Length ? "fewer" : "more") + " items than the insert list. The number of SELECT values must match the number of INSERT columns.");
                for (int i = 0; i < items.Count; i++) items[i] = Fit(new E(items[i], cols[i].Ty), fit[i]).S;
            }
            var where = qs.WhereClause == null ? "" : " WHERE " + Bool(qs.WhereClause.SearchCondition, sc);
            // Any FOR XML clause is treated here as joining the first select item with no
            // separator. SQL Server builds XML instead: FOR XML PATH('') still escapes characters
            // such as & and < as entities, and other modes or a row element name wrap values in
            // tags, none of which happens here.
            if (qs.ForClause is XmlForClause)   // FOR XML PATH('') string aggregation: one text column, concatenated in order
            {
                cols.Clear(); cols.Add(new OutCol { Name = "", Ty = Ty.Text });
                return $"SELECT group_concat({items[0]}, ''{OrderBy(qs.OrderByClause, sc, null)}){from}{where}";
            }
            var sb = new StringBuilder("SELECT ");
            if (qs.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
            sb.Append(string.Join(", ", items.Select((s, i) => s + " AS " + Q(string.IsNullOrEmpty(cols[i].Name) ? "c" + i : cols[i].Name))));
            sb.Append(from).Append(where);
            if (qs.GroupByClause != null)
                sb.Append(" GROUP BY ").Append(string.Join(", ", qs.GroupByClause.GroupingSpecifications.Select(g =>
                    g is ExpressionGroupingSpecification eg ? Expr(eg.Expression, sc).S : throw Unsupported(g))));
            if (qs.HavingClause != null) sb.Append(" HAVING ").Append(Bool(qs.HavingClause.SearchCondition, sc));
            sb.Append(OrderBy(qs.OrderByClause, sc, cols));
            // TOP becomes LIMIT, so TOP ... PERCENT and WITH TIES are ignored here, whereas SQL
            // Server returns that share of the rows or adds the rows tied with the last one.
            if (qs.TopRowFilter != null) sb.Append(" LIMIT ").Append(Expr(qs.TopRowFilter.Expression, sc).S);
            return sb.ToString();
        }

        static string ColName(ScalarExpression e) => e switch
        {
            ColumnReferenceExpression c when c.MultiPartIdentifier != null => Last(c.MultiPartIdentifier),
            ParenthesisExpression p => ColName(p.Expression),
            _ => ""
        };

        /// <summary>ORDER BY: a select-list alias (or number) sorts by that output column, as in SQL Server; text sorts case-insensitively.</summary>
        string OrderBy(OrderByClause ob, Scope sc, List<OutCol> cols)
        {
            if (ob == null) return "";
            var parts = ob.OrderByElements.Select(el =>
            {
                int pos = -1;
                if (cols != null && el.Expression is IntegerLiteral il) pos = int.Parse(il.Value) - 1;
                else if (cols != null && el.Expression is ColumnReferenceExpression c && (c.MultiPartIdentifier.Count == 1 || sc == null))
                    pos = cols.FindIndex(k => Eq(k.Name, Last(c.MultiPartIdentifier)));
                E e;
                if (pos >= 0) e = new((pos + 1).ToString(), cols[pos].Ty);
                else if (sc == null) throw Err(104, "ORDER BY items must appear in the select list if the statement contains a UNION, INTERSECT or EXCEPT operator.");
                else e = Expr(el.Expression, sc);
                return e.S + (e.T?.IsText == true ? " COLLATE NOCASE" : "") + (el.SortOrder == SortOrder.Descending ? " DESC" : "");
            });
            return " ORDER BY " + string.Join(", ", parts);
        }

        string From(TableReference t, Scope sc)
        {
            switch (t)
            {
                case NamedTableReference n:
                    var ti = rx.Table(n.SchemaObject);
                    var alias = n.Alias?.Value ?? n.SchemaObject.BaseIdentifier.Value;
                    sc.Srcs.Add((alias, ti));
                    return Q(ti.Sql) + " AS " + Q(alias);
                case VariableTableReference v:
                    var tv = rx.TableVar(v.Variable.Name);
                    var va = v.Alias?.Value ?? v.Variable.Name;
                    sc.Srcs.Add((va, tv));
                    return Q(tv.Sql) + " AS " + Q(va);
                case QueryDerivedTable d:
                    var cols = new List<OutCol>();
                    var sql = Query(d.QueryExpression, sc.Outer, cols);
                    sc.Srcs.Add((d.Alias.Value, new TableInfo { Name = d.Alias.Value, Cols = cols.Select((c, i) => new ColDef { Name = string.IsNullOrEmpty(c.Name) ? "c" + i : c.Name, Ty = c.Ty }).ToList() }));
                    return "(" + sql + ") AS " + Q(d.Alias.Value);
                case QualifiedJoin j:
                    var a = From(j.FirstTableReference, sc);
                    var b = From(j.SecondTableReference, sc);
                    var kind = j.QualifiedJoinType switch
                    {
                        QualifiedJoinType.LeftOuter => "LEFT JOIN", QualifiedJoinType.RightOuter => "RIGHT JOIN",
                        QualifiedJoinType.FullOuter => "FULL JOIN", _ => "INNER JOIN"
                    };
                    return $"{a} {kind} {b} ON {Bool(j.SearchCondition, sc)}";
                case UnqualifiedJoin u when u.UnqualifiedJoinType == UnqualifiedJoinType.CrossJoin:
                    return From(u.FirstTableReference, sc) + " CROSS JOIN " + From(u.SecondTableReference, sc);
                case JoinParenthesisTableReference p: return "(" + From(p.Join, sc) + ")";
                default: throw Unsupported(t);
            }
        }

        // ---------- expressions
        public E Expr(ScalarExpression x, Scope sc)
        {
            switch (x)
            {
                // A literal above the int range is typed bigint here, but SQL Server types such a
                // constant as decimal, so results that depend on it can take a different type.
                case IntegerLiteral i: return new(i.Value, long.Parse(i.Value) > int.MaxValue ? Ty.BigInt : Ty.Int);
                case NumericLiteral n:
                    var parts = n.Value.TrimStart('-').Split('.');
                    var scale = parts.Length > 1 ? parts[1].Length : 0;
                    return new(n.Value, Ty.Dec(Math.Max(1, parts[0].TrimStart('0').Length + scale), scale));
                case StringLiteral s: return new(Lit(s.Value), Ty.Text);
                case NullLiteral: return new("NULL", null);
                case VariableReference v: return Var(v.Name, rx.Var(v.Name).Ty);
                case GlobalVariableExpression g:
                    return g.Name.ToLowerInvariant() switch
                    {
                        "@@identity" => Var("@@identity", Ty.Dec(38, 0)),
                        "@@rowcount" => Var("@@rowcount", Ty.Int),
                        "@@error" or "@@trancount" => new("0", Ty.Int),
                        _ => throw Err(137, $"Must declare the scalar variable \"{g.Name}\".")
                    };
                case ColumnReferenceExpression c: return Col(c, sc);
                case ParenthesisExpression p: { var e = Expr(p.Expression, sc); return new("(" + e.S + ")", e.T); }
                case UnaryExpression u:
                    {
                        var e = Expr(u.Expression, sc);
                        return u.UnaryExpressionType == UnaryExpressionType.Negative ? new("-(" + e.S + ")", e.T) : e;
                    }
                case BinaryExpression b: return Binary(b, sc);
                case FunctionCall f: return Func(f, sc);
                case ConvertCall cc: return Conv(Expr(cc.Parameter, sc), TyOf(cc.DataType, true), cc.Style == null ? "0" : Expr(cc.Style, sc).S);
                case CastCall ca: return Conv(Expr(ca.Parameter, sc), TyOf(ca.DataType, true));
                case ScalarSubquery q:
                    {
                        var cols = new List<OutCol>();
                        var s = Query(q.QueryExpression, sc, cols);
                        return new("(" + s + ")", cols.Count > 0 ? cols[0].Ty : null);
                    }
                case NullIfExpression ni: { var a = Expr(ni.FirstExpression, sc); return new($"nullif({a.S}, {Expr(ni.SecondExpression, sc).S})", a.T); }
                case CoalesceExpression co:
                    {
                        var es = co.Expressions.Select(e => Expr(e, sc)).ToList();
                        return new("coalesce(" + string.Join(", ", es.Select(e => e.S)) + ")", es.FirstOrDefault(e => e.T != null).T);
                    }
                default: throw Unsupported(x);
            }
        }

        E Var(string name, Ty t)
        {
            if (!Vars.Contains(name, StringComparer.OrdinalIgnoreCase)) Vars.Add(name);
            return new(PName(name), t);
        }

        E Col(ColumnReferenceExpression c, Scope sc)
        {
            if (c.ColumnType != ColumnType.Regular || c.MultiPartIdentifier == null) throw Unsupported(c);
            var ids = c.MultiPartIdentifier.Identifiers;
            string name = ids[^1].Value, qual = ids.Count > 1 ? ids[^2].Value : null;
            bool aliasSeen = false;
            for (var s = sc; s != null; s = s.Outer)
            {
                (string Alias, ColDef C) hit = default;
                foreach (var (alias, t) in s.Srcs)
                {
                    if (qual != null && !Eq(alias, qual)) continue;
                    aliasSeen = true;
                    var cd = t.Find(name);
                    if (cd == null) continue;
                    if (hit.C != null) throw Err(209, $"Ambiguous column name '{name}'.");
                    hit = (alias, cd);
                }
                if (hit.C != null) return new(Q(hit.Alias) + "." + Q(hit.C.Name), hit.C.Ty);
            }
            if (qual != null && !aliasSeen)
                throw Err(4104, $"The multi-part identifier \"{string.Join(".", ids.Select(i => i.Value))}\" could not be bound.");
            throw Err(207, $"Invalid column name '{name}'.");
        }

        E Binary(BinaryExpression b, Scope sc)
        {
            E l = Expr(b.FirstExpression, sc), r = Expr(b.SecondExpression, sc);
            bool lt = l.T?.IsText == true, rt = r.T?.IsText == true;
            if (b.BinaryExpressionType == BinaryExpressionType.Add && (lt || rt) && (lt || l.T == null) && (rt || r.T == null))
                return new($"({l.S} || {r.S})", Ty.Text);
            var t = Arith(b.BinaryExpressionType, Lit(b.FirstExpression, l.T), Lit(b.SecondExpression, r.T));
            var op = b.BinaryExpressionType switch
            {
                BinaryExpressionType.Add => "+", BinaryExpressionType.Subtract => "-", BinaryExpressionType.Multiply => "*",
                BinaryExpressionType.Divide => "/", BinaryExpressionType.Modulo => "%", _ => throw Unsupported(b)
            };
            var ls = op == "/" && t != null && !t.IsInt ? $"CAST({l.S} AS REAL)" : l.S;   // SQLite divides integers as integers
            return new($"({ls} {op} {r.S})", t);
        }

        // An integer constant meeting a decimal counts with the precision of its digits, as in SQL Server (1.0/3 = 0.333333).
        static Ty Lit(ScalarExpression e, Ty t) => e is IntegerLiteral i ? Ty.Parse($"int({i.Value.TrimStart('-').Length})") : t;

        /// <summary>The result type of arithmetic, after SQL Server's precedence and decimal precision/scale rules.</summary>
        static Ty Arith(BinaryExpressionType op, Ty a, Ty b)
        {
            if (a == null || a.IsText) return b ?? a;
            if (b == null || b.IsText) return a;
            if (a.IsDate) return a;
            if (b.IsDate) return b;
            if (a.T == SqlType.Float || b.T == SqlType.Float) return Ty.Float;
            if (a.IsInt && b.IsInt) return a.T == SqlType.BigInt || b.T == SqlType.BigInt ? Ty.BigInt : Ty.Int;
            if ((a.T == SqlType.Money || b.T == SqlType.Money) && (a.IsInt || b.IsInt || a.T == b.T)) return Ty.Money;
            static (int, int) D(Ty t) => t.T switch
            {
                SqlType.Bit => (1, 0), SqlType.TinyInt => (3, 0), SqlType.SmallInt => (5, 0), SqlType.Int => (t.P, 0),
                SqlType.BigInt => (19, 0), SqlType.Money => (19, 4), _ => (t.P, t.S)
            };
            var (p1, s1) = D(a); var (p2, s2) = D(b);
            int p, s;
            switch (op)
            {
                case BinaryExpressionType.Multiply: p = p1 + p2 + 1; s = s1 + s2; break;
                case BinaryExpressionType.Divide: s = Math.Max(6, s1 + p2 + 1); p = p1 - s1 + s2 + s; break;
                default: s = Math.Max(s1, s2); p = Math.Max(p1 - s1, p2 - s2) + s + 1; break;
            }
            if (p > 38) { int ip = p - s; s = ip < 32 ? Math.Min(s, 38 - ip) : Math.Min(s, 6); p = 38; }
            return Ty.Dec(p, s);
        }

        E Func(FunctionCall f, Scope sc)
        {
            var name = f.FunctionName.Value.ToLowerInvariant();
            var ps = f.Parameters;
            E A(int i) => i < ps.Count ? Expr(ps[i], sc) : throw Err(174, $"The {name} function requires more arguments.");
            string Part() => ps.Count == 0 ? throw Err(174, $"The {name} function requires 2 or 3 arguments.") : ps[0] switch
            {
                IdentifierLiteral il => Lit(il.Value.ToLowerInvariant()),
                ColumnReferenceExpression c => Lit(Last(c.MultiPartIdentifier).ToLowerInvariant()),
                _ => throw Err(155, $"Invalid {name} option.")
            };
            string Dist() => f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
            if (f.CallTarget != null)
            {
                var fn = rx.Db.Function(name) ?? throw Err(4121, $"Cannot find either column \"dbo\" or the user-defined function or aggregate \"dbo.{f.FunctionName.Value}\", or the name is ambiguous.");
                var args = string.Concat(ps.Select(p => ", " + Expr(p, sc).S));
                return new($"udf({Lit(name)}{args})", TyOf(((ScalarFunctionReturnType)fn.ReturnType).DataType));
            }
            E r;
            switch (name)
            {
                // SYSDATETIME() is typed datetime here like GETDATE(), but SQL Server returns
                // datetime2(7) for it.
                case "getdate": case "sysdatetime": case "current_timestamp": return new("getdate()", Ty.DateTime);
                case "isnull": { E a = A(0), b = A(1); return new($"coalesce({a.S}, {Fit(b, a.T).S})", a.T ?? b.T); }
                case "len": return new($"length(rtrim({A(0).S}))", Ty.Int);
                case "substring": return new($"substr({A(0).S}, {A(1).S}, {A(2).S})", Ty.Text);
                // Any third argument of CHARINDEX is ignored here, whereas SQL Server starts the
                // search at that position; the lower() calls make the match case-insensitive
                // whatever the collation.
                case "charindex": return new($"instr(lower({A(1).S}), lower({A(0).S}))", Ty.Int);
                case "replace": return new($"treplace({A(0).S}, {A(1).S}, {A(2).S})", Ty.Text);
                case "ltrim": case "rtrim": case "upper": case "lower": return new($"{name}({A(0).S})", Ty.Text);
                case "abs": { var a = A(0); return new($"abs({a.S})", a.T); }
                // ROUND's optional third argument is ignored, so ROUND(x, n, 1) rounds here
                // instead of truncating as SQL Server does.
                case "round": { var a = A(0); return new($"round({a.S}, {A(1).S})", a.T); }
                case "datediff": return new($"datediff({Part()}, {A(1).S}, {A(2).S})", Ty.Int);
                case "dateadd": return new($"dateadd({Part()}, {A(1).S}, {A(2).S})", Ty.DateTime);
                case "datepart": return new($"datepart({Part()}, {A(1).S})", Ty.Int);
                case "year": case "month": case "day": return new($"datepart('{name}', {A(0).S})", Ty.Int);
                case "scope_identity": return Var("scope_identity()", Ty.Dec(38, 0));
                case "count":
                    r = new(ps.Count == 1 && ps[0] is ColumnReferenceExpression { ColumnType: ColumnType.Wildcard } ? "count(*)" : $"count({Dist()}{A(0).S})", Ty.Int);
                    break;
                case "sum":
                    {
                        var a = A(0);
                        var t = a.T == null ? null : a.T.IsInt ? (a.T.T == SqlType.BigInt ? Ty.BigInt : Ty.Int) : a.T.T == SqlType.Decimal ? Ty.Dec(38, a.T.S) : a.T;
                        r = new($"sum({Dist()}{a.S})", t);
                        break;
                    }
                case "max": { var a = A(0); r = new($"max({a.S})", a.T); break; }
                case "row_number": r = new("row_number()", Ty.BigInt); break;
                // Functions not listed above, MIN and AVG among them, give error 195 here, though
                // SQL Server provides them as built-ins.
                default: throw Err(195, $"'{f.FunctionName.Value}' is not a recognized built-in function name.");
            }
            if (f.OverClause == null) return r;
            var over = new List<string>();
            if (f.OverClause.Partitions.Count > 0) over.Add("PARTITION BY " + string.Join(", ", f.OverClause.Partitions.Select(p => Expr(p, sc).S)));
            if (f.OverClause.OrderByClause != null) over.Add(OrderBy(f.OverClause.OrderByClause, sc, null).Trim());
            return new($"{r.S} OVER ({string.Join(" ", over)})", r.T);
        }

        /// <summary>CONVERT(to, e, style), done by the registered function cv.</summary>
        public static E Conv(E e, Ty to, string style = "0") => new($"cv({e.S}, '{to.Name}', {style}, '{e.T?.Name}')", to);

        /// <summary>A value about to be stored in a column of type <paramref name="to"/>, converted as SQL Server would.</summary>
        public static E Fit(E e, Ty to)
        {
            if (to == null || e.S == "NULL") return e;
            var f = e.T;
            if (f != null && f.Cat == to.Cat && !(to.T == SqlType.Date && f.T != SqlType.Date)
                && !(to.T is SqlType.Decimal or SqlType.Money && !f.IsInt && f.Name != to.Name)) return e;
            return Conv(e, to);
        }

        // ---------- predicates
        public string Bool(BooleanExpression b, Scope sc)
        {
            switch (b)
            {
                case BooleanComparisonExpression c:
                    {
                        var (l, r) = Pair(Expr(c.FirstExpression, sc), Expr(c.SecondExpression, sc));
                        var op = c.ComparisonType switch
                        {
                            BooleanComparisonType.Equals => "=", BooleanComparisonType.GreaterThan => ">", BooleanComparisonType.LessThan => "<",
                            BooleanComparisonType.GreaterThanOrEqualTo or BooleanComparisonType.NotLessThan => ">=",
                            BooleanComparisonType.LessThanOrEqualTo or BooleanComparisonType.NotGreaterThan => "<=",
                            BooleanComparisonType.NotEqualToBrackets or BooleanComparisonType.NotEqualToExclamation => "<>",
                            _ => throw Unsupported(c)
                        };
                        return $"{l} {op} {r}";
                    }
                case BooleanBinaryExpression bb:
                    return $"({Bool(bb.FirstExpression, sc)} {(bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? "AND" : "OR")} {Bool(bb.SecondExpression, sc)})";
                case BooleanNotExpression n: return $"NOT ({Bool(n.Expression, sc)})";
                case BooleanParenthesisExpression p: return $"({Bool(p.Expression, sc)})";
                case BooleanIsNullExpression isn: return $"{Expr(isn.Expression, sc).S} IS {(isn.IsNot ? "NOT " : "")}NULL";
                case InPredicate i:
                    {
                        var e = Expr(i.Expression, sc);
                        string list;
                        if (i.Subquery != null) list = Query(i.Subquery.QueryExpression, sc, new List<OutCol>());
                        else
                        {
                            var vals = i.Values.Select(v => Expr(v, sc)).ToList();
                            list = string.Join(", ", vals.Select(v => e.T?.IsDate == true && v.T?.IsDate != true ? Conv(v, e.T).S : v.S));
                            if (e.T?.IsText == true && vals.All(v => v.T?.IsText != false)) e = new(e.S + " COLLATE NOCASE", e.T);
                        }
                        return $"{e.S} {(i.NotDefined ? "NOT IN" : "IN")} ({list})";
                    }
                case LikePredicate lk:
                    {
                        var e = Expr(lk.FirstExpression, sc);
                        if (e.T?.IsDate == true) e = Conv(e, Ty.Parse("varchar(30)"));   // SQL Server matches the 'Mon dd yyyy hh:miAM' text
                        var esc = lk.EscapeExpression == null ? "" : " ESCAPE " + Expr(lk.EscapeExpression, sc).S;
                        return $"{e.S} {(lk.NotDefined ? "NOT LIKE" : "LIKE")} {Expr(lk.SecondExpression, sc).S}{esc}";
                    }
                case BooleanTernaryExpression t:
                    {
                        var e = Expr(t.FirstExpression, sc);
                        var (a, lo) = Pair(e, Expr(t.SecondExpression, sc));
                        var (_, hi) = Pair(e, Expr(t.ThirdExpression, sc));
                        return $"{a} {(t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? "NOT " : "")}BETWEEN {lo} AND {hi}";
                    }
                case ExistsPredicate ex: return $"EXISTS ({Query(ex.Subquery.QueryExpression, sc, new List<OutCol>())})";
                default: throw Unsupported(b);
            }
        }

        /// <summary>Two compared operands: a string meeting a datetime is read as a date; two strings compare case-insensitively.</summary>
        static (string, string) Pair(E l, E r)
        {
            if (l.T?.IsDate == true && r.T?.IsDate != true) return (l.S, Conv(r, l.T).S);
            if (r.T?.IsDate == true && l.T?.IsDate != true) return (Conv(l, r.T).S, r.S);
            if (l.T?.IsText == true && r.T?.IsText == true) return (l.S + " COLLATE NOCASE", r.S);
            return (l.S, r.S);
        }

        // ---------- DML
        public string Insert(InsertSpecification ins, out TableInfo ti)
        {
            ti = rx.Target(ins.Target, out _);
            var t = ti;
            var cols = ins.Columns.Count > 0
                ? ins.Columns.Select(c => t.Find(Last(c.MultiPartIdentifier)) ?? throw Err(207, $"Invalid column name '{Last(c.MultiPartIdentifier)}'.")).ToList()
                : ti.Cols.Where(c => !c.Identity).ToList();
            var tys = cols.Select(c => c.Ty).ToArray();
            string src;
            switch (ins.InsertSource)
            {
                case ValuesInsertSource { IsDefaultValues: true }: return $"INSERT INTO {Q(ti.Sql)} DEFAULT VALUES";
                case ValuesInsertSource v:
                    src = "VALUES " + string.Join(", ", v.RowValues.Select(row =>
                    {
                        if (row.ColumnValues.Count != cols.Count)
                            throw row.ColumnValues.Count < cols.Count
                                ? Err(109, "There are more columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.")
                                : Err(110, "There are fewer columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.");
                        return "(" + string.Join(", ", row.ColumnValues.Select((e, i) => Fit(Expr(e, new Scope(null)), tys[i]).S)) + ")";
                    }));
                    break;
                case SelectInsertSource s: src = Query(s.Select, null, new List<OutCol>(), tys); break;
                default: throw Unsupported(ins.InsertSource);
            }
            return $"INSERT INTO {Q(ti.Sql)} ({string.Join(", ", cols.Select(c => Q(c.Name)))}) {src}";
        }

        public string Update(UpdateSpecification u, out TableInfo ti)
        {
            if (u.FromClause != null) throw Unsupported(u.FromClause);
            ti = rx.Target(u.Target, out var alias);
            var sc = new Scope(null);
            sc.Srcs.Add((alias, ti));
            var t = ti;
            var sets = u.SetClauses.Select(s =>
            {
                if (s is not AssignmentSetClause { Column: not null, Variable: null } a || a.AssignmentKind != AssignmentKind.Equals) throw Unsupported(s);
                var col = t.Find(Last(a.Column.MultiPartIdentifier)) ?? throw Err(207, $"Invalid column name '{Last(a.Column.MultiPartIdentifier)}'.");
                return Q(col.Name) + " = " + Fit(Expr(a.NewValue, sc), col.Ty).S;
            });
            var set = string.Join(", ", sets);
            return $"UPDATE {Q(ti.Sql)} AS {Q(alias)} SET {set}{Where(u.WhereClause, sc)}";
        }

        public string Delete(DeleteSpecification d, out TableInfo ti)
        {
            if (d.FromClause != null) throw Unsupported(d.FromClause);
            ti = rx.Target(d.Target, out var alias);
            var sc = new Scope(null);
            sc.Srcs.Add((alias, ti));
            return $"DELETE FROM {Q(ti.Sql)} AS {Q(alias)}{Where(d.WhereClause, sc)}";
        }

        /// <summary>A declared type: int, decimal(10,2), varchar(max); CONVERT's char/varchar without a length takes 30.</summary>
        public static Ty TyOf(DataTypeReference d, bool conv = false)
        {
            var n = d.Name.BaseIdentifier.Value;
            var ps = (d as ParameterizedDataTypeReference)?.Parameters;
            if (ps?.Count > 0) n += "(" + string.Join(",", ps.Select(p => p is MaxLiteral ? "max" : p.Value)) + ")";
            else if (conv && Regex.IsMatch(n, "^n?(var)?char$", RegexOptions.IgnoreCase)) n += "(30)";
            return Ty.Parse(n);
        }

        string Where(WhereClause w, Scope sc) => w == null ? "" : " WHERE " + Bool(w.SearchCondition ?? throw Unsupported(w), sc);

        /// <summary>A column of CREATE TABLE / ALTER TABLE ADD / DECLARE @t TABLE, in SQLite; the declared type is the SQL Server one.</summary>
        public string ColumnDdl(ColumnDefinition c, bool keyIsIdentity, out ColDef def)
        {
            if (c.ComputedColumnExpression != null) throw Unsupported(c);
            def = new ColDef { Name = c.ColumnIdentifier.Value, Ty = TyOf(c.DataType), Identity = c.IdentityOptions != null };
            // IDENTITY's seed and increment are ignored and the column becomes SQLite's integer
            // primary key, so values start at 1 and step by 1. SQL Server honours IDENTITY(seed,
            // increment) and does not make the column a key by itself.
            if (def.Identity) return Q(def.Name) + " INTEGER PRIMARY KEY AUTOINCREMENT";
            var s = new StringBuilder(Q(def.Name) + " " + def.Ty.Name.Replace("(max)", "(-1)") + (def.Ty.IsText ? " COLLATE NOCASE" : ""));
            foreach (var k in c.Constraints)
                if (k is NullableConstraintDefinition { Nullable: false }) { s.Append(" NOT NULL"); def.Nullable = false; }
                else if (k is UniqueConstraintDefinition u) s.Append(u.IsPrimaryKey && !keyIsIdentity ? " PRIMARY KEY" : " UNIQUE");
            if (c.DefaultConstraint != null) s.Append(" DEFAULT (").Append(Fit(Expr(c.DefaultConstraint.Expression, new Scope(null)), def.Ty).S).Append(')');
            return s.ToString();
        }

        public string TableDdl(string sqlName, TableDefinition d, bool temp, TableInfo ti)
        {
            bool ident = d.ColumnDefinitions.Any(c => c.IdentityOptions != null);
            var parts = new List<string>();
            foreach (var c in d.ColumnDefinitions) { parts.Add(ColumnDdl(c, ident, out var def)); ti.Cols.Add(def); }
            foreach (var k in d.TableConstraints.OfType<UniqueConstraintDefinition>())
                parts.Add((k.IsPrimaryKey && !ident ? "PRIMARY KEY" : "UNIQUE") + " (" + string.Join(", ", k.Columns.Select(c => Q(Last(c.Column.MultiPartIdentifier)))) + ")");
            return $"CREATE {(temp ? "TEMP " : "")}TABLE {Q(sqlName)} ({string.Join(", ", parts)})";
        }
    }
}
