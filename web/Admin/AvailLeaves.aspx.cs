/*
 * Handles an admin page where the signed-in account records leave requests for one employee, lists
 * them, looks up another employee's leaves by date range and files back-date report reasons.
 * Page_Load sets user_id and EID from session on every request, and the insert, grid and report
 * handlers all read those two fields, so they must be set before any handler runs. Leave rows go
 * in through the SpAvailLeaves procedure, and bindgrid then reloads the employee's list. The
 * remaining buttons only switch which of pnlTime, pnlPartial, Panel3 and pnl_back_date_report is
 * visible.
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
using AjaxControlToolkit;
using System.Data.SqlClient;

public partial class Admin_AvailLeaves : System.Web.UI.Page
{
    /// <summary>
    /// A new page instance, and so a new connection, is built for each request, so btnSubmit_Click
    /// disposing it never affects a later postback.
    /// </summary>
    SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);

    private SqlCommand cmd;

    /// <summary>
    /// These fields are not kept across postbacks, which is why Page_Load fills user_id and EID
    /// again on every request, not only the first.
    /// </summary>
    private string EID;
    private int user_id;
    private string designation_emp = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            lblInsert.Text = "";
            // Both Admin and User_id must be in session; otherwise the user is sent to the login
            // page before anything reads them.
            if (Session["Admin"] == null || Session["User_id"] == null)
            {
                Response.Redirect("~/index.aspx");
            }
            if (!IsPostBack)
            {
                user_id = int.Parse(Session["User_id"].ToString());
                // When designation is missing, designation_emp keeps its initial "", so the lookup
                // button is hidden just as for any non-Director.
                if (Session["designation"] != null)
                {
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
                // user_id is set above first because the query and bindgrid both filter on it.
                EID = dbconnect.ExecScal("select eid,EName from EmployeeMaster where  EID=" + Session["RowId"] + " and user_id=" + user_id);
                bindgrid();
                // The dropdown is filled after user_id is set, since show_employee_list receives
                // it as the account filter.
                bind_employee_drop_down();
                pnlTime.Visible = false;
                pnl_back_date_report.Visible = false;
                pnlPartial.Visible = false;
                Panel3.Visible = false;
            }

            // Repeated outside the IsPostBack block so that postback handlers such as
            // btnSubmit_Click and btn_submit_report_Click see the current employee and account.
            user_id = int.Parse(Session["User_id"].ToString());
            EID = dbconnect.ExecScal("select eid,EName from EmployeeMaster where  EID=" + Session["RowId"] + " and user_id=" + user_id);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    public void bind_employee_drop_down()
    {
        employee_list employees;
        employees = new employee_list();
        employees.show_employee_list(ddlEName, Convert.ToString(user_id));

        // Inserting a plain string makes the placeholder's value equal its text, so choosing it
        // later matches no EID.
        ddlEName.Items.Insert(0, "- Select Employee -");
    }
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
    /// <summary>
    /// Only one radio branch runs; with none checked, Type stays "" and both dates stay at the
    /// current time, and that row is still sent.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            String Type = "";
            String Purpose = "";
            DateTime fromdate = DateTime.Now;
            DateTime todate = DateTime.Now;
            int hours = 0;
            if (rbHalf.Checked)
            {
                Type = "Half";
                fromdate = Convert.ToDateTime(txtDate.Text);
                todate = Convert.ToDateTime(txtDate.Text);
                // A half day is stored as 5 hours on a single date; for example 12 March half day
                // gives FromDate = ToDate = 12 March, Hours = 5.
                hours = 5;
                Purpose = txtPurpose.Text.Trim();
            }
            else if (rbSingle.Checked)
            {
                Type = "Single";
                fromdate = Convert.ToDateTime(txtDate1.Text);
                todate = Convert.ToDateTime(txtDate1.Text);
                hours = 0;
                Purpose = txtPurpose1.Text.Trim();
            }
            else if (rbMultiple.Checked)
            {
                Type = "Multiple";
                fromdate = Convert.ToDateTime(txtFrom.Text);
                todate = Convert.ToDateTime(txtTo.Text);
                hours = 0;
                Purpose = txtPurpose2.Text.Trim();
            }
            // This local cmd hides the cmd field, so this handler leaves the field untouched.
            SqlCommand cmd = new SqlCommand("SpAvailLeaves", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@ECode", SqlDbType.VarChar).Value = EID;
            cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = fromdate;
            cmd.Parameters.Add("@Todate", SqlDbType.DateTime).Value = todate;
            cmd.Parameters.Add("@Purpose", SqlDbType.VarChar).Value = Purpose;
            cmd.Parameters.Add("@Approve", SqlDbType.VarChar).Value = "Pending";
            cmd.Parameters.Add("@Hours", SqlDbType.Int).Value = hours;
            cmd.Parameters.Add("@Type", SqlDbType.VarChar).Value = Type;
            cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;

            // The AM/PM dropdown value is sent for every leave type, not only for half days.
            cmd.Parameters.Add("@am_pm", SqlDbType.VarChar).Value = ddl_amPM_list.SelectedValue;
            try
            {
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
                // bindgrid loads through dbconnect, not cn, so it does not depend on this
                // connection staying open.
                bindgrid();
            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
            }
            finally
            {
                cn.Close();
                // Closing and then disposing in finally releases the connection whether or not the
                // insert succeeded.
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
            // The list is filtered by both ECode and user_id. When rows come back, lblInsert is
            // hidden, which also hides a success message set just before the call.
            DataTable dt = dbconnect.getData("select Rowid,Purpose,Type,fromdatevar,Todatevar,Approve from AvailLeaves where ECode='" + EID + "'" + " and user_id=" + user_id + " order by FromDate");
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
            String str;

            // Only FromDate is tested, and BETWEEN includes both ends; a leave from 28 Feb to 3
            // Mar is not listed for a 1–31 Mar range. Style 105 returns dates as dd-mm-yyyy text.
            str = "select CONVERT(CHAR(10),FromDate,105) as FromDate,CONVERT(CHAR(10),ToDate,105) as ToDate,Dayscount,ECode from AvailLeaves where ECode=@ECode and FromDate between @FromDate and @ToDate and user_id=@user_id order by FromDate";
            cmd = new SqlCommand(str, cn);
            cmd.Parameters.Add("@ECode", SqlDbType.VarChar).Value = txtECode.Text;
            // Convert.ToDateTime parses with the server's current culture; unparsable text throws
            // and is logged by the catch, leaving the grid as it was.
            cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = Convert.ToDateTime(txtFrom_date.Text);
            cmd.Parameters.Add("@ToDate", SqlDbType.DateTime).Value = Convert.ToDateTime(txtTo_date.Text);
            cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;
            DataTable dt;
            dt = new DataTable();
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            adapter.Fill(dt);

            // An empty result hides Panel3 entirely, so only the "No Leaves found" label remains.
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
    /// <summary>
    /// Copies the selected employee's EID into txtECode, which btnShowLeave_Click then uses. With
    /// the placeholder selected, no row matches, ExecuteScalar returns null and Convert.ToString
    /// turns it into "".
    /// </summary>
    protected void ddlEName_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.lbl_show_masg.Text = "";
        cmd = new SqlCommand("select EID from EmployeeMaster where EID=@EID and user_id=@user_id", cn);
        cmd.Parameters.Add("@EID", SqlDbType.VarChar).Value = ddlEName.SelectedValue;
        cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;
        try
        {
            cn.Open();
            txtECode.Text = Convert.ToString(cmd.ExecuteScalar());
        }
        finally
        {
            cn.Close();
        }
    }
    /// <summary>
    /// Opens the lookup area, with Panel3 shown, and hides the leave entry and back-date panels.
    /// </summary>
    protected void btn_show_leaves_Click(object sender, EventArgs e)
    {
        lbl_msg_report.Text = "";
        pnlTime.Visible = false;
        pnlPartial.Visible = true;
        Panel3.Visible = true;
        pnl_back_date_report.Visible = false;


    }
    /// <summary>
    /// Files a back-date report reason through sp_insert_workprogress; only the description, date,
    /// employee and account carry real values.
    /// </summary>
    protected void btn_submit_report_Click(object sender, EventArgs e)
    {
        try
        {

            cmd = new SqlCommand("sp_insert_workprogress", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@progress_desc", SqlDbType.VarChar).Value = txt_report_desc.Text;
            cmd.Parameters.Add("@progress_percentages", SqlDbType.Decimal).Value = 0.00;
            cmd.Parameters.Add("@substage_id", SqlDbType.Int).Value = 0;
            // The date text is assigned unconverted and is converted to DateTime only when the
            // command executes, so a bad date fails there and is logged by the catch.
            cmd.Parameters.Add("@add_date", SqlDbType.DateTime).Value = txt_report_date.Text;
            cmd.Parameters.Add("@Mainstage_ID", SqlDbType.Int).Value = 0;
            cmd.Parameters.Add("@Prid", SqlDbType.Int).Value = 0;
            cmd.Parameters.Add("@cid", SqlDbType.Int).Value = 0;
            // EID is text that has to convert to int at execution for this Int parameter.
            cmd.Parameters.Add("@empid", SqlDbType.Int).Value = EID;
            cmd.Parameters.Add("@User_id", SqlDbType.Int).Value = user_id;
            cmd.Parameters.Add("@daily_expenses_cost", SqlDbType.BigInt).Value = 0;
            cmd.Parameters.Add("@daily_expenses_description", SqlDbType.VarChar).Value = "";
            cmd.Parameters.Add("@back_date_reoprt", SqlDbType.Bit).Value = 0;
            cmd.Parameters.Add("@back_reoprt_approve_status", SqlDbType.Bit).Value = 0;
            cmd.Parameters.Add("@result", SqlDbType.BigInt).Direction = ParameterDirection.Output;
            cn.Open();
            // ExecuteNonQuery returns affected rows, or -1 when the procedure suppresses row
            // counts, so the success message shows only for a positive count.
            int result = cmd.ExecuteNonQuery();
            cn.Close();
            if (result > 0)
            {
                lbl_msg_report.Text = "Reoprt reason submited successfully.";                
                txt_report_date.Text = "";
                txt_report_desc.Text = "";
            }
        }
        catch (Exception ex)
        {
            // Closing here covers a failure after Open; the fields keep their text so the user can
            // resubmit.
            cn.Close();
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Shows only the back-date report panel, with the leave entry, lookup and results panels
    /// hidden.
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
    /// Opens leave entry; Panel3 is not touched here, so lookup results shown earlier keep their
    /// visibility.
    /// </summary>
    protected void btn_add_leave_Click(object sender, EventArgs e)
    {
        lbl_msg_report.Text = "";
        pnl_back_date_report.Visible = false;
        pnlTime.Visible = true;
        pnlPartial.Visible = false;
    }
   
}
