/*
 * Creates, lists, edits, closes, approves and deletes project records for the user whose id is
 * held in session. On the first request it fills the project-manager and client drop-downs and
 * proposes the next project code. Saving sends the form to a stored procedure, then clears the
 * form and rebinds those lists and the next code. The grid is filled by a stored procedure
 * filtered by User_id, and each grid event writes to Project_master and then rebinds the grid.
 * User_id is a plain field, so Page_Load must copy it from session on every request before any
 * binder or handler runs.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.UI.WebControls.Expressions;
public partial class html_ProjectMaster : System.Web.UI.Page
{
    /// <summary>
    /// Connection used for the project-name lookup and the insert; its connection string is
    /// assigned just before each of those uses.
    /// </summary>
    SqlConnection cn = new SqlConnection();
    /// <summary>
    /// Connection shared by grid binding, row updates, deletes and row commands; each use opens it
    /// around one statement and closes it in a finally block, so it is closed between statements.
    /// </summary>
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    SqlDataAdapter adt;
    DataSet ds;
    /// <summary>
    /// Page fields live only for the current request, because a new page instance handles each
    /// postback; nothing here carries over between requests.
    /// </summary>
    string new_pcode,pname, pcode, padmin, billingamt, workfrom, workto, narration, billingentry, psr_rp, psr_kp, psr_ad, psr_dd, psr_bs, cname, Pteam, End_user, end_date;
    string strSelect;
    public DataTable dt;
    SqlDataReader dr;
    SqlCommand cmd;
    /// <summary>
    /// Set from Session["User_id"] in Page_Load and used to filter every query and insert on this
    /// page.
    /// </summary>
    int User_id;
    int var;
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            //ID:Purpose: If we didn't get Admin session then this page will redirect to login page for security issue.
            if (Session["Admin"] == null || Session["User_id"] == null)
            {
                Response.Redirect("~/index.aspx");
            }
            // First request only: these binders clear and refill their lists, so running them on
            // postback would wipe the user's selections. User_id must already be set because every
            // list is filtered by it.
            if (IsPostBack == false)
            {
                User_id = int.Parse(Session["User_id"].ToString());
                Bind_Project_Manager();
                bind_client_list();
                Bind_new_projectCode();
            }
            // Postbacks need User_id again because the field is not kept between requests.
            if (IsPostBack == true)
            {
                User_id = int.Parse(Session["User_id"].ToString());
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    //BIND CODE
    public void Bind_new_projectCode()
    {
        // Proposes the next project code from the highest numeric part among this user's codes and
        // writes it to txtPCode and Session["Pcode"].
        try
        {

            // Drops the first character of each PCode, casts the rest to int and takes the
            // maximum, or 0 when the user has no projects. For example, codes P07 and P12 give 12,
            // so the next code is P13.
            strSelect = "select isnull(max(cast(substring(PCode,2,10) as int)),0) from Project_master where user_id=" + User_id + "";
            dt = dbconnect.getData(strSelect);
            if (dt.Rows.Count > 0)
            {
                string codeval = "";
                int codevalue = 0;
                // Keeps the value of the last row; the max() query without GROUP BY returns a
                // single row, so this is that one value.
                foreach (DataRow dr in dt.Rows)
                {
                    codeval = dr[0].ToString();
                }

                codevalue = Convert.ToInt32(codeval);
                codevalue = codevalue + 1;
                // Values 1 to 9 get a leading zero, so codes read P01 to P09; 10 and above are
                // written as they are, e.g. 10 gives P10 and 123 gives P123. With no projects the
                // max is 0, so the code is P01.
                if (codevalue == 1 || codevalue == 2 || codevalue == 3 || codevalue == 4 || codevalue == 5 || codevalue == 6 || codevalue == 7 || codevalue == 8 || codevalue == 9)
                {
                    new_pcode = "P0" + codevalue;
                }
                else
                {
                    new_pcode = "P" + codevalue;
                }
                txtPCode.Text = new_pcode;
                Session["Pcode"] = new_pcode;
            }
            else
            {
                new_pcode = "P01";
                txtPCode.Text = new_pcode;
                Session["Pcode"] = new_pcode;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        finally
        {
            cn.Close();
        }
    }
    /// <summary>
    /// Fills the client drop-down with this user's clients, sorted by name, with a placeholder item
    /// first.
    /// </summary>
    public void bind_client_list()
    {
        try
        {
            ddlCName.Items.Clear();
            // The placeholder has no separate value, so its Value is its text "-Select-". If it is
            // left selected, Convert.ToInt32 in btnSave_Click throws, and the outer catch logs the
            // error without saving.
            ddlCName.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-"));
            string strSelect = "SELECT [CName], [CID] FROM [ClientMaster] WHERE [user_id] = "+User_id+" ORDER BY [CName]";
            dt = dbconnect.getData(strSelect);

            ddlCName.DataSource = dt;
            ddlCName.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Fills the project-head list with this user's employees through employee_list, then inserts
    /// the placeholder at index 0 so it shows first.
    /// </summary>
    public void Bind_Project_Manager()
    {
        try
        {         
          
             ddl_selectProjectManager.Items.Clear();
                    employee_list emp=new employee_list ();
                    emp.show_employee_list(ddl_selectProjectManager,Convert.ToString(User_id));
                    ddl_selectProjectManager.Items.Insert(0, new System.Web.UI.WebControls.ListItem("- Select Project Head -"));

        }

  catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void ddlCName_SelectedIndexChanged(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Looks up the code stored for the chosen project name in PName_codes for this user.
    /// ExecuteScalar returns null when no row matches, and Convert.ToString(null) gives an empty
    /// string, which clears the code box.
    /// </summary>
    protected void ddlPDetails_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            pname = ddlPDetails.SelectedValue;
            cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
            strSelect = "Select PCode from PName_codes where PName=@PName and user_id="+User_id+"";
            SqlCommand command = new SqlCommand(strSelect, cn);
            command.Parameters.AddWithValue("@PName", pname ?? "");
            cn.Open();
            object code_value = command.ExecuteScalar();
            cn.Close();
            pcode = Convert.ToString(code_value);
            txtPCode.Text = pcode;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

    }
    protected void btnExit_Click(object sender, EventArgs e)
    {
        Response.Redirect("Home.aspx");
    }

    /// <summary>
    /// Passes the code currently in txtPCode to AddAssignment.aspx through session.
    /// </summary>
    protected void btnAddAssign_Click(object sender, EventArgs e)
    {
        Session["pcode"] = txtPCode.Text;
        Response.Redirect("AddAssignment.aspx");
    }

    //ADDING FIELD VALUES IN THE TABLE
    protected void btnSave_Click(object sender, EventArgs e)
    {
        // Validates the team selection, gathers the form values, inserts the project through
        // Sp_NewProject_insert, and on success resets the form for the next entry.
        try
        {   
            string team_names = "", team_ids = "";

            // Title-cases the name, e.g. "new website" becomes "New Website"; ToTitleCase leaves
            // words written entirely in capitals unchanged.
            pname = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(txtPName.Text.Trim());
            // The two passes build comma-terminated lists of the selected members' texts and
            // values in the same order. For example, picking ids 4 and 9 gives "4,9,". The
            // trailing comma is removed again by TrimEnd when a row is edited.
            foreach (ListItem item in ddl_employee11.Items)
            {
                if (item.Selected)
                {
                    team_names = team_names + item.Text + ",";
                }               
            }
            foreach (ListItem item in ddl_employee11.Items)
            {
                if (item.Selected)
                {
                    team_ids = team_ids + item.Value + ",";
                }              
            }

            // An empty id list means no member was picked, so the save stops here with a message.
            if (team_ids == "")
            {
                lblInsert.Text = "Please Select Team members.";
            }
            else
            {
                
                pcode = txtPCode.Text.Trim();
                string pdesc = txt_projectdesc.Text.Trim();
                string suppcost = txtSupplyCost.Text.Trim();
                string _project_cost = txt_projectcost.Text.Trim();
                 string pdays = txt_completion_time.Text;
                
                int cid = Convert.ToInt32(ddlCName.SelectedValue);
                string ptime = txt_time.Text;
                end_date = EndDate.Text;
                End_user = txtenduser.Text;
                int projectmanager_id = Convert.ToInt32(ddl_selectProjectManager.SelectedValue);
                string currency="";
                // currency takes the text of the selected radio item, or stays empty when none is
                // selected.
                foreach (ListItem item in rb_currency.Items)
                {
                    if (item.Selected)
                    {
                        currency = rb_currency.SelectedItem.Text;
                        break;
                    }
                    else
                    {
                        currency = "";
                    }
                }
                cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
                SqlCommand cmd = new SqlCommand("Sp_NewProject_insert", cn);
                cmd.CommandType = CommandType.StoredProcedure;                   
                cmd.Parameters.Add("@PName", SqlDbType.VarChar).Value = pname;
                cmd.Parameters.Add("@Project_team", SqlDbType.VarChar).Value = team_names;
                cmd.Parameters.Add("@End_user", SqlDbType.VarChar).Value = End_user;
                cmd.Parameters.Add("@PCode", SqlDbType.VarChar).Value = pcode;
                cmd.Parameters.Add("@project_desc", SqlDbType.VarChar).Value = pdesc;
                cmd.Parameters.Add("@project_cost", SqlDbType.VarChar).Value = _project_cost;
                cmd.Parameters.Add("@supply_cost", SqlDbType.VarChar).Value = suppcost;
                cmd.Parameters.Add("@project_Time", SqlDbType.VarChar).Value = pdays;
                cmd.Parameters.Add("@C_id", SqlDbType.Int).Value = cid;
                cmd.Parameters.Add("@Project_team_id", SqlDbType.NVarChar).Value = team_ids;
                // Start and end dates are passed as strings to DateTime parameters. They are
                // converted when the command executes, so an unparseable date makes
                // ExecuteNonQuery throw; the inner catch logs it and the form keeps its values.
                cmd.Parameters.Add("@pro_startdate", SqlDbType.DateTime).Value = ptime;
                cmd.Parameters.Add("@End_Date", SqlDbType.DateTime).Value = end_date;
                // The period is fixed to "Days", matching the day count that CalculateDays writes
                // to the completion-time box.
                cmd.Parameters.Add("@project_period", SqlDbType.VarChar, 20).Value = "Days";
                cmd.Parameters.Add("@projectmanager_id",SqlDbType.Int).Value=projectmanager_id;
                cmd.Parameters.Add("@User_id", SqlDbType.Int).Value = User_id;
                cmd.Parameters.Add("@currency", SqlDbType.VarChar).Value = currency;
                // New projects are stored with plan approval already set.
                cmd.Parameters.Add("@P_plan_approval", SqlDbType.Bit).Value = 1;
                try
                {
                    cn.Open();
                        cmd.ExecuteNonQuery();
                        lblInsert.Visible = true;
                        lblInsert.Text = "Record inserted successfully";
                        lnl_go_projet_plan.Visible = true;
                        // The order matters. clear() empties txtPCode, and Bind_new_projectCode
                        // runs after the insert so its max() includes the code just saved and
                        // refills the box with the next one.
                        clear();
                        Bind_Project_Manager();
                        bind_client_list();
                        rb_currency.ClearSelection();
                        Bind_new_projectCode();
                }
                catch (Exception ex)
                {
                    ErrorLog.write(ex);
                }
                finally
                {
                    // Closes and disposes cn after the insert attempt; the next request builds a
                    // new page with a fresh connection.
                    cn.Close();
                    cn.Dispose();
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

    }
    /// <summary>
    /// Empties the text inputs and the team selection. It does not touch txtSupplyCost or the
    /// drop-downs; the save handler rebinds those separately.
    /// </summary>
    public void clear()
    {
        txtPCode.Text = "";
        txtPName.Text = "";
        txt_time.Text = "";
        txt_projectcost.Text = "";
        txt_projectdesc.Text = "";
        txt_completion_time.Text = "";
        txtenduser.Text = "";
        txt_time.Text = "";
        EndDate.Text = "";
        ddl_employee11.ClearSelection();
    }


  
    
    protected void btnCloseAssign_Click(object sender, EventArgs e)
    {
        Response.Redirect("IndividualWIP.aspx");
    }
    
    /// <summary>
    /// Records in session which option was chosen, 1 for this button and 0 for rbFull, for use by
    /// later requests.
    /// </summary>
    protected void rbPartial_CheckedChanged(object sender, EventArgs e)
    {
        Session["Partial"] = 1;
    }

    protected void rbFull_CheckedChanged(object sender, EventArgs e)
    {
        Session["Partial"] = 0;
    }
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        bind_projectdetils_grid();
    }

    protected void gv_Project_details_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        gv_Project_details.EditIndex = -1;
    }
    protected void gv_Project_details_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        
    }
    /// <summary>
    /// Binds the grid with this user's projects. When there are no rows, only the label changes and
    /// the grid keeps whatever data it last showed.
    /// </summary>
    public void bind_projectdetils_grid()
    {
        try
        {
            adt = new SqlDataAdapter("sp_select_projectmaster_details", con);
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@User_id", SqlDbType.Int).Value = User_id;
            DataTable dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                lblInsert.Text = "";
                gv_Project_details.DataSource = dt;
                gv_Project_details.DataBind();
            }
            else
            {
                lblInsert.Text = " No records found.";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Setting EditIndex and rebinding first makes the row render with its edit template, so
    /// FindControl can then reach lbl_prid and chkprojectteam in that row.
    /// </summary>
    protected void gv_Project_details_RowEditing1(object sender, GridViewEditEventArgs e)
    {
        gv_Project_details.EditIndex = e.NewEditIndex;
        bind_projectdetils_grid();
        Label lblid = (Label)gv_Project_details.Rows[e.NewEditIndex].Cells[0].FindControl("lbl_prid");
        CheckBoxList chklist = (CheckBoxList)gv_Project_details.Rows[e.NewEditIndex].Cells[2].FindControl("chkprojectteam");
        DataTable dt = new DataTable();
        // Reads the stored team id list for the row being edited.
        using (SqlDataAdapter teamAdapter = new SqlDataAdapter("select project_team_id from Project_Master where PrID=@PrID", con))
        {
            teamAdapter.SelectCommand.Parameters.AddWithValue("@PrID", lblid.Text);
            teamAdapter.Fill(dt);
        }
        foreach (DataRow dr in dt.Rows)
        {
            string values = dr["project_team_id"].ToString();
            // "4,9," becomes "4,9" and then ["4","9"], so no empty entry is compared against the
            // checkbox values.
            string trimval = values.TrimEnd(',');
            string[] getval = trimval.Split(',');
            int i = 0;
            // i advances with each item, so chklist.Items[i] is the same item as litem; every
            // checkbox whose value appears in the stored list is ticked.
            foreach (ListItem litem in chklist.Items)
            {
                foreach (string st in getval)
                {
                    if (st == litem.Value)
                        chklist.Items[i].Selected = true;
                }
                i++;
            }
        }  
    }

    /// <summary>
    /// Leaves edit mode and rebinds, so the row shows its read-only template again.
    /// </summary>
    protected void gv_Project_details_RowCancelingEdit1(object sender, GridViewCancelEditEventArgs e)
    {
        gv_Project_details.EditIndex = -1;
        bind_projectdetils_grid();

    }
    /// <summary>
    /// Deletes the project whose PrID is shown in the row's label; the grid is rebound and an alert
    /// shown only when a row was actually removed.
    /// </summary>
    protected void gv_Project_details_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        try
        {
            GridViewRow gr = (GridViewRow)gv_Project_details.Rows[e.RowIndex];
            Label lid = (Label)gr.Cells[0].FindControl("lbl_prid");
             string sql = "delete from Project_master where PrID=@PrID";
             int result=ExecuteForProject(sql, lid.Text);
             if (result > 0)
             {
                 bind_projectdetils_grid();
                 ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "Del_msg", "alert('Delete Project Successfully..');", true);
             }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Saves the edited row. The team id list is written by separate updates, and the remaining
    /// fields by one final update.
    /// </summary>
    protected void gv_Project_details_RowUpdating1(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            GridViewRow gr = (GridViewRow)gv_Project_details.Rows[e.RowIndex];
            Label lblid = (Label)gr.Cells[0].FindControl("lbl_prid");

            string pname = ((TextBox)gr.Cells[0].FindControl("txt_pname")).Text;
            
            CheckBoxList chklist = (CheckBoxList)gr.Cells[2].FindControl("chkprojectteam");
            string enduser = ((TextBox)gr.Cells[0].FindControl("txt_enduser")).Text;
            string projdesc = ((TextBox)gr.Cells[0].FindControl("txt_project_desc")).Text;
            string projcost = ((TextBox)gr.Cells[0].FindControl("txt_project_cost")).Text;
            string time = ((TextBox)gr.Cells[0].FindControl("txt_time")).Text;

            string P_team = "";
            string Project_team = "";
            // Runs one UPDATE for each ticked box, each time with the list built so far, e.g. "4,"
            // and then "4,9,", so the last write holds the full list. When nothing is ticked, no
            // update runs: project_team_id keeps its old value while Project_team below is set to
            // an empty string.
            for (int i = 0; i < chklist.Items.Count; i++)
            {

                if (chklist.Items[i].Selected == true)
                {
                    P_team = P_team + chklist.Items[i].Value + ",";
                    Project_team = Project_team + chklist.Items[i].Text + ",";
                    using (SqlCommand teamUpdate = new SqlCommand("update Project_master set project_team_id=@project_team_id where user_id=@user_id and PrID=@PrID", con))
                    {
                        teamUpdate.Parameters.AddWithValue("@project_team_id", P_team);
                        teamUpdate.Parameters.AddWithValue("@user_id", User_id);
                        teamUpdate.Parameters.AddWithValue("@PrID", lblid.Text);
                        try
                        {
                            con.Open();
                            teamUpdate.ExecuteNonQuery();
                        }
                        finally
                        {
                            con.Close();
                        }
                    }
                }
            }
            string sdate = ((TextBox)gr.Cells[0].FindControl("txt_pro_start_date")).Text;
            // Dates are parsed with the current culture, cut to the day, and sent as MM/dd/yyyy
            // strings.
            DateTime start = Convert.ToDateTime(sdate);
            DateTime start_day = start.Date;
            string start_text = start_day.ToString("MM/dd/yyyy");
            string endate = ((TextBox)gr.Cells[0].FindControl("txt_pro_end_date")).Text;
            DateTime end = Convert.ToDateTime(endate);
            DateTime end_day = end.Date;
            string end_text = end_day.ToString("MM/dd/yyyy");
            // The day count is inclusive: a start on the 1st and an end on the 10th gives 9 days
            // plus 1, which is 10. When the end is before the start, time keeps whatever was typed
            // in the row's txt_time box.
            if (end_day >= start_day)
            {
                try
                {
                    TimeSpan result = new TimeSpan(0, 0, 0);
                    result = result + end_day.Subtract(start_day);
                    int days = result.Days;
                    days++;
                    time = days.ToString();
                }
                catch (Exception ex)
                {
                    ErrorLog.write(ex);
                }
            }

            string sql1 = "update Project_master set PName=@PName, Project_team=@Project_team,End_user=@End_user,project_desc=@project_desc,project_cost=@project_cost,pro_startdate=@pro_startdate,project_Time=@project_Time,End_Date=@End_Date where PrID=@PrID ";
            SqlCommand update = new SqlCommand(sql1, con);
            update.Parameters.AddWithValue("@PName", pname);
            update.Parameters.AddWithValue("@Project_team", Project_team);
            update.Parameters.AddWithValue("@End_user", enduser);
            update.Parameters.AddWithValue("@project_desc", projdesc);
            update.Parameters.AddWithValue("@project_cost", projcost);
            update.Parameters.AddWithValue("@pro_startdate", start_text);
            update.Parameters.AddWithValue("@project_Time", time);
            update.Parameters.AddWithValue("@End_Date", end_text);
            update.Parameters.AddWithValue("@PrID", lblid.Text);
        
            int result1;
            try
            {
                con.Open();
                result1 = update.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
            // Leaves edit mode, rebinds and alerts only when the update changed a row.
            if (result1 > 0)
            {
                gv_Project_details.EditIndex = -1;
                bind_projectdetils_grid();
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "Del_msg", "alert('Project information updated Successfully..');", true);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Handles the Close and Approve row buttons; CommandArgument is read as the row index, and a
    /// non-numeric argument throws and is logged.
    /// </summary>
    protected void gv_Project_details_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            string sql;
            int rowIndex = Convert.ToInt32(e.CommandArgument);

            var lblprojecid = ((Label)gv_Project_details.Rows[rowIndex].FindControl("lbl_prid")).Text;

            if (e.CommandName == "Close")
            {
                // Closing sets project_status to 0; the record itself is kept.
                sql = "update Project_master set project_status=0 where prid=@PrID";

                var iResult = ExecuteForProject(sql, lblprojecid);
                if (iResult > 0)
                {
                    bind_projectdetils_grid();
                    ScriptManager.RegisterClientScriptBlock(Page, GetType(), "MyScript", "alert('Successfully project closed.!!');", true);
                }
            }

            if (e.CommandName == "Approve")
            {
                // Approval sets P_plan_approval to 1 for the chosen project.
                sql = "update Project_master set P_plan_approval=1 where prid=@PrID";

                var iResult = ExecuteForProject(sql, lblprojecid);
                if (iResult > 0)
                {
                    bind_projectdetils_grid();
                    ScriptManager.RegisterClientScriptBlock(Page, GetType(), "MyScript", "alert('Successfully project plan approved.!!');", true);
                }
            }
        }

        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    private int ExecuteForProject(string sql, string prid)
    {
        using (SqlCommand command = new SqlCommand(sql, con))
        {
            command.Parameters.AddWithValue("@PrID", prid);
            try
            {
                con.Open();
                return command.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }
    }

    /// <summary>
    /// Sets the new page index and then rebinds, because the grid holds no data source between
    /// requests.
    /// </summary>
    protected void gv_Project_details_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gv_Project_details.PageIndex = e.NewPageIndex;
        bind_projectdetils_grid();
    }

    /// <summary>
    /// Header and footer rows have a negative RowIndex and are skipped; each data row's cost label
    /// is reformatted by Add_Thousand.
    /// </summary>
    protected void gv_Project_details_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowIndex < 0)
            {
                return;
            }
            else
            {
                Label lbl = (Label)e.Row.FindControl("lbl_project_cost");
                lbl.Text = Add_Thousand.add_thousand(lbl.Text);
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }


    }
  
    /// <summary>
    /// Writes the inclusive day count between the start and end boxes into the completion-time box.
    /// For example, a start of 1 March and an end of 5 March gives 4 days plus 1, which is 5.
    /// Unparseable dates throw and are logged, leaving the box unchanged. Whether the end may
    /// precede the start is left to the callers.
    /// </summary>
    private void CalculateDays()
    {
        try
        {
            TimeSpan result = new TimeSpan(0, 0, 0);
            DateTime date1 = Convert.ToDateTime(txt_time.Text);
            DateTime date2 = Convert.ToDateTime(EndDate.Text);
            result = result + date2.Subtract(date1);
            int days = result.Days;
            days++;
            txt_completion_time.Text = days.ToString();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Recalculates only when the end date is on or after the start date; otherwise it shows a
    /// message and leaves the completion time unchanged.
    /// </summary>
    protected void EndDate_TextChanged(object sender, System.EventArgs e)
    {
        try
        {
            DateTime date1 = Convert.ToDateTime(txt_time.Text);
            DateTime date2 = Convert.ToDateTime(EndDate.Text);
            if (date2 >= date1)
            {
                CalculateDays();
            }
            else
            {
                lblmsg.Text = "End Date should not be less than start date";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Recalculates only once an end date is present. Unlike EndDate_TextChanged, it does not
    /// compare the two dates first.
    /// </summary>
    protected void txt_time_TextChanged(object sender, EventArgs e)
    {

        if (EndDate.Text != "")
        {
            CalculateDays();
        }
    }
}
