/*
 * Lets a logged-in employee file leave requests (half day, single day or a date range) through the
 * SpAvailLeaves procedure and see them in a grid. Every request rebuilds user_id and EID from the
 * session in Page_Load, and the submit, grid and report handlers read those fields afterwards. On
 * first load a Director-only button is shown or hidden; it opens a panel that lists a chosen
 * employee's leaves between two dates. Other buttons switch panels for adding leave and for a
 * back-dated report, which is saved through the work-progress procedure. Exceptions are written to
 * ErrorLog, not shown on the page.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Admin_AvailLeaves : System.Web.UI.Page
{
    /// <summary>
    /// Each page instance has its own connection, and each handler opens and closes it;
    /// btnSubmit_Click also disposes it in its finally block.
    /// </summary>
    SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    SqlCommand cmd;
    /// <summary>
    /// Set from the session on every request; used as the employee code both in the leave insert
    /// and in the grid filter.
    /// </summary>
    string EID;
    int user_id;
    /// <summary>
    /// Set only on first load; it controls btn_show_leaves, whose visibility then carries into
    /// postbacks.
    /// </summary>
    string designation_emp = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Cleared on every request so a message from an earlier submit does not remain on the
            // next postback.
            lblInsert.Text = "";
            if (!Page.IsPostBack)
            {
                // Both Admin and User_id must be present; this check runs only on first load.
                if (Session["Admin"] == null || Session["User_id"] == null )
                {
                    Response.Redirect("~/index.aspx");
                }
                // int.Parse throws FormatException for a non-numeric User_id, and the outer catch
                // logs it.
                user_id = int.Parse(Session["User_id"].ToString());

                if (Session["designation"] != null)
                {
                    // Exact, case-sensitive match: only "Director" shows the leave-report button;
                    // any other or missing designation leaves it hidden.
                    if (Convert.ToString(Session["designation"]) == "Director")
                    {
                        designation_emp = "Director";
                    }
                    else
                    {
                        designation_emp = "";
                    }
                
                }
                if (designation_emp == "Director")
                {
                    btn_show_leaves.Visible = true;
                }
                else
                {

                    btn_show_leaves.Visible = false;
                }

                // Must run before bindgrid below, because bindgrid filters the AvailLeaves rows by
                // EID.
                EID = dbconnect.ExecScal("select eid,EName from EmployeeMaster where  EID=" + Session["RowId"] + " and user_id=" + user_id + "");
                bindgrid();
                bind_employee_drop_down();
                // All optional panels start hidden; the buttons further down reveal one at a time.
                pnlTime.Visible = false;
                pnl_back_date_report.Visible = false;
                pnlPartial.Visible = false;
                Panel3.Visible = false;
            }
            // Fields are not kept between requests, so user_id and EID are rebuilt here on every
            // postback for the handlers that run after Page_Load.
            user_id = int.Parse(Session["User_id"].ToString());
            EID = dbconnect.ExecScal("select eid,EName from EmployeeMaster where  EID=" + Session["RowId"] + " and user_id=" + user_id + "");

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Binds ddlEName to this user's employees first and then inserts the placeholder, so the
    /// placeholder always lands at index 0 above the bound names.
    /// </summary>
    public void bind_employee_drop_down()
    {
        employee_list objEmp = new employee_list();
        objEmp.show_employee_list(ddlEName, Convert.ToString(user_id));
        ddlEName.Items.Insert(0, "- Select Employee -");
    }
    /// <summary>
    /// The three radio handlers each show only their own input panel, so the panel visible when
    /// btnSubmit_Click runs matches the checked radio.
    /// </summary>
    protected void rbHalf_CheckedChanged(object sender, EventArgs e)
    {
        pnlHalf.Visible = true;
        pnlSingle.Visible = false;
        pnlMultiple.Visible = false;
        btnSubmit.Visible = true;
        lblInsert.Text = "";
    }
    protected void rbSingle_CheckedChanged(object sender, EventArgs e)
    {
        pnlHalf.Visible = false;
        pnlSingle.Visible = true;
        pnlMultiple.Visible = false;
        btnSubmit.Visible = true;
        lblInsert.Text = "";
    }
    protected void rbMultiple_CheckedChanged(object sender, EventArgs e)
    {
        pnlHalf.Visible = false;
        pnlSingle.Visible = false;
        pnlMultiple.Visible = true;
        btnSubmit.Visible = true;
        lblInsert.Text = "";
    }

    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            // If no radio is checked, type stays "", both dates stay at DateTime.Now and hours at
            // 0, and the procedure is still called with those values.
            string type = "";
            string purpose = "";
            DateTime fromdate = DateTime.Now;
            DateTime toDate = DateTime.Now;
            int hours = 0;

            if (rbHalf.Checked == true)
            {
                type = "Half";
                // Convert.ToDateTime parses using the current culture; an empty or unparsable box
                // throws FormatException, which the outer catch logs, and nothing is inserted.
                fromdate = Convert.ToDateTime(txtDate.Text);
                toDate = Convert.ToDateTime(txtDate.Text);
                // Only the Half type sends 5 for @Hours; Single and Multiple send 0.
                hours = 5;
                purpose = txtPurpose.Text.Trim();
            }
            else if (rbSingle.Checked == true)
            {
                type = "Single";
                fromdate = Convert.ToDateTime(txtDate1.Text);
                toDate = Convert.ToDateTime(txtDate1.Text);
                hours = 0;
                purpose = txtPurpose1.Text.Trim();
            }
            else if (rbMultiple.Checked == true)
            {
                // Multiple takes both ends from separate boxes, while Half and Single use one box
                // for both dates.
                type = "Multiple";
                fromdate = Convert.ToDateTime(txtFrom.Text);
                toDate = Convert.ToDateTime(txtTo.Text);
                hours = 0;
                purpose = txtPurpose2.Text.Trim();
            }

            SqlCommand cmd = new SqlCommand("SpAvailLeaves", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@ECode", SqlDbType.VarChar).Value = EID;
            cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = fromdate;
            cmd.Parameters.Add("@Todate", SqlDbType.DateTime).Value = toDate;
            cmd.Parameters.Add("@Purpose", SqlDbType.VarChar).Value = purpose;
            // Every new request is stored with the approval state "Pending".
            cmd.Parameters.Add("@Approve", SqlDbType.VarChar).Value = "Pending";
            cmd.Parameters.Add("@Hours", SqlDbType.Int).Value = hours;
            cmd.Parameters.Add("@Type", SqlDbType.VarChar).Value = type;
            cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;
            // The AM/PM choice is sent for every leave type, not only for Half.
            cmd.Parameters.Add("@am_pm", SqlDbType.VarChar).Value = ddl_amPM_list.SelectedValue.ToString();
            try
            {
                // If the open or the insert fails, this inner catch logs the error and the form
                // fields stay filled; finally then closes and disposes the connection.
                cn.Open();

                cmd.ExecuteNonQuery();
                lblInsert.Visible = true;
                lblInsert.Text = "Record inserted successfully";
                txtDate.Text = "";
                txtDate1.Text = "";
                txtFrom.Text = "";
                txtPurpose.Text = "";
                txtPurpose1.Text = "";
                txtPurpose2.Text = "";
                txtTo.Text = "";
                // Rebinds so the newly inserted request shows up in the grid.
                bindgrid();
            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
            }
            finally
            {
                cn.Close();
                cn.Dispose();
            }
               
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    private void bindgrid()
    {
        try
        {
            // Lists only this employee's leaves for this user, sorted by FromDate; the grid
            // displays the fromdatevar and Todatevar columns.
            DataTable dt = dbconnect.getData("select Rowid,Purpose,Type,fromdatevar,Todatevar,Approve from AvailLeaves where ECode='" + EID + "' and user_id=" + user_id + " order by FromDate");
            // With no rows the grid panel is hidden and lblInsert is made visible.
            if (dt.Rows.Count > 0)
            {
                Panel2.Visible = true;
                lblInsert.Visible = false;
                GridView1.DataSource = dt;
                GridView1.DataBind();
            }
            else
            {
                Panel2.Visible = false;
                lblInsert.Visible = true;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void btnShowLeave_Click(object sender, EventArgs e)
    {
        try
        {
            // CONVERT style 105 formats dates as dd-mm-yyyy. BETWEEN includes both ends but tests
            // FromDate only, so with a range of 10 to 20 a leave from the 8th to the 12th is not
            // returned.
            string dates = "select CONVERT(CHAR(10),FromDate,105) as FromDate,CONVERT(CHAR(10),ToDate,105) as ToDate,Dayscount,ECode from AvailLeaves where ECode=@ECode"
                + " and FromDate between @FromDate and @ToDate and user_id=@user_id order by FromDate";
            SqlDataAdapter adp = new SqlDataAdapter(dates, cn);
            // The employee code comes from txtECode, which ddlEName_SelectedIndexChanged fills,
            // not from the page's EID field.
            adp.SelectCommand.Parameters.AddWithValue("@ECode", txtECode.Text);
            // The dates go in as text, so SQL Server converts them to datetime when it compares
            // them.
            adp.SelectCommand.Parameters.AddWithValue("@FromDate", txtFrom_date.Text);
            adp.SelectCommand.Parameters.AddWithValue("@ToDate", txtTo_date.Text);
            adp.SelectCommand.Parameters.AddWithValue("@user_id", user_id);
            DataTable dt = new DataTable();
            adp.Fill(dt);
            if (dt.Rows.Count == 0)
            {
                lbl_show_masg.Text = "No Leaves found";
                Panel3.Visible = false;
            }
            else
            {
                lbl_show_masg.Text = "";
                Panel3.Visible = true;
                GridView2.Visible = true;
                GridView2.DataSource = dt;
                GridView2.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void ddlEName_SelectedIndexChanged(object sender, EventArgs e)
    {
        lbl_show_masg.Text = "";
        // Single quotes in the selected value are doubled so it stays inside the SQL string
        // literal.
        txtECode.Text = dbconnect.ExecScal("select EID from EmployeeMaster where EID='" + ddlEName.SelectedValue.Replace("'", "''") + "' and user_id=" + user_id + "");
    }
    /// <summary>
    /// Shows the partial-leave panel and the results panel and hides the other two panels.
    /// </summary>
    protected void btn_show_leaves_Click(object sender, EventArgs e)
    {
        lbl_msg_report.Text = "";
        pnlTime.Visible = false;
        pnlPartial.Visible = true;
        Panel3.Visible = true;
        pnl_back_date_report.Visible = false;
    }
    protected void btn_submit_report_Click(object sender, EventArgs e)
    {
        try
        {
            
            // Saves the back-dated report as a work-progress row whose stage, project and cost
            // fields are zero and whose back-date flags are 0.
            cmd = new SqlCommand("sp_insert_workprogress", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@progress_desc", SqlDbType.VarChar).Value = txt_report_desc.Text;
            cmd.Parameters.Add("@progress_percentages", SqlDbType.Decimal).Value = 0.00;
            cmd.Parameters.Add("@substage_id", SqlDbType.Int).Value = 0;
            cmd.Parameters.Add("@add_date", SqlDbType.DateTime).Value = txt_report_date.Text;
            cmd.Parameters.Add("@Mainstage_ID", SqlDbType.Int).Value = 0;
            cmd.Parameters.Add("@Prid", SqlDbType.Int).Value = 0;
            cmd.Parameters.Add("@cid", SqlDbType.Int).Value = 0;
            // EID is a string assigned to an Int parameter, so a non-numeric value fails at
            // ExecuteNonQuery and is logged.
            cmd.Parameters.Add("@empid", SqlDbType.Int).Value = EID;
            cmd.Parameters.Add("@User_id", SqlDbType.Int).Value = user_id;
            cmd.Parameters.Add("@daily_expenses_cost", SqlDbType.BigInt).Value = 0;
            cmd.Parameters.Add("@daily_expenses_description", SqlDbType.VarChar).Value = "";
            cmd.Parameters.Add("@back_date_reoprt", SqlDbType.Bit).Value = 0;
            cmd.Parameters.Add("@back_reoprt_approve_status", SqlDbType.Bit).Value = 0;
            cmd.Parameters.Add("@result", SqlDbType.BigInt).Direction = ParameterDirection.Output;
            cn.Open();
            // Result is the affected-row count from ExecuteNonQuery, not the @result output
            // parameter.
            int Result = cmd.ExecuteNonQuery();
            cn.Close();
            // The confirmation appears and the inputs are cleared only when at least one row was
            // reported as affected; otherwise the form stays as typed.
            if (Result > 0)
            {
                lbl_msg_report.Text = "Reoprt reason submited successfully.";
                txt_report_date.Text = "";
                txt_report_desc.Text = "";
            }
        }
        catch (Exception ex)
        {
            // Closes the connection on failure so a later handler can open it again.
            cn.Close();
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Shows only the back-dated report panel.
    /// </summary>
    protected void btn_back_date_reoprt_Click(object sender, EventArgs e)
    {
        lbl_msg_report.Text = "";
        pnl_back_date_report.Visible = true;
        pnlTime.Visible = false;
        Panel3.Visible = false;
        pnlPartial.Visible = false;
    }
    /// <summary>
    /// Shows only the leave-entry panel.
    /// </summary>
    protected void btn_add_leave_Click(object sender, EventArgs e)
    {
        lbl_msg_report.Text = "";
        pnl_back_date_report.Visible = false;
        pnlTime.Visible = true;
        pnlPartial.Visible = false;
    }
}
