/*
 * Builds an HTML table of a selected project's main stages, their sub stages and each sub stage's
 * work progress entries, for projects belonging to the session's user. Selecting a project runs
 * three nested levels of queries. bindmain_stageinfo fills the main stage lists once. Then, for
 * each main stage, bind_substages refills the sub stage lists, and for each sub stage
 * Bind_workprogress refills the progress lists. Each bind method stores its row count in a field
 * that the selection handler uses as a loop bound, and every query overwrites the shared dt field.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections;


public partial class html_New_TimeSheet : System.Web.UI.Page
{

    /// <summary>
    /// Each bind method replaces this table, so its contents hold only until the next bind call.
    /// </summary>
    public System.Data.DataTable dt;
    public SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    SqlDataReader dr;
    SqlCommand cmd;
    /// <summary>
    /// Row counts set by the bind methods and used as loop limits; each must equal the length of
    /// its matching lists or indexing goes past the end.
    /// </summary>
    int count;
    int substage_count;
    int workprogress_count;
    int User_id;


    /// <summary>
    /// Parallel lists: the same index in mainstage, mainstage_percentage, mainstage_cost and
    /// Mainstage_ID describes one main stage row. bindmain_stageinfo appends without clearing them.
    /// </summary>
    ArrayList mainstage = new ArrayList();
    ArrayList mainstage_percentage = new ArrayList();
    ArrayList mainstage_cost = new ArrayList();
    ArrayList Mainstage_ID = new ArrayList();
    /// <summary>
    /// Sub stage lists, also aligned by index; bind_substages clears them before each fill.
    /// </summary>
    ArrayList substage = new ArrayList();
    ArrayList substage_percentages = new ArrayList();
    ArrayList per_stage_cost = new ArrayList();
    ArrayList start_date = new ArrayList();
    ArrayList PDC_date = new ArrayList();
    ArrayList total_days = new ArrayList();
    ArrayList substage_id = new ArrayList();
    /// <summary>
    /// Progress lists for one sub stage, cleared by Bind_workprogress before each fill.
    /// </summary>
    ArrayList progress_desc = new ArrayList();
    ArrayList progress_percentages = new ArrayList();
    ArrayList add_date = new ArrayList();

    /// <summary>
    /// Starts empty on each request and is filled only by the project selection handler.
    /// </summary>
    public string sbody = "";
    /// <summary>
    /// The login check runs on every request, and the user id is read again on every postback.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        if (!IsPostBack)
        {
        User_id = int.Parse(Session["User_id"].ToString());

        ddl_projectclientwise.Items.Insert(0, new ListItem("-Select-"));

        bind_project_namelist();
        }
        // Fields are not kept between postbacks, so the user id is read again here for the queries
        // run by the selection handler.
        User_id = int.Parse(Session["User_id"].ToString());
    }

    public void bind_project_namelist()
    {
        try
        {
            // Only projects whose user_id matches are listed; with no rows the list is left
            // unbound.
            string sqlstr = "SELECT [PrID], [PName] FROM [Project_master] where user_id=" + User_id + " ";
            dt = dbconnect.getData(sqlstr);
            if (dt.Rows.Count > 0)
            {
                ddl_projectclientwise.DataSource = dt;
                ddl_projectclientwise.DataBind();

            }
        }
        catch (Exception ex)
        {
            // The exception text is written straight into the response.
            Response.Write(ex.Message);
        }

    }


    private void Bind_workprogress(int substageid, int mainstageid, int prid)
    {
        // A progress row is returned only when the sub stage, main stage, project and user ids all
        // match.
        string sqlstr = "select progress_desc,progress_percentages,add_date from Work_progress where substage_id=" + substageid + " and Mainstage_ID=" + mainstageid + " and Prid=" + prid + " and user_id=" + User_id;

        dt = dbconnect.getData(sqlstr);
        workprogress_count = dt.Rows.Count;
        progress_desc.Clear();
        progress_percentages.Clear();
        add_date.Clear();
        // Each row adds one entry to each of the three lists, keeping them aligned with
        // workprogress_count.
        foreach (DataRow row in dt.Rows)
        {
            progress_desc.Add(row["progress_desc"].ToString());
            progress_percentages.Add(row["progress_percentages"].ToString());


            // The date is parsed from its string form and re-formatted as dd/MM/yyyy. A null
            // add_date becomes "" and Convert.ToDateTime throws, and neither this method nor its
            // caller catches it.
            DateTime added_on = Convert.ToDateTime(row["add_date"].ToString());
            string added_on_text = added_on.ToString("dd/MM/yyyy");
            add_date.Add(added_on_text);
        }

    }
    public void bindmain_stageinfo(int project_id)
    {
        // The inner join drops main stages that have no mainstage_per_cost row for this project
        // and user.
        string sqlstr = "select pms.Mainstage_ID,pms.Mainstage_name,mpc.mainstage_percentage,mpc.mainstage_cost from ProjectMain_stages pms inner join  mainstage_per_cost mpc on mpc.mainstage_id=pms.Mainstage_ID where mpc.prid=" + project_id + " and mpc.user_id=" + User_id;
        
        dt = dbconnect.getData(sqlstr);
        count = dt.Rows.Count;
        foreach (DataRow row in dt.Rows)
        {
            mainstage.Add(row["Mainstage_name"].ToString());
            mainstage_percentage.Add(row["mainstage_percentage"].ToString());
            mainstage_cost.Add(row["mainstage_cost"].ToString());
            Mainstage_ID.Add(row["Mainstage_ID"].ToString());
        }
    }
    public void bind_substages(int project_id, int mainstage_id)
    {

        string sqlstr = "select substage_id,sub_stage_desc,substage_percentages,per_stage_cost,start_date,PDC_date,total_days from Project_Sub_stages  where prid=" + project_id + " and Mainstage_ID=" + mainstage_id + " and user_id=" + User_id;
        dt = dbconnect.getData(sqlstr);
        // The count is stored before the lists are refilled; the handler reads both after this
        // call returns.
        substage_count = dt.Rows.Count;
        substage.Clear();
        substage_percentages.Clear();
        per_stage_cost.Clear();
        start_date.Clear();
        PDC_date.Clear();
        total_days.Clear();
        substage_id.Clear();
        foreach (DataRow row in dt.Rows)
        {
            substage.Add(row["sub_stage_desc"].ToString());
            substage_percentages.Add(row["substage_percentages"].ToString());
            per_stage_cost.Add(row["per_stage_cost"].ToString());
            // start_date and PDC_date get the same parse-and-format step, so both appear as
            // dd/MM/yyyy.
            DateTime start = Convert.ToDateTime(row["start_date"].ToString());
            string start_text = start.ToString("dd/MM/yyyy");
            start_date.Add(start_text);

            DateTime pdc = Convert.ToDateTime(row["PDC_date"].ToString());
            string pdc_text = pdc.ToString("dd/MM/yyyy");
            PDC_date.Add(pdc_text);
            
            total_days.Add(row["total_days"].ToString());
            substage_id.Add(row["substage_id"].ToString());
        }

    }
    protected void ddl_projectclientwise_SelectedIndexChanged(object sender, EventArgs e)
    {
        int project_id = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
        bindmain_stageinfo(project_id);  
        // The first row holds only the project name. Main stage rows have three cells and sub
        // stage rows six. Progress rows have eight, with five empty cells pushing the progress
        // columns to the right.
        sbody = sbody + "<table bordercolor='#999999'><tr><td><b style='color:Red;'>" + HttpUtility.HtmlEncode(ddl_projectclientwise.SelectedItem.ToString()) + "</b></td></tr>";
        for (int i = 0; i < count; i++)
        {
            sbody = sbody + "<tr><td><b style='color:Blue;'>" + HttpUtility.HtmlEncode(mainstage[i].ToString()) + "</b></td><td><b style='color:Green;'>" + HttpUtility.HtmlEncode(mainstage_cost[i].ToString()) + "</b></td><td><b>" + HttpUtility.HtmlEncode(mainstage_percentage[i].ToString()) + "</b></td></tr>";
            // IDs are stored as strings in the lists, so they are parsed back to int for the next
            // query.
            int mainstage_id = Convert.ToInt32(Mainstage_ID[i].ToString());
            // Refills the sub stage lists and substage_count for this main stage, overwriting what
            // the previous iteration read.
            bind_substages(project_id, mainstage_id);
            for (int j = 0; j < substage_count; j++)
            {

                sbody = sbody + "<tr><td>" + HttpUtility.HtmlEncode(substage[j].ToString()) + "</td>";
                sbody = sbody + "<td>" + HttpUtility.HtmlEncode(substage_percentages[j].ToString()) + "</td>";
                sbody = sbody + "<td>" + HttpUtility.HtmlEncode(per_stage_cost[j].ToString()) + "</td>";
                sbody = sbody + "<td>" + HttpUtility.HtmlEncode(start_date[j].ToString()) + "</td>";
                sbody = sbody + "<td>" + HttpUtility.HtmlEncode(PDC_date[j].ToString()) + "</td>";
                sbody = sbody + "<td>" + HttpUtility.HtmlEncode(total_days[j].ToString()) + "</td></tr>";
                int substage_id1 = Convert.ToInt32(substage_id[j].ToString());
                Bind_workprogress(substage_id1, mainstage_id, project_id);
                for (int k = 0; k < workprogress_count; k++)
                {
                    sbody = sbody + "<tr><td></td><td></td><td></td><td></td><td></td>";
                    sbody = sbody + "<td>" + HttpUtility.HtmlEncode(progress_desc[k].ToString()) + "</td><td>" + HttpUtility.HtmlEncode(progress_percentages[k].ToString()) + "</td><td>" + HttpUtility.HtmlEncode(add_date[k].ToString()) + "</td></tr>";
                }
                // Each bind call sets the count again anyway, so this reset only matters if a
                // later loop ran without one.
                workprogress_count = 0;
            }
            substage_count = 0;
        }
        sbody = sbody + "</table>";
        
    }
}
