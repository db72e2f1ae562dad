/*
 * Guards every page using this master: on the first request it sends anyone whose session lacks
 * Admin, User_Name or EID back to the index page. It then runs a pending-invoice query chosen by
 * the Admin session value. It also shows the leave-approval and date-change links only when
 * pending rows exist for the current user. The click handlers redirect to the matching approval
 * pages.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class html_MasterPage : System.Web.UI.MasterPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Everything below runs only on the initial GET, so a postback neither re-checks the
        // session nor refreshes link visibility.
        if (!IsPostBack)
        {
            if (Session["Admin"] == null)
            {
                Response.Redirect("~/index.aspx");
            }
            if (Session["User_Name"] == null)
            {
                Response.Redirect("~/index.aspx");
            }
            if (Session["EID"] == null)
            {
                Response.Redirect("~/index.aspx");
            }
            // The Admin value picks which PAdministrator code filters pending invoices, so the
            // same master serves several approvers; values matching no branch skip straight to the
            // leave check.
            if (Session["Admin"].ToString() == "approver1@firm-one.example")
            {
                DataTable dtAvail;
                dtAvail = dbconnect.getData("select * from AvailLeaves where Approve='Pending'");
                DataTable dt;
                dt = dbconnect.getData("select * from IndividualInvoice where approvestatus='Pending'  and PAdministrator='RP'");
            }
            else if (Session["Admin"].ToString() == "approver2@firm-two.example")
            {
                DataTable dt;
                dt = dbconnect.getData("select * from IndividualInvoice where approvestatus='Pending' and PAdministrator='KP'");
            }
            else if (Session["Admin"].ToString() == "approver3@firm-one.example")
            {
                DataTable dt;
                dt = dbconnect.getData("select * from IndividualInvoice where approvestatus='Pending' and PAdministrator='AD'");
            }
            else if (Session["Admin"].ToString() == "approver4@firm-two.example")
            {
                DataTable dt;
                dt = dbconnect.getData("select * from IndividualInvoice where approvestatus='Pending' and PAdministrator='DD'");
            }
            else if (Session["Admin"].ToString() == "accounts@firm-two.example")
            {
                DataTable dt;
                // The accounts branch lists invoices already decided either way whose Printed flag
                // is still NP or NA.
                dt = dbconnect.getData("select Rowid,BillNumber from IndividualInvoice where (approvestatus='Approved' or approvestatus='Not Approved') and (Printed='NP' or Printed='NA')");
            }
            // Leave Approval User wise
            string sql = "SELECT a.RowId,e.EName from AvailLeaves a,EmployeeMaster e where a.ECode=e.EID and Approve='Pending' and e.user_id=" + Session["User_id"].ToString() + "";
            // The leave link appears when at least one pending AvailLeaves row joins to an
            // employee whose user_id equals the session User_id, e.g. two pending rows make it
            // visible, zero hide it.
            DataTable dtLeaveApprvResult = new DataTable();
            dtLeaveApprvResult = dbconnect.getData(sql);
            if (dtLeaveApprvResult.Rows.Count > 0)
            {
                lnk_Leave_Approval.Visible = true;
            }
            else
            {
                lnk_Leave_Approval.Visible = false;
            }
            // Chnage Date Request
            string sql_change_date = "select req_id from request_data_for_date where status=0 and manager_id=" + Session["EID"].ToString() + " ";
            // Requests with status 0 addressed to this manager's EID make the date-change link
            // visible.
            DataTable dtChangeDate = new DataTable();
            dtChangeDate = dbconnect.getData(sql_change_date);
            if (dtChangeDate.Rows.Count > 0)
            {
                lnl_datechange_request.Visible = true;
            }
            else
            {
                lnl_datechange_request.Visible = false;
            }

            // The header shows the signed-in name taken from session.
            lbl_user_name.Text = Session["User_Name"].ToString();
        }
    }
    /// <summary>
    /// These redirects use page-relative URLs, so they resolve against the folder of the current
    /// content page, unlike the app-rooted date-change redirect below.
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
    protected void lnl_datechange_request_Click(object sender, EventArgs e)
    {
        Response.Redirect("~/html/Request_Approval.aspx");
    }
}
