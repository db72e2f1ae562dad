/*
 * Decides on each load of the master page which menu tabs and approval links the signed-in user
 * sees, and adds up in count_recodes_app how many items are waiting for that user. Page_Load first
 * redirects to the index page when the session lacks Admin, User_Name or EID, then reads the
 * user's Designation. The value "Director" selects the management menu and its approval counts;
 * any other value selects the employee menu and its task alerts. Most checks run one query, show
 * their link when the count is above zero and add that count to the shared total. The two
 * properties expose that total and the sub-stage count to code that holds this master.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class html_MasterPage: System.Web.UI.MasterPage
{
    /// <summary>
    /// Scratch table reused by the back-date report query and the sub-stage procedure result; each
    /// use replaces it with a new DataTable.
    /// </summary>
    private DataTable dt;
    /// <summary>
    /// Created only in the non-director path, where it runs the sub-stage stored procedure.
    /// </summary>
    private SqlDataAdapter adt;
    /// <summary>
    /// Running total of pending items for the current request. It starts at 0 for each page
    /// instance, and each visible check adds its own count to it.
    /// </summary>
    public int count_recodes_app = 0;
    /// <summary>
    /// Number of rows the sub-stage stored procedure returned. It stays 0 for directors, because
    /// only the non-director path fills it.
    /// </summary>
    public int sub_stagecount_recodes_app = 0;
    /// <summary>
    /// Lets code holding this master read or overwrite the running total; it is only a wrapper
    /// around count_recodes_app.
    /// </summary>
    public int PropertyMaster_count_records
    {
        set
        {
            this.count_recodes_app = value;
        }

        get
        {
            return this.count_recodes_app;
        }
    }
    /// <summary>
    /// Wrapper around sub_stagecount_recodes_app, so a setter call changes the same field that
    /// Page_Load fills.
    /// </summary>
    public int PropertyMaster_sub_stage_notapprvedcount
    {
        set
        {
            this.sub_stagecount_recodes_app = value;
        }

        get
        {
            return this.sub_stagecount_recodes_app;
        }
    }
    /// <summary>
    /// Runs the role-based menu setup in a fixed order: the designation check, the role's own
    /// approval counts, the shared expense check and finally the approved-task check. Li7's final
    /// visibility comes only from that last check, because both role branches hide it first.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // User_id is not part of this check, so a session without it reaches the ToString
            // calls below and throws; the catch at the end logs that exception and skips the
            // remaining menu settings.
            if ((Session["Admin"] == null) || (Session["User_Name"] == null) || (Session["EID"] == null))
            {
                Response.Redirect("~/index.aspx");
            }

            Li10.Visible = false;
            // The EID is converted to Int64 before it goes into the SQL text, so a non-numeric
            // session value throws a FormatException here. The designation must equal "Director"
            // exactly, including case, to select the management menu.
            string desig = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Convert.ToInt64(Session["EID"].ToString()));
            if (desig == "Director")
            {
                Session["designation"] = "Director";
                Li10.Visible = true;
                // Each back-date work report still waiting for approval counts as 1. For example,
                // 2 rows raise the total from 0 to 2.
                string sql11 = "select work_progress_id from Work_progress where back_reoprt_approve_status=0 and user_id=" + Convert.ToInt64(Session["User_id"].ToString());
                dt = new DataTable();
                dt = dbconnect.getData(sql11);
                if (dt.Rows.Count > 0)
                {
                    count_recodes_app = count_recodes_app + dt.Rows.Count;
                    lnk_back_date_report_approval.Visible = true;
                }
                else
                {
                    lnk_back_date_report_approval.Visible = false;
                }

                // Counts the leave rows with Approve = 'Pending' for employees under this user;
                // each row adds 1 to the total.
                string sql1 = "SELECT a.RowId,e.EName from AvailLeaves a,EmployeeMaster e where a.ECode=e.EID and Approve='Pending' and e.user_id=" + Convert.ToInt64(Session["User_id"].ToString());

                DataTable dt_leave_count = new DataTable();
                dt_leave_count = dbconnect.getData(sql1);
                if (dt_leave_count.Rows.Count > 0)
                {
                    count_recodes_app = count_recodes_app + dt_leave_count.Rows.Count;
                    lnk_Leave_Approval.Visible = true;
                }
                else
                {
                    lnk_Leave_Approval.Visible = false;
                }

                // COUNT always returns one row, so the result is read from column "co" as text and
                // compared with "0". For example, "3" shows the plan approval link and adds 3.
                string sql5 = "select count(PrID) as co from Project_master where (send_for_approval=1) and P_plan_approval=0 and user_id=" + Convert.ToInt64(Session["User_id"].ToString());

                DataTable dt5 = dbconnect.getData(sql5);
                if (dt5.Rows.Count > 0)
                {
                    if (dt5.Rows[0]["co"].ToString() == "0")
                    {
                        lnl_project_plan_approval.Visible = false;
                    }
                    else
                    {
                        lnl_project_plan_approval.Visible = true;
                        count_recodes_app = count_recodes_app + Convert.ToInt32(dt5.Rows[0]["co"].ToString());

                    }
                }
                lnk_Admin_Uploaded_Task_List.Visible = false;
                Li7.Visible = false;

            }
            else
            {
                // Non-director path: the stored procedure returns the not-approved sub-stages for
                // this user and employee, and the row count becomes both the sub-stage count and
                // the starting total.
                adt = new SqlDataAdapter("sp_select_sub_stages_not_approved", dbconnect.getConnection());
                adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                // The User_id parameter is given a string. It is converted to the BigInt type when
                // the command runs, so a non-numeric value fails there.
                adt.SelectCommand.Parameters.Add("@User_id", SqlDbType.BigInt).Value = Session["User_id"].ToString();
                adt.SelectCommand.Parameters.Add("@emp_id", SqlDbType.BigInt).Value = Session["EID"];

                dt = new DataTable();
                adt.Fill(dt);
                sub_stagecount_recodes_app = dt.Rows.Count;
                if (sub_stagecount_recodes_app > 0)
                {
                    // This is an assignment and not an addition. It is still correct because
                    // nothing has been added to the total earlier in this branch.
                    count_recodes_app = sub_stagecount_recodes_app;
                    lnk_sub_stage_notapproved_list.Visible = true;
                }
                else
                {
                    lnk_sub_stage_notapproved_list.Visible = false;
                }

                // Hides every approval link in the employee menu; of the approval links, only the
                // sub-stage not-approved list stays under the control of the count above.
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



            // The second designation check splits the menu tabs and the remaining counts by role,
            // after the first block has set the approval links.
            if (desig == "Director")
            {
                // This link is never shown to directors, even though only the non-director branch
                // set its visibility above.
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

                DataTable dt_ = new DataTable();
                // Pending date-change requests. When there are none, the percentage-change count
                // alone decides the date-change link; otherwise the date count is added and the
                // link is shown first.
                dt_ = dbconnect.getData("select COUNT (req_id) as co from request_data_for_date where status=0 and not_approved_status!=1 and user_id=" + Convert.ToInt64(Session["User_id"].ToString()));
                
                if (dt_.Rows.Count > 0)
                {
                    if (dt_.Rows[0]["co"].ToString() == "0")
                    {
                        // The filters not_approved_status != 1 and not_approved_status = 0
                        // together keep only rows with 0. This percentage count adds to the same
                        // date-change link.
                        dt_ = dbconnect.getData("select COUNT(req_per_id) as co  from request_for_percentages_change where status=0 and not_approved_status!=1 and user_id=" + Convert.ToInt64(Session["User_id"].ToString()) + " and not_approved_status=0");


                        if (dt_.Rows.Count > 0)
                        {
                            if (dt_.Rows[0]["co"].ToString() == "0")
                            {
                                lnl_datechange_request.Visible = false;
                            }
                            else
                            {
                                count_recodes_app = count_recodes_app + Convert.ToInt32(dt_.Rows[0]["co"].ToString());
                                lnl_datechange_request.Visible = true;
                            }
                        }
                    }
                    else
                    {
                        count_recodes_app = count_recodes_app + Convert.ToInt32(dt_.Rows[0]["co"].ToString());
                        lnl_datechange_request.Visible = true;

                        // The percentage-change count is added here without changing the link,
                        // because the date count has already made it visible.
                        dt_ = dbconnect.getData("select COUNT(req_per_id) as co  from request_for_percentages_change where status=0 and not_approved_status!=1  and user_id=" + Convert.ToInt64(Session["User_id"].ToString()) + " and not_approved_status=0");


                        if (dt_.Rows.Count > 0)
                        {
                            if (dt_.Rows[0]["co"].ToString() != "0")
                            {

                                count_recodes_app = count_recodes_app + Convert.ToInt32(dt_.Rows[0]["co"].ToString());
                            }
                        }
                    }
                }


                // Date requests for sub-sub-stages. Both "0" and an empty result count as none.
                string req_id = dbconnect.ExecScal("select COUNT (req_id) as co from request_data_for_date_sub_sub_stage where status=0 and not_approved_status!=1 and user_id=" + Convert.ToInt64(Session["User_id"].ToString()) + "");

                if (req_id == "0" || req_id == "")
                {
                    // The links are hidden only when no earlier check has added anything. For
                    // example, with a total of 0 and no requests, both links are hidden; with a
                    // total of 4, the earlier visibility stays.
                    if (count_recodes_app <= 0)
                    {
                        lnl_datechange_request.Visible = false;
                        lnl_project_sub_stage_approval.Visible = false;
                    }
                }
                else
                {
                    count_recodes_app = count_recodes_app + Convert.ToInt32(req_id);
                    lnl_datechange_request.Visible = true;
                    lnl_project_sub_stage_approval.Visible = false;
                }

                // Sub-sub-stages sent for approval that are neither approved nor rejected. Their
                // count is added and shows the sub-stage approval link.
                string sub_count = dbconnect.ExecScal("select COUNT(subsubstage_id) as count1 from Project_sub_Sub_stage  where user_id=" + Convert.ToInt64(Session["User_id"].ToString()) + " and  send_for_approval=1 and approved_sub_sub_stage=0 and notapproved=0 ");

                if (sub_count == "0" || sub_count == "")
                {
                    lnl_project_sub_stage_approval.Visible = false;
                }
                else
                {
                    count_recodes_app = count_recodes_app + Convert.ToInt32(sub_count);
                    lnl_project_sub_stage_approval.Visible = true;
                }

                // Counts the sub-sub-stages flagged with status_delete = 1 for this user, to drive
                // the deleted-task link.
                string task_count = dbconnect.ExecScal("select COUNT(subsubstage_id) as count1 from Project_sub_Sub_stage  where user_id=" + Convert.ToInt64(Session["User_id"].ToString()) + " and  status_delete=1");

                if (task_count == "0" || task_count == "")
                {
                    lnk_task_list_deleted.Visible = false;
                }
                else
                {
                    count_recodes_app = count_recodes_app + Convert.ToInt32(task_count);
                    lnk_task_list_deleted.Visible = true;
                }

                lnk_Admin_Uploaded_Task_List.Visible = false;
                Li7.Visible = false;
            }
            else
            {
                // This is the employee menu. ProjectPlanning stays visible for both roles. Every
                // approval link is hidden here.
                fillreoprt.Visible = true;
                Li2.Visible = false;
                lnk_expenses_approval.Visible = false;
                lnl_datechange_request.Visible = false;
                lnl_project_plan_approval.Visible = false;
                lnl_project_sub_stage_approval.Visible = false;
                lnk_Leave_Approval.Visible = false;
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
              
                // Both helpers add to the same running total and toggle their own links, so they
                // must run after the branch has set its defaults.
                Days_remaining_to_complete_stage_employee();
                todays_work_employee();
                // Tasks an admin added for this employee. Only the exact text "0" hides the link;
                // any other value is converted and added.
                string alert_task = dbconnect.ExecScal("select COUNT(id) from task_employee_info where emp_id=" + Convert.ToInt64(Session["EID"].ToString()) + " and admin_added_task=1");
                if (alert_task == "0")
                {
                    lnk_Admin_Uploaded_Task_List.Visible = false;
                }
                else
                {
                    lnk_Admin_Uploaded_Task_List.Visible = true;
                    count_recodes_app = count_recodes_app + Convert.ToInt32(alert_task);
                }
            }
            
            // Set only after the role branches, so an exception inside them leaves the label
            // unset.
            lbl_user_name.Text = Session["User_Name"].ToString();


            // This check counts, for directors only, distinct employee rows with unapproved, sent
            // expenses, not individual expense entries.
            string sql2 = "select distinct(e.EName),a.EmpID from EmployeeMaster e,AddExpenses a  where e.EID=a.EmpID and SentFlag=1 and ApproveExpenses=0 and e.user_id=" + Convert.ToInt64(Session["User_id"].ToString());

            DataTable dt_exp_count = new DataTable();
            dt_exp_count = dbconnect.getData(sql2);
            // The query runs for every user, but its rows are counted and the link is shown only
            // for directors.
            if (desig == "Director" && dt_exp_count.Rows.Count > 0)
            {
                count_recodes_app = count_recodes_app + dt_exp_count.Rows.Count;
                lnk_expenses_approval.Visible = true;
            }
            else
            {
                lnk_expenses_approval.Visible = false;
            }

            // Distinct approved tasks assigned to the session employee under this user; each
            // distinct row adds 1 and decides Li7.
            string d = "select distinct p.PName,ss.sub_stage_desc,pt.sub_Sub_stage_desc,pt.start_date,pt.PDC_date,pt.total_days from EmployeeMaster e " +
                         "inner join Project_sub_Sub_stage pt  on pt.EMPid=e.EID " +
                         "inner join Project_master p on p.PrID=pt.Prid " +
                         "inner join Project_Sub_stages ss on ss.substage_id=pt.substage_id where  pt.empid=" + Convert.ToInt64(Session["EID"].ToString()) + " and pt.user_id=" + Convert.ToInt64(Session["User_id"].ToString()) + " and pt.Task_approved=1";
            DataTable dt3 = new DataTable();
            dt3 = dbconnect.getData(d);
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
            // Exceptions are logged and not rethrown, so the page still renders with whatever
            // visibility and total were set before the failure.
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Counts this user's unviewed percentage alerts below 100%. A non-zero count shows the
    /// percentage alert link and is added to the total.
    /// </summary>
    public void Days_remaining_to_complete_stage_Admin()
    {
        try
        {
            string sql = "select  COUNT(Rowid)  from Alert_Percentages where view_status=0 and user_id=" + Convert.ToInt64(Session["User_id"].ToString()) + " AND per_centages<100";

            string alert_task = dbconnect.ExecScal(sql);
            if (alert_task == "0")
            {
                lnk_sub_stage_percentagesalert.Visible = false;
            }
            else
            {
                lnk_sub_stage_percentagesalert.Visible = true;
                count_recodes_app = count_recodes_app + Convert.ToInt32(alert_task);
            }




        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// The result is the first value returned by the query, the COUNT(*) OVER() of the sub-sub-stages
    /// whose start_date is today; it is empty when there are none.
    /// </summary>
    public void todays_work_admin()
    {
        try
        {
            // COUNT(*) OVER() puts the full row count on every row, so the first value is the
            // total. For example, three sub-sub-stages starting today give "3" on each row, and 3
            // is added. Style 23 turns today's date into yyyy-mm-dd text for the comparison with
            // start_date.
            string sql = "SELECT COUNT(*) OVER() AS Row, [sub_sub_stage_desc], CONVERT(CHAR(10),pss.start_date,105) AS startdate_DATE,pss.start_date,CONVERT(CHAR(10),pss.PDC_date,105) AS pdc1_DATE, pss.PDC_date, pss.total_days,pss.per_stage_cost as mainstage_cost ,pss.per_stage_cost, [subsubstage_percentages],subsubstage_id ,pms.Mainstage_name,ps.sub_stage_desc,pm.PName,e. EName FROM [Project_Sub_Sub_stage] pss inner join ProjectMain_stages pms on pss.Mainstage_ID=pms.Mainstage_ID inner join Project_Sub_stages ps on pss.substage_id=ps.substage_id inner join Project_master pm on pm.PrID=pms.prid inner join EmployeeMaster e on pss.EMPid=e.eid where pss.start_date= convert(varchar, getdate(), 23)  and pss.user_id=" + Convert.ToInt64(Session["User_id"].ToString()) + "  ";


            string task_count = dbconnect.ExecScal(sql);
            if (task_count == "0" || task_count == "")
            {
                Li1.Visible = false;
            }
            else
            {
                Li1.Visible = true;
                count_recodes_app = count_recodes_app + Convert.ToInt32(task_count);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Same alert count as the admin version, but the joins limit it to sub-stages assigned to the
    /// session employee. Only the exact text "0" hides the link.
    /// </summary>
    public void Days_remaining_to_complete_stage_employee()
    {
        try
        {
            string sql = "Select COUNT(substage_id) from Alert_Percentages  ap inner join Project_Sub_stages pss on pss.substage_id=ap.sub_stage_id  inner join ProjectMain_stages pms on pms.Mainstage_ID=ap.Mainstage_id  inner join Project_master  pm on pm.PrID=ap.Prid where ap.view_status=0 and ap.user_id=" + Convert.ToInt64(Session["User_id"].ToString()) + " AND per_centages<100 and pss.EMPid=" + Convert.ToInt64(Session["EID"].ToString());

            string alert_task = dbconnect.ExecScal(sql);
            if (alert_task == "0")
            {
                lnk_sub_stage_percentagesalert.Visible = false;
            }
            else
            {
                lnk_sub_stage_percentagesalert.Visible = true;
                count_recodes_app = count_recodes_app + Convert.ToInt32(alert_task);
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
            // Same windowed count as todays_work_admin, narrowed to the session employee; an empty
            // result, meaning no rows start today, hides Li1 and adds nothing.
            string sql = "SELECT COUNT(*) OVER() AS Row, [sub_sub_stage_desc], CONVERT(CHAR(10),pss.start_date,105) AS startdate_DATE,pss.start_date,CONVERT(CHAR(10),pss.PDC_date,105) AS pdc1_DATE, pss.PDC_date, pss.total_days,pss.per_stage_cost as mainstage_cost ,pss.per_stage_cost, [subsubstage_percentages],subsubstage_id ,pms.Mainstage_name,ps.sub_stage_desc,pm.PName,e. EName FROM [Project_Sub_sub_stage] pss inner join ProjectMain_stages pms on pss.Mainstage_ID=pms.Mainstage_ID inner join Project_Sub_stages ps on pss.substage_id=ps.substage_id inner join Project_master pm on pm.PrID=pms.prid inner join EmployeeMaster e on pss.EMPid=e.eid where pss.start_date= convert(varchar, getdate(), 23)  and pss.user_id=" + Convert.ToInt64(Session["User_id"].ToString()) + " and pss.EMPid=" + Convert.ToInt64(Session["EID"].ToString()) + " ";


            string task_count = dbconnect.ExecScal(sql);
            if (task_count == "0" || task_count == "")
            {
                Li1.Visible = false;
            }
            else
            {
                Li1.Visible = true;
                count_recodes_app = count_recodes_app + Convert.ToInt32(task_count);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    public void RemarkToAdmin()
    {
        try
        {
            // The first value of this grouped query is the first column of its first row. That
            // value decides Li2 and is added to the total.
            string sql = "select ss.subsubstage_id,sub_Sub_stage_desc ,SUM(wp.progress_percentages) as percentages,convert(char(10), start_date, 105) as project_start_date,CONVERT(char(10), PDC_date, 105) as complition_date,ss.per_stage_cost,total_days,remark from Project_sub_sub_stage ss left join Work_progress wp  on ss.subsubstage_id = wp.subsubstage_id  where ss.user_id = 2 group by ss.subsubstage_id,sub_Sub_stage_desc ,start_date,PDC_date,per_stage_cost,total_days ,remark ";


            string task_count = dbconnect.ExecScal(sql);
            if (task_count == "0")
            {
                Li2.Visible = false;
            }
            else
            {
                Li2.Visible = true;
                count_recodes_app = count_recodes_app + Convert.ToInt32(task_count);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Each of the three click handlers only redirects. The target paths are relative, so they
    /// resolve against the folder of the page that holds this master.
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
