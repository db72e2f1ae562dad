/*
 * Reads an employee's access rights from stored procedures, either as a whole table or as the
 * Rights text for one page and category.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.OleDb;

public class SpecificFunctionEmp_AccessRights
{
    private DataTable dt;
    private SqlDataAdapter adt;
    private SqlConnection cn = new SqlConnection();

	public SpecificFunctionEmp_AccessRights()
	{
		
	}

    /// <summary>
    /// There is no try/catch here, so database or parameter conversion errors go straight to the
    /// caller.
    /// </summary>
    public DataTable bind_SpecificFunction_Emp_Access_Rights(string user_id, string Empid)
    {
        adt = new SqlDataAdapter("select_SpecificFunction_Emp_Access_Rights", dbconnect.getConnection());
        adt.SelectCommand.CommandType = CommandType.StoredProcedure;
        adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
        adt.SelectCommand.Parameters.Add("@Empid", SqlDbType.BigInt).Value = Empid;
        dt = new DataTable(); adt.Fill(dt);
        return dt;
    }

    /// <summary>
    /// The dt field keeps the full result set after the call, although only one value is returned.
    /// </summary>
    public string select_SpecificFunction_Emp_Access_Rights_Pagewise(string user_id, string Empid, string pagename, int categoryId)
    {
        adt = new SqlDataAdapter("select_SpecificFunction_Emp_Access_Rights_Pagewise", dbconnect.getConnection());
        adt.SelectCommand.CommandType = CommandType.StoredProcedure;
        adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
        adt.SelectCommand.Parameters.Add("@Empid", SqlDbType.BigInt).Value = Empid;
        adt.SelectCommand.Parameters.Add("@pagename", SqlDbType.VarChar).Value = pagename;
        adt.SelectCommand.Parameters.Add("@categoryId", SqlDbType.Int).Value = categoryId;
        dt = new DataTable(); adt.Fill(dt);
        // Only the first row's Rights column is read; no rows give empty rights.
        string rights = dt.Rows.Count > 0 ? dt.Rows[0]["Rights"].ToString() : "";
        return rights;
    }
}
