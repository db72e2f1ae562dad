/*
 * Lists the user's project sub-sub-stages whose status_delete is 1 in gv_palnningdeatils, along
 * with their main stage, sub stage and project name. Each row can be deleted or have its
 * status_delete set to 0. Both actions go through ExecuteForSubStage with the row's subsubstage_id
 * and rebind only when a row was affected. Either way the row leaves the list, since
 * Bind_palning_dateils selects status_delete = 1 only.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Net.Mail;

public partial class html_TaskUpdate_Delete_approval : System.Web.UI.Page
{
    System.Data.DataTable dt = new System.Data.DataTable();
    /// <summary>
    /// Set on every load, postbacks included, so the row handlers that run after Page_Load scope
    /// queries to the session user.
    /// </summary>
    int User_id;
    protected void Page_Load(object sender, EventArgs e)
    {
        // If either session key is missing, the user is sent to index.aspx before anything is
        // read.
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }

        if (!IsPostBack)
        {
            designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Session["EID"].ToString());
            User_id = Int32.Parse(Session["User_id"].ToString());            
            Bind_palning_dateils();
        }
        User_id = Int32.Parse(Session["User_id"].ToString());
    }

    protected void gv_palnningdeatils_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gv_palnningdeatils.PageIndex = e.NewPageIndex;
        Bind_palning_dateils();
    }

    protected void gv_palnningdeatils_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowIndex <= -1)
            {
                return;
            }

            // Header and footer rows were skipped above; the cost label is formatted only on data
            // rows.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lbl_percost = (Label)e.Row.FindControl("lbl_percost");

                lbl_percost.Text = Add_Thousand.add_thousand(lbl_percost.Text);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void gv_palnningdeatils_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        try
        {
            GridViewRow row = gv_palnningdeatils.Rows[e.RowIndex];
            Label lbl_id = (Label)row.Cells[0].FindControl("lbl_subid");

            string query = "delete from Project_sub_sub_stage where subsubstage_id=@subsubstage_id";

            int retVal = ExecuteForSubStage(query, lbl_id.Text);

            // With no row affected, nothing is rebound and no alert is shown.
            if (retVal > 0)
            {
              
                Bind_palning_dateils();
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "Del_msg", "alert('Record deleted Successfully..');", true);
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void gv_palnningdeatils_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            GridViewRow row = gv_palnningdeatils.Rows[e.RowIndex];
            Label lbl_id = (Label)row.Cells[0].FindControl("lbl_subid");

            // Setting status_delete to 0 keeps the row in Project_sub_sub_stage; the rebind then
            // leaves it out.
            string query = "update Project_sub_sub_stage set status_delete=0 where subsubstage_id=@subsubstage_id";
            int retVal = ExecuteForSubStage(query, lbl_id.Text);

            if (retVal > 0)
            {
                Bind_palning_dateils();

            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    private static int ExecuteForSubStage(string query, string subsubstageId)
    {
        using (SqlDataAdapter da = new SqlDataAdapter(query, dbconnect.getConnection()))
        {
            SqlCommand command = da.SelectCommand;
            command.Parameters.AddWithValue("@subsubstage_id", subsubstageId);
            bool opened = command.Connection.State != ConnectionState.Open;
            if (opened)
            {
                command.Connection.Open();
            }
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                if (opened)
                {
                    command.Connection.Close();
                }
            }
        }
    }

    public void Bind_palning_dateils()
    {
        try
        {
            // Row numbers follow substage_id descending. CONVERT style 105 renders start and PDC
            // dates as dd-mm-yyyy, and the raw dates and per_stage_cost (also aliased as
            // mainstage_cost) are selected alongside.
            string sql = "SELECT ROW_NUMBER()OVER(ORDER BY pss.substage_id DESC) AS Row, [sub_sub_stage_desc],"
                                + " CONVERT(CHAR(10),pss.start_date,105) AS startdate_DATE,pss.start_date,"
                                + "CONVERT(CHAR(10),pss.PDC_date,105) AS pdc1_DATE, pss.PDC_date, pss.total_days,pss.per_stage_cost as mainstage_cost ,pss.per_stage_cost, [subsubstage_percentages],subsubstage_id ,pms.Mainstage_name,ps.sub_stage_desc,pm.PName FROM [Project_Sub_sub_stage] pss inner join ProjectMain_stages pms on pss.Mainstage_ID=pms.Mainstage_ID inner join Project_Sub_stages ps on pss.substage_id=ps.substage_id inner join Project_master pm on pm.PrID=pms.prid where pss.user_id=" + User_id + " and (status_delete=1)";
          
            dt = dbconnect.getData(sql);
            gv_palnningdeatils.DataSource = dt;
            gv_palnningdeatils.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Filled on first load only.
    /// </summary>
    string designation = "";
}
