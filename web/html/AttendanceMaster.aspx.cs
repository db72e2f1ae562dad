/*
 * Builds a monthly attendance grid for the signed-in user's employees in a table named after the
 * session's EID, then shows one of four report viewers sized to the month's length. Page_Load
 * reads the month from session and calls bind_attendance_report. That method rebuilds the table
 * with one row per employee and walks every day of the month for each employee, adding a column
 * named by the two-digit day while on the first employee. Each day gets P from attendance, else a
 * holiday or leave code, with a Sunday check that can replace it; bindreport then shows the
 * matching viewer.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Reporting.WebForms;
using System.Security.Policy;
using System.Collections;

public partial class Admin_AttendanceMaster : System.Web.UI.Page
{
    private SqlConnection cn = new SqlConnection();
    /// <summary>
    /// Month number as text, copied from session in Page_Load; bind_attendance_report reads this
    /// field, not its month1 parameter, to build each date, while its own Year1 parameter hides the
    /// field of the same name.
    /// </summary>
    string Month1;
    string Year1;
    /// <summary>
    /// Fields are rebuilt on every request, so Page_Load reads the id from session again on
    /// postbacks too.
    /// </summary>
    int user_id;
    string TestMonthly; // the signed-in employee's own report table, so two users' reports don't mix
    /// <summary>
    /// Shared command, adapter and table, replaced for each stored-procedure call in the day loop.
    /// </summary>
    SqlCommand cmd;
    SqlDataAdapter adt;
    DataTable dt;

    /// <summary>
    /// Filled with each distinct EID of the user; index 0 marks the first employee, the only one
    /// for whom day columns are added.
    /// </summary>
    ArrayList employee_ids = new ArrayList();
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                if (Session["Admin"] == null || Session["User_id"] == null)  //Check session value
                {
                    Response.Redirect("~/index.aspx");
                }
                string month = "";
                string year = "";
                user_id = int.Parse(Session["User_id"].ToString());
                TestMonthly = "TestMonthly" + int.Parse(Session["EID"].ToString());
                // The data source reads the same table that bind_attendance_report drops and
                // rebuilds below.
                SqlDataSource1.SelectCommand = "select * from " + TestMonthly;
                // Without both session values the month stays empty, the month parse then throws
                // inside the loop or in bindreport, and the exception is only written to ErrorLog.
                if (Session["Month1"] != null && Session["Year1"] != null)
                {
                    month = Session["Month1"].ToString();
                    Month1 = month;
                    year = Session["Year1"].ToString();
                }
                bind_attendance_report(month, year);
            }
            user_id = int.Parse(Session["User_id"].ToString());

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    public void bind_attendance_report(string month1, string Year1)
    {
        string exsist_holi_ltype = "";
        int start_leave = 0;
        try
        {
            // The table is rebuilt on every load with only RowID, EID and EName, and one row per
            // employee of this user is copied in; day columns are added later, one per day.
            dbconnect.ExecuteNonQuery("drop table if exists [dbo].[" + TestMonthly + "]");
            dbconnect.ExecuteNonQuery("create table [dbo].[" + TestMonthly + "]([RowID] [int] IDENTITY(1,1) NOT NULL,[EID] [varchar](max) NULL,[EName] [varchar](max) NULL)ON [PRIMARY]");
            dbconnect.ExecuteNonQuery("insert into " + TestMonthly + "(EID,EName) select EID,EName from EmployeeMaster where user_id=" + user_id + "");
            string type = "";
            string sql_eid = "select distinct(EID) from EmployeeMaster where user_id=" + user_id + "";
            SqlDataReader reader_eid = dbconnect.ExecuteReader(sql_eid);
            if (reader_eid.HasRows)
            {
                while (reader_eid.Read())
                {
                    employee_ids.Add(reader_eid.GetSqlValue(0));

                }
                reader_eid.Close();
                foreach (var value in employee_ids)
                {
                    start_leave = 0;
                    // Dates start on the first of the month: month 7 gives the string 01/07/ plus
                    // the year, parsed as day/month/year with the invariant culture.
                    int month_no = Convert.ToInt32(Month1);
                    string tem_month = month_no.ToString("00");
                    string new_date_get = "01" + "/" + tem_month + "/" + Year1;
                    DateTime tem_day = DateTime.ParseExact(new_date_get, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    int days = DateTime.DaysInMonth(tem_day.Year, tem_day.Month);
                    // month_day and tem_day must name the same day; the holiday and leave branches
                    // move both forward, and the step below re-aligns them after a multi-day
                    // leave.
                    for (int month_day = 1; month_day <= days; month_day++)
                    {
                        // After a multi-day leave month_day was set back to the leave's first day
                        // and the for step added one, so adding start_leave - 1 lands on the day
                        // after the leave. E.g. leave from the 10th to the 12th leaves start_leave
                        // 3, the step gives 11, and 11 + 3 - 1 = 13, while tem_day moves from the
                        // 12th to the 13th.
                        if (start_leave != 0)
                        {
                            if (start_leave >= 1)
                            {
                                month_day = month_day + start_leave - 1;
                                tem_day = tem_day.AddDays(1);
                                start_leave = 0;
                                if (month_day > days)
                                    break;
                            }
                        }
                        // Later employees write into the columns added during this first pass,
                        // which visits every day of the month.
                        if (employee_ids.IndexOf(value) == 0)
                        {
                            dbconnect.ExecuteNonQuery("alter table " + TestMonthly + " add [" + month_day.ToString("00") + "] varchar(100)");
                        }
                        // Any row from the attendance procedure for this employee and date marks
                        // the day P; the holiday and leave checks run only when it returns none.
                        cmd = new SqlCommand("sp_select_attandance", dbconnect.getConnection());
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@from_date", SqlDbType.VarChar).Value = tem_day.ToString("yyyy-MM-dd");
                        cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;
                        cmd.Parameters.Add("@emp_id", SqlDbType.Int).Value = value.ToString();
                        adt = new SqlDataAdapter(cmd);
                        DataTable tem_table = new DataTable();
                        adt.Fill(tem_table);
                        if (tem_table.Rows.Count > 0)
                        {
                            foreach (DataRow row in tem_table.Rows)
                            {
                                type = "P";
                            }
                        }
                        else
                        {
                            // Holidays are looked up by date and user only, so they apply to every
                            // employee alike; Type Single gives H and Half gives HD.
                            cmd = new SqlCommand("sp_select_holiday_check", dbconnect.getConnection());
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = tem_day;
                            cmd.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                            adt = new SqlDataAdapter(cmd);
                            dt = new DataTable();
                            adt.Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                exsist_holi_ltype = dt.Rows[0]["Type"].ToString();
                                if (exsist_holi_ltype == "Single")
                                {
                                    type = "H";
                                }
                                else if (exsist_holi_ltype == "Half")
                                {
                                    type = "HD";
                                }
                                else if (exsist_holi_ltype == "Multiple")
                                {
                                    // holiday_days is todate minus fromdate, counted from fromdate
                                    // rather than tem_day. When the current day is the 10th and
                                    // the range ends on the 12th it is 2, so the 10th and 11th are
                                    // written H here and both counters end on the 12th, which the
                                    // general update below writes with an empty type or S.
                                    DateTime start = Convert.ToDateTime(dt.Rows[0]["fromdate"].ToString());
                                    DateTime end = Convert.ToDateTime(dt.Rows[0]["todate"].ToString());
                                    int holiday_days = ((end - start).Days);
                                    for (int diff_day = 0; diff_day < holiday_days; diff_day++)
                                    {
                                        type = "H";
                                        dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + month_day.ToString("00") + "]='" + type + "' where EID='" + value.ToString() + "'");
                                        type = "";
                                        tem_day = tem_day.AddDays(1);
                                        month_day = month_day + 1;
                                        // Each newly reached day needs its column added here,
                                        // since the outer loop only added the day the range
                                        // started on.
                                        if (employee_ids.IndexOf(value) == 0)
                                        {
                                            dbconnect.ExecuteNonQuery("alter table " + TestMonthly + " add [" + month_day.ToString("00") + "] varchar(100)");
                                        }
                                    }
                                    // Cleared so the day reached after the loop is written by the
                                    // general update below.
                                    exsist_holi_ltype = "";
                                }
                            }
                            else
                            {
                                // Leave is checked per employee, only on days with no attendance
                                // and no holiday; Single gives L and Half gives HD.
                                cmd = new SqlCommand("sp_select_leave_check", dbconnect.getConnection());
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = tem_day;
                                cmd.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                                cmd.Parameters.Add("@emp_id", SqlDbType.Int).Value = value.ToString();
                                adt = new SqlDataAdapter(cmd);
                                dt = new DataTable();
                                adt.Fill(dt);
                                if (dt.Rows.Count > 0)
                                {
                                    exsist_holi_ltype = dt.Rows[0]["Type"].ToString();
                                    if (exsist_holi_ltype == "Single")
                                    {
                                        type = "L";
                                    }
                                    else if (exsist_holi_ltype == "Half")
                                    {
                                        type = "HD";
                                    }
                                    else if (exsist_holi_ltype == "Multiple")
                                    {
                                        DateTime start = Convert.ToDateTime(dt.Rows[0]["fromdate"].ToString());
                                        DateTime end = Convert.ToDateTime(dt.Rows[0]["todate"].ToString());
                                        // DATEDIFF from the current day to todate, plus one,
                                        // counts the leave days left including both ends: from the
                                        // 10th to the 12th gives 2 + 1 = 3.
                                        string strSql1 = "SELECT DATEDIFF(day, '" + tem_day.ToString("yyyyMMdd") + "', '" + end.ToString("yyyyMMdd") + "') as day";
                                        string days_to_end = dbconnect.ExecScal(strSql1);
                                        int mdays = Convert.ToInt32(days_to_end) + 1;
                                        for (int diff_day = 0; diff_day < mdays; diff_day++)
                                        {
                                            // A leave running past the month end stops at its last
                                            // day, so start_leave counts only the days actually
                                            // written.
                                            if (month_day > days)
                                                break;
                                            // diff_day 0 is the current day, whose column the
                                            // outer loop already added.
                                            if (employee_ids.IndexOf(value) == 0 && diff_day > 0)
                                                dbconnect.ExecuteNonQuery("alter table " + TestMonthly + " add [" + month_day.ToString("00") + "] varchar(100)");
                                            type = "L";
                                            dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + month_day.ToString("00") + "]='" + type + "' where EID='" + value.ToString() + "'");
                                            type = "";
                                            tem_day = tem_day.AddDays(1);
                                            month_day = month_day + 1;
                                            start_leave = start_leave + 1;

                                        }
                                        // Marker telling the code below to skip its update;
                                        // month_day goes back to the leave's first day and tem_day
                                        // to the last day written, and the next loop step uses
                                        // start_leave to jump past the leave.
                                        exsist_holi_ltype = "1";
                                        tem_day = tem_day.AddDays(-1);
                                        month_day = month_day - start_leave;
                                    }
                                }
                            }
                        }
                        // A Sunday replaces whatever type was set above, so attendance or a single
                        // holiday on a Sunday is stored as S, except after a multi-day leave,
                        // where nothing more is written for the day.
                        string cal_new_day = tem_day.DayOfWeek.ToString();
                        if (cal_new_day == "Sunday")
                        {
                            type = "S";
                        }
                        if (exsist_holi_ltype == "1")
                        {
                            exsist_holi_ltype = "";
                            type = "";
                        }
                        else if (exsist_holi_ltype == "Multiple")
                        {
                            //skip the row
                        }
                        else
                        {
                            // type is reset after each write; when nothing above set it, the day
                            // is stored as an empty string.
                            dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + month_day.ToString("00") + "]='" + type + "' where EID='" + value.ToString() + "'");
                            type = "";
                            tem_day = tem_day.AddDays(1);
                        }
                    }
                }
            }
            // Runs after every employee and day has been written, and also when the user has no
            // employees.
            bindreport(month1, Year1);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// The month and year form a yyyy-MM-dd string whose day count selects one of four label,
    /// viewer and panel sets; e.g. a 30-day month sets lblMsg3 to the month number, refreshes
    /// ReportViewer1 and shows Panel3.
    /// </summary>
    private void bindreport(string month1, string Year1)
    {
        try
        {
            Month1 = month1;
            int month_no = Convert.ToInt32(Month1);
            string tem_month = month_no.ToString("00");
            string dmonth = Year1 + "-" + tem_month + "-01";
            DateTime first_day = Convert.ToDateTime(dmonth);
            int days = DateTime.DaysInMonth(first_day.Year, first_day.Month);
            if (days == 28)
            {
                lblMsg1.Text = month1;
                ReportViewer2.LocalReport.Refresh();
                Panel2.Visible = true;
            }
            else if (days == 29)
            {
                lblMsg2.Text = month1;
                ReportViewer3.LocalReport.Refresh();
                Panel4.Visible = true;
            }
            else if (days == 30)
            {
                lblMsg3.Text = month1;
                ReportViewer1.LocalReport.Refresh();
                Panel3.Visible = true;
            }
            else if (days == 31)
            {
                lblMsg4.Text = month1;
                ReportViewer4.LocalReport.Refresh();
                Panel5.Visible = true;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void Button4_Click(object sender, EventArgs e)
    {
        // The values are set to empty strings rather than removed, so Page_Load still treats them
        // as present.
        Session["Month1"] = "";
        Session["Year1"] = "";
        Response.Redirect("~/html/AttendanceRegister.aspx");

    }
}
