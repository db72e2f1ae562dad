/*
 * Runs a project-planning page where a signed-in user picks a client, a project, a main stage and
 * a sub stage, then adds tasks (sub-sub stages) by hand or from an uploaded Excel sheet, and
 * edits, soft-deletes or reassigns them in a grid. Instance fields do not survive postbacks, so on
 * every request Page_Load reads the designation, user id and employee id from the session and
 * restores the project id from a hidden field, before any control event runs. The "Director"
 * designation widens the lists and changes how tasks are assigned. Static web methods serve client
 * script: they add and edit main stages and sub stages, work out end dates that skip weekly off
 * days and holidays, and return an HTML plan table or XML employee lists, several of them first
 * comparing the posted user id with the session's. Most SQL is built as text with numeric inputs
 * passed through to_sql_number, while stage inserts and updates go through stored procedures with
 * typed parameters.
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
using System.IO;
using System.Web.SessionState;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using System.Web.Services;
using AjaxControlToolkit;
using ExcelDataReader;

public partial class html_ProjectPlanningM : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Shared by the instance methods that call stored procedures. Each caller opens it just before
    /// executing and closes it afterwards, and btninsert_stages_Click disposes it in its finally
    /// block.
    /// </summary>
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);

    /// <summary>
    /// Scratch table reused by most handlers and helpers, Count_working_Days included. Any query
    /// stored here replaces the earlier result, so code still walking earlier rows relies on
    /// foreach keeping the collection it started with.
    /// </summary>
    public DataTable dt = null;
    private SqlDataReader dr;
    private SqlCommand cmd = null;
    private int User_id;
    /// <summary>
    /// Static, so one value is shared by every request and every user of this page;
    /// convert_month_years_indays is what writes it.
    /// </summary>
    private static int total_ass_days = 0;
    /// <summary>
    /// Current project id as text. Page_Load restores it from hf_prid, and the project drop-down
    /// handlers set it again.
    /// </summary>
    public string prid;
    /// <summary>
    /// Signed-in employee id taken from Session["EID"], filled again on every request in Page_Load.
    /// </summary>
    public int empid;
    private string sdate;
    private string endate;
    private string query_prid;
    private DateTime sdatedd;
    private DateTime enddate;
    /// <summary>
    /// Separate connection used only by Import_To_Grid for the bulk copy and its follow-up
    /// commands.
    /// </summary>
    private SqlConnection cn = new SqlConnection();
    /// <summary>
    /// Designation read from EmployeeMaster on every request. The value "Director" switches button
    /// visibility, project lists, employee lists and task assignment in many handlers.
    /// </summary>
    private string designation;

    /// <summary>
    /// Row-numbering state for GridView1_RowDataBound: the current main-stage number, the last main
    /// stage id seen and the next sub-stage letter. Each request creates a new page instance, so
    /// numbering starts again at 1, "" and 'A'.
    /// </summary>
    private int sub_srno_print = 1;
    private string p_id = "";
    private string check_pre_sub_id = "";
    private char ch1 = 'A';
    ArrayList arr = new ArrayList();
    public string show_plan = "";

    /// <summary>
    /// Turns text into a whole number before it is spliced into SQL. long.TryParse leaves 0 when it
    /// fails, so "42" stays "42" and " 42 " becomes "42", while "12a", null, "" and values outside
    /// the long range all become "0".
    /// </summary>
    private static string to_sql_number(string value)
    {
        long number;
        long.TryParse(value, out number);
        return number.ToString();
    }

    /// <summary>
    /// Runs before every control event handler on each request, so the fields it sets (designation,
    /// User_id, empid, prid) are the values the handlers of the same postback see. The one-time
    /// setup runs only when IsPostBack is false.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                // Both session keys must be present, or the user is sent to the start page before
                // any query runs.
                if (((Session["Admin"] == null) || (Session["User_id"] == null)))
                {
                    Response.Redirect("~/index.aspx");
                }

                designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Session["EID"].ToString());

                // A Director gets the main-stage and admin buttons and loses the no-stage option.
                // Everyone else gets Button4 and keeps the no-stage controls.
                if (designation == "Director")
                {
                    btn_addmainstages.Visible = true;
                    Button3.Visible = true;
                    btn_home_admin.Visible = true;
                    Button4.Visible = false;
                    chk_no_stage.Visible = false;
                    div_other_stage_option.Visible = false;
                }
                else
                {
                    Button3.Visible = true;
                    btn_addmainstages.Visible = false;
                    btn_home_admin.Visible = false;
                    Button4.Visible = true;
                }

                // User_id has to be set before the binding calls below, because each of them
                // filters by it and the field is 0 until here.
                User_id = int.Parse(Session["User_id"].ToString());

                hf_user_id.Value = User_id.ToString();
                // Each list gets a "-Select-" item at index 0 whose value is the same text. Later
                // Convert.ToInt32 calls throw on it, and that is how several handlers refuse to go
                // on while nothing real is chosen.
                ddl_client.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-"));
                ddl_projectclientwise.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-"));
                DropDownList1.Items.Insert(0, new ListItem("-Select-"));
                ddl_projectmain_stage.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-"));
                Bind_Project_Manager();

                // empid is set here for the first-load binding; it is set again below for
                // postbacks.
                if ((Session["Admin"] != null) && (Session["EID"] != null))
                {
                    empid = System.Convert.ToInt32(Session["EID"].ToString());
                }

                bind_client_name_drop_down();

                CommonClass common = new CommonClass();

                // The client list comes from CommonClass and is bound only when it has rows;
                // otherwise ddl_client keeps just its placeholder.
                DataTable dtt = common.client_info_datalis(Session["EID"].ToString(), Session["User_id"].ToString());

                if ((dtt.Rows.Count > 0))
                {
                    this.ddl_client.DataSource = dtt;
                    this.ddl_client.DataBind();
                }

                // All three panels start hidden. The top buttons (btn_addmainstages, Button2,
                // btn_projectPlan) each reveal one of them.
                pnl_show_main_stage.Visible = false;
                pnl_substage.Visible = false;
                pnl_gridview_display.Visible = false;
                // The main-stage manager list is filled once here with active employees of the
                // user.
                fillDropdownList(ddl_main_stage_manager);
            }

            // Fields are not kept between postbacks, so the designation is read again on every
            // request and not only on the first load.
            designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Session["EID"].ToString());

            query_prid = Request.QueryString["PrID"];

            // hf_prid carries the chosen project across postbacks. It goes through to_sql_number,
            // so a non-numeric value becomes "0".
            if (!(hf_prid.Value == ""))
            {
                prid = to_sql_number(hf_prid.Value);
            }

            // Set on every request because the event handlers that follow Page_Load filter by
            // these ids.
            User_id = int.Parse(Session["User_id"].ToString());
            empid = System.Convert.ToInt32(Session["EID"].ToString());
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Fills DropDownList1 with the user's clients, without duplicates and sorted by name. With no
    /// rows the list keeps only its placeholder.
    /// </summary>
    public void bind_client_name_drop_down()
    {
        string str = "SELECT distinct CID,CName FROM ClientMaster where user_id='" + User_id + "' order by CName asc";
        DataTable dt = dbconnect.getData(str);
        if (dt.Rows.Count > 0)
        {
            DropDownList1.DataSource = dt;
            DropDownList1.DataBind();
        }
    }

    /// <summary>
    /// Loads the tasks of one sub stage that are not marked deleted. Dates are also returned as
    /// dd-mm-yyyy text (style 105). Employee names are joined with FOR XML PATH, and
    /// SUBSTRING(...,2,1000) drops the first character of the leading ", " and keeps at most 1000
    /// characters. Rows with status_delete = 1 stay hidden, which is how
    /// gv_palnningdeatils_RowDeleting removes them from view. Every task-grid handler calls this to
    /// rebind.
    /// </summary>
    public void Bind_palning_dateils(string project_id, string stage_id)
    {
        try
        {
            // The approval button is hidden each time the grid is rebound.
            btn_send_project_for_approval.Visible = false;
            string str = "SELECT ROW_NUMBER()OVER(ORDER BY substage_id DESC) AS Row, [sub_sub_stage_desc], CONVERT(CHAR(10),start_date,105) AS startdate_DATE,[start_date],"
            + "CONVERT(CHAR(10),PDC_date,105) AS pdc1_DATE, [PDC_date], [total_days],per_stage_cost as mainstage_cost ,[per_stage_cost], [subsubstage_percentages],subsubstage_id,total_time,substage_id "
            + " , substring((Select  ', '+e.EName  AS [text()] From task_employee_info a,EmployeeMaster e Where P.subsubstage_id=a.Sub_stage_id and e.EID =a.emp_id ORDER BY a.emp_id  For XML PATH ('')), 2, 1000)as ename "
            + " FROM [Project_Sub_sub_stage] p where user_id=" + User_id + " and  prid=" + to_sql_number(project_id) + " and substage_id=" + to_sql_number(stage_id) + " and (status_delete=0 or  status_delete is null) ";

            dt = dbconnect.getData(str);

            gv_palnningdeatils.DataSource = dt;
            gv_palnningdeatils.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Loads the user's active project managers into the shared dt. Nothing is bound here, so the
    /// rows last only until the next query replaces dt.
    /// </summary>
    public void Bind_Project_Manager()
    {
        try
        {
            string qry = "SELECT EID,Ename from EmployeeMaster where  Designation='Project Manager' and  user_id=" + User_id + " and  working_status=1";
            this.dt = dbconnect.getData(qry);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Adds tasks to the chosen sub stage either from an uploaded sheet or from the manual form.
    /// Each path has its own try, so a failure is logged and a message left instead of the request
    /// ending.
    /// </summary>
    protected void btninsert_stages_Click(object sender, EventArgs e)
    {
        try
        {
            string filename = "";
            string ext;
            string folderPath;
            string statu;
            string outStr;

            if (rb_upload_ExcelSheet.Checked == true)
            {
                if ((FileUpload1.HasFile == true))
                {
                    try
                    {
                        filename = System.IO.Path.GetFileName(FileUpload1.PostedFile.FileName);
                        ext = System.IO.Path.GetExtension(FileUpload1.PostedFile.FileName);
                        // The extension test is case-sensitive, so a file named with ".XLSX" is
                        // refused with the message below.
                        if (ext != ".xls" && ext != ".xlsx")
                        {
                            lbl_message.Text = "Please upload an Excel sheet (.xls, .xlsx).";
                            return;
                        }
                        folderPath = ConfigurationManager.AppSettings["FolderPath"];

                        bool status = true;
                        // status is fixed to true, so Import_To_Grid always treats the first sheet
                        // row as a header.
                        statu = (status ? "Yes" : "No");
                        // The file is saved under the configured folder with its uploaded name.
                        // Another upload with the same name is saved to the same path.
                        outStr = Server.MapPath(folderPath + filename);
                        FileUpload1.SaveAs(outStr);
                        Import_To_Grid(outStr, ext, statu);
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.write(ex);
                        lbl_message.Text = "Data not submited.";
                    }

                }
            }
            else {
                try
                {
                    // Each Convert.ToInt32 throws FormatException while a "-Select-" placeholder
                    // is chosen. The outer catch logs it and nothing is inserted.
                    int cid = System.Convert.ToInt32(ddl_client.SelectedValue.ToString());
                    int proid = System.Convert.ToInt32(ddl_projectclientwise.SelectedValue.ToString());
                    int main_stage_id = System.Convert.ToInt32(ddl_projectmain_stage.SelectedValue.ToString());
                    // These two results are discarded. The calls only make the same placeholder
                    // check on the main stage and the sub stage.
                    System.Convert.ToInt32(ddl_projectmain_stage.SelectedValue.ToString());
                    System.Convert.ToInt32(ddlsubstage.SelectedValue.ToString());
                    string sdate;
                    string endate;

                    // The typed date is dd/MM/yyyy. It is rewritten as MM/dd/yyyy text, so day and
                    // month swap places, and that text is what the DateTime parameters receive.
                    DateTime dt = DateTime.ParseExact(txtstartDate.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    sdate = dt.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

                    DateTime dt1 = DateTime.ParseExact(txt_pdcdate.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    endate = dt1.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

                    int project_manager_id = 0;
                    decimal pstage_cost = 0;
                    // A day count that is not a whole number throws here and is logged by the
                    // catch below.
                    int total_days = System.Convert.ToInt32(txt_total_days.Text);
                    // An empty cost box means cost 0. Any other non-numeric text makes
                    // Convert.ToDecimal throw.
                    if ((this.txt_per_stageCost.Text == ""))
                    {
                        pstage_cost = 0;
                    }
                    else
                    {
                        pstage_cost = System.Convert.ToDecimal(this.txt_per_stageCost.Text);
                    }
                    // SelectedValue is the first selected employee and goes to @EMPid. The loop
                    // after the insert links every selected employee.
                    if (!(this.ddl_employee.SelectedValue == ""))
                    {
                        int emp_id;
                        emp_id = System.Convert.ToInt32(ddl_employee.SelectedValue.ToString());
                        try
                        {
                            string qry;
                            string stat;
                            int status;
                            int result;
                            // Project plan-approval flag: "0" gives send_for_approval 0, and
                            // anything else, including an empty result, gives 1.
                            qry = "select P_plan_approval from Project_master where prid=" + prid;
                            stat = dbconnect.ExecScal(qry);
                            status = 0;
                            if ((stat == "0"))
                            {
                                status = 0;
                            }
                            else
                            {
                                status = 1;
                            }
                            // The procedure returns the new task id through the @result output
                            // parameter. The row count from ExecuteNonQuery decides success.
                            cmd = new SqlCommand("sp_insert_sub _sub_stage", this.con);
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@cid", SqlDbType.Int).Value = cid;
                            cmd.Parameters.Add("@Prid", SqlDbType.Int).Value = proid;
                            cmd.Parameters.Add("@Mainstage_ID", SqlDbType.Int).Value = main_stage_id;
                            cmd.Parameters.Add("@substage_id", SqlDbType.Int).Value = this.ddlsubstage.SelectedValue; ;
                            cmd.Parameters.Add("@sub_sub_stage_desc", SqlDbType.VarChar).Value = this.txt_substagedetails.Text;
                            cmd.Parameters.Add("@start_date", SqlDbType.DateTime).Value = sdate;
                            cmd.Parameters.Add("@PDC_date", SqlDbType.DateTime).Value = endate;
                            cmd.Parameters.Add("@manager_id", SqlDbType.Int).Value = project_manager_id;
                            cmd.Parameters.Add("@total_days", SqlDbType.Int).Value = total_days;
                            cmd.Parameters.Add("@per_stage_cost", SqlDbType.Decimal).Value = pstage_cost;
                            cmd.Parameters.Add("@EMPid", SqlDbType.Int).Value = emp_id;
                            // Percentage and clock times are sent as fixed zero values. Only the
                            // minutes and the day/hour unit come from the form.
                            cmd.Parameters.Add("@subsubstage_percentages", SqlDbType.Decimal).Value = "0";
                            cmd.Parameters.Add("@User_id", SqlDbType.Int).Value = User_id;
                            cmd.Parameters.Add("@send_for_approval", SqlDbType.Int).Value = status;
                            cmd.Parameters.Add("@start_time", SqlDbType.VarChar).Value = "0";
                            cmd.Parameters.Add("@end_time", SqlDbType.VarChar).Value = "0";
                            cmd.Parameters.Add("@total_time", SqlDbType.VarChar).Value = txt__time_Minutes.Text;
                            cmd.Parameters.Add("@days_hrs", SqlDbType.VarChar).Value = ddl_type_day_hrs.SelectedItem.Value;
                            cmd.Parameters.Add("@result", SqlDbType.BigInt).Direction = ParameterDirection.Output;
                            con.Open();
                            result = cmd.ExecuteNonQuery();
                            con.Close();
                            if (result > 0)
                            {
                                ddl_type_day_hrs.ClearSelection();
                                // New task id, used below to link each selected employee in
                                // task_employee_info.
                                int Sub_stage_id = int.Parse(cmd.Parameters["@result"].Value.ToString());

                                this.dt = new DataTable();

                                // Each selected item gets its own link row, so a task can have
                                // several employees. The first of them also went into @EMPid.
                                foreach (ListItem li in ddl_employee.Items)
                                {

                                    if (li.Selected == true)
                                    {
                                        emp_id = int.Parse(li.Value);
                                        string emp_qry = "insert into task_employee_info(Sub_stage_id,emp_id,user_id,prid) values(" + Sub_stage_id + "," + emp_id + "," + User_id + "," + proid + ")";
                                        dbconnect.ExecuteNonQuery(emp_qry);
                                    }

                                }
                                lbl_message.Text = "Data submited successfully.";
                                this.ddl_employee.ClearSelection();
                                this.con.Close();
                                // The form is cleared and the grid rebound for the same project
                                // and sub stage, so the new task shows at once.
                                clearAll();
                                p_id = this.ddl_projectclientwise.SelectedValue.ToString();
                                Bind_palning_dateils(this.p_id, this.ddlsubstage.SelectedItem.Value);
                            }
                            else
                            {
                                lbl_message.Text = "Data not submited.";
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.write(ex);
                        }
                        finally
                        {
                            // The finally disposes the page's shared connection, so this.con is
                            // not reused later in this request.
                            con.Close();
                            con.Dispose();
                        }
                    }
                    else
                    {
                        lbl_message.Text = "Please select employee.";
                    }

                }
                catch (Exception ex)
                {
                    ErrorLog.write(ex);
                }
            }            
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Loads the first sheet into Task_list_upload_temp, removes unusable rows, inserts each
    /// remaining row as a task through add_task_details, then empties the staging table. The order
    /// matters. Rows missing compulsory fields, and duplicates of tasks already in the sub stage,
    /// are deleted from staging before anything is inserted, and the messages report those
    /// deletions separately from the upload count.
    /// </summary>
    private void Import_To_Grid(string FilePath, string Extension, string isHDR)
    {
        string code = "";
        cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString; cn.Open();

        {

            string excle_task_list = "";
            // The first sheet is read with ExcelDataReader (Mono has no Jet/ACE OleDb provider); its first row is the header.
            IExcelDataReader dr1 = null;
            // Only .xls and .xlsx reach this method, because btninsert_stages_Click refuses other
            // extensions. Any other value would leave dr1 null.
            switch (Extension)
            {
                case ".xls": //Excel 97-03
                    dr1 = ExcelReaderFactory.CreateBinaryReader(File.OpenRead(FilePath));
                    break;
                case ".xlsx": //Excel 07
                    dr1 = ExcelReaderFactory.CreateOpenXmlReader(File.OpenRead(FilePath));
                    break;
            }
            // One Read moves past the header row, so WriteToServer starts at the first data row.
            if (isHDR == "Yes") dr1.Read();
            DataTable dt = new DataTable();
            int count = 0;

            try
            {
                int err_code = 0;

                // No column mappings are set, so SqlBulkCopy maps by position. The sheet's columns
                // must be in the same order as the staging table's columns.
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(cn))
                {
                    bulkCopy.ColumnMappings.Clear();

                    bulkCopy.DestinationTableName = "Task_list_upload_temp";
                    bulkCopy.WriteToServer(dr1);
                    dr1.Close();
                    // cn is closed right after the copy and reopened around each later command.
                    cn.Close();
                }

                string tab = "";
                // Rows without a task name or minutes are removed. ExecuteNonQuery returns how
                // many went, so three blank rows give "3" in the message; zero shows nothing.
                string sql_sp = "delete from Task_list_upload_temp where Task_name is null or Task_time_m is null";
                cn.Open();
                SqlCommand cmd = new SqlCommand(sql_sp, cn);
                SqlDataAdapter ad = new SqlDataAdapter(cmd);
                object val = cmd.ExecuteNonQuery();
                cn.Close();
                if ((val != null) && (val.ToString() != "0"))
                {
                    tab = "- <b>" + val.ToString() + "</b> number(s) of rows deleted as they do not have values in compulsory fields which are given above";
                    lbl_delete_records_msg.Text = tab;
                }


                // The duplicate check runs only when tasks go to a real sub stage, and only if
                // that sub stage already has tasks.
                if (chk_no_stage.Checked == false)
                {
                    string check_substage_have_task = dbconnect.ExecScal("select COUNT(substage_id) from Project_sub_sub_stage where substage_id=" + to_sql_number(ddlsubstage.SelectedValue) + "");

                    if (check_substage_have_task != "0")
                    {
                        DataTable excle_dt = dbconnect.getData("select ID,Task_name,Task_time_m from Task_list_upload_temp");

                        // An uploaded row whose name matches an existing task of this sub stage
                        // and user is deleted from staging, counted in err_code and its name
                        // appended to code. Two matches named Design and Testing give err_code 2
                        // and "Design, Testing, ".
                        foreach (DataRow dr in excle_dt.Rows)
                        {
                            // Quotes in the task name are doubled so the name stays inside the SQL
                            // string literal.
                            excle_task_list = "select substage_id from Project_sub_sub_stage where [sub_Sub_stage_desc]='" + dr[1].ToString().Replace("'", "''") + "' and substage_id=" + to_sql_number(ddlsubstage.SelectedValue) + " and user_id=" + User_id;
                            cn.Open();
                            SqlCommand cmd1 = new SqlCommand(excle_task_list, cn);
                            object val1 = cmd1.ExecuteScalar();
                            cn.Close();
                            if ((val1 != null))
                            {
                                dbconnect.ExecuteNonQuery("delete from Task_list_upload_temp where ID='" + dr[0].ToString().Replace("'", "''") + "'");
                                err_code++;
                                code += dr[1].ToString() + ", ";
                            }

                        }
                    }

                    if (code != "")
                    {
                        lblCustDeleted.Text = "- Following Task already exist so deleted from file (Number(s) of rows - <b>" + err_code + "</b>) :";
                        lbl_taskName.Text = code;
                    }

                }

                // Same approval-to-status rule as the manual path: "0" gives 0, anything else
                // gives 1.
                string qry = "select P_plan_approval from Project_master where prid=" + prid;
                string stat = dbconnect.ExecScal(qry);
                int status = 0;
                if (stat == "0")
                {
                    status = 0;
                }
                else
                {
                    status = 1;
                }

                // Only rows that survived both removals are read back for insertion.
                dt = dbconnect.getData("select ID,Task_name,Task_time_m,task_date,task_end from Task_list_upload_temp");
                if ((dt.Rows.Count > 0))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string taskname = dr["Task_name"].ToString();
                        string sdate = dr["task_date"].ToString();
                        string endate = dr["task_end"].ToString();
                        string timem = dr["Task_time_m"].ToString();
                        // Empty minutes become 0. Text that is not an integer throws, which sends
                        // control to the catch and stops the loop.
                        if (timem == "")
                        {
                            timem = "0";
                        }
                        int totalm = Convert.ToInt32(timem);
                        // add_task_details rethrows on failure, so one failing row ends the
                        // import. Rows already inserted stay, and count tells the user how many
                        // got in.
                        add_task_details(taskname, sdate, endate, status, totalm.ToString(), empid);
                        ++count;
                    }

                    this.ddl_employee.ClearSelection();
                    lbl_message.Text = "<b>" + count.ToString() + "</b> number(s) of rows successfully uploaded.";
                    // The staging table is emptied after success, and again in the catch after
                    // failure, so the next upload starts with no leftover rows.
                    dbconnect.ExecuteNonQuery("truncate table Task_list_upload_temp");
                }

            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
                lbl_message.Text = "Data not submited." + (count > 0 ? " Only the first <b>" + count.ToString() + "</b> number(s) of rows were uploaded." : "");
                dbconnect.ExecuteNonQuery("truncate table Task_list_upload_temp");
            }

        }
    }

    /// <summary>
    /// Blanks the manual task form and the sub-stage popup fields. The main-stage popup fields are
    /// cleared by clearAll_main_stage_add_from instead.
    /// </summary>
    public void clearAll()
    {
        this.txt_substagedetails.Text = "";
        this.txtstartDate.Text = "";
        this.txt_pdcdate.Text = "";
        this.txt_total_days.Text = "";
        this.txt_per_stageCost.Text = "";
        this.txtstartdate11.Text = "";
        this.Dayscount.Text = "";
        this.txt_substage.Text = "";
        this.txtDate11.Text = "";
        this.txtCost.Text = "";
        this.txt__time_Minutes.Text = "";
    }

    /// <summary>
    /// Inserts one uploaded task through the same procedure as the manual path, with a fixed day
    /// count of 1, cost 0 and unit "Minutes". Client, project and main stage are read from the
    /// drop-downs, so they must still be selected during the upload postback. On error it logs,
    /// closes the connection and rethrows, so Import_To_Grid can stop and report the count.
    /// </summary>
    public void add_task_details(string sub_sub_stage_desc, string start_date, string PDC_date, int send_for_approval, string Time_m, int empid)
    {
        try
        {
            cmd = new SqlCommand("sp_insert_sub _sub_stage", this.con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@cid", SqlDbType.Int).Value = this.ddl_client.SelectedValue;
            cmd.Parameters.Add("@Prid", SqlDbType.Int).Value = this.ddl_projectclientwise.SelectedValue;
            cmd.Parameters.Add("@Mainstage_ID", SqlDbType.Int).Value = this.ddl_projectmain_stage.SelectedValue;

            // A Director's task goes to the selected sub stage and is credited to the first
            // selected employee. If none is selected, empid keeps the value passed in.
            if (designation == "Director")
            {
                cmd.Parameters.Add("@substage_id", SqlDbType.Int).Value = this.ddlsubstage.SelectedValue;
                
                foreach (ListItem li in ddl_employee.Items)
                {

                    if (li.Selected == true)
                    {
                        empid = int.Parse(li.Value);
                        break;
                    }

                }
            }
            else
            {
                // Other users may file tasks with no sub stage; a ticked chk_no_stage sends
                // substage id 0.
                if (chk_no_stage.Checked == true)
                {
                    cmd.Parameters.Add("@substage_id", SqlDbType.Int).Value = 0;
                }
                else
                {
                    cmd.Parameters.Add("@substage_id", SqlDbType.Int).Value = this.ddlsubstage.SelectedValue;
                }
                
            }

            cmd.Parameters.Add("@sub_sub_stage_desc", SqlDbType.VarChar).Value = sub_sub_stage_desc;
            cmd.Parameters.Add("@start_date", SqlDbType.DateTime).Value = start_date;
            cmd.Parameters.Add("@PDC_date", SqlDbType.DateTime).Value = PDC_date;
            // The same id is sent as both the manager and the employee of the task.
            cmd.Parameters.Add("@manager_id", SqlDbType.Int).Value = empid;
            cmd.Parameters.Add("@total_days", SqlDbType.Int).Value = 1;
            cmd.Parameters.Add("@per_stage_cost", SqlDbType.Decimal).Value = 0;
            cmd.Parameters.Add("@EMPid", SqlDbType.Int).Value = empid;
            cmd.Parameters.Add("@subsubstage_percentages", SqlDbType.Decimal).Value = 0;
            cmd.Parameters.Add("@User_id", SqlDbType.Int).Value = User_id;
            cmd.Parameters.Add("@send_for_approval", SqlDbType.Int).Value = send_for_approval;
            cmd.Parameters.Add("@start_time", SqlDbType.VarChar).Value = 0;
            cmd.Parameters.Add("@end_time", SqlDbType.VarChar).Value = 0;
            cmd.Parameters.Add("@total_time", SqlDbType.VarChar).Value = Time_m;
            cmd.Parameters.Add("@days_hrs", SqlDbType.VarChar).Value = "Minutes";
            cmd.Parameters.Add("@result", SqlDbType.BigInt).Direction = ParameterDirection.Output;
            con.Open();
            int result = cmd.ExecuteNonQuery();
            con.Close();

            if (result > 0)
            {
                int Sub_stage_id = int.Parse(cmd.Parameters["@result"].Value.ToString());

                // For a Director, each selected employee gets a link row flagged admin_added_task
                // = 1, and the task is marked approved. The update is sent again with every
                // employee's batch.
                if (designation == "Director")
                {
                    foreach (ListItem li in ddl_employee.Items)
                    {

                        if (li.Selected == true)
                        {
                            empid = int.Parse(li.Value);                            
                            string emp_qry = "update Project_sub_sub_stage set approved_sub_sub_stage=1 where subsubstage_id=" + Sub_stage_id + "; insert into task_employee_info(Sub_stage_id,emp_id,user_id,prid,admin_added_task) values(" + Sub_stage_id + "," + empid + "," + User_id + "," + to_sql_number(ddl_projectclientwise.SelectedValue) + ",1)";
                            dbconnect.ExecuteNonQuery(emp_qry);
                        }

                    }
                }
                else
                {
                    // For other users the task is linked only to the employee id passed in, which
                    // Import_To_Grid supplies as the signed-in empid.
                    string emp_qry = "insert into task_employee_info(Sub_stage_id,emp_id,user_id,prid) values(" + Sub_stage_id + "," + empid + "," + User_id + "," + to_sql_number(ddl_projectclientwise.SelectedValue) + ")";
                    dbconnect.ExecuteNonQuery(emp_qry);
                }
                
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
            con.Close();
            throw;
        }
    }

    /// <summary>
    /// Refills the project list for the chosen client with active projects whose plan is approved.
    /// A Director sees all of them; others see only projects where they are assigned to some sub
    /// stage in Sub_stage_employee_info. designation, User_id and empid were set by Page_Load
    /// earlier in this same postback.
    /// </summary>
    protected void ddl_client_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            lbl_message.Text = "";
            this.lbl_total_days_msg.Text = "";
            this.ddl_projectclientwise.Items.Clear();
            this.ddl_projectclientwise.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-"));
            // If the placeholder is chosen again, this conversion throws. The catch logs it and
            // the list keeps only "-Select-".
            int cid = System.Convert.ToInt32(this.ddl_client.SelectedValue.ToString());


            string temp_qry_per = "";



            if (designation == "Director")
            {
                temp_qry_per = "SELECT distinct pm.PrID, pm.PName FROM Project_master pm inner join Sub_stage_employee_info ss on ss.prid=pm.PrID WHERE pm.c_id=" + cid + " and pm.user_id=" + User_id + "  and pm.project_status=1 and pm.P_plan_approval=1 ";
            }
            else
            {
                temp_qry_per = "SELECT distinct pm.PrID, pm.PName FROM Project_master pm inner join Sub_stage_employee_info ss on ss.prid=pm.PrID WHERE pm.c_id=" + cid + " and pm.user_id=" + User_id + " and ss.emp_id=" + empid + " and pm.project_status=1 and pm.P_plan_approval=1 ";
            }

            dt = dbconnect.getData(temp_qry_per);

            // distinct in the query folds the join, which yields one row per sub-stage assignment,
            // back to one row per project.
            if (dt.Rows.Count > 0)
            {
                this.ddl_projectclientwise.DataSource = dt;
                this.ddl_projectclientwise.DataBind();
            }
            else
            {
                ddl_projectclientwise.Items.Clear();
                ddl_projectclientwise.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-"));
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Works out a task's end date from its start date and day count, pushes it past Sundays and
    /// holidays, and allows the save only if the task ends no later than its sub stage. Example: 7
    /// days from a Monday give the following Sunday; that span holds one Sunday, so the end moves
    /// one day to Monday.
    /// </summary>
    protected void txt_total_days_TextChanged(object sender, EventArgs e)
    {
        try
        {
            lbl_message.Text = "";
            // The results are discarded. The conversions only throw while a placeholder or a
            // non-numeric day count is still in place.
            System.Convert.ToInt32(this.ddl_client.SelectedValue.ToString());
            System.Convert.ToInt32(this.ddl_projectclientwise.SelectedValue.ToString());
            System.Convert.ToInt32(this.ddl_projectmain_stage.SelectedValue.ToString());
            System.Convert.ToInt32(txt_total_days.Text);

            string startdate3;
            DateTime sdatedd;
            DateTime enddate;
            int countedSundays;
            DateTime d = DateTime.ParseExact(this.txtstartDate.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            startdate3 = d.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            sdatedd = System.Convert.ToDateTime(startdate3);
            enddate = sdatedd.AddDays(System.Convert.ToDouble(this.txt_total_days.Text) - 1);
            // This first, unextended date is what stays in the box when the limit check below
            // fails.
            this.txt_pdcdate.Text = enddate.ToString("dd/MM/yyyy");
            countedSundays = Count_Sunday_Days(startdate3, enddate.ToString("MM/dd/yyyy"));

            // Only holidays that start inside the task span are fetched.
            this.dt = dbconnect.getData("select FromDate,ToDate,Type from HolidayMaster where user_id=" + User_id + " and FromDate between '" + sdatedd.ToShortDateString() + "' and '" + enddate.ToShortDateString() + "' ");
            string spdt = "";
            string epdt = "";
            string type = "";
            if ((dt.Rows.Count > 0))
            {

                foreach (DataRow dr in dt.Rows)
                {
                    type = dr["Type"].ToString();

                    spdt = dr["FromDate"].ToString();
                    epdt = dr["ToDate"].ToString();

                    // A "Single" holiday adds one day. A "Multiple" holiday adds its days that
                    // fall on none of the weekly off days, through Count_working_Days.
                    if (type == "Single")
                    {
                        countedSundays += 1;
                    }
                    else if (type == "Multiple")
                    {
                        countedSundays += Count_working_Days(spdt, epdt);
                    }

                }

            }

            enddate = enddate.AddDays(countedSundays);
            // If the sub-stage lookup below finds nothing or fails, pdcdat stays
            // DateTime.MinValue. Every end date is then too late and the save button is disabled.
            DateTime pdcdat = new DateTime();

            try
            {
                // CONVERT style 103 returns the sub stage's end as dd/mm/yyyy text, which matches
                // the ParseExact pattern below.
                string qry = "select  CONVERT(char(10),PDC_date,103)as PDC_date  from Project_Sub_stages where prid=" + prid + " and substage_id=" + to_sql_number(ddlsubstage.SelectedValue);
                dt = dbconnect.getData(qry);
                if (dt.Rows.Count > 0)
                {
                    string pd = dt.Rows[0]["PDC_date"].ToString();
                    string dmin = DateTime.ParseExact(pd, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    pdcdat = Convert.ToDateTime(dmin);
                }
            }
            catch (Exception)
            {
            }

            // Equal dates pass, so a task may end on the sub stage's own end date.
            if (enddate <= pdcdat)
            {
                this.btninsert_stages.Enabled = true;
                this.txt_pdcdate.Text = enddate.ToString("dd/MM/yyyy");
                lbl_total_days_msg.Text = "";
            }
            else
            {
                this.btninsert_stages.Enabled = false;
                this.lbl_total_days_msg.Visible = true;
                this.lbl_total_days_msg.Text = "You have entered task end date greater than stage end date.";
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Counts Sundays from fromDate to toDate with both ends included, stepping one day at a time.
    /// Monday to the next Monday is 8 days with 1 Sunday; a start after the end gives 0. Both
    /// strings are parsed by Convert.ToDateTime in the current culture.
    /// </summary>
    public int Count_Sunday_Days(string fromDate, string toDate)
    {
        int countedSundays = 0;

        for (DateTime iterateDate = System.Convert.ToDateTime(fromDate); DateTime.Compare(iterateDate, System.Convert.ToDateTime(toDate)) <= 0; iterateDate = iterateDate.AddDays(1))
        {
            if (iterateDate.DayOfWeek == DayOfWeek.Sunday)
            {
                countedSundays++;
            }
        }
        return countedSundays;
    }
    /// <summary>
    /// Counts the days of a holiday span that fall on none of the user's "All Week" weekly off
    /// days, and overwrites the shared dt. Each off-day row counts the span's days that are not on
    /// its weekday, and the correction at the end removes the overcount. Example: a
    /// Monday–Wednesday holiday with Saturday and Sunday off gives 3 + 3 = 6, then 6 − (2 − 1) × 3
    /// = 3. With no off-day rows nothing is counted, and the correction adds the full span length.
    /// </summary>
    public int Count_working_Days(string fromDate, string toDate)
    {
        int countedSundays = 0;
        DateTime sdate = Convert.ToDateTime(fromDate);
        DateTime edate = Convert.ToDateTime(toDate);

        DateTime first_day;
        first_day = sdate;
        string str_holiday = "select day from tb_holiday_setting where week_no='All Week' and user_id=" + User_id;

        this.dt = dbconnect.getData(str_holiday);

        if ((dt.Rows.Count > 0))
        {

            foreach (DataRow dr in dt.Rows)
            {
                // The start is reset for each off-day row, because the inner loop leaves sdate
                // past the end.
                sdate = first_day;

                string day = dr[0].ToString();

                for (; DateTime.Compare(sdate, edate) <= 0; sdate = sdate.AddDays(1))
                {

                    if (day == "Sunday")
                    {
                        if (sdate.DayOfWeek != DayOfWeek.Sunday)
                        {
                            countedSundays++;
                        }
                    }
                    else if (day == "Monday")
                    {
                        if (sdate.DayOfWeek != DayOfWeek.Monday)
                        {
                            countedSundays++;
                        }
                    }
                    else if (day == "Tuesday")
                    {
                        if (sdate.DayOfWeek != DayOfWeek.Tuesday)
                        {
                            countedSundays++;
                        }
                    }
                    else if (day == "Wednesday")
                    {
                        if (sdate.DayOfWeek != DayOfWeek.Wednesday)
                        {
                            countedSundays++;
                        }
                    }
                    else if (day == "Thursday")
                    {
                        if (sdate.DayOfWeek != DayOfWeek.Thursday)
                        {
                            countedSundays++;
                        }
                    }
                    else if (day == "Friday")
                    {
                        if (sdate.DayOfWeek != DayOfWeek.Friday)
                        {
                            countedSundays++;
                        }
                    }
                    else if (day == "Saturday")
                    {
                        if (sdate.DayOfWeek != DayOfWeek.Saturday)
                        {
                            countedSundays++;
                        }
                    }

                }
            }
        }
        // each weekly-off day above counted the holiday's days not on it; less all but one holiday length, that leaves the days on none of them
        countedSundays -= (dt.Rows.Count - 1) * ((edate - first_day).Days + 1);

        return countedSundays;
    }

    /// <summary>
    /// Leaves edit mode by setting EditIndex to -1, then rebinds so the row shows its read-only
    /// template.
    /// </summary>
    protected void gv_palnningdeatils_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        gv_palnningdeatils.EditIndex = -1;
        Bind_palning_dateils(this.ddl_projectclientwise.SelectedValue.ToString(), this.ddlsubstage.SelectedItem.Value);
    }
    /// <summary>
    /// Puts the row into edit mode and ticks the employees already linked to that task.
    /// </summary>
    protected void gv_palnningdeatils_RowEditing(object sender, GridViewEditEventArgs e)
    {
        try
        {
            lbl_message.Text = "";
            this.gv_palnningdeatils.EditIndex = e.NewEditIndex;

            // Rebinding after setting EditIndex creates the edit template, so the FindControl
            // calls below can find its checkbox list and id label.
            Bind_palning_dateils(this.ddl_projectclientwise.SelectedValue.ToString(), this.ddlsubstage.SelectedItem.Value);

            CheckBoxList multi_checkbox = (CheckBoxList)gv_palnningdeatils.Rows[e.NewEditIndex].FindControl("chk_employee_list");
            Label lbl_Stage_id = (Label)gv_palnningdeatils.Rows[e.NewEditIndex].Cells[0].FindControl("lbl_subid1");
            bind_list_of_sub_stage_team_Members_list(lbl_Stage_id.Text, multi_checkbox);
            // Each employee linked to the task ticks the matching item. Linked ids that are not
            // among the items are skipped.
            dt = dbconnect.getData("select emp_id from task_employee_info where Sub_stage_id='" + to_sql_number(lbl_Stage_id.Text) + "'");
            if (dt.Rows.Count > 0)
            {
                string emp_id;
                foreach (DataRow dr in dt.Rows)
                {
                    emp_id = dr["emp_id"].ToString();
                    foreach (ListItem li in multi_checkbox.Items)
                    {
                        if (li.Value == emp_id)
                        {
                            li.Selected = true;
                        }
                    }
                }
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Saves an edited task row, then links any newly ticked employees. Unticked employees keep
    /// their existing links, because only inserts are issued.
    /// </summary>
    protected void gv_palnningdeatils_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            GridViewRow row = this.gv_palnningdeatils.Rows[e.RowIndex];
            TextBox txtstagedesc = (TextBox)row.FindControl("txt_sub_desc");
            TextBox txt_stdate = (TextBox)row.FindControl("txt_startdate");
            TextBox txt_enddate = (TextBox)row.FindControl("txt_pdc");
            TextBox txtTotalDAYS = (TextBox)row.FindControl("txt_totaldays");
            TextBox txt_mstage_cost = (TextBox)row.FindControl("txt_percost");

            Label lbl_stageid = (Label)row.FindControl("lbl_subid1");
            CheckBoxList multi_checkbox = (CheckBoxList)row.FindControl("chk_employee_list");

            // If the stored day count differs from the one typed, the end date is recalculated as
            // start plus days minus one: 4 days from the 10th end on the 13th.
            string cmdText = "select total_days from  Project_Sub_stages where substage_id='" + to_sql_number(lbl_stageid.Text) + "' and user_id=" + User_id + "";
            cmd = new SqlCommand(cmdText, con);
            cmd.Connection.Open();
            dr = cmd.ExecuteReader();
            if (dr.Read())
            {

                int ptask_time = System.Convert.ToInt32(dr.GetSqlValue(0).ToString());
                int ntask_tme = System.Convert.ToInt32(txtTotalDAYS.Text);

                if (ntask_tme != ptask_time)
                {
                    DateTime dt1;
                    DateTime ndt;
                    dt1 = System.Convert.ToDateTime(txt_stdate.Text);
                    ndt = dt1.AddDays(ntask_tme - 1);
                    // Convert.ToString writes the date with its time part in the current culture,
                    // and the DateTime parameter below receives that text.
                    txt_enddate.Text = System.Convert.ToString(ndt);
                    cmd.Connection.Close();

                }
            }

            cmd = new SqlCommand("sp_update_project_Sub_Sub_stage", this.con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@sub_stage_desc", SqlDbType.VarChar, 500).Value = txtstagedesc.Text;
            cmd.Parameters.Add("@start_date", SqlDbType.DateTime).Value = txt_stdate.Text;
            cmd.Parameters.Add("@PDC_date", SqlDbType.DateTime).Value = txt_enddate.Text;
            cmd.Parameters.Add("@total_days", SqlDbType.Int).Value = txtTotalDAYS.Text;
            cmd.Parameters.Add("@per_stage_cost", SqlDbType.Decimal).Value = txt_mstage_cost.Text;
            cmd.Parameters.Add("@substage_percentages", SqlDbType.Decimal).Value = "0";

            cmd.Parameters.Add("@substage_id", SqlDbType.Int).Value = lbl_stageid.Text;

            // Closing con also ends the reader opened above, so the same connection can be opened
            // again for the update.
            this.con.Close();

            cmd.Connection.Open();
            int num = cmd.ExecuteNonQuery();
            cmd.Connection.Close();

            if ((num > 0))
            {
                cmd.Connection.Close();

                StringBuilder str = new StringBuilder();

                foreach (ListItem li in multi_checkbox.Items)
                {
                    if (li.Selected == true)
                    {
                        empid = int.Parse(li.Value);

                        // One batch per ticked employee inserts the link only when none exists
                        // yet. The else branch only selects a count, which ExecuteNonQuery does
                        // not return.
                        str.Append("declare @t_count bigint ;");
                        str.Append("set @t_count=(select COUNT(emp_id)from task_employee_info where  emp_id=" + empid + " and Sub_stage_id=" + to_sql_number(lbl_stageid.Text) + ") ");
                        str.Append(" if(@t_count=0) ");
                        str.Append(" begin ");
                        str.Append(" insert into task_employee_info(Sub_stage_id,emp_id,user_id,prid) values(" + to_sql_number(lbl_stageid.Text) + "," + empid + "," + User_id + "," + to_sql_number(ddl_projectclientwise.SelectedValue) + ") ");
                        str.Append(" end ");
                        str.Append(" else ");
                        str.Append(" begin ");
                        str.Append("  select COUNT(emp_id)from task_employee_info where  emp_id=" + empid + " and Sub_stage_id=" + to_sql_number(lbl_stageid.Text) + " ");
                        str.Append(" end ");

                        dbconnect.ExecuteNonQuery(str.ToString());
                        // The builder is cleared so each employee's batch is sent on its own.
                        str.Clear();
                    }
                }

                this.gv_palnningdeatils.EditIndex = -1;
                Bind_palning_dateils(this.ddl_projectclientwise.SelectedValue.ToString(), this.ddlsubstage.SelectedItem.Value);
            }
            cmd.Connection.Close();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Shows the main-stage panel alone and gives its button the active style.
    /// </summary>
    protected void btn_addmainstages_Click(object sender, EventArgs e)
    {
        pnl_show_main_stage.Visible = true;
        pnl_substage.Visible = false;
        pnl_gridview_display.Visible = false;
        pnl_show_Project_ddl.Visible = false;
        btn_addmainstages.CssClass = "buttongreen";
        btn_projectPlan.CssClass = "btn btn-primary";
    }
    /// <summary>
    /// Shows the sub-stage panel, hides the main-stage and project panels, and gives Button3 the
    /// active style.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)
    {
        pnl_substage.Visible = true;
        pnl_show_main_stage.Visible = false;
        pnl_show_Project_ddl.Visible = false;
        Button3.CssClass = "buttongreen";
        btn_projectPlan.CssClass = "btn btn-primary";
    }
    /// <summary>
    /// Refills the existing-project list for the chosen client with active projects that pass the
    /// manager or designation filter, sorted by name. With no rows only the placeholder remains.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            DropDownList2.Items.Clear();
            this.DropDownList2.Items.Insert(0, new ListItem("-Select-"));
            int cid = System.Convert.ToInt32(DropDownList1.SelectedValue.ToString());
            string str_p = "SELECT distinct [PrID], [PName] from Project_master pm inner join EmployeeMaster e on pm.user_id=e.user_id  where pm.c_id=" + cid + " and pm.user_id=" + User_id + " and (pm.projectmanager_id =" + empid + " or e.desig_id=1) and pm.project_status=1 order by pm.PName asc";
            dt = dbconnect.getData(str_p);
            if (dt.Rows.Count > 0)
            {
                DropDownList2.DataSource = dt;
                DropDownList2.DataBind();
            }
            else
            {
                DropDownList2.Items.Clear();
                DropDownList2.Items.Insert(0, new ListItem("-Select-"));
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Turns a project's duration into days in the static total_ass_days: Months × 30, Years × 365,
    /// Days unchanged. So 3 Months give 90 and 2 Years give 730. An empty or other period leaves
    /// the previous value, and a non-integer project_Time throws and is logged.
    /// </summary>
    public void convert_month_years_indays(string prid)
    {
        try
        {
            string th = "select project_Time,project_period from Project_master where PrID=" + to_sql_number(prid) + " ";
            dt = dbconnect.getData(th);

            if (dt.Rows.Count > 0)
            {
                int project_Time = System.Convert.ToInt32(dt.Rows[0]["project_Time"].ToString());
                string project_period = dt.Rows[0]["project_period"].ToString();
                if (!(project_period == ""))
                {
                    if ((project_period == "Months"))
                    {
                        html_ProjectPlanningM.total_ass_days = project_Time * 30;
                    }

                    else if ((project_period == "Years"))
                    {
                        html_ProjectPlanningM.total_ass_days = project_Time * 365;
                    }
                    else if ((project_period == "Days"))
                    {
                        html_ProjectPlanningM.total_ass_days = project_Time;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }


    /// <summary>
    /// For the ListView's insert row only, fills its manager drop-down with active employees.
    /// </summary>
    protected void SubcategoryListView_ItemCreated(object sender, ListViewItemEventArgs e)
    {
        if ((e.Item.ItemType == ListViewItemType.InsertItem))
        {
            DropDownList ddl_mainstage_manager = (e.Item.FindControl("ddl_mainstage_manager") as DropDownList);
            try
            {

                string qry = ddl_mainstage_manager.SelectedItem.Value;
            }
            catch (Exception ex)
            {

            }

            if (!(ddl_mainstage_manager == null))
            {
                fillDropdownList(ddl_mainstage_manager);
            }
        }
    }
    /// <summary>
    /// Replaces the list's items with a "-SELECT-" item followed by one item per active employee
    /// (text Ename, value EID). The DataTextField, DataValueField and AppendDataBoundItems settings
    /// matter only for a later DataBind; the items here are added straight from the reader.
    /// </summary>
    protected void fillDropdownList(DropDownList ddl)
    {
        try
        {
            string str_s = "SELECT EID,Ename from EmployeeMaster where user_id=" + User_id + " and working_status=1";
            ddl.Items.Clear();
            ListItem li = new ListItem("-SELECT-", "-SELECT-");
            ddl.DataTextField = "Ename";
            ddl.DataValueField = "EID";
            ddl.Items.Add(li);
            ddl.AppendDataBoundItems = true;


            SqlDataReader dr = dbconnect.ExecuteReader(str_s);
            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    ddl.Items.Add(new ListItem(dr[1].ToString(), dr[0].ToString()));
                }
            }
            dr.Close();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }


    /// <summary>
    /// Makes the chosen project current. It stores the id in hf_prid so Page_Load restores it on
    /// later postbacks, fills the project header fields, limits the start calendar to the project
    /// start and loads the team.
    /// </summary>
    protected void DropDownList2_SelectedIndexChanged(object sender, EventArgs e) //existing project dropown
    {
        try
        {
            lbl_main_stage_Project_name.Text = this.DropDownList2.SelectedItem.Text;
            hf_project_selected.Value = "Yes";
            prid = DropDownList2.SelectedValue.ToString();
            hf_prid.Value = prid;

            string str_p = "select e.EName,e.EID,p.End_user,p.End_Date,CONVERT(CHAR(10),p.End_Date,105) AS End_Datenew ,P.project_team,p.pro_startdate,CONVERT(CHAR (10),p.pro_startdate,105)AS pro_startdatenew,p.PCode  from EmployeeMaster e inner join  Project_master p on e.EID=p.projectmanager_id where p.PrID=" + to_sql_number(prid);
            dt = dbconnect.getData(str_p);
            // Rows[0] throws when the project has no matching manager row. The catch logs it, and
            // the fields below keep their earlier values.
            this.lbl_project_head.Text = dt.Rows[0]["EName"].ToString();
            this.lbl_project_head_id.Text = dt.Rows[0]["EID"].ToString();
            this.txt_projno.Text = dt.Rows[0]["PCode"].ToString();

            this.txt_projteam.Text = dt.Rows[0]["project_team"].ToString();
            this.txtstart.Text = dt.Rows[0]["pro_startdatenew"].ToString();
            this.txtend.Text = dt.Rows[0]["End_Datenew"].ToString();
            this.txtEndUser.Text = dt.Rows[0]["End_user"].ToString();

            // txt_main_stage_Time_days_TextChanged later compares main-stage end dates against
            // this raw end date.
            this.hf_project_end_date.Value = dt.Rows[0]["End_Date"].ToString();

            string sdatenw; DateTime st;
            if (txtstart.Text != "")
            {
                // CONVERT style 105 gave dd-mm-yyyy text, hence the dash pattern here.
                DateTime dt1 = DateTime.ParseExact(this.txtstart.Text, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                sdatenw = dt1.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                st = System.Convert.ToDateTime(sdatenw);
                this.CalendarExtender_start_date.StartDate = st;
            }

            existdrop.Visible = false;
            sublist.Visible = true;

            this.bind_list_of_team_Members_list(this.DropDownList2.SelectedItem.Value);

            string check_MAinstage_cost_widhprChange;
            string check_MAinstage_cost_with_old_prid;
            // Copying from another project is offered only when this project has no main stages
            // yet and the user has main stages in some project to copy.
            check_MAinstage_cost_widhprChange = dbconnect.ExecScal("select COUNT(Mainstage_ID)from ProjectMain_stages where prid=" + to_sql_number(prid) + " and  user_id=" + User_id + " ");
            if (check_MAinstage_cost_widhprChange == "0")
            {
                check_MAinstage_cost_with_old_prid = dbconnect.ExecScal("select COUNT(Mainstage_ID)from ProjectMain_stages where user_id=" + User_id + " ");
                if (check_MAinstage_cost_with_old_prid == "0")
                {
                    Existingpro.Enabled = false;
                }
                else
                {
                    Existingpro.Enabled = true;
                }
            }
            else
            {
                Existingpro.Enabled = false;
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Reads the comma list in Project_team_id and loads those employees, if active, into dt. Each
    /// id goes through to_sql_number, so "4,7," becomes "4,7" and "4,x" becomes "4,0".
    /// </summary>
    public void bind_list_of_team_Members_list(string prid)
    {
        try
        {
            string emp_list;

            emp_list = dbconnect.ExecScal("select Project_team_id from Project_master where user_id=" + User_id + " and PrID=" + to_sql_number(prid) + "");

            if (!(emp_list == ""))
            {
                string str = string.Join(",", emp_list.TrimEnd(',').Split(',').Select(id => to_sql_number(id)));
                this.dt = dbconnect.getData("SELECT  [EID],[EName] FROM [Project_Monitor].[dbo].[EmployeeMaster] where ([user_id] = " + User_id + " and working_status=1  and EID in(" + str + ")) order by [EName]");
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Fills the given checkbox list with candidate employees. A Director gets every active
    /// employee of the user; others get only those assigned to the sub stage. With no rows the list
    /// is not rebound and keeps its current items.
    /// </summary>
    public void bind_list_of_sub_stage_team_Members_list(string Sub_stage_id, CheckBoxList ddl_employee)
    {
        try
        {
            string qr = "";

            if (designation == "Director")
            {
                qr = "select EID,EName from EmployeeMaster e where e.user_id=" + User_id + " and working_status=1";
            }
            else
            {
                qr = "select EID,EName from EmployeeMaster e inner join Sub_stage_employee_info se on e.EID=se.emp_id  where e.user_id=" + User_id + " and se.Sub_stage_id=" + to_sql_number(Sub_stage_id) + "  ";
            }
            
            dt = dbconnect.getData(qr);
            if (dt.Rows.Count > 0)
            {
                ddl_employee.DataSource = dt;
                ddl_employee.DataBind();
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Makes the picked project current, shows its currency, loads its main stages and reveals the
    /// task grid panel.
    /// </summary>
    protected void ddl_projectclientwise_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            lbl_message.Text = "";
            prid = ddl_projectclientwise.SelectedValue;
            hf_prid.Value = prid;
            this.lbl_total_days_msg.Text = "";
            string project_id = to_sql_number(this.ddl_projectclientwise.SelectedValue.ToString());

            string str_currency = "select currency from Project_master where PrID=" + project_id;
            dt = dbconnect.getData(str_currency);
            if ((dt.Rows.Count > 0))
            {
                string c_type;
                c_type = dt.Rows[0]["currency"].ToString();
                // An empty currency leaves the label showing whatever it had before.
                if (!(c_type == ""))
                {
                    this.lbl_currency_display.Text = "(" + dt.Rows[0]["currency"].ToString() + ")";
                }
            }

            this.ddl_projectmain_stage.Items.Clear();
            this.ddl_projectmain_stage.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-"));

            string qry = "SELECT [Mainstage_ID],[Mainstage_name] FROM [ProjectMain_stages] where ([user_id] = " + User_id + ") and prid=" + project_id + "  order by [Mainstage_ID]";

            dt = dbconnect.getData(qry);


            this.ddl_projectmain_stage.DataSource = dt;
            this.ddl_projectmain_stage.DataBind();
            pnl_gridview_display.Visible = true;
        }


        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Loads the sub stages of the chosen main stage into ddlsubstage and keeps the project id in
    /// hf_prid.
    /// </summary>
    protected void ddl_projectmain_stage_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            lbl_message.Text = "";
            prid = ddl_projectclientwise.SelectedValue;
            hf_prid.Value = prid;
            this.lbl_total_days_msg.Text = "";
            string main_stage_id = to_sql_number(this.ddl_projectmain_stage.SelectedValue.ToString());


            string str_currency = "select currency from Project_master where PrID=" + main_stage_id;
            dt = dbconnect.getData(str_currency);
            if ((dt.Rows.Count > 0))
            {
                this.lbl_currency_display.Text = "(" + dt.Rows[0]["currency"].ToString() + ")";
            }


            this.ddlsubstage.Items.Clear();
            this.ddlsubstage.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-"));

            string qry = "SELECT [substage_id],[sub_stage_desc] FROM [Project_Sub_stages] where ([user_id] = " + User_id + ") and Mainstage_ID=" + main_stage_id + "  order by [Mainstage_ID]";

            dt = dbconnect.getData(qry);


            this.ddlsubstage.DataSource = dt;
            this.ddlsubstage.DataBind();
            pnl_gridview_display.Visible = true;
        }


        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Rebinds the task grid for the selected project and sub stage, and shows the sub-stage panel.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        Bind_palning_dateils(this.ddl_projectclientwise.SelectedValue.ToString(), this.ddlsubstage.SelectedItem.Value);
        pnl_substage.Visible = true;
    }

    /// <summary>
    /// Soft delete: it sets status_delete = 1. Bind_palning_dateils leaves out such rows, so the
    /// task disappears from the grid while staying in the table.
    /// </summary>
    protected void gv_palnningdeatils_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        try
        {
            GridViewRow row = this.gv_palnningdeatils.Rows[e.RowIndex];

            Label lbl_stageid = (Label)row.Cells[0].FindControl("lbl_subid");
            string strdelete = "update Project_sub_sub_stage set status_delete=1 where subsubstage_id=" + to_sql_number(lbl_stageid.Text) + "";
            int Success = dbconnect.ExecuteNonQuery(strdelete);

            if (Success > 0)
            {
                Bind_palning_dateils(this.ddl_projectclientwise.SelectedValue.ToString(), this.ddlsubstage.SelectedItem.Value);
                System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "Del_msg", "alert('After admin approval this will be permanently deleted..');", true);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Warns when the typed cost exceeds the main stage's cost; an equal cost is accepted. With no
    /// cost row the limit is 0, so any positive cost warns. Non-numeric text throws and leaves the
    /// label as it was.
    /// </summary>
    protected void txt_per_stageCost_TextChanged(object sender, EventArgs e)
    {
        try
        {
            double mstagecost = 0;
            System.Convert.ToInt32(ddl_client.SelectedValue.ToString());
            int proid = System.Convert.ToInt32(ddl_projectclientwise.SelectedValue.ToString());
            int main_stage_id = System.Convert.ToInt32(ddl_projectmain_stage.SelectedValue.ToString());

            string qry = "select mainstage_cost from mainstage_per_cost where ([user_id]=" + User_id + ") and( prid=" + proid + ")and (mainstage_id=" + main_stage_id + ")";
            dt = dbconnect.getData(qry);
            if ((dt.Rows.Count > 0))
            {
                mstagecost = System.Convert.ToDouble(dt.Rows[0]["mainstage_cost"].ToString());
            }

            if (mstagecost >= System.Convert.ToDouble(txt_per_stageCost.Text.Trim()))
            {
                this.lbl_per_stagecost_msg.Text = "";
            }
            else
            {
                this.lbl_per_stagecost_msg.Text = "You have entered cost greater than main stage cost.";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Moves to the new page and rebinds, since the grid needs its data again after PageIndex
    /// changes.
    /// </summary>
    protected void gv_palnningdeatils_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        this.gv_palnningdeatils.PageIndex = e.NewPageIndex;

        Bind_palning_dateils(this.ddl_projectclientwise.SelectedValue.ToString(), this.ddlsubstage.SelectedItem.Value);
    }

    /// <summary>
    /// Only a row with RowIndex 0 or less gets past the first test, and the RowType test then drops
    /// header and footer. So the first data row of the page gets thousand separators through
    /// Add_Thousand.
    /// </summary>
    protected void gv_palnningdeatils_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowIndex > 0)
            {
                return;
            }
            else
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {

                    Label lbl_percost = (Label)e.Row.FindControl("lbl_percost");
                    lbl_percost.Text = Add_Thousand.add_thousand(lbl_percost.Text);

                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

    }

    /// <summary>
    /// Flags the project for plan approval. Nothing happens while the placeholder is selected.
    /// </summary>
    protected void btn_send_project_for_approval_Click(object sender, EventArgs e)
    {
        try
        {
            if (!(ddl_projectclientwise.SelectedItem.Text == "-Select-"))
            {
                string strUpdateProject = " update Project_master set send_for_approval=1 where PrID=" + to_sql_number(ddl_projectclientwise.SelectedValue);
                int Success = dbconnect.ExecuteNonQuery(strUpdateProject);

                if (Success > 0)
                {
                    btn_send_project_for_approval.Visible = false;
                    System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "Del_msg", "alert('Project plan sent successfully for approval..');", true);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Opens the popup with a main stage's saved values. The id comes from the link's
    /// CommandArgument, and the row's controls from its ListView item. If the stored manager id is
    /// not in ddl_main_stage_manager, setting SelectedValue throws; the inner catch logs it and the
    /// popup is not shown.
    /// </summary>
    protected void EditButton_Click(object sender, EventArgs e)
    {
        try
        {
            clearAll();
            LinkButton EditButton = sender as LinkButton;
            string Main_stage_id = EditButton.CommandArgument;
            hf_mainstage_id_val.Value = Main_stage_id;
            ListViewDataItem currentListViewDataItem = ((sender as Control).NamingContainer as ListViewDataItem);
            Label main_stg_name = (Label)currentListViewDataItem.FindControl("lbl_main_stage_name");

            TextBox txtstart = (TextBox)currentListViewDataItem.FindControl("txtstartdate11");
            lbl_Mainstage_name_val.Text = main_stg_name.Text;

            Label blMain_id = (Label)currentListViewDataItem.FindControl("blMain_id");
            Label lbstart_date = (Label)currentListViewDataItem.FindControl("lbstart_date");
            Label lbend_date = (Label)currentListViewDataItem.FindControl("lbend_date");

            try
            {
                if (!(lbstart_date.Text == ""))
                {
                    string sdatenw;
                    DateTime sdatenew;

                    DateTime dtw = DateTime.ParseExact(lbstart_date.Text, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    sdatenw = dtw.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    sdatenew = System.Convert.ToDateTime(sdatenw);
                    this.CalendarExtender2.StartDate = sdatenew;
                }

                // The inner join needs a mainstage_per_cost row. Without one no fields are filled
                // from the database.
                dt = dbconnect.getData("select Mainstage_name,CONVERT(char(10),start_date,103) as  start_date,CONVERT(char(10),end_date,103) as end_date,mp.mainstage_cost,ps.mainstage_manager_id,mp.mainstage_percentage  from ProjectMain_stages ps inner join mainstage_per_cost mp on ps.Mainstage_ID=mp.mainstage_id where ps.Mainstage_ID=" + to_sql_number(Main_stage_id) + "");

                if ((dt.Rows.Count > 0))
                {
                    this.txt_main_stage_name.Text = dt.Rows[0]["Mainstage_name"].ToString();
                    this.txt_Main_Stage_Cost.Text = dt.Rows[0]["mainstage_cost"].ToString();
                    this.ddl_main_stage_manager.SelectedValue = dt.Rows[0]["mainstage_manager_id"].ToString();
                    this.txt_main_stage_Start_Date.Text = dt.Rows[0]["start_date"].ToString();
                    this.txt_main_stage_End_Date.Text = dt.Rows[0]["end_date"].ToString();
                    this.txt_main_stage_Time_days.Text = dt.Rows[0]["mainstage_percentage"].ToString();
                }

                this.model_popup_show_cust_person_info.Show();
                div_show_main_stage_add_from.Visible = true;
                sub_stage_Popup.Visible = false;
                lbl_main_sub_stage_add_heading.Text = "Add Project Main Stage";
                div_show_main_stage_add_from.Visible = true;
                sub_stage_Popup.Visible = false;
            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Opens the popup in sub-stage mode for the clicked main stage. It records the stage id in
    /// hf_mainstage_id_val, hf_substage_Row and hf_mainstage_id, and limits the date picker to the
    /// main stage's start and end.
    /// </summary>
    protected void InsertSubstage_Click(object sender, EventArgs e)
    {
        try
        {
            lbl_select_emp_msg.Text = "";
            clearAll();
            chk_allow_sub_sub_stage.Checked = true;
            lbl_main_sub_stage_add_heading.Text = "Add Stages";
            lbl_substage.Text = "";
            lbl_Project_name_val.Text = this.DropDownList2.SelectedItem.Text;
            LinkButton EditButton = sender as LinkButton;
            string Main_stage_id = EditButton.CommandArgument;
            hf_mainstage_id_val.Value = Main_stage_id;
            ListViewDataItem currentListViewDataItem = ((sender as Control).NamingContainer as ListViewDataItem);
            Label main_stg_name = (Label)currentListViewDataItem.FindControl("lbl_main_stage_name");

            TextBox txtstart = (TextBox)currentListViewDataItem.FindControl("txtstartdate11");
            lbl_Mainstage_name_val.Text = main_stg_name.Text;

            Label blMain_id = (Label)currentListViewDataItem.FindControl("blMain_id");
            Label lbstart_date = (Label)currentListViewDataItem.FindControl("lbstart_date");
            Label lbend_date = (Label)currentListViewDataItem.FindControl("lbend_date");
            lbl_MAIN_stage_start_date.Text = lbstart_date.Text;
            lbl_main_stage_end_date.Text = lbend_date.Text;
            // A bad date only loses the calendar limits. The error is logged and the popup still
            // opens.
            try
            {
                string sdatenw;
                DateTime sdatenew;

                DateTime dtw = DateTime.ParseExact(lbstart_date.Text, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                sdatenw = dtw.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                sdatenew = System.Convert.ToDateTime(sdatenw);
                this.CalendarExtender2.StartDate = sdatenew;

                string sdatenw1;
                DateTime sdatenew1;

                DateTime dtw1 = DateTime.ParseExact(lbend_date.Text, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                sdatenw1 = dtw1.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                sdatenew1 = System.Convert.ToDateTime(sdatenw1);
                this.CalendarExtender2.EndDate = sdatenew1;
            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
            }

            hf_substage_Row.Value = blMain_id.Text;
            hf_mainstage_id.Value = blMain_id.Text;
            this.model_popup_show_cust_person_info.Show();
            div_show_main_stage_add_from.Visible = false;
            sub_stage_Popup.Visible = true;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Computes a sub stage's end date in the popup and checks it against the main stage's day
    /// allowance (mainstage_percentage) and its end date. The popup is shown again first, because
    /// each postback closes it.
    /// </summary>
    protected void txt_Dayscount_days_TextChanged(object sender, EventArgs e)
    {
        DateTime enddate = new DateTime();
        try
        {
            model_popup_show_cust_person_info.Show();
            lbl_message.Text = "";

            int mstage_percentage = 0;
            System.Convert.ToInt32(DropDownList1.SelectedValue.ToString());
            int proid = System.Convert.ToInt32(DropDownList2.SelectedValue.ToString());
            string main_stage_id = to_sql_number(hf_mainstage_id_val.Value);

            string qry = "select mainstage_percentage from mainstage_per_cost where ([user_id]=" + User_id + ") and( prid=" + proid + ")and (mainstage_id=" + main_stage_id + ")";
            dt = dbconnect.getData(qry);
            if ((dt.Rows.Count > 0))
            {
                mstage_percentage = System.Convert.ToInt32(dt.Rows[0]["mainstage_percentage"].ToString());
            }

            // Days within the allowance: end = start + days − 1, or the start itself for 0 days.
            // The end is then pushed past Sundays and holidays.
            if (mstage_percentage >= System.Convert.ToInt32(Dayscount.Text.Trim()))
            {
                DateTime startdate1 = System.DateTime.ParseExact(txtstartdate11.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                if ((Dayscount.Text == "0"))
                {
                    enddate = startdate1.AddDays(System.Convert.ToDouble(Dayscount.Text));
                }
                else
                {
                    enddate = startdate1.AddDays(System.Convert.ToDouble(Dayscount.Text) - 1);
                }

                this.txt_pdcdate.Text = enddate.ToString("MM/dd/yyyy");

                string startdate3;
                startdate3 = startdate1.ToShortDateString();
                int countedSundays;
                countedSundays = Count_Sunday_Days(startdate3, this.txt_pdcdate.Text);

                int year = DateTime.Now.Year;

                // Holidays must start inside the span and in the current calendar year; the year
                // is matched as text by the LIKE test.
                this.dt = dbconnect.getData("select FromDate,ToDate,Type from HolidayMaster where user_id=" + User_id + " and FromDate between '" + startdate1.ToShortDateString() + "' and '" + enddate.ToShortDateString() + "' and FromDate like '%" + year + "%' ");
                string spdt = "";
                string epdt = "";
                string type = "";
                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        type = dr["Type"].ToString();

                        spdt = dr["FromDate"].ToString();
                        epdt = dr["ToDate"].ToString();

                        if (type == "Single")
                        {
                            countedSundays += 1;
                        }
                        else if (type == "Multiple")
                        {
                            countedSundays += Count_working_Days(spdt, epdt);
                        }

                    }

                }

                enddate = enddate.AddDays(countedSundays);

                // An end that lands on a Sunday moves to Monday.
                if (enddate.DayOfWeek == DayOfWeek.Sunday)
                {
                    enddate = enddate.AddDays(1);
                }

                txtDate11.Text = enddate.ToString("dd/MM/yyyy");


                decimal per_remain;
                decimal mint_percent;
                decimal t_days = System.Convert.ToDecimal(Dayscount.Text.Trim());
                decimal per_day_total = System.Convert.ToDecimal(mstage_percentage);
                per_remain = t_days / per_day_total;

                mint_percent = System.Convert.ToInt32(per_remain * 100);

                lbl_total_days_msg.Text = "";
                lbl_total_days_msgnew.Text = "";
            }
            else
            {
                // Over the allowance, enddate keeps its default DateTime.MinValue unless the days
                // are 0. The end-date check below then has nothing to report, and only the days
                // message shows.
                DateTime startdate1 = System.DateTime.ParseExact(txtstartdate11.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                if ((Dayscount.Text == "0"))
                {
                    enddate = startdate1.AddDays(System.Convert.ToDouble(Dayscount.Text));
                    this.txt_pdcdate.Text = enddate.ToString("MM/dd/yyyy");
                    lbl_total_days_msgnew.Text = "";
                }
                else
                {
                    lbl_total_days_msgnew.Text = "You have entered day’s greater than main stage days.";
                }

            }



            string mstage_end_date;
            // The main stage's end label is dd-MM-yyyy text set by InsertSubstage_Click.
            mstage_end_date = DateTime.ParseExact(this.lbl_main_stage_end_date.Text, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

            DateTime mstage_enddatefinal;
            mstage_enddatefinal = System.Convert.ToDateTime(mstage_end_date);
            if (enddate > mstage_enddatefinal)
            {
                lbl_end_date_msg.Text = "Cannot add Sub stage end date greater main stage end date.";
            }
            else
            {
                lbl_end_date_msg.Text = "";
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds the sub stages of one main stage to the given grid, numbered by ROW_NUMBER in
    /// ascending substage_id order. Employee names are joined as in Bind_palning_dateils. The inner
    /// join on EMPid leaves out stages whose EMPid matches no employee.
    /// </summary>
    public void Bind_palning_dateilsnew(string project_id, GridView grid, string main)
    {
        try
        {
            string str = "select ROW_NUMBER()OVER(ORDER BY p.substage_id asc) AS Row, p.sub_stage_desc,p.start_date, CONVERT(CHAR(10),p.start_date,105) AS startdate_DATE,"
            + "p.PDC_date,CONVERT(CHAR(10),p.PDC_date,105) AS pdc1_DATE,total_days,p.per_stage_cost,p.substage_percentages,p.substage_id,p.substage_Percentages,"
            + "SUBSTRING((select ', '+ee.EName as [text()] from Sub_stage_employee_info ei, EmployeeMaster ee where  ee.EID=ei.emp_id and ei.Sub_stage_id=p.substage_id order by ei.emp_id for xml path ('')),"
            + "2,1000)as EName,p.MainStage_ID  from Project_Sub_stages p  inner  join EmployeeMaster e  on e.EID=p.EMPid where  p.user_id=" + User_id + " and  p.prid=" + to_sql_number(project_id) + " and p.MainStage_ID=" + to_sql_number(main) + "  order by substage_id asc";

            dt = dbconnect.getData(str);

            grid.DataSource = dt;
            grid.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Opens the popup empty in main-stage mode and clears its date message.
    /// </summary>
    protected void ShowInsert(object sender, EventArgs e)
    {
        try
        {
            lbl_main_sub_stage_add_heading.Text = "Add Project Main Stage";
            div_show_main_stage_add_from.Visible = true;
            sub_stage_Popup.Visible = false;
            model_popup_show_cust_person_info.Show();
            clearAll_main_stage_add_from();
            lbl_main_stage_datecheck.Text = "";
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Switches to the copy-from-existing-project view and loads the projects whose plans are
    /// approved.
    /// </summary>
    protected void Existingpro_Click(object sender, EventArgs e)
    {
        try
        {
            BindddlProject1();
            existdrop.Visible = true;
            sublist.Visible = false;
            this.Existingpro.CssClass = "buttongreen";
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Loads the project list for this user, then shows the project selector panel alone.
    /// </summary>
    protected void btn_projectPlan_Click(object sender, EventArgs e)
    {
        try
        {
            this.BindddlProject();
            pnl_show_main_stage.Visible = false;
            pnl_substage.Visible = false;
            pnl_gridview_display.Visible = false;
            pnl_show_Project_ddl.Visible = true;
            this.btn_projectPlan.CssClass = "buttongreen";
            this.btn_addmainstages.CssClass = "btn btn-primary"; ;
            this.Button3.CssClass = "btn btn-primary";
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Opens the planning sheet for the chosen project, passing its id in the PrID query string.
    /// </summary>
    protected void ddl_projectName_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            Response.Redirect("ProjectPlanningsheet.aspx?PrID=" + ddl_projectName.SelectedValue);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Directors list every active project of the user. Others get the list from
    /// select_employee_wise_project_list for their employee id. Both bind PName as text and PrID as
    /// value.
    /// </summary>
    protected void BindddlProject()
    {
        try
        {
            ddl_projectName.Items.Clear();
            this.ddl_projectName.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-"));
            if (designation == "Director")
            {
                string str_curr = "select  PrID, PName from  Project_master where user_id=" + User_id + "  and project_status=1 order by PName ";
                dt = dbconnect.getData(str_curr);
            }
            else
            {
                SqlDataAdapter sd = new SqlDataAdapter("select_employee_wise_project_list", dbconnect.getConnection());
                sd.SelectCommand.CommandType = CommandType.StoredProcedure;
                sd.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = User_id;
                sd.SelectCommand.Parameters.Add("@empid", SqlDbType.BigInt).Value = empid;
                dt = new DataTable();
                sd.Fill(dt);
            }

            this.ddl_projectName.DataTextField = "PName";
            this.ddl_projectName.DataValueField = "PrID";

            this.ddl_projectName.DataSource = dt;
            ddl_projectName.DataBind();

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Only active projects with an approved plan can be chosen as a copy source.
    /// </summary>
    protected void BindddlProject1()
    {
        try
        {
            DropDownList3.Items.Clear();
            this.DropDownList3.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-"));
            string str_curr = "select  PrID, PName from  Project_master where user_id=" + User_id + " and project_status=1 and P_plan_approval=1  order by PName asc";
            dt = dbconnect.getData(str_curr);
            this.DropDownList3.DataTextField = "PName";
            this.DropDownList3.DataValueField = "PrID";

            this.DropDownList3.DataSource = dt;
            DropDownList3.DataBind();

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Reveals the copy confirmation controls once a source project is chosen.
    /// </summary>
    protected void DropDownList3_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            sublist.Visible = true;
            Addprojplan.Visible = true;
            noadd.Visible = true;
            lbyes.Visible = true;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Copies the plan of the chosen source project into the current project (prid from hf_prid).
    /// For each main stage it copies the stage, its cost row and all its sub stages. Employee links
    /// and tasks are not part of these inserts.
    /// </summary>
    protected void Addprojplan_Click(object sender, EventArgs e)
    {
        try
        {
            string main_stage_id = "";
            string new_main_stage_id = "";
            string copy_from_prid = to_sql_number(DropDownList3.SelectedValue);

            DataTable dt = dbconnect.getData("select Mainstage_ID from ProjectMain_stages where user_id=" + User_id + " and PrID=" + copy_from_prid + " ");


            if (!(dt.Rows.Count == 0))
            {
                // dt is reassigned inside this loop, but foreach keeps walking the rows it started
                // with.
                foreach (DataRow dr in dt.Rows)
                {
                    main_stage_id = dr["Mainstage_ID"].ToString();

                    string query = "insert into ProjectMain_stages (mainstage_name,user_id,prid,mainstage_manager_id,start_date ,end_date,send_for_approval,approved_sub_stage,mainstage_progress_percentages)"+
                                   "( select mainstage_name,user_id," + prid + ",mainstage_manager_id,start_date ,end_date,send_for_approval,approved_sub_stage,"+
                                  "mainstage_progress_percentages from ProjectMain_stages p  where p.user_id=" + User_id + " and p.PrID=" + copy_from_prid + " and Mainstage_ID=" + main_stage_id + " )";

                    dbconnect.ExecuteNonQuery(query);

                    // The newest Mainstage_ID of the target project is taken as the copy just
                    // inserted. This relies on ids growing with each insert.
                    dt = dbconnect.getData("select top 1 Mainstage_ID from ProjectMain_stages where prid=" + prid + " and user_id=" + User_id + "  order by Mainstage_ID desc");
                    new_main_stage_id = dt.Rows[0]["Mainstage_ID"].ToString();

                    string query12 = "insert into mainstage_per_cost (mainstage_percentage,mainstage_cost,mainstage_id,prid,user_id)"+
                                   "(select mainstage_percentage,mainstage_cost," + new_main_stage_id + "," + prid + ",user_id from mainstage_per_cost where  user_id=" + User_id + " and prid=" + copy_from_prid + " and mainstage_id=" + main_stage_id + ")";

                    dbconnect.ExecuteNonQuery(query12);





                    dt = dbconnect.getData("select substage_id from Project_Sub_stages where  user_id=" + User_id + " and  prid=" + copy_from_prid + " and MainStage_ID=" + main_stage_id + "");

                    if (!(dt.Rows.Count == 0))
                    {
                        foreach (DataRow dr1 in dt.Rows)
                        {
                            string sub_stageid = dr1["substage_id"].ToString();

                            // One INSERT … SELECT copies every sub stage of this main stage, so
                            // the break after it stops the row loop from copying them again.
                            string query123 = "insert into Project_Sub_stages("+
                                  "cid,Prid,Mainstage_ID,sub_stage_desc,start_date,PDC_date,manager_id,total_days,per_stage_cost,EMPid,substage_percentages,User_id,send_for_approval,approved_sub_stage,notapproved)"+
                                  "(select cid," + prid + "," + new_main_stage_id + ",sub_stage_desc,start_date,PDC_date,manager_id,total_days,per_stage_cost,EMPid,substage_percentages,User_id,send_for_approval,approved_sub_stage,notapproved "+
                                  "from  Project_Sub_stages where user_id=" + User_id + " and prid=" + copy_from_prid + " and MainStage_ID=" + main_stage_id + " )";

                            dbconnect.ExecuteNonQuery(query123);
                            break;

                        }
                    }

                }
            }

            sublist.Visible = false;
            Addprojplan.Visible = false;
            noadd.Visible = false;
            lbyes.Visible = false;
            Existingpro.Enabled = false;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Hides the copy controls without copying anything.
    /// </summary>
    protected void NoAddplan_Click(object sender, EventArgs e)
    {
        sublist.Visible = false;
        noadd.Visible = false;
        Addprojplan.Visible = false;
        lbyes.Visible = false;
    }

    /// <summary>
    /// If the sub stage allows tasks (allow_s_s_stage = 1), the task form is enabled and a start
    /// date proposed: the end date of the first task row returned for the sub stage, or the sub
    /// stage's own start when there is no such row or its date is empty. Otherwise the form is
    /// disabled with a message. The employee list and the task grid are rebound either way.
    /// </summary>
    protected void ddlsubstage_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            lbl_message.Text = "";
            string strsubsub_allow = dbconnect.ExecScal("select allow_s_s_stage from Project_Sub_stages where substage_id='" + to_sql_number(this.ddlsubstage.SelectedValue) + "'");

            if (strsubsub_allow == "1")
            {
                lbl_sub_sub_stage_not_allow_msg.Visible = false;
                this.txt_substagedetails.Text = "";
                this.txt_substagedetails.Enabled = true;


                dt = dbconnect.getData("select CONVERT(char(10), pdc_date,103)as start_datenew  from Project_sub_sub_stage where ([user_id]=" + User_id + ") and( prid=" + prid + ")and substage_id=" + to_sql_number(ddlsubstage.SelectedValue));
                if (dt.Rows.Count > 0)
                {
                    string pdc_date = dt.Rows[0]["start_datenew"].ToString();
                    if (pdc_date == "")
                    {
                        dt = dbconnect.getData("select  CONVERT(char(10),start_date,103)as start_datenew  from Project_Sub_stages where prid=" + prid + " and substage_id=" + to_sql_number(ddlsubstage.SelectedValue) + "");

                        if (dt.Rows.Count > 0)
                        {
                            string start_date = dt.Rows[0]["start_datenew"].ToString();
                            txtstartDate.Text = start_date;

                        }
                    }
                    else
                    {
                        txtstartDate.Text = pdc_date;
                    }
                }
                else
                {
                    dt = dbconnect.getData("select  CONVERT(char(10),start_date,103)as start_datenew  from Project_Sub_stages where prid=" + prid + " and substage_id=" + to_sql_number(ddlsubstage.SelectedValue) + "");

                    if (dt.Rows.Count > 0)
                    {
                        string start_date = dt.Rows[0]["start_datenew"].ToString();
                        txtstartDate.Text = start_date;

                    }
                }

            }
            else
            {
                lbl_sub_sub_stage_not_allow_msg.Visible = true;
                this.txt_substagedetails.Text = "";
                this.txt_substagedetails.Enabled = false;
                txtstartDate.Text = "";
            }


            bind_list_of_sub_stage_team_Members_list(ddlsubstage.SelectedValue, ddl_employee);
            Bind_palning_dateils(this.ddl_projectclientwise.SelectedValue.ToString(), this.ddlsubstage.SelectedItem.Value);
        }

        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void btn_submit_main_stage_Click(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Blanks the main-stage popup fields and clears the manager choice.
    /// </summary>
    public void clearAll_main_stage_add_from()
    {
        this.txt_main_stage_name.Text = "";
        this.txt_main_stage_Time_days.Text = "";
        this.txt_Main_Stage_Cost.Text = "";
        this.ddl_main_stage_manager.ClearSelection();
        this.txt_main_stage_Start_Date.Text = "";
        this.txt_main_stage_End_Date.Text = "";
    }
    /// <summary>
    /// Checks that a main stage of the typed day count, pushed past Sundays and holidays as in the
    /// task handler, ends no later than the project end date held in hf_project_end_date. Too late
    /// clears the end date box and shows a message. The popup is reopened in both cases.
    /// </summary>
    protected void txt_main_stage_Time_days_TextChanged(object sender, EventArgs e)
    {
        try
        {
            if ((this.txt_main_stage_Time_days.Text != ""))
            {
                string startdate1;
                DateTime startdate;

                DateTime dtstart = DateTime.ParseExact(this.txt_main_stage_Start_Date.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                startdate1 = dtstart.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

                startdate = System.Convert.ToDateTime(startdate1);

                DateTime enddate;
                // 0 days end on the start day; n days end n − 1 days later, so 5 days from a
                // Monday end on Friday.
                if (this.txt_main_stage_Time_days.Text == "0")
                {
                    enddate = startdate.AddDays(System.Convert.ToDouble(this.txt_main_stage_Time_days.Text));
                }
                else
                {
                    enddate = startdate.AddDays(System.Convert.ToDouble(this.txt_main_stage_Time_days.Text) - 1);
                }

                string startdate3;
                startdate3 = startdate.ToShortDateString();
                int countedSundays;
                // enddate.ToString() includes the time part and is parsed back by
                // Count_Sunday_Days.
                countedSundays = Count_Sunday_Days(startdate3, enddate.ToString());

                int year = DateTime.Now.Year;

                this.dt = dbconnect.getData("select FromDate,ToDate,Type from HolidayMaster where user_id=" + User_id + " and FromDate between '" + startdate.ToShortDateString() + "' and '" + enddate.ToShortDateString() + "' and FromDate like '%" + year + "%' ");
                string spdt = "";
                string epdt = "";
                string type = "";
                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        type = dr["Type"].ToString();

                        spdt = dr["FromDate"].ToString();
                        epdt = dr["ToDate"].ToString();

                        if (type == "Single")
                        {
                            countedSundays += 1;
                        }
                        else if (type == "Multiple")
                        {
                            countedSundays += Count_working_Days(spdt, epdt);
                        }

                    }

                }
                enddate = enddate.AddDays(countedSundays);
                if (enddate.DayOfWeek == DayOfWeek.Sunday)
                {
                    enddate = enddate.AddDays(1);
                }

                DateTime pend_date;
                DateTime end_date;

                // hf_project_end_date was filled by DropDownList2_SelectedIndexChanged; an empty
                // value makes this throw, and the catch logs it.
                pend_date = System.Convert.ToDateTime(hf_project_end_date.Value);
                end_date = System.Convert.ToDateTime(enddate.ToString("MM/dd/yyyy"));
                if (end_date > pend_date)
                {
                    txt_main_stage_End_Date.Text = "";
                    lbl_main_stage_datecheck.Text = "Cannot add main stage end date greater then project end date.";
                }
                else
                {
                    lbl_main_stage_datecheck.Text = "";
                }

                model_popup_show_cust_person_info.Show();
            }



        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Hard-deletes a sub stage by the id in the link's CommandArgument. The alert appears only
    /// when a row was removed.
    /// </summary>
    protected void lnk_Delete_Button_Click(object sender, EventArgs e)
    {
        try
        {
            LinkButton btn = (LinkButton)sender;

            string deleteItem = btn.CommandArgument;

            string stage_delete = "delete from Project_Sub_stages where substage_id='" + to_sql_number(deleteItem) + "'";
            int Success = dbconnect.ExecuteNonQuery(stage_delete);

            if (Success > 0)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "Del_msg", "alert('Recored Deleted Successfully..');", true);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Saves an edited sub stage from the grid that raised the event, through
    /// sp_update_project_stage, which also takes the percentage. The end date is recalculated as
    /// start + days − 1 when the day count changed.
    /// </summary>
    protected void GridView1_RowUpdating1(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            GridView grid = (GridView)sender;
            GridViewRow row = grid.Rows[e.RowIndex];
            TextBox txtstagedesc = (TextBox)row.FindControl("txt_sub_desc1");
            TextBox txt_stdate = (TextBox)row.FindControl("txt_startdate1");
            TextBox txt_enddate = (TextBox)row.FindControl("txt_pdc1");
            TextBox txtTotalDAYS = (TextBox)row.FindControl("txt_totaldays1");
            TextBox txt_mstage_cost = (TextBox)row.FindControl("txt_percost1");
            TextBox txtsubstagepercentage = (TextBox)row.FindControl("txt_sub_percentage1");
            Label lbl_stageid = (Label)row.FindControl("lbl_subid1");

            string cmdText = "select total_days from  Project_Sub_stages where substage_id='" + to_sql_number(lbl_stageid.Text) + "' and user_id=" + User_id + "";
            cmd = new SqlCommand(cmdText, con);
            cmd.Connection.Open();
            dr = cmd.ExecuteReader();
            if (dr.Read())
            {

                int ptask_time = System.Convert.ToInt32(dr.GetSqlValue(0).ToString());
                int ntask_tme = System.Convert.ToInt32(txtTotalDAYS.Text);

                if (ntask_tme != ptask_time)
                {
                    DateTime dt;
                    DateTime ndt;
                    dt = System.Convert.ToDateTime(txt_stdate.Text);
                    ndt = dt.AddDays(ntask_tme - 1);
                    txt_enddate.Text = System.Convert.ToString(ndt);
                    cmd.Connection.Close();

                }
            }

            cmd = new SqlCommand("sp_update_project_stage", this.con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@sub_stage_desc", SqlDbType.VarChar, 500).Value = txtstagedesc.Text;
            cmd.Parameters.Add("@start_date", SqlDbType.DateTime).Value = txt_stdate.Text;
            cmd.Parameters.Add("@PDC_date", SqlDbType.DateTime).Value = txt_enddate.Text;
            cmd.Parameters.Add("@total_days", SqlDbType.Int).Value = txtTotalDAYS.Text;
            cmd.Parameters.Add("@per_stage_cost", SqlDbType.Decimal).Value = txt_mstage_cost.Text;
            cmd.Parameters.Add("@substage_percentages", SqlDbType.Decimal).Value = txtsubstagepercentage.Text;

            cmd.Parameters.Add("@substage_id", SqlDbType.Int).Value = lbl_stageid.Text;

            // Closing con also ends the reader above, so the connection can be opened again for
            // the update.
            this.con.Close();

            cmd.Connection.Open();
            int num = cmd.ExecuteNonQuery();
            if ((num > 0))
            {
                this.gv_palnningdeatils.EditIndex = -1;
                Bind_palning_dateils(this.ddl_projectclientwise.SelectedValue.ToString(), this.ddlsubstage.SelectedItem.Value);
                cmd.Connection.Close();
            }

            cmd.Connection.Close();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Leaves edit mode in the sender grid and rebinds it with the project from hf_prid and the
    /// main stage from hf_mainstage_id.
    /// </summary>
    protected void GridView1_RowCancelingEdit1(object sender, GridViewCancelEditEventArgs e)
    {
        GridView grid = (GridView)sender;
        grid.EditIndex = -1;
        Bind_palning_dateilsnew(prid, grid, hf_mainstage_id.Value);
    }

    /// <summary>
    /// Hard-deletes the row's sub stage, then rebinds the sender grid.
    /// </summary>
    protected void GridView1_RowDeleting1(object sender, GridViewDeleteEventArgs e)
    {
        try
        {
            GridView grid = (GridView)sender;
            GridViewRow row = grid.Rows[e.RowIndex];

            Label lbl_stageid = (Label)row.Cells[0].FindControl("lbl_subid");
            string strdelete = "delete from Project_Sub_stages where substage_id='" + to_sql_number(lbl_stageid.Text) + "'";
            int Success = dbconnect.ExecuteNonQuery(strdelete);

            if (Success > 0)
            {
                Bind_palning_dateilsnew(prid, grid, hf_mainstage_id.Value);
                System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "Del_msg", "alert('Record deleted Successfully..');", true);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Moves the sender grid to the new page and rebinds it for the same project and main stage.
    /// </summary>
    protected void GridView1_PageIndexChanging1(object sender, GridViewPageEventArgs e)
    {
        GridView grid = (GridView)sender;
        grid.PageIndex = e.NewPageIndex;
        Bind_palning_dateilsnew(prid, grid, hf_mainstage_id.Value);
    }

    /// <summary>
    /// Same first-row-only thousands formatting as gv_palnningdeatils_RowDataBound, applied to the
    /// label lbl_percost11.
    /// </summary>
    protected void GridView1_RowDataBound1(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowIndex > 0)
            {
                return;
            }
            else
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {

                    Label lbl_percost = (Label)e.Row.FindControl("lbl_percost11");
                    lbl_percost.Text = Add_Thousand.add_thousand(lbl_percost.Text);

                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Numbers sub-stage rows as the main-stage number plus a letter, using page fields that carry
    /// over across every row and grid bound in this request. The header row (RowIndex &lt; 0)
    /// resets the letter. Rows of main stages 5, 5, 8 get 1.A, 1.B, 2.A.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowIndex < 0)
            {
                ch1 = 'A';
                return;
            }
            Label srno = (Label)e.Row.FindControl("lbl_srno");
            Label lbl_main_stage_id = (Label)e.Row.FindControl("lbl_Main_Stage_ID");

            if (check_pre_sub_id == "")
            {
                check_pre_sub_id = lbl_main_stage_id.Text;
                srno.Text = System.Convert.ToString(sub_srno_print) + "." + ch1;
                ch1++;
            }
            else if (check_pre_sub_id == lbl_main_stage_id.Text)
            {
                srno.Text = System.Convert.ToString(sub_srno_print) + "." + ch1;
                ch1++;
            }
            else
            {
                check_pre_sub_id = lbl_main_stage_id.Text;
                ch1 = 'A';
                sub_srno_print++;
                srno.Text = System.Convert.ToString(sub_srno_print) + "." + ch1;
                ch1++;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Deletes a main stage and its cost row in one batch, both limited to the session's user.
    /// Returns "Yes" when dbconnect reports a positive count, "No" otherwise, and "" after an
    /// exception.
    /// </summary>
    [WebMethod]
    public static string deleteActivity(string Mainstage_ID)
    {
        string show = "";
        try
        {
            string user_id = to_sql_number(Convert.ToString(HttpContext.Current.Session["User_id"]));
            string del = "delete from ProjectMain_stages where Mainstage_ID=" + to_sql_number(Mainstage_ID) + " and user_id=" + user_id + "  delete from  mainstage_per_cost where Mainstage_ID=" + to_sql_number(Mainstage_ID) + " and user_id=" + user_id + "";
            int status = dbconnect.ExecuteNonQuery(del);
            if (status > 0)
            {
                show = "Yes";
            }
            else
            {
                show = "No";
            }

            return show;

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return show;
    }


    /// <summary>
    /// Deletes one sub stage of the session's user. Returns "Yes" only when exactly one row is
    /// reported.
    /// </summary>
    [WebMethod]
    public static string delete_stage(string Stage_ID)
    {
        string show = "";
        try
        {

            string del = "delete from Project_Sub_stages where substage_id=" + to_sql_number(Stage_ID) + " and User_id=" + to_sql_number(Convert.ToString(HttpContext.Current.Session["User_id"])) + " ";
            int status = dbconnect.ExecuteNonQuery(del);
            if (status == 1)
            {
                show = "Yes";
            }
            else
            {
                show = "No";
            }

            return show;

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return show;
    }

    /// <summary>
    /// Returns a main stage's manager id as text for the session's user, or "" after an exception.
    /// </summary>
    [WebMethod]
    public static string SelectedManagerID(string mainstage_id)
    {
        string datashow = "";
        try
        {

            string str_get_manager = " select mainstage_manager_id from ProjectMain_stages  where mainstage_id=" + to_sql_number(mainstage_id) + " and user_id=" + to_sql_number(Convert.ToString(HttpContext.Current.Session["User_id"])) + " ";

            datashow = dbconnect.ExecScal(str_get_manager);


            return datashow;

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return datashow;
    }

    /// <summary>
    /// Sets a project's end date and stores its length in days with both ends counted: the same day
    /// gives 1, and ten consecutive days give 10. Dashes become slashes, so dd-MM-yyyy and
    /// dd/MM/yyyy both parse. The parsing sits outside any try, so a malformed date makes the whole
    /// call fail.
    /// </summary>
    [WebMethod]
    public static string update_project_end_date(string PRID, string end_date, string start_date)
    {
        string show = "";
        string final = "";

        string dt2 = start_date; DateTime start_datenew;
        if (dt2.Contains('-'))
        {
            dt2 = dt2.Replace('-', '/');

        }

        DateTime dt = DateTime.ParseExact(dt2, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        string cur_date1 = dt.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        DateTime dt3 = System.Convert.ToDateTime(cur_date1);
        start_datenew = dt3.Date;

        string dt4 = end_date; DateTime end_datenew;
        if (dt4.Contains('-'))
        {
            dt4 = dt4.Replace('-', '/');

        }
        DateTime dt5 = DateTime.ParseExact(dt4, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        string cur_date = dt5.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        DateTime dt1 = System.Convert.ToDateTime(cur_date);
        end_datenew = dt1.Date;

        // When the end is before the start, show stays empty, and the update writes that empty
        // text as project_Time.
        if (end_datenew >= start_datenew)
        {
            try
            {
                TimeSpan diff = new TimeSpan(00, 00, 00);
                diff = diff + end_datenew.Subtract(start_datenew);
                int differenceInDays = diff.Days;
                differenceInDays = differenceInDays + 1;
                show = differenceInDays.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
            }
        }

        int total;
        total = dbconnect.ExecuteNonQuery("update Project_master set End_Date='" + cur_date + "',project_Time='" + show + "' where PrID='" + to_sql_number(PRID) + "' and user_id=" + to_sql_number(Convert.ToString(HttpContext.Current.Session["User_id"])));
        if (total > 0)
        {
            final = "Project end date extended successfully.";
        }
        else
        {
            final = "Date not updated.";
        }
        return final;

    }

    /// <summary>
    /// Adds ("Submit") or updates a main stage with its cost and day allowance, but only when its
    /// end date is not after the project end date. The posted User_id must equal the session's, or
    /// "" is returned. An empty cost is sent as 0.
    /// </summary>
    [System.Web.Services.WebMethod()]
    public static string AddNewActivity(string add_update, string prid, string stage_Start_Date, string Activity_name, string User_id, string main_stage_Time_days, string _Main_Stage_Cost,
        string main_stage_manager, string _main_stage_End_Date, string _project_end_date, string _mainstage_id)
    {
        SqlCommand cmd = new SqlCommand();
        string returnresult = "";
        string sdate;

        string dt = stage_Start_Date;

        if (dt.Contains('-'))
        {
            stage_Start_Date = stage_Start_Date.Replace('-', '/');
        }

        string _dt = _main_stage_End_Date;

        if (_dt.Contains('-'))
        {
            _main_stage_End_Date = _main_stage_End_Date.Replace('-', '/');
        }

        try
        {
            if (User_id != Convert.ToString(HttpContext.Current.Session["User_id"])) return returnresult;
            if (add_update == "Submit")
            {
                string qry = "select P_plan_approval from Project_master where prid=" + to_sql_number(prid);
                dbconnect.ExecScal(qry);
                DateTime dtt = DateTime.ParseExact(stage_Start_Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                sdate = dtt.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

                DateTime dss = System.Convert.ToDateTime(sdate);

                DateTime endform = dss;

                DateTime enddss = System.Convert.ToDateTime(_project_end_date);

                string end_dt = "";

                // The main-stage end date may come as dd/MM/yyyy or in any form Convert.ToDateTime
                // accepts; on failure the raw text is kept and parsed next.
                try
                {
                    end_dt = DateTime.ParseExact(_main_stage_End_Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    end_dt = _main_stage_End_Date;
                }

                DateTime endtodate = System.Convert.ToDateTime(end_dt);

                if (endtodate <= enddss)
                {
                    cmd = new SqlCommand("sp_insert_mainstage_cost_perc", dbconnect.getConnection());
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@mainstage_name", SqlDbType.VarChar).Value = Activity_name;
                    cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = User_id;
                    cmd.Parameters.Add("@mainstage_percentage", SqlDbType.Int).Value = main_stage_Time_days;
                    if (_Main_Stage_Cost == "")
                    {
                        cmd.Parameters.Add("@mainstage_cost", SqlDbType.Int).Value = "0";
                    }
                    else
                    {
                        cmd.Parameters.Add("@mainstage_cost", SqlDbType.Int).Value = _Main_Stage_Cost;
                    }
                    cmd.Parameters.Add("@mainstage_manager_id", SqlDbType.Int).Value = main_stage_manager;
                    cmd.Parameters.Add("@send_for_approval", SqlDbType.Int).Value = 0;
                    cmd.Parameters.Add("@prid", SqlDbType.Int).Value = prid;

                    cmd.Parameters.Add("@startdate", SqlDbType.DateTime).Value = endform;
                    cmd.Parameters.Add("@enddate", SqlDbType.DateTime).Value = endtodate;


                    cmd.Parameters.Add("@pecentage", SqlDbType.Decimal).Value = 0;

                    cmd.Connection.Open();
                    int nvalue = cmd.ExecuteNonQuery();

                    // Only a positive count sets the success text. Otherwise returnresult stays
                    // "".
                    if (nvalue > 0)
                    {
                        returnresult = "Record inserted successfully.";
                        cmd.Connection.Close();
                    }
                }
                else
                {
                    returnresult = "New Activity cannot add, please extend project end date.";
                }
            }
            else
            {
                // Update path: both dates try dd/MM/yyyy first and fall back to Convert.ToDateTime
                // on the raw text.
                string dt_dt = stage_Start_Date;

                try
                {
                    dt_dt = DateTime.ParseExact(stage_Start_Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    dt_dt = stage_Start_Date;
                }

                DateTime sdate7 = System.Convert.ToDateTime(dt_dt);

                DateTime enddatepp = System.Convert.ToDateTime(_project_end_date);

                string dt1 = _main_stage_End_Date;

                try
                {
                    dt1 = DateTime.ParseExact(_main_stage_End_Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    dt1 = _main_stage_End_Date;
                }

                DateTime endate7 = System.Convert.ToDateTime(dt1);


                if (endate7 <= enddatepp)
                {
                    cmd = new SqlCommand("sp_update_mainstage_cost_perc", dbconnect.getConnection());
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@mainstage_name", SqlDbType.VarChar).Value = Activity_name;
                    cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = User_id;
                    cmd.Parameters.Add("@mainstage_percentage", SqlDbType.Int).Value = main_stage_Time_days;
                    if (_Main_Stage_Cost == "")
                    {
                        cmd.Parameters.Add("@mainstage_cost", SqlDbType.Int).Value = "0";
                    }
                    else
                    {
                        cmd.Parameters.Add("@mainstage_cost", SqlDbType.Int).Value = _Main_Stage_Cost;
                    }
                    cmd.Parameters.Add("@mainstage_manager_id", SqlDbType.Int).Value = main_stage_manager;
                    cmd.Parameters.Add("@send_for_approval", SqlDbType.Int).Value = 0;
                    cmd.Parameters.Add("@prid", SqlDbType.Int).Value = prid;

                    cmd.Parameters.Add("@startdate", SqlDbType.DateTime).Value = sdate7;
                    cmd.Parameters.Add("@enddate", SqlDbType.DateTime).Value = endate7;


                    cmd.Parameters.Add("@pecentage", SqlDbType.Decimal).Value = 0;
                    cmd.Parameters.Add("@mainstage_id", SqlDbType.Int).Value = _mainstage_id;

                    cmd.Connection.Open();
                    int nvalue = cmd.ExecuteNonQuery();

                    if (nvalue > 0)
                    {
                        returnresult = "Record updated successfully.";
                        cmd.Connection.Close();
                    }
                }
                else
                {
                    returnresult = "Activity cannot updated, please extend project end date.";
                }
            }


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return returnresult;

    }

    /// <summary>
    /// Computes an activity's end date from a start date and day count, extended by weekly off days
    /// and by holidays, and returns it as dd/MM/yyyy. The posted User_id must match the session's;
    /// otherwise "" is returned.
    /// </summary>
    [WebMethod]
    public static string ActivityEnd_date(string start_date, string days, string User_id)
    {
        string result_date = "";
        try
        {
            if (User_id != Convert.ToString(HttpContext.Current.Session["User_id"])) return result_date;
            if (start_date.Contains('-'))
            {
                start_date = start_date.Replace('-', '/');
            }

            if (start_date != "")
            {
                string cur_date;
                DateTime cur_date1;

                DateTime dt_start = DateTime.ParseExact(start_date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                cur_date = dt_start.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

                cur_date1 = System.Convert.ToDateTime(cur_date);
                DateTime end_date;

                // 0 days end on the start day; otherwise the span is start + days − 1.
                if (days == "0")
                {
                    end_date = cur_date1.AddDays(System.Convert.ToDouble(days));
                }
                else
                {
                    end_date = cur_date1.AddDays(System.Convert.ToDouble(days) - 1);
                }

                int holiday_days = 0;

                DateTime sdate = System.Convert.ToDateTime(cur_date);
                DateTime edate = end_date;

                int off_days = 0;

                string holiday_cal = "select day,week_no from tb_holiday_setting where  user_id=" + to_sql_number(User_id);
                DataTable dt = dbconnect.getData(holiday_cal);

                // Each tb_holiday_setting row names a weekday and either "All Week" or the week
                // numbers in which it is off. sdate restarts for each row, but edate keeps the
                // extensions from earlier rows.
                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        sdate = System.Convert.ToDateTime(cur_date);

                        string off_day = dr["day"].ToString();
                        string off_weeks = dr["week_no"].ToString();
                        if (off_weeks == "All Week")
                        {
                            for (; DateTime.Compare(sdate, edate) <= 0; sdate = sdate.AddDays(1))
                            {
                                if (off_day == "Sunday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Sunday)
                                    {
                                        off_days++;
                                        // Each off day found pushes edate one day further, so the
                                        // scan also covers the day that replaces it. Example: 7
                                        // days from a Monday end on Sunday; with Sunday off the
                                        // scan counts it, runs on to Monday, and the result
                                        // becomes Monday.
                                        edate = edate.AddDays(1);
                                    }
                                }
                                else if (off_day == "Monday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Monday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }
                                }
                                else if (off_day == "Tuesday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Tuesday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }

                                }
                                else if (off_day == "Wednesday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Wednesday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }


                                }
                                else if (off_day == "Thursday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Thursday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }


                                }
                                else if (off_day == "Friday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Friday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }


                                }
                                else if (off_day == "Saturday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Saturday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }

                                }
                            }
                        }
                        else
                        {
                            for (; DateTime.Compare(sdate, edate) <= 0; sdate = sdate.AddDays(1))
                            {
                                // Week of the month from the day number: days 1–7 are week 1 and
                                // days 8–14 week 2, so day 15 gives (14 / 7) + 1 = 3. Contains
                                // tests that digit against the week_no text, such as "2,4".
                                int week = ((sdate.Day - 1) / 7) + 1;
                                if (off_weeks.Contains(week.ToString()))
                                {
                                    if (off_day == "Sunday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Sunday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }
                                    }
                                    else if (off_day == "Monday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Monday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }
                                    }
                                    else if (off_day == "Tuesday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Tuesday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }

                                    }
                                    else if (off_day == "Wednesday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Wednesday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }


                                    }
                                    else if (off_day == "Thursday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Thursday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }


                                    }
                                    else if (off_day == "Friday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Friday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }


                                    }
                                    else if (off_day == "Saturday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Saturday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }

                                    }
                                }
                            }
                        }

                    }
                }

                // The off days are added to end_date, not edate. edate only bounded the scan.
                holiday_days = holiday_days + off_days;

                int year = DateTime.Now.Year;

                // Holidays are looked up over the original span, not the one extended by off days,
                // and only in the current year.
                dt = dbconnect.getData("select FromDate,ToDate,Type from HolidayMaster where user_id=" + to_sql_number(User_id) + " and FromDate between '" + cur_date1.ToShortDateString() + "' and '" + end_date.ToShortDateString() + "' and FromDate like '%" + year + "%' ");

                string type = "";
                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        type = dr["Type"].ToString();

                        string  h_Start_Date = dr["FromDate"].ToString();
                        string h_End_Date = dr["ToDate"].ToString();

                        if (type == "Single")
                        {
                            holiday_days++;
                        }
                        else if (type == "Multiple")
                        {
                            DateTime sdate1 = System.Convert.ToDateTime(h_Start_Date);
                            string str_holiday = "select day from tb_holiday_setting where week_no='All Week' and user_id=" + to_sql_number(User_id);

                            // dt now holds weekly-off rows. The outer foreach still walks the
                            // holiday rows it started with, and the correction below uses this new
                            // row count.
                            dt = dbconnect.getData(str_holiday);

                            if ((dt.Rows.Count > 0))
                            {

                                foreach (DataRow dr1 in dt.Rows)
                                {
                                    // Each off-day row scans the holiday from its first day with
                                    // its own count, which is added to holiday_days after the
                                    // scan.
                                    sdate = sdate1;
                                    off_days = 0;

                                    string day = dr1[0].ToString();

                                    for (; DateTime.Compare(sdate, System.Convert.ToDateTime(h_End_Date)) <= 0; sdate = sdate.AddDays(1))
                                    {

                                        if (day == "Sunday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Sunday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Monday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Monday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Tuesday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Tuesday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Wednesday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Wednesday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Thursday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Thursday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Friday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Friday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Saturday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Saturday)
                                            {
                                                off_days++;
                                            }
                                        }

                                    }

                                    holiday_days = holiday_days + off_days;
                                }
                            }
                            // each weekly-off day above counted the holiday's days not on it; less all but one holiday length, that leaves the days on none of them
                            holiday_days = holiday_days - (dt.Rows.Count - 1) * ((System.Convert.ToDateTime(h_End_Date) - sdate1).Days + 1);
                        }

                    }

                }

                end_date = end_date.AddDays(holiday_days);

                // ToShortDateString follows the current culture. When that is not MM/dd/yyyy the
                // ParseExact fails and the fallback formats end_date directly, so the result is
                // dd/MM/yyyy either way.
                result_date = end_date.ToShortDateString();
                try
                {
                    result_date = DateTime.ParseExact(result_date, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    result_date = end_date.ToString("dd/MM/yyyy");
                    ErrorLog.write(ex);
                }
            }
            return result_date;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

        return result_date;
    }

    /// <summary>
    /// Same calculation as ActivityEnd_date, for a stage: weekly off days push the scan end,
    /// holidays in the span add days, and the result is formatted directly as dd/MM/yyyy. Returns
    /// "" when the posted user_id differs from the session's or after any exception.
    /// </summary>
    [WebMethod]
    public static string StageEnd_Date(string start_date, string days, string user_id)
    {
        string result_date = "";
        try
        {
            if (user_id != Convert.ToString(HttpContext.Current.Session["User_id"])) return result_date;
            if (start_date.Contains('-'))
            {
                start_date = start_date.Replace('-', '/');
            }

            if (start_date != "")
            {
                string cur_date;
                DateTime cur_date1;

                DateTime dt_start = DateTime.ParseExact(start_date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                cur_date = dt_start.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

                cur_date1 = System.Convert.ToDateTime(cur_date);
                DateTime end_date;

                if (days == "0")
                {
                    end_date = cur_date1.AddDays(System.Convert.ToDouble(days));
                }
                else
                {
                    end_date = cur_date1.AddDays(System.Convert.ToDouble(days) - 1);
                }

                int holiday_days = 0;
                DateTime sdate = System.Convert.ToDateTime(cur_date1.ToString("MM/dd/yyyy"));
                DateTime edate = end_date;

                int off_days = 0;



                string holiday_cal = "select day,week_no from tb_holiday_setting where  user_id=" + to_sql_number(user_id);
                DataTable dt = dbconnect.getData(holiday_cal);

                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        // The scan restarts at the start date for each off-day row, while edate
                        // keeps the extensions from earlier rows.
                        sdate = cur_date1;

                        string off_day = dr["day"].ToString();
                        string off_weeks = dr["week_no"].ToString();
                        if (off_weeks == "All Week")
                        {
                            for (; DateTime.Compare(sdate, edate) <= 0; sdate = sdate.AddDays(1))
                            {
                                if (off_day == "Sunday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Sunday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }
                                }
                                else if (off_day == "Monday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Monday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }
                                }
                                else if (off_day == "Tuesday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Tuesday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }
                                }
                                else if (off_day == "Wednesday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Wednesday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }

                                }
                                else if (off_day == "Thursday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Thursday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }

                                }
                                else if (off_day == "Friday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Friday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }


                                }
                                else if (off_day == "Saturday")
                                {
                                    if (sdate.DayOfWeek == DayOfWeek.Saturday)
                                    {
                                        off_days++;
                                        edate = edate.AddDays(1);
                                    }

                                }
                            }
                        }
                        else
                        {
                            for (; DateTime.Compare(sdate, edate) <= 0; sdate = sdate.AddDays(1))
                            {
                                int week = ((sdate.Day - 1) / 7) + 1;
                                if (off_weeks.Contains(week.ToString()))
                                {
                                    if (off_day == "Sunday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Sunday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }
                                    }
                                    else if (off_day == "Monday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Monday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }
                                    }
                                    else if (off_day == "Tuesday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Tuesday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }
                                    }
                                    else if (off_day == "Wednesday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Wednesday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }

                                    }
                                    else if (off_day == "Thursday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Thursday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }

                                    }
                                    else if (off_day == "Friday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Friday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }


                                    }
                                    else if (off_day == "Saturday")
                                    {
                                        if (sdate.DayOfWeek == DayOfWeek.Saturday)
                                        {
                                            off_days++;
                                            edate = edate.AddDays(1);
                                        }

                                    }
                                }
                            }
                        }

                    }
                }

                // off_days holds the total over all weekly-off rows, because it is not reset
                // between them.
                holiday_days = holiday_days + off_days;

                int year = DateTime.Now.Year;

                dt = dbconnect.getData("select FromDate,ToDate,Type from HolidayMaster where user_id=" + to_sql_number(user_id) + " and FromDate between '" + cur_date1.ToShortDateString() + "' and '" + end_date.ToShortDateString() + "' and FromDate like '%" + year + "%' ");
                string type = "";
                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        type = dr["Type"].ToString();

                        string h_Start_Date = dr["FromDate"].ToString();
                        string h_End_Date = dr["ToDate"].ToString();
                        if (type == "Single")
                        {
                            holiday_days++;
                        }
                        else if (type == "Multiple")
                        {
                            DateTime sdate1 = System.Convert.ToDateTime(h_Start_Date);
                            string str_holiday = "select day from tb_holiday_setting where week_no='All Week' and user_id=" + to_sql_number(user_id);

                            // As in ActivityEnd_date, dt switches to weekly-off rows while the
                            // outer loop keeps its holiday rows.
                            dt = dbconnect.getData(str_holiday);

                            if ((dt.Rows.Count > 0))
                            {

                                foreach (DataRow dr1 in dt.Rows)
                                {
                                    sdate = sdate1;
                                    off_days = 0;

                                    string day = dr1[0].ToString();

                                    for (; DateTime.Compare(sdate, System.Convert.ToDateTime(h_End_Date)) <= 0; sdate = sdate.AddDays(1))
                                    {

                                        if (day == "Sunday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Sunday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Monday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Monday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Tuesday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Tuesday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Wednesday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Wednesday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Thursday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Thursday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Friday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Friday)
                                            {
                                                off_days++;
                                            }
                                        }
                                        else if (day == "Saturday")
                                        {
                                            if (sdate.DayOfWeek != DayOfWeek.Saturday)
                                            {
                                                off_days++;
                                            }
                                        }

                                    }
                                    holiday_days = holiday_days + off_days;
                                }
                            }
                            // each weekly-off day above counted the holiday's days not on it; less all but one holiday length, that leaves the days on none of them
                            holiday_days = holiday_days - (dt.Rows.Count - 1) * ((System.Convert.ToDateTime(h_End_Date) - sdate1).Days + 1);
                        }

                    }

                }

                end_date = end_date.AddDays(holiday_days);

                // The date is formatted straight to dd/MM/yyyy, whatever the current culture.
                result_date = end_date.ToString("dd/MM/yyyy");


            }

            return result_date;

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return result_date;
    }

    /// <summary>
    /// Returns a fixed string and reads no input.
    /// </summary>
    [WebMethod()]
    public static string add_stage_data()
    {
        return "ddd";
    }

    /// <summary>
    /// Builds the whole plan as one HTML table: a row per main stage, below it a row per sub stage,
    /// and below that a row per task, numbered 1, 1.A and 1.A.1. Each level comes from its own
    /// stored procedure, so the number of queries grows with the number of stages. Names are
    /// HTML-encoded; costs, days and dates are written as returned.
    /// </summary>
    [WebMethod()]
    public static string bindallactivity_stage_task(string User_id, string prid)
    {
        SqlDataAdapter cmd;
        string strfinal = "";
        char ch1 = 'A';
        try
        {
            if (User_id != Convert.ToString(HttpContext.Current.Session["User_id"])) return strfinal;
            StringBuilder strbldr = new StringBuilder();
            string Main_Stage_ID = "";
            // Main stages for the user and project come from select_main_stages_list; with no rows
            // an empty string is returned.
            cmd = new SqlDataAdapter("select_main_stages_list", dbconnect.getConnection());
            cmd.SelectCommand.CommandType = CommandType.StoredProcedure;
            cmd.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = User_id;
            cmd.SelectCommand.Parameters.Add("@prid", SqlDbType.BigInt).Value = prid;
            DataTable dt = new DataTable();
            cmd.Fill(dt);
            if ((dt.Rows.Count > 0))
            {
                strbldr.Append("  <table align='center' cellspacing=2 rules='all' cellpadding=5 id='plannningSheet' border=1 style='background-color:LightGoldenrodYellow;height:auto;overflow:scroll;'>");
                strbldr.Append("<tr style='background-color:#990000;color:White;'>\t");
                strbldr.Append("<th>Sr.No.</th>");
                strbldr.Append("<th>Activity Stages</th>");
                strbldr.Append("<th>Cost</th>");
                strbldr.Append("<th>Time (Days)</th>");
                strbldr.Append("<th style='width:80px'>Start Date</th>");
                strbldr.Append("<th   style='width:80px'>End Date</th>");
                strbldr.Append("<th>Manager</th>");
                strbldr.Append("<th></th>");
                strbldr.Append("</tr>");
                // m numbers the main stages from 1 and is the first part of every number below it.
                int m = 1; //Main stage row index

                foreach (DataRow dr in dt.Rows)
                {
                    Main_Stage_ID = dr["Mainstage_ID"].ToString();


                    strbldr.Append("<tr style='background-color:#ffc9bb;color:Black;'>\t");


                    strbldr.Append("<td  class='one'>" + m + "</td>");

                    strbldr.Append("<td class='two'><a id='" + Main_Stage_ID + "' title='View Stage' style='color:Blue;cursor:pointer;font-size:13px;font-family:Verdana;'>" + HttpUtility.HtmlEncode(dr["mainstage_name"].ToString()) + "</a></td>");
                    strbldr.Append("<td  class='three'>" + dr["main_cost"].ToString() + "</td>");
                    strbldr.Append("<td  class='four'>" + dr["mainstage_percentage"].ToString() + "</td>");
                    strbldr.Append("<td  class='five'>" + dr["start_datenew"].ToString() + "</td>");
                    strbldr.Append("<td  class='six'>" + dr["end_datenew"].ToString() + "</td>");
                    strbldr.Append("<td  class='seven'>" + HttpUtility.HtmlEncode(dr["EName"].ToString()) + "</td>");
                    // The Edit, Delete and Add Stage links all carry the main stage id, so the
                    // title tells which action was clicked.
                    strbldr.Append("<td  class='eight'><img src='../images/edit-icon.png' style='width:20px;cursor: pointer' /> <div style='display: none;' class='help_div' > <a  id='" + Main_Stage_ID + "'  title='Edit Activity' style='color:Blue;cursor:pointer;font-size:13px;font-family:Verdana;' >Edit</a> <br/><a id='" + Main_Stage_ID + "' title='Delete Activity'  style='color:Blue;cursor:pointer;font-size:13px;font-family:Verdana;' >Delete</a><br/><a id='" + Main_Stage_ID + "' title='Add Stage' style='color:Blue;cursor:pointer;font-size:13px;font-family:Verdana;' >Add Stage</a></div></td>");
                    strbldr.Append("</tr>");


                    cmd = new SqlDataAdapter("select_stages_list", dbconnect.getConnection());
                    cmd.SelectCommand.CommandType = CommandType.StoredProcedure;
                    cmd.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = User_id;
                    cmd.SelectCommand.Parameters.Add("@prid", SqlDbType.BigInt).Value = prid;
                    cmd.SelectCommand.Parameters.Add("@main_stage_id", SqlDbType.BigInt).Value = Main_Stage_ID;
                    DataTable dt1 = new DataTable();
                    cmd.Fill(dt1);
                    int j = 0; //Sub stage counter
                    if ((dt1.Rows.Count > 0))
                    {
                        // Letters start again at A for each main stage.
                        ch1 = 'A';
                        foreach (DataRow dr1 in dt1.Rows)
                        {

                            j++;
                            // After Z (the 26th) the 27th sub stage continues at 'a' instead of
                            // the character that follows 'Z'.
                            if (j == 27)
                            {
                                ch1 = 'a';
                            }

                            string sub_stage_id = dr1["substage_id"].ToString();



                            // The tasks are fetched before the sub-stage row is written, because
                            // whether the name becomes a link depends on having tasks.
                            cmd = new SqlDataAdapter("select_task_list", dbconnect.getConnection());
                            cmd.SelectCommand.CommandType = CommandType.StoredProcedure;
                            cmd.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = User_id;
                            cmd.SelectCommand.Parameters.Add("@prid", SqlDbType.BigInt).Value = prid;
                            cmd.SelectCommand.Parameters.Add("@stage_id", SqlDbType.BigInt).Value = sub_stage_id;
                            DataTable dt_task = new DataTable();
                            cmd.Fill(dt_task);


                            // Each sub-stage row carries its main stage id as its tr id, and each
                            // task row carries its sub stage id.
                            strbldr.Append("<tr id='" + Main_Stage_ID + "' class='Class_stages' id='PQR" + sub_stage_id + "' style='background-color:#E6FFFF;color:Black;' >\t");

                            strbldr.Append("<td  class='one'>" + m + "." + ch1 + " </td>");
                            // The sub-stage name is a "View Task" link only when the sub stage has
                            // tasks.
                            if (dt_task.Rows.Count > 0)
                            {
                                strbldr.Append("<td  class='two'><a id='" + sub_stage_id + "' title='View Task' style='color:Blue;cursor:pointer;font-size:13px;font-family:Verdana;'>" + HttpUtility.HtmlEncode(dr1["sub_stage_desc"].ToString()) + "</a></td>");
                            }
                            else
                            {
                                strbldr.Append("<td  class='two'>" + HttpUtility.HtmlEncode(dr1["sub_stage_desc"].ToString()) + "</td>");
                            }

                            strbldr.Append("<td  class='three'>" + dr1["per_stage_cost"].ToString() + "</td>");
                            strbldr.Append("<td  class='four'>" + dr1["total_days"].ToString() + "</td>");
                            strbldr.Append("<td  class='five'>" + dr1["startdate_DATE"].ToString() + "</td>");
                            strbldr.Append("<td  class='six'>" + dr1["pdc1_DATE"].ToString() + "</td>");
                            strbldr.Append("<td  class='seven' >" + HttpUtility.HtmlEncode(dr1["EName"].ToString()) + "</td>");
                            strbldr.Append("<td class='eight'><img src='../images/edit-icon.png' style='width:20px;cursor: pointer;' /> <div style='display: none;' class='help_div'><a id='" + sub_stage_id + "' title='Edit Stage' style='color:Blue;cursor:pointer;font-size:13px;font-family:Verdana;' >Edit</a> <br/><a id='" + sub_stage_id + "' title='Delete Stage' style='color:Blue;cursor:pointer;font-size:13px;font-family:Verdana;' >Delete</a><div/></td>");
                            strbldr.Append("</tr>");




                            if ((dt_task.Rows.Count > 0))
                            {
                                // Task numbers start again at 1 under each sub stage.
                                int brow = 1;
                                foreach (DataRow dr_task in dt_task.Rows)
                                {
                                    string sub_Sub_stage = dr_task["subsubstage_id"].ToString();


                                    strbldr.Append("<tr id='" + sub_stage_id + "' class='aaaabb' id='ABC" + sub_stage_id + "' style='background-color:white;color:Black;'>\t");
                                    strbldr.Append("<td  class='one'>" + m + "." + ch1 + "." + brow + " </td>");
                                    strbldr.Append("<td  class='two'>" + HttpUtility.HtmlEncode(dr_task["sub_Sub_stage_desc"].ToString()) + "</td>");
                                    strbldr.Append("<td  class='three'>" + dr_task["per_stage_cost"].ToString() + "</td>");
                                    strbldr.Append("<td  class='four'>" + dr_task["total_days"].ToString() + "</td>");
                                    strbldr.Append("<td class='five'>" + dr_task["startdate_DATE"].ToString() + "</td>");
                                    strbldr.Append("<td class='six'>" + dr_task["pdc1_DATE"].ToString() + "</td>");
                                    strbldr.Append("<td class='seven'>" + HttpUtility.HtmlEncode(dr_task["EName"].ToString()) + "</td>");
                                    strbldr.Append("<td></td>");
                                    strbldr.Append("</tr>");

                                    brow++;

                                }
                            }


                            ch1++;
                        }
                    }
                    m++;

                }
                strbldr.Append("</table>");
            }

            strfinal = strbldr.ToString();

            return strfinal;

        }

        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return strfinal;

    }

    /// <summary>
    /// Returns the project's team as DataSet XML with a table named EmployeeList. The XML of an
    /// empty DataSet comes back when the user check fails, the team list is empty or no active
    /// employee matches.
    /// </summary>
    [WebMethod]
    public static string bind_Employee_Name_checkbox_list(string User_id, string prid)
    {
        DataSet ds1 = new DataSet();

        DataTable dt = new DataTable();
        try
        {
            if (User_id != Convert.ToString(HttpContext.Current.Session["User_id"])) return ds1.GetXml();

            string emp_list = dbconnect.ExecScal("select Project_team_id from Project_master where user_id=" + to_sql_number(User_id) + " and PrID=" + to_sql_number(prid) + "");

            if (!(emp_list == ""))
            {
                // Each id goes through to_sql_number after the trailing comma is dropped, so
                // "4,7," gives "4,7".
                string str = string.Join(",", emp_list.TrimEnd(',').Split(',').Select(id => to_sql_number(id)));

                dt = dbconnect.getData("SELECT  [EID],[EName] FROM [Project_Monitor].[dbo].[EmployeeMaster] where ([user_id] = " + to_sql_number(User_id) + " and working_status=1  and EID in(" + str + ")) order by [EName]");
                dt.TableName = "EmployeeList";
                if (dt.Rows.Count > 0)
                {
                    ds1.Tables.Add(dt);
                }
            }
        }
        catch (Exception ex)
        { ErrorLog.write(ex); }

        return ds1.GetXml();
    }

    /// <summary>
    /// Returns the employee ids linked to a sub stage as DataSet XML in a table named EmployeeIDS,
    /// or an empty DataSet's XML when there are none.
    /// </summary>
    [WebMethod]
    public static string bind_selected_Employee_Name_list(string Sub_stage_id)
    {
        DataSet ds1 = new DataSet();

        DataTable dt = new DataTable();
        try
        {
            string qr = " select emp_id from Sub_stage_employee_info where Sub_stage_id=" + to_sql_number(Sub_stage_id) + " and user_id=" + to_sql_number(Convert.ToString(HttpContext.Current.Session["User_id"])) + " ";
            dt = dbconnect.getData(qr);
            dt.TableName = "EmployeeIDS";
            if (dt.Rows.Count > 0)
            {
                ds1.Tables.Add(dt);
            }

        }
        catch (Exception ex)
        { ErrorLog.write(ex); }

        return ds1.GetXml();
    }

    /// <summary>
    /// Inserts ("Submit") or updates ("Update") a sub stage and keeps its employee links in
    /// Sub_stage_employee_info in step with the comma-separated ids. Returns "yes" when no error
    /// was caught, including when TypeButton is neither value, and "Data not submited." after a
    /// logged failure.
    /// </summary>
    [WebMethod()]
    public static string Add_Update_stage_Deta_ils(string TypeButton, string User_id, int client_id, int project_id, string mainstage_id,
        string sub_stage, string start_date, string pdc_date,
        int total_days, string Totalcost, string selected_empid, string _allow_sub_stage, string substage_id, string empIDs_with_comma)
    {
        SqlCommand cmd = new SqlCommand();
        // No ids becomes "0", so one link row for employee 0 is written. A trailing comma is
        // dropped, so "3,9," gives "3,9".
        if (empIDs_with_comma == "") empIDs_with_comma = "0";
        else empIDs_with_comma = empIDs_with_comma.TrimEnd(',');

        try
        {
            if (User_id != Convert.ToString(HttpContext.Current.Session["User_id"])) return "";
            if (TypeButton == "Submit")
            {
                DateTime sdate;
                DateTime pdate;
                int manager_id;
                decimal sub_stage_cost;
                decimal sub_stage_percentage;

                // Dates must be exactly dd/MM/yyyy on this path. Any other form throws, and the
                // outer catch returns the failure text.
                sdate = DateTime.ParseExact(start_date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                pdate = DateTime.ParseExact(pdc_date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);


                manager_id = 0;
                sub_stage_cost = 0;
                if ((Totalcost == ""))
                {
                    sub_stage_cost = 0;
                }
                else
                {
                    sub_stage_cost = System.Convert.ToDecimal(Totalcost.ToString());
                }
                sub_stage_percentage = 0;

                string qry;
                string stat;
                int status;
                int result;
                try
                {
                    qry = "select P_plan_approval from Project_master where prid=" + project_id;
                    stat = dbconnect.ExecScal(qry);

                    // New sub stages are sent with send_for_approval 1 whatever the plan flag read
                    // above.
                    status = 1;

                    cmd = new SqlCommand("sp_insert_substage", dbconnect.getConnection());
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@cid", SqlDbType.Int).Value = client_id;
                    cmd.Parameters.Add("@Prid", SqlDbType.Int).Value = project_id;
                    cmd.Parameters.Add("@Mainstage_ID", SqlDbType.Int).Value = mainstage_id;
                    cmd.Parameters.Add("@sub_stage_desc", SqlDbType.VarChar).Value = sub_stage;
                    cmd.Parameters.Add("@start_date", SqlDbType.DateTime).Value = sdate;
                    cmd.Parameters.Add("@PDC_date", SqlDbType.DateTime).Value = pdate;
                    cmd.Parameters.Add("@manager_id", SqlDbType.Int).Value = manager_id;
                    cmd.Parameters.Add("@total_days", SqlDbType.Int).Value = total_days;
                    cmd.Parameters.Add("@per_stage_cost", SqlDbType.Decimal).Value = sub_stage_cost;
                    cmd.Parameters.Add("@EMPid", SqlDbType.Int).Value = selected_empid;
                    cmd.Parameters.Add("@substage_percentages", SqlDbType.Decimal).Value = sub_stage_percentage;
                    cmd.Parameters.Add("@User_id", SqlDbType.Int).Value = User_id;
                    cmd.Parameters.Add("@send_for_approval", SqlDbType.Int).Value = status;

                    if (_allow_sub_stage == "true")
                    {
                        cmd.Parameters.Add("@allow_s_s_stage", SqlDbType.Int).Value = 1;
                    }
                    else
                    {
                        cmd.Parameters.Add("@allow_s_s_stage", SqlDbType.Int).Value = 0;
                    }

                    cmd.Parameters.Add("@result", SqlDbType.BigInt).Direction = ParameterDirection.Output;
                    cmd.Connection.Open();
                    result = cmd.ExecuteNonQuery();


                    cmd.Connection.Close();

                    if (result > 0)
                    {
                        // Each id is parsed with int.Parse. A non-numeric id throws after the sub
                        // stage is already inserted, and the call then reports failure.
                        int Sub_stage_id = int.Parse(cmd.Parameters["@result"].Value.ToString());

                        foreach (string emp in empIDs_with_comma.Split(','))
                        {
                            int emp_id = int.Parse(emp);
                            string emp_qry = "insert into Sub_stage_employee_info(Sub_stage_id,emp_id,user_id,prid) values(" + Sub_stage_id + "," + emp_id + "," + to_sql_number(User_id) + "," + project_id + ")";
                            dbconnect.ExecuteNonQuery(emp_qry);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.write(ex);
                    return "Data not submited.";
                }
                finally
                {
                    cmd.Connection.Close();
                }
            }
            else if (TypeButton == "Update")
            {
                // Updates accept dashes as well as slashes. The end date falls back to
                // Convert.ToDateTime if the exact pattern fails.
                if (pdc_date.Contains('-'))
                {
                    pdc_date = pdc_date.Replace('-', '/');
                }

                if (start_date.Contains('-'))
                {
                    start_date = start_date.Replace('-', '/');
                }

                DateTime enddateee;
                DateTime st_date;
                try
                {
                    enddateee = DateTime.ParseExact(pdc_date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    enddateee = System.Convert.ToDateTime(pdc_date);
                }

                st_date = DateTime.ParseExact(start_date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                int nvalue;

                try
                {
                    cmd = new SqlCommand("sp_update_substage", dbconnect.getConnection());
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@substage_id", substage_id);
                    cmd.Parameters.AddWithValue("@sub_stage_desc", sub_stage);
                    cmd.Parameters.AddWithValue("@start_date", st_date);
                    cmd.Parameters.AddWithValue("@PDC_date", enddateee);
                    cmd.Parameters.AddWithValue("@total_days", total_days);
                    cmd.Parameters.AddWithValue("@per_stage_cost", Totalcost);
                    cmd.Parameters.AddWithValue("@EMPid", selected_empid);

                    if (_allow_sub_stage == "true")
                    {
                        cmd.Parameters.AddWithValue("@allow_s_s_stage", 1);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@allow_s_s_stage", 0);
                    }

                    cmd.Parameters.AddWithValue("@substage_percentages", 0);

                    cmd.Connection.Open();
                    nvalue = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (nvalue > 0)
                    {
                        string empids_added = "";
                        // Missing links are inserted first, then links not in the list are
                        // deleted. With existing links 3 and 5 and posted "3,9", 9 is added and 5
                        // removed.
                        foreach (string emp in empIDs_with_comma.Split(','))
                        {
                            string emp_id = to_sql_number(emp);
                            string emp_qry = "declare @count as int; set @count=( select COUNT(emp_id) from Sub_stage_employee_info where Sub_stage_id=" + to_sql_number(substage_id) + " and emp_id=" + emp_id + ") if(@count=0) insert into Sub_stage_employee_info(Sub_stage_id,emp_id,user_id,prid) values(" + to_sql_number(substage_id) + "," + emp_id + "," + to_sql_number(User_id) + "," + project_id + ")";
                            dbconnect.ExecuteNonQuery(emp_qry);
                            empids_added = empids_added + emp_id + ',';
                        }
                        string final_remove_empids = empids_added.TrimEnd(',');

                        // final_remove_empids lists every posted id, so only links outside the
                        // posted list are removed.
                        dbconnect.ExecuteNonQuery("delete from Sub_stage_employee_info where Sub_stage_id=" + to_sql_number(substage_id) + " and emp_id not IN(" + final_remove_empids + ")");
                    }

                }
                catch (Exception ex)
                {
                    ErrorLog.write(ex);
                    return "Data not submited.";
                }
                finally
                {
                    cmd.Connection.Close();
                }

            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
            return "Data not submited.";
        }

        return "yes";
    }

    /// <summary>
    /// Upload mode hides the manual fields. A Director keeps the employee picker; others get the
    /// no-stage option instead.
    /// </summary>
    protected void rb_upload_ExcelSheet_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            lbl_message.Text = "";
            div_task_textbox.Visible = false;
            div_start_date.Visible = false;
            div_days.Visible = false;
            div_completion_date.Visible = false;
            div_time_Minutes.Visible = false;
            div_cost.Visible = false;
            if (designation == "Director")
            {
                div_select_Emp.Visible = true;
                div_other_stage_option.Visible = false;
            }
            else
            {
                div_select_Emp.Visible = false;
                chk_no_stage.Visible = true;
                div_other_stage_option.Visible = true;
            }

            div_upload_excelFile_control.Visible = true;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Manual mode shows the full form and employee picker and clears the no-stage choice, which
    /// the manual path does not read.
    /// </summary>
    protected void rb_upload_Manually_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            lbl_message.Text = "";
            chk_no_stage.Checked = false;
            div_task_textbox.Visible = true;
            div_start_date.Visible = true;
            div_days.Visible = true;
            div_completion_date.Visible = true;
            div_time_Minutes.Visible = true;
            div_cost.Visible = true;
            div_select_Emp.Visible = true;
            div_upload_excelFile_control.Visible = false;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// A task without a sub stage needs no sub-stage choice, so the selection is cleared and the
    /// sub-stage validator hidden so it no longer blocks the submit.
    /// </summary>
    protected void chk_no_stage_CheckedChanged(object sender, EventArgs e)
    {
        lbl_message.Text = "";
        ddlsubstage.ClearSelection();
        RequiredFieldValidator7.Visible = false;
    }

}
