    /*
     * Builds a day-by-day project planning chart as an HTML string for the project named by the
     * PrID query value and the user held in session. Page_Load runs bindheading first, which
     * validates the project id and fills the header text boxes. It then runs
     * Bind_planing_sheet_report, which parses the start date from one of those boxes, lays out one
     * column per project day grouped under month cells, and adds a row for each main stage,
     * sub-stage and sub-sub-stage with a coloured bar across its days. Main-stage progress comes
     * from find_main_stage_percentages through the shared _mper list, while lower levels query
     * Work_progress directly. The finished markup is left in show_html.
     */
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Linq;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Data.OleDb;
    using ProjectExceptionHandling;
    using System.Text;

public partial class html_ProjectPlanningsheet : System.Web.UI.Page
    {
        /// <summary>
        /// Pairs a main stage id with its averaged progress; find_main_stage_percentages fills a
        /// list of these and the report looks up each main stage's entry by id.
        /// </summary>
        public class mainstage_percentages
        {
            public decimal _percenatges { get; set; }
            public int mainstage_id { get; set; }
        }

    SqlDataReader dr;
        SqlCommand cmd;
        public SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
        int User_id;
        /// <summary>
        /// Shared result table: bindheading reads the project header from it, and
        /// find_main_stage_percentages later overwrites it with the list of main stages.
        /// </summary>
        public DataTable dt;
        /// <summary>
        /// Holds the finished planning-sheet markup; it stays empty if Bind_planing_sheet_report
        /// throws before its last step.
        /// </summary>
        public string show_html = "";
        /// <summary>
        /// Project id text; bindheading replaces the raw query value with a validated integer
        /// string, and every later query concatenates this value.
        /// </summary>
        string prid;
        string sql;
        /// <summary>
        /// Accumulates main-stage percentages across calls to find_main_stage_percentages; nothing
        /// clears it, so within one request it gains a new set of entries on each call.
        /// </summary>
        private List<mainstage_percentages> _mper = new List<mainstage_percentages>();
        /// <summary>
        /// Builds the sheet on every request, first load and postback alike; only the session check
        /// is limited to the first load. Any exception from the steps below is logged and the
        /// remaining steps are skipped, so a failure in bindheading leaves the sheet unbuilt and
        /// the hidden field unset.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Both session values must be present, otherwise the request is sent to
                    // ~/index.aspx before anything is read.
                    if (Session["Admin"] == null || Session["User_id"] == null)                        
                    {
                        Response.Redirect("~/index.aspx");
                    }
                    User_id = int.Parse(Session["User_id"].ToString());
                }
                prid = Request.QueryString["PrID"];
                // User_id is parsed again on every request because page fields do not survive a
                // postback; the session value must hold an integer or int.Parse throws into the
                // catch below.
                User_id = int.Parse(Session["User_id"].ToString());
                // Order matters: bindheading sanitises prid and sets txt_startdate, and the report
                // then parses that text box and uses prid in its queries.
                bindheading();
                Bind_planing_sheet_report(); 
                hf_project_selected.Value = "Yes";
            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
            }
        }

        
        /// <summary>
        /// Loads the project header row for the current user and project and copies its fields into
        /// the text boxes. Start and end dates come back from SQL Server style 101 as mm/dd/yyyy
        /// text.
        /// </summary>
        protected void bindheading()
        {
            prid = Request.QueryString["PrID"];
            int prid_number;
            // A non-numeric or missing PrID becomes "0", e.g. "12abc" gives "0" and "15" stays
            // "15", so only an integer string is used from here on.
            prid = int.TryParse(prid, out prid_number) ? prid_number.ToString() : "0";
            string sql = "select  e.EName,e.EID,c.CName,p.PName,p.PCode,p.End_user,p.pro_startdate, CONVERT(CHAR(10),p.pro_startdate,101)As pro_startdatenew ,p.End_Date,CONVERT(CHAR(10),p.End_Date,101)As End_Datenew,p.project_team from Project_master p inner join ClientMaster c on c_id=CID inner join EmployeeMaster e on e.EID=p.projectmanager_id  where p.user_id=" + User_id + " and PrID="+prid;
            dt = dbconnect.getData(sql);
            // Rows[0] requires at least one match; with none, the indexer throws and Page_Load
            // logs it, so the report is not built.
            txt_projno.Text = dt.Rows[0]["PCode"].ToString();
            txt_client.Text = dt.Rows[0]["CName"].ToString();
            txt_Porojname.Text = dt.Rows[0]["PName"].ToString();
            txt_Projteam.Text = dt.Rows[0]["project_team"].ToString();
            txt_startdate.Text = dt.Rows[0]["pro_startdatenew"].ToString();
            txt_enddate.Text = dt.Rows[0]["End_Datenew"].ToString();
            txt_enduser.Text = dt.Rows[0]["End_user"].ToString();
            txt_projhead.Text = dt.Rows[0]["EName"].ToString();
        }

        /// <summary>
        /// Maps a month number given as text to its English name by exact string match, so "1" to
        /// "12" work but "01", "0" or null return an empty string.
        /// </summary>
        public string find_month(string monthnumber)
        {
            string monthname = "";
            if (monthnumber=="1")
            {
                monthname = "January";
            }
            else if (monthnumber == "2")
            {
                monthname = "February";
            }
            else if (monthnumber == "3")
            {
                monthname = "March";
            }
            else if (monthnumber == "4")
            {
                monthname = "April";
            }
            else if (monthnumber == "5")
            {
                monthname = "May";
            }
            else if (monthnumber == "6")
            {
                monthname = "June";
            }
            else if (monthnumber == "7")
            {
                monthname = "July";
            }
            else if (monthnumber == "8")
            {
                monthname = "August";
            }
            else if (monthnumber == "9")
            {
                monthname = "September";
            }
            else if (monthnumber == "10")
            {
                monthname = "October";
            }
            else if (monthnumber == "11")
            {
                monthname = "November";
            }
            else if (monthnumber == "12")
            {
                monthname = "December";
            }
            return monthname;
        }
        
        
        
        
        /// <summary>
        /// Builds the whole sheet into show_html. It first turns the project's day count into one
        /// header column per day, starting at the date in txt_startdate, then walks main stages in
        /// id order, and under each its sub-stages and their sub-sub-stages, writing detail cells
        /// and a bar whose coloured cells mark the days each item spans. Any exception is logged
        /// and leaves show_html unchanged.
        /// </summary>
        public void Bind_planing_sheet_report()
        {
            try
            {
            //Find date
            string no_of_days = "";

            string sql_find_date = "select project_Time from Project_master where USER_ID=" + User_id + " and PrID=" + prid + "";
            no_of_days = dbconnect.ExecScal(sql_find_date);
            int num_of_days = 0;
            // An empty result leaves num_of_days at 0, so the header loop and every bar loop run
            // zero times; only the text copy is set to "0".
            if (no_of_days == "")
            {
                no_of_days = "0";

            }
            else
            {
                num_of_days = Convert.ToInt32(no_of_days);
            }
            StringBuilder planning_sheet = new StringBuilder();
            StringBuilder Behadertext = new StringBuilder();
            StringBuilder Bodytext=new StringBuilder();
            // Main stages joined with their cost row, project and manager, ordered by Mainstage_ID
            // so numbering follows id order. Style 105 formats start and end as dd-mm-yyyy for
            // display, while the raw start_date and end_date columns feed the bar arithmetic.
            sql = "select distinct pm.PName ,p.mainstage_name,mc.mainstage_cost as main_cost,mc.mainstage_cost,mc.mainstage_percentage,mc.m_s_p_id," +
                  " p.Mainstage_ID,p.mainstage_manager_id,e.EName,pm.P_plan_approval,p.end_date,p.start_date,CONVERT(CHAR(10),p.start_date,105) AS start_datenew " +
                  " ,CONVERT(CHAR(10),p.end_date,105) As end_datenew,p.mainstage_progress_percentages  from ProjectMain_stages p inner join mainstage_per_cost mc " +
                  " on p.Mainstage_ID=mc.mainstage_id and p.prid=mc.prid inner join Project_master pm on p.prid=pm.PrID inner join EmployeeMaster e " +
                  " on p.mainstage_manager_id=e.EID where p.user_id=" + User_id + " and pm.PrID=" + prid + " order by Mainstage_ID asc  ";
            DataTable main_stages = dbconnect.getData(sql);
            int date_looking = 0;
            // Parses the mm/dd/yyyy text that bindheading put in the text box, using the current
            // culture; time_look then advances one day per column.
            DateTime time_look = Convert.ToDateTime(txt_startdate.Text);
            // DateTime is a value type, so this copy keeps the project start fixed as day offset 0
            // for all bar calculations.
            DateTime time_look_function = time_look;
            string month_look = "";
            string years_store = "";
            Int32 month_number = 0;
            Int32 month_look_check = 0;
            int gap_between_months = 1;
            int month_length_add = 0;
            // Each pass adds a day-number cell to Bodytext and, when the month changes, closes the
            // previous month with a header cell whose colspan is the days counted for it. Trace
            // for 4 days from the 30th of a 31-day month: days 30 and 31 make gap 2; on the 1st
            // the previous month is written with colspan 2 and gap resets to 1; the 2nd makes gap
            // 2, and the block after the loop writes the new month with colspan 2.
            for (int no_of_days_find = 0; no_of_days_find < num_of_days; no_of_days_find++)
            {
                // month_number is 0 only on the first pass, which records the starting month
                // without writing a header cell.
                if (month_number == 0)
                {
                    date_looking = time_look.Day;
                    month_number = time_look.Month;
                    years_store = Convert.ToString(time_look.Year);
                    month_look_check = month_number;
                    month_look = find_month(Convert.ToString(month_number));

                }
                else
                {
                    if (month_number == time_look.Month)
                    {
                        month_length_add = 0;
                        gap_between_months = gap_between_months + 1;
                        date_looking = time_look.Day;
                        month_number = time_look.Month;
                        years_store = Convert.ToString(time_look.Year);



                    }
                    else
                    {
                        // Month changed: the header cell is named from month_look_check, the month
                        // just finished, before month_look_check moves on to the new month.
                        month_length_add = 1;
                        date_looking = time_look.Day;
                        month_number = time_look.Month;
                        years_store = Convert.ToString(time_look.Year);
                        month_look = find_month(Convert.ToString(month_look_check));
                        month_look_check = month_number;
                        Behadertext.Append("<td align='center' colspan='" + gap_between_months + "' style='background-color:#990000;Color:white;'><b>" + month_look + " " + years_store + "</b></td>");
                        gap_between_months = 1;

                    }

                }

                // Single-digit days get two non-breaking spaces in front, padding them toward the
                // width of two-digit days.
                if (date_looking == 1 || date_looking == 2 || date_looking == 3 || date_looking == 4 || date_looking == 5 || date_looking == 6 || date_looking == 7 || date_looking == 8 || date_looking == 9)
                {
                    Bodytext.Append("<td style='background-color:#990000;color:white;'><b>&nbsp;&nbsp;" + date_looking + "</b></td>");
                }
                else
                {
                    Bodytext.Append("<td style='background-color:#990000;color:white;'><b>" + date_looking + "</b></td>");
                }
                time_look = time_look.AddDays(1);




            }
            // The loop writes a month's header cell only when the next month starts, so the month
            // still open at the end is written here when month_length_add is 0; both branches
            // produce the same cell.
            if (month_length_add == 0)
            {
                month_number = time_look.Month;
                years_store = Convert.ToString(time_look.Year);
                string find_month_name = find_month(Convert.ToString(month_look_check));
                if (month_look == find_month_name)
                {
                    Behadertext.Append("<td align='center' colspan='" + gap_between_months + "' style='background-color:#990000;color:white;'><b>" + find_month_name + "  " + years_store + "</b></td>");
                }
                else
                {
                    Behadertext.Append("<td align='center' colspan='" + gap_between_months + "' style='background-color:#990000;color:white;'><b>" + find_month_name + "  " + years_store + "</b></td>");
                }

            }

        // First header row: eight empty cells above the detail columns, then the month cells.
        planning_sheet.Append("<tr style='height:20px;'> <td style='background-color:#990000;' ></td><td style='background-color:#990000;'></td> <td style='background-color:#990000;'></td><td style='background-color:#990000;'></td> <td style='background-color:#990000;'></td><td align='left' style='background-color:#990000;'></td> <td style='background-color:#990000;'></td><td style='background-color:#990000;'></td>" + Behadertext +"</tr>");
                // Second header row: eight titled detail columns followed by one day-number cell
                // per project day, so every body row needs eight detail cells plus num_of_days bar
                // cells to line up.
                planning_sheet.Append("<tr style='height:20px;'> <td style='background-color:#990000;color:white;' ><b>Sr.No.</b></td><td style='background-color:#990000;color:white;'><div style='width:280px;'><b style=''>Activity</b></div></td> <td style='background-color:#990000;color:white;'><div style='width:80px;'><b>Start Date</b></div></td><td style='background-color:#990000;color:white;'><div style='width:80px;'><b>End Date</b></div></td> <td style='background-color:#990000;color:white;'><div style='width:80px;'>Time(Days)</div></td><td style='background-color:#990000;color:white;'><div style='width:180px;'><b>Team Members</b></div></td> <td style='background-color:#990000;color:white;'><div style='width:100px;'><b>Exp/Cost</b></div></td><td style='background-color:#990000;color:white;'><div style='width:70px;'><b>Total (%)</b></div></td>" + Bodytext + "</tr>");

            string find_main_stage_id = "";
            string find_main_stage_percenatge = "";
            string find_main_stage_name = "";
            string find_main_stage_start_date = "";
            string find_main_stage_end_date = "";
            string find_time_days = "";
            string find_employeename = "";
            string main_stage_cost = "";
            string find_mainstage_start_date = "";
            string find_mainstage_end_date = "";
            string find_sub_sub_percentage = "";
            int sr_no = 1;
            int sr_search_main , sr_search_sub, sr_search_sub_for_subsub;
            int main_stage_app_plan = 1;
            // One main-stage row per result row; sr_no and main_stage_app_plan both start at 1 and
            // rise once per main stage, the latter prefixing sub-stage labels such as 2.A.
            foreach (DataRow row in main_stages.Rows)
            {
                find_main_stage_id = row["Mainstage_ID"].ToString();

                find_main_stage_name = row["mainstage_name"].ToString();
                find_main_stage_start_date = row["start_datenew"].ToString();
                find_main_stage_end_date = row["end_datenew"].ToString();
                // The Time(Days) column of a main stage shows mainstage_percentage from the cost
                // table.
                find_time_days = row["mainstage_percentage"].ToString();
                find_employeename = row["EName"].ToString();
                main_stage_cost = row["main_cost"].ToString();
                find_mainstage_start_date = row["start_date"].ToString();
                find_mainstage_end_date = row["end_date"].ToString();

                // Stage name and id are HTML-encoded; the anchor id is the main stage id, the same
                // value later written as the id of that stage's sub-stage rows.
                planning_sheet.Append("<tr style='background-color:#ffc9bb;height:20px;'><td>" + sr_no + "</td><td style='' ><a id='" + HttpUtility.HtmlAttributeEncode(find_main_stage_id) + "' title='View Stage' style='color:Blue;cursor:pointer;font-size:13px;font-family:Verdana;'>" + HttpUtility.HtmlEncode(find_main_stage_name) + "</a></td>");
                planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(find_main_stage_start_date) + "</td>");
                planning_sheet.Append("<td align='right'>" + HttpUtility.HtmlEncode(find_main_stage_end_date) + "</td>");
                planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(find_time_days) + "</td>");
                planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(find_employeename) + "</td>");
                planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(main_stage_cost) + "</td>");
                // Recomputes every main stage's percentage for the project on each pass and
                // appends them to _mper; the return value is ignored and the loop below reads
                // _mper directly.
                find_main_stage_percentages(prid);
                string total_per = "0";
                string find_mains_id = "";

                // Scans all accumulated entries, and when several match this stage the last one
                // read wins. A stage with no entry, such as one without sub-stages, keeps "0".
                foreach (mainstage_percentages mper in _mper.ToList<mainstage_percentages>())
                {
                    find_mains_id = Convert.ToString(mper.mainstage_id);
                    if (find_main_stage_id == find_mains_id)
                    {
                        decimal _main_per = mper._percenatges;
                        string _main_per_dec = _main_per.ToString();
                        decimal reaultNumber;
                        // Formats to at most two decimals, e.g. 66.6667 becomes "66.67" and 100.00
                        // becomes "100", which is the text the "100" test below needs to colour
                        // the bar green.
                        if (decimal.TryParse(_main_per_dec, out reaultNumber))
                        {
                            total_per = reaultNumber.ToString("0.##");                           
                        }
                        else
                        {
                            total_per = Convert.ToString(mper._percenatges);                           
                        }
                    }
                }
                planning_sheet.Append("<td align='center'>" + total_per + "</td>");
                sr_no = sr_no + 1;
                // Bar start is the stage start's offset in days from the project start;
                // Convert.ToInt32 rounds a fractional day to the nearest integer.
                DateTime find_main_stage_date_start = Convert.ToDateTime(find_mainstage_start_date);
                TimeSpan find_main_stage_diff_date = find_main_stage_date_start - time_look_function;
                double count_main_stage_number = find_main_stage_diff_date.TotalDays;
                int find_main_stage_number = Convert.ToInt32(count_main_stage_number);


                DateTime find_main_stage_date_end = Convert.ToDateTime(find_mainstage_end_date);
                TimeSpan find_no_of_days_main_stage = find_main_stage_date_end - find_main_stage_date_start;
                double count_no_of_days = find_no_of_days_main_stage.TotalDays;
                // Duration is end minus start in days, so a stage starting and ending on the same
                // day has 0.
                int main_stage_no_of_days = Convert.ToInt32(count_no_of_days);

                for (sr_search_main = 0; sr_search_main < num_of_days; sr_search_main++)
                {
                    // Cell i is filled when offset <= i <= offset + duration, inclusive at both
                    // ends: a stage 3 days after the project start with duration 2 colours columns
                    // 3, 4 and 5. Days before column 0 or past num_of_days - 1 are not drawn.
                    if (find_main_stage_number <= sr_search_main && main_stage_no_of_days + find_main_stage_number >= sr_search_main)
                    {
                        // Green marks a complete stage and blue any other percentage; only the
                        // exact text "100" counts as complete.
                        if (total_per == "100")
                        {
                            planning_sheet.Append("<td  style='background-color:#009933;'></td>");
                        }
                        else
                        {
                            planning_sheet.Append("<td  style='background-color:Blue;'></td>");
                        }

                    }
                    else
                    {


                        planning_sheet.Append("<td style='background-color:#E6FFFF;'></td>");
                    }

                }
                planning_sheet.Append("</tr>");
                string find_stage_end_date = "";
                string find_planning_substage_name = "";
                DataTable find_sub_stages = new DataTable();

                // Sub-stages of this main stage in substage_id order, with dd-mm-yyyy display
                // dates and the raw start_date and PDC_date used for the bar.
                string finds_sub_stages = "select ROW_NUMBER()OVER(ORDER BY p.substage_id asc) AS Row, p.sub_stage_desc,p.start_date, CONVERT(CHAR(10),p.start_date,105) AS startdate_DATE,p.PDC_date,CONVERT(CHAR(10),p.PDC_date,105) AS pdc1_DATE,total_days,p.per_stage_cost " +
                                          " ,p.substage_percentages ,p.substage_id,e.EName,p.PDC_date  from Project_Sub_stages p  inner  join EmployeeMaster e  on e.EID=p.EMPid where " +
                                          " p.user_id=" + User_id + " and  p.prid=" + prid + " and p.MainStage_ID=" + find_main_stage_id + " order by substage_id asc";
                find_sub_stages = dbconnect.getData(finds_sub_stages);


                int sr_sub_search = 0;
                // Sub-stage letters start at 'A' for each main stage and advance once per
                // sub-stage at the end of its block.
                char sr_search_sub_stage = Convert.ToChar(0x41);
                string find_stage_start_date = "";
                string find_sub_stage_id = "" ;


                foreach (DataRow row_sub in find_sub_stages.Rows)
                {
                    sr_sub_search = sr_sub_search + 1;
                    // The 27th sub-stage switches to lowercase, so labels run A to Z and then a, b
                    // and onward.
                    if (sr_sub_search == 27)
                    {
                        sr_search_sub_stage = Convert.ToChar(0x61);

                    }
                    find_planning_substage_name = row_sub["sub_stage_desc"].ToString();
                    find_mainstage_start_date = row_sub["startdate_DATE"].ToString();
                    find_mainstage_end_date = row_sub["pdc1_DATE"].ToString();
                    find_time_days = row_sub["total_days"].ToString();
                    find_employeename = row_sub["EName"].ToString();
                    main_stage_cost = row_sub["per_stage_cost"].ToString();
                    find_stage_start_date = row_sub["start_date"].ToString();
                    find_stage_end_date = row_sub["PDC_date"].ToString();
                    find_sub_stage_id = row_sub["substage_id"].ToString();

                    // Sub-stage rows carry the parent main stage id in their id attribute and the
                    // Class_stages class, while the anchor inside carries the sub-stage id. The
                    // label is the main stage number, a dot and the letter, e.g. 2.C.
                    planning_sheet.Append("<tr id='" + HttpUtility.HtmlAttributeEncode(find_main_stage_id) + "' class='Class_stages' id='PQR" + HttpUtility.HtmlAttributeEncode(find_sub_stage_id) + "' " + " style='background-color:#b1fdfd;height:20px;'><td align='right'> " + main_stage_app_plan + "." + sr_search_sub_stage + "</td><td><a id='" + HttpUtility.HtmlAttributeEncode(find_sub_stage_id) + "' title='View Task' style='color:Blue;cursor:pointer;font-size:13px;font-family:Verdana;'> " + HttpUtility.HtmlEncode(find_planning_substage_name) + "</a></td>");
                    planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(find_mainstage_start_date) + "</td>");
                    planning_sheet.Append("<td align='right'>" + HttpUtility.HtmlEncode(find_mainstage_end_date) + "</td>");
                    planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(find_time_days) + "</td>");
                    planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(find_employeename) + "</td>");
                    planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(main_stage_cost) + "</td>");

                    // Whether a sub-stage has sub-sub-stages decides how its percentage is worked
                    // out.
                    string find_sub_count = dbconnect.ExecScal("select COUNT(subsubstage_id) from Project_sub_sub_stage where substage_id=" + find_sub_stage_id + "");
                    // Without sub-sub-stages, the sub-stage's Work_progress entries are summed and
                    // shown as returned.
                    if (find_sub_count == "0")
                    {
                        find_main_stage_percenatge = dbconnect.ExecScal("select SUM(progress_percentages) from Work_progress where substage_id=" + find_sub_stage_id + "");
                        planning_sheet.Append("<td align='center'>" + find_main_stage_percenatge + "</td>");
                    }
                    else
                    {
                        // With sub-sub-stages, the summed Work_progress for the sub-stage is
                        // divided by the number of its sub-sub-stages, e.g. 150 over 3 gives 50,
                        // then trimmed to two decimals. find_main_stage_percentages runs the same
                        // rule.
                        find_main_stage_percenatge = dbconnect.ExecScal(" select (SUM(progress_percentages))/(select count(subsubstage_id) from Project_sub_sub_stage where substage_id=" + find_sub_stage_id + " )  from Work_progress  where substage_id=" + find_sub_stage_id);
                        decimal reaultNumber;
                        if (decimal.TryParse(find_main_stage_percenatge, out reaultNumber))
                        {
                            find_main_stage_percenatge = reaultNumber.ToString("0.##");                           
                        }
                        else
                        {
                            find_main_stage_percenatge = Convert.ToString(find_main_stage_percenatge);                          
                        }
                        planning_sheet.Append("<td align='center'>" + find_main_stage_percenatge + " </td>");
                        
                    }
                    // Same offset and duration arithmetic as for the main stage, using start_date
                    // and PDC_date against the same project start.
                    DateTime find_date_start = Convert.ToDateTime(find_stage_start_date);
                    TimeSpan find_date_diff = find_date_start - time_look_function;
                    double count_number = find_date_diff.TotalDays;
                    int number = Convert.ToInt32(count_number);


                    DateTime find_date_end = Convert.ToDateTime(find_stage_end_date);
                    TimeSpan _find_no_of_days = find_date_end - find_date_start;
                    double _count_no_of_days = _find_no_of_days.TotalDays;
                    int _no_of_days = Convert.ToInt32(_count_no_of_days);
                    for (sr_search_sub = 0; sr_search_sub < num_of_days; sr_search_sub++)
                    {
                        if (number <= sr_search_sub && _no_of_days + number >= sr_search_sub)
                        {
                            // Completed sub-stages are green; others use a lighter blue than main
                            // stages.
                            if (find_main_stage_percenatge == "100")
                            {
                                planning_sheet.Append("<td  style='background-color:#009933;'></td>");
                            }
                            else
                            {
                                planning_sheet.Append("<td  style='background-color:#3f7cd6;'></td>");
                            }

                        }
                        else
                        {


                            planning_sheet.Append("<td style='background-color:#E6FFFF;'></td>");
                        }

                    }
                    planning_sheet.Append("</tr>"); 
                    ///////////////subsubstage get started here
                    string finds_sub_sub_stages = "select distinct p.sub_Sub_stage_desc,p.start_date, CONVERT(CHAR(10),p.start_date,105) AS startdate_DATE,p.PDC_date,CONVERT(CHAR(10),p.PDC_date,105) AS pdc1_DATE,total_days,p.per_stage_cost " +
                                  " ,p.subsubstage_percentages,p.substage_id,e.EName,p.PDC_date,p.Mainstage_ID,p.subsubstage_id  from Project_sub_sub_stage p  inner  join EmployeeMaster e  on e.EID=p.EMPid " +
                                  " where  p.user_id=" + User_id + " and  p.prid=" + prid + " and p.substage_id=" + find_sub_stage_id + " order by substage_id asc";
                    // Sub-sub-stages of this sub-stage; their rows are numbered from 1 under the
                    // sub-stage label, e.g. 2.C.1, 2.C.2.
                    DataTable find_sub_sub_stages = dbconnect.getData(finds_sub_sub_stages);

                    string planning_sub_sub_stage_name = "";
                    string find_sub_subid = "";
                    int count_sr_search = 1;
                    foreach (DataRow row_sub_sub in find_sub_sub_stages.Rows)
                    {
                        planning_sub_sub_stage_name = row_sub_sub["sub_Sub_stage_desc"].ToString();
                        find_mainstage_start_date = row_sub_sub["startdate_DATE"].ToString();
                        find_mainstage_end_date = row_sub_sub["pdc1_DATE"].ToString();
                        find_time_days = row_sub_sub["total_days"].ToString();
                        find_employeename = row_sub_sub["EName"].ToString();
                        main_stage_cost = row_sub_sub["per_stage_cost"].ToString();
                        find_stage_start_date = row_sub_sub["start_date"].ToString();
                        find_stage_end_date = row_sub_sub["PDC_date"].ToString();
                        find_sub_subid = row_sub_sub["subsubstage_id"].ToString();
                        // Sub-sub-stage rows carry the parent sub-stage id in their id attribute
                        // with class aaaabb, and the name is plain text rather than a link.
                        planning_sheet.Append("<tr  id='" + HttpUtility.HtmlAttributeEncode(find_sub_stage_id) + "' class='aaaabb' id='ABC" + HttpUtility.HtmlAttributeEncode(find_sub_stage_id) + "' style='background-color:#E6FFFF;height:20px;'><td align='right'> " + main_stage_app_plan + "." + sr_search_sub_stage + "." + count_sr_search + "</td><td> " + HttpUtility.HtmlEncode(planning_sub_sub_stage_name) + "</td>");
                        planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(find_mainstage_start_date) + "</td>");
                        planning_sheet.Append("<td align='right'>" + HttpUtility.HtmlEncode(find_mainstage_end_date) + "</td>");
                        planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(find_time_days) + "</td>");
                        planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(find_employeename) + "</td>");
                        planning_sheet.Append("<td align='center'>" + HttpUtility.HtmlEncode(main_stage_cost) + "</td>");
                        // Percentage is the sum of Work_progress entries for this sub-sub-stage,
                        // shown as returned and compared with "100" for the bar colour.
                        find_sub_sub_percentage = dbconnect.ExecScal("select SUM(progress_percentages) from Work_progress where subsubstage_id=" + find_sub_subid + "");
                        planning_sheet.Append("<td align='center'>" + find_sub_sub_percentage + "</td>");
                        DateTime find_date_start_in = System.Convert.ToDateTime(find_stage_start_date);
                        TimeSpan find_date_diff_main = find_date_start_in - time_look_function;
                        double count_number_main = find_date_diff_main.TotalDays;
                        int number_main = Convert.ToInt32(count_number_main);
                        DateTime find_date_end_in = Convert.ToDateTime(find_stage_end_date);
                        TimeSpan _find_no_of_days_main = find_date_end_in - find_date_start_in;
                        double _count_no_of_days_main = _find_no_of_days_main.TotalDays;
                        int _no_of_days_main = Convert.ToInt32(_count_no_of_days_main);
                        // Bar drawn with the same inclusive range rule, in the lightest blue
                        // unless complete.
                        for (sr_search_sub_for_subsub = 0; sr_search_sub_for_subsub < num_of_days; sr_search_sub_for_subsub++)
                        {
                            if (number_main <= sr_search_sub_for_subsub && _no_of_days_main + number_main >= sr_search_sub_for_subsub)
                            {
                                if (find_sub_sub_percentage == "100")
                                {
                                    planning_sheet.Append("<td  style='background-color:#009933;'></td>");
                                }
                                else
                                {
                                    planning_sheet.Append("<td  style='background-color:#90b9f6;'></td>");
                                }

                            }
                            else
                            {


                                planning_sheet.Append("<td style='background-color:#E6FFFF;'></td>");
                            }

                        }
                        planning_sheet.Append("</tr>");
                        count_sr_search = count_sr_search + 1;
                    }
                    // Advances the letter for the next sub-stage; after 'Z' the 27th-row check
                    // above replaces the next character with 'a'.
                    sr_search_sub_stage++;
                }
                main_stage_app_plan = main_stage_app_plan + 1;

            }
           
            

            // Assigned only after every row is built, so a failure partway leaves show_html at its
            // earlier value.
            show_html = planning_sheet.ToString();
            }
            catch(Exception ex)
            {
                ErrorLog.write(ex);
            }

        }
        /// <summary>
        /// Computes each main stage's progress for a project as the average of its sub-stage
        /// percentages and appends one entry per main stage that has sub-stages to _mper, returning
        /// the whole list as an array. Main stages are selected by prid alone, and sub-stages by
        /// Mainstage_ID alone.
        /// </summary>
        public mainstage_percentages[] find_main_stage_percentages(string prid)
        {
            string find_main_stage_id = "";
            string find_sub_stage_id = "";
            string total_percentages = "0";
            try
            {
                string sql_main_stage = "select Mainstage_ID,Mainstage_name from ProjectMain_stages where prid=" + prid + "";
                dt = dbconnect.getData(sql_main_stage);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        find_main_stage_id = row["Mainstage_ID"].ToString();


                        DataTable dt_sub_stages = dbconnect.getData("select substage_id from Project_Sub_stages where Mainstage_ID=" + find_main_stage_id + "");
                        if (dt_sub_stages.Rows.Count > 0)
                        {
                            int count_main = 0;
                            Decimal count_sub_per = 0;
                            foreach (DataRow row_sub in dt_sub_stages.Rows)
                            {
                                StringBuilder find_per_sub = new StringBuilder();
                                // T-SQL batch: count the sub-sub-stages, then return either the
                                // summed Work_progress for the sub-stage or that sum divided by
                                // the sub-sub-stage count.
                                find_per_sub.Append(" declare @sub_stage_found int ;");
                                count_main = count_main+1;
                                find_sub_stage_id = row_sub["substage_id"].ToString();
                                find_per_sub.Append(" set @sub_stage_found=(select COUNT(subsubstage_id) from Project_sub_sub_stage where substage_id=" + find_sub_stage_id + ") ");
                                find_per_sub.Append(" if(@sub_stage_found =0) ");
                                find_per_sub.Append(" begin ");
                                find_per_sub.Append(" select SUM(progress_percentages) from Work_progress where substage_id=" + find_sub_stage_id + " ");
                                find_per_sub.Append(" end");
                                find_per_sub.Append(" else ");
                                find_per_sub.Append(" begin ");
                                find_per_sub.Append(" select (SUM(progress_percentages))/(select count(subsubstage_id) from Project_sub_sub_stage where substage_id=" + find_sub_stage_id + " )  from Work_progress  where substage_id=" + find_sub_stage_id + "");
                                find_per_sub.Append(" end ");
                                
                                // An empty scalar adds nothing, but the sub-stage still counts in
                                // count_main and so lowers the average: 100, 50 and one empty give
                                // (100 + 50) / 3 = 50.
                                total_percentages = dbconnect.ExecScal(find_per_sub.ToString());
                                if (total_percentages == "")
                                {
                                    total_percentages = "0";
                                }
                                else
                                {
                                    count_sub_per = count_sub_per + Convert.ToDecimal(total_percentages);
                                }
                            }
                            // A zero sum skips the division and records 0; count_main is at least
                            // 1 here because the sub-stage table had rows.
                            Decimal count_main_stage_per = 0;
                            if (count_sub_per != 0)
                            {
                                count_main_stage_per = count_sub_per / count_main;
                            }
                            mainstage_percentages mper = new mainstage_percentages();
                            mper._percenatges = count_main_stage_per;
                            mper.mainstage_id = Convert.ToInt32(find_main_stage_id);
                            _mper.Add(mper);
                        }


                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and the entries gathered so far are still returned.
                ErrorLog.write(ex);
            }
            return _mper.ToArray();
        
        
        }
   }
