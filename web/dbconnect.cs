using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Static database calls used by the pages and shared classes. Each call gets its own connection to
/// Project_monitorConnectionString from web.config.
/// </summary>
public class dbconnect
{
    /// <summary>
    /// A new connection, not opened: callers hand it to SqlDataAdapter or SqlCommand.
    /// </summary>
    public static SqlConnection getConnection()
    {
        return new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    }

    public static DataTable getData(string sql)
    {
        DataTable dt = new DataTable();
        new SqlDataAdapter(sql, getConnection()).Fill(dt);
        return dt;
    }

    /// <summary>
    /// The first column of the first row as text; "" when there is no row or the value is NULL.
    /// </summary>
    public static string ExecScal(string sql)
    {
        using (SqlConnection cn = getConnection())
        {
            cn.Open();
            return Convert.ToString(new SqlCommand(sql, cn).ExecuteScalar());
        }
    }

    /// <summary>
    /// Returns the number of rows affected.
    /// </summary>
    public static int ExecuteNonQuery(string sql)
    {
        using (SqlConnection cn = getConnection())
        {
            cn.Open();
            return new SqlCommand(sql, cn).ExecuteNonQuery();
        }
    }

    /// <summary>
    /// The reader's connection closes when the reader is closed.
    /// </summary>
    public static SqlDataReader ExecuteReader(string sql)
    {
        SqlConnection cn = getConnection();
        cn.Open();
        return new SqlCommand(sql, cn).ExecuteReader(CommandBehavior.CloseConnection);
    }
}

/// <summary>
/// fillreport1 names the same classes as DB.dbconnect and DB.Area.
/// </summary>
namespace DB
{
    public class dbconnect : global::dbconnect { }

    public class Area : global::Area { }
}
