// Stand-in for Microsoft SQL Server (not the real product): what the TDS layer and the T-SQL engine hand each other.
namespace SqlServerStandIn
{
    public enum SqlType { Bit, TinyInt, SmallInt, Int, BigInt, Float, Decimal, Money, DateTime, Date, NVarChar, VarBinary, UniqueIdentifier }

    public sealed class ColumnInfo
    {
        public string Name = "";
        public SqlType Type = SqlType.NVarChar;
        public byte Precision = 18, Scale = 0;
        public int MaxLength = -1;          // characters or bytes; -1 = max
        public bool Nullable = true, Identity;
    }

    /// <summary>Row values are null, bool, byte, short, int, long, double, decimal, DateTime, string, byte[] or Guid, as the column's type says.</summary>
    public sealed class ResultSet
    {
        public List<ColumnInfo> Columns = new();
        public List<object[]> Rows = new();
    }

    public enum StatementKind { Select, Insert, Update, Delete, Other }

    /// <summary>One statement's outcome, in the order the statements ran (a SELECT that returns rows carries them).</summary>
    public sealed class StatementResult
    {
        public StatementKind Kind;
        public ResultSet Rows;              // set for a SELECT that returns rows to the client
        public int? RowCount;               // rows selected or affected, as SQL Server counts them
    }

    public sealed class Parameter
    {
        public string Name = "";            // with its '@'
        public SqlType Type = SqlType.NVarChar;
        public byte Precision = 18, Scale = 0;
        public int MaxLength = -1;
        public object Value;                // null = SQL NULL
        public bool IsOutput;
    }

    public sealed class SqlError : Exception
    {
        public int Number, Severity = 16, State = 1, Line = 1;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }

    public sealed class ExecOutcome
    {
        public List<StatementResult> Statements = new();
        public int? ReturnStatus;                       // EXEC of a procedure: its RETURN value (0 when none)
        public List<Parameter> OutputValues = new();    // output parameters with their final values
        public SqlError Error;                          // set when the batch stopped on an error (statements before it stay)
    }

    public interface ISession
    {
        ExecOutcome ExecuteBatch(string sql);                                      // SQL batch packet
        ExecOutcome ExecuteSql(string sql, IList<Parameter> parameters);           // sp_executesql
        ExecOutcome ExecuteProcedure(string name, IList<Parameter> parameters);    // RPC by name
        IList<ColumnInfo> GetTableColumns(string table);                           // for SqlBulkCopy's metadata query
        int BulkInsert(string table, IList<string> columns, IList<object[]> rows);  // rows of a bulk-load packet
        void Reset();                                                              // pooled connection reset
    }

    public interface IEngine
    {
        ISession OpenSession();
    }
}
