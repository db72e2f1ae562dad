/*
 * Shows a signed-in user's projects as an archive report. A dropdown lists the user's projects
 * with status 0. Picking one fills labels for the project, its manager and its client, a grid of
 * main stages, an overall-completion bar chart and a cumulative line chart of planned versus
 * reported progress. Choosing a main stage in the grid rebinds the grid and line chart, swaps the
 * overall chart for that stage's own bar chart, and builds an HTML table into sbody listing each
 * sub stage with its summed completion and its dated progress entries. All data comes from SQL
 * text passed to dbconnect, and most methods log exceptions through ErrorLog instead of rethrowing
 * them. Page fields live for one request only, so User_id is re-read from session on every load
 * and the shared lists are cleared and refilled by their loaders just before they are read.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
public partial class html_Archives : System.Web.UI.Page
{
    /// <summary>
    /// Built from the named configuration connection string each time a page instance is created
    /// for a request.
    /// </summary>
    public SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    public DataTable dt;
    SqlDataReader dr;
    SqlCommand cmd;
    ArrayList mainstage = new ArrayList();
    ArrayList mainstage_percentage = new ArrayList();
    ArrayList mainstage_cost = new ArrayList();
    ArrayList Mainstage_ID = new ArrayList();
    /// <summary>
    /// The substage lists are parallel: bind_substages fills all seven in the same row order, so
    /// one index j picks one sub stage's values across them.
    /// </summary>
    ArrayList substage = new ArrayList();
    ArrayList substage_percentages = new ArrayList();
    ArrayList per_stage_cost = new ArrayList();
    ArrayList start_date = new ArrayList();
    ArrayList PDC_date = new ArrayList();
    ArrayList total_days = new ArrayList();
    ArrayList substage_id = new ArrayList();
    /// <summary>
    /// Parallel lists filled by Bind_workprogress for a single sub stage; one index k picks one
    /// progress entry's date, description and percentage.
    /// </summary>
    ArrayList progress_desc = new ArrayList();
    ArrayList progress_percentages = new ArrayList();
    ArrayList add_date = new ArrayList();
    int count;
    /// <summary>
    /// Row counts left by bind_substages and Bind_workprogress. The stage-selection handler loops
    /// up to them and then sets them back to zero.
    /// </summary>
    int substage_count;
    int workprogress_count;
    int User_id;
    /// <summary>
    /// Public HTML string that the stage-selection handler builds as a whole table; it starts empty
    /// on every request.
    /// </summary>
    public string sbody = "";

    public string project_name;
    public string emp_name;
    public string Client_name;

    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Checked on every request, postbacks included. Response.Redirect with one argument ends
        // the response, so the parses below never run without a session user.
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        // The project list is loaded only on the first request; on postbacks the dropdown keeps
        // its items and selection from view state.
        if (!IsPostBack)
        {
            project_name = "";
            // Read here as well as below because bind_project_namelist filters by User_id and runs
            // before the later assignment.
            User_id = int.Parse(Session["User_id"].ToString());

            ddl_projectclientwise.Items.Insert(0, new ListItem("-Select-"));
            bind_project_namelist();
        }
       
        // Re-read on every request, postbacks included, because field values are not kept between
        // requests and every query below filters by it.
        User_id = int.Parse(Session["User_id"].ToString());
    }
    public void bind_project_namelist()
    {
        try
        {
            // Only projects owned by the session user and having project_status 0 are offered.
            string strget = "SELECT [PrID], [PName] FROM [Project_master] where user_id=" + User_id + " and project_status=0  ";
            dt = dbconnect.getData(strget);
            // With no matching projects the dropdown is not bound and keeps only the items it
            // already has.
            if (dt.Rows.Count > 0)
            {
                ddl_projectclientwise.DataSource = dt;
                ddl_projectclientwise.DataBind();
            }
        }
        catch (Exception er)
        {
            // The error is logged and swallowed, so the page still renders with whatever was bound
            // before the failure.
            ErrorLog.write(er);
        }
    }
    #region work progress
    void Bind_workprogress(int substageid, int mainstageid, int prid)
    {
        try
        {
            // Cleared first because this method runs once per sub stage within one request, and
            // the lists must hold only the current sub stage's entries.
            progress_desc.Clear();
            progress_percentages.Clear();
            add_date.Clear();
            string str = "select progress_desc,progress_percentages,add_date from Work_progress where substage_id=" + substageid + " and Mainstage_ID=" + mainstageid + " and Prid=" + prid + " and user_id=" + User_id + "";
            dt = dbconnect.getData(str);
            // Set from the full row count before the loop; the caller uses it as the bound when
            // indexing the three lists.
            workprogress_count = dt.Rows.Count;
            foreach (DataRow dataRow in dt.Rows)
            {
                progress_desc.Add((dataRow["progress_desc"]).ToString());
                progress_percentages.Add((dataRow["progress_percentages"]).ToString());
                // The stored value goes to text and back through Convert.ToDateTime, which parses
                // using the current culture; it is then stored as day/month/four-digit-year text.
                DateTime dt = Convert.ToDateTime((dataRow["add_date"]).ToString());
                add_date.Add(dt.ToString("dd/MM/yyyy"));
            }
        }
        catch (Exception er)
        {
            ErrorLog.write(er);
        }
    }
    #endregion
    #region Bind main category wise stage
    public void bindmain_stageinfo(int project_id)
    {
        try
        {
            // ROW_NUMBER numbers the stages 1, 2, 3 in Mainstage_ID order for display. The
            // progress column is selected twice, the second time as main_progress_hundred. The
            // inner join drops any stage without a mainstage_per_cost row for the same project.
            string str = "select ROW_NUMBER()OVER(ORDER BY pms.Mainstage_ID) AS Row, pms.Mainstage_ID,pms.Mainstage_name,mpc.mainstage_percentage,mpc.mainstage_cost as mainstage_cost,per_days_percentages,mainstage_progress_percentages,mainstage_progress_percentages as main_progress_hundred, Extanded_days from ProjectMain_stages pms inner join mainstage_per_cost mpc on mpc.mainstage_id=pms.Mainstage_ID and pms.prid=mpc.prid where pms.prid=" + project_id + " and pms.user_id=" + User_id + " order by mainstage_id asc";
            dt = dbconnect.getData(str);
            // This local count hides the class field of the same name; the field is not changed.
            int count = dt.Rows.Count;
            if (count > 0)
            {
                gv_bindmainstages.DataSource = dt;
                gv_bindmainstages.DataBind();
            }
            else
            {
                // With no stages the whole stage panel is hidden; the project-selection handler
                // makes it visible again before calling this next time.
                bind_mainstage.Visible = false;
            }
        }
        catch (Exception er)
        {
            ErrorLog.write(er);
        }
    }
    #endregion
    #region  Bar graph_support_function
    public void bind_total_percenatges_graph(int project_id)
    {
        try
        {
            // Averages the progress of all main stages of the project, without a user_id filter.
            // For example, stages at 40, 60 and 80 give 180/3 = 60.
            string str = "select SUM(mainstage_progress_percentages)/(COUNT(*)) as total  from ProjectMain_stages where prid=" + project_id + "";
            dt = dbconnect.getData(str);
            // A query made only of aggregates returns one row, so this branch is taken whenever
            // the query succeeds.
            if (dt.Rows.Count > 0)
            {
                string total = dt.Rows[0]["total"].ToString();
                decimal d;

                if (decimal.TryParse(total, out d))
                {
                    // "0.##" drops trailing zeros, so 45.50 shows as 45.5 and 60.00 as 60. Text
                    // that does not parse, such as an empty value, is shown unchanged.
                    total = d.ToString("0.##");
                }

                // Adding the char '%' to the string yields text such as "60%".
                Label1.Text = total + '%';
                lbl_total_progress.Text = "Total project work completion:";
                Chart2.ChartAreas[0].AxisY.Maximum = 100;
                Chart2.DataSource = dt;
                Chart2.DataBind();
                // Only one of the two chart panels is shown at a time;
                // bind_mainstagewise_bar_graph does the opposite swap.
                pnl_main_stage_wise_graph.Visible = false;
                pnl_total_per_graph.Visible = true;
            }
        }
        catch (Exception er)
        {

            ErrorLog.write(er);
        }
        
    }
    #endregion
    #region bind sub stage information
    public void bind_substages(int project_id,int mainstage_id)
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


            // Cost is formatted in SQL: money style 1 adds thousands separators and the replace
            // strips ".00", so 125000 becomes "125,000.00" and then "125,000". Dates use style
            // 105, day-month-year with dashes.
            string str = "select substage_id,sub_stage_desc,substage_percentages,replace(convert(varchar,convert(money,per_stage_cost),1),'.00','')as per_stage_cost,convert(char(10),start_date,105)as project_start_date ,CONVERT(char(10),PDC_date,105)as complition_date,total_days from Project_Sub_stages  where prid=" + project_id + " and Mainstage_ID=" + mainstage_id + " and user_id=" + User_id + "";
            dt = dbconnect.getData(str);
            // Saved for the caller, which loops over the seven lists up to this count.
            substage_count = dt.Rows.Count;
            foreach (DataRow dataRow in dt.Rows)
            {
                substage.Add((dataRow["sub_stage_desc"]).ToString());
                substage_percentages.Add((dataRow["substage_percentages"]).ToString());
                per_stage_cost.Add((dataRow["per_stage_cost"]).ToString());
                string pstdt = (dataRow["project_start_date"]).ToString();
                start_date.Add(pstdt);
                string pdc = (dataRow["complition_date"]).ToString();
                PDC_date.Add(pdc);
                total_days.Add((dataRow["total_days"]).ToString());
                substage_id.Add((dataRow["substage_id"]).ToString());

            }
        }
        catch (Exception er)
        {
            ErrorLog.write(er);
        }
    }
    #endregion
    #region Bindind_line graph
    public void bind_linegraph(int pid)
    {
        try
        {
            string str = "select pms.Mainstage_ID,pms.Mainstage_name,mpc.mainstage_percentage,mpc.mainstage_cost,per_days_percentages,mainstage_progress_percentages from ProjectMain_stages pms inner join mainstage_per_cost mpc on mpc.mainstage_id=pms.Mainstage_ID and pms.prid=mpc.prid where pms.prid=" + pid + " and pms.user_id=" + User_id + "";
            dt = dbconnect.getData(str);
            if (dt.Rows.Count > 0)
            {
                ArrayList stage_percentages = new ArrayList();
                ArrayList stage_progress = new ArrayList();
                ArrayList stage_names = new ArrayList();
                ArrayList running_percentages = new ArrayList();
                ArrayList running_progress = new ArrayList();
                // The per_ values hold each stage's own value and the total_ values hold the
                // running sums plotted on the chart.
                double per_num = 0;
                double total_per_num = 0;
                double per_num_progress = 0;
                double total_per_num_progress = 0;
                running_progress.Clear();
                running_percentages.Clear();
                foreach (DataRow dataRow in dt.Rows)
                {
                    string pp = (dataRow["per_days_percentages"]).ToString();
                    // A blank planned value is stored as "0" in the display list and repeats the
                    // running total, so both lists keep one point per stage.
                    if (pp != "")
                    {
                        per_num = Convert.ToDouble(pp);
                        // Running total of planned percentages: stages planned at 20, blank and 30
                        // give points 20, 20 and 50.
                        total_per_num = per_num + total_per_num;
                        stage_percentages.Add(pp);
                        running_percentages.Add(total_per_num);
                    }
                    else
                    {
                        stage_percentages.Add("0");
                        running_percentages.Add(total_per_num);
                    }
                    stage_names.Add((dataRow["Mainstage_name"]).ToString());
                    string pp_progress = (dataRow["mainstage_progress_percentages"]).ToString();
                    if (pp_progress != "")
                    {
                        per_num_progress = Convert.ToDouble(pp_progress);
                        total_per_num_progress = per_num_progress + total_per_num_progress;
                        stage_progress.Add(pp_progress);
                        running_progress.Add(total_per_num_progress);
                    }
                    else
                    {
                        // A blank progress value counts as 0, so the running progress total
                        // carries over unchanged to that stage's point.
                        per_num_progress = 0;
                        total_per_num_progress = per_num_progress + total_per_num_progress;
                        running_progress.Add(total_per_num_progress);
                        stage_progress.Add("0");
                    }
                }
                // Both lines use stage names as X and cumulative totals as Y, in the row order the
                // query returns. Series1 is the planned curve and Series2 the reported progress.
                target_achievement.Series.Add("Series1").Points.DataBindXY(stage_names, running_percentages);
                target_achievement.Series["Series1"].ChartType = System.Web.UI.DataVisualization.Charting.SeriesChartType.Line;
                target_achievement.Series["Series1"].LegendText = "Assign Percentages";
                target_achievement.Series.Add("Series2");
                target_achievement.Series["Series2"].ChartType = System.Web.UI.DataVisualization.Charting.SeriesChartType.Line;
                target_achievement.Series["Series2"].Points.DataBindXY(stage_names, running_progress);
                target_achievement.Series["Series2"].LegendText = "Work Progress percentages";
            }

        }
        catch (Exception er)
        {
            ErrorLog.write(er);
        }
    }
    #endregion
    protected void ddl_projectclientwise_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Made visible before bindmain_stageinfo, which hides the panel again if the project
            // has no stages.
            bind_mainstage.Visible = true;
            project_name = ddl_projectclientwise.SelectedItem.ToString();
            lbl_project_name.Text = HttpUtility.HtmlEncode(project_name);
            // The "-Select-" placeholder's value is its own text, so choosing it makes this
            // conversion throw. The catch logs the error and the remaining labels and charts are
            // left unset.
            int project_id = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
            // Runs first so the overall chart panel is showing and the stage chart panel is hidden
            // for a new project.
            bind_total_percenatges_graph(project_id);
            pnl_showinfo.Visible = true;
            

            bindmain_stageinfo(project_id);
            bind_linegraph(project_id);
            //Bind employee_name
            string strge = "select EName from EmployeeMaster e inner join  Project_master p on p.projectmanager_id=e.EID  where PrID=" + project_id + "";
            dt = dbconnect.getData(strge);
            if (dt.Rows.Count > 0)
            {
                emp_name = dt.Rows[0]["EName"].ToString();
                lbl_employee_name.Text = HttpUtility.HtmlEncode(emp_name);
            }
            //Bind Client_name
            string strgeno = "select CName from ClientMaster e inner join  Project_master p on p.c_id=e.CID where PrID=" + project_id + "";
            DataTable dt1 = dbconnect.getData(strgeno);
            if (dt1.Rows.Count > 0)
            {
                Client_name = dt1.Rows[0]["CName"].ToString();
                lbl_select_client_name.Text = HttpUtility.HtmlEncode(Client_name);
            }
        }
        catch (Exception er)
        {
            ErrorLog.write(er);
        }
    }

    #region Mainstage wise graph 
    /// <summary>
    /// Charts one main stage's actual progress as a share of its planned percentage. For example,
    /// 30 done against 40 planned gives 30*100/40 = 75.00; a planned percentage of zero gives no
    /// value. It swaps this chart's panel in for the overall-completion panel.
    /// </summary>
    public void bind_mainstagewise_bar_graph(int project_id, int mainstage_id)
    {
        string str = "select pms.Mainstage_ID,pms.Mainstage_name,mpc.mainstage_percentage,mpc.mainstage_cost,per_days_percentages,mainstage_progress_percentages,convert(decimal(5,2),round((mainstage_progress_percentages*100)/NULLIF(per_days_percentages,0),2)) as per_hundred " +
                     " from ProjectMain_stages pms inner join mainstage_per_cost mpc on mpc.mainstage_id=pms.Mainstage_ID and pms.prid=mpc.prid where pms.prid=" + project_id + " and pms.user_id=" + User_id + " and pms.Mainstage_ID=" + mainstage_id + "";
        // Not wrapped in its own try; it is only called from the stage-selection handler, whose
        // catch logs any failure.
        dt = dbconnect.getData(str);
        // If the stage has no matching row, the charts and panels stay as they were.
        if (dt.Rows.Count > 0)
        {
            Main_stage_wise.ChartAreas[0].AxisY.Maximum = 100;
            Main_stage_wise.DataSource = dt;
            Main_stage_wise.DataBind();
            pnl_main_stage_wise_graph.Visible = true;
            pnl_total_per_graph.Visible = false;
        }
    }
    #endregion
    ///<summary>
    /// Main stage wise show information
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void gv_bindmainstages_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
    {
        try
        {
            // The grid's data key for the newly selected row is used as the main stage id in every
            // query below.
            int mainstage_id = Convert.ToInt32(gv_bindmainstages.DataKeys[e.NewSelectedIndex].Value.ToString());
            int project_id = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
            // The grid and line chart are bound again for the project still selected in the
            // dropdown, then the stage chart replaces the overall chart.
            bindmain_stageinfo(project_id);
            bind_linegraph(project_id);  
            bind_mainstagewise_bar_graph(project_id, mainstage_id);
            // The header row defines eight columns, and every row appended below also fills
            // exactly eight cells.
            sbody = sbody + "<table border='1px' width='1300px' bordercolor='#999999' class='shadow_five'>";
            sbody = sbody + "<tr> " +
                "<td style='background-color:#990000;height:25px;' ><p style='width:250px;color:White;height:25px;font-size:12px;text-align:center;'><b>Sub Stage Name</b></p></td>" +
                "<td style='background-color:#990000;height:25px;'><p style='width:60px;color:White;height:25px;'><b>Assigned %</b></p></td> " +
                "<td style='background-color:#990000;height:25px;'><p style='width:70px;color:White;height:25px;'><b>Cost</b></p></td>" +
                "<td style='background-color:#990000;height:25px;'><p style='width:80px;color:White;height:25px;'><b>Start Date</b></p></td> " +
                "<td style='background-color:#990000;height:25px;'><p style='width:60px;color:White;height:25px;'>Due date</p></td>" +
                "<td style='background-color:#990000;height:25px;'><p style='width:30px;color:White;height:25px;'><b>Total days</b></p></td> " +
                "<td style='background-color:#990000;height:25px;'><p style='width:200px;color:White;height:25px;text-align:center;'><b>Progress Dateils</b></p></td>" +
                "<td style='background-color:#990000;height:25px;'><p style='width:70px;color:White;height:25px;'><b>Work %</b></p></td></tr>";

            //Bind substages
            bind_substages(project_id, mainstage_id);
            // Each sub stage row has six value cells, one completion cell and one empty cell,
            // eight in all.
            for (int j = 0; j < substage_count; j++)
            {
                sbody = sbody + "<tr style='background-color:#ffff71;'><td><p style='color:Black;font-weight:bold;font-size:12px;'>" + HttpUtility.HtmlEncode(substage[j].ToString()) + "</p></td>";
                sbody = sbody + "<td align='center'><p style='width:60px;color:Black;'>" + HttpUtility.HtmlEncode(substage_percentages[j].ToString()) + "</p></td>";
                sbody = sbody + "<td align='right'><p style='width:70px;color:Black;'>" + HttpUtility.HtmlEncode(per_stage_cost[j].ToString()) + "</p></td>";
                sbody = sbody + "<td align='center'><p style='width:80px;color:Black;'>" + HttpUtility.HtmlEncode(start_date[j].ToString()) + "</p></td>";
                sbody = sbody + "<td align='center'><p style='width:80px;color:Black;'>" + HttpUtility.HtmlEncode(PDC_date[j].ToString()) + "</p></td>";
                sbody = sbody + "<td align='center'><p style='width:30px;color:Black;'>" + HttpUtility.HtmlEncode(total_days[j].ToString()) + "</p></td>";
                int get_substage_id = Convert.ToInt32(substage_id[j].ToString());
                // Sums every progress entry the user has for this sub stage, without the project
                // and main stage filters that Bind_workprogress applies to the entries listed
                // below it.
                string strq = "select SUM(progress_percentages)  from Work_progress where  ([user_id]=" + User_id + ") and substage_id=" + get_substage_id + "";
                string progress_per_hundred = dbconnect.ExecScal(strq);
                int per_hundred = 0;
                // An empty result, as when no progress rows exist, leaves the completion at 0%.
                if (progress_per_hundred != "")
                {
                    per_hundred = Convert.ToInt32(progress_per_hundred);
                }

                sbody = sbody + "<td align='right'><p style='width:300px;color:Green;font-size:14px;'>Sub Stage completion <b style='width:300px;color:Green;font-size:14px;'>" + per_hundred + "%</b></p></td>" + "<td></td></tr>";
                #region Get Sub stage work progress information
                // Refills the three progress lists for this sub stage only. Each entry row has
                // four blank cells, a date spanning two columns, a description and a percentage,
                // which again makes eight.
                Bind_workprogress(get_substage_id, mainstage_id, project_id);
                for (int k = 0; k < workprogress_count; k++)
                {
                    sbody = sbody + "<tr style='background-color:White;'><td></td><td></td><td></td><td></td><td colspan='2'><p style='color:Black;'>" + HttpUtility.HtmlEncode(add_date[k].ToString()) + "</p></td>";
                    sbody = sbody + "<td><p style='color:Black;'>" + HttpUtility.HtmlEncode(progress_desc[k].ToString()) + "</p></td><td style='text-align:center;'><p style='color:Black;width:50px;'>" + HttpUtility.HtmlEncode(progress_percentages[k].ToString()) + "</p></td></tr>";

                }
                // Reset after each sub stage so the count never outlives the lists it describes.
                workprogress_count = 0;
                #endregion
            }

            sbody = sbody + "</table>";
            // Cleared once the table is finished, like workprogress_count is after each sub stage.
            substage_count = 0;
        }
        catch (Exception er)
        {
            ErrorLog.write(er);
        }
    }
    protected void gv_bindmainstages_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            // Only the grid's Select command is handled here; the selection itself is processed in
            // gv_bindmainstages_SelectedIndexChanging.
            if (e.CommandName.Equals("Select"))
            {                
                // For this command, CommandArgument carries the clicked row's index within the
                // grid's current rows.
                int RowIndex = Convert.ToInt32(e.CommandArgument);
                GridViewRow row = gv_bindmainstages.Rows[RowIndex];
                LinkButton lnk_mainstage = (LinkButton)gv_bindmainstages.Rows[RowIndex].FindControl("lnk_mainstage");
                // Turns the clicked row's stage link black to mark the chosen stage.
                lnk_mainstage.ForeColor = System.Drawing.Color.Black;
            }
        }
        catch (Exception er)
        {
            ErrorLog.write(er);
        }
    }
    
}
