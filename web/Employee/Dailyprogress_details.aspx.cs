/*
 * Records daily work-progress entries against a project sub stage for the signed-in employee and
 * lists earlier entries in a grid. On the first request Page_Load checks the session, keeps the
 * user id in ViewState and looks up the employee id by email. Four drop-downs cascade: client,
 * then project, then main stage, then sub stage. Each selection handler rebinds the next list from
 * queries filtered by User_id. Choosing a sub stage checks the summed percentage and the planned
 * completion date, unlocks or locks the inputs, and refreshes the grid through
 * populateCategory_ListView. The submit button and the grid's edit, update and delete handlers
 * also refresh the grid through that method.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Data.Sql;
public partial class html_Dailyprogress_details : System.Web.UI.Page
{
    /// <summary>
    /// One connection shared by Page_Load, the submit handler and the row update; each opens it
    /// around its own command and closes it afterwards.
    /// </summary>
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    /// <summary>
    /// Scratch table reused by several handlers; it holds only the most recent query result.
    /// </summary>
    public DataTable dt;
    SqlDataReader dr;
    SqlCommand cmd;
    SqlDataAdapter adt;
    /// <summary>
    /// Kept in ViewState because Page_Load sets it only on the first request, while postback
    /// handlers still need it; if it was never set, Convert.ToInt32 of null gives 0.
    /// </summary>
    int User_id { get { return Convert.ToInt32(ViewState["User_id"]); } set { ViewState["User_id"] = value; } }
    /// <summary>
    /// Set to 1 by RowEditing so that RowDataBound skips the date-based link hiding during the edit
    /// rebind; as a plain field it is back to 0 on every new request.
    /// </summary>
    int flg;
    /// <summary>
    /// Employee id from the EmployeeMaster lookup, kept across postbacks; it stays 0 if no row
    /// matched the session email.
    /// </summary>
    public int empid { get { return Convert.ToInt32(ViewState["empid"]); } set { ViewState["empid"] = value; } }
    /// <summary>
    /// Filled and read within the sub-stage handler only; it is not kept between requests and
    /// defaults to DateTime.MinValue.
    /// </summary>
    DateTime pdc_date_project = new DateTime();
  
    protected void Page_Load(object sender, EventArgs e)
    {
       
        // Postbacks skip this block and rely on the ViewState values stored here.
        if (!IsPostBack)
        {
            // Both the admin email and the user id must be in session; Response.Redirect(string)
            // ends the response, so the lines below do not run for a missing session.
            if (Session["Admin"] == null || Session["User_id"] == null)
            {
                Response.Redirect("~/index.aspx");
            }

            User_id = int.Parse(Session["User_id"].ToString());
            // Placeholder items at index 0 carry their text as their value, so selecting one makes
            // the handlers' Convert.ToInt32 calls throw.
            ddl_client.Items.Insert(0,new ListItem("-Select-"));

            ddl_projectclientwise.Items.Insert(0, new ListItem("-Select-"));

            ddl_projectmain_stage.Items.Insert(0, new ListItem("-Select-"));

            ddl_sub_stages_list.Items.Insert(0, new ListItem("-Select--"));

            if (Session["Admin"] != null)
            {
                // The email is passed as a parameter and the user id is appended; only the first
                // matching row is read.
                string q = " SELECT EID,EEmailid FROM [Project_Monitor].[dbo].[EmployeeMaster] where EEmailid=@EEmailid and user_id=" + User_id + "";
                cmd = new SqlCommand(q, con);
                cmd.Parameters.AddWithValue("@EEmailid", Session["Admin"].ToString());
                cmd.Connection.Open();
                dr = cmd.ExecuteReader();

                if (dr.Read())
                {
                    empid = Convert.ToInt32(dr.GetSqlValue(0).ToString());
                }
                // Closing the connection also ends use of the open reader.
                con.Close();
            }
        }
    }
    
    protected void ddl_client_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Clearing first keeps projects of the previously chosen client from staying in the
            // list.
            ddl_projectclientwise.Items.Clear();
            ddl_projectclientwise.Items.Insert(0, new ListItem("-Select-"));

            int cid = Convert.ToInt32(ddl_client.SelectedValue);
            // Only rows with project_status=1 whose projectmanager_id equals empid are returned,
            // so an empid of 0 leaves the list with just the placeholder.
            string query = "SELECT [PrID], [PName] FROM [Project_master] WHERE c_id=" + cid + " and user_id=" + User_id + " and projectmanager_id=" + empid + " and project_status=1  ";
            dt = dbconnect.getData(query);

            if (dt.Rows.Count > 0)
            {
                ddl_projectclientwise.DataSource = dt;
                ddl_projectclientwise.DataBind();
            }
            else
            {
                // No matching projects leaves only the placeholder.
                ddl_projectclientwise.Items.Clear();
                ddl_projectclientwise.Items.Insert(0, new ListItem("-Select-"));
            }

        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
    }


    protected void ddl_projectmain_stage_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // The project choice narrows the sub stages together with the main stage and user id.
            int prid = Convert.ToInt32(ddl_projectclientwise.SelectedValue);

            string q = "select [sub_stage_desc],[start_date],[PDC_date],substage_id from [Project_Sub_stages] where [Mainstage_ID]=" + Convert.ToInt32(ddl_projectmain_stage.SelectedValue) + "  and user_id=" + User_id + " and Prid=" + prid + "";
            dt = dbconnect.getData(q);
            ddl_sub_stages_list.DataSource = dt;
            ddl_sub_stages_list.DataBind();
            // The placeholder is inserted after DataBind so that it ends up at index 0 above the
            // bound rows.
            ddl_sub_stages_list.Items.Insert(0,new ListItem("-Select--"));
        }
        catch (Exception ex)
        {
            Response.Redirect(ex.Message);

        }
    }


    protected void populateCategory_ListView()
    {
        try
        {
            DataSet ds = new DataSet();
            SqlParameter p = new SqlParameter();

            string substageid_id = ddl_sub_stages_list.SelectedValue;
            
            string Prid = ddl_projectclientwise.SelectedValue;
            
            p.ParameterName = "@result";

            SqlDataAdapter adp = new SqlDataAdapter("sp_select_progress", dbconnect.getConnection());
            adp.SelectCommand.CommandType = CommandType.StoredProcedure;
            // Drop-down values are strings; they are converted to int when the command runs, so a
            // placeholder selection fails there and lands in the catch below.
            adp.SelectCommand.Parameters.Add(new SqlParameter("@substage_id", SqlDbType.Int, 1)); adp.SelectCommand.Parameters["@substage_id"].Value = substageid_id;
            adp.SelectCommand.Parameters.Add(new SqlParameter("@progress_desc", SqlDbType.VarChar)); adp.SelectCommand.Parameters["@progress_desc"].Value = "retrive";
            adp.SelectCommand.Parameters.Add(new SqlParameter("@progress_percentages", SqlDbType.Decimal)); adp.SelectCommand.Parameters["@progress_percentages"].Value = 0;
            adp.SelectCommand.Parameters.Add(new SqlParameter("@add_date", SqlDbType.VarChar)); adp.SelectCommand.Parameters["@add_date"].Value = "retrive";
            adp.SelectCommand.Parameters.Add(new SqlParameter("@S_DATE", SqlDbType.VarChar)); adp.SelectCommand.Parameters["@S_DATE"].Value = "retrive";
            adp.SelectCommand.Parameters.Add(new SqlParameter("@Prid", SqlDbType.Int)); adp.SelectCommand.Parameters["@Prid"].Value = Prid;
            adp.SelectCommand.Parameters.Add(new SqlParameter("@work_progress_id", SqlDbType.Int)); adp.SelectCommand.Parameters["@work_progress_id"].Value = 0;
            adp.SelectCommand.Parameters.Add(new SqlParameter("@User_id", SqlDbType.Int)); adp.SelectCommand.Parameters["@User_id"].Value =User_id;
            adp.SelectCommand.Parameters.Add(new SqlParameter("@daily_expenses_cost", SqlDbType.BigInt)); adp.SelectCommand.Parameters["@daily_expenses_cost"].Value = 0;
            adp.SelectCommand.Parameters.Add(new SqlParameter("@daily_expenses_description", SqlDbType.VarChar)); adp.SelectCommand.Parameters["@daily_expenses_description"].Value = "retrive";
            // The output value is declared but never read back here.
            adp.SelectCommand.Parameters.Add(new SqlParameter("@result", SqlDbType.BigInt)); adp.SelectCommand.Parameters["@result"].Direction = ParameterDirection.Output;

            // Fill opens and closes the connection itself when it is closed.
            adp.Fill(ds);
            string row_count = ds.Tables[0].Rows.Count.ToString();
            // An empty result still rebinds the grid below, so rows from an earlier sub stage are
            // replaced with an empty grid.
            if (row_count == "0")
            {
                // ScriptManager registers a block only once per type and key; on submit, the
                // success alert already uses "MyScript", so this alert is dropped in that request.
                ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), "MyScript", "alert('No Data Found In this sub stage.!!');", true);
            }
            
            gv_dailytimesheet.DataSource = ds;
            gv_dailytimesheet.DataBind();
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// Validates the entered percentage against what is already recorded for the sub stage, inserts
    /// the entry through sp_insert_workprogress, then clears the inputs and refreshes the grid.
    /// </summary>
    protected void btn_submittimesheet_Click(object sender, EventArgs e)
    {
        try
        {
            try
            {
                
                
                string sub_stages_progress = txt_sub_stages_progress.Text;
                string percentages = txt_percentages.Text;
                string curr_date;
                int cid; int ssid;
                
                string expenses_disc;
                int mainstageid; int pid;
                int dcost;

                string sum_text;int total_done;


                int per;
                // Formatted with the current culture; the string is converted to a DateTime when
                // the parameter is sent.
                curr_date = System.DateTime.Now.ToString();
                mainstageid = Convert.ToInt32(ddl_projectmain_stage.SelectedValue);
                pid = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
                cid = Convert.ToInt32(ddl_client.SelectedValue);
                ssid = Convert.ToInt32(ddl_sub_stages_list.SelectedValue);
                
                // Empty or non-numeric cost text throws a FormatException, which the inner catch
                // writes to the response.
                dcost = Convert.ToInt32(txt_cost.Text);
                expenses_disc = txt_sub_expenses.Text;
                  // Sums earlier percentages for the same user, project, main stage and sub stage.
                  string qu = "select SUM(progress_percentages)  from Work_progress where  ([user_id]=" + User_id + ") and( prid=" + pid + ")and Mainstage_ID=" + mainstageid + " and substage_id=" + ssid + "";
                  sum_text = dbconnect.ExecScal(qu);

                total_done = 0;
                // An empty result means no earlier entries, so the total stays 0.
                if (sum_text != "")
                {
                    total_done = Convert.ToInt32(sum_text);
                }
                
                per= Convert.ToInt32(percentages);
                // Both conditions must hold: for example, per 100 with total 101 shows this
                // message, while per 100 with total 0 goes on to the combined check.
                if (per >= 100 && total_done >= 101)
                {
                    lbl_message.Text = "You have entered percentages greater than 100%.";
                }
                else
                {
                    lbl_message.Text = "";

                    // Up to 100 in total is accepted: with a total of 70, an entry of 30 gives 100
                    // and is inserted, while 31 gives 101 and is rejected.
                    int total_per = per + total_done;
                    if (total_per >= 101)
                    {
                        lbl_message.Text = "This stage 100 % completed.";
                    }
                    else
                    {
                        lbl_message.Text = "";

                        cmd = new SqlCommand("sp_insert_workprogress", con);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@progress_desc", SqlDbType.VarChar).Value = sub_stages_progress;
                        // The raw text is assigned to a Decimal parameter and converted when the
                        // command runs.
                        cmd.Parameters.Add("@progress_percentages", SqlDbType.Decimal).Value = percentages;
                        cmd.Parameters.Add("@substage_id", SqlDbType.Int).Value = ssid;
                        cmd.Parameters.Add("@add_date", SqlDbType.DateTime).Value = curr_date;
                        cmd.Parameters.Add("@Mainstage_ID", SqlDbType.Int).Value = mainstageid;
                        cmd.Parameters.Add("@Prid", SqlDbType.Int).Value = pid;
                        cmd.Parameters.Add("@cid", SqlDbType.Int).Value = cid;
                        cmd.Parameters.Add("@empid", SqlDbType.Int).Value = empid;
                        cmd.Parameters.Add("@User_id", SqlDbType.Int).Value =User_id;
                        cmd.Parameters.Add("@daily_expenses_cost", SqlDbType.BigInt).Value = dcost;
                        cmd.Parameters.Add("@daily_expenses_description", SqlDbType.VarChar).Value = expenses_disc;
                        cmd.Parameters.Add("@result", SqlDbType.BigInt).Direction = ParameterDirection.Output;
                        cmd.Connection.Open();
                        int k = cmd.ExecuteNonQuery();
                        // Only a positive affected-row count leads to the success alert; otherwise
                        // the inputs keep their text and the grid is not refreshed.
                        if (k > 0)
                        {
                            // Closed before the grid refresh, which takes its connection from
                            // dbconnect; calling Close on an already closed SqlConnection does
                            // nothing, so the finally can repeat it.
                            cmd.Connection.Close();
                            ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), "MyScript", "alert('Data inserted successfully..!!');", true);
                            txt_sub_stages_progress.Text = ""; txt_percentages.Text = ""; txt_cost.Text = ""; txt_sub_expenses.Text = "";
                            populateCategory_ListView();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
               Response.Write(ex.Message);
            }
        }
        finally
        {
            // Runs on every path, including rejected percentages and exceptions, so the shared
            // connection is not left open.
            con.Close();
        }
   }
    

    /// <summary>
    /// Decides whether new progress may be entered for the chosen sub stage. It fills the start and
    /// planned completion date boxes, locks or unlocks the inputs depending on the recorded total
    /// and the date, then refreshes the grid.
    /// </summary>
    protected void ddl_sub_stages_list_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
            {
                int mainid = Convert.ToInt32(ddl_projectmain_stage.SelectedValue);
                int clientwise_pid = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
                int Cid = Convert.ToInt32(ddl_client.SelectedValue);
                int ssid = Convert.ToInt32(ddl_sub_stages_list.SelectedValue);
                // This is the same sum as in the submit handler, aliased as total; SUM over no
                // rows gives DBNull, whose ToString is "", and that is turned into "0" below.
                string total_query = "select SUM(progress_percentages) as total  from Work_progress where  ([user_id]=" + User_id + ") and( prid=" + clientwise_pid + ")and Mainstage_ID=" + mainid + " and substage_id=" + ssid + "";
                string total = "";
                dt = dbconnect.getData(total_query);
                if (dt.Rows.Count > 0)
                {
                    total = dt.Rows[0]["total"].ToString();
                    if (total == "")
                    { total = "0";
                    }                                      
                }
                else
                {
                    total = "0";
                }

                // At 100 or more, the percentage request link is shown and the method stops here
                // without refreshing the grid or showing the panel.
                if (Convert.ToInt32(total) >= 100)
                {
                    lnk_request_for_percentages.Visible = true;
                    lbl_message.Text = "This stage 100% Completed.";
                }
                else
                {
                    lbl_message.Text = "";
                    lnk_request_for_percentages.Visible = false;
                    // Style 105 formats the dates as dd-mm-yyyy for display, and the raw PDC_date
                    // is also selected for the comparison below.
                    string q = "select [sub_stage_desc],convert(char(10),start_date,105)as start_date,CONVERT(char (10),PDC_date,105)as pd_date, PDC_date,substage_id,substage_percentages from [Project_Sub_stages] where substage_id=" + Convert.ToInt32(ddl_sub_stages_list.SelectedValue) + "  and user_id=" + User_id + "";
                    dt = dbconnect.getData(q);

                    if (dt.Rows.Count > 0)
                    {
                        txt_startdate.Text = dt.Rows[0]["start_date"].ToString();
                        txt_pdcdate.Text = dt.Rows[0]["pd_date"].ToString();
                        // The text form of the date is parsed back with the current culture.
                        pdc_date_project = Convert.ToDateTime(dt.Rows[0]["PDC_date"].ToString());
                    }
                    // This reads row 0 outside the count check, so a sub stage with no row throws
                    // here and goes to the catch.
                    txt_existpercentages.Text = dt.Rows[0]["substage_percentages"].ToString();
                    string q1 = "select SUM(progress_percentages)  from Work_progress where  ([user_id]=" + User_id + ") and( prid=" + clientwise_pid + ")and Mainstage_ID=" + mainid + " and substage_id=" + ssid + "";
                    string overlimit = dbconnect.ExecScal(q1);
                    int total1 = 0;
                    if (overlimit != "")
                    {
                        total1 = Convert.ToInt32(overlimit);
                    }

                    // The total is recomputed with ExecScal; the branch locks entry once it
                    // reaches 101.
                    if (total1 >= 101)
                    {
                        txt_sub_stages_progress.Enabled = false;
                        txt_percentages.Enabled = false;
                        lbl_message.Text = "This sub stage 100% Completed.";
                    }
                    else
                    {
                        txt_sub_stages_progress.Enabled = true;
                        txt_percentages.Enabled = true;
                        lbl_message.Text = "";


                        // With no PDC date shown, this stays DateTime.MinValue, so the comparison
                        // below treats the date as passed and locks entry.
                        DateTime pdc_date_value = new DateTime();

                        if (txt_pdcdate.Text != "")
                        {
                            pdc_date_value = pdc_date_project;
                        }
                        // These strings compare the calendar day only; both use the same format,
                        // so the culture's date separator does not affect the comparison.
                        string today_string = DateTime.Now.ToString("dd/MM/yyyy");
                        string pdc_date_value_string = pdc_date_value.ToString("dd/MM/yyyy");
                        
                        // The PDC value is midnight of that day, so any time on the PDC day itself
                        // counts as later; the string check just below re-enables entry for that
                        // day.
                        if (DateTime.Now > pdc_date_value)
                        {
                            {
                                txt_sub_stages_progress.Enabled = false;
                                txt_percentages.Enabled = false;
                                lbl_message.Text = "Planned completion date over.";
                                
                                if (today_string == pdc_date_value_string)
                                {
                                    txt_sub_stages_progress.Enabled = true;
                                    txt_percentages.Enabled = true;
                                    lbl_message.Text = "";
                                }
                                

                                // The date-change request link appears only when the day is
                                // strictly past the PDC date.
                                if (lbl_message.Text == "Planned completion date over.")
                                {
                                    send_request_for_date_change .Visible = true;
                                }
                            }
                        }
                        else
                        {
                            // When the PDC date is still ahead, entry is allowed and the
                            // date-change link is hidden.
                            txt_sub_stages_progress.Enabled = true;
                            txt_percentages.Enabled = true;
                            lbl_message.Text = "";
                            send_request_for_date_change.Visible = false;
                        }
                    }
                     // This refresh runs only for sub stages under 100 percent.
                     populateCategory_ListView();
                     pnl_showgird.Visible = true;
                }          
            }
        catch (Exception ex)
        {
            Response.Redirect(ex.Message);

        }

    }





    protected void txt_pdcdate_TextChanged(object sender, EventArgs e)
    {

    }
    /// <summary>
    /// Rebinds the main stages of the chosen project in Mainstage_ID order, keeping the placeholder
    /// at index 0 if DataBind appends.
    /// </summary>
    protected void ddl_projectclientwise_SelectedIndexChanged(object sender, EventArgs e)
    {
        int prid = Convert.ToInt32(ddl_projectclientwise.SelectedValue);
        ddl_projectmain_stage.Items.Clear();
        ddl_projectmain_stage.Items.Insert(0, new ListItem("-Select-"));
        string q2 = "SELECT [Mainstage_ID],[Mainstage_name] FROM [Project_Monitor].[dbo].[ProjectMain_stages] where ([user_id] = " + User_id + ") and prid=" + prid + "  order by [Mainstage_ID]";
        dt = dbconnect.getData(q2);
        ddl_projectmain_stage.DataSource = dt;
        ddl_projectmain_stage.DataBind();
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        pnl_showgird.Visible = true;
    }

    /// <summary>
    /// Sets flg before rebinding so that RowDataBound leaves the edit and delete links alone while
    /// the grid enters edit mode at the chosen row.
    /// </summary>
    protected void gv_dailytimesheet_RowEditing(object sender, GridViewEditEventArgs e)
    {
        try
        {
            flg = 1;
            gv_dailytimesheet.EditIndex = e.NewEditIndex;
            populateCategory_ListView();
        }
        catch (Exception ex)
        { }
    }
    protected void gv_dailytimesheet_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        try
        {
            // An edit index of -1 takes the grid out of edit mode before it is rebound.
            gv_dailytimesheet.EditIndex = -1; 
            populateCategory_ListView();
            pnl_showgird.Visible = true;
           
        }
        catch (Exception ex)
        { }
    }
    /// <summary>
    /// Saves the edited row by reading its template controls by id and running a parameterised
    /// UPDATE. On success it leaves edit mode and rebinds the grid.
    /// </summary>
    protected void gv_dailytimesheet_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            GridViewRow row = gv_dailytimesheet.Rows[e.RowIndex];
            TextBox prog = (TextBox)row.FindControl("txt_Work_progress");
            TextBox prog_per = (TextBox)row.FindControl("txt_progress_time");
            Label id = (Label)row.FindControl("lbl_workprogress_id");
            TextBox expenses_desc = (TextBox)row.FindControl("txt_expenses_desc");
            TextBox expenses_cost = (TextBox)row.FindControl("txt_expenses_cost");
            
            string update_query = "update Work_progress set progress_desc=@progress_desc,progress_percentages=@progress_percentages,daily_expenses_cost=@daily_expenses_cost,daily_expenses_description=@daily_expenses_description where work_progress_id=@work_progress_id";
            int k;
            // AddWithValue sends every value as text, so SQL Server converts them to the column
            // types.
            SqlCommand update_cmd = new SqlCommand(update_query, con);
            update_cmd.Parameters.AddWithValue("@progress_desc", prog.Text);
            update_cmd.Parameters.AddWithValue("@progress_percentages", prog_per.Text);
            update_cmd.Parameters.AddWithValue("@daily_expenses_cost", expenses_cost.Text);
            update_cmd.Parameters.AddWithValue("@daily_expenses_description", expenses_desc.Text);
            // The hidden label lbl_workprogress_id identifies which Work_progress row is changed.
            update_cmd.Parameters.AddWithValue("@work_progress_id", id.Text);
            // If ExecuteNonQuery throws, the finally still closes the connection before control
            // reaches the outer catch.
            try
            {
                con.Open();
                k = update_cmd.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
            if (k > 0)
            {
                pnl_showgird.Visible = true;
                gv_dailytimesheet.EditIndex = -1;
                populateCategory_ListView();
                
            }

        }
        catch (Exception ex)
        { }
    }
    /// <summary>
    /// Deletes the Work_progress row whose id is in the row's label, then rebinds the grid and
    /// shows an alert registered under its own key.
    /// </summary>
    protected void gv_dailytimesheet_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        try
        {
            GridViewRow row = gv_dailytimesheet.Rows[e.RowIndex];
            Label lbl = (Label)row.FindControl("lbl_workprogress_id");
            int work_progress_id = Convert.ToInt32(lbl.Text);
            string st = "delete from Work_progress where work_progress_id=" + work_progress_id + "";
            int k = dbconnect.ExecuteNonQuery(st);
            if (k > 0)
            {
                populateCategory_ListView();
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "Del_msg", "alert('Recored Deleted Successfully..');", true);
            }
        }
        catch (Exception ex)
        { }
    }




    /// <summary>
    /// Checks the typed percentage as soon as it changes. Unlike the submit check, the sum here is
    /// filtered only by sub stage and user, so entries from other projects with the same
    /// substage_id are counted too.
    /// </summary>
    protected void txt_percentages_TextChanged(object sender, EventArgs e)
    {
        int perce = Convert.ToInt32(txt_percentages.Text);
        int substage = Convert.ToInt32(ddl_sub_stages_list.SelectedValue);
        string qu = "select sum(progress_percentages) from Work_progress where substage_id=" + substage + " and User_id=" + User_id + "";
        string sum_text; int total=0; sum_text = dbconnect.ExecScal(qu);
        if (sum_text != "")
        {
            total = Convert.ToInt32(sum_text);
        }
        else
        { total = 0; }

        // A single entry of 101 or more is reported without looking at the total.
        if (perce >= 101)
        {
            lbl_cost_msg.Text = "You have entered percentages greater than 100%.";
        }
        else
        {
            // The combined check runs only while the recorded total is at most 101: a total of 60
            // plus 41 gives 101 and shows the message, while 60 plus 40 gives 100 and passes.
            if (total <= 101)
            {
                perce = total + perce;
                if (perce >= 101)
                {
                    lbl_cost_msg.Text = "You have entered percentages greater than 100%.";
                }
                else
                { lbl_message.Text = ""; }
            }
            else
            { lbl_message.Text = ""; }
        }
        
    }
    /// <summary>
    /// Compares the typed expense with the sub stage's per_stage_cost. If no row is found, the
    /// limit stays 0, so any positive cost shows the message; with a limit of 5000, an entry of
    /// 5000 passes and 5001 does not.
    /// </summary>
    protected void txt_cost_TextChanged(object sender, EventArgs e)
    {
        int ssid = Convert.ToInt32(ddl_sub_stages_list.SelectedValue);
        
            string q = "select per_stage_cost from Project_Sub_stages where substage_id=" + ssid + " and user_id=" + User_id + "";
            dt = dbconnect.getData(q);
           
            int stage_cost = 0;
            if (dt.Rows.Count > 0)
            {
                stage_cost = Convert.ToInt32(dt.Rows[0]["per_stage_cost"].ToString());
            }
        
            int ecost = Convert.ToInt32(txt_cost.Text);

            if (ecost > stage_cost)
            {
                lbl_show_cost_msg.Text = "You have entered Cost greater then assigned sub stage cost. ";
            }
            else
            {
                lbl_show_cost_msg.Text = ""; 
            }
    }


    /// <summary>
    /// Passes the main stage id as m_s and the sub stage id as ss to the date-change request page.
    /// </summary>
    protected void send_request_for_date_change_Click(object sender, EventArgs e)
    {
        string msid = ddl_projectmain_stage.SelectedValue;
        string submid = ddl_sub_stages_list.SelectedValue;
        
        Response.Redirect("~/Employee/Send_request.aspx?m_s="+msid+"&ss="+submid);
        
    }






    /// <summary>
    /// Hides the edit and delete links on rows added before today and shows them on today's rows.
    /// The method skips header and footer rows, whose RowIndex is negative, and skips every row
    /// while flg marks an edit rebind.
    /// </summary>
    protected void gv_dailytimesheet_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (flg == 1)
        { return; }
        if (e.Row.RowIndex < 0)
        { return; }
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string add_date_text = ((Label)e.Row.FindControl("Label10")).Text;
                // Label10 must hold the add date as dd-MM-yyyy; any other format throws, and the
                // message is written to the response.
                DateTime add_date = DateTime.ParseExact(add_date_text, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                if (sender.ToString() != "Edit")
                {
                    if (add_date < DateTime.Today)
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
            
            Response.Write(ex.Message);}
    }


    /// <summary>
    /// Only the sub stage id is passed, under the key sub, to the request page.
    /// </summary>
    protected void lnk_request_for_percentages_Click(object sender, EventArgs e)
    {
        string submid = ddl_sub_stages_list.SelectedValue;
        Response.Redirect("~/Employee/Send_request.aspx?sub=" + submid + "");
    }
}
