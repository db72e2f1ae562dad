/*
 * Builds a per-user progress view of one project. Page_Load requires both session keys and, on
 * first load, fills the project dropdown with this user's projects whose project_status is 0.
 * Choosing a project runs ddl_projectclientwise_SelectedIndexChanged, which binds the overall
 * completion chart, the main-stage grid, a planned-versus-actual line chart and the manager and
 * client labels. Selecting a grid row rebinds the grid and line chart, swaps in one stage's bar
 * chart and writes an HTML table of that stage's substages and progress entries into sbody. Every
 * query lands in the shared dt field, and bind_substages and Bind_workprogress fill ArrayList
 * fields that the grid handler then reads by index.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class html_Archives : System.Web.UI.Page
{
    /// <summary>
    /// Built from the Project_monitorConnectionString entry when the page object is created, so a
    /// missing entry fails during construction of the page.
    /// </summary>
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);

    /// <summary>
    /// Shared result table: each binder assigns a new query result here, so a value read from it
    /// must be taken before the next binder call.
    /// </summary>
    public DataTable dt;
    private SqlDataReader dr;
    private SqlCommand cmd;
    private int count;
    /// <summary>
    /// Set by bind_substages to the number of substage rows; it bounds the loop over the substage
    /// lists in the grid handler.
    /// </summary>
    private int substage_count;
    private ArrayList mainstage = new ArrayList();
    private ArrayList mainstage_percentage = new ArrayList();
    private ArrayList mainstage_cost = new ArrayList();
    private ArrayList Mainstage_ID = new ArrayList();
    /// <summary>
    /// The substage lists are parallel: index j in each refers to the same Project_Sub_stages row,
    /// and bind_substages clears them together.
    /// </summary>
    private ArrayList substage = new ArrayList();
    private ArrayList substage_percentages = new ArrayList();

    private ArrayList per_stage_cost = new ArrayList();
    private ArrayList start_date = new ArrayList();
    private ArrayList PDC_date = new ArrayList();
    private ArrayList total_days = new ArrayList();

    private ArrayList substage_id = new ArrayList();
    /// <summary>
    /// Row count from the last Bind_workprogress call; it bounds the loop over progress_desc,
    /// progress_percentages and add_date.
    /// </summary>
    private int workprogress_count;

    private ArrayList progress_desc = new ArrayList();
    private ArrayList progress_percentages = new ArrayList();
    private ArrayList add_date = new ArrayList();

    /// <summary>
    /// A page field is not kept between requests, so Page_Load reads it from the session on every
    /// request, and every query filters on it.
    /// </summary>
    private int User_id;
    /// <summary>
    /// Starts empty on each request, so the substage table exists only in the response to a grid
    /// selection.
    /// </summary>
    public string sbody = "";

    public string project_name;
    public string emp_name;
    public string Client_name;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect ends the request, so the parses below run only when both session
        // keys exist, on postbacks too.
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        if (!IsPostBack)
        {
            project_name = "";
            User_id = int.Parse(Session["User_id"].ToString());
            ddl_projectclientwise.Items.Insert(0, new ListItem("-Select-"));
            bind_project_namelist();
        }
        // Runs on postbacks too, so the event handlers see the signed-in user's id in their
        // user_id filters.
        User_id = int.Parse(Session["User_id"].ToString());
    }

    public void bind_project_namelist()
    {
        try

        {
            // Lists only this user's projects with project_status 0.
            string select = "SELECT [PrID], [PName] FROM [Project_master] where user_id=" + User_id + " and project_status=0 " + " ";
            dt = new DataTable();
            dt = dbconnect.getData(select);
            // With no rows the dropdown is not bound and keeps only the inserted -Select- item.
            if (dt.Rows.Count > 0)
            {
                ddl_projectclientwise.DataSource = dt;
                ddl_projectclientwise.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Refills the three progress lists with one substage's Work_progress rows, filtered by
    /// substage, main stage, project and user, and sets workprogress_count so callers can loop over
    /// indexes 0 to count - 1.
    /// </summary>
    private void Bind_workprogress(int substageid, int mainstageid, int prid)
    {
        try
        {
            progress_desc.Clear();
            progress_percentages.Clear();
            add_date.Clear();

            string buind = "select progress_desc,progress_percentages,add_date from Work_progress where substage_id=" + substageid + " and Mainstage_ID=" + mainstageid + " and Prid=" + prid + " and user_id=" + User_id + "";
            dt = new DataTable();
            dt = dbconnect.getData(buind);

            workprogress_count = dt.Rows.Count;
            foreach (DataRow row in dt.Rows)
            {
                progress_desc.Add(row["progress_desc"].ToString());
                progress_percentages.Add(row["progress_percentages"].ToString());
                // This local dt hides the shared field inside the loop; the value is turned into
                // text, parsed back and rewritten as day/month/four-digit year.
                DateTime dt = Convert.ToDateTime(row["add_date"].ToString());
                add_date.Add(dt.ToString("dd/MM/yyyy"));
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

    }
    /* Bind_Main_stage_information */
    public void bindmain_stageinfo(int project_id)
    {
        try
        {
            // ROW_NUMBER gives a running Row number in Mainstage_ID order, and
            // main_progress_hundred repeats the progress column under a second name for the grid.
            // The join matches on both stage id and prid, so cost rows from other projects are not
            // paired with these stages.
            string bind = "select ROW_NUMBER()OVER(ORDER BY pms.Mainstage_ID) AS Row, pms.Mainstage_ID,pms.Mainstage_name,mpc.mainstage_percentage,mpc.mainstage_cost as mainstage_cost,per_days_percentages,mainstage_progress_percentages,mainstage_progress_percentages as main_progress_hundred, Extanded_days from ProjectMain_stages pms inner join mainstage_per_cost mpc on mpc.mainstage_id=pms.Mainstage_ID and pms.prid=mpc.prid where pms.prid=" + project_id + " and pms.user_id=" + User_id + " order by mainstage_id asc";
            dt = new DataTable();
            dt = dbconnect.getData(bind);
            int count = dt.Rows.Count;
            if (count > 0)
            {
                gv_bindmainstages.DataSource = dt;
                gv_bindmainstages.DataBind();
            }
            else
            {
                // The selection handler sets this panel visible again before calling here, so a
                // project with stages shown after one without stages brings the grid back.
                bind_mainstage.Visible = false;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

    }

    public void bind_total_percenatges_graph(int project_id)
    {
        try
        {
            // Averages stage progress over all stages of the project, with no user filter; for
            // example, stages at 40, 60 and 80 give 180 / 3 = 60.
            string total = "select SUM(mainstage_progress_percentages)/(COUNT(*)) as total  from ProjectMain_stages where prid=" + project_id;
            dt = new DataTable();
            dt = dbconnect.getData(total);
            if (dt.Rows.Count > 0)
            {
                string total_per = dt.Rows[0]["total"].ToString();

                decimal d;
                // Trims the average to at most two decimals: 66.666667 becomes "66.67" and 60.00
                // becomes "60". A text that does not parse, such as one from a NULL total, is
                // shown unchanged.
                if (decimal.TryParse(total_per, out d))
                {
                    total_per = d.ToString("0.##");
                }



                // Adding the char gives, for example, "60%".
                Label1.Text = total_per + '%';
                lbl_total_progress.Text = "Total project work completion:";
                // Caps the Y axis at 100, so the single total bar reads against full completion.
                Chart2.ChartAreas[0].AxisY.Maximum = 100;
                Chart2.DataSource = dt;
                Chart2.DataBind();

                // Only one of the two chart panels is shown at a time;
                // bind_mainstagewise_bar_graph sets them the other way round.
                pnl_main_stage_wise_graph.Visible = false;
                pnl_total_per_graph.Visible = true;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /* Bind Substages */
    public void bind_substages(int project_id, int mainstage_id)
    {
        try
        {
            substage.Clear();
            substage_percentages.Clear();
            per_stage_cost.Clear();
            start_date.Clear();
            PDC_date.Clear();
            total_days.Clear();
            substage_id.Clear();

            // SQL does the formatting: money style 1 adds thousands separators and the replace
            // drops ".00", so 125000 becomes "125,000" while 125000.50 stays "125,000.50". Style
            // 105 turns both dates into dd-mm-yyyy text, so the loop only copies strings.
            string binsubstage = "select substage_id,sub_stage_desc,substage_percentages,replace(convert(varchar,convert(money,per_stage_cost),1),'.00','')as per_stage_cost,convert(char(10),start_date,105)as project_start_date ,CONVERT(char(10),PDC_date,105)as complition_date,total_days from Project_Sub_stages  where prid=" + project_id + " and Mainstage_ID=" + mainstage_id + " and user_id=" + User_id + "";
            dt = new DataTable();
            dt = dbconnect.getData(binsubstage);
            substage_count = dt.Rows.Count;
            foreach (DataRow row in dt.Rows)
            {
                substage.Add(row["sub_stage_desc"].ToString());
                substage_percentages.Add(row["substage_percentages"].ToString());

                per_stage_cost.Add(row["per_stage_cost"].ToString());

                string st_date = row["project_start_date"].ToString();
                start_date.Add(st_date.ToString());
                string pdc_date = row["complition_date"].ToString();
                PDC_date.Add(pdc_date);

                total_days.Add(row["total_days"].ToString());
                substage_id.Add(row["substage_id"].ToString());

            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }


    }

    /* Project Assign percenatges And Work_progress Line graph */
    public void bind_linegraph(int pid)
    {
        try
        {

            // There is no ORDER BY, so the chart points follow whatever row order the server
            // returns.
            string exexute1 = "select pms.Mainstage_ID,pms.Mainstage_name,mpc.mainstage_percentage,mpc.mainstage_cost,per_days_percentages,mainstage_progress_percentages from ProjectMain_stages pms inner join mainstage_per_cost mpc on mpc.mainstage_id=pms.Mainstage_ID and pms.prid=mpc.prid where pms.prid=" + pid + " and pms.user_id=" + User_id + "";

            dt = new DataTable();
            dt = dbconnect.getData(exexute1);


            if (dt.Rows.Count > 0)
            {
                // timeline graph vriables
                ArrayList per_days_percentages = new ArrayList();
                ArrayList mainstage_progress_percentages = new ArrayList();
                ArrayList mainstage_name = new ArrayList();

                // total_per_day holds the current row's value and avg_per_day the running sum; for
                // example, planned shares of 20, 30 and 50 plot as 20, 50, 100.
                double total_per_day = 0, avg_per_day = 0;
                double progress_total = 0, progress_avg = 0;

                ArrayList ar_progress_total = new ArrayList();
                ArrayList ar_avg_per_day = new ArrayList();

                ar_progress_total.Clear();
                ar_avg_per_day.Clear();
                foreach (DataRow row in dt.Rows)
                {
                    string pdap = row["per_days_percentages"].ToString();
                    if (pdap != "")
                    {
                        total_per_day = Convert.ToDouble(pdap);
                        avg_per_day = total_per_day + avg_per_day;
                        per_days_percentages.Add(pdap);
                        ar_avg_per_day.Add(avg_per_day);
                    }
                    else
                    {
                        // A stage with no planned share repeats the running total, so this series
                        // keeps one point per entry of mainstage_name for the X/Y binding below.
                        per_days_percentages.Add("0");
                        ar_avg_per_day.Add(avg_per_day);

                    }
                    mainstage_name.Add(row["Mainstage_name"].ToString());
                    // Actual Work Progress graph Declarations

                    string msp = row["mainstage_progress_percentages"].ToString();
                    // Progress is summed the same way; an empty value adds 0, so 10, empty and 25
                    // plot as 10, 10, 35.
                    if (msp != "")
                    {
                        progress_total = Convert.ToDouble(msp);
                        progress_avg = progress_total + progress_avg;
                        mainstage_progress_percentages.Add(msp);
                        ar_progress_total.Add(progress_avg);
                    }
                    else
                    {
                        progress_total = 0;
                        progress_avg = progress_total + progress_avg;

                        ar_progress_total.Add(progress_avg);

                        mainstage_progress_percentages.Add("0");
                    }



                }
                // Both series use the stage names as X values and the running sums as Y values, so
                // the lists must have one entry per row, which both branches above ensure.
                target_achievement.Series.Add("Series1").Points.DataBindXY(mainstage_name, ar_avg_per_day);
                target_achievement.Series["Series1"].ChartType = System.Web.UI.DataVisualization.Charting.SeriesChartType.Line;
                target_achievement.Series["Series1"].LegendText = "Assign Percentages";
                target_achievement.Series.Add("Series2");
                target_achievement.Series["Series2"].ChartType = System.Web.UI.DataVisualization.Charting.SeriesChartType.Line;
                target_achievement.Series["Series2"].Points.DataBindXY(mainstage_name, ar_progress_total);
                target_achievement.Series["Series2"].LegendText = "Work Progress percentages";
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binding order matters for visibility: bind_mainstage is set visible first, so
    /// bindmain_stageinfo can hide it again for a project without stages.
    /// bind_total_percenatges_graph shows the total panel and hides the stage-wise panel.
    /// </summary>
    protected void ddl_projectclientwise_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            bind_mainstage.Visible = true;
            // ListItem.ToString returns the item's text, the project name shown in the dropdown.
            project_name = ddl_projectclientwise.SelectedItem.ToString();
            lbl_project_name.Text = HttpUtility.HtmlEncode(project_name);

            // The -Select- item was added with text only, so its value is that text; choosing it
            // makes this conversion throw, and the catch below leaves the page unbound.
            int project_id = Convert.ToInt32(ddl_projectclientwise.SelectedValue.ToString());

            bind_total_percenatges_graph(project_id);
            pnl_showinfo.Visible = true;


            bindmain_stageinfo(project_id);
            bind_linegraph(project_id);

            // The manager is found through Project_master.projectmanager_id, and only the first
            // row is used.
            string employee_name = "select EName from EmployeeMaster e inner join  Project_master p on p.projectmanager_id=e.EID  where PrID=" + project_id;
            dt = new DataTable();
            dt = dbconnect.getData(employee_name);

            if (dt.Rows.Count > 0)
            {

                string n_name = Convert.ToString(dt.Rows[0]["EName"].ToString());
                emp_name = n_name;
                lbl_employee_name.Text = HttpUtility.HtmlEncode(emp_name);

            }


            // Uses its own table so the shared dt is not needed afterwards; the client is found
            // through Project_master.c_id.
            string client_name = "select CName from ClientMaster e inner join  Project_master p on p.c_id=e.CID where PrID=" + project_id + "";
            DataTable dt1 = new DataTable();
            dt1 = dbconnect.getData(client_name);
            if (dt1.Rows.Count > 0)
            {

                string c_name = Convert.ToString(dt1.Rows[0]["CName"].ToString());
                Client_name = c_name;
                lbl_select_client_name.Text = HttpUtility.HtmlEncode(Client_name);

            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Has no catch of its own; its only shown caller, the grid selection handler, catches and logs
    /// failures.
    /// </summary>
    public void bind_mainstagewise_bar_graph(int project_id, int mainstage_id)
    {
        // per_hundred is progress as a percentage of the planned share, for example 15 against 30
        // gives 50.00. decimal(5,2) holds at most 999.99, and a zero planned share gives NULL.
        string bind = "select pms.Mainstage_ID,pms.Mainstage_name,mpc.mainstage_percentage,mpc.mainstage_cost,per_days_percentages,mainstage_progress_percentages,convert(decimal(5,2),round((mainstage_progress_percentages*100)/NULLIF(per_days_percentages,0),2)) as per_hundred  from ProjectMain_stages pms inner join mainstage_per_cost mpc on mpc.mainstage_id=pms.Mainstage_ID and pms.prid=mpc.prid where pms.prid=" + project_id + " and pms.user_id=" + User_id + " and pms.Mainstage_ID=" + mainstage_id + "";
        dt = new DataTable();
        dt = dbconnect.getData(bind);
        // With no matching row, both chart panels keep their previous visibility.
        if (dt.Rows.Count > 0)
        {
            Main_stage_wise.ChartAreas[0].AxisY.Maximum = 100;
            Main_stage_wise.DataSource = dt;
            Main_stage_wise.DataBind();
            pnl_main_stage_wise_graph.Visible = true;
            pnl_total_per_graph.Visible = false;
        }
    }

    /// <summary>
    /// Reads the chosen stage id from the grid's DataKeys at the new index, then rebinds the grid
    /// and line chart and shows that stage's bar chart. It then writes an eight-column table into
    /// sbody: a header row, then for each substage a yellow summary row followed by one white row
    /// per progress entry.
    /// </summary>
    protected void gv_bindmainstages_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
    {
        try
        {
            int mainstage_id = Convert.ToInt32(gv_bindmainstages.DataKeys[e.NewSelectedIndex].Value.ToString());
            int project_id = Convert.ToInt32(ddl_projectclientwise.SelectedValue.ToString());
            bindmain_stageinfo(project_id);
            bind_linegraph(project_id);
            bind_mainstagewise_bar_graph(project_id, mainstage_id);
            sbody += "<table border='1px' width='1300px' bordercolor='#999999' class='shadow_five'>";
            sbody += "<tr> <td style='background-color:#990000;height:25px;' ><p style='width:250px;color:White;height:25px;font-size:12px;text-align:center;'><b>Sub Stage Name</b></p></td>" +

               "<td style='background-color:#990000;height:25px;'><p style='width:60px;color:White;height:25px;'><b>Assigned %</b></p></td> " +
               "<td style='background-color:#990000;height:25px;'><p style='width:70px;color:White;height:25px;'><b>Cost</b></p></td>" +
               "<td style='background-color:#990000;height:25px;'><p style='width:80px;color:White;height:25px;'><b>Start Date</b></p></td> " +
               "<td style='background-color:#990000;height:25px;'><p style='width:60px;color:White;height:25px;'>Due date</p></td>" +
               "<td style='background-color:#990000;height:25px;'><p style='width:30px;color:White;height:25px;'><b>Total days</b></p></td> " +
               "<td style='background-color:#990000;height:25px;'><p style='width:200px;color:White;height:25px;text-align:center;'><b>Progress Dateils</b></p></td>"+
               "<td style='background-color:#990000;height:25px;'><p style='width:70px;color:White;height:25px;'><b>Work %</b></p></td></tr>";

            bind_substages(project_id, mainstage_id);

            // Each pass reads index j from the lists that bind_substages just filled, then calls
            // Bind_workprogress, which replaces the progress lists before the inner loop reads
            // them.
            for (int j = 0; j < substage_count; j++)
            {
                sbody = sbody + "<tr style='background-color:#ffff71;'><td><p style='color:Black;font-weight:bold;font-size:12px;'>" + HttpUtility.HtmlEncode(substage[j].ToString()) + "</p></td>";

                sbody = sbody + "<td align='center'><p style='width:60px;color:Black;'>" + HttpUtility.HtmlEncode(substage_percentages[j].ToString()) + "</p></td>";

                sbody = sbody + "<td align='right'><p style='width:70px;color:Black;'>" + HttpUtility.HtmlEncode(per_stage_cost[j].ToString()) + "</p></td>";
                sbody = sbody + "<td align='center'><p style='width:80px;color:Black;'>" + start_date[j].ToString() + "</p></td>";
                sbody = sbody + "<td align='center'><p style='width:80px;color:Black;'>" + PDC_date[j].ToString() + "</p></td>";
                sbody = sbody + "<td align='center'><p style='width:30px;color:Black;'>" + HttpUtility.HtmlEncode(total_days[j].ToString()) + "</p></td>";
                int substage_id_new = Convert.ToInt32(substage_id[j].ToString());
                // Sums progress over all of this user's Work_progress rows for the substage, with
                // no main stage or project filter, unlike Bind_workprogress; for example, entries
                // of 20 and 35 give 55.
                string select3 = "select SUM(progress_percentages)  from Work_progress where  ([user_id]=" + User_id + ") and substage_id=" + substage_id_new + "";
                string execute = dbconnect.ExecScal(select3);
                int progress_per = 0;
                // An empty result leaves the completion at 0.
                if(execute!="")
                {
                    progress_per= Convert.ToInt32(execute);
                }
                // The completion text fills the seventh cell, and an empty eighth cell completes
                // the eight columns of the header.
                sbody = sbody + "<td align='right'><p style='width:300px;color:Green;font-size:14px;'>Sub Stage completion <b style='width:300px;color:Green;font-size:14px;'>" + progress_per + "%</b></p></td><td></td></tr>";
                Bind_workprogress(substage_id_new, mainstage_id, project_id);
                for (int k = 0; k < workprogress_count; k++)
                {
                    // Four empty cells come first, then the date spanning columns five and six, so
                    // the description and percentage land under the seventh and eighth headers.
                    sbody += "<tr style='background-color:White;'><td></td><td></td><td></td><td></td><td colspan='2'><p style='color:Black;'>" + add_date[k].ToString() + "</p></td>";
                    sbody += "<td><p style='color:Black;'>" + HttpUtility.HtmlEncode(progress_desc[k].ToString()) + "</p></td>";

                    sbody += "<td style='text-align:center;'><p style='color:Black;width:50px;'>" + HttpUtility.HtmlEncode(progress_percentages[k].ToString()) + "</p></td></tr>";
                }
                // Zeroed after its loop; the next Bind_workprogress call sets it again from its
                // row count.
                workprogress_count = 0;

            }
            sbody += "</table>";
            substage_count = 0;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// For a Select command the CommandArgument is read as a row index, and that row's
    /// lnk_mainstage link is coloured black.
    /// </summary>
    protected void gv_bindmainstages_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            if (e.CommandName.Equals("Select"))
            {
                int index = Convert.ToInt32(e.CommandArgument);
                GridViewRow myrow = gv_bindmainstages.Rows[index];
                LinkButton lbnButton = (LinkButton)gv_bindmainstages.Rows[index].FindControl("lnk_mainstage");
                lbnButton.ForeColor = System.Drawing.Color.Black;

            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
}
