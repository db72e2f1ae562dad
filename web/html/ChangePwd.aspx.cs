/*
 * Lets a signed-in admin change their password. Page_Load sends a visitor without Session["Admin"]
 * back to the index page on first load. btnSave_Click reads the stored EPwd for that session user
 * and compares it with the typed old password. Only on an exact match does it write the new
 * password to EmployeeMaster and, where a row with the same user name exists, to tb_admin_user.
 * The outcome is shown in lblInsert, and any exception is passed to ErrorLog.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class html_ChangePwd : System.Web.UI.Page
{
    string oldpwd;
    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }

    string username;
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    string strSelect;
    string strUpdate;
    string strUpdate1;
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

    /// <summary>
    /// Doubles each single quote so the value stays inside a quoted SQL literal, e.g. O'Neil
    /// becomes O''Neil; a null value becomes an empty string through Convert.ToString.
    /// </summary>
    private static string SqlText(object value)
    {
        return Convert.ToString(value).Replace("'", "''");
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {

            strSelect = "select EPwd from EmployeeMaster where EUname='" + SqlText(Session["Admin"]) + "'";
            oldpwd = dbconnect.ExecScal(strSelect);

            if (oldpwd == txtOldPwd.Text)
            {
                strUpdate1 = "update Employeemaster set EPwd='" + SqlText(txtNewPwd.Text) + "' where EUname='" + SqlText(Session["Admin"]) + "'";
                dbconnect.ExecuteNonQuery(strUpdate1);


                // This local hides the strSelect field, so the field still holds the
                // EmployeeMaster query after this point.
                string strSelect = "select password from tb_admin_user where User_name='" + SqlText(Session["Admin"]) + "'";
                DataTable dtemp = dbconnect.getData(strSelect);
                if (dtemp.Rows.Count > 0)
                {
                    strUpdate1 = "update tb_admin_user set password='" + SqlText(txtNewPwd.Text) + "' where User_Name='" + SqlText(Session["Admin"]) + "'";
                    dbconnect.ExecuteNonQuery(strUpdate1);
                }
                lblInsert.Text = "Password updated successfully.";
            }
            else
            {
                lblInsert.Text = "Old Password do not match.";
            }
        }
        catch (Exception Ex)
        {
            ErrorLog.write(Ex);
        }
    }
}
