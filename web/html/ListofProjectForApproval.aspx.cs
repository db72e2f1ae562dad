/*
 * Lists the signed-in user's projects that were sent for plan approval but not yet approved, shows
 * one project's sub-stage plan on request, and records approval or rejection. Page_Load checks the
 * session, reads User_id and fills the pending grid on first load. A grid row command stores the
 * chosen project id in a hidden field and binds its sub-stage plan. The approve and reject buttons
 * read that hidden field, update rows for that project and User_id, lower the master page's
 * pending count and rebind the pending list.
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
using System.Net.Mail;

public partial class html_ListofProjectForApproval : System.Web.UI.Page
{

    /// <summary>
    /// Only the reject handler uses this connection; the other queries go through dbconnect.
    /// </summary>
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    private DataTable dt;
    SqlDataReader dr;
    private SqlCommand cmd;
    private int User_id;
    SqlDataAdapter adt;
    String Home_EMPID, designation;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect with one argument ends the response, so nothing below runs without a
        // session.
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        if (!IsPostBack)
        {
            if (Session["Admin"] != null && Session["EID"] != null)
            {
                Home_EMPID = Session["EID"].ToString();
                designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Home_EMPID);
            }

            User_id = int.Parse(Session["User_id"].ToString());
            pnl_allproject_plan.Visible = false;
            bind_projects_plan_for_approval();
        }
        // Page fields start empty on every request, so User_id is read again here for postbacks;
        // the button and grid handlers run after Page_Load and rely on it.
        User_id = int.Parse(Session["User_id"].ToString());
    }

    public void bind_projects_plan_for_approval()
    {
        try
        {
            String str;
            // ROW_NUMBER gives each listed project a serial number ordered by prID, such as 1, 2
            // and 3, and the filter keeps only this user's projects that are sent but not yet
            // approved.
            str = "select ROW_NUMBER()OVER(ORDER BY prID ) AS Row,PrID,PCode,PName from Project_master where (send_for_approval=1) and P_plan_approval=0 and user_id=" + User_id;

            dt = dbconnect.getData(str);

            if (dt.Rows.Count > 0)
            {
                pnl_show_project_plan_approval.Visible = true;
                gv_show_approvel_project_plan_list.DataSource = dt;
                gv_show_approvel_project_plan_list.DataBind();
            }
            else
            {
                // With no rows the grid is not rebound, so hiding the panel is what hides the old
                // rows.
                pnl_show_project_plan_approval.Visible = false;

            }
        }
        catch (Exception ex)
        {
            // Errors are only logged; the user sees no message.
            ErrorLog.write(ex);
        }
    }

    protected void btn_approve_Click(object sender, EventArgs e)
    {
        try
        {
            //  Updating the approval flags in all the necessary tables.

            String prid_for_approval = HiddenField_project_id_for_approval.Value;
            int prid_value;
            // A missing or non-numeric hidden value ends the click before any update; the id is
            // then rewritten from the parsed int, so "007" becomes "7".
            if (!int.TryParse(prid_for_approval, out prid_value))
            {
                return;
            }
            prid_for_approval = prid_value.ToString();
            String updateQuery_prjt_master = "update Project_master set P_plan_approval=1 where prid=" + prid_for_approval + " and user_id=" + User_id;
            int result = dbconnect.ExecuteNonQuery(updateQuery_prjt_master);

            String updateQuery_prjt_master_subStages = "update  Project_Sub_stages set send_for_approval=1,approved_sub_stage=1 where prid=" + prid_for_approval + " and user_id=" + User_id;
            String updateQuery_prjt_master_main_stages = "update ProjectMain_stages set send_for_approval=1, approved_sub_stage=1 where prid=" + prid_for_approval + " and user_id=" + User_id;
            // Both stage updates run whatever the master update returned; only the master update's
            // row count decides whether the page refreshes.
            dbconnect.ExecuteNonQuery(updateQuery_prjt_master_subStages);
            dbconnect.ExecuteNonQuery(updateQuery_prjt_master_main_stages);


            if (result > 0)
            {
                // Reads the master page's count and writes one less, so 5 pending becomes 4.
                int recodes_add = Master.count_recodes_app;
                Master.PropertyMaster_count_records = recodes_add - 1;
                bind_projects_plan_for_approval();
                pnl_allproject_plan.Visible = false;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void btn_Not_approve_Click(object sender, EventArgs e)
    {
        try
        {
            String prid_for_approval = HiddenField_project_id_for_approval.Value;
            // Setting send_for_approval back to 0 drops the project from the pending list query
            // and stores the suggestion text with it.
            String updateQuery_prjt_master = "update Project_master set pro_appro_sugge=@pro_appro_sugge,send_for_approval=0 where prid=@prid and user_id=@user_id";

            cmd = new SqlCommand(updateQuery_prjt_master, con);
            cmd.Parameters.Add("@pro_appro_sugge", SqlDbType.VarChar).Value = txt_sueggtion.Text;
            // The raw hidden-field string is passed here and converted when the command runs, so
            // an empty value throws and is logged.
            cmd.Parameters.Add("@prid", SqlDbType.Int).Value = prid_for_approval;
            cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = User_id;
            int result;
            try
            {
                con.Open();
                result = cmd.ExecuteNonQuery();
            }
            finally
            {
                // Runs even if the command throws, so the shared connection is closed before the
                // outer catch.
                con.Close();
            }
            if (result > 0)
            {
                int recodes_add = Master.count_recodes_app;
                Master.PropertyMaster_count_records = recodes_add - 1;
                bind_projects_plan_for_approval();
                pnl_allproject_plan.Visible = false;
                ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), "MyScript", "alert('Project plan not approved.!!');", true);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void gv_show_approvel_project_plan_list_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            String rowid;

            // CommandArgument holds the row index within the grid's current page.
            if (e.CommandName == "Close")
            {
                int index = Convert.ToInt32(e.CommandArgument);
                rowid = ((Label)gv_show_approvel_project_plan_list.Rows[index].FindControl("lbl_prid_plan")).Text;
                // Saving the id lets the later approve, reject and paging postbacks find the
                // selected project.
                HiddenField_project_id_for_approval.Value = rowid;
                bind_sub_stages_plan_list(rowid);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    public void bind_sub_stages_plan_list(String rowid)
    {

        adt = new SqlDataAdapter("sp_select_sub_stages_plan_approval", dbconnect.getConnection());
        adt.SelectCommand.CommandType = CommandType.StoredProcedure;
        adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.Int).Value = User_id;
        adt.SelectCommand.Parameters.Add("@Prid", SqlDbType.Int).Value = rowid;

        dt = new DataTable();
        adt.Fill(dt);
        // If the procedure returns no rows, the panel keeps its current visibility.
        if (dt.Rows.Count > 0)
        {
            pnl_allproject_plan.Visible = true;
            gv_show_all_project_plan.DataSource = dt;
            gv_show_all_project_plan.DataBind();
        }
    }

    protected void gv_show_all_project_plan_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gv_show_all_project_plan.PageIndex = e.NewPageIndex;
        // Paging rebinds from the hidden field, because the selected project is not kept in any
        // page field between postbacks.
        bind_sub_stages_plan_list(HiddenField_project_id_for_approval.Value);
    }
}
