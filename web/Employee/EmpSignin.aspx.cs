/*
 * Signs an employee in by counting EmployeeMaster rows that match the typed user name and
 * password; a count of exactly one stores the name in session and opens the daily timesheet.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Employee_EmpSignin : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        String ret;
        // Quotes are doubled so input like O'Neil stays inside the N'' literal.
        ret = dbconnect.ExecScal("SELECT COUNT(*) FROM [EmployeeMaster] WHERE EUname= N'" + txtUser.Text.Replace("'", "''") + "' AND EPwd= N'" + txtPass.Text.Replace("'", "''") + "'");
        // Zero or several matches both show the mismatch message.
        if (ret == "1")
        {
            Session["EmpName"] = txtUser.Text;
            Response.Redirect("FillTimesheetDaily.aspx");
        }
        else
        {
            lblMatch.Text = "User Name and Password do not match";
        }
    }
}
