/*
 * Lists tasks waiting for approval for the session's user and lets an admin approve or reject the
 * checked rows. Page_Load checks the session and, on first load, binds the grid through
 * show_task_for_approve; each row carries a chk_approve checkbox and an lbl_subid label holding
 * the task's subsubstageid. Approving a row updates its taskupload record, reads that record back,
 * copies its fields into a new Project_sub_sub_stage row, runs a delete on Project_sub_sub_stage
 * for that id, and then rebinds the grid. Rejecting only sets sendforapproval to 2 and rebinds.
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
using System.Data.SqlClient;

public partial class html_Asign_task : System.Web.UI.Page
{
    /// <summary>
    /// Replaced with a new table each time the grid is bound.
    /// </summary>
    DataTable dt = null;
     int User_id;

    int sub_stage_count;
    int EID;
    SqlDataAdapter adt;
    /// <summary>
    /// These string fields carry one taskupload row from the read-back to the insert, and each
    /// approved row overwrites them.
    /// </summary>
    string SubStageid;
    string CIDD;
    string PRIDD;
    string MAINSTAGEID;
    string SUBSUBSTAGEDESC;
    string STARTDATE;
    string PDCDATE;
    string TOTALDAYS ;
    string  TASKSENDFORAPPROVEEMP;
    string  MANAGERID;
    string DAYSHRS;
    string SUBSUBSTAGEID;
    SqlCommand cmd;
    string designation = "";
    string mainstage_id = "0";
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Redirects on every request, postbacks too, when Admin, User_id or EID is missing.
            if (Session["Admin"] == null || Session["User_id"] == null || Session["EID"] == null)
            {
                // This check runs before the IsPostBack test, so it also applies to postbacks.
                Response.Redirect("~/index.aspx");
            }
            if (!Page.IsPostBack)
            {
                gv_palnningdeatils.Visible = true;
                User_id = int.Parse(Session["User_id"].ToString());
                
                    EID = int.Parse(Session["EID"].ToString());
                    designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Session["EID"].ToString() + "");
            
                if (!Page.IsPostBack)
                {
                    User_id = int.Parse(Session["User_id"].ToString());
                    Bind_palning_dateils();
                }
            }

            // Fields reset on every request, so User_id and EID are parsed again here for the
            // click handlers that follow.
            User_id = int.Parse(Session["User_id"].ToString());
            EID = int.Parse(Session["EID"].ToString());
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        // Set after the catch, so the grid is made visible even when loading failed.
        gv_palnningdeatils.Visible = true;
    }
    public void Bind_palning_dateils()
    {
        try
        {
            // Fill opens the closed connection it is given and closes it again afterwards.
            adt = new SqlDataAdapter("show_task_for_approve", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@User_id", SqlDbType.BigInt).Value = User_id;
            dt = new DataTable();
            adt.Fill(dt);
            // When there are no rows the grid is bound to null, which clears earlier rows, and "No
            // Records Found." is shown.
            if (dt.Rows.Count > 0)
            {

                div_approve_not_approve.Visible = true;
                gv_palnningdeatils.DataSource = dt;
                gv_palnningdeatils.DataBind();
            }
            else
            {
                div_approve_not_approve.Visible = true;
                // The grid's visibility follows the page's own Visible value.
                gv_palnningdeatils.Visible = this.Visible;
                gv_palnningdeatils.DataSource = null;
                gv_palnningdeatils.DataBind();
                msg.Text = "No Records Found.";

            }
        }

        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void selectAll_CheckedChanged(object sender, EventArgs e)
    {
        // Copies the header checkbox state to chk_approve in each row that the grid currently
        // shows.
        foreach (GridViewRow grow in gv_palnningdeatils.Rows)
        {
            ((CheckBox)grow.Cells[0].FindControl("chk_approve")).Checked = ((CheckBox)sender).Checked;


        }
    }
    protected void btn_approve_Click(object sender, EventArgs e)
    {
        try
        {

        // Checked rows are handled one after another with no shared transaction, so an exception
        // stops the loop and leaves the rows already processed changed.
        foreach (GridViewRow grow in gv_palnningdeatils.Rows)
        {
            if (((CheckBox)grow.Cells[0].FindControl("chk_approve")).Checked)
            {
                string fetch_subsubid = ((Label)grow.Cells[0].FindControl("lbl_subid")).Text;


                // Marks the task with sendforapproval=1 and taskapproved=4 before its record is
                // read back.
                string sql = "Update  taskupload set  sendforapproval=1,taskapproved=4 where subsubstageid=@subsubstageid";
                ExecuteTaskCommand(sql, fetch_subsubid);


                DataTable dtdr = new DataTable();
                using (SqlConnection cnTask = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString))
                {
                    // If no taskupload row matches, dtdr stays empty and the update above is the
                    // only change made for that row.
                    SqlDataAdapter adtTask = new SqlDataAdapter("select subsubstageid,empid,substageid,cid,prid,mainstageid,subsubstagedesc,startdate,pdcdate,totaldays,tasksendforapprove,managerid,dayshrs from taskupload where subsubstageid=@subsubstageid ", cnTask);
                    adtTask.SelectCommand.Parameters.AddWithValue("@subsubstageid", fetch_subsubid);
                    adtTask.Fill(dtdr);
                }

                if (dtdr.Rows.Count > 0)
                {
                    
                    SubStageid = dtdr.Rows[0]["substageid"].ToString();
                    CIDD = dtdr.Rows[0]["cid"].ToString() ; 
                    PRIDD = dtdr.Rows[0]["prid"].ToString();
                    MAINSTAGEID = dtdr.Rows[0]["mainstageid"].ToString();
                   SUBSUBSTAGEDESC = dtdr.Rows[0]["subsubstagedesc"].ToString();
                   STARTDATE = dtdr.Rows[0]["startdate"].ToString();
                    PDCDATE = dtdr.Rows[0]["pdcdate"].ToString();
                    TOTALDAYS = dtdr.Rows[0]["totaldays"].ToString();
                    TASKSENDFORAPPROVEEMP = dtdr.Rows[0]["empid"].ToString();
                    MANAGERID = dtdr.Rows[0]["managerid"].ToString();
                    DAYSHRS = dtdr.Rows[0]["dayshrs"].ToString();
                   SUBSUBSTAGEID = dtdr.Rows[0]["subsubstageid"].ToString();


                    string insert_sql;
                    // send_for_approval and approved_sub_sub_stage are stored as the literal '1'.
                    insert_sql = "insert into Project_sub_sub_stage (cid,Prid,Mainstage_ID,substage_id,sub_sub_stage_desc,start_date,PDC_date,total_days,EMPid, User_id, send_for_approval,manager_id,days_hrs,approved_sub_sub_stage)  values(@cid,@prid,@mainstage_id,@substage_id,@sub_sub_stage_desc,@start_date,@pdc_date,@total_days,@empid,@user_id,'1',@manager_id,@days_hrs,'1')";
                    using (SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString))
                    {
                        cmd = new SqlCommand(insert_sql, cn);
                        cmd.Parameters.AddWithValue("@cid", CIDD);
                        cmd.Parameters.AddWithValue("@prid", PRIDD);
                        cmd.Parameters.AddWithValue("@mainstage_id", MAINSTAGEID);
                        cmd.Parameters.AddWithValue("@substage_id", SubStageid);
                        cmd.Parameters.AddWithValue("@sub_sub_stage_desc", SUBSUBSTAGEDESC);
                        cmd.Parameters.AddWithValue("@start_date", STARTDATE);
                        cmd.Parameters.AddWithValue("@pdc_date", PDCDATE);
                        cmd.Parameters.AddWithValue("@total_days", TOTALDAYS);
                        cmd.Parameters.AddWithValue("@empid", TASKSENDFORAPPROVEEMP);
                        // The owner is the session's User_id, not a value taken from the task row.
                        cmd.Parameters.AddWithValue("@user_id", User_id.ToString());
                        cmd.Parameters.AddWithValue("@manager_id", MANAGERID);
                        cmd.Parameters.AddWithValue("@days_hrs", DAYSHRS);
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    }

                    SqlConnection cn1 = new SqlConnection();
                    // Runs after the insert on its own connection and matches on the
                    // subsubstage_id column, which the insert above does not set.
                    string sql1 = "delete from Project_sub_sub_stage where subsubstage_id =@subsubstage_id ";
                    cn1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
                    cn1.Open();
                    SqlCommand cmd1 = new SqlCommand(sql1, cn1);
                    cmd1.Parameters.AddWithValue("@subsubstage_id", SUBSUBSTAGEID);
                    cmd1.ExecuteNonQuery();
                    cn1.Close();
                    // Rebinds after each approved row rather than once after the loop.
                    Bind_palning_dateils();
                }
            }

        }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    private void ExecuteTaskCommand(string sql, string subsubstageid)
    {
        using (SqlConnection cnTask = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString))
        {
            SqlCommand cmdTask = new SqlCommand(sql, cnTask);
            cmdTask.Parameters.AddWithValue("@subsubstageid", subsubstageid);
            cnTask.Open();
            cmdTask.ExecuteNonQuery();
        }
    }
    protected void btn_not_approved_Click(object sender, EventArgs e)
    {
        try
        {

        foreach (GridViewRow grow in gv_palnningdeatils.Rows)
        {
            if (((CheckBox)grow.Cells[0].FindControl("chk_approve")).Checked)
            {
                string fetch_subsubid = ((Label)grow.Cells[0].FindControl("lbl_subid")).Text;

                // Rejection changes only sendforapproval; nothing is copied to
                // Project_sub_sub_stage.
                string sql = "Update  taskupload set  sendforapproval=2 where subsubstageid=@subsubstageid";
                ExecuteTaskCommand(sql, fetch_subsubid);
                Bind_palning_dateils();
            }
        }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
}
