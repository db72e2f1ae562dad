/*
 * Records leave for the employee whose row id is held in session, and lists that employee's
 * existing leave records. On the first load it checks the session keys, resolves the user id and
 * employee code, and keeps both in ViewState so postbacks can still use them, then fills the grid.
 * The three radio buttons choose which input panel is shown. Submit reads only the checked panel's
 * fields, calls the SpAvailLeaves stored procedure with a "Pending" status, clears the inputs and
 * rebinds the grid.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Profile;

public partial class Admin_AvailLeaves : System.Web.UI.Page
{
    /// <summary>
    /// A fresh connection is built for each page instance; btnSubmit sets its connection string
    /// just before use and disposes it in finally, so it serves at most one submit per request.
    /// </summary>
    SqlConnection cn = new SqlConnection();
    /// <summary>
    /// Page fields are reset on every request, so EID lives in ViewState; it is set only on the
    /// first load and read by btnSubmit and bindgrid on postbacks.
    /// </summary>
    string EID { get { return (string)ViewState["EID"]; } set { ViewState["EID"] = value; } }
    /// <summary>
    /// A missing ViewState entry is null, and Convert.ToInt32(null) gives 0.
    /// </summary>
    int user_id { get { return Convert.ToInt32(ViewState["user_id"]); } set { ViewState["user_id"] = value; } }
    protected void Page_Load(object sender, EventArgs e)
    {
        lblInsert.Text = "";
        if (!IsPostBack)
        {
            // All three keys are required because user_id and EID are both derived from them
            // below.
            if (Session["Admin"] == null || Session["User_id"] == null || Session["RowId"] == null)
            {
                Response.Redirect("~/index.aspx");

            }
            user_id = int.Parse(Session["User_id"].ToString());
            // The employee lookup is limited to the session's user_id, so EID only resolves for an
            // employee row owned by that user.
            EID = dbconnect.ExecScal("select eid,EName from EmployeeMaster where  EID=" + Session["RowId"] + " and user_id=" + user_id);
            bindgrid();

        }
    }
    /// <summary>
    /// Each radio handler shows only its own panel and reveals the submit button; btnSubmit reads
    /// the fields of the panel whose radio button is checked.
    /// </summary>
    protected void rbHalf_CheckedChanged(object sender, EventArgs e)
    {
        pnlHalf.Visible = true;
        pnlSingle.Visible = false;
        pnlMultiple.Visible = false;
        btnSubmit.Visible = true;
        lblInsert.Text = "";

    }
    protected void rbSingle_CheckedChanged(object sender, EventArgs e)
    {
        pnlHalf.Visible = false;
        pnlSingle.Visible = true;
        pnlMultiple.Visible = false;
        btnSubmit.Visible = true;
        lblInsert.Text = "";
    }
    protected void rbMultiple_CheckedChanged(object sender, EventArgs e)
    {
        pnlHalf.Visible = false;
        pnlSingle.Visible = false;
        
        pnlMultiple.Visible = true;
        btnSubmit.Visible = true;
        lblInsert.Text = "";
    }
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        String type = "";
        string purpose = "";
        // These defaults remain if no radio button is checked: an empty type, both dates set to
        // now and zero hours.
        DateTime date = DateTime.Now;
        DateTime to = DateTime.Now;
        int hrs = 0;
        if (rbHalf.Checked)
        {
            type = "Half";
            // A half-day uses the same date for both from and to, and its length comes from
            // txtHours; Convert.ToDateTime throws FormatException on empty or unparseable text.
            date = Convert.ToDateTime(txtDate.Text);
            to = Convert.ToDateTime(txtDate.Text);
            hrs = Convert.ToInt32(txtHours.Text);
            purpose = txtPurpose.Text.Trim();

        }
        else if (rbSingle.Checked)
        {
            type = "Single";
            date =Convert.ToDateTime( txtDate1.Text);
            to = Convert.ToDateTime(txtDate1.Text);
            hrs = 0;
            purpose = txtPurpose1.Text.Trim();
        }
        else if (rbMultiple.Checked)
        {
            type = "Multiple";
            // Multiple-day leave takes separate from and to dates, and their order is not compared
            // here.
            date = Convert.ToDateTime(txtFrom.Text);
            to = Convert.ToDateTime(txtTo.Text);
            hrs = 0;
            purpose = txtPurpose2.Text.Trim();
        }

        cn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
        SqlCommand cmd = new SqlCommand("SpAvailLeaves", cn);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.Add("@ECode", SqlDbType.VarChar).Value = EID;
        cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = date;
        cmd.Parameters.Add("@Todate", SqlDbType.DateTime).Value = to;
        cmd.Parameters.Add("@Purpose", SqlDbType.VarChar).Value = purpose;
        cmd.Parameters.Add("@Approve", SqlDbType.VarChar).Value = "Pending";
        cmd.Parameters.Add("@Hours", SqlDbType.Int).Value = hrs;
        cmd.Parameters.Add("@Type", SqlDbType.VarChar).Value = type;
        cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;
        // The AM/PM choice is sent for every leave type, not only for half days.
        cmd.Parameters.Add("@am_pm", SqlDbType.VarChar).Value = ddl_amPM_list.SelectedValue.ToString();
        
        try
        {
            cn.Open();
            cmd.ExecuteNonQuery();
            lblInsert.Visible = true;
            lblInsert.Text = "Record inserted successfully";
            txtDate.Text = "";
            txtDate1.Text="";
        
            txtFrom.Text = "";
            txtHours.Text="";
            txtPurpose.Text = "";
            txtPurpose1.Text = "";
            txtPurpose2.Text = "";
            txtTo.Text = "";
            bindgrid();
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            // Runs whether or not the insert threw, so the connection is closed and disposed
            // either way.
            cn.Close();
            cn.Dispose();
        }
    }

    private void bindgrid()
    {
        DataTable dt;
        // Lists only rows that match both the employee code and the user id, oldest FromDate
        // first, and shows the fromdatevar and Todatevar columns.
        dt = dbconnect.getData("select Rowid,Purpose,Type,fromdatevar,Todatevar from AvailLeaves where ECode='" + EID + "' and user_id=" + user_id + " order by FromDate");
        // With no rows, the grid panel is hidden and the label shows "No Leave Record" instead.
        if (dt.Rows.Count > 0)
        {
            Panel2.Visible = true;
            lblInsert.Visible = false;
            GridView1.DataSource = dt;
            GridView1.DataBind();

        }
        else
        {
            Panel2.Visible = false;
            lblInsert.Visible = true;
            lblInsert.Text = "No Leave Record";
        }
    }
   
}
