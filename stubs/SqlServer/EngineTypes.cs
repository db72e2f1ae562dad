// Stand-in for Microsoft SQL Server (not the real product): the T-SQL engine's data types, value conversions
// (CONVERT/CAST and implicit ones) and SQL Server's date text rules (us_english, DATEFORMAT mdy).
using System.Globalization;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>A SQL Server data type as declared: int, decimal(10,2), nvarchar(50), char(10), datetime, ...
    /// Name is its canonical text, used as the SQLite declared type of a column.</summary>
    sealed class Ty
    {
        public SqlType T; public byte P = 18, S; public int Len = -1; public bool Fixed; public string Name;
        static readonly Dictionary<string, Ty> cache = new(StringComparer.OrdinalIgnoreCase);
        public static readonly Ty Int = Parse("int"), BigInt = Parse("bigint"), Float = Parse("float"), Bit = Parse("bit"),
            DateTime = Parse("datetime"), Text = Parse("nvarchar(max)"), Money = Parse("money");

        public bool IsText => T == SqlType.NVarChar;
        public bool IsDate => T is SqlType.DateTime or SqlType.Date;
        public bool IsInt => T is SqlType.Bit or SqlType.TinyInt or SqlType.SmallInt or SqlType.Int or SqlType.BigInt;
        public bool IsNum => IsInt || T is SqlType.Decimal or SqlType.Money or SqlType.Float;
        public int Cat => IsText ? 1 : IsDate ? 2 : IsNum ? 3 : 4;
        public override string ToString() => Name;

        public static Ty Dec(int p, int s) => Parse($"decimal({Math.Min(p, 38)},{Math.Min(s, 38)})");

        public static Ty Parse(string decl)
        {
            lock (cache)
            {
                if (cache.TryGetValue(decl, out var t)) return t;
                var s = Regex.Replace(decl.ToLowerInvariant(), @"[\[\]\s]", "");
                int i = s.IndexOf('(');
                string b = i < 0 ? s : s[..i];
                var a = i < 0 ? Array.Empty<string>() : s[(i + 1)..^1].Split(',');
                int A(int k, int d) => a.Length > k ? (a[k] == "max" ? -1 : int.Parse(a[k], CultureInfo.InvariantCulture)) : d;
                t = new Ty { Name = b };
                switch (b)
                {
                    case "bit": t.T = SqlType.Bit; break;
                    case "tinyint": t.T = SqlType.TinyInt; break;
                    case "smallint": t.T = SqlType.SmallInt; break;
                    case "int": case "integer": t.T = SqlType.Int; t.Name = "int"; t.P = (byte)A(0, 10); break;   // int(n): an integer constant of n digits
                    case "bigint": t.T = SqlType.BigInt; break;
                    case "decimal": case "numeric":
                        t.T = SqlType.Decimal; t.P = (byte)A(0, 18); t.S = (byte)A(1, 0); t.Name = $"decimal({t.P},{t.S})"; break;
                    // smallmoney takes money's precision 19 here, while SQL Server keeps it a
                    // separate type with precision 10.
                    case "money": case "smallmoney": t.T = SqlType.Money; t.P = 19; t.S = 4; break;
                    // real becomes float(53) here, while SQL Server stores real as float(24).
                    case "float": case "real": case "double": t.T = SqlType.Float; t.P = 53; t.Name = "float"; break;
                    // smalldatetime and datetime2 collapse into datetime here, while SQL Server
                    // keeps each with its own range and fractional precision.
                    case "datetime": case "smalldatetime": case "datetime2": t.T = SqlType.DateTime; t.Name = "datetime"; break;
                    case "date": t.T = SqlType.Date; break;
                    case "char": case "nchar": case "varchar": case "nvarchar":
                        t.T = SqlType.NVarChar; t.Fixed = b.EndsWith("char") && !b.Contains("var"); t.Len = A(0, 1);
                        t.Name = $"{b}({(t.Len < 0 ? "max" : t.Len)})"; break;
                    case "text": case "ntext": case "xml": t.T = SqlType.NVarChar; break;
                    case "sysname": t.T = SqlType.NVarChar; t.Len = 128; t.Name = "nvarchar(128)"; break;
                    case "varbinary": case "binary": case "image": case "timestamp": case "rowversion": t.T = SqlType.VarBinary; t.Name = "varbinary(max)"; break;
                    case "uniqueidentifier": t.T = SqlType.UniqueIdentifier; break;
                    default: throw new SqlError(2715, $"Column, parameter, or variable: Cannot find data type {b}.");
                }
                return cache[decl] = t;
            }
        }

        public static Ty Of(Parameter p) => p.Type switch
        {
            SqlType.Decimal => Dec(p.Precision == 0 ? 38 : p.Precision, p.Scale),
            SqlType.NVarChar => Text,
            SqlType.VarBinary => Parse("varbinary"),
            _ => Parse(p.Type.ToString())
        };

        public ColumnInfo Info(string name, bool nullable = true, bool identity = false) =>
            new() { Name = name ?? "", Type = T, Precision = P, Scale = S, MaxLength = Len, Nullable = nullable, Identity = identity };
    }

    /// <summary>Values inside the engine are SQLite's: null, long, double, string (text, and datetimes as
    /// 'yyyy-MM-dd HH:mm:ss.fff'), byte[]. These convert between them, the declared types and .NET values.</summary>
    static class Cv
    {
        public const string Iso = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly string[] Months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        public static object ToDb(object v) => v switch
        {
            null or DBNull => null,
            bool b => b ? 1L : 0L,
            string or long or double or byte[] => v,
            decimal m => (double)m,
            float f => (double)f,
            DateTime d => d.ToString(Iso, Inv),
            DateTimeOffset o => o.DateTime.ToString(Iso, Inv),
            byte or sbyte or short or ushort or int or uint or ulong => Convert.ToInt64(v),
            _ => Convert.ToString(v, Inv)
        };

        /// <summary>CONVERT(to, v, style) from a value of type <paramref name="from"/> (null = judge by the value).</summary>
        public static object To(object v, Ty from, Ty to, int style = 0)
        {
            if (v == null || v is DBNull || to == null) return v is DBNull ? null : v;
            switch (to.T)
            {
                case SqlType.NVarChar:
                    var s = Text(v, from, style);
                    if (to.Len > 0 && s.Length > to.Len) s = s[..to.Len];
                    return to.Fixed && to.Len > 0 ? s.PadRight(to.Len) : s;
                case SqlType.DateTime: return Date(v, style).ToString(Iso, Inv);
                // A number becomes a date here by counting days from 1900-01-01, while SQL Server
                // refuses an explicit int to date conversion.
                case SqlType.Date: return Date(v, style).Date.ToString(Iso, Inv);
                case SqlType.Bit:
                    if (v is string b && bool.TryParse(b.Trim(), out var bv)) return bv ? 1L : 0L;
                    return Num(v, to) != 0 ? 1L : 0L;
                // No range check here, so 300 converted to tinyint stays 300, while SQL Server
                // raises an arithmetic overflow error.
                case SqlType.TinyInt: case SqlType.SmallInt: case SqlType.Int: case SqlType.BigInt:
                    if (v is string t)
                    {
                        if (t.Trim() == "") return 0L;
                        if (long.TryParse(t.Trim(), NumberStyles.AllowLeadingSign, Inv, out var l)) return l;
                        throw new SqlError(245, $"Conversion failed when converting the varchar value '{t}' to data type {to.Name}.");
                    }
                    return v is long ? v : (long)Math.Truncate(Num(v, to));
                // Only the scale is applied here, while SQL Server raises overflow error 8115 when
                // a value exceeds the declared precision.
                case SqlType.Decimal: case SqlType.Money: return Math.Round(Num(v, to), Math.Min((int)to.S, 15), MidpointRounding.AwayFromZero);
                case SqlType.Float: return Num(v, to);
                case SqlType.UniqueIdentifier: return v.ToString();
                default: return v;
            }
        }

        static double Num(object v, Ty to) => v switch
        {
            long l => l,
            double d => d,
            string s when double.TryParse(s.Trim(), NumberStyles.Float, Inv, out var d) => d,
            _ => throw new SqlError(8114, $"Error converting data type varchar to {(to.IsInt ? to.Name : "numeric")}.")
        };

        static string Text(object v, Ty from, int style) => v switch
        {
            string s when from?.IsDate == true => Fmt(Date(s, 0), style),
            string s => s,
            byte[] b => Convert.ToHexString(b),
            _ when from?.T == SqlType.Money => Convert.ToDouble(v).ToString(style == 1 ? "#,0.00" : "0.00", Inv),
            _ when from?.T == SqlType.Decimal => Convert.ToDouble(v).ToString("F" + from.S, Inv),
            double d => d.ToString(Inv),
            _ => Convert.ToString(v, Inv)
        };

        /// <summary>A .NET value of the column's type for the client (null = SQL NULL).</summary>
        public static object ToNet(object v, Ty ty)
        {
            if (v == null || v is DBNull) return null;
            switch (ty.T)
            {
                case SqlType.Bit: return (long)To(v, null, ty) != 0;
                case SqlType.TinyInt: return (byte)(long)To(v, null, ty);
                case SqlType.SmallInt: return (short)(long)To(v, null, ty);
                case SqlType.Int: return (int)(long)To(v, null, ty);
                case SqlType.BigInt: return (long)To(v, null, ty);
                case SqlType.Float: return Num(v, ty);
                case SqlType.Decimal: case SqlType.Money:
                    var m = v is long l ? l : v is double d ? (decimal)d : decimal.Parse(((string)v).Trim(), NumberStyles.Float, Inv);
                    var sc = (byte)Math.Min((int)ty.S, 28);
                    return Math.Round(m, sc, MidpointRounding.AwayFromZero) + new decimal(0, 0, 0, false, sc);
                case SqlType.DateTime: return Date(v, 0);
                case SqlType.Date: return Date(v, 0).Date;
                case SqlType.VarBinary: return v as byte[] ?? System.Text.Encoding.UTF8.GetBytes(v.ToString());
                case SqlType.UniqueIdentifier: return Guid.Parse(v.ToString());
                default: return v as string ?? Text(v, null, 0);
            }
        }

        // ---------- dates
        static readonly Regex DateRx = new(
            @"^(?:(?<y>\d{4})-(?<m>\d{1,2})-(?<d>\d{1,2})|(?<y>\d{4})(?<m>\d\d)(?<d>\d\d)|(?<a>\d{1,4})(?<sep>[/.-])(?<b>\d{1,2})\k<sep>(?<c>\d{1,4})" +
            @"|(?<mn>[a-z]{3,})\.?\s+(?<d>\d{1,2}),?\s+(?<y>\d{4})|(?<d>\d{1,2})\s+(?<mn>[a-z]{3,})\.?,?\s+(?<y>\d{4}))?" +
            @"(?:(?:\s*T|\s+|^)(?<h>\d{1,2}):(?<mi>\d{1,2})(?::(?<s>\d{1,2})(?:(?<fs>[.:])(?<f>\d{1,7}))?)?\s*(?<ap>[AP]M)?|\s+(?<h>\d{1,2})\s*(?<ap>[AP]M))?$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled);

        /// <summary>A datetime from a stored value or from date text as SQL Server reads it (style 103/104/105 = day first).</summary>
        public static DateTime Date(object v, int style)
        {
            if (v is long or double) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v));
            var s = ((string)v).Trim();
            if (s.Length == 23 && DateTime.TryParseExact(s, Iso, Inv, DateTimeStyles.None, out var iso)) return iso;
            if (s == "") return new DateTime(1900, 1, 1);
            var m = DateRx.Match(s);
            if (!m.Success) throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            int G(string g, int d = 0) => m.Groups[g].Success ? int.Parse(m.Groups[g].Value, Inv) : d;
            int y = 1900, mo = 1, day = 1;
            if (m.Groups["a"].Success)
            {
                int a = G("a"), b = G("b"), c = G("c");
                if (m.Groups["a"].Value.Length == 4) { y = a; mo = b; day = c; }
                else
                {
                    bool dmy = style is 3 or 5 or 103 or 105;
                    (mo, day) = dmy ? (b, a) : (a, b);
                    y = m.Groups["c"].Value.Length <= 2 ? c + (c < 50 ? 2000 : 1900) : c;
                }
            }
            else if (m.Groups["y"].Success)
            {
                y = G("y"); day = G("d");
                mo = m.Groups["mn"].Success ? Array.FindIndex(Months, x => m.Groups["mn"].Value.StartsWith(x, StringComparison.OrdinalIgnoreCase)) + 1 : G("m");
                if (mo == 0) throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            }
            int h = G("h"), ms = 0;
            if (m.Groups["ap"].Success) h = h % 12 + (char.ToUpperInvariant(m.Groups["ap"].Value[0]) == 'P' ? 12 : 0);
            // Milliseconds are kept exactly here, while SQL Server's datetime rounds them to steps
            // ending in 0, 3 or 7.
            if (m.Groups["f"].Success) ms = m.Groups["fs"].Value == ":" ? G("f") : int.Parse((m.Groups["f"].Value + "00")[..3], Inv);
            try
            {
                // This 1753 floor also applies to date targets here, while SQL Server's date type
                // accepts years from 0001.
                if (y < 1753) throw new ArgumentOutOfRangeException();
                return new DateTime(y, mo, day, h, G("mi"), G("s"), ms);
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new SqlError(242, "The conversion of a varchar data type to a datetime data type resulted in an out-of-range value.");
            }
        }

        public static string Fmt(DateTime d, int style)
        {
            var f = style switch
            {
                1 => "MM/dd/yy", 101 => "MM/dd/yyyy", 3 => "dd/MM/yy", 103 => "dd/MM/yyyy", 5 => "dd-MM-yy", 105 => "dd-MM-yyyy",
                6 => "dd MMM yy", 106 => "dd MMM yyyy", 13 or 113 => "dd MMM yyyy HH:mm:ss:fff", 20 or 120 => "yyyy-MM-dd HH:mm:ss",
                21 or 121 => Iso, 23 => "yyyy-MM-dd", _ => null
            };
            if (f != null) return d.ToString(f, Inv);
            int h = d.Hour % 12 == 0 ? 12 : d.Hour % 12;   // style 0/100: 'Mon dd yyyy hh:miAM'
            return $"{Months[d.Month - 1]} {d.Day,2} {d.Year} {h,2}:{d.Minute:00}{(d.Hour < 12 ? "AM" : "PM")}";
        }

        public static object DateDiff(string part, object a, object b)
        {
            if (a == null || b == null) return null;
            DateTime x = Date(a, 0), y = Date(b, 0);
            long Trunc(long unit) => y.Ticks / unit - x.Ticks / unit;
            // Only year, month, day, hour, minute and second are accepted here, and the same holds
            // for DateAdd and DatePart. SQL Server also accepts week, quarter, dayofyear and
            // millisecond, which raise error 155 here.
            return part switch
            {
                "year" or "yy" or "yyyy" => (long)(y.Year - x.Year),
                "month" or "mm" or "m" => (long)((y.Year - x.Year) * 12 + y.Month - x.Month),
                "day" or "dd" or "d" => Trunc(TimeSpan.TicksPerDay),
                "hour" or "hh" => Trunc(TimeSpan.TicksPerHour),
                "minute" or "mi" or "n" => Trunc(TimeSpan.TicksPerMinute),
                "second" or "ss" or "s" => Trunc(TimeSpan.TicksPerSecond),
                _ => throw new SqlError(155, $"'{part}' is not a recognized datediff option.")
            };
        }

        public static object DateAdd(string part, object n, object d)
        {
            if (n == null || d == null) return null;
            var x = Date(d, 0); int k = (int)Math.Truncate(Convert.ToDouble(n));
            return (part switch
            {
                "year" or "yy" or "yyyy" => x.AddYears(k),
                "month" or "mm" or "m" => x.AddMonths(k),
                "day" or "dd" or "d" => x.AddDays(k),
                "hour" or "hh" => x.AddHours(k),
                "minute" or "mi" or "n" => x.AddMinutes(k),
                "second" or "ss" or "s" => x.AddSeconds(k),
                _ => throw new SqlError(155, $"'{part}' is not a recognized dateadd option.")
            }).ToString(Iso, Inv);
        }

        public static object DatePart(string part, object d)
        {
            if (d == null) return null;
            var x = Date(d, 0);
            return (long)(part switch
            {
                "year" or "yy" or "yyyy" => x.Year,
                "month" or "mm" or "m" => x.Month,
                "day" or "dd" or "d" => x.Day,
                "hour" or "hh" => x.Hour,
                "minute" or "mi" or "n" => x.Minute,
                "second" or "ss" or "s" => x.Second,
                _ => throw new SqlError(155, $"'{part}' is not a recognized datepart option.")
            });
        }
    }
}
