/*
 * Lets an employee send one of two requests: a new completion date for a sub-stage, or a
 * completion percentage for a sub-stage. Page_Load picks the mode from the query string. "sub"
 * shows the percentage panel and stops there, while "m_s" shows the date panel and also needs "ss"
 * to load the sub-stage's current completion date; any other case redirects. The stage ids are
 * plain fields, so Page_Load re-reads them on every request, including postbacks, before the click
 * handlers run. The date request looks up the stage manager and the sub-stage employee before
 * calling its stored procedure.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;


public partial class html_Send_request : System.Web.UI.Page
{
    /// <summary>
    /// Both handlers share this connection, and each opens and closes it around a single command.
    /// </summary>
    public SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    public DataTable dt;
    int User_id;
    private SqlDataReader dr;
    private SqlCommand cmd;
    private SqlDataAdapter adt;
    /// <summary>
    /// Set from "sub" in percentage mode or from "ss" in date mode.
    /// </summary>
    private int sub_stage_id;
    private int main_stage_id;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        // This runs on postbacks too, so the handlers always see the current session user.
        User_id = Int32.Parse(Session["User_id"].ToString());
        if (Request.QueryString["sub"] != null )
        {
            sub_stage_id = Convert.ToInt32(Request.QueryString["sub"]);
            pnl_request_for_percentages.Visible = true;
            // Returning here skips the "ss" check below, so ?sub=7 alone sets sub_stage_id to 7
            // and shows the percentage panel.
            return;
        }
        else if (Request.QueryString["m_s"] != null)
        {
            main_stage_id = Convert.ToInt32(Request.QueryString["m_s"]);
            pnl_date_request.Visible = true;
        }
        else
        {
            Response.Redirect("~/Employee/Dailyprogress_details.aspx");
        }
        // Reached only in date mode; for example, ?m_s=3&ss=9 gives main stage 3 and sub-stage 9.
        if (Request.QueryString["ss"] != null)
        {
            sub_stage_id = Convert.ToInt32(Request.QueryString["ss"]);
            // Style 105 formats the dates as dd-mm-yyyy for display.
            string strSelect= "select [sub_stage_desc],convert(char(10),start_date,105)as start_date,CONVERT(char (10),PDC_date,105)as pd_date, PDC_date,substage_id,substage_percentages from [Project_Sub_stages] where substage_id=" + sub_stage_id +"  and user_id=" + User_id;
            dt = dbconnect.getData(strSelect);
            if (dt.Rows.Count > 0)
            {
                // Page_Load runs before click events, so on a postback this box is reset from the
                // database before btn_send_request_Click reads it.
                txt_existing_comp_date.Text =dt.Rows[0]["pd_date"].ToString();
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
            string existing_comp_date = txt_existing_comp_date.Text;
            string proposed_comp_date = txt_proposed_completiondate.Text;
            // Both ids stay 0 when their lookup returns no row.
            int Manager_id = 0;
            int sub_stage_emp_id=0;

            string selectquery_mainStage = "select mainstage_manager_id from ProjectMain_stages where Mainstage_ID=" + main_stage_id;
            dt = dbconnect.getData(selectquery_mainStage);
            if (dt.Rows.Count > 0)
            {
                Manager_id = Convert.ToInt32(dt.Rows[0]["mainstage_manager_id"].ToString());
            }

            string selectquery_mainSubStage = "select EMPid from Project_Sub_stages where substage_id=" + sub_stage_id;
            dt = dbconnect.getData(selectquery_mainSubStage);
            if (dt.Rows.Count > 0)
            {
                sub_stage_emp_id = Convert.ToInt32(dt.Rows[0]["EMPid"].ToString());
            }

            string reason = txt_reason_desc.Text;
            cmd = new SqlCommand("sp_insert_request_for_date_app", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@exist_comp_date", SqlDbType.VarChar, 50).Value = existing_comp_date;
            cmd.Parameters.Add("@proposed_comp_date", SqlDbType.VarChar, 50).Value = proposed_comp_date;
            cmd.Parameters.Add("@main_stage_id", SqlDbType.Int).Value = main_stage_id;
            cmd.Parameters.Add("@sub_stage_id", SqlDbType.Int).Value = sub_stage_id;
            cmd.Parameters.Add("@manager_id", SqlDbType.Int).Value = Manager_id;
            cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = User_id;
            // A status of 0 marks the request as new.
            cmd.Parameters.Add("@status", SqlDbType.Bit).Value = 0;
            cmd.Parameters.Add("@sub_stage_emp_id", SqlDbType.Int).Value = sub_stage_emp_id;
            cmd.Parameters.Add("@reason", SqlDbType.VarChar, 200).Value= reason;
            cmd.Connection.Open();
            int i = cmd.ExecuteNonQuery();
            cmd.Connection.Close();
            // ExecuteNonQuery returns the affected row count. A result of 0, or -1 when the
            // procedure suppresses row counts, shows no alert and keeps the inputs.
            if (i > 0)
            {
                ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), "MyScript", "alert('Request Sent successfully..!!');", true);
                clear();
            }
        }
        catch (Exception ex)
        {
            // The normal Close above is skipped when the command throws, so the connection is
            // closed here and the error text is written into the response.
            con.Close();
            Response.Write(ex.Message);
        }
    }

    /// <summary>
    /// The existing completion date is left as is, since Page_Load refills it anyway.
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
            // Non-numeric text throws here; the catch below only closes the connection, so no
            // message is set.
            int _percentages = Convert.ToInt32(txt_percentages.Text);
            string strProcedure = "sp_insert_request_percenntages";
            cmd = new SqlCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            // AddWithValue takes SqlDbType.Int as the initial value, which is then replaced, so
            // each parameter's type is inferred from the assigned value.
            cmd.Parameters.AddWithValue("@total_per", SqlDbType.Int).Value = _percentages;
            cmd.Parameters.AddWithValue("@sub_stage_id", SqlDbType.Int).Value = sub_stage_id;
            cmd.Parameters.AddWithValue("@status", SqlDbType.Bit).Value = 0;
            cmd.Parameters.AddWithValue("@reason_for_delay", SqlDbType.VarChar).Value = txt_reason_forpercentages.Text;
            cmd.CommandText = strProcedure;
            cmd.Connection = con;
            cmd.Connection.Open();
            int i = cmd.ExecuteNonQuery();
            cmd.Connection.Close();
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
            con.Close();
        }
    }
}
