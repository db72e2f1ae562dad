// Stand-in for Microsoft SQL Server (not the real product): TDS 7.4 wire encoding (MS-TDS) — TYPE_INFO, values and tokens.
using System.Buffers.Binary;
using System.Globalization;
using System.Numerics;
using System.Text;
using static SqlServerStandIn.TdsType;

namespace SqlServerStandIn
{
    /// <summary>TDS data type bytes (MS-TDS 2.2.5.4).</summary>
    static class TdsType
    {
        public const byte NullType = 0x1F, Int1 = 0x30, Bit = 0x32, Int2 = 0x34, Int4 = 0x38, DateTim4 = 0x3A, Flt4 = 0x3B,
            Money8 = 0x3C, DateTim8 = 0x3D, Flt8 = 0x3E, Money4 = 0x7A, Int8 = 0x7F,
            GuidN = 0x24, IntN = 0x26, DateN = 0x28, TimeN = 0x29, DateTime2N = 0x2A, DateTimeOffsetN = 0x2B,
            BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C, FltN = 0x6D, MoneyN = 0x6E, DateTimN = 0x6F,
            VarBinaryOld = 0x25, VarCharOld = 0x27, BinaryOld = 0x2D, CharOld = 0x2F,
            BigVarBin = 0xA5, BigVarChr = 0xA7, BigBinary = 0xAD, BigChar = 0xAF, NVarChar = 0xE7, NChar = 0xEF,
            ImageType = 0x22, TextType = 0x23, NTextType = 0x63;

        public static bool IsFixed(byte t) => (t & 0x30) == 0x30;
        public static bool IsAnsi(byte t) => t is BigVarChr or BigChar or VarCharOld or CharOld or TextType;
        public static bool IsUnicode(byte t) => t is NVarChar or NChar or NTextType;
    }

    /// <summary>A column's or parameter's wire type (TYPE_INFO), with its name and COLMETADATA flags.</summary>
    sealed class TdsColumn
    {
        public byte TdsType, Precision, Scale;
        public int Length;          // bytes: size of a fixed or byte-length type, maximum of a variable one
        public bool Plp;            // a (max) type: values go in chunks
        public SqlType Type;
        public string Name = "";
        public ushort Flags = 0x01; // 0x01 nullable, 0x10 identity
    }

    /// <summary>Reads a client message: little-endian numbers, UCS-2 text, TYPE_INFO and values.</summary>
    sealed class TdsReader
    {
        public static readonly Encoding Ansi;   // code page 1252 of the collation SQL_Latin1_General_CP1_CI_AS
        static TdsReader() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); Ansi = Encoding.GetEncoding(1252); }

        readonly byte[] buf;
        public int Pos;
        public TdsReader(byte[] data) { buf = data; }

        public bool Eof => Pos >= buf.Length;
        public int Remaining => buf.Length - Pos;
        public byte Peek() => buf[Pos];
        public byte Byte() => Span(1)[0];
        public ReadOnlySpan<byte> Span(int n)
        {
            if (n < 0 || n > Remaining) throw new InvalidDataException("truncated TDS message");
            Pos += n;
            return buf.AsSpan(Pos - n, n);
        }
        public byte[] Bytes(int n) => Span(n).ToArray();
        public ushort UShort() => BinaryPrimitives.ReadUInt16LittleEndian(Span(2));
        public int Int() => BinaryPrimitives.ReadInt32LittleEndian(Span(4));
        public ulong ULong() => BinaryPrimitives.ReadUInt64LittleEndian(Span(8));
        public string Ucs2(int chars) => Encoding.Unicode.GetString(Span(chars * 2));
        public string BVarChar() => Ucs2(Byte());
        public void SkipAllHeaders() { int start = Pos; Pos = start + Int(); }

        public TdsColumn TypeInfo()
        {
            var c = new TdsColumn { TdsType = Byte() };
            switch (c.TdsType)
            {
                case NullType: break;
                case Int1: case Bit: c.Length = 1; break;
                case Int2: c.Length = 2; break;
                case Int4: case DateTim4: case Flt4: case Money4: c.Length = 4; break;
                case Int8: case DateTim8: case Flt8: case Money8: c.Length = 8; break;
                case DateN: c.Length = 3; break;
                case TimeN: case DateTime2N: case DateTimeOffsetN: c.Scale = Byte(); break;
                case DecimalN: case NumericN: c.Length = Byte(); c.Precision = Byte(); c.Scale = Byte(); break;
                case IntN: case BitN: case FltN: case MoneyN: case DateTimN: case GuidN:
                case VarBinaryOld: case VarCharOld: case BinaryOld: case CharOld: c.Length = Byte(); break;
                case BigVarBin: case BigVarChr: case BigBinary: case BigChar: case NVarChar: case NChar:
                    c.Length = UShort(); c.Plp = c.Length == 0xFFFF; break;
                case TextType: case NTextType: case ImageType: c.Length = Int(); break;
                default: throw new NotSupportedException($"TDS type 0x{c.TdsType:X2} is not supported by this stand-in");
            }
            // The five collation bytes are skipped and every ANSI value is decoded with code page
            // 1252 (Ansi), whereas SQL Server uses the code page of the collation that came with
            // the value.
            if (c.TdsType is BigVarChr or BigChar or NVarChar or NChar or TextType or NTextType) Span(5);   // collation
            // datetime2 and datetimeoffset both become DateTime, while time, char, varchar and
            // text become NVarChar. These parameters and bulk columns are typed differently from
            // SQL Server, which keeps each declared type.
            c.Type = c.TdsType switch
            {
                Int1 => SqlType.TinyInt, Int2 => SqlType.SmallInt, Int4 => SqlType.Int, Int8 => SqlType.BigInt,
                IntN => c.Length switch { 1 => SqlType.TinyInt, 2 => SqlType.SmallInt, 4 => SqlType.Int, _ => SqlType.BigInt },
                Bit or BitN => SqlType.Bit,
                Flt4 or Flt8 or FltN => SqlType.Float,
                DecimalN or NumericN => SqlType.Decimal,
                Money4 or Money8 or MoneyN => SqlType.Money,
                DateTim4 or DateTim8 or DateTimN or DateTime2N or DateTimeOffsetN => SqlType.DateTime,
                DateN => SqlType.Date,
                GuidN => SqlType.UniqueIdentifier,
                BigVarBin or BigBinary or VarBinaryOld or BinaryOld or ImageType => SqlType.VarBinary,
                _ => SqlType.NVarChar,
            };
            return c;
        }

        /// <summary>A value in row / parameter format, as string, int, long, bool, double, decimal, DateTime, Guid or byte[]; null for NULL.</summary>
        public object Value(TdsColumn c)
        {
            byte t = c.TdsType;
            byte[] d;
            if (t == NullType) return null;
            if (IsFixed(t)) d = Bytes(c.Length);
            else if (c.Plp) d = Plp();
            else if ((t & 0x80) != 0) { int n = UShort(); d = n == 0xFFFF ? null : Bytes(n); }
            else if (t is TextType or NTextType or ImageType) { int n = Int(); d = n < 0 ? null : Bytes(n); }
            else { int n = Byte(); d = n == 0 ? null : Bytes(n); }
            if (d == null) return null;
            switch (t)
            {
                case Int1: case Int2: case Int4: case Int8: case IntN:
                    return d.Length switch
                    {
                        1 => (int)d[0], 2 => (int)BinaryPrimitives.ReadInt16LittleEndian(d),
                        4 => BinaryPrimitives.ReadInt32LittleEndian(d), _ => (object)BinaryPrimitives.ReadInt64LittleEndian(d),
                    };
                case Bit: case BitN: return d[0] != 0;
                case Flt4: case Flt8: case FltN:
                    return d.Length == 4 ? BinaryPrimitives.ReadSingleLittleEndian(d) : BinaryPrimitives.ReadDoubleLittleEndian(d);
                case Money4: case Money8: case MoneyN:
                    return (d.Length == 4 ? BinaryPrimitives.ReadInt32LittleEndian(d)
                        : (long)BinaryPrimitives.ReadInt32LittleEndian(d) << 32 | BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(4))) / 10000m;
                case DateTim4: case DateTim8: case DateTimN:
                    return d.Length == 4
                        ? TdsWriter.Base1900.AddDays(BinaryPrimitives.ReadUInt16LittleEndian(d)).AddMinutes(BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(2)))
                        : TdsWriter.Base1900.AddDays(BinaryPrimitives.ReadInt32LittleEndian(d))
                            .AddTicks((long)Math.Round(BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(4)) * 100000.0 / 3));
                case DateN: return DateTime.MinValue.AddDays(UInt(d, 0, 3));
                case TimeN: return new TimeSpan(Ticks(d, d.Length, c.Scale)).ToString("c", CultureInfo.InvariantCulture);
                case DateTime2N: return DateTime.MinValue.AddDays(UInt(d, d.Length - 3, 3)).AddTicks(Ticks(d, d.Length - 3, c.Scale));
                case DateTimeOffsetN:
                    // The offset is added to the UTC part and then dropped, giving the local clock
                    // time as a plain DateTime; SQL Server keeps the offset with the value.
                    return DateTime.MinValue.AddDays(UInt(d, d.Length - 5, 3)).AddTicks(Ticks(d, d.Length - 5, c.Scale))
                        .AddMinutes(BinaryPrimitives.ReadInt16LittleEndian(d.AsSpan(d.Length - 2)));
                case DecimalN: case NumericN: return Decimal(d, c.Scale);
                case GuidN: return new Guid(d);
            }
            if (IsAnsi(t)) return Ansi.GetString(d);
            if (IsUnicode(t)) return Encoding.Unicode.GetString(d);
            return d;
        }

        byte[] Plp()
        {
            if (ULong() == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (int n; (n = Int()) != 0;) ms.Write(Span(n));
            return ms.ToArray();
        }

        static long UInt(byte[] d, int at, int n) { long v = 0; for (int i = n - 1; i >= 0; i--) v = v << 8 | d[at + i]; return v; }
        static long Ticks(byte[] d, int n, byte scale) => UInt(d, 0, n) * (long)Math.Pow(10, 7 - Math.Min((int)scale, 7));

        static decimal Decimal(byte[] d, byte scale)
        {
            var mag = new byte[Math.Max(16, d.Length - 1)];
            Array.Copy(d, 1, mag, 0, d.Length - 1);
            bool negative = d[0] == 0;
            if (scale <= 28 && mag.Skip(12).All(b => b == 0))
                return new decimal(BitConverter.ToInt32(mag, 0), BitConverter.ToInt32(mag, 4), BitConverter.ToInt32(mag, 8), negative, scale);
            // Magnitudes beyond 96 bits, or scales above 28, go through double here and keep only
            // about 15 to 17 significant digits, whereas SQL Server keeps all 38.
            var v = (decimal)((double)new BigInteger(mag, isUnsigned: true) / Math.Pow(10, scale));
            return negative ? -v : v;
        }
    }

    /// <summary>Builds a server message: tokens and values, little-endian, UCS-2 text.</summary>
    sealed class TdsWriter
    {
        public static readonly DateTime Base1900 = new(1900, 1, 1);
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
        /// <summary>
        /// Every error token names this fixed server, where SQL Server sends its own instance name.
        /// </summary>
        public const string CollationName = "SQL_Latin1_General_CP1_CI_AS", ServerName = "SqlServerStandIn";
        public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

        readonly MemoryStream ms = new();
        public byte[] ToArray() => ms.ToArray();

        public void Byte(int b) => ms.WriteByte((byte)b);
        public void Bytes(ReadOnlySpan<byte> b) => ms.Write(b);
        public void UShort(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); ms.Write(s); }
        public void Int(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); ms.Write(s); }
        public void Long(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); ms.Write(s); }
        public void Ucs2(string s) => Bytes(Encoding.Unicode.GetBytes(s));
        public void BVarChar(string s) { s ??= ""; if (s.Length > 255) s = s[..255]; Byte(s.Length); Ucs2(s); }

        /// <summary>A token whose body starts with its ushort length.</summary>
        public void Sized(byte token, Action<TdsWriter> body)
        {
            var w = new TdsWriter();
            body(w);
            Byte(token);
            UShort((int)w.ms.Length);
            w.ms.WriteTo(ms);
        }

        public void EnvChange(byte type, string newValue, string oldValue) =>
            Sized(0xE3, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });

        public void DoneToken(byte token, int status, int curCmd, long count) { Byte(token); UShort(status); UShort(curCmd); Long(count); }

        public void Error(SqlError e, string proc) => Sized(0xAA, w =>
        {
            string msg = e.Message.Length > 4000 ? e.Message[..4000] : e.Message;
            w.Int(e.Number); w.Byte(e.State); w.Byte(e.Severity);
            w.UShort(msg.Length); w.Ucs2(msg);
            w.BVarChar(ServerName); w.BVarChar(proc); w.Int(e.Line);
        });

        public void ReturnStatus(int value) { Byte(0x79); Int(value); }

        public void ReturnValue(int ordinal, string name, TdsColumn c, object value)
        {
            Byte(0xAC); UShort(ordinal); BVarChar(name);
            Byte(0x01); Int(0); UShort(0);      // status: output parameter; user type; flags
            TypeInfo(c);
            Value(c, value);
        }

        public void ColMetadata(IList<TdsColumn> cols)
        {
            Byte(0x81); UShort(cols.Count);
            foreach (var c in cols) { Int(0); UShort(c.Flags); TypeInfo(c); BVarChar(c.Name); }
        }

        public void Row(IList<TdsColumn> cols, object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < cols.Count; i++) Value(cols[i], i < values.Length ? values[i] : null);
        }

        /// <summary>The wire type this stand-in sends for a column type; size is characters (bytes for VarBinary).</summary>
        public static TdsColumn For(SqlType t, byte precision = 18, byte scale = 0, bool plp = false, int size = 4000)
        {
            var c = new TdsColumn { Type = t, Precision = precision, Scale = scale, Plp = plp };
            (c.TdsType, c.Length) = t switch
            {
                SqlType.Bit => (BitN, 1), SqlType.TinyInt => (IntN, 1), SqlType.SmallInt => (IntN, 2),
                SqlType.Int => (IntN, 4), SqlType.BigInt => (IntN, 8), SqlType.Float => (FltN, 8),
                SqlType.Decimal => (DecimalN, 17), SqlType.Money => (MoneyN, 8), SqlType.DateTime => (DateTimN, 8),
                SqlType.Date => (DateN, 3), SqlType.UniqueIdentifier => (GuidN, 16),
                SqlType.VarBinary => (BigVarBin, Math.Clamp(size, 1, 8000)),
                _ => (NVarChar, 2 * Math.Clamp(size, 1, 4000)),
            };
            return c;
        }

        void TypeInfo(TdsColumn c)
        {
            Byte(c.TdsType);
            switch (c.TdsType)
            {
                case DateN: break;
                case DecimalN: Byte(17); Byte(c.Precision); Byte(c.Scale); break;
                case NVarChar: UShort(c.Plp ? 0xFFFF : c.Length); Bytes(Collation); break;
                case BigVarBin: UShort(c.Plp ? 0xFFFF : c.Length); break;
                default: Byte(c.Length); break;
            }
        }

        /// <summary>Writes a value already made to fit by Coerce (null = NULL).</summary>
        void Value(TdsColumn c, object v)
        {
            if (c.TdsType is NVarChar or BigVarBin)
            {
                byte[] d = v == null ? null : v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                if (!c.Plp) { UShort(d?.Length ?? 0xFFFF); if (d != null) Bytes(d); }
                else if (d == null) Long(-1);
                else { Long(d.Length); if (d.Length > 0) { Int(d.Length); Bytes(d); } Int(0); }
                return;
            }
            if (v == null) { Byte(0); return; }
            Byte(c.TdsType == DecimalN ? 17 : c.Length);
            switch (c.TdsType)
            {
                case IntN:
                    long x = (long)v;
                    if (c.Length == 1) Byte((int)x); else if (c.Length == 2) UShort((int)x); else if (c.Length == 4) Int((int)x); else Long(x);
                    break;
                case BitN: Byte((bool)v ? 1 : 0); break;
                case FltN: Long(BitConverter.DoubleToInt64Bits((double)v)); break;
                case MoneyN: long m = (long)decimal.Round((decimal)v * 10000m); Int((int)(m >> 32)); Int((int)m); break;
                case DateTimN:
                    var dt = (DateTime)v;
                    int days = (dt.Date - Base1900).Days;
                    long ticks = (long)Math.Round(dt.TimeOfDay.Ticks * 3 / 100000.0);     // 1/300 seconds
                    if (ticks >= 25920000) { days++; ticks = 0; }
                    Int(days); Int((int)ticks);
                    break;
                case DateN: int n = (((DateTime)v).Date - DateTime.MinValue).Days; Byte(n); Byte(n >> 8); Byte(n >> 16); break;
                case DecimalN: Decimal((decimal)v, c.Scale); break;
                case GuidN: Bytes(((Guid)v).ToByteArray()); break;
            }
        }

        void Decimal(decimal v, byte scale)
        {
            v = Math.Round(v, Math.Min((int)scale, 28), MidpointRounding.AwayFromZero);
            int[] b = decimal.GetBits(v);
            var m = ((BigInteger)(uint)b[2] << 64) + ((BigInteger)(uint)b[1] << 32) + (uint)b[0];
            m *= BigInteger.Pow(10, Math.Max(0, scale - ((b[3] >> 16) & 0xFF)));
            var mag = new byte[16];
            m.TryWriteBytes(mag, out _, isUnsigned: true);
            Byte(v < 0 ? 0 : 1);
            Bytes(mag);
        }

        /// <summary>Makes a value fit a column type: bool, long, double, decimal, DateTime, string, byte[] or Guid; null when it can't.</summary>
        public static object Coerce(SqlType t, object v)
        {
            // A value is returned as NULL here when it cannot be converted, overflows its type,
            // falls outside the money range, or lies before 1753 for DateTime. SQL Server raises a
            // conversion or arithmetic overflow error instead.
            if (v == null || v is DBNull) return null;
            var inv = CultureInfo.InvariantCulture;
            try
            {
                switch (t)
                {
                    case SqlType.Bit: return v is bool b ? b : v is string s ? s.Trim() == "1" || s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) : Number(v) != 0;
                    case SqlType.TinyInt: return (long)checked((byte)decimal.Truncate(Number(v)));
                    case SqlType.SmallInt: return (long)checked((short)decimal.Truncate(Number(v)));
                    case SqlType.Int: return (long)checked((int)decimal.Truncate(Number(v)));
                    case SqlType.BigInt: return v is long l ? l : (long)decimal.Truncate(Number(v));
                    case SqlType.Float: return v is string fs ? double.Parse(fs, NumberStyles.Float, inv) : Convert.ToDouble(v, inv);
                    case SqlType.Decimal: return Number(v);
                    case SqlType.Money: decimal mv = Number(v); return Math.Abs(mv) < 922337203685477m ? mv : null;
                    case SqlType.DateTime:
                    case SqlType.Date:
                        var dt = v switch { DateTime d => d, DateTimeOffset o => o.DateTime, string ds => DateTime.Parse(ds, inv), _ => (DateTime?)null };
                        return dt >= (t == SqlType.DateTime ? new DateTime(1753, 1, 1) : DateTime.MinValue) ? dt : null;
                    case SqlType.VarBinary: return v as byte[] ?? (v is string bs ? Encoding.Unicode.GetBytes(bs) : null);
                    case SqlType.UniqueIdentifier: return v is Guid g ? g : v is byte[] gb ? new Guid(gb) : Guid.Parse(v.ToString());
                    default:
                        return v switch
                        {
                            string text => text,
                            bool flag => flag ? "1" : "0",
                            DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff", inv),
                            byte[] bytes => "0x" + Convert.ToHexString(bytes),
                            IFormattable f => f.ToString(null, inv),
                            _ => v.ToString(),
                        };
                }
            }
            catch (Exception e) when (e is FormatException or OverflowException or InvalidCastException or ArgumentException) { return null; }
        }

        static decimal Number(object v) => v switch
        {
            string s => decimal.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture),
            bool b => b ? 1 : 0,
            _ => Convert.ToDecimal(v, CultureInfo.InvariantCulture),
        };
    }
}
