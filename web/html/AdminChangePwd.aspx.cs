/*
 * Changes the signed-in admin's password. It reads the stored password for the session username
 * from AdminSignin and compares it to the typed old password. Only on a match does it write the
 * new password to AdminSignin and to the Employeemaster row whose EUname equals that username.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Profile;


public partial class html_AdminChangePwd : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (Session["Admin"] == null)
            {
                Response.Redirect("~/index.aspx");
            }
          
        }
    }
    string oldpwd, username;
    string strSelect, strUpdate,strUpdate1;
    protected void btnSave_Click(object sender, EventArgs e)
    {
        // Doubling single quotes lets the name sit inside the quoted SQL literals below.
        string admin = Convert.ToString(Session["Admin"]).Replace("'", "''");
        strSelect = "select Password from AdminSignin where Username='" + admin + "'";
        oldpwd = dbconnect.ExecScal(strSelect);
        // This is an exact, case-sensitive string comparison.
        if (oldpwd == txtOldPwd.Text)
        {
            strUpdate = "update AdminSignin set Password='" + txtNewPwd.Text.Replace("'", "''") + "' where Username='" + admin + "'";
            dbconnect.ExecuteNonQuery(strUpdate);
            strUpdate1 = "update Employeemaster set EPwd='" + txtNewPwd.Text.Replace("'", "''") + "' where EUname='" + admin + "'";
            dbconnect.ExecuteNonQuery(strUpdate1);
            lblInsert.Text = "Password updated successfully";
        }
        else
        {
            lblInsert.Text = "Password do not match";
       }
    }
}
