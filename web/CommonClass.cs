using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Shared page helper (written from its callers: html/ProjectPlanningM, html/FillDetails, html/DebtorsMaster).
/// client_info_datalis lists the clients (CID, CName) an employee may pick: a Director sees every client of the
/// account; anyone else sees the clients of the projects whose stages they are a team member of.
/// </summary>
public class CommonClass
{
    DataTable dt;
    SqlDataAdapter adt;

    public DataTable client_info_datalis(string EID, string User_id)
    {
        dt = new DataTable();
        try
        {
            adt = new SqlDataAdapter("select Designation from EmployeeMaster where EID=@eid", dbconnect.getConnection());
            adt.SelectCommand.Parameters.Add("@eid", SqlDbType.BigInt).Value = EID;
            adt.Fill(dt);
            string designation = dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "";

            string qry;
            if (designation == "Director")
            {
                qry = "select distinct c.CID,c.CName from ClientMaster c where c.user_id=@user_id order by c.CName asc";
            }
            else
            {
                qry = "select distinct c.CID,c.CName from ClientMaster c inner join Project_master pm on pm.c_id=c.CID inner join Sub_stage_employee_info ss on ss.prid=pm.PrID where c.user_id=@user_id and ss.emp_id=@eid order by c.CName asc";
            }
            adt = new SqlDataAdapter(qry, dbconnect.getConnection());
            adt.SelectCommand.Parameters.Add("@eid", SqlDbType.BigInt).Value = EID;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = User_id;
            dt = new DataTable();
            adt.Fill(dt);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return dt;
    }
}
