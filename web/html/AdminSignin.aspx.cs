/*
 * Signs a user in, trying the administrator table before the employee table. A name in the admin
 * table is checked only against the admin password, even if it is also an employee name. A match
 * stores the name in session and redirects to that role's start page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


public partial class html_AdminSignin : System.Web.UI.Page
{
    /// <summary>
    /// Set to 1 when exactly one admin row has the name; starts at 0 on each page instance.
    /// </summary>
    private int flagAdmin;
    private int flagEmp;
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        // Doubling single quotes keeps the value inside the N'...' literals built below.
        string userName = txtUser.Text.Replace("'", "''");
        string adminCount = dbconnect.ExecScal("SELECT COUNT(*) FROM [AdminSignin] WHERE Username= N'" + userName + "'");
        // Zero or duplicate rows both leave the flag at 0.
        if (adminCount == "1")
        {
            flagAdmin = 1;
        }

        string employeeCount = dbconnect.ExecScal("SELECT COUNT(*) FROM [EmployeeMaster] WHERE EUname= N'" + userName + "'");
        if (employeeCount == "1")
        {
            flagEmp = 1;
        }

        // A name found in neither table matches no branch, so no message is shown.
        if (flagAdmin == 1)
        {
            string password = txtPass.Text.Replace("'", "''");
            string query = "SELECT COUNT(*) FROM [AdminSignin] WHERE Username= N'" + userName + "' AND Password= N'" + password + "'";
            string matchCount = dbconnect.ExecScal(query);
            if (matchCount == "1")
            {
                // Stores the typed text, not the quote-doubled copy.
                Session["Admin"] = txtUser.Text;
                Response.Redirect("Home.aspx");
            }
            else
            {
                lblMatch.Text = "User Name and Password do not match";
            }
        }

        else if (flagAdmin == 0 && flagEmp == 1)
        {
            string password = txtPass.Text.Replace("'", "''");
            string query = "SELECT COUNT(*) FROM [EmployeeMaster] WHERE EUname= N'" + userName + "' AND EPwd= N'" + password + "'";
            string matchCount = dbconnect.ExecScal(query);
            if (matchCount == "1")
            {
                Session["EmpName"] = txtUser.Text;
                Response.Redirect("Employee/FillTimesheetDaily.aspx");
            }
            else
            {
                lblMatch.Text = "User Name and Password do not match";

            }
        }
    }
}
