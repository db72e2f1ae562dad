/*
 * Shows work-progress expense rows for the signed-in user in GridView1, either for one employee
 * chosen in ddlEName or one month at a time with Previous and Next buttons. The month being viewed
 * is kept in hidden fields (year, month, from date, to date). bindData_Emp seeds them with the
 * current month on first load, and bind_reoprt_monthwise_Emp reads and rewrites them on each step,
 * so the position survives postbacks in the form rather than in class fields. A static web method
 * separately returns one employee's report attachments as DataSet XML.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using System.Web.Services;
using System.Globalization;


public partial class ShowExpenses : System.Web.UI.Page
{
    SqlConnection cn = new SqlConnection();
    ArrayList arr=new ArrayList();
    /// <summary>
    /// Set again from the session on every request, because each request gets a new page instance
    /// and fields do not survive a postback.
    /// </summary>
    private int user_id;
    public int k, j, empid;
    public string link;
    public string EID;
    protected void Page_Load(object sender, EventArgs e)
    {

        // Response.Redirect ends the response, so a request without both session keys never
        // reaches the int.Parse below, which would fail on a missing User_id.
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        user_id = int.Parse(Session["User_id"].ToString());
        // Seeding runs only on the first load; on postbacks the hidden fields already hold the
        // month being viewed and must not be reset to the current month.
        if (!IsPostBack)
        {
            GridView1.Visible = false;

            hf_user_id.Value = user_id.ToString();
            bindData_Emp();     
        }
    }

    /// <summary>
    /// Lists every expense row of the signed-in user for the employee selected in ddlEName, with no
    /// month limit. CONVERT style 105 renders add_date as dd-mm-yyyy text, and distinct drops rows
    /// that are identical in all selected columns. Any failure is logged, and the grid keeps what
    /// it showed before.
    /// </summary>
    protected void bindadvance()
    {
        try
        {
            SqlDataAdapter sqlda = new SqlDataAdapter("select distinct (select CONVERT(CHAR(10),add_date,105)) as add_date,e.ename,daily_expenses_cost,daily_expenses_description, daily_travel_cost,daily_mtrl_cost,daily_travel_description,daily_mtrl_description ,TotalExpenses from Work_progress wp inner join employeemaster e on e.EID=wp.empid where wp.user_id = @user_id and wp.Empid = @empid  ", dbconnect.getConnection());
            sqlda.SelectCommand.Parameters.AddWithValue("@user_id", user_id);
            sqlda.SelectCommand.Parameters.AddWithValue("@empid", ddlEName.SelectedValue);
            DataTable dt = new DataTable();
            sqlda.Fill(dt);
           
            // With no match, the grid is hidden and lblView shows a message instead of an empty
            // table.
            if (dt.Rows.Count > 0)
            {
                GridView1.Visible = true;


                int expense = Convert.ToInt32(dt.Rows[0]["daily_expenses_cost"].ToString());
                int travel = Convert.ToInt32(dt.Rows[0]["daily_travel_cost"].ToString());
                int mtrl_ticket = Convert.ToInt32(dt.Rows[0]["daily_mtrl_cost"].ToString());
                Panel4.Visible = true;
                GridView1.DataSource = dt;
                GridView1.DataBind();
                lblView.Text = "";
            }
            else
            {
                GridView1.Visible = false;
                lblView.Text = "No search found for this Employee";
            }
        }
        catch (Exception exc)
        {
            ErrorLog.write(exc);                     
        }
    }
    protected void clear()
    {
        ddlEName.ClearSelection();       
    }
    protected void ddlEName_SelectedIndexChanged(object sender, EventArgs e)
    {
        bindadvance();
    }

    /// <summary>
    /// Sets the view to the current month, from the 1st to today rather than to the month's end,
    /// and stores it in the hidden fields that Previous and Next step from. It queries nothing, so
    /// the grid stays unbound until a button or the employee list is used.
    /// </summary>
    public void bindData_Emp()
    {
        try
        {
            GridView1.Visible = true;
           
            string todate = "";
            string fromdate = "";
            string month_no = "";
            string year_no = "";
            string month_desc = "";
            string desc_year = "";

            todate = DateTime.Now.ToString("dd/MM/yyyy");
            month_no = Convert.ToString(DateTime.Now.Month);
            year_no = Convert.ToString(DateTime.Now.Year);
            desc_year = year_no;

            // fromdate has no zero padding (for month 3 it is 1/3/yyyy), while todate uses
            // dd/MM/yyyy. Previous and Next read only the month and year fields and rebuild both
            // date strings themselves.
            fromdate = "1" + "/" + month_no + "/" + year_no;
           
            hf_year_no_enquiry.Value = year_no;
            hf_month_no_enquiry.Value = month_no;
            hf_from_date_enquiry.Value = fromdate;
            hf_todate_enquiry.Value = todate;

            month_desc = find_month(month_no);

            lblCurrentmonth.Text = month_desc + " " + desc_year;
        }
        catch (Exception exc)
        {
            ErrorLog.write(exc);
        }
    }

    /// <summary>
    /// Maps a month number given as text to its English name by exact string match. Only "1"
    /// through "12" match, so "01", "0" or "13" return an empty string.
    /// </summary>
    public string find_month(string monthnumber)
    {
        string month = "";
        if (monthnumber == "1")
        {
            month = "January";
        }
        else if (monthnumber == "2")
        {
            month = "February";
        }
        else if (monthnumber == "3")
        {
            month = "March";
        }
        else if (monthnumber == "4")
        {
            month = "April";
        }
        else if (monthnumber == "5")
        {
            month = "May";
        }
        else if (monthnumber == "6")
        {
            month = "June";
        }
        else if (monthnumber == "7")
        {
            month = "July";
        }
        else if (monthnumber == "8")
        {
            month = "August";
        }
        else if (monthnumber == "9")
        {
            month = "September";
        }
        else if (monthnumber == "10")
        {
            month = "October";
        }
        else if (monthnumber == "11")
        {
            month = "November";
        }
        else if (monthnumber == "12")
        {
            month = "December";
        }
        return month;
    }

    /// <summary>
    /// Steps the view one month back. Empty hidden month or year fields mean the page was never
    /// seeded, so it falls back to the current month instead of stepping. It also clears the date
    /// boxes and re-enables Next, which Next disables when it reaches the current month.
    /// </summary>
    protected void btnPreEmp_Click(object sender, EventArgs e)
    {
        try
        {
          
            {
                GridView1.Visible = true;
                
                lbl_reoprt_end_records.Visible = false;
                txtFrmEmp.Text = "";
                txtToEmp.Text = "";
                btnNxtEmp.Enabled = true;
                

                if (hf_year_no_enquiry.Value == "" || hf_month_no_enquiry.Value == "")
                {
                    txtFrmEmp.Text = "";
                    txtToEmp.Text = "";
                    bind_reoprt_monthwise_Emp(0, "pre");
                }
                else
                {
                    bind_reoprt_monthwise_Emp(1, "pre");
                }
                if (hf_enq_quo_records_count.Value == "0")
                {
                    lblView.Visible = true;
                    lblView.Text = "No Records Found.";
                }
                else
                {
                }
            }
        }
        catch (Exception exc)
        {
            ErrorLog.write(exc);
        }

    }


    /// <summary>
    /// Steps one month forward, unless the label already shows the current month and year. In that
    /// case it shows the end-of-records note and disables itself until Previous is used.
    /// </summary>
    protected void btnNxtEmp_Click(object sender, EventArgs e)
    {
        try
        {
            GridView1.Visible = true;
           
            txtToEmp.Text = "";
            txtFrmEmp.Text = "";

            string month_no_cur = Convert.ToString(DateTime.Now.Month);
            string year_no_cur = Convert.ToString(DateTime.Now.Year);
            string month_desc_cur = find_month(month_no_cur);
            // The check compares displayed text, so it depends on lblCurrentmonth being written in
            // the same "Month yyyy" form that find_month and the binders produce.
            if (lblCurrentmonth.Text == month_desc_cur + " " + year_no_cur)
            {
                lbl_reoprt_end_records.Visible = true;
                lbl_reoprt_end_records.Text = "You have reached at end of the record.";
                btnNxtEmp.Enabled = false;
            }
            else
            {
                lbl_reoprt_end_records.Text = "";
                bind_reoprt_monthwise_Emp(1, "next");
            }
        }
        catch (Exception exc)
        {
            ErrorLog.write(exc);
        }
    }


    /// <summary>
    /// Works out a month range and lists the user's expense rows dated inside it, across all
    /// employees. month_no 0 selects the current month whatever pre_next says; otherwise "pre" or
    /// "next" moves one month from the hidden fields. Any other pre_next with a nonzero month_no
    /// leaves the dates empty, so the parse below throws and is logged.
    /// </summary>
    public void bind_reoprt_monthwise_Emp(int month_no, string pre_next)
    {
        try
        {
            string todate = "";
            string fromdate = "";
            string month_no1 = "";
            string year_no = "";
            string month_desc = "";
            string desc_year = "";

            int year_no2, month_no2, day2;

            if (month_no == 0)
            {
                todate = DateTime.Now.ToString("dd/MM/yyyy");
                month_no1 = Convert.ToString(DateTime.Now.Month);
                year_no = Convert.ToString(DateTime.Now.Year);
                desc_year = year_no;
                fromdate = "1" + "/" + month_no1 + "/" + year_no;

                hf_year_no_enquiry.Value = year_no;
                hf_month_no_enquiry.Value = month_no1;
                hf_from_date_enquiry.Value = fromdate;
                hf_todate_enquiry.Value = todate;

                month_desc = find_month(month_no1);
            }
            else if (pre_next == "pre")
            {
                year_no2 = Convert.ToInt32(hf_year_no_enquiry.Value);
                month_no2 = Convert.ToInt32(hf_month_no_enquiry.Value);
                // Wraps January back to December of the year before. Month 1 of year Y becomes
                // month 12 of Y-1, so the range runs from 1/12/(Y-1) to 31/12/(Y-1).
                month_no2 = month_no2 - 1;
                if (month_no2 == 0)
                {
                    month_no2 = 12;
                    year_no2 = year_no2 - 1;
                }
                desc_year = year_no2.ToString();
                month_desc = find_month(month_no2.ToString());
                // DaysInMonth gives the last day, such as 29 for February in a leap year, so the
                // range covers the whole month.
                day2 = DateTime.DaysInMonth(year_no2, month_no2);


                todate = day2 + "/" + month_no2 + "/" + year_no2;
                fromdate = "1" + "/" + month_no2 + "/" + year_no2;

                hf_year_no_enquiry.Value = year_no2.ToString();
                hf_month_no_enquiry.Value = month_no2.ToString();
                hf_from_date_enquiry.Value = fromdate;
                hf_todate_enquiry.Value = todate;
            }
            else if (pre_next == "next")
            {
                year_no2 = Convert.ToInt32(hf_year_no_enquiry.Value);
                month_no2 = Convert.ToInt32(hf_month_no_enquiry.Value);
                month_no2 = month_no2 + 1;
                if (month_no2 == 13)
                {
                    month_no2 = 1;
                    year_no2 = year_no2 + 1;
                }
                desc_year = year_no2.ToString();
                month_desc = find_month(month_no2.ToString());
                day2 = DateTime.DaysInMonth(year_no2, month_no2);

                todate = day2 + "/" + month_no2 + "/" + year_no2;
                fromdate = "1" + "/" + month_no2 + "/" + year_no2;

                hf_year_no_enquiry.Value = year_no2.ToString();
                hf_month_no_enquiry.Value = month_no2.ToString();
                hf_from_date_enquiry.Value = fromdate;
                hf_todate_enquiry.Value = todate;
            }
            lblCurrentmonth.Text = month_desc + " " + desc_year;

            hf_date_enquiry.Value = fromdate;



            // Query errors are logged here, after the label and hidden fields have already moved
            // to the new month.
            try
            {
                SqlDataAdapter sqlda = new SqlDataAdapter("select distinct (select CONVERT(CHAR(10),add_date,105)) as add_date,e.ename,daily_expenses_cost,daily_expenses_description, daily_travel_cost,daily_mtrl_cost,daily_travel_description,daily_mtrl_description ,TotalExpenses from Work_progress wp inner join employeemaster e on e.EID=wp.empid where wp.user_id = @user_id and wp.add_date between @fromdate and @todate ", dbconnect.getConnection());
                sqlda.SelectCommand.Parameters.AddWithValue("@user_id", user_id);
                // The strings are parsed as day/month/year with the invariant culture, so the
                // server's regional settings cannot swap day and month.
                sqlda.SelectCommand.Parameters.Add("@fromdate", SqlDbType.DateTime).Value = DateTime.ParseExact(fromdate, "d/M/yyyy", CultureInfo.InvariantCulture);
                sqlda.SelectCommand.Parameters.Add("@todate", SqlDbType.DateTime).Value = DateTime.ParseExact(todate, "d/M/yyyy", CultureInfo.InvariantCulture);
                DataTable dt = new DataTable();
                sqlda.Fill(dt);
               
                if (dt.Rows.Count > 0)
                {
                    GridView1.Visible = true;


                    int expense = Convert.ToInt32(dt.Rows[0]["daily_expenses_cost"].ToString());
                    int travel = Convert.ToInt32(dt.Rows[0]["daily_travel_cost"].ToString());
                    int mtrl_ticket = Convert.ToInt32(dt.Rows[0]["daily_mtrl_cost"].ToString());
                    Panel4.Visible = true;
                    GridView1.DataSource = dt;
                    GridView1.DataBind();
                    lblView.Text = "";
                }
                else
                {
                    GridView1.Visible = false;
                    lblView.Text = "No search found for this Employee";
                }
            }
            catch (Exception exc)
            {
                ErrorLog.write(exc);
            }
        }

        catch (Exception exc)
        {
            ErrorLog.write(exc);
        }

     
       
    }



    


    /// <summary>
    /// Called from the client outside the page life cycle, so it reads the session through
    /// HttpContext. It returns DataSet XML that holds a QuotationAttach table of attachment and
    /// title pairs only when rows exist. A session mismatch, no match or a failure all return the
    /// XML of an empty DataSet.
    /// </summary>
    [System.Web.Services.WebMethod]
    public static string show_attachments(string user_id, string UploadedEID)
    {
       
            DataSet ds = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();
            DataTable dt = new System.Data.DataTable();
            try
            {
                // Only the signed-in user's own reports, of the chosen employee.
                if (HttpContext.Current.Session["User_id"] == null || HttpContext.Current.Session["User_id"].ToString() != user_id)
                {
                    return ds.GetXml();
                }
                // Matches attachments of this user's and employee's Work_progress reports whose
                // sub-stage equals the report's sub-stage, skipping empty attachments.
                da = new SqlDataAdapter("select m.attachment,m.MomTitle from Mom_Details m inner join Work_progress w on w.work_progress_id = m.report_id where m.sub_stage_id = w.substage_id and m.attachment != '' and w.user_id = @user_id and w.Empid = @UploadedEID", dbconnect.getConnection());
                // Both parameters are typed Int, but the arguments are strings. Text that is not a
                // number fails when the command runs, and the catch below handles it.
                da.SelectCommand.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;
                da.SelectCommand.Parameters.Add("@UploadedEID", SqlDbType.Int).Value = UploadedEID;
                da.Fill(dt);
                dt.TableName = "QuotationAttach";
                if (dt.Rows.Count > 0)
                {
                    ds.Tables.Add(dt);
                }
            }
            catch (Exception exc)
            {
                ErrorLog.write(exc);
            }
            return ds.GetXml();
        
    }
}
