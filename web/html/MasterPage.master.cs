/*
 * Builds the navigation menu and pending-approval notices shown on every page that uses this
 * master. On each load it checks the session, reads the signed-in employee's designation from
 * EmployeeMaster, and sets which menu tabs and approval links are visible. Each count query that
 * finds something adds its count to count_recodes_app. The designation is checked twice in a fixed
 * order: the first check handles approvals and sub-stages, and the second sets the menu tabs and
 * adds more counts, calling the employee helper methods on the non-director path. Expense
 * approvals then count only for directors, and approved tasks count for everyone. Any exception is
 * passed to ErrorLog.write and stops the rest of the load.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

/// <summary>
/// Code-behind for the master page. Its protected fields are bound to the server controls with the
/// same IDs, and most of them are menu entries or links whose Visible flag decides whether they are
/// rendered.
/// </summary>
public class html_MasterPage : System.Web.UI.MasterPage
{
   protected ContentPlaceHolder head;
   protected HtmlHead Head1;
   protected AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
   protected Label lbl_user_text;
   protected Label lbl_user_name;
   /// <summary>
   /// Each of these approval links stands for part of the pending total; Page_Load sets its Visible
   /// flag depending on designation and on what the queries find.
   /// </summary>
   protected HtmlGenericControl lnk_Leave_Approval;
   protected HtmlGenericControl lnk_expenses_approval;
   protected HtmlGenericControl lnl_datechange_request;
   protected HtmlGenericControl lnl_project_plan_approval;
   protected HtmlGenericControl lnl_project_sub_stage_approval;
   protected HtmlGenericControl lnk_back_date_report_approval;
   protected HtmlGenericControl lnk_sub_stage_notapproved_list;
   protected HtmlGenericControl lnk_sub_stage_percentagesalert;
   protected HtmlGenericControl lnk_task_list_deleted;
   protected HtmlGenericControl lnk_Admin_Uploaded_Task_List;
   protected HtmlGenericControl Li1;
   protected HtmlGenericControl Li2;
   protected HtmlGenericControl Li4;
   protected HtmlGenericControl Li5;
   protected HtmlGenericControl Li6;
   protected HtmlGenericControl Li7;
   protected HtmlGenericControl li_areamaster;
   protected HtmlGenericControl end_status_master;
   protected HtmlGenericControl Personmaster;
   protected HtmlGenericControl client_master_tab;
   protected HtmlGenericControl employee_tab;
   protected HtmlGenericControl project_master;
   protected HtmlGenericControl ProjectPlanning;
   protected HtmlGenericControl princmaster;
   protected HtmlGenericControl podetails;
   protected HtmlGenericControl pendingor;
   protected HtmlGenericControl closeord;
   protected HtmlGenericControl splmonintoring;
   protected HtmlGenericControl allow_tab;
   protected HtmlGenericControl expense_tab;
   protected HtmlGenericControl fillreoprt;
   protected HtmlGenericControl stock_tab;
   protected HtmlGenericControl employee_reoprt;
   protected HtmlGenericControl Attendance_Register;
   protected HtmlGenericControl Li10;
   protected HtmlGenericControl Li11;
   protected HtmlGenericControl Li3;
   protected HtmlGenericControl Li13;
   protected HtmlGenericControl Li_invoice;
   protected HtmlGenericControl archives_tab;
   protected ContentPlaceHolder ContentPlaceHolder1;
   protected HtmlForm form1;

   /// <summary>
   /// Scratch table and adapter shared by several queries in Page_Load. Each use replaces the
   /// previous result, so a value only means something right after the call that filled it.
   /// </summary>
   DataTable dt;
   SqlDataAdapter adt;
   /// <summary>
   /// Running total of pending items for the signed-in user. Each query that finds rows adds to it.
   /// A new master instance is created for every request, so the total starts at 0 and covers only
   /// the current load.
   /// </summary>
   public int count_recodes_app = 0;
   /// <summary>
   /// Row count from sp_select_sub_stages_not_approved. It is set only on the non-director path and
   /// stays 0 for directors.
   /// </summary>
   public int sub_stagecount_recodes_app = 0;
   /// <summary>
   /// Typed access to the request's profile; the cast requires the configured profile to be a
   /// DefaultProfile.
   /// </summary>
   protected DefaultProfile Profile
   {
       get { return (DefaultProfile)Context.Profile; }
   }

   protected HttpApplication ApplicationInstance
   {
       get
       {
           return Context.ApplicationInstance;
       }
   }

   /// <summary>
   /// Get/set wrapper over count_recodes_app; setting it replaces the total that Page_Load built.
   /// </summary>
   public int PropertyMaster_count_records
   {
       get { return this.count_recodes_app; }
       set { this.count_recodes_app = value; }
   }
   

  
   /// <summary>
   /// Get/set wrapper over the not-approved sub-stage count filled on the non-director path.
   /// </summary>
   public int PropertyMaster_sub_stage_notapprvedcount
   {
       get { return this.sub_stagecount_recodes_app; }
       set { this.sub_stagecount_recodes_app = value; }
   }


    /// <summary>
    /// Order matters: the first designation branch sets up counts and links, the second branch
    /// overrides visibility and adds more counts, the expense count at the end applies to directors
    /// and the approved-task count to every user.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Every step shares this one try block. The first exception (a failed query, a null
        // session value, a non-numeric count) is logged, and the remaining steps are skipped, so
        // later links keep their markup state and lbl_user_name stays empty.
        try
        {
            // A user missing any of the three session keys is sent to the login page.
            // Response.Redirect ends the request with a ThreadAbortException. The catch below logs
            // it, then the runtime raises it again, so nothing after this runs.
            if (((Session["Admin"] == null) || (Session["User_Name"] == null) || (Session["EID"] == null)))
            {
                Response.Redirect("~/index.aspx");
            }

            // Hide Li10 first so that any designation other than Director, including a missing
            // one, leaves it hidden.
            Li10.Visible = false;
             // Only the exact, case-sensitive text "Director" takes the director path; any other
             // value takes the else branch.
             string designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Convert.ToInt64(Session["EID"]) + "");
            if (designation == "Director")
            {
               
                Session["designation"] = "Director";
                Li10.Visible = true;
                
                // Back-dated work reports still waiting for approval under this User_id. Each row
                // adds one to the total.
                string back_report_app = "select work_progress_id from Work_progress where back_reoprt_approve_status=0 and user_id=" + Convert.ToInt64(Session["User_id"]) + "";
                dt = dbconnect.getData(back_report_app);
                if (dt.Rows.Count > 0)
                {
                    count_recodes_app = count_recodes_app + dt.Rows.Count;
                    lnk_back_date_report_approval.Visible = true;
                }
                else
                {
                    lnk_back_date_report_approval.Visible = false;
                }

                // Pending leave rows joined to employees of this User_id, one row per request. An
                // employee with two pending leaves adds 2.
                string query = "SELECT a.RowId,e.EName from AvailLeaves a,EmployeeMaster e where a.ECode=e.EID and Approve='Pending' and e.user_id="+Convert.ToInt64(Session["User_id"])+"";
                DataTable dt_leave = dbconnect.getData(query);
                if (dt_leave.Rows.Count > 0)
                {
                    count_recodes_app = count_recodes_app + dt_leave.Rows.Count;
                    lnk_Leave_Approval.Visible = true;
                }
                else
                {
                    lnk_Leave_Approval.Visible = false;
                }

                // COUNT returns a single row. The text "0" hides the link; otherwise the number is
                // added, so 4 plans sent for approval add 4.
                string query2 = "select count(PrID) as co from Project_master where (send_for_approval=1) and P_plan_approval=0 and user_id=" + Convert.ToInt64(Session["User_id"]) + "";
                DataTable dt2 = dbconnect.getData(query2);
                if (dt2.Rows.Count > 0)
                {
                    if (dt2.Rows[0]["co"].ToString() == "0")
                    {
                        lnl_project_plan_approval.Visible = false;
                    }
                    else
                    {
                        lnl_project_plan_approval.Visible = true;
                        count_recodes_app = count_recodes_app + Convert.ToInt32(dt2.Rows[0]["co"].ToString());
                    }
                }


             
                // Hidden here; Li7 can be shown again by the approved-task check at the end of
                // Page_Load.
                lnk_Admin_Uploaded_Task_List.Visible = false;
                Li7.Visible = false;
              
            }
            else
            {
                // Non-director path: the stored procedure returns the sub-stages not yet approved
                // for this account and employee, and only its row count is used.
                adt = new SqlDataAdapter("sp_select_sub_stages_not_approved", dbconnect.getConnection());
                adt.SelectCommand.CommandType = CommandType.StoredProcedure;
             
                // The User_id text is converted by the BigInt parameter. A null User_id throws at
                // ToString and ends the load through the catch.
                adt.SelectCommand.Parameters.Add("@User_id", SqlDbType.BigInt).Value = Session["User_id"].ToString();
                adt.SelectCommand.Parameters.Add("@emp_id", SqlDbType.BigInt).Value = Session["EID"];
               
                dt=new DataTable();
                adt.Fill(dt);
                sub_stagecount_recodes_app = dt.Rows.Count;
                if (sub_stagecount_recodes_app > 0)
                {
                    // Assignment rather than addition: the total is still 0 at this point on this
                    // path, so 3 rows make the total 3.
                    count_recodes_app = sub_stagecount_recodes_app;
                    lnk_sub_stage_notapproved_list.Visible = true;
                }
                else
                {
                    lnk_sub_stage_notapproved_list.Visible = false;
                }


                // Non-directors start with the director approval links hidden. The helpers called
                // in the second branch may show the percentage-alert link again, and the final
                // check may show Li7.
                lnk_expenses_approval.Visible = false;                
                lnl_datechange_request.Visible = false;
                lnl_project_plan_approval.Visible = false;
                lnk_Leave_Approval.Visible = false;
                lnl_project_sub_stage_approval.Visible = false;
                lnk_back_date_report_approval.Visible = false;
                lnk_task_list_deleted.Visible = false;
                lnk_sub_stage_percentagesalert.Visible = false;

                Li7.Visible = false;

            }


            // Second pass on the same designation. It sets the menu tabs and adds the remaining
            // counts. It must run after the first branch because it overrides choices made there;
            // for example, directors get the sub-stage list hidden again.
            if (designation == "Director")
            {

                lnk_sub_stage_notapproved_list.Visible = false;
              
                fillreoprt.Visible = false;
                ProjectPlanning.Visible = true;
                project_master.Visible = true;
                employee_reoprt.Visible = true;
                Attendance_Register.Visible = true;
                employee_tab.Visible = true;
                client_master_tab.Visible = true;
                allow_tab.Visible = true;
                expense_tab.Visible = true;

                stock_tab.Visible = true;
                
                archives_tab.Visible = true;

                princmaster.Visible = true;
                li_areamaster.Visible = true;
                DataTable dt1;
                // Pending date-change requests. With none, the percentage-change count alone
                // decides the date-change link. With some, the link is shown and the percentage
                // requests are added on top. For example, 3 date and 2 percentage requests add 5;
                // 0 and 2 add 2 and still show the link; 0 and 0 hide it.
                dt1 = dbconnect.getData("select COUNT (req_id) as co from request_data_for_date where status=0 and not_approved_status!=1 and user_id=" + Convert.ToInt64(Session["User_id"]) + "");

                if (dt1.Rows.Count > 0)
                {
                    if (dt1.Rows[0]["co"].ToString() == "0")
                    {
                        // The two not_approved_status conditions together keep only rows where it
                        // is 0.
                        dt = dbconnect.getData("select COUNT(req_per_id) as co  from request_for_percentages_change where status=0 and not_approved_status!=1 and user_id=" + Convert.ToInt64(Session["User_id"]) + " and not_approved_status=0");
                        if (dt.Rows.Count > 0)
                        {
                            if (dt.Rows[0]["co"].ToString() == "0")
                            {
                                lnl_datechange_request.Visible = false;
                            }
                            else
                            {
                                count_recodes_app = count_recodes_app + Convert.ToInt32(dt.Rows[0]["co"].ToString());
                                lnl_datechange_request.Visible = true;
                            }
                        }
                    }
                    else
                    {
                        count_recodes_app = count_recodes_app + Convert.ToInt32(dt1.Rows[0]["co"].ToString());
                        lnl_datechange_request.Visible = true;

                        dt = dbconnect.getData("select COUNT(req_per_id) as co  from request_for_percentages_change where status=0 and not_approved_status!=1  and user_id=" + Convert.ToInt64(Session["User_id"]) + " and not_approved_status=0");
                        if (dt.Rows.Count > 0)
                        {
                            if (dt.Rows[0]["co"].ToString() != "0")
                            {
                                count_recodes_app = count_recodes_app + Convert.ToInt32(dt.Rows[0]["co"].ToString());
                            }
                        }
                    }
                }


                // Sub-sub-stage date requests also feed the date-change link. With none, both
                // links are hidden only if nothing has been counted so far; a positive total from
                // earlier queries leaves them as they were. The empty-string check keeps
                // Convert.ToInt32 from receiving an empty scalar.
                string sql = "select COUNT (req_id) as co from request_data_for_date_sub_sub_stage where status=0 and not_approved_status!=1 and user_id=" + Convert.ToInt64(Session["User_id"]) + "";
                string co = dbconnect.ExecScal(sql);
                if (co == "0" || co == "")
                {
                    if (count_recodes_app <= 0)
                    {
                        lnl_datechange_request.Visible = false;
                        lnl_project_sub_stage_approval.Visible = false;
                    }
                }
                else
                {
                    count_recodes_app = count_recodes_app + Convert.ToInt32(co);
                    lnl_datechange_request.Visible = true;
                    // This hide is provisional: the next query sets the sub-stage approval link
                    // from its own count.
                    lnl_project_sub_stage_approval.Visible = false;
                }


                // Sub-sub-stages sent for approval that are neither approved nor marked not
                // approved. Their count is added to the total and decides
                // lnl_project_sub_stage_approval.
                string query6 = "select COUNT(subsubstage_id) as count1 from Project_sub_Sub_stage  where user_id=" + Convert.ToInt64(Session["User_id"]) + " and  send_for_approval=1 and approved_sub_sub_stage=0 and notapproved=0 ";
                string Count1 = dbconnect.ExecScal(query6);

                if (Count1 == "0" || Count1 == "")
                {
                    lnl_project_sub_stage_approval.Visible = false;
                }
                else
                {
                    count_recodes_app = count_recodes_app + Convert.ToInt32(Count1);
                    lnl_project_sub_stage_approval.Visible = true;
                }



                // Sub-sub-stages flagged status_delete=1 count toward the deleted-task link.
                string query9 = "select COUNT(subsubstage_id) as count1 from Project_sub_Sub_stage  where user_id=" + Convert.ToInt64(Session["User_id"]) + " and  status_delete=1";
                string Count2 = dbconnect.ExecScal(query9);

                if (Count2 == "0" || Count2 == "")
                {
                    lnk_task_list_deleted.Visible = false;
                }
                else
                {
                    count_recodes_app = count_recodes_app + Convert.ToInt32(Count2);
                    lnk_task_list_deleted.Visible = true;
                }

                lnk_Admin_Uploaded_Task_List.Visible = false;
                Li7.Visible = false;

            }
            else 
            {
                // Non-director menu: only the fill-report and project-planning tabs are set
                // visible here. The master, report and director tabs are hidden.
                fillreoprt.Visible = true;
                Li2.Visible = false;
                lnk_expenses_approval.Visible = false;
                lnl_datechange_request.Visible = false;
                lnl_project_plan_approval.Visible = false;
                lnl_project_sub_stage_approval.Visible = false;
                lnk_Leave_Approval.Visible=false;
                project_master.Visible = false;
                Attendance_Register.Visible = false;
                employee_reoprt.Visible = false;
                lnl_datechange_request.Visible = false;
                employee_tab.Visible = false;
                allow_tab.Visible = false;
                expense_tab.Visible = false;
                stock_tab.Visible = false;
                archives_tab.Visible = false;
                ProjectPlanning.Visible = true;
                client_master_tab.Visible = false;
                princmaster.Visible = false;
                li_areamaster.Visible = false;
                end_status_master.Visible = false;
                lnk_task_list_deleted.Visible = false;
                lnk_sub_stage_percentagesalert.Visible = false;

                // Both helpers add to the total started by the first branch and toggle their own
                // links, using User_id and EID from the session.
                Days_remaining_to_complete_stage_employee();

                todays_work_employee();
               
                string total_count;
                // Tasks an admin added for this employee. The link is hidden only when the text is
                // exactly "0"; otherwise the count is added and the link shown.
                total_count = dbconnect.ExecScal("select COUNT(id) from task_employee_info where emp_id=" + Convert.ToInt64(Session["EID"]) + " and admin_added_task=1");
                if (total_count == "0")
                {
                    lnk_Admin_Uploaded_Task_List.Visible = false;
                }
                else
                {
                    lnk_Admin_Uploaded_Task_List.Visible = true;
                    count_recodes_app = count_recodes_app + Convert.ToInt32(total_count);
                   
                }
            }

            
         
            // Reached only when every earlier query succeeded, because an exception jumps straight
            // to the catch.
            lbl_user_name.Text = Session["User_Name"].ToString();
            // Directors only: one row per employee with unapproved sent expenses, so two claims
            // from one person count as one.
            string query1 = "select distinct(e.EName),a.EmpID from EmployeeMaster e,AddExpenses a  where e.EID=a.EmpID and SentFlag=1 and ApproveExpenses=0 and e.user_id=" + Convert.ToInt64(Session["User_id"]) + "";
            DataTable dt_expenses = dbconnect.getData(query1);
            // The expense query runs for every user, but only directors get the count and the
            // link; other designations get it hidden.
            if (designation == "Director" && dt_expenses.Rows.Count > 0)
            {
                count_recodes_app = count_recodes_app + dt_expenses.Rows.Count;
                lnk_expenses_approval.Visible = true;
            }
            else
            {
                lnk_expenses_approval.Visible = false;
            }



                string sql3;
                // Approved tasks assigned to this employee under this account, for every
                // designation. DISTINCT merges rows that match in all six columns. Each remaining
                // row adds one and shows Li7, overriding the earlier hides.
                sql3 = "select distinct p.PName,ss.sub_stage_desc,pt.sub_Sub_stage_desc,pt.start_date,pt.PDC_date,pt.total_days from EmployeeMaster e inner join " +
                       "Project_sub_Sub_stage pt  on pt.EMPid=e.EID inner join Project_master p on p.PrID=pt.Prid inner join Project_Sub_stages ss on ss.substage_id=pt.substage_id where " +
                       " pt.empid=" + Convert.ToInt64(Session["EID"]) + " and pt.user_id=" + Convert.ToInt64(Session["User_id"]) + " and pt.Task_approved=1";
                DataTable dt3 = dbconnect.getData(sql3);
                if (dt3.Rows.Count > 0)
                {
                    count_recodes_app = count_recodes_app + dt3.Rows.Count;
                    Li7.Visible = true;
                   
                }
                else
                {
                    Li7.Visible = false;
                }
               


           
        }
        catch (Exception ex)
        {
            // Logging is the only handling; the page still renders with whatever visibility and
            // total were set before the failure.
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Counts unviewed percentage alerts below 100 for the whole account, with no employee filter.
    /// Only the text "0" hides the link; any other result shows it before the count is converted
    /// and added.
    /// </summary>
    public void Days_remaining_to_complete_stage_Admin()
    {
        try
        {
           
             string query1 = "select  COUNT(Rowid)  from Alert_Percentages where view_status=0 and user_id=" + Convert.ToInt64(Session["User_id"]) + "" +
                            " AND per_centages<100";
            string co = dbconnect.ExecScal(query1);
            if (co == "0")
            {
                lnk_sub_stage_percentagesalert.Visible = false;
            }
            else
            {
                lnk_sub_stage_percentagesalert.Visible = true;
                count_recodes_app = count_recodes_app + Convert.ToInt32(co);
            }


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);

        }
    }


    /// <summary>
    /// ExecScal takes the first column of the first row, which for this query is the COUNT(*) OVER()
    /// value, the number of rows starting today; with no rows it is empty.
    /// </summary>
    public void todays_work_admin()
    {
        try
        {
            // The inner joins drop tasks whose main stage, sub-stage, project or employee row is
            // missing. Formatting getdate() with style 23 removes the time, so only start dates
            // equal to today's date at midnight match.
            string query5 = "SELECT COUNT(*) OVER() AS Row, [sub_sub_stage_desc], CONVERT(CHAR(10),pss.start_date,105) AS startdate_DATE,pss.start_date,CONVERT(CHAR(10),pss.PDC_date,105)" +
            " AS pdc1_DATE, pss.PDC_date, pss.total_days,pss.per_stage_cost as mainstage_cost ,pss.per_stage_cost, [subsubstage_percentages],subsubstage_id ,pms.Mainstage_name,ps.sub_stage_desc,pm.PName,e. EName" +
            " FROM [Project_Sub_Sub_stage] pss inner join ProjectMain_stages pms on pss.Mainstage_ID=pms.Mainstage_ID inner join Project_Sub_stages ps on pss.substage_id=ps.substage_id inner join Project_master pm on pm.PrID=pms.prid inner join EmployeeMaster e" +
            " on pss.EMPid=e.eid where pss.start_date=" +
            " convert(varchar, getdate(), 23)  and pss.user_id=" + Convert.ToInt64(Session["User_id"]) + "  ";
            string co = dbconnect.ExecScal(query5);
            // An empty scalar or "0" hides Li1. Otherwise, with five matching rows, every row's
            // first column holds 5, so 5 is added and Li1 is shown.
            if (co == "0" || co == "")
            {

                Li1.Visible = false;

            }
            else
            {
                Li1.Visible = true;
                count_recodes_app = count_recodes_app + Convert.ToInt32(co);
            }


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);

        }


    }


    /// <summary>
    /// Employee version of the percentage-alert count: it joins alerts to their sub-stage, main
    /// stage and project, and keeps only sub-stages whose EMPid is this employee within this
    /// account.
    /// </summary>
    public void Days_remaining_to_complete_stage_employee()
    {
        try
        {
            string query1;
            query1 = "Select COUNT(substage_id) from Alert_Percentages  ap inner join Project_Sub_stages pss on pss.substage_id=ap.sub_stage_id  inner join ProjectMain_stages pms on pms.Mainstage_ID=ap.Mainstage_id " +
                      " inner join Project_master  pm on pm.PrID=ap.Prid where ap.view_status=0 and ap.user_id=" + Convert.ToInt64(Session["User_id"]) + "" +
                      " AND per_centages<100 and pss.EMPid=" + Convert.ToInt64(Session["EID"]) + "";
         
            string co = dbconnect.ExecScal(query1);
            // As in the admin version, only the text "0" hides the link; any other value shows it
            // and is added to the total.
            if (co == "0")
            {
                lnk_sub_stage_percentagesalert.Visible = false;
            }
            else
            {
                lnk_sub_stage_percentagesalert.Visible = true;
                count_recodes_app = count_recodes_app + Convert.ToInt32(co);
            }


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);

        }
    }


    public void todays_work_employee()
    {
        try
        {
            // Same query as the admin version with an extra EMPid filter; the first COUNT(*) OVER()
            // value gives the employee's count of tasks starting today.
            string query5 = "SELECT COUNT(*) OVER() AS Row, [sub_sub_stage_desc], CONVERT(CHAR(10),pss.start_date,105) AS startdate_DATE,pss.start_date,CONVERT(CHAR(10),pss.PDC_date,105)" +
            " AS pdc1_DATE, pss.PDC_date, pss.total_days,pss.per_stage_cost as mainstage_cost ,pss.per_stage_cost, [subsubstage_percentages],subsubstage_id ,pms.Mainstage_name,ps.sub_stage_desc,pm.PName,e. EName" +
            " FROM [Project_Sub_sub_stage] pss inner join ProjectMain_stages pms on pss.Mainstage_ID=pms.Mainstage_ID inner join Project_Sub_stages ps on pss.substage_id=ps.substage_id inner join Project_master pm on pm.PrID=pms.prid inner join EmployeeMaster e" +
            " on pss.EMPid=e.eid where pss.start_date=" +
            " convert(varchar, getdate(), 23)  and pss.user_id=" + Convert.ToInt64(Session["User_id"]) + " and pss.EMPid=" + Convert.ToInt64(Session["EID"]) + " ";
            string co = dbconnect.ExecScal(query5);
            // Same rule as the admin version, but scoped to one employee: 2 of this employee's
            // tasks starting today add 2 and show Li1.
            if (co == "0" || co == "")
            {

                Li1.Visible = false;

            }
            else
            {
                Li1.Visible = true;
                count_recodes_app = count_recodes_app + Convert.ToInt32(co);
            }


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);

        }


    }


    /// <summary>
    /// Groups the sub-sub-stages of user_id 2 with the summed progress of their work entries. Only
    /// the scalar that ExecScal returns is used: the text "0" hides Li2, and any other value shows
    /// it and is added to the total.
    /// </summary>
    public void RemarkToAdmin()
    {
        try
        {
            string query7 = "select ss.subsubstage_id,sub_Sub_stage_desc ,SUM(wp.progress_percentages) as percentages,convert(char(10), start_date, 105) as project_start_date,CONVERT(char(10), PDC_date, 105) as complition_date," +
                          "ss.per_stage_cost,total_days,remark from Project_sub_sub_stage ss" +
                          " left join Work_progress wp " +
                          " on ss.subsubstage_id = wp.subsubstage_id " +
                          " where ss.user_id = 2 group by ss.subsubstage_id,sub_Sub_stage_desc ,start_date,PDC_date,per_stage_cost,total_days ,remark ";



            string co = dbconnect.ExecScal(query7);
            if (co == "0")
            {

                Li2.Visible = false;

            }
            else
            {
                Li2.Visible = true;
                count_recodes_app = count_recodes_app + Convert.ToInt32(co);
            }


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);

        }


    }



    /// <summary>
    /// Each click handler sends the browser to a page resolved relative to the current request's
    /// path.
    /// </summary>
    protected void lnkApproval_Click(object sender, EventArgs e)
    {
        Response.Redirect("ApproveLeaves.aspx");
    }
    protected void lnkInvoice_Click(object sender, EventArgs e)
    {
        Response.Redirect("InvoiceForApproval.aspx");
    }
    protected void lnkANInvoices_Click(object sender, EventArgs e)
    {
        Response.Redirect("InvoiceApprovedOrNotApproved.aspx");
    }
}
