/*
 * Shows the signed-in user the rows returned by the stored procedure select_percentages_alert_list
 * in gv_Remainingdays_percentages_wise_alert. It loads only on the first request, after the
 * session check has redirected anyone missing either session key.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

public partial class html_Completiondaysremaining : System.Web.UI.Page
{
    int User_id;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        User_id = int.Parse(Session["User_id"].ToString());
        if (!IsPostBack)
        {
            bind_Remainingdays_percentages_wise_alert_gv();
           
        }
    }

    public void bind_Remainingdays_percentages_wise_alert_gv()
    {
        try
        {
            DataTable dt = new DataTable();
            SqlDataAdapter sqlda = new SqlDataAdapter("select_percentages_alert_list", dbconnect.getConnection());
            sqlda.SelectCommand.CommandType = CommandType.StoredProcedure;
            sqlda.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = User_id;
            sqlda.Fill(dt);
            // An empty result leaves the grid unbound, and a failure is only logged.
            if (dt.Rows.Count > 0)
            {
                gv_Remainingdays_percentages_wise_alert.DataSource = dt;
                gv_Remainingdays_percentages_wise_alert.DataBind();

            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
}
