/*
 * Records a signed-in user's daily work against a client's project, main stage, sub stage and
 * optional sub sub stage, and keeps the monthly attendance sheet in step. On the first load it
 * checks the session, fills the client drop-downs and sets the default start time. On every
 * request it reloads the user and employee ids from the session. The first request of a month for
 * an employee creates their attendance row and marks weekly offs and second and fourth Saturdays
 * with "S". Static page methods feed the browser's cascading pickers, remaining percentages, stage
 * dates and deadline messages, and save an entry through Add_work_details, which also marks
 * attendance "p", stores minutes of meeting, clears see_report flags and raises percentage alerts.
 * Most page methods first compare the ids they were given with the session through IsSessions.
 * Postback handlers rebind gv_dailytimesheet through populateCategory_ListView and allow editing
 * or deleting rows dated today or later.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;
using MKB.TimePicker;
using System.Web.Services;
using System.Collections.Generic;
using System.IO;
using System.Web.Configuration;
using System.Globalization;
using System.Text;
using System.Net.Mail;
using System.Net.Mime;

public partial class html_FillDetails : System.Web.UI.Page
{
    /// <summary>
    /// Built from the "Project_monitorConnectionString" entry when the page object is created. Only
    /// btn_submittimesheet_Click uses it, and that handler closes it in its finally block; every
    /// other database call goes through dbconnect.
    /// </summary>
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    /// <summary>
    /// Scratch table shared by several handlers. Each handler assigns it before reading it, so no
    /// value carries from one method to the next.
    /// </summary>
    public DataTable dt;
    SqlDataReader dr;
    SqlCommand cmd;
    SqlDataAdapter adt;
    /// <summary>
    /// Set again from Session["User_id"] in Page_Load on every request. Postback event handlers run
    /// after Page_Load in the page lifecycle, so they see the value for the current request.
    /// </summary>
    int User_id;
    string username;
    /// <summary>
    /// Stays DateTime.MinValue until ddl_item_name_SelectedIndexChanged reads PDC_date for the
    /// chosen sub stage.
    /// </summary>
    DateTime pdc_date_project = new DateTime();
    /// <summary>
    /// Set to 1 only by gv_dailytimesheet_RowEditing, which makes gv_dailytimesheet_RowDataBound
    /// skip its date rule during that rebind. A new page object is created for each request, so the
    /// field starts at 0 again on the next one.
    /// </summary>
    int flg;
    /// <summary>
    /// Employee id taken from Session["EID"]. It stays 0 when the session has no EID, and 0 then
    /// goes into the attendance queries and inserts.
    /// </summary>
    public int empid;
    string empid1;
    /// <summary>
    /// Written by file(): "~/Reports/&lt;name&gt;" after a save, "" when no file was posted, and
    /// left null when the extension is rejected. btn_submittimesheet_Click stops when it is null.
    /// </summary>
    string path;
    /// <summary>
    /// Month number of the server clock, taken when the page object is created and written without
    /// a leading zero (for example "3"). It is used both as a SQL literal and as a key for the
    /// attendance rows.
    /// </summary>
    string currentMonth = DateTime.Now.Month.ToString();
    /// <summary>
    /// Filled on the first load from the database server's GETDATE with style 113 truncated to 11
    /// characters, giving day, short month name and four-digit year.
    /// </summary>
    public string todaydate = "";
    string currentYear = DateTime.Now.Year.ToString();

    /// <summary>
    /// Turns a client-supplied id into a number before it is concatenated into SQL. long.TryParse
    /// sets the out value to 0 on failure, so null, "", "12a" or a value beyond the range of long
    /// all become 0. The query then looks for id 0 and does not fail.
    /// </summary>
    private static long ToSqlId(string value)
    {
        long id;
        long.TryParse(value, out id);
        return id;
    }

    /// <summary>True when the signed-in session's User_id or EID (key) is the id a page method was given.</summary>
    private static bool IsSessions(string key, string id)
    {
        // False when there is no session state, when the key is missing, or when the stored
        // value's string form differs. The comparison is by exact text, so a session value of 7
        // does not match an argument of "007".
        return HttpContext.Current.Session != null && HttpContext.Current.Session[key] != null && Convert.ToString(HttpContext.Current.Session[key]) == id;
    }

    /// <summary>
    /// The first load checks the session, sets up the controls and binds the client lists. Every
    /// request then refreshes the ids and hidden fields and, if this month's attendance row for the
    /// employee is missing, creates it and marks the off days.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Any failure, including a missing session value, is written by ErrorLog.write and
        // swallowed, so the page still renders with whatever was set before the failure.
        try
        {
            if (!IsPostBack)
            {
                // A request with neither Admin nor User_id in the session is sent to the login
                // page. Response.Redirect(string) ends the response, so the rest of the method
                // does not run.
                if (Session["Admin"] == null && Session["User_id"] == null)
                {
                    Response.Redirect("~/index.aspx");
                }

                if (Session["User_Name"] == null)
                {
                    Response.Redirect("~/index.aspx");
                }
                else
                {
                    lblName.Text = Session["User_Name"].ToString();
                }

                // Presets the start time picker to nine in the morning. The "tt" format gives the
                // current culture's AM/PM designator, and anything other than "AM" is treated as
                // PM.
                DateTime time = DateTime.Parse("09:00 AM");
                MKB.TimePicker.TimeSelector.AmPmSpec am_or_pm;
                if (time.ToString("tt") == "AM") am_or_pm = TimeSelector.AmPmSpec.AM;
                else am_or_pm = TimeSelector.AmPmSpec.PM;
                TimeSelector_start_time.SetTime(time.Hour, time.Minute, am_or_pm);

                // int.Parse throws when Session["User_id"] is missing, for example in an
                // Admin-only session. The exception goes to the catch below.
                User_id = int.Parse(Session["User_id"].ToString());

                // Puts a "-Select-" prompt item at index 0 of each cascading drop-down before the
                // lists are bound.
                ddl_client.Items.Insert(0, new ListItem("-Select-"));
                ddlcustnm.Items.Insert(0, new ListItem("-Select-"));
                ddl_projectclientwise.Items.Insert(0, new ListItem("-Select-"));
                ddl_projectmain_stage.Items.Insert(0, new ListItem("-Select-"));
                ddl_sub_stages_list.Items.Insert(0, new ListItem("-Select--"));

                // Here empid is read only when Admin and EID are both present. The block after the
                // IsPostBack section sets it again for any session that has EID.
                if (Session["Admin"] != null && Session["EID"] != null)
                {

                    empid = Convert.ToInt32(Session["EID"].ToString());

                    hf_EID.Value = empid.ToString();
                }


                CommonClass cm = new CommonClass();

                // The same client list is fetched twice with the same session ids, once for
                // ddl_client and once for ddlcustnm. Session["EID"].ToString() throws when EID is
                // missing.
                DataTable dtcn1 = cm.client_info_datalis(Session["EID"].ToString(), Session["User_id"].ToString());
                if (dtcn1.Rows.Count > 0)
                {
                    ddl_client.DataSource = dtcn1;
                    ddl_client.DataBind();
                }

                DataTable dtcn = cm.client_info_datalis(Session["EID"].ToString(), Session["User_id"].ToString());
                if (dtcn.Rows.Count > 0)
                {
                    ddlcustnm.DataSource = dtcn;
                    ddlcustnm.DataBind();
                }

                // Today's date is taken from the database server, not the web server, so the text
                // box matches the database clock.
                DataTable date = dbconnect.getData("select CONVERT(CHAR(11), GETDATE(), 113) as date");
                todaydate = date.Rows[0]["date"].ToString();
                txtdate.Text = todaydate;

                User_id = int.Parse(Session["User_id"].ToString());
                hf_user_id.Value = User_id.ToString();

                // The + operator joins the four text values as strings and does not add them: "10"
                // and "5" give "105".
                txt_sub_expenses.Text = txt_cost.Text + txt_mtrl.Text + txt_other.Text + txt_travel.Text;
            }

            // This part runs on postbacks too, so empid, User_id and the hidden fields are valid
            // for every event handler and page method call in the request.
            if (Session["EID"] != null)
            {
              

                empid = Convert.ToInt32(Session["EID"].ToString());
                hf_EID.Value = empid.ToString();
            }

            User_id = int.Parse(Session["User_id"].ToString());
            hf_user_id.Value = User_id.ToString();

            // ExecScal returns the count as text. "0" means the employee has no attendance row for
            // this month yet, so the setup below runs once per employee per month, on the first
            // request that finds the row missing.
            string idcount = dbconnect.ExecScal("select Count(*)  from Attendence_modify where Month="+currentMonth+" and  Year=" + currentYear+ " and user_id=" + User_id +" and Emp_id = "+ empid);

          if(idcount == "0")
          {
            // Rows are created only for an employee that belongs to this user, has working_status
            // 1 and has the session's EID. Otherwise no row is inserted and no off days are
            // marked, so the same check runs again on the next request.
            DataTable dtEmp = dbconnect.getData("select EID from  EmployeeMaster where user_id=" + User_id + " and working_status=1 and EID = " + empid);
            if (dtEmp.Rows.Count > 0)
            {
                foreach (DataRow dr in dtEmp.Rows)
                {
                    empid1 = dr["EID"].ToString();

                    // One attendance row per month per employee. Each day's status is later
                    // written into a column named after the day number.
                    string query = "insert into Attendence_modify(Month,Emp_id,Year,user_id)Values('" + currentMonth + "','" + empid1 + "','" + currentYear + "','" + User_id + "')";
                    dbconnect.ExecuteNonQuery(query);
                }

                DayOfWeek weekly_off = DayOfWeek.Sunday;

                adt = new SqlDataAdapter("sp_select_holiday_setting_list", dbconnect.getConnection());
                adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = User_id;
                dt = new DataTable();
                adt.Fill(dt);
                // Each holiday-setting row names one weekday. A name that matches none of the
                // branches keeps the previous value, which is the last matched day or Sunday, so
                // that day's dates are marked again.
                if (dt.Rows.Count > 0)
                {
                    

                    weekly_off = DayOfWeek.Sunday;

                    foreach (DataRow dr in dt.Rows)
                    {
                        string days = dr["day"].ToString();

                        if (days == "Sunday")
                        {
                            weekly_off = DayOfWeek.Sunday;
                        }
                        else if (days == "Saturday")
                        {
                            weekly_off = DayOfWeek.Saturday;
                        }
                        else if (days == "Monday")
                        {
                            weekly_off = DayOfWeek.Monday;
                        }
                        else if (days == "Tuesday")
                        {
                            weekly_off = DayOfWeek.Tuesday;
                        }
                        else if (days == "Wednesday")
                        {
                            weekly_off = DayOfWeek.Wednesday;
                        }
                        else if (days == "Thursday")
                        {
                            weekly_off = DayOfWeek.Thursday;
                        }
                        else if (days == "Friday")
                        {
                            weekly_off = DayOfWeek.Friday;
                        }


                        string status = "S";

                        DateTime start = DateTime.Now;

                        int year = start.Year;
                        int month = start.Month;

                        // GetDatesOfSundays returns a list with a trailing comma, such as
                        // "7,14,21,28,". TrimEnd removes that comma so Split does not produce an
                        // empty last entry.
                        string Days_value = GetDatesOfSundays(year, month, weekly_off);
                        Days_value = Days_value.TrimEnd(',');

                        string[] weekly_off_days = Days_value.Split(',');

                        // Each date is marked with status "S" for the employee through
                        // Attendence_update1, which receives the day number as text.
                        foreach (string da in weekly_off_days)
                        {
                            Attendence_update att = new Attendence_update();
                            att.Attendence_update1(currentMonth, empid, currentYear, status, da, User_id.ToString());

                            start = start.AddDays(1);
                        }
                    }
                }

                #region ..Second or fourth saturday..

                // If this procedure returns any row at all, the second and fourth Saturdays of the
                // current month are marked as off days.
                adt = new SqlDataAdapter("sp_select_holiday_setting_list_1st2nd", dbconnect.getConnection());
                adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = User_id;
                dt = new DataTable();
                adt.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    DateTime start = DateTime.Now;

                    int year = start.Year;
                    int month = start.Month;

                    // Here the trailing comma is kept. "1,8,15,22,29," splits into six entries,
                    // and the counter i picks entry 2 ("8") and entry 4 ("22"). A month has at
                    // most five Saturdays, so the empty sixth entry is never picked.
                    string Days_value = GetDatesOfSundays(year, month, DayOfWeek.Saturday);

                    string[] Saturdays = Days_value.Split(',');

                    int i = 1;
                    foreach (string da in Saturdays)
                    {
                        if (i == 2 || i == 4)
                        {
                            string status = "S";

                            Attendence_update att = new Attendence_update();
                            att.Attendence_update1(currentMonth, empid, currentYear, status, da, User_id.ToString());

                            start = start.AddDays(1);
                        }
                        i++;
                    }
                }
                #endregion
            }
          }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }


    /// <summary>
    /// Returns every day number in the month that falls on dayName, whatever the weekday, each
    /// followed by a comma. The day count comes from the en-US Gregorian calendar, so February gets
    /// 28 or 29 days. Every weekday occurs at least four times in a month, so the result is never
    /// empty.
    /// </summary>
    public string GetDatesOfSundays(int year, int month, DayOfWeek dayName)
    {
        string dates = "";
        CultureInfo ci = new CultureInfo("en-US");
        for (int i = 1; i <= ci.Calendar.GetDaysInMonth(year, month); i++)
        {
            if (new DateTime(year, month, i).DayOfWeek == dayName)
            {
                dates += i.ToString() + ",";
            }
        }
        return dates;
    }

    #region...FIll progress Details...
    /// <summary>
    /// Fills gv_dailytimesheet from sp_select_progress for the sub stage in hf_sub_stage_id and the
    /// current User_id. The procedure is given the fixed values "retrive" and 0 in its other
    /// parameters. The grid handlers call it again after every change.
    /// </summary>
    protected void populateCategory_ListView()
    {
        try
        {
            DataSet ds = new DataSet();

            SqlDataAdapter cmd1 = new SqlDataAdapter("sp_select_progress", dbconnect.getConnection());
            cmd1.SelectCommand.CommandType = CommandType.StoredProcedure;
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@substage_id", SqlDbType.Int, 1));
            cmd1.SelectCommand.Parameters["@substage_id"].Value = hf_sub_stage_id.Value;
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@progress_desc", SqlDbType.VarChar));
            cmd1.SelectCommand.Parameters["@progress_desc"].Value = "retrive";
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@progress_percentages", SqlDbType.Decimal));
            cmd1.SelectCommand.Parameters["@progress_percentages"].Value = 0;
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@add_date", SqlDbType.VarChar));
            cmd1.SelectCommand.Parameters["@add_date"].Value = "retrive";
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@S_DATE", SqlDbType.VarChar));
            cmd1.SelectCommand.Parameters["@S_DATE"].Value = "retrive";
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@Prid", SqlDbType.Int));
            cmd1.SelectCommand.Parameters["@Prid"].Value = 0;
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@work_progress_id", SqlDbType.Int));
            cmd1.SelectCommand.Parameters["@work_progress_id"].Value = 0;
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@User_id", SqlDbType.Int));
            cmd1.SelectCommand.Parameters["@User_id"].Value = User_id;
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@daily_expenses_cost", SqlDbType.BigInt));
            cmd1.SelectCommand.Parameters["@daily_expenses_cost"].Value = 0;
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@daily_expenses_description", SqlDbType.VarChar));
            cmd1.SelectCommand.Parameters["@daily_expenses_description"].Value = "retrive";
            cmd1.SelectCommand.Parameters.Add(new SqlParameter("@result", SqlDbType.BigInt));
            cmd1.SelectCommand.Parameters["@result"].Direction = ParameterDirection.Output;

            cmd1.Fill(ds);

            // An empty first result table shows a browser alert, but the grid is still bound below
            // so that it shows no rows.
            string rowcount = ds.Tables[0].Rows.Count.ToString();
            if (rowcount == "0")
            {
                ScriptManager.RegisterClientScriptBlock(this.Page, GetType(), "MyScript", "alert('No Data Found In this sub stage.!!');", true);
            }



            // A GridView bound to a DataSet shows the first table.
            gv_dailytimesheet.DataSource = ds;
            gv_dailytimesheet.DataBind();

        }

        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }


    }
    #endregion
    #region...sub stage wise percentages....
    /// <summary>
    /// Returns the summed progress_percentages for this user, project, main stage and sub stage as
    /// text. ExecScal gives "" when the sum is NULL, which callers treat as 0.
    /// </summary>
    public string find_sub_stage_percentages(int project_id, int mainstage_id, int substage_id)
    {
        string query = "select SUM(progress_percentages)  from Work_progress where  ([user_id]=" + User_id + ") and( prid=" + project_id + ")and Mainstage_ID=" + mainstage_id + " and substage_id=" + substage_id;

        string main_per = dbconnect.ExecScal(query);
        return main_per;
    }
    #endregion
    #region..file upload...
    /// <summary>
    /// Saves the posted file, if any, under ~/Reports and records its app-relative path in the path
    /// field for the minutes-of-meeting attachment.
    /// </summary>
    protected void file()
    {
        try
        {
            string filename = fileupload.FileName;


            if (fileupload.PostedFile != null && fileupload.PostedFile.FileName != "")
            {
                // Path.GetFileName removes any folder part the browser sent with the name, so only
                // the bare name is kept and used under ~/Reports.
                filename = Path.GetFileName(filename);
                // The extension check ignores case, so ".PDF" passes. A name without an extension
                // gives "", which is not in the list.
                if (!new[] { ".txt", ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".jpg", ".jpeg", ".png" }.Contains(Path.GetExtension(filename).ToLower()))
                {
                    lbl_message.Text = "Please attach a document or image file (.txt, .pdf, .doc, .docx, .xls, .xlsx, .jpg, .jpeg, .png).";
                    // Returning here leaves path null, and btn_submittimesheet_Click stops when it
                    // sees null.
                    return;
                }
                fileupload.PostedFile.SaveAs(Server.MapPath("~/Reports/") + filename);

                path = "~/Reports/" + filename;
            }
            else
            {
                path = "";
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    #endregion

    protected void txt_pdcdate_TextChanged(object sender, EventArgs e)
    {


    }
    /// <summary>
    /// Clears the three message labels, shows the grid panel and reloads the grid for the sub stage
    /// in hf_sub_stage_id.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        lbl_message.Text = "";
        lbl_show_cost_msg.Text = "";
        lbl_cost_msg.Text = "";
        pnl_showgird.Visible = true;
        populateCategory_ListView();
    }
   

    /// <summary>
    /// flg is set before the rebind so that gv_dailytimesheet_RowDataBound skips its date check
    /// while the row is being put into edit mode.
    /// </summary>
    protected void gv_dailytimesheet_RowEditing(object sender, GridViewEditEventArgs e)
    {
        try
        {
            lbl_message.Text = "";
            flg = 1;
            gv_dailytimesheet.EditIndex = e.NewEditIndex;
            populateCategory_ListView();

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

    }
    /// <summary>
    /// EditIndex -1 takes the grid out of edit mode before it is reloaded.
    /// </summary>
    protected void gv_dailytimesheet_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        try
        {
            gv_dailytimesheet.EditIndex = -1;
            populateCategory_ListView();
            pnl_showgird.Visible = true;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Reads the edited values from the row's template controls and updates the Work_progress row
    /// named by the hidden id label. Every parameter is sent as VarChar and SQL Server converts it
    /// to the column type.
    /// </summary>
    protected void gv_dailytimesheet_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            GridViewRow row = gv_dailytimesheet.Rows[e.RowIndex];

            TextBox txtProgress_desc = (TextBox)row.FindControl("txt_Work_progress");
            TextBox txt_progress_percentages = (TextBox)row.FindControl("txt_progress_time");
            Label lbl_workprogress_id = (Label)row.FindControl("lbl_workprogress_id");
            TextBox txt_expenses_desc = (TextBox)row.FindControl("txt_expenses_desc");
            TextBox txt_expenses_cost = (TextBox)row.FindControl("txt_expenses_cost");
            string strquery = "update Work_progress set progress_desc=@progress_desc,progress_percentages=@progress_percentages,daily_expenses_cost=@daily_expenses_cost,daily_expenses_description=@daily_expenses_description where work_progress_id=@work_progress_id";

            cmd = new SqlCommand(strquery, dbconnect.getConnection());
            cmd.Parameters.Add("@progress_desc", SqlDbType.VarChar).Value = txtProgress_desc.Text;
            cmd.Parameters.Add("@progress_percentages", SqlDbType.VarChar).Value = txt_progress_percentages.Text;
            cmd.Parameters.Add("@daily_expenses_cost", SqlDbType.VarChar).Value = txt_expenses_cost.Text;
            cmd.Parameters.Add("@daily_expenses_description", SqlDbType.VarChar).Value = txt_expenses_desc.Text;
            cmd.Parameters.Add("@work_progress_id", SqlDbType.VarChar).Value = lbl_workprogress_id.Text;
            cmd.Connection.Open();
            int result = cmd.ExecuteNonQuery();
            cmd.Connection.Close();
            // Only when a row was actually updated does the grid leave edit mode and reload. With
            // zero rows affected it stays in edit mode.
            if (result > 0)
            {


                pnl_showgird.Visible = true;
                gv_dailytimesheet.EditIndex = -1;
                populateCategory_ListView();

            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Deletes one progress row, then recalculates the stored percentage of the sub sub stage that
    /// row belonged to.
    /// </summary>
    protected void gv_dailytimesheet_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        try
        {
            GridViewRow row = gv_dailytimesheet.Rows[e.RowIndex];

            Label lbl_workprogress_id = (Label)row.FindControl("lbl_workprogress_id");

            string subsubstage_id = "";

            // The sub sub stage id has to be read before the delete, because the row is gone
            // afterwards.
            dt = dbconnect.getData("select subsubstage_id from Work_progress where work_progress_id=" + ToSqlId(lbl_workprogress_id.Text));
            if (dt.Rows.Count > 0)
            {
                subsubstage_id = dt.Rows[0]["subsubstage_id"].ToString();
            }

            string strquery = "delete from Work_progress where work_progress_id=" + ToSqlId(lbl_workprogress_id.Text);
            int result = dbconnect.ExecuteNonQuery(strquery);

            if (result > 0)
            {
                // DBNull.ToString() gives "", so a row without a sub sub stage skips the
                // recalculation, as does the literal text "NULL".
                if (!(subsubstage_id == "") && !(subsubstage_id == "NULL"))
                {
                    // Stores the SUM over the rows that remain. When the last row of that sub sub
                    // stage was deleted, SUM returns NULL and the column becomes NULL.
                    string subsubquery = "update Project_sub_sub_stage set subsubstage_percentages=(select sum(progress_percentages) from Work_progress where subsubstage_id=" + ToSqlId(subsubstage_id) + ") where subsubstage_id=" + ToSqlId(subsubstage_id);
                    dbconnect.ExecuteNonQuery(subsubquery);
                }
                populateCategory_ListView();
                ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "Del_msg", "alert('Recored Deleted Successfully..');", true);
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    #region ..costing validation...
    /// <summary>
    /// Warns when the entered cost is higher than the sub stage's per_stage_cost. With
    /// per_stage_cost 5000, an entry of 6000 shows the warning and 5000 clears it. With no matching
    /// sub stage the limit is 0, so any positive cost shows the warning.
    /// </summary>
    protected void txt_cost_TextChanged(object sender, EventArgs e)
    {
        try
        {
            string ss = ddl_sub_stages_list.SelectedValue;
            string query = "select per_stage_cost from Project_Sub_stages where substage_id=" + ToSqlId(ss) + " and user_id=" + User_id;
            dt = dbconnect.getData(query);

            int stage_cost = 0;
            if (dt.Rows.Count > 0)
            {
                stage_cost = Convert.ToInt32(dt.Rows[0]["per_stage_cost"].ToString());
            }

            // Text that is not a whole number, including "", makes Convert.ToInt32 throw. The
            // exception is logged and the label keeps its previous text.
            int curent_cost = Convert.ToInt32(txt_cost.Text);
            if (curent_cost > stage_cost)
            {
                lbl_show_cost_msg.Text = "You have entered Cost greater then assigned sub stage cost. ";
            }
            else
            {
                lbl_show_cost_msg.Text = "";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    #endregion

    /// <summary>
    /// Opens the request page with the main and sub stage ids. SSS is added only when a sub sub
    /// stage is chosen.
    /// </summary>
    protected void send_request_for_date_change_Click(object sender, EventArgs e)
    {
        try
        {
            if (hf_sub_sub_stage_id.Value == "")
            {
                Response.Redirect("~/html/Send_request.aspx?m_s=" + hf_main_stage_id.Value + "&ss=" + hf_sub_stage_id.Value);
            }
            else
            {
                Response.Redirect("~/html/Send_request.aspx?m_s=" + hf_main_stage_id.Value + "&ss=" + hf_sub_stage_id.Value + "&SSS=" + hf_sub_sub_stage_id.Value);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Hides the edit and delete links on rows dated before today and shows them on rows dated
    /// today or later.
    /// </summary>
    protected void gv_dailytimesheet_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (flg == 1)
            return;
        // Rows that are not data rows, such as the header, have a negative RowIndex and are
        // skipped.
        if (e.Row.RowIndex < 0)
            return;

        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string add_date = ((Label)e.Row.FindControl("Label10")).Text;



                // The add date label must read dd-MM-yyyy. Other text makes ParseExact throw, the
                // exception is logged, and the row's links keep their markup settings.
                DateTime date = DateTime.ParseExact(add_date, "dd-MM-yyyy", CultureInfo.InvariantCulture);

                string compare = sender.ToString();

                if (compare != "Edit")
                {

                    // The parsed date has no time part, so a row added today is not earlier than
                    // DateTime.Today and stays editable. A row from yesterday is locked.
                    if (date < DateTime.Today)
                    {
                        ((LinkButton)e.Row.FindControl("lnkEdit")).Visible = false;
                        ((LinkButton)e.Row.FindControl("lnkDelete")).Visible = false;
                    }
                    else
                    {
                        ((LinkButton)e.Row.FindControl("lnkEdit")).Visible = true;
                        ((LinkButton)e.Row.FindControl("lnkDelete")).Visible = true;
                    }
                }

            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }


    }
    #region ..Add request for percentages..
    /// <summary>
    /// Opens the request page for the sub stage and adds Task only when a task id is set.
    /// </summary>
    protected void lnk_request_for_percentages_Click(object sender, EventArgs e)
    {
        try
        {
            if(hf_task_id.Value == "")
            {
                Response.Redirect("~/html/Send_request.aspx?sub=" + hf_sub_stage_id.Value);
            }
            else
            {
                Response.Redirect("~/html/Send_request.aspx?sub=" + hf_sub_stage_id.Value + "&Task=" + hf_task_id.Value);
            }

           
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    #endregion

    /// <summary>
    /// Rebuilds ddl_itemlist with a "- Select -" prompt and this user's stock items whose
    /// item_balance is not zero.
    /// </summary>
    private void Bind_item_list()
    {
        try
        {
            ddl_itemlist.Items.Clear();
            ddl_itemlist.Items.Insert(0, new ListItem("- Select -"));

            string itemlist = "select item_id,item_name from stock_master where item_balance!=0 and user_id=" + User_id;
            dt = dbconnect.getData(itemlist);
            ddl_itemlist.DataSource = dt;
            ddl_itemlist.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Runs when an item is chosen. It reads the selected client, project, main stage and sub
    /// stage, shows the remaining percentage, and either reports completion or loads the stage
    /// dates and shows how close the planned completion date is. A drop-down still on its
    /// "-Select-" prompt makes Convert.ToInt32 throw, and the exception is logged.
    /// </summary>
    protected void ddl_item_name_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            Bind_item_list();

            int _project_main_stage_id = Convert.ToInt32(ddl_projectmain_stage.SelectedValue);
            int _project_client_wise_id = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
            int _client_id = Convert.ToInt32(ddl_client.SelectedValue);
            int _project_sub_stage_id = Convert.ToInt32(ddl_sub_stages_list.SelectedValue);

            string query1 = "select SUM(progress_percentages) as total  from Work_progress where  ([user_id]=" + User_id + ") and( prid=" + _project_client_wise_id + ")and Mainstage_ID=" + _project_main_stage_id + " and substage_id=" + _project_sub_stage_id;
            string style_total_per = "";
            dt = dbconnect.getData(query1);
            if (dt.Rows.Count > 0)
            {
                // A NULL sum comes back as "" and is treated as 0.
                style_total_per = dt.Rows[0]["total"].ToString();
                if (style_total_per == "")
                {
                    style_total_per = "0";
                }

                // Remaining is 100 minus the total. A total of 70 shows "[ Remaining = 30% ]".
                int remaining_per = 100 - Convert.ToInt32(style_total_per);

                lbl_Remaining_percentages.Text = "[ Remaining = " + remaining_per + "% ]";
            }
            else
            {
                style_total_per = "0";
            }


            // A total of 100 or more shows the completion message and the percentage-approval link
            // in the popup, and the method skips the date checks and the grid refresh.
            if (Convert.ToInt32(style_total_per) >= 100)
            {


                lnk_request_for_percentages.Visible = true;

                lbl_message.Text = "This stage 100% Completed.";
                lbl_date_completion_msg.Visible = false;
                lnk_date_approval.Visible = false;
                lnk_per_approval.Visible = true;
                lbl_msg_for_percentages.Visible = true;
                lbl_msg_for_percentages.Text = "<br/><br/><br/>&nbsp;&nbsp;&nbsp;This stage" + style_total_per + "% Completed.";
                popup_for_date_approval.Show();
            }
            else
            {
                // From 90 up to 99 the popup shows the percentage message, and the date checks
                // below still run and may replace its content.
                if (Convert.ToInt32(style_total_per) >= 90)
                {
                    lbl_date_completion_msg.Visible = false;
                    lnk_date_approval.Visible = false;
                    lnk_per_approval.Visible = true;
                    lbl_msg_for_percentages.Visible = true;
                    lbl_msg_for_percentages.Text = "<br/><br/><br/>&nbsp;&nbsp;&nbsp;This stage" + style_total_per + "% Completed.";
                    popup_for_date_approval.Show();
                }
                lbl_message.Text = "";
                // Style 105 formats the dates as dd-mm-yyyy for the text boxes, while the raw
                // PDC_date column is kept for the date comparisons.
                string startend_date = "select [sub_stage_desc],convert(char(10),start_date,105)as start_date,CONVERT(char (10),PDC_date,105)as pd_date, PDC_date,substage_id,substage_percentages from [Project_Sub_stages] where substage_id=" + Convert.ToInt32(ddl_sub_stages_list.SelectedValue) + "  and user_id=" + User_id;
                dt = dbconnect.getData(startend_date);
                if (dt.Rows.Count > 0)
                {

                    txt_startdate.Text = dt.Rows[0]["start_date"].ToString();
                    txt_pdcdate.Text = dt.Rows[0]["pd_date"].ToString();
                    pdc_date_project = Convert.ToDateTime(dt.Rows[0]["PDC_date"].ToString());

                }
                string q = "select SUM(progress_percentages)  from Work_progress where  ([user_id]=" + User_id + ") and( prid=" + _project_client_wise_id + ")and Mainstage_ID=" + _project_main_stage_id + " and substage_id=" + _project_sub_stage_id;

                string sub_stage_per = dbconnect.ExecScal(q);



                int total_sub_stage_wise_pers = 0;


                if (sub_stage_per != "")
                {
                    total_sub_stage_wise_pers = Convert.ToInt32(sub_stage_per);

                }

                // The total here comes from the same sum as above, which was already below 100 to
                // reach this branch.
                if (total_sub_stage_wise_pers >= 101)
                {
                    lbl_message.Text = "This sub stage 100% Completed.";
                }
                else
                {
                    lbl_message.Text = "";
                    // When txt_pdcdate is empty, pdc_date stays DateTime.MinValue. Every "<=" test
                    // below then passes, and "DateTime.Now > pdc_date" reports the date as over.
                    DateTime pdc_date;
                    pdc_date = new DateTime();

                    DateTime sss;
                    sss = new DateTime();

                    if (txt_pdcdate.Text != "")
                    {
                        pdc_date = pdc_date_project;

                    }

                    string curentdate = System.DateTime.Now.ToString("dd/MM/yyyy");
                    string curpdcdate = pdc_date.ToString("dd/MM/yyyy");
                    sss = System.DateTime.Now;
                    DateTime ss5 = sss.AddDays(5);

                    // The five windows are tested from widest to narrowest, and each match
                    // overwrites the message, so the narrowest window containing the planned date
                    // decides the text. With the planned date at midnight three days ahead and the
                    // time now 10:00, the date is within Now+3 days but not within Now+2 days, so
                    // "3 days remaining" is shown.
                    if (pdc_date <= ss5)
                    {
                        lbl_date_completion_msg.Visible = true;
                        lbl_date_completion_msg.Text = "5 days remaining for completion date. If you have required more days please send request for date Extend.";
                        lnk_date_approval.Visible = true;

                        lnk_per_approval.Visible = false;
                        lbl_msg_for_percentages.Visible = false;
                        popup_for_date_approval.Show();
                    }

                    {
                        // This block has no condition. It always runs and narrows the window for
                        // the next test.
                        sss = System.DateTime.Now;

                        ss5 = sss.AddDays(4);
                    }

                    if (pdc_date <= ss5)
                    {
                        lbl_date_completion_msg.Text = "4 days remaining for completion date. If you have required more days please send request for date Extend.";
                        lbl_date_completion_msg.Visible = true;
                        lnk_date_approval.Visible = true;

                        lnk_per_approval.Visible = false;
                        lbl_msg_for_percentages.Visible = false;
                        popup_for_date_approval.Show();
                    }

                    {
                        sss = System.DateTime.Now;

                        ss5 = sss.AddDays(3);
                    }


                    if (pdc_date <= ss5)
                    {
                        lbl_date_completion_msg.Text = "3 days remaining for completion date. If you have required more days please send request for date Extend.";
                        lbl_date_completion_msg.Visible = true;
                        lnk_date_approval.Visible = true;
                        lnk_per_approval.Visible = false;
                        lbl_msg_for_percentages.Visible = false;
                        popup_for_date_approval.Show();

                    }

                    {
                        sss = System.DateTime.Now;

                        ss5 = sss.AddDays(2);
                    }

                    if (pdc_date <= ss5)
                    {
                        lbl_date_completion_msg.Text = "2 days remaining for completion date. If you have required more days please send request for date Extend.";
                        lbl_date_completion_msg.Visible = true;
                        lnk_date_approval.Visible = true;
                        lnk_per_approval.Visible = false;
                        lbl_msg_for_percentages.Visible = false;
                        popup_for_date_approval.Show();


                    }

                    {
                        sss = System.DateTime.Now;

                        ss5 = sss.AddDays(1);
                    }


                    if (pdc_date <= ss5)
                    {
                        lbl_date_completion_msg.Text = "1 days remaining for completion date. If you have required more days please send request for date Extend.";
                        lbl_date_completion_msg.Visible = true;
                        lnk_date_approval.Visible = true;
                        lnk_per_approval.Visible = false;
                        lbl_msg_for_percentages.Visible = false;
                        popup_for_date_approval.Show();
                    }

                    // A planned date earlier than now gives "Planned completion date over.". When
                    // the planned date's calendar day is today, the dd/MM/yyyy strings are equal:
                    // progress entry stays enabled and lbl_message is cleared, which also leaves
                    // the request link's visibility unchanged.
                    if (DateTime.Now > pdc_date)
                    {
                        lbl_message.Text = "Planned completion date over.";
                        lbl_date_completion_msg.Text = "Planned completion date over.";
                        if (curentdate == curpdcdate)
                        {
                            txt_sub_stages_progress.Enabled = true;
                            lbl_message.Text = "";
                        }
                            if (lbl_message.Text == "Planned completion date over.")
                            {
                                send_request_for_date_change.Visible = true;
                            }
                        
                    }
                    else
                    {
                        // Before the planned date, progress entry is enabled and the
                        // date-extension request link is hidden.
                        txt_sub_stages_progress.Enabled = true;
                        lbl_message.Text = "";
                        send_request_for_date_change.Visible = false;
                    }
                }

                // The grid is refreshed only when the stage is not yet complete.
                populateCategory_ListView();
                pnl_showgird.Visible = true;
            }


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Sets the new page index and rebinds from the database, since the grid has no stored data
    /// source.
    /// </summary>
    protected void gv_dailytimesheet_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gv_dailytimesheet.PageIndex = e.NewPageIndex;
        populateCategory_ListView();
    }

    #region...FIll project name ...
    /// <summary>
    /// Returns the projects of one client for the browser's project picker. Both user_id and EID
    /// must match the session, otherwise an empty array is returned. There is no try/catch here, so
    /// a database or conversion error reaches the caller as a failed page method call.
    /// </summary>
    [WebMethod]
    public static ProjectNameList[] Bind_project_name_list(string user_id, string CID, string EID)
    {
        if (!IsSessions("User_id", user_id) || !IsSessions("EID", EID)) return new ProjectNameList[0];
        
        SqlDataAdapter adp = new SqlDataAdapter();
        DataTable dt = new DataTable();
        List<ProjectNameList> TagList_lists = new List<ProjectNameList>();
        adp = new SqlDataAdapter("sp_select_client_wise_projects_name_list", dbconnect.getConnection());
        adp.SelectCommand.CommandType = CommandType.StoredProcedure;
        adp.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
        adp.SelectCommand.Parameters.Add("@cid", SqlDbType.BigInt).Value = CID;
        adp.SelectCommand.Parameters.Add("@eid", SqlDbType.BigInt).Value = EID;
        adp.Fill(dt);

        if (dt.Rows.Count > 0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                ProjectNameList rd = new ProjectNameList();
                
                // Only Prid and PName are filled. The other properties of ProjectNameList keep
                // their default values in this result.
                rd.Prid = Convert.ToInt32(dr["PrID"].ToString());
                rd.PName = dr["PName"].ToString();
                TagList_lists.Add(rd);
            }
        }
        return TagList_lists.ToArray();
    }

    /// <summary>
    /// Row shape serialized to JSON for the page methods. Bind_project_name_list fills only its id
    /// and name properties.
    /// </summary>
    public class ProjectNameList
    {
        public int Prid { get; set; }
        public string PName { get; set; }
        public int Mobile_no { get; set; }
        public string Emailid { get; set; }
        public string CAddr { get; set; }
        public string stateCountry { get; set; }
        
    }
   
    #endregion
   
   
    #region..main stage list...
    /// <summary>
    /// Returns the main stages of a project. Only user_id is checked against the session. Errors
    /// are logged, and whatever was collected before the error is returned.
    /// </summary>
    [WebMethod]
    public static ProjectMainstgaes[] Bind_project_wise_Activity(string user_id, string project_id)
    {
        if (!IsSessions("User_id", user_id)) return new ProjectMainstgaes[0];
        SqlDataAdapter adp = new SqlDataAdapter();
        DataTable dt = new DataTable();

        List<ProjectMainstgaes> TagList_lists = new List<ProjectMainstgaes>();

        try
        {
            adp = new SqlDataAdapter("sp_select_Project_mainstgae_list", dbconnect.getConnection());
            adp.SelectCommand.CommandType = CommandType.StoredProcedure;
            adp.SelectCommand.Parameters.Add("@User_id", SqlDbType.BigInt).Value = user_id;
            adp.SelectCommand.Parameters.Add("@project_id", SqlDbType.BigInt).Value = project_id;


            adp.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ProjectMainstgaes rd = new ProjectMainstgaes();

                    rd.Mainstage_ID = Convert.ToInt32(dr["Mainstage_ID"].ToString());
                    rd.Mainstage_name = dr["Mainstage_name"].ToString();
                    TagList_lists.Add(rd);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

        return TagList_lists.ToArray();
    }

    /// <summary>
    /// Id and name pair for one main stage, as sent to the browser.
    /// </summary>
    public class ProjectMainstgaes
    {
        public int Mainstage_ID { get; set; }
        public string Mainstage_name { get; set; }

    }
    #endregion
    #region..sub stages list..
    /// <summary>
    /// Returns the sub stages of one main stage, with start and planned dates passed through as the
    /// procedure formats them.
    /// </summary>
    [WebMethod]
    public static Projectsub_stages_list_details[] Bind_Mainstages_wise_sub_stages_list(string user_id, string project_id,string Mainstage_ID)
    {
        if (!IsSessions("User_id", user_id)) return new Projectsub_stages_list_details[0];
        SqlDataAdapter adp = new SqlDataAdapter();
        DataTable dt = new DataTable();

        List<Projectsub_stages_list_details> TagList_lists = new List<Projectsub_stages_list_details>();

        try
        {
            adp = new SqlDataAdapter("sp_select_Project_mainstage_wise_substages_list", dbconnect.getConnection());
            adp.SelectCommand.CommandType = CommandType.StoredProcedure;
            adp.SelectCommand.Parameters.Add("@User_id", SqlDbType.BigInt).Value = user_id;
            adp.SelectCommand.Parameters.Add("@project_id", SqlDbType.BigInt).Value = project_id;
            adp.SelectCommand.Parameters.Add("@Mainstage_ID", SqlDbType.BigInt).Value = Mainstage_ID;

            adp.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Projectsub_stages_list_details rd = new Projectsub_stages_list_details();

                    rd.substage_id = Convert.ToInt32(dr["substage_id"].ToString());
                    rd.sub_stage_desc = dr["sub_stage_desc"].ToString();
                    rd.start_date = dr["start_date"].ToString();
                    rd.PDC_date = dr["PDC_date"].ToString();
                    TagList_lists.Add(rd);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

        return TagList_lists.ToArray();
    }

    /// <summary>
    /// Shared by the sub stage and sub sub stage lists. In both, the procedure's rows are read
    /// through the substage_id, sub_stage_desc, start_date and PDC_date columns.
    /// </summary>
    public class Projectsub_stages_list_details
    {
        public int substage_id { get; set; }
        public string sub_stage_desc { get; set; }
        public string start_date { get; set; }
        public string PDC_date { get; set; }
    }
    #endregion
    #region ..sub sub stage list...
    /// <summary>
    /// Returns the sub sub stages of a sub stage for one employee. Both user_id and EMPid must
    /// match the session. plan_non_plan is sent as a BigInt, so it must be numeric text.
    /// </summary>
    [WebMethod]
    public static Projectsub_stages_list_details[] Bind_substage_wise_sub_sub_stages_list(string user_id, string substage_id, string plan_non_plan,string EMPid)
    {
        if (!IsSessions("User_id", user_id) || !IsSessions("EID", EMPid)) return new Projectsub_stages_list_details[0];
        SqlDataAdapter adp = new SqlDataAdapter();
        DataTable dt = new DataTable();

        List<Projectsub_stages_list_details> TagList_lists = new List<Projectsub_stages_list_details>();

        try
        {
            adp = new SqlDataAdapter("select_sub_sub_stage_list", dbconnect.getConnection());
            adp.SelectCommand.CommandType = CommandType.StoredProcedure;
            adp.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adp.SelectCommand.Parameters.Add("@substage_id", SqlDbType.BigInt).Value = substage_id;
            adp.SelectCommand.Parameters.Add("@Plan_non_plan", SqlDbType.BigInt).Value = plan_non_plan;
            adp.SelectCommand.Parameters.Add("@eid", SqlDbType.BigInt).Value = EMPid;
            

            adp.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Projectsub_stages_list_details rd = new Projectsub_stages_list_details();

                    rd.substage_id = Convert.ToInt32(dr["substage_id"].ToString());
                    rd.sub_stage_desc = dr["sub_stage_desc"].ToString();
                    rd.start_date = dr["start_date"].ToString();
                    rd.PDC_date = dr["PDC_date"].ToString();
                    TagList_lists.Add(rd);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

        return TagList_lists.ToArray();
    }
    #endregion
    #region ..show percentage...
    /// <summary>
    /// Returns 100 minus the completed percentage from the procedure's first cell. NULL gives
    /// "100", 35 gives "65", and 120 gives "-20". No row, or a failure, gives "".
    /// </summary>
    [WebMethod]
    public static string show_Remaining_percentages(string user_id, string substage_id,string Mainstage_ID)
    {
        if (!IsSessions("User_id", user_id)) return "";
        SqlDataAdapter adp = new SqlDataAdapter();
        DataTable dt = new DataTable();

        string Remaining_percentage="";

        try
        {
            adp = new SqlDataAdapter("select_sub_stage_work_percentages", dbconnect.getConnection());
            adp.SelectCommand.CommandType = CommandType.StoredProcedure;
            adp.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adp.SelectCommand.Parameters.Add("@substage_id", SqlDbType.BigInt).Value = substage_id;
            adp.SelectCommand.Parameters.Add("@Mainstage_ID", SqlDbType.BigInt).Value = Mainstage_ID;


            adp.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                Remaining_percentage = dt.Rows[0][0].ToString();
                if (Remaining_percentage == "")
                {
                    Remaining_percentage = "100";
                }
                else
                {
                    Remaining_percentage = (100 - Convert.ToInt32(Remaining_percentage)).ToString();
                }

            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

        return Remaining_percentage;
    }
    #endregion
    #region ..show start and end date sub stage wise ..
    /// <summary>
    /// Returns "start,planned" with both dates as dd-mm-yyyy, or "" when this user has no such sub
    /// stage.
    /// </summary>
    [WebMethod]
    public static string Bind_sub_stage_start_end_date(string user_id, string substage_id)
    {
        if (!IsSessions("User_id", user_id)) return "";
        string sub_stage_start_end_date = "";
        DataTable dt = new DataTable();
        try
        {
            string startend_date = "select [sub_stage_desc],convert(char(10),start_date,105)as start_date,CONVERT(char (10),PDC_date,105)as pd_date, PDC_date,substage_id,substage_percentages from [Project_Sub_stages] where substage_id=" + ToSqlId(substage_id) + "  and user_id=" + ToSqlId(user_id);
            dt = dbconnect.getData(startend_date);
            if (dt.Rows.Count > 0)
            {
                sub_stage_start_end_date = dt.Rows[0]["start_date"].ToString() + "," + dt.Rows[0]["pd_date"].ToString(); ;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return sub_stage_start_end_date;
    }
    #endregion

    #region..check sub stage wise pdc date..
    /// <summary>
    /// Returns one status text for a sub stage. It is the completion message when this user's
    /// logged percentages reach 100, and otherwise a deadline message chosen by comparing the
    /// planned completion date with now. When the sub stage is not found, pdc_date stays
    /// DateTime.MinValue and the result is "Planned completion date over.".
    /// </summary>
    [WebMethod]
    public static string check_completion_date_over_or_not(string user_id, string substage_id, string Mainstage_ID)
    {
        if (!IsSessions("User_id", user_id)) return "";
        string date_status = "";
        DateTime pdc_date;
        pdc_date = new DateTime();
        DataTable dt = new DataTable();
        try
        {
            string startend_date = "select [sub_stage_desc],convert(char(10),start_date,105)as start_date,CONVERT(char (10),PDC_date,105)as pd_date, PDC_date,substage_id,substage_percentages from [Project_Sub_stages] where substage_id=" + ToSqlId(substage_id) + "  and user_id=" + ToSqlId(user_id);
            dt = dbconnect.getData(startend_date);
            if (dt.Rows.Count > 0)
            {
                pdc_date = Convert.ToDateTime(dt.Rows[0]["PDC_date"].ToString());
            }

            // Unlike the sum in ddl_item_name_SelectedIndexChanged, this one does not filter by
            // project, only by user, main stage and sub stage.
            string q = "select SUM(progress_percentages) from Work_progress where ([user_id]=" + ToSqlId(user_id) + ")  and Mainstage_ID=" + ToSqlId(Mainstage_ID) + " and substage_id=" + ToSqlId(substage_id);


            string sub_stage_total_per = dbconnect.ExecScal(q);

            int total_sub_stage_wise_pers = 0;


            if (sub_stage_total_per != "")
            {
                total_sub_stage_wise_pers = Convert.ToInt32(sub_stage_total_per);

            }

            if (total_sub_stage_wise_pers >= 100)
            {
                date_status = "This sub stage 100% Completed.";
            }
            else
            {
                DateTime dt2;
                dt2 = new DateTime();

                DateTime sss;
                sss = new DateTime();

                DateTime sss2;
                sss2 = new DateTime();

                dt2 = pdc_date;

                string curent_date = System.DateTime.Now.ToString("dd/MM/yyyy");
                string curentpdc_date = dt2.ToString("dd/MM/yyyy");

                // When the planned date falls on today's calendar day, the fixed one-day message
                // is returned and the window tests below are skipped.
                if (curent_date == curentpdc_date)
                {
                    date_status = "1 days remaining for completion date. If you have required more days please send request for date Extend.";
                }
                else
                {
                    sss = System.DateTime.Now;
                    sss2 = sss.AddDays(5);

                    // As on the page, the windows run from five days down to one, and each match
                    // overwrites date_status, so the narrowest matching window wins.
                    if (dt2 <= sss2)
                    {
                        date_status = "5 days remaining for completion date. If you have required more days please send request for date Extend.";
                    }
                    {
                        sss = System.DateTime.Now;

                        sss2 = sss.AddDays(4);
                    }


                    if (dt2 <= sss2)
                    {
                        date_status = "4 days remaining for completion date. If you have required more days please send request for date Extend.";
                    }
                    {
                        sss = System.DateTime.Now;

                        sss2 = sss.AddDays(3);
                    }


                    if (dt2 <= sss2)
                    {
                        date_status = "3 days remaining for completion date. If you have required more days please send request for date Extend.";

                    }
                    {
                        sss = System.DateTime.Now;

                        sss2 = sss.AddDays(2);
                    }

                    if (dt2 <= sss2)
                    {
                        date_status = "2 days remaining for completion date. If you have required more days please send request for date Extend.";

                    }
                    {
                        sss = System.DateTime.Now;

                        sss2 = sss.AddDays(1);
                    }


                    if (dt2 <= sss2)
                    {
                        date_status = "1 days remaining for completion date. If you have required more days please send request for date Extend.";
                    }

                    if (dt2 <= sss2)
                    {
                        date_status = "1 days remaining for completion date. If you have required more days please send request for date Extend.";
                    }

                    if (dt2 == System.DateTime.Now)
                    {
                        date_status = "1 days remaining for completion date. If you have required more days please send request for date Extend.";
                    }



                    // Tested last, so a planned date earlier than now replaces any window message
                    // with "Planned completion date over.".
                    if (DateTime.Now > dt2)
                    {
                        date_status = "Planned completion date over.";
                    }

                }
            }


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return date_status;
    }
    #endregion


    #region..check same sub sub stage id work is already added or not when enter work progress
    /// <summary>
    /// Checks whether adding a percentage to one sub sub stage would pass 100. It returns an error
    /// text, or "" when the entry may be saved. With 70 already logged, 40 gives 110 and the error,
    /// and 30 gives 100 and "".
    /// </summary>
    [WebMethod]
    public static string Enter_Percentage_sub_sub_stage(string user_id, string substage_id, string subsubstage_id,int percentages)
    {
        if (!IsSessions("User_id", user_id)) return "";
        string message = "";
        try
        {
            string percentages_total = dbconnect.ExecScal("select sum(progress_percentages) from Work_progress where substage_id=" + ToSqlId(substage_id) + " and subsubstage_id=" + ToSqlId(subsubstage_id) + " and User_id=" + ToSqlId(user_id));
            int before_total_percentages = 0;
            // A NULL sum from ExecScal comes back as "" and counts as 0.
            if (percentages_total == "")
            {
                before_total_percentages = 0;
            }
            else
            {
                before_total_percentages = Convert.ToInt32(percentages_total);
            }

            // A single entry above 100 is rejected before the stored total is looked at.
            if (percentages >= 101)
            {
                message = "You have entered percentages greater than 100%.";
            }
            else
            {

            // When the stored total is already above 101, the method returns "" without adding the
            // new value.
            if (before_total_percentages <= 101)
            {
                
               
                percentages = percentages + before_total_percentages;

                if (percentages >= 101)
                {
                    message = "You have entered percentages greater than 100%.";
                }
                else
                {
                    message = "";
                }
            }
            else
            {
                message = "";
            }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return message;
    }

    /// <summary>
    /// The same check as Enter_Percentage_sub_sub_stage, summed over every row of the sub stage for
    /// this user, whatever sub sub stage they belong to.
    /// </summary>
    [WebMethod]
    public static string Enter_Percen_tagesub_sta_ge(string user_id, string substage_id, int percentages)
    {
        if (!IsSessions("User_id", user_id)) return "";
        string message = "";
        try
        {
            string percentages_total = dbconnect.ExecScal("select sum(progress_percentages) from Work_progress where substage_id=" + ToSqlId(substage_id) +  " and User_id=" + ToSqlId(user_id));
            int before_total_percentages = 0;


            if (percentages_total == "")
            {
                before_total_percentages = 0;
            }
            else
            {
                before_total_percentages = Convert.ToInt32(percentages_total);
            }

            if (percentages >= 101)
            {
                message = "You have entered percentages greater than 100%.";
            }
            else
            {

            if (before_total_percentages <= 101)
            {

               

                percentages = percentages + before_total_percentages;

                if (percentages >= 101)
                {
                    message = "You have entered percentages greater than 100%.";
                }
                else
                {
                    message = "";
                }
            }
            else
            {
                message = "";
            }
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return message;
    }

    #endregion

    #region ..show Remaining work percentage on current tab sub subtage ..
    /// <summary>
    /// The same calculation as show_Remaining_percentages, using a procedure that also takes the
    /// sub sub stage id. NULL gives "100", and a completed value of 40 gives "60".
    /// </summary>
    [WebMethod]
    public static string show_Remain_ing_percen_tages_subsub_stage(string user_id, string substage_id, string Mainstage_ID,string subsubstage_id)
    {
        if (!IsSessions("User_id", user_id)) return "";
        SqlDataAdapter adp = new SqlDataAdapter();
        DataTable dt = new DataTable();

        string Remaining_percentage = "";

        try
        {
            adp = new SqlDataAdapter("select_sub_sub_sta_ge_work_percentages", dbconnect.getConnection());
            adp.SelectCommand.CommandType = CommandType.StoredProcedure;
            adp.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adp.SelectCommand.Parameters.Add("@substage_id", SqlDbType.BigInt).Value = substage_id;
            adp.SelectCommand.Parameters.Add("@Mainstage_ID", SqlDbType.BigInt).Value = Mainstage_ID;
            adp.SelectCommand.Parameters.Add("@subsubstage_id", SqlDbType.BigInt).Value = subsubstage_id;

            adp.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                Remaining_percentage = dt.Rows[0][0].ToString();
                if (Remaining_percentage == "")
                {
                    Remaining_percentage = "100";
                }
                else
                {
                    Remaining_percentage = (100 - Convert.ToInt32(Remaining_percentage)).ToString();
                }

            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

        return Remaining_percentage;
    }
    #endregion


    #region ..show start and end date sub sub stage wise ..
    /// <summary>
    /// Returns "start,planned" as dd-mm-yyyy for one sub sub stage of this user, or "" when there
    /// is no match.
    /// </summary>
    [WebMethod]
    public static string Bind_sub_sub_stage_start_end_date(string user_id, string substage_id,string subsubstage_id)
    {
        if (!IsSessions("User_id", user_id)) return "";
        string sub_stage_start_end_date = "";
        DataTable dt = new DataTable();
        try
        {
            string startend_date = "select sub_Sub_stage_desc,convert(char(10),start_date,105)as start_date,CONVERT(char (10),PDC_date,105)as pd_date, PDC_date,substage_id,subsubstage_percentages from Project_sub_sub_stage where substage_id=" + ToSqlId(substage_id) + " and subsubstage_id=" + ToSqlId(subsubstage_id) + "  and user_id=" + ToSqlId(user_id);
            dt = dbconnect.getData(startend_date);
            if (dt.Rows.Count > 0)
            {
                sub_stage_start_end_date = dt.Rows[0]["start_date"].ToString() + "," + dt.Rows[0]["pd_date"].ToString(); ;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return sub_stage_start_end_date;
    }
    #endregion
    #region..check sub sub stage wise pdc date..
    /// <summary>
    /// The same deadline status as check_completion_date_over_or_not, for one sub sub stage. There
    /// is no same-day branch, so a planned date of today at midnight that is already past gives
    /// "Planned completion date over.".
    /// </summary>
    [WebMethod]
    public static string check_sub_sub_stage_completion_date_over_or_not(string user_id, string substage_id, string Mainstage_ID,string subsubstage_id)
    {
        if (!IsSessions("User_id", user_id)) return "";
        string date_status = "";
        DateTime pdc_date;
        pdc_date = new DateTime();
        DataTable dt = new DataTable();
        try
        {

            string startend_date = "select sub_Sub_stage_desc,convert(char(10),start_date,105)as start_date,CONVERT(char (10),PDC_date,105)as pd_date, PDC_date,substage_id,subsubstage_percentages from Project_sub_sub_stage where substage_id=" + ToSqlId(substage_id) + " and subsubstage_id=" + ToSqlId(subsubstage_id) + "  and user_id=" + ToSqlId(user_id);

            dt = dbconnect.getData(startend_date);
            if (dt.Rows.Count > 0)
            {
                pdc_date = Convert.ToDateTime(dt.Rows[0]["PDC_date"].ToString());
            }

            string sub_sub_qr = "select SUM(progress_percentages)  from Work_progress where  ([user_id]=" + ToSqlId(user_id) + ")  and Mainstage_ID=" + ToSqlId(Mainstage_ID) + " and substage_id=" + ToSqlId(substage_id) + " and subsubstage_id=" + ToSqlId(subsubstage_id);


            string sub_stage_total_per = dbconnect.ExecScal(sub_sub_qr);

            int total_sub_stage_wise_pers = 0;


            if (sub_stage_total_per != "")
            {
                total_sub_stage_wise_pers = Convert.ToInt32(sub_stage_total_per);

            }

            if (total_sub_stage_wise_pers >= 100)
            {
                date_status = "This sub stage 100% Completed.";
            }

            else
            {
                DateTime dt2;
                dt2 = new DateTime();

                DateTime sss;
                sss = new DateTime();

                DateTime sss2;
                sss2 = new DateTime();

                dt2 = pdc_date;

                sss = System.DateTime.Now;
                sss2 = sss.AddDays(5);

                if (dt2 <= sss2)
                {
                    date_status = "5 days remaining for completion date. If you have required more days please send request for date Extend.";
                }
                {
                    sss = System.DateTime.Now;

                    sss2 = sss.AddDays(4);
                }


                if (dt2 <= sss2)
                {
                    date_status = "4 days remaining for completion date. If you have required more days please send request for date Extend.";
                }
                {
                    sss = System.DateTime.Now;

                    sss2 = sss.AddDays(3);
                }


                if (dt2 <= sss2)
                {
                    date_status = "3 days remaining for completion date. If you have required more days please send request for date Extend.";

                }
                {
                    sss = System.DateTime.Now;

                    sss2 = sss.AddDays(2);
                }

                if (dt2 <= sss2)
                {
                    date_status = "2 days remaining for completion date. If you have required more days please send request for date Extend.";

                }
                {
                    sss = System.DateTime.Now;

                    sss2 = sss.AddDays(1);
                }


                if (dt2 <= sss2)
                {
                    date_status = "1 days remaining for completion date. If you have required more days please send request for date Extend.";
                }
                if (DateTime.Now > dt2)
                {
                    date_status = "Planned completion date over.";
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return date_status;
    }
    #endregion

    #region ..check when selected sub stage sub sub stage and task is allowed or not.
    /// <summary>
    /// Returns the sub stage's allow_s_s_stage value, or "0" when there is none. There is no id
    /// argument to check: the user comes straight from the session. A missing session value becomes
    /// "", and ToSqlId turns it into 0.
    /// </summary>
    [WebMethod]
    public static string check_allow_task_or_not(string substageid)
    {
        string allowss = "";
       

        allowss = dbconnect.ExecScal("select allow_s_s_stage from Project_Sub_stages where substage_id= "+ToSqlId(substageid) + " and user_id=" + ToSqlId(Convert.ToString(HttpContext.Current.Session["User_id"])));

        if (allowss == "")
        {
            allowss = "0";
        }

        return allowss;

    }

    #endregion

    #region ..finde time picker
    /// <summary>
    /// Adds the given minutes to the start time and returns the end time in 24-hour HH:mm. "09:30
    /// AM" plus "90" gives "11:00", and "11:00 PM" plus "120" gives "01:00". Text that cannot be
    /// parsed gives "".
    /// </summary>
    [WebMethod]
    public static string find_endtimepicker(string start_time, string Minutes)
    {
        DateTime end_time;
        end_time = new DateTime();

        string tomeandmins = "";
        try
        {
            DateTime time = DateTime.Parse(start_time);
            MKB.TimePicker.TimeSelector.AmPmSpec am_or_pm;
            if (time.ToString("tt") == "AM") am_or_pm = TimeSelector.AmPmSpec.AM;
            else am_or_pm = TimeSelector.AmPmSpec.PM;

            end_time = time.AddMinutes(Convert.ToDouble(Minutes));

            tomeandmins = end_time.ToString("HH:mm");
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return tomeandmins;
    }
    #endregion

    #region ..Bind total work time for one diy--
    /// <summary>
    /// Returns today's total logged time for the employee from select_total_time_day_wise, with the
    /// date sent as dd/MM/yyyy text. The result is "" when the ids do not match the session or
    /// there is no row.
    /// </summary>
    [WebMethod]
    public static string bind_total_work_time_for_day(string empid, string user_id)
    {
        if (!IsSessions("User_id", user_id) || !IsSessions("EID", empid)) return "";
        string totaltime = "";
        try
        {
            SqlDataAdapter adp = new SqlDataAdapter("select_total_time_day_wise", dbconnect.getConnection());
            adp.SelectCommand.CommandType = CommandType.StoredProcedure;
            adp.SelectCommand.Parameters.Add("@empid", SqlDbType.BigInt).Value = empid;
            adp.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adp.SelectCommand.Parameters.Add("@add_date", SqlDbType.VarChar).Value = System.DateTime.Now.ToString("dd/MM/yyyy");
            DataTable dt = new DataTable();

            adp.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                totaltime = dt.Rows[0]["total_time"].ToString();


            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return totaltime;
    }
    #endregion


    #region ..full work detiails ajax step
    /// <summary>
    /// Saves one work entry sent by the browser. It inserts the progress row, clears the see_report
    /// flags, refreshes the sub sub stage percentage, marks attendance, stores the minutes of
    /// meeting, records milestone alerts and recalculates the project percentages. It returns "m"
    /// when it completes and "" when the session check fails or an exception is caught.
    /// </summary>
    [WebMethod]
    public static string Add_work_details(string user_id, string substage_id, string Mainstage_ID, string subsubstage_id, string project_id, string client_id, string work_details, string percentages, string Cost_val, string ExpensesDesc, string travel_expenses, string travel_desc, string mtrl_txt, string mtrl_txtdesc, string empid, string _mom_Title, string _Brief_discussion, string _action, string path, string start_time, string end_time, string dateover_or_not,string remark,string otherExpenses, string otherExpensesDesc)
    {
        if (!IsSessions("User_id", user_id) || !IsSessions("EID", empid)) return "";
        // The times are parsed before the try block, so text that cannot be parsed throws to the
        // caller instead of being logged.
        DateTime st = DateTime.Parse(start_time);
        DateTime et = DateTime.Parse(end_time);
        TimeSpan diff = et - st;
        try
        {

            string progress_desc = work_details;
            string timetoday = System.DateTime.Now.ToString();
            int Mainstage_ID_project = Convert.ToInt32(Mainstage_ID);
            int Prid = Convert.ToInt32(project_id);
            int cid = Convert.ToInt32(client_id);
            int substage_id2 = Convert.ToInt32(substage_id);


            int Cost = 0;
            int travel_expenses2 = 0;
            int mtrl = 0;


            // Empty cost fields count as 0. Text that is not a whole number throws, the exception
            // is logged, and the method returns "".
            if (Cost_val == "")
            {
                Cost = 0;
            }
            else
            {
                Cost = Convert.ToInt32(Cost_val);
            }

            if (travel_expenses == "")
            {
                travel_expenses2 = 0;
            }
            else
            {
                travel_expenses2 = Convert.ToInt32(travel_expenses);
            }

            if (mtrl_txt == "")
            {
                mtrl = 0;
            }
            else
            {
                mtrl = Convert.ToInt32(mtrl_txt);
            }

            if (mtrl_txt == "")
            {
                mtrl = 0;
            }
            else
            {
                mtrl = Convert.ToInt32(mtrl_txt);
            }

            string daily_cost = ExpensesDesc;
            // An empty percentage is saved as 100. progress_percentages is parsed only so that
            // text which is not a whole number fails here. The string itself is what goes to the
            // Decimal parameter.
            if (percentages == "")
            {
                percentages = "100";
            }

          
            int progress_percentages = Convert.ToInt32(percentages.ToString());
            SqlCommand cmdwork = new SqlCommand("sp_insert_workprogress", dbconnect.getConnection());
            cmdwork.CommandType = CommandType.StoredProcedure;
            cmdwork.Parameters.Add("@progress_desc", SqlDbType.VarChar).Value = progress_desc;
            cmdwork.Parameters.Add("@progress_percentages", SqlDbType.Decimal).Value = percentages;
            cmdwork.Parameters.Add("@substage_id", SqlDbType.Int).Value = substage_id2;
            cmdwork.Parameters.Add("@add_date", SqlDbType.DateTime).Value = System.DateTime.Now;
            cmdwork.Parameters.Add("@Mainstage_ID", SqlDbType.Int).Value = Mainstage_ID_project;
            cmdwork.Parameters.Add("@Prid", SqlDbType.Int).Value = Prid;
            cmdwork.Parameters.Add("@cid", SqlDbType.Int).Value = cid;
            cmdwork.Parameters.Add("@empid", SqlDbType.Int).Value = empid;
            cmdwork.Parameters.Add("@User_id", SqlDbType.Int).Value = user_id;

            if (Cost_val == "")
            {
                cmdwork.Parameters.Add("@daily_expenses_cost", SqlDbType.BigInt).Value = 0;
            }
            else
            {
                cmdwork.Parameters.Add("@daily_expenses_cost", SqlDbType.BigInt).Value = Cost;
            }
            if (travel_expenses == "")
            {
                cmdwork.Parameters.Add("@daily_travel_cost", SqlDbType.BigInt).Value = 0;
            }
            else
            {
                cmdwork.Parameters.Add("@daily_travel_cost", SqlDbType.BigInt).Value = travel_expenses2;
            }

            if (mtrl_txt == "")
            {
                cmdwork.Parameters.Add("@daily_mtrl_cost", SqlDbType.BigInt).Value = 0;
            }
            else
            {
                cmdwork.Parameters.Add("@daily_mtrl_cost", SqlDbType.BigInt).Value = mtrl;
            }
            if (otherExpenses == "")
            {
                cmdwork.Parameters.Add("@otherExpenses", SqlDbType.BigInt).Value = 0;
            }
            else
            {
                cmdwork.Parameters.Add("@otherExpenses", SqlDbType.BigInt).Value = otherExpenses;
            }

            cmdwork.Parameters.Add("@otherExpensesDesc", SqlDbType.VarChar).Value = otherExpensesDesc;

            cmdwork.Parameters.Add("@daily_expenses_description", SqlDbType.VarChar).Value = daily_cost;
            cmdwork.Parameters.Add("@daily_travel_description", SqlDbType.VarChar).Value = travel_desc;
            cmdwork.Parameters.Add("@daily_mtrl_description", SqlDbType.VarChar).Value = mtrl_txtdesc;

            if (subsubstage_id == "")
            {
                cmdwork.Parameters.Add("@subsubstage_id", SqlDbType.Int).Value = 0;
            }
            else
            {
                cmdwork.Parameters.Add("@subsubstage_id", SqlDbType.Int).Value = subsubstage_id;
            }

            // The total covers cost, travel and material only, so otherExpenses is left out: 200 +
            // 150 + 50 gives 400.
            int total_expenses = Cost + travel_expenses2 + mtrl;

            cmdwork.Parameters.Add("@totalexpenses", SqlDbType.BigInt).Value = total_expenses;

            cmdwork.Parameters.Add("@start_time", SqlDbType.VarChar).Value = start_time;
            cmdwork.Parameters.Add("@end_time", SqlDbType.VarChar).Value = end_time;
            // TimeSpan text is "hh:mm:ss", and removing three characters from index 5 drops ":ss".
            // From 09:00 to 11:30 this gives "02:30".
            cmdwork.Parameters.Add("@Total_time", SqlDbType.VarChar).Value = diff.ToString().Remove(5, 3);
            cmdwork.Parameters.Add("@remark", SqlDbType.VarChar).Value = remark;
            cmdwork.Parameters.Add("@back_date_reoprt", SqlDbType.Bit).Value = 1;
            cmdwork.Parameters.Add("@back_reoprt_approve_status", SqlDbType.Bit).Value = 1;
            cmdwork.Parameters.Add("@dateover_status", SqlDbType.Int).Value = dateover_or_not;


            cmdwork.Parameters.Add("@result", SqlDbType.BigInt);
            cmdwork.Parameters["@result"].Direction = ParameterDirection.Output;
            // The connection is opened here and closed only when the insert reports affected rows.
            // @result is read after the call and passed as report_id to the minutes-of-meeting
            // insert.
            cmdwork.Connection.Open();
            int status = cmdwork.ExecuteNonQuery();

            


            if (status > 0)
            {

                

                int result = int.Parse(cmdwork.Parameters["@result"].Value.ToString());
                cmdwork.Connection.Close();

                // Setting see_report to 0 on the project, then on the main stage, sub stage and
                // sub sub stage below, marks them as having a new report.
                string project_master_query = "update Project_master set see_report=0 where PrID=" + Prid + "";
                dbconnect.ExecuteNonQuery(project_master_query);

               

                // This recalculation has its own try block, so a failure here is logged and the
                // rest of the save still runs.
                try
                {
                    if (!(subsubstage_id == ""))
                    {
                        string subsubquery = "update Project_sub_sub_stage set subsubstage_percentages=(select sum(progress_percentages) from Work_progress where subsubstage_id=" + ToSqlId(subsubstage_id) + ") where subsubstage_id=" + ToSqlId(subsubstage_id);
                        dbconnect.ExecuteNonQuery(subsubquery);

                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.write(ex);
                }

                string query;

                if (subsubstage_id == "")
                {
                    query = "update ProjectMain_stages set see_report=0 where Mainstage_ID=" + Mainstage_ID_project + " ; update Project_Sub_stages set see_report=0 where substage_id=" + substage_id2 + " ";

                }
                else
                {
                    query = "update ProjectMain_stages set see_report=0 where Mainstage_ID=" + Mainstage_ID_project + " ; update Project_Sub_stages set see_report=0 where substage_id=" + substage_id2 + " ; update Project_sub_sub_stage set see_report=0 where subsubstage_id=" + ToSqlId(subsubstage_id) + " ";
                }

                dbconnect.ExecuteNonQuery(query);


                
                // A leave row whose FromDate equals the web server's short date text means the day
                // is not marked present. Otherwise the column named after today's day number, for
                // example [9], is set to "p" in this month's attendance row.
                DataTable dtt = dbconnect.getData("select Type from  AvailLeaves where user_id=" + ToSqlId(user_id) + " and ECode="+ToSqlId(empid)+" and  FromDate='"+System.DateTime.Now.ToShortDateString()+"' ");

                if (dtt.Rows.Count <= 0)
                {
                    string v = "p";
                    string da1 = DateTime.Now.Day.ToString();
                    dbconnect.getData("update Attendence_modify set [" + da1 + "]= '" + v + "' where Month=" + DateTime.Now.Month +  " and Emp_id=" + ToSqlId(empid) + " and Year=" + DateTime.Now.Year);
                }

                // The minutes of meeting are stored when any of title, discussion, action or
                // attachment path is non-empty, and are linked to the new progress row through
                // report_id.
                if (!(_mom_Title == "" && _Brief_discussion == "" && _action == "" && path == ""))
                {
                    cmdwork = new SqlCommand("insert_MOM_data", dbconnect.getConnection());
                    cmdwork.CommandType = CommandType.StoredProcedure;
                    cmdwork.Parameters.Add("@MomTitle", SqlDbType.VarChar).Value = _mom_Title;
                    cmdwork.Parameters.Add("@Brief_Discussion", SqlDbType.VarChar).Value = _Brief_discussion;
                    cmdwork.Parameters.Add("@Next_Action", SqlDbType.VarChar).Value = _action;
                    cmdwork.Parameters.Add("@Add_date", SqlDbType.DateTime).Value = System.DateTime.Now;
                    cmdwork.Parameters.Add("@prid", SqlDbType.BigInt).Value = Prid;
                    cmdwork.Parameters.Add("@sub_stage_id", SqlDbType.BigInt).Value = substage_id2;
                    cmdwork.Parameters.Add("@main_stage_id", SqlDbType.BigInt).Value = Mainstage_ID_project;
                    cmdwork.Parameters.Add("@attachment", SqlDbType.VarChar).Value = path;
                    cmdwork.Parameters.Add("@report_id", SqlDbType.BigInt).Value = result;

                    cmdwork.Connection.Open();
                    int mom_status = cmdwork.ExecuteNonQuery();
                    cmdwork.Connection.Close();
                }


                string Totalpercentages = "0";
                StringBuilder percentages_query = new StringBuilder();
                // Works out the sub stage's overall percentage. With no sub sub stages it is the
                // plain sum of its progress rows. Otherwise the sum is divided by the number of
                // sub sub stages, so sums of 100, 50 and 0 over three sub sub stages give 150 / 3
                // = 50.
                percentages_query.Append(" declare @sub_stage_found int ;");
                percentages_query.Append(" set @sub_stage_found=(select COUNT(subsubstage_id) from Project_sub_sub_stage where substage_id=" + substage_id2 + ") ");
                percentages_query.Append(" if(@sub_stage_found =0) ");
                percentages_query.Append(" begin ");
                percentages_query.Append(" select SUM(progress_percentages) from Work_progress where substage_id=" + substage_id2 + " ");
                percentages_query.Append(" end");
                percentages_query.Append(" else ");
                percentages_query.Append(" begin ");
                percentages_query.Append(" select (SUM(progress_percentages))/(select count(subsubstage_id) from Project_sub_sub_stage where substage_id=" + substage_id2 + " )  from Work_progress  where substage_id=" + substage_id2 );
                percentages_query.Append(" end ");

                Totalpercentages = dbconnect.ExecScal(percentages_query.ToString());

                StringBuilder alert_query =new StringBuilder();


                if (Totalpercentages == "")
                {
                    Totalpercentages = "0";
                }
                else
                {
                    // Any decimal part is cut off, so "75.50" becomes "75" before the milestone
                    // comparison.
                    int location2 = Totalpercentages.IndexOf(".");
                    if (location2 >= 0) Totalpercentages = Totalpercentages.Remove((location2));


                    // Only the exact values 25, 50, 75, 80, 90 and 100 record an alert. The sub
                    // stage's row in Alert_Percentages is updated when exactly one exists, and a
                    // new row is inserted otherwise.
                    if (Totalpercentages == "25" || Totalpercentages == "50" || Totalpercentages == "75" || Totalpercentages == "80" || Totalpercentages == "90" || Totalpercentages == "100")
                    {
                        alert_query.Append("declare @tcout int ");
                        alert_query.Append(" set @tcout=(select COUNT(Rowid) from Alert_Percentages where sub_stage_id=" + substage_id2 + " )");
                        alert_query.Append(" if(@tcout=1) ");
                        alert_query.Append(" update Alert_Percentages set per_centages=" + Totalpercentages + " where sub_stage_id=" + ToSqlId(substage_id) + "  ");
                        alert_query.Append("else ");
                        alert_query.Append(" insert into Alert_Percentages (Prid,Mainstage_id,sub_stage_id,per_centages,view_status,user_id)values(" + Prid + "," + Mainstage_ID_project + "," + substage_id2 + ",'" + Totalpercentages + "','0'," + ToSqlId(user_id) + " )");
                        dbconnect.ExecuteNonQuery(alert_query.ToString());
                    }
                }



            }
            // Reached after the insert whether or not it reported affected rows, unless an
            // exception was thrown first.
            CalculateprojectPercentages GetPercentages = new CalculateprojectPercentages();
            GetPercentages.find_main_stage_percentages(Prid.ToString());


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
            return "";
        }
        return "m";
    }
    #endregion

    #region ..old function save time without ajax work..
    /// <summary>
    /// The postback version of saving a work entry, reading the page's own controls. It saves any
    /// uploaded file first and stops when the file was rejected.
    /// </summary>
    protected void btn_submittimesheet_Click(object sender, EventArgs e)
    {
        try
        {
            file();
            if (path == null) return;
            string progress_desc = txt_sub_stages_progress.Text;
            // The percentage is fixed at "0" here, so the first test below never passes and the
            // entry is refused only when the stored total alone is 101 or more.
            string percentages = "0";
            string timetoday = System.DateTime.Now.ToString();
            int Mainstage_ID_project = Convert.ToInt32(ddl_projectmain_stage.SelectedValue);
            int Prid = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
            int cid = Convert.ToInt32(ddl_client.SelectedValue);
            int substage_id = Convert.ToInt32(ddl_sub_stages_list.SelectedValue);

            int Cost = 0;


            if (txt_cost.Text == "")
            {
                Cost = 0;
            }
            else
            {
                Cost = Convert.ToInt32(txt_cost.Text);
            }

            string daily_cost = txt_sub_expenses.Text;
            string total_w_percentages = find_sub_stage_percentages(Prid, Mainstage_ID_project, substage_id);
            int W_total_persentages = 0;
            if (total_w_percentages != "")
            {
                W_total_persentages = Convert.ToInt32(total_w_percentages);
            }

            int progress_percentages = Convert.ToInt32(percentages);


            if ((progress_percentages >= 100) && (W_total_persentages >= 101))
            {
                lbl_message.Text = "You have entered percentages greater than 100%.";
            }
            else
            {
                lbl_message.Text = "";
                int total_percentages = progress_percentages + W_total_persentages;

                // With a stored total of 101 or more the message "This stage 100 % completed." is
                // shown and nothing is saved.
                if (total_percentages >= 101)
                {
                    lbl_message.Text = "This stage 100 % completed.";
                }
                else
                {
                    lbl_message.Text = "";




                    // Uses the page's own connection field, which the finally block closes
                    // whatever happens.
                    cmd = new SqlCommand("sp_insert_workprogress", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@progress_desc", SqlDbType.VarChar).Value = progress_desc;
                    cmd.Parameters.Add("@progress_percentages", SqlDbType.Decimal).Value = percentages;
                    cmd.Parameters.Add("@substage_id", SqlDbType.Int).Value = substage_id;
                    cmd.Parameters.Add("@add_date", SqlDbType.DateTime).Value = System.DateTime.Now;
                    cmd.Parameters.Add("@Mainstage_ID", SqlDbType.Int).Value = Mainstage_ID_project;
                    cmd.Parameters.Add("@Prid", SqlDbType.Int).Value = Prid;
                    cmd.Parameters.Add("@cid", SqlDbType.Int).Value = cid;
                    cmd.Parameters.Add("@empid", SqlDbType.Int).Value = empid;
                    cmd.Parameters.Add("@User_id", SqlDbType.Int).Value = User_id;
                    cmd.Parameters.Add("@daily_expenses_cost", SqlDbType.BigInt).Value = Cost;
                    cmd.Parameters.Add("@daily_expenses_description", SqlDbType.VarChar).Value = daily_cost;
                    if (ddl_subsubstage.SelectedValue != null)
                    {
                        if (ddl_subsubstage.SelectedValue == "")
                        {
                            cmd.Parameters.Add("@subsubstage_id", SqlDbType.Int).Value = 0;
                        }
                        else
                        {
                            cmd.Parameters.Add("@subsubstage_id", SqlDbType.Int).Value = ddl_subsubstage.SelectedValue;
                        }

                    }
                    else
                    {
                        cmd.Parameters.Add("@subsubstage_id", SqlDbType.Int).Value = 0;
                    }

                    cmd.Parameters.Add("@back_date_reoprt", SqlDbType.Bit).Value = 1;
                    cmd.Parameters.Add("@back_reoprt_approve_status", SqlDbType.Bit).Value = 1;



                    cmd.Parameters.Add("@result", SqlDbType.BigInt);
                    cmd.Parameters["@result"].Direction = ParameterDirection.Output;
                    cmd.Connection.Open();
                    int status = cmd.ExecuteNonQuery();
                    if (status > 0)
                    {
                        int result = int.Parse(cmd.Parameters["@result"].Value.ToString());
                        cmd.Connection.Close();

                        string project_master_query = "update Project_master set see_report=0 where PrID=" + Prid + "";
                        dbconnect.ExecuteNonQuery(project_master_query);

                        string main_stage_query = "update ProjectMain_stages set see_report=0 where Mainstage_ID=" + Mainstage_ID_project + "";
                        dbconnect.ExecuteNonQuery(main_stage_query);

                        lbl_message.Text = "Work details submited successfully..!!";








                        DataTable dtt = dbconnect.getData("select Type from  AvailLeaves where user_id=" + User_id + " and ECode=" + empid + " and  FromDate='" + System.DateTime.Now.ToShortDateString() + "' ");

                        // hf_value persists across postbacks, so attendance is marked present at
                        // most once per page. A leave row for today also prevents the marking.
                        if (dtt.Rows.Count <= 0 && hf_value.Value == "")
                        {
                            string v = "p";
                            string da1 = DateTime.Now.Day.ToString();
                            Attendence_update att = new Attendence_update();
                            att.Attendence_update1(currentMonth, empid, currentYear, v,da1, User_id.ToString());
                            hf_value.Value = "p";
                        }





                        // The minutes of meeting are stored only when at least one of its fields
                        // or the attachment path is non-empty.
                        if (!(txt_mom_Title.Text == "" && txt_Brief_discussion.Text == "" && txt_action.Text == "" && path == ""))
                        {
                            cmd = new SqlCommand("insert_MOM_data", con);
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@MomTitle", SqlDbType.VarChar).Value = txt_mom_Title.Text;
                            cmd.Parameters.Add("@Brief_Discussion", SqlDbType.VarChar).Value = txt_Brief_discussion.Text;
                            cmd.Parameters.Add("@Next_Action", SqlDbType.VarChar).Value = txt_action.Text;
                            cmd.Parameters.Add("@Add_date", SqlDbType.DateTime).Value = System.DateTime.Now;
                            cmd.Parameters.Add("@prid", SqlDbType.BigInt).Value = Prid;
                            cmd.Parameters.Add("@sub_stage_id", SqlDbType.BigInt).Value = substage_id;
                            cmd.Parameters.Add("@main_stage_id", SqlDbType.BigInt).Value = Mainstage_ID_project;
                            cmd.Parameters.Add("@attachment", SqlDbType.VarChar).Value = path;
                            cmd.Parameters.Add("@report_id", SqlDbType.BigInt).Value = result;

                            cmd.Connection.Open();
                            int status2 = cmd.ExecuteNonQuery();
                            cmd.Connection.Close();
                        }


                        // After a save the form and messages are cleared, path is reset, and the
                        // grid is reloaded.
                        lbl_Remaining_percentages.Text = "";
                        lbl_show_cost_msg.Text = "";
                        lbl_cost_msg.Text = "";
                        txt_sub_stages_progress.Text = "";
                        txt_cost.Text = "";
                        txt_sub_expenses.Text = "";
                        txt_mom_Title.Text = "";
                        txt_Brief_discussion.Text = "";
                        txt_action.Text = "";
                        path = "";
                        populateCategory_ListView();

                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        finally
        {
            con.Close();
        }
    }
    #endregion

    #region..bind customer list..
    /// <summary>
    /// Returns the client's email, mobile number, address and state/country joined by commas from
    /// the first row, or "" when the client has no row. There is no try/catch, so database errors
    /// reach the caller.
    /// </summary>
    [WebMethod]
    public static string Bind_custdata_list(string user_id, string CID)
    {
        if (!IsSessions("User_id", user_id)) return "";
        SqlDataAdapter adp = new SqlDataAdapter();
        DataTable dt = new DataTable();
        List<ProjectNameList> TagList_lists = new List<ProjectNameList>();

        string custdata = "";
        adp = new SqlDataAdapter("sp_select_client_wise_datalist", dbconnect.getConnection());
        adp.SelectCommand.CommandType = CommandType.StoredProcedure;
        adp.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
        adp.SelectCommand.Parameters.Add("@cid", SqlDbType.BigInt).Value = CID;

        adp.Fill(dt);

        if (dt.Rows.Count > 0)
        {
            custdata = dt.Rows[0]["Emailid"].ToString() + "," + dt.Rows[0]["Mobile_no"].ToString() + "," + dt.Rows[0]["CAddr"].ToString() + "," + dt.Rows[0]["stateCountry"].ToString();
        }
        return custdata;
    }
    #endregion
}
