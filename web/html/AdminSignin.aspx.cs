using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


public partial class html_AdminSignin : System.Web.UI.Page
{
    private int flagAdmin;
    private int flagEmp;
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        string i = txtUser.Text.Replace("'", "''");
        string j = dbconnect.ExecScal("SELECT COUNT(*) FROM [AdminSignin] WHERE Username= N'" + i + "'");
        if (j == "1")
        {
            flagAdmin = 1;
        }

        string k = dbconnect.ExecScal("SELECT COUNT(*) FROM [EmployeeMaster] WHERE EUname= N'" + i + "'");
        if (k == "1")
        {
            flagEmp = 1;
        }

        if (flagAdmin == 1)
        {
            string a = txtPass.Text.Replace("'", "''");
            string n = "SELECT COUNT(*) FROM [AdminSignin] WHERE Username= N'" + i + "' AND Password= N'" + a + "'";
            string m = dbconnect.ExecScal(n);
            if (m == "1")
            {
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
            string a = txtPass.Text.Replace("'", "''");
            string n = "SELECT COUNT(*) FROM [EmployeeMaster] WHERE EUname= N'" + i + "' AND EPwd= N'" + a + "'";
            string m = dbconnect.ExecScal(n);
            if (m == "1")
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
