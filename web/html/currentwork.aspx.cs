/*
 * Lists the sub-sub-stage plan rows whose start date is today for the logged-in user, joined with
 * project, main stage, sub stage and employee names. A Designation of "Director" sees every such
 * row; anyone else sees only rows assigned to their own EID. The grid supports paging, deleting a
 * row, and an update action that sets status_delete to 0. Each of these rebinds afterwards through
 * Bind_palning_dateils.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class html_currentwork : System.Web.UI.Page
{
    /// <summary>
    /// Both bind methods share this table, and each bind replaces it with a fresh query result.
    /// </summary>
    DataTable dt = new DataTable();
    int User_id;
    int EID;
    /// <summary>
    /// Page_Load fills this on every request, because the field does not survive postbacks and
    /// Bind_palning_dateils branches on it.
    /// </summary>
    string designation = "";
    protected void Page_Load(object sender, EventArgs e)
    {
      
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        // The Designation text must equal "Director" exactly to get the full listing. Any
        // other value, including null, falls to the per-employee listing, on postbacks too.
        designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Int32.Parse(Session["EID"].ToString()) + "");
        EID = Int32.Parse(Session["EID"].ToString());
        if (Page.IsPostBack == false)
        {
           
         
            // Set before binding because both listing queries filter on it. The line after the
            // block sets it again for postbacks.
            User_id = Int32.Parse(Session["User_id"].ToString());
          
                if (designation == "Director")
                {
                    Bind_palning_dateils();
                }
                else
                {
                    Bind_palning_dateils_employee();
                }
         }
        User_id = Int32.Parse(Session["User_id"].ToString());
    }
    protected void gv_palnningdeatils_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gv_palnningdeatils.PageIndex = e.NewPageIndex;
        // Goes through Bind_palning_dateils, which sends non-Director users to the employee
        // listing, so paging keeps the listing the user started with.
        Bind_palning_dateils();
    }

    protected void gv_palnningdeatils_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            // Header and footer rows have index -1 and hold no cost label.
            if (e.Row.RowIndex <= -1)
                return;
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lbl_cost = (Label)e.Row.FindControl("lbl_percost");
                // Reformats the bound cost text with thousands separators.
                lbl_cost.Text = Add_Thousand.add_thousand(lbl_cost.Text);
            }



        }
        catch (Exception ee)
        {
            ErrorLog.write(ee);
        }


    }
    protected void gv_palnningdeatils_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        try
        {
            GridViewRow row = gv_palnningdeatils.Rows[e.RowIndex];
            Label SubID = (Label)row.Cells[0].FindControl("lbl_subid");
            // Single quotes in the id text are doubled inside the literal, and the user_id filter
            // limits the delete to the current user's rows.
            string str = "delete from Project_sub_sub_stage where subsubstage_id='" + SubID.Text.Replace("'", "''") + "' and user_id=" + User_id + "";
            int i = dbconnect.ExecuteNonQuery(str);
            // The grid is rebound and the alert shown only when a row was actually deleted.
            if (i > 0)
            {
                Bind_palning_dateils();
                ScriptManager.RegisterStartupScript(Page, this.Page.GetType(), "Del_msg", "alert('Record deleted Successfully..');", true);
            }
        }
        catch (Exception ee)
        {
            ErrorLog.write(ee);
        }
    }
    protected void gv_palnningdeatils_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            GridViewRow row = gv_palnningdeatils.Rows[e.RowIndex];
            Label SubID = (Label)row.Cells[0].FindControl("lbl_subid");
            long subId;
            if (!Int64.TryParse(SubID.Text, out subId))
                return;
            // This clears status_delete instead of editing any fields. An id that does not parse
            // as a long ends the handler without a message.
            string str = "update Project_sub_sub_stage set status_delete=0 where subsubstage_id=" + subId + " and user_id=" + User_id + "";
            int i = dbconnect.ExecuteNonQuery(str);
            if (i > 0)
            {
                Bind_palning_dateils();
            }
        }
        catch (Exception ee)
        {
            ErrorLog.write(ee);
        }
    }
    public void Bind_palning_dateils()
    {
        try
        {
            if (designation != "Director") { Bind_palning_dateils_employee(); return; }
            // Style 23 turns today's date into yyyy-mm-dd for the comparison with start_date, and
            // style 105 formats the shown dates as dd-mm-yyyy. Rows are numbered by descending
            // substage_id.
            string sqlstr = "SELECT ROW_NUMBER()OVER(ORDER BY pss.substage_id DESC) AS Row, [sub_sub_stage_desc], CONVERT(CHAR(10),pss.start_date,105) AS startdate_DATE,pss.start_date,CONVERT(CHAR(10),pss.PDC_date,105) AS pdc1_DATE, pss.PDC_date, pss.total_days,pss.per_stage_cost as mainstage_cost ,pss.per_stage_cost, [subsubstage_percentages],subsubstage_id ,pms.Mainstage_name,ps.sub_stage_desc,pm.PName,e. EName FROM [Project_Sub_sub_stage] pss inner join ProjectMain_stages pms on pss.Mainstage_ID=pms.Mainstage_ID inner join Project_Sub_stages ps on pss.substage_id=ps.substage_id inner join Project_master pm on pm.PrID=pms.prid inner join EmployeeMaster e on pss.EMPid=e.eid where pss.start_date= convert(varchar, getdate(), 23)  and pss.user_id=" + User_id + " ";

            dt = dbconnect.getData(sqlstr);
            gv_palnningdeatils.DataSource = dt;
            gv_palnningdeatils.DataBind();
        }
        catch (Exception ee)
        {
            ErrorLog.write(ee);
        }
    }
    public void Bind_palning_dateils_employee()
    {
        try
        {
            // Same query as the full listing, plus a filter on the employee id taken from session.
            string sqlstr = "SELECT ROW_NUMBER()OVER(ORDER BY pss.substage_id DESC) AS Row, [sub_sub_stage_desc], CONVERT(CHAR(10),pss.start_date,105) AS startdate_DATE,pss.start_date,CONVERT(CHAR(10),pss.PDC_date,105) AS pdc1_DATE, pss.PDC_date, pss.total_days,pss.per_stage_cost as mainstage_cost ,pss.per_stage_cost, [subsubstage_percentages],subsubstage_id ,pms.Mainstage_name,ps.sub_stage_desc,pm.PName,e. EName FROM [Project_Sub_sub_stage] pss inner join ProjectMain_stages pms on pss.Mainstage_ID=pms.Mainstage_ID inner join Project_Sub_stages ps on pss.substage_id=ps.substage_id inner join Project_master pm on pm.PrID=pms.prid inner join EmployeeMaster e on pss.EMPid=e.eid where pss.start_date= convert(varchar, getdate(), 23)  and pss.user_id=" + User_id + " and pss.EMPid=" + EID + " ";

            dt = dbconnect.getData(sqlstr);
            gv_palnningdeatils.DataSource = dt;
            gv_palnningdeatils.DataBind();
        }
        catch (Exception ee)
        {
            ErrorLog.write(ee);
        }
    }
}
