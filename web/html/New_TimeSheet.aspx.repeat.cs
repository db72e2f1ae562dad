/*
 * Writes one nested HTML table for the chosen project into sbody: each main stage with its cost
 * and percentage, its substages under it, and each substage's work progress entries under that.
 * Page_Load uses the same session check as the other page, but the dropdown lists all of the
 * user's projects with no status filter. The selection handler drives three nested loops.
 * bindmain_stageinfo fills the main-stage lists, bind_substages refills the substage lists for
 * each stage, and Bind_workprogress refills the progress lists for each substage. The shared count
 * fields bound each loop. Only bind_project_namelist catches exceptions, writing the message into
 * the response.
 */
using System;
using System.Collections;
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

public partial class html_New_TimeSheet : System.Web.UI.Page
{
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);

    /// <summary>
    /// Shared result table, replaced by each binder's query.
    /// </summary>
    public DataTable dt;
    private SqlDataReader dr;
    private SqlCommand cmd;
    private int count;
    private int substage_count;
    /// <summary>
    /// bindmain_stageinfo appends to these lists without clearing them; they start empty because
    /// each request gets a new page object.
    /// </summary>
    private ArrayList mainstage = new ArrayList();
    private ArrayList mainstage_percentage = new ArrayList();
    private ArrayList mainstage_cost = new ArrayList();
    private ArrayList Mainstage_ID = new ArrayList();
    private ArrayList substage = new ArrayList();
    private ArrayList substage_percentages = new ArrayList();

    private ArrayList per_stage_cost = new ArrayList();
    private ArrayList start_date = new ArrayList();
    private ArrayList PDC_date = new ArrayList();
    private ArrayList total_days = new ArrayList();

    private ArrayList substage_id = new ArrayList();
    private int workprogress_count;

    private ArrayList progress_desc = new ArrayList();
    private ArrayList progress_percentages = new ArrayList();
    private ArrayList add_date = new ArrayList();

    public string sbody = "";
    private int User_id;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        if (!IsPostBack)
        {
            // Only reached when both session keys are set, because Response.Redirect ends the
            // request before this line runs; the same holds for the postback read below.
            User_id = int.Parse(Session["User_id"].ToString());
            ddl_projectclientwise.Items.Insert(0, new ListItem("-Select-"));
            bind_project_namelist();
        }
        User_id = int.Parse(Session["User_id"].ToString());
    }

    public void bind_project_namelist()
    {
        try
        {
            // Lists every project of this user, with no project_status filter.
            string select = "SELECT [PrID], [PName] FROM [Project_master] where user_id=" + User_id + " ";
            dt = new DataTable();
            dt = dbconnect.getData(select);
            if (dt.Rows.Count > 0)
            {
                ddl_projectclientwise.DataSource = dt;
                ddl_projectclientwise.DataBind();
            }
        }
        catch (Exception ex)
        {
            // Writes the exception message straight into the response instead of logging it.
            Response.Write(ex.Message);
        }
    }
    private void Bind_workprogress(int substageid,int mainstageid,int prid)
    {
        progress_desc.Clear();
        progress_percentages.Clear();
        add_date.Clear();

        // Refills the progress lists for one substage, filtered by substage, main stage, project
        // and user, and sets workprogress_count for the caller's loop.
        string buind = "select progress_desc,progress_percentages,add_date from Work_progress where substage_id=" + substageid+ " and Mainstage_ID="+mainstageid + " and Prid="+prid+ " and user_id=" + User_id + "";
        dt = new DataTable();
        dt = dbconnect.getData(buind);

        workprogress_count = dt.Rows.Count;
        foreach (DataRow row in dt.Rows)
        {
            progress_desc.Add(row["progress_desc"].ToString());
            progress_percentages.Add(row["progress_percentages"].ToString());
            // This local dt hides the shared field; the value is rewritten as day/month/four-digit
            // year.
            DateTime dt = Convert.ToDateTime(row["add_date"].ToString());
            add_date.Add(dt.ToString("dd/MM/yyyy"));
        }

    }
    public void bindmain_stageinfo(int project_id)
    {
        // The join matches on stage id only, with the project and user filters applied to the cost
        // table. count is set to the row count and bounds the handler's outer loop.
        string bind = "select pms.Mainstage_ID,pms.Mainstage_name,mpc.mainstage_percentage,mpc.mainstage_cost from ProjectMain_stages pms inner join  mainstage_per_cost mpc on mpc.mainstage_id=pms.Mainstage_ID where mpc.prid=" + project_id + " and mpc.user_id=" + User_id + "";
        dt = new DataTable();
        dt = dbconnect.getData(bind);
        count = dt.Rows.Count;
        foreach (DataRow row in dt.Rows)
        {
            mainstage.Add(row["Mainstage_name"].ToString());
            mainstage_percentage.Add(row["mainstage_percentage"].ToString());
            mainstage_cost.Add(row["mainstage_cost"].ToString());
            Mainstage_ID.Add(row["Mainstage_ID"].ToString());
        }
    }
    public void bind_substages(int project_id,int mainstage_id)
    {
        substage.Clear();
        substage_percentages.Clear();
        per_stage_cost.Clear();
        start_date.Clear();
        PDC_date.Clear();
        total_days.Clear();
        substage_id.Clear();

        // Unlike the other page, the dates come back raw and are formatted in C#, as
        // day/month/four-digit year, with Convert.ToDateTime.
        string binsubstage = "select substage_id,sub_stage_desc,substage_percentages,per_stage_cost,start_date,PDC_date,total_days from Project_Sub_stages  where prid="+project_id+" and Mainstage_ID="+mainstage_id + " and user_id=" + User_id + "";
        dt = new DataTable();
        dt = dbconnect.getData(binsubstage);
        substage_count = dt.Rows.Count;
        foreach (DataRow row in dt.Rows)
        {
            substage.Add(row["sub_stage_desc"].ToString());
            substage_percentages.Add(row["substage_percentages"].ToString());

            per_stage_cost.Add(row["per_stage_cost"].ToString());
            DateTime st_date = Convert.ToDateTime(row["start_date"].ToString());
            start_date.Add(st_date.ToString("dd/MM/yyyy"));
            DateTime pdc_date = Convert.ToDateTime(row["PDC_date"].ToString());
            PDC_date.Add(pdc_date.ToString("dd/MM/yyyy"));

            total_days.Add(row["total_days"].ToString());
            substage_id.Add(row["substage_id"].ToString());

        }

    }
    protected void ddl_projectclientwise_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Has no catch, so a value that does not parse as an integer ends the request with an
        // exception.
        int project_id = Convert.ToInt32(ddl_projectclientwise.SelectedValue.ToString());
        bindmain_stageinfo(project_id);

        // The first row holds the project name; each main stage then adds a row with name, cost
        // and percentage, followed by its substage and progress rows.
        sbody = sbody + "<table bordercolor='#999999'><tr><td><b style='color:Red;'>" + HttpUtility.HtmlEncode(ddl_projectclientwise.SelectedItem.ToString()) + "</b></td></tr>";
        for (int i = 0; i < count; i++)
        {

            sbody = sbody + "<tr><td><b style='color:Blue;'>"+ HttpUtility.HtmlEncode(mainstage[i].ToString()) + "</b></td>";
            sbody = sbody + "<td><b style='color:Green;'>" + HttpUtility.HtmlEncode(mainstage_cost[i].ToString()) + "</b></td>";
            sbody = sbody + "<td><b>" + HttpUtility.HtmlEncode(mainstage_percentage[i].ToString()) +"</b></td></tr>";

            int mainstage_id = Convert.ToInt32(Mainstage_ID[i].ToString());

            bind_substages(project_id,mainstage_id);
            for (int j=0;j<substage_count;j++)
            {
                sbody = sbody + "<tr><td>" + HttpUtility.HtmlEncode(substage[j].ToString()) + "</td>";
                sbody = sbody + "<td>" + HttpUtility.HtmlEncode(substage_percentages[j].ToString()) + "</td>";

                sbody = sbody + "<td>" + HttpUtility.HtmlEncode(per_stage_cost[j].ToString()) + "</td>";
                sbody = sbody + "<td>" + start_date[j].ToString() + "</td>";
                sbody = sbody + "<td>" + PDC_date[j].ToString() + "</td>";
                sbody = sbody + "<td>" + HttpUtility.HtmlEncode(total_days[j].ToString()) + "</td></tr>";

                int substage_id_new = Convert.ToInt32(substage_id[j].ToString());
                Bind_workprogress(substage_id_new, mainstage_id, project_id);
                for (int k = 0;k < workprogress_count;k++)
                {
                        // Five empty cells come first, so the description, percentage and date
                        // fill the sixth to eighth cells.
                        sbody += "<tr><td></td><td></td><td></td><td></td><td></td>";
                        sbody +="<td>"+ HttpUtility.HtmlEncode(progress_desc[k].ToString())+"</td>";

                        sbody +="<td>"+ HttpUtility.HtmlEncode(progress_percentages[k].ToString()) + "</td>";
                        sbody +="<td>"+ add_date[k].ToString()+"</td></tr>";
                 }
                 // Zeroed after its loop; the next Bind_workprogress call sets it again.
                 workprogress_count = 0;

              }
            // Zeroed after each main stage; bind_substages sets it again for the next stage.
            substage_count = 0;

        }

        sbody +="</table>";
    }
}
