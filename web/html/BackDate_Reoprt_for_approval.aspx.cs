/*
 * Lists back-dated work-progress reports waiting for approval for the signed-in user and lets the
 * user approve the checked ones. Page_Load binds the grid on first load, and each approval updates
 * the row, lowers the master page's pending count by one and rebinds.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;

public partial class html_BackDate_Reoprt_for_approval : System.Web.UI.Page
{
    private DataTable dt;
    private SqlDataAdapter adt;
    int User_id, EID;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Redirects when EID is missing, or when Admin and User_id are both missing.
        if ((Session["Admin"] == null && Session["User_id"] == null) || Session["EID"] == null)  //Check session value
        {
            Response.Redirect("~/index.aspx");
        }
        User_id = int.Parse(Session["User_id"].ToString());
        EID = int.Parse(Session["EID"].ToString());
        if (!IsPostBack)
        {
            bind_reoprt_for_approval();
        }
    }
    //binding the progress report for approval

    public void bind_reoprt_for_approval()
    {
        try
        {
            adt = new SqlDataAdapter("sp_select_back_date_report_approval", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = User_id;
            dt = new DataTable();
            adt.Fill(dt);
            // The panel holding the grid is shown only when the procedure returns rows.
            if (dt.Rows.Count > 0)
            {
                pnl_date_request.Visible = true;
                gv_show_request_data.DataSource = dt;
                gv_show_request_data.DataBind();
            }
            else
            {
                pnl_date_request.Visible = false;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    //approve the requested back date report button click event
    protected void btn_approval_Click(object sender, EventArgs e)
    {
        try
        {
            foreach (GridViewRow tem_row in gv_show_request_data.Rows)
            {
                // Each checked row is approved by its request id label, with single quotes doubled
                // before the id goes into the SQL text.
                if (((CheckBox)tem_row.Cells[0].FindControl("chk_approval_request")).Checked)
                {
                    string request_id = ((Label)tem_row.Cells[0].FindControl("lbl_req_id")).Text;
                    string strSql = "update Work_progress set back_reoprt_approve_status=1 where work_progress_id='" + request_id.Replace("'", "''") + "'";
                    int count = dbconnect.ExecuteNonQuery(strSql);
                    // The master count and the grid change only when a row was actually updated.
                    if (count > 0)
                    {
                        int count_Recodes = Master.count_recodes_app;
                        Master.PropertyMaster_count_records = count_Recodes - 1;
                        bind_reoprt_for_approval();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
}
