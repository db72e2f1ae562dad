/*
 * Lets a logged-in user file a change request for a project stage, asking either for a new
 * completion date or for a new percentage figure. Page_Load reads the query string on every
 * request and picks the mode: "sub" selects percentages and "m_s" selects dates. It stores the
 * stage ids in fields and, in date mode, fills in the current planned completion date from the
 * sub-stage or sub-sub-stage row. ASP.NET runs Page_Load before the button click handlers, so
 * those handlers depend on the ids it has just set. The date button looks up the main-stage
 * manager and the assigned employee, then calls one of two stored procedures; the percentage
 * button calls a third.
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

public partial class html_Send_requset : System.Web.UI.Page
{
    /// <summary>
    /// Shared by all three stored-procedure calls; each handler opens it just before
    /// ExecuteNonQuery and closes it afterwards, and the catch blocks close it again when a call
    /// throws partway through.
    /// </summary>
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    /// <summary>
    /// Reused for every lookup; each getData result replaces the previous one, so a value must be
    /// read out before the next query runs.
    /// </summary>
    public DataTable dt;
    SqlDataReader dr;
    SqlCommand cmd;
    SqlDataAdapter adt;
    /// <summary>
    /// These ids come from the session and query string in Page_Load on each request; page fields
    /// are not kept between postbacks, so they are zero until Page_Load sets them.
    /// </summary>
    int User_id;
    int sub_stage_id;
    int sub_sub_stage_id;
    int main_stage_id;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both session keys must be present, since User_id is parsed right below and also filters
        // the stage lookups.
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        User_id = int.Parse(Session["User_id"].ToString());

        // The "sub" key takes precedence: with it present, the early return skips "m_s", "ss" and
        // "sss", and no existing date is loaded.
        if (Request.QueryString["sub"] != null)
        {
            // A non-numeric value makes Convert.ToInt32 throw a FormatException, and Page_Load has
            // no catch of its own.
            sub_stage_id = Convert.ToInt32(Request.QueryString["sub"]);
            div_date_channge.Visible = false;
            div_percentages.Visible = true;
            lbl_heading.Text = "Request for change percentages";
            return;
        }
        else if (Request.QueryString["m_s"] != null)
        {            
            main_stage_id = Convert.ToInt32(Request.QueryString["m_s"]);
            div_date_channge.Visible = true;
            div_percentages.Visible = false;
            lbl_heading.Text = "Request for change completion date";
        }
        else
        {
            // Without either mode key, the user is sent back to the daily progress list.
            Response.Redirect("~/Employee/Dailyprogress_details.aspx");
        }

        // Date mode needs "ss"; adding "sss" narrows the request to a sub-sub-stage.
        if (Request.QueryString["ss"] != null)
        {
            if (Request.QueryString["sss"] == null)
            {
                sub_stage_id = Convert.ToInt32(Request.QueryString["ss"]); 

                // Style 105 renders PDC_date as day-month-year with hyphens, the same shape as the
                // request date written later with "dd-MM-yyyy". The user_id filter means a stage
                // owned by another user returns no row, and then the text box is left unchanged.
                string sub_stage_details = "select [sub_stage_desc],convert(char(10),start_date,105)as start_date,CONVERT(char (10),PDC_date,105)as pd_date, PDC_date,substage_id,substage_percentages from [Project_Sub_stages] where substage_id=" + sub_stage_id + "  and user_id=" + User_id;
                dt = dbconnect.getData(sub_stage_details);
                if (dt.Rows.Count > 0)
                {
                    txt_existing_comp_date.Text = dt.Rows[0]["pd_date"].ToString();
                }
            }
            else
            {
                sub_stage_id = Convert.ToInt32(Request.QueryString["ss"]);
                sub_sub_stage_id = Convert.ToInt32(Request.QueryString["sss"]);

                // Same lookup as above, but against the sub-sub-stage table, keyed by the "sss" id
                // and still restricted to the current user.
                string sub_stage_details = "select sub_Sub_stage_desc,convert(char(10),start_date,105)as start_date,CONVERT(char (10),PDC_date,105)as pd_date, PDC_date,substage_id,subsubstage_percentages from Project_sub_sub_stage where subsubstage_id=" + sub_sub_stage_id + "  and user_id=" + User_id;
                dt = dbconnect.getData(sub_stage_details);
                if (dt.Rows.Count > 0)
                {
                    txt_existing_comp_date.Text = dt.Rows[0]["pd_date"].ToString();
                }
            }
        }
        else
        {
            Response.Redirect("~/Employee/Dailyprogress_details.aspx");
        }
    }
    protected void btn_send_request_Click(object sender, EventArgs e)
    {
        try
        {
            // The branch choice mirrors Page_Load: no "sss" means a sub-stage request, otherwise a
            // sub-sub-stage request. Both send the existing date exactly as the text box shows it.
            if (Request.QueryString["sss"] == null)
            {
                string exit_comp_date = txt_existing_comp_date.Text;
                string proposed_comp_date = txt_proposed_completiondate.Text;

                // Both ids stay 0 when their lookup finds no row, and that 0 is passed to the
                // stored procedure as is.
                int manager_id = 0;
                int sub_stage_emp_id = 0;
                string required_manager_id = "select mainstage_manager_id from ProjectMain_stages where Mainstage_ID=" + main_stage_id;
                dt = dbconnect.getData(required_manager_id);
                if (dt.Rows.Count > 0)
                {
                    manager_id = Convert.ToInt32(dt.Rows[0]["mainstage_manager_id"].ToString());
                }

                string required_empid = "select EMPid from Project_Sub_stages where substage_id=" + sub_stage_id;
                dt = dbconnect.getData(required_empid);
                if (dt.Rows.Count > 0)
                {
                    sub_stage_emp_id = Convert.ToInt32(dt.Rows[0]["EMPid"].ToString());
                }

                string reason = txt_reason_desc.Text;
                cmd = new SqlCommand("sp_insert_request_for_date_app", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@exist_comp_date", SqlDbType.VarChar, 50).Value = exit_comp_date;
                cmd.Parameters.Add("@proposed_comp_date", SqlDbType.VarChar, 50).Value = proposed_comp_date;
                cmd.Parameters.Add("@main_stage_id", SqlDbType.Int).Value = main_stage_id;
                cmd.Parameters.Add("@sub_stage_id", SqlDbType.Int).Value = sub_stage_id;
                cmd.Parameters.Add("@manager_id", SqlDbType.Int).Value = manager_id;
                cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = User_id;
                // A new request starts with status 0 (false).
                cmd.Parameters.Add("@status", SqlDbType.Bit).Value = 0;
                cmd.Parameters.Add("@sub_stage_emp_id", SqlDbType.Int).Value = sub_stage_emp_id;
                cmd.Parameters.Add("@reason", SqlDbType.VarChar, 200).Value = reason;
                cmd.Parameters.Add("@request_date", SqlDbType.VarChar).Value = DateTime.Now.ToString("dd-MM-yyyy");
                cmd.Connection.Open();
                int i = cmd.ExecuteNonQuery();
                cmd.Connection.Close();
                // Only a positive affected-row count shows the alert and clears the inputs;
                // otherwise the page shows nothing.
                if (i > 0)
                {
                    ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), "MyScript", "alert('Request Sent successfully..!!');", true);
                    clear();
                }
            }
            else
            {
                string exit_comp_date = txt_existing_comp_date.Text;
                string proposed_comp_date = txt_proposed_completiondate.Text;

                int manager_id = 0;
                int sub_stage_emp_id = 0;
                string required_manager_id = "select mainstage_manager_id from ProjectMain_stages where Mainstage_ID=" + main_stage_id;
                dt = dbconnect.getData(required_manager_id);
                if (dt.Rows.Count > 0)
                {
                    manager_id = Convert.ToInt32(dt.Rows[0]["mainstage_manager_id"].ToString());
                }

                // Unlike the sub-stage branch, the assigned employee here comes from the
                // sub-sub-stage row rather than its parent sub-stage.
                string required_empid = "select EMPid from Project_sub_sub_stage where subsubstage_id=" + sub_sub_stage_id;
                dt = dbconnect.getData(required_empid);
                if (dt.Rows.Count > 0)
                {
                    sub_stage_emp_id = Convert.ToInt32(dt.Rows[0]["EMPid"].ToString());
                }

                string reason = txt_reason_desc.Text;
                cmd = new SqlCommand("sp_insert_request_for_date_app_sub_sub_stage", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@exist_comp_date", SqlDbType.VarChar, 50).Value = exit_comp_date;
                cmd.Parameters.Add("@proposed_comp_date", SqlDbType.VarChar, 50).Value = proposed_comp_date;
                cmd.Parameters.Add("@main_stage_id", SqlDbType.Int).Value = main_stage_id;
                cmd.Parameters.Add("@sub_stage_id", SqlDbType.Int).Value = sub_stage_id;
                cmd.Parameters.Add("@manager_id", SqlDbType.Int).Value = manager_id;
                cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = User_id;
                cmd.Parameters.Add("@status", SqlDbType.Bit).Value = 0;
                cmd.Parameters.Add("@sub_stage_emp_id", SqlDbType.Int).Value = sub_stage_emp_id;
                cmd.Parameters.Add("@reason", SqlDbType.VarChar, 200).Value = reason;
                cmd.Parameters.Add("@request_date", SqlDbType.VarChar).Value = DateTime.Now.ToString("dd-MM-yyyy");
                // This extra parameter receives sub_sub_stage_id itself, as parsed from "sss".
                cmd.Parameters.Add("@sub_sub_stage_emp_id", SqlDbType.Int).Value = sub_sub_stage_id;
                cmd.Connection.Open();
                int i = cmd.ExecuteNonQuery();
                cmd.Connection.Close();
                if (i > 0)
                {
                    ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), "MyScript", "alert('Request Sent successfully..!!');", true);
                    clear();
                }
            }
        }
        catch (Exception ex)
        {
            // Closing here covers a failure after Open, such as the procedure throwing; the
            // exception is written to the error log and the user sees no message.
            con.Close();
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// The existing completion date is left alone, since Page_Load refills it from the database on
    /// the next request.
    /// </summary>
    public void clear()
    {
        txt_reason_desc.Text = "";
        txt_proposed_completiondate.Text = "";
    }
    protected void btn_send_request_percentages_Click(object sender, EventArgs e)
    {
        try
        {
            int task_id = 0;
            // When "Task" is missing, task_id stays 0, and that 0 is still sent to the procedure.
            if (Request.QueryString["Task"] != null)
            {
                task_id = Convert.ToInt32(Request.QueryString["Task"]);
            }
            
            // The box must hold a plain integer: "40" gives 40, while "40%" or an empty box throws
            // a FormatException, which the catch below absorbs, so nothing is inserted.
            int total_per = Convert.ToInt32(txt_percentages.Text);

            cmd = new SqlCommand("sp_insert_request_percenntages", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@total_per", SqlDbType.Int).Value = total_per;
            // sub_stage_id here is the value Page_Load took from the "sub" key, because the
            // percentage panel is shown only in that mode.
            cmd.Parameters.AddWithValue("@sub_stage_id", SqlDbType.Int).Value = sub_stage_id;
            cmd.Parameters.AddWithValue("@status", SqlDbType.Bit).Value = 0;
            cmd.Parameters.AddWithValue("@reason_for_delay", SqlDbType.VarChar).Value = txt_reason_forpercentages.Text;
            // Each Value assignment replaces whatever AddWithValue first stored, so the parameter
            // carries the session user id.
            cmd.Parameters.AddWithValue("@user_id", SqlDbType.BigInt).Value = User_id;
            cmd.Parameters.Add("@request_date", SqlDbType.VarChar).Value = DateTime.Now.ToString("dd-MM-yyyy");
            cmd.Parameters.Add("@task_id", SqlDbType.BigInt).Value = task_id;
            cmd.Connection.Open();
            int i = cmd.ExecuteNonQuery();
            cmd.Connection.Close();
            // A positive row count clears both inputs; a zero count keeps them so the user can
            // resubmit.
            if (i > 0)
            {
                lbl_msg_percentages.Text = "Your request sent successfully.";
                txt_percentages.Text = "";
                txt_reason_forpercentages.Text = "";
            }
            else
            {
                lbl_msg_percentages.Text = "Your request not submitted.";
            }
        }
        catch (Exception)
        {
            // Any failure here only closes the connection; it is not logged, and
            // lbl_msg_percentages keeps whatever text it had before.
            con.Close();
        }
    }
}
