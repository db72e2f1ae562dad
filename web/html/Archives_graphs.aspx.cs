/*
 * Shows progress charts for the projects that the signed-in user owns and that have project_status
 * 0, read from SQL Server through dbconnect.getData. A first load checks the session and fills the
 * project dropdown. Picking a project stores the project, manager and client names in view state,
 * binds the pie and bar charts, and loads that project's main stages. The graph-type dropdown only
 * switches which panels and dropdowns are visible. For the line graph, picking a main stage lists
 * its sub-stages, and picking a sub-stage draws cumulative planned and cumulative recorded
 * progress lines for that sub-stage.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI.DataVisualization;
using System.Web.UI.DataVisualization.Charting;


public partial class html_Archives_graphs : System.Web.UI.Page
{

    /// <summary>
    /// Built from the named connection string when the page object is created, so a missing
    /// configuration entry throws here, before any handler runs.
    /// </summary>
    public SqlConnection con = new System.Data.SqlClient.SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    /// <summary>
    /// Scratch table shared by every method; each query overwrites it, so a method always reloads
    /// it before reading.
    /// </summary>
    public DataTable dt;
    SqlDataReader dr;
    SqlCommand cmd;
    // Kept in each page's view state, so every user sees the names of the project he picked, also
    // after the graph-type and stage postbacks.
    public string project_name { get { return (string)ViewState["project_name"]; } set { ViewState["project_name"] = value; } }
    /// <summary>
    /// Set only when the project's manager join returns a row, so it keeps the earlier project's
    /// name when no row comes back.
    /// </summary>
    public string emp_name { get { return (string)ViewState["emp_name"]; } set { ViewState["emp_name"] = value; } }
    /// <summary>
    /// Set only when the client join returns a row, like emp_name.
    /// </summary>
    public string Client_name { get { return (string)ViewState["Client_name"]; } set { ViewState["Client_name"] = value; } }
    /// <summary>
    /// Not kept in view state; Page_Load re-reads it from the session on every request, and the
    /// event handlers that run after Page_Load depend on that.
    /// </summary>
    int User_id;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Cleared only on the first request; later requests keep the view-state value.
            project_name = "";
            if (Session["Admin"] == null || Session["User_id"] == null)
            {
                // Redirect ends the request by default, so the session value is parsed below only
                // when it is present.
                Response.Redirect("~/index.aspx");
            }
            User_id = int.Parse(Session["User_id"].ToString());
            ddl_projectclientwise.Items.Insert(0, new ListItem("-Select-"));
            bind_project_namelist();
         }
        else if (Session["User_id"] != null)
        {
            User_id = int.Parse(Session["User_id"].ToString());
        }
    }

    public void bind_project_namelist()       //get the assign project names
    {
        try
        {
            // Only the current user's projects with project_status 0 are offered.
            string qry2 = "SELECT [PrID], [PName] FROM [Project_master] where user_id=" + User_id + " and project_status=0 ";
            dt = dbconnect.getData(qry2);
            // With no rows the dropdown keeps only the placeholder inserted in Page_Load.
            if (dt.Rows.Count > 0)
            {
                ddl_projectclientwise.DataSource = dt;
                ddl_projectclientwise.DataBind();
            }
        }
        catch (Exception Ex)
        {
            // The error is only logged, and the page still renders with whatever was bound.
            ErrorLog.write(Ex);
        }
    }
    protected void ddl_projectclientwise_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // The name is stored before the id is parsed. A ListItem built from text alone has its
            // text as its value, so picking "-Select-" makes the parse below throw
            // FormatException, and that exception is logged in the catch block.
            project_name = ddl_projectclientwise.SelectedItem.ToString();            
            int pri_id = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
            string graph_type = ddl_graph_type.SelectedItem.ToString();            
            pnl_showinfo.Visible = true;
          
            // The manager is found through projectmanager_id; only the first row's name is used.
            string qrt1 = "select EName from EmployeeMaster e inner join  Project_master p on p.projectmanager_id=e.EID  where PrID=" + pri_id + "";            
            dt = dbconnect.getData(qrt1);
            if (dt.Rows.Count > 0)
            {
                emp_name = dt.Rows[0]["EName"].ToString();
            }
            string qrt2 = "select CName from ClientMaster e inner join  Project_master p on p.c_id=e.CID where PrID=" + pri_id + "";
            DataTable dt1 = dbconnect.getData(qrt2);
            if (dt1.Rows.Count > 0)
            {
                Client_name = dt1.Rows[0]["CName"].ToString();
            }
            // Sets panel visibility for the chosen graph type and binds the pie charts when that
            // type is picked.
            Bind_chart_data(pri_id, graph_type);
            // The bar chart is filled too, as on a change of graph type, so it is not empty when
            // the bar chart is already the chosen type.
            Chart_dispaly_per_assignPer_prog(pri_id);
            // Clears the previous project's stages, adds the placeholder at index 0, then appends
            // the new stages.
            ddl_projectmain_stage.Items.Clear(); //  Binding the project main stage to ddlMainsatge..
            ddl_projectmain_stage.Items.Insert(0, new ListItem("-Select-"));
            string query = "SELECT [Mainstage_ID],[Mainstage_name] FROM [Project_Monitor].[dbo].[ProjectMain_stages] where ([user_id] = " + User_id + ") and prid=" + pri_id + "  order by [Mainstage_ID]";
            dt = dbconnect.getData(query);
            ddl_projectmain_stage.DataSource = dt;
            ddl_projectmain_stage.DataBind();
        }
        catch (Exception Ex)
        {
            ErrorLog.write(Ex);
        }
    }

    /// <summary>
    /// Reads every main stage of the project. Only the pie-chart case binds data; every case sets
    /// which panels and stage dropdowns are shown. The type must exactly match the dropdown text,
    /// and any other text leaves visibility as it was.
    /// </summary>
    public void Bind_chart_data(int pri_id, string type)
    {
        try
        {
            // t_percenates is actual progress as a share of the planned percentage, e.g. progress
            // 30 against planned 60 gives 50.00. If either column is NULL or the planned
            // percentage is zero the result is NULL, which shows up below as an empty string.
            string qry = "select Mainstage_name,(convert(decimal(10,2),((100 * mainstage_progress_percentages)/NULLIF(per_days_percentages,0)))) as t_percenates,per_days_percentages from ProjectMain_stages where prid=" + pri_id + "";
            dt = dbconnect.getData(qry);
            if (type == "Pie chart")
            {
                string[] stage_names = new string[dt.Rows.Count];               // for main stage                     
                int[] actual_per = new int[dt.Rows.Count];
                int[] planned_per = new int[dt.Rows.Count];
                
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    stage_names[i] = dt.Rows[i][0].ToString();                    // main stage name store in array

                    string txt = dt.Rows[i][1].ToString();
                    if (txt == "")
                    {
                        actual_per[i] = 0;
                    }
                    else
                    {
                        actual_per[i] = Convert.ToInt32(dt.Rows[i][1]);
                    }

                    string txt2 = dt.Rows[i][2].ToString();
                    if (txt2 == "")
                    {
                        planned_per[i] = 0;
                    }
                    else
                    {
                        planned_per[i] = Convert.ToInt32(dt.Rows[i][2]);
                    }
                }
                // Both pie charts are bound to the same table; the columns each one plots are set
                // in its markup.
                Chart_actual.DataSource = dt;
                Chart_actual.DataBind();

                Chart_work_progress.DataSource = dt;
                Chart_work_progress.DataBind();
                piechart_div.Visible = true;
                pnl_bar_graph.Visible = false;
                pnl_line_graph.Visible = false;
                lbl_main_stage.Visible = false;
                ddl_projectmain_stage.Visible = false;
                lbl_select_sub_stage.Visible = false;
                ddl_sub_stages_list.Visible = false;
            }
            if (type == "Bar chart")
            {
                piechart_div.Visible = false;
                pnl_bar_graph.Visible = true;
                pnl_line_graph.Visible = false;
                lbl_main_stage.Visible = false;
                ddl_projectmain_stage.Visible = false;
                lbl_select_sub_stage.Visible = false;
                ddl_sub_stages_list.Visible = false;
            }
            // All three chart areas are hidden here; the line panel appears only once a sub-stage
            // is picked.
            if (type == "Line graph")
            {
                piechart_div.Visible = false;
                pnl_bar_graph.Visible = false;
                pnl_line_graph.Visible = false;
                lbl_main_stage.Visible = true;
                ddl_projectmain_stage.Visible = true;
                lbl_select_sub_stage.Visible = true;
                ddl_sub_stages_list.Visible = true;
            }
        }
        catch (Exception Ex)
        {
            ErrorLog.write(Ex);
        }
    }

    //  ****************************************************************Line graph Working Here **************************************************************************************
    ArrayList Mainstageassign_dates = new ArrayList();
    /// <summary>
    /// Instance fields, so every request starts with empty lists; line_graph_dattes fills them for
    /// the target_achievement series.
    /// </summary>
    ArrayList Mainstageassign_per_target = new ArrayList();
    ArrayList sub_stage_progress_date = new ArrayList();
    ArrayList sub_stage_progress_percentages = new ArrayList();
    public void line_graph_dattes(int sub_stage_id)
    {
        try
        {
            StringBuilder Assignment_per_dates = new StringBuilder();           
            // The sub-stage id is the chosen one of the main stage selected in the dropdown, so
            // the batch below returns the one result set that is loaded.
            int ddl_mainstage_id = Convert.ToInt32(ddl_projectmain_stage.SelectedValue);               
            // Returns a row only if the sub-stage belongs to the chosen main stage, so a
            // mismatched pair yields an empty batch.
            string qrt = "select substage_id from Project_Sub_stages where Mainstage_ID=" + ddl_mainstage_id + " and substage_id=" + sub_stage_id + "";
            DataTable dt_sub_stages_id = dbconnect.getData(qrt);
            int sub_stags_id;
            foreach (DataRow dt_sub_stages in dt_sub_stages_id.Rows)                                            //Multi sub stage query start here  
            {
                sub_stags_id = Convert.ToInt32(dt_sub_stages["substage_id"].ToString());
                // Every variable name carries the sub-stage id, so several sub-stages could share
                // one batch without name clashes.
                Assignment_per_dates.Append(" DECLARE @StartDate" + sub_stags_id + " DATETIME ");
                Assignment_per_dates.Append(" set @StartDate" + sub_stags_id + "=(select start_date from Project_Sub_stages where substage_id=" + sub_stags_id + ") ");
                Assignment_per_dates.Append(" DECLARE @EndDate" + sub_stags_id + " DATETIME  ");
                Assignment_per_dates.Append(" SET @EndDate" + sub_stags_id + " =(select PDC_date from Project_Sub_stages where substage_id=" + sub_stags_id + ") ");
                Assignment_per_dates.Append(" declare @days_total" + sub_stags_id + " decimal ");
                // The day count is total_days plus one, matching a range that includes both the
                // start and PDC dates.
                Assignment_per_dates.Append(" set @days_total" + sub_stags_id + "=1+(select total_days from Project_Sub_stages where substage_id=" + sub_stags_id + ") ");
                Assignment_per_dates.Append(" DECLARE @TableOfDates" + sub_stags_id + " TABLE(DateValue DATETIME,percenatges decimal(10,2)) ");
                Assignment_per_dates.Append(" DECLARE @CurrentDate" + sub_stags_id + " DATETIME ");
                Assignment_per_dates.Append(" declare @percent" + sub_stags_id + " decimal(10,2)  ");
                // Each day's share is 100 divided by that count, e.g. total_days 3 gives 4 and
                // 25.00 per day.
                Assignment_per_dates.Append("  set @percent" + sub_stags_id + " =100/@days_total" + sub_stags_id + "");
                // Adds one row per calendar day from start_date to PDC_date, both included. Three
                // days apart gives four rows of 25.00.
                Assignment_per_dates.Append(" SET @CurrentDate" + sub_stags_id + " = @startDate" + sub_stags_id + " WHILE @CurrentDate" + sub_stags_id + " <= @endDate" + sub_stags_id + "  ");
                Assignment_per_dates.Append("  BEGIN  INSERT INTO @TableOfDates" + sub_stags_id + "(DateValue,percenatges) VALUES (@CurrentDate" + sub_stags_id + ",@percent" + sub_stags_id + ")  SET @CurrentDate" + sub_stags_id + " = DATEADD(DAY, 1, @CurrentDate" + sub_stags_id + ")END  ");
                // Style 105 formats the date as dd-mm-yyyy text, which becomes the X value of the
                // planned line.
                Assignment_per_dates.Append("  SELECT convert(char(10),DateValue,105) as DateValue,percenatges FROM @TableOfDates" + sub_stags_id + " ");
            }
            dt = dbconnect.getData(Assignment_per_dates.ToString());
            
            {
                string mdates;
                string Assign_per;
                double sum = 0;
                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow values in dt.Rows)
                    {
                        mdates = values["DateValue"].ToString();
                        Assign_per = values["percenatges"].ToString();
                        // Running total, so the planned line rises 25, 50, 75, 100 in the example
                        // above. It ends at 100 only when total_days matches the date span.
                        sum = Convert.ToDouble(Assign_per) + sum;
                        Mainstageassign_dates.Add(mdates);
                        Mainstageassign_per_target.Add(sum);
                        
                    }
                }
               
        {
            #region Assigned  start dates and completed date and percentages in a project.................
            // All progress entries recorded for this sub-stage, with no filter on date.
            string qrt_main_stage = "select progress_percentages,add_date from Work_progress where substage_id=" + sub_stage_id + "";
            dt = dbconnect.getData(qrt_main_stage);
             {
                    { 
                        double sum_work_per=0;
                        if (dt.Rows.Count > 0)
                            {
                                foreach (DataRow values in dt.Rows)
                                {
                                    // Running total in the row order the query returns, so the
                                    // second line plots cumulative progress.
                                    sum_work_per = sum_work_per + Convert.ToDouble(values["progress_percentages"].ToString());
                                    string complted_date = values["add_date"].ToString();
                                    sub_stage_progress_percentages.Add(sum_work_per);
                                    sub_stage_progress_date.Add(complted_date);
                                    
                                }
                            }
                       #endregion

                         // X values are the date strings and Y values are the cumulative planned
                         // shares, drawn as a line.
                         target_achievement.Series.Add("Series1").Points.DataBindXY(Mainstageassign_dates, new System.Collections.IEnumerable[]{Mainstageassign_per_target});
                         target_achievement.Series["Series1"].ChartType = System.Web.UI.DataVisualization.Charting.SeriesChartType.Line;
                         target_achievement.Series["Series1"].LegendText = "Assign Percentages";

                         target_achievement.Series.Add("Series2");
                         target_achievement.Series["Series2"].ChartType = System.Web.UI.DataVisualization.Charting.SeriesChartType.Line;
                         System.Web.UI.DataVisualization.Charting.DataPointCollection progress_points;
                         progress_points = target_achievement.Series["Series2"].Points;
                         
                        {

                            // X values are the progress add_date strings and Y values are the
                            // cumulative progress figures.
                            progress_points.DataBindXY(sub_stage_progress_date, new System.Collections.IEnumerable[] { sub_stage_progress_percentages });
                            
                            target_achievement.Series["Series2"].LegendText = "Work Progress percentages";
        }

             }

        }

}
        }
        }
        catch (Exception Ex)
        {
            ErrorLog.write(Ex);
        }
}

    /// <summary>
    /// Builds the bar chart table for a project: one row per main stage with its planned and actual
    /// percentages, with NULLs turned into 0.
    /// </summary>
    public void Chart_dispaly_per_assignPer_prog(int pid)
    {
        try
        {
          
            // Joins on both stage id and project id, so only cost rows of the same project match,
            // and only this user's stages are read.
            string qry = "select pms.Mainstage_ID,pms.Mainstage_name,mpc.mainstage_percentage,mpc.mainstage_cost,per_days_percentages,mainstage_progress_percentages from ProjectMain_stages pms inner join mainstage_per_cost mpc on mpc.mainstage_id=pms.Mainstage_ID and pms.prid=mpc.prid where pms.prid=" + pid + " and pms.user_id=" + User_id + "";
            dt = dbconnect.getData(qry);
            if (dt.Rows.Count > 0)
            {
                ArrayList agreid_per = new ArrayList();
                ArrayList progress_per = new ArrayList();
                ArrayList stage_name = new ArrayList();
                ArrayList dates_per = new ArrayList();

                ArrayList dates_per_working_progress = new ArrayList();

                double sum = 0, planned_value, sum1 = 0, progress_value;

                dates_per_working_progress.Clear();
                dates_per.Clear();
                // Columns added by name alone are string columns, so the numbers are stored as
                // text and NULLs as "0".
                DataTable dt1 = new DataTable();
                dt1.Columns.Add("per_days_percentages");
                dt1.Columns.Add("Mainstage_name");
                dt1.Columns.Add("mainstage_progress_percentages");
                int i = 0;
                foreach (DataRow values in dt.Rows)
                {
                    // An empty row is added first and then filled by index, so i must move in step
                    // with the loop.
                    dt1.Rows.Add();
                    string planned_text = values["per_days_percentages"].ToString();
                    // A NULL planned value adds nothing to the running list dates_per, while a
                    // NULL progress value still adds an entry. For planned 20, NULL, 30, dates_per
                    // gets 20 and 50, but the progress list gets three entries.
                    if (planned_text != "")
                    {
                        planned_value = Convert.ToDouble(planned_text);
                        sum = planned_value + sum;
                        agreid_per.Add(planned_text);
                        dates_per.Add(sum);
                        dt1.Rows[i]["per_days_percentages"] = planned_text;
                    }
                    else
                    {
                        dt1.Rows[i]["per_days_percentages"] = 0;
                        agreid_per.Add("0");
                    }  
                    stage_name.Add(values["Mainstage_name"].ToString());
                    dt1.Rows[i]["Mainstage_name"] = values["Mainstage_name"].ToString();
                    string progress_text = values["mainstage_progress_percentages"].ToString();
                    if (progress_text != "")
                    {
                        progress_value = Convert.ToDouble(progress_text);
                        sum1 = progress_value + sum1;
                        progress_per.Add(progress_text);
                        dates_per_working_progress.Add(sum1);
                        dt1.Rows[i]["mainstage_progress_percentages"] = progress_text;
                    }
                    else
                    {
                        progress_value = 0;
                        sum1 = progress_value + sum1; 
                        dates_per_working_progress.Add(sum1);
                        progress_per.Add("0");
                        dt1.Rows[i]["mainstage_progress_percentages"] = 0;

                    }
                    i++;
                }
                // Only this three-column table reaches the bar chart; the column names match the
                // query's names.
                Chart_dispaly_per_curr_prog.DataSource = dt1;
                Chart_dispaly_per_curr_prog.DataBind();
            }

        }
        catch (Exception Ex)
        {
            ErrorLog.write(Ex);
        }

    }

    protected void ddl_graph_type_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Parsing fails on the "-Select-" placeholder, and that exception is logged in the
            // catch block.
            int pri_id = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
            string graph_type = ddl_graph_type.SelectedItem.ToString();
          
            Bind_chart_data(pri_id, graph_type);
            // Rebinds the bar chart on every type change, so its data is there when the bar panel
            // is shown.
            Chart_dispaly_per_assignPer_prog(pri_id); 
        }
        catch (Exception Ex)
        {
            ErrorLog.write(Ex);
        }
}

    protected void ddl_sub_stages_list_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Made visible before the id is parsed, so picking the placeholder shows the panel
            // without new series.
            pnl_line_graph.Visible = true;
            int substage_id = Convert.ToInt32(ddl_sub_stages_list.SelectedValue);
            line_graph_dattes(substage_id);  //chart function calling...
        }
        catch (Exception Ex)
        {
            ErrorLog.write(Ex);
        }
    }
    protected void ddl_projectmain_stage_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // The project id comes from the project dropdown, which keeps its selection across
            // postbacks.
            int project_id = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
            // Hides any earlier line chart until a sub-stage of the new main stage is picked.
            pnl_line_graph.Visible = false;
            // Sub-stages are filtered by main stage, user and project, so they stay within the
            // selected project.
            string qrr = "select [sub_stage_desc],[start_date],[PDC_date],substage_id from [Project_Sub_stages] where [Mainstage_ID]=" + Convert.ToInt32(ddl_projectmain_stage.SelectedValue) + "  and user_id=" + User_id + " and Prid=" + project_id + "";
            dt = dbconnect.getData(qrr);
            ddl_sub_stages_list.DataSource = dt;
            ddl_sub_stages_list.DataBind();
            // The placeholder is inserted after binding, at index 0, so it stays first above the
            // bound sub-stages.
            ddl_sub_stages_list.Items.Insert(0, new ListItem("-Select--"));
        }
        catch (Exception Ex)
        {
            ErrorLog.write(Ex);
        }
    }

}
