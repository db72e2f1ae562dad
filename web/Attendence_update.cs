using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Marks one day of an employee's monthly attendance row (Attendence_modify, day columns [1]..[31]).
/// Written from its callers (html/FillDetails.aspx, html/AttendanceRegister.aspx), which call it
/// with status "S" for weekly offs and "p" for a present day.
/// </summary>
public class Attendence_update
{
    public Attendence_update()
    {
    }

    /// <summary>
    /// Sets the day column of the row for this month, year, employee and account to status.
    /// A day that is not 1..31 (such as the empty entry after a trailing comma) changes nothing.
    /// </summary>
    public void Attendence_update1(string month, int empid, string year, string status, string day, string user_id)
    {
        int d;
        if (!int.TryParse(day, out d) || d < 1 || d > 31)
        {
            return;
        }
        try
        {
            SqlCommand cmd = new SqlCommand("update Attendence_modify set [" + d + "]=@status where Month=@month and Year=@year and Emp_id=@emp_id and user_id=@user_id", dbconnect.getConnection());
            cmd.Parameters.Add("@status", SqlDbType.VarChar).Value = status;
            cmd.Parameters.Add("@month", SqlDbType.Int).Value = Convert.ToInt32(month);
            cmd.Parameters.Add("@year", SqlDbType.Int).Value = Convert.ToInt32(year);
            cmd.Parameters.Add("@emp_id", SqlDbType.Int).Value = empid;
            cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = Convert.ToInt32(user_id);
            cmd.Connection.Open();
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Connection.Close();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
}
