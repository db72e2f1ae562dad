/*
 * Shows planning rows that carry a remark to a user whose EmployeeMaster designation is Director.
 * On the first load, Page_Load looks up the designation from the EID in the session and binds the
 * grid only for that designation. The query joins sub sub stages to their main stage, sub stage,
 * project, employee and work progress rows for the session's user_id. Paging rebinds with the same
 * query, and each data row's cost label is reformatted as it is bound.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using AjaxControlToolkit;
using System.Web.Services;


public partial class html_problemshow : System.Web.UI.Page
{
    /// <summary>
    /// Read from the session on every request, because Bind_palning_dateils filters by it when a
    /// page change rebinds the grid.
    /// </summary>
    private int User_id;

    private int EID;

    private DataTable dt = new DataTable();

    /// <summary>
    /// Set only on the first load; on postbacks it stays empty.
    /// </summary>
    private string designation = "";

    
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }

        if (!IsPostBack)
        {
            // Session["EID"] must be present and numeric; the check above covers only Admin and
            // User_id.
            designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + int.Parse(Session["EID"].ToString()));

            EID = int.Parse(Session["EID"].ToString());
            User_id = int.Parse(Session["User_id"].ToString());

            // An exact, case-sensitive string match; any other designation leaves the grid
            // unbound.
            if (designation == "Director")
            {
                Bind_palning_dateils();
            }
        }
        User_id = int.Parse(Session["User_id"].ToString());
    }

  


    protected void gv_palnningdeatils_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Changing the index alone does not change the display; the grid has to be rebound with
        // data.
        gv_palnningdeatils.PageIndex = e.NewPageIndex;
        Bind_palning_dateils();
    }
    protected void gv_palnningdeatils_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            // Header and footer rows have RowIndex -1 and leave here; only data rows reach the
            // label lookup.
            if (e.Row.RowIndex <= -1)
            {
                return;
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lb = (Label)e.Row.FindControl("lbl_percost");

                // If the template has no lbl_percost label, lb is null and the exception is logged
                // by the catch below.
                lb.Text = Add_Thousand.add_thousand(lb.Text);

            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    public void Bind_palning_dateils()
    {
        try
        {
            // Because all joins are inner joins, a sub sub stage appears only when every joined
            // row exists, and it can appear once for each matching Work_progress row.
            // per_stage_cost is selected twice, once under the name mainstage_cost. Each date
            // comes both raw and as dd-mm-yyyy text.
            string sqlstr = "SELECT distinct ROW_NUMBER()OVER(ORDER BY pss.substage_id DESC) AS Row, [sub_sub_stage_desc], CONVERT(CHAR(10),pss.start_date,105) AS startdate_DATE,pss.start_date,CONVERT(CHAR(10),pss.PDC_date,105) AS pdc1_DATE, pss.PDC_date, pss.total_days,pss.per_stage_cost as mainstage_cost ,pss.per_stage_cost, [subsubstage_percentages],pss.subsubstage_id ,pms.Mainstage_name,ps.sub_stage_desc,pm.PName,e. EName,Remark FROM [Project_Sub_sub_stage] pss inner join ProjectMain_stages pms on pss.Mainstage_ID=pms.Mainstage_ID inner join Project_Sub_stages ps on pss.substage_id=ps.substage_id inner join Project_master pm on pm.PrID=pms.prid inner join EmployeeMaster e on pss.EMPid=e.eid inner join Work_progress w on pss.subsubstage_id=w.subsubstage_id  where  pss.user_id=" + User_id + " and remark is not null";
            dt = dbconnect.getData(sqlstr);

            gv_palnningdeatils.DataSource = dt;
            gv_palnningdeatils.DataBind();

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    [WebMethod]
    public static string add(string Message)
    {
        string returnMessage = "";

        return returnMessage;
    }
}
