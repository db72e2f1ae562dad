/*
 * Logs an employee in. The submit handler matches the typed user name and password against active
 * EmployeeMaster rows, then stores the ids and name in session and hidden fields. It redirects
 * Directors to html/Home.aspx and everyone else to html/mainpage.aspx. btnYes_Click depends on
 * that session state: when hf_flag is "1" it repeats the designation redirect, and otherwise it
 * sends the browser to an external page with User_id as puid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class html_AdminLogin : System.Web.UI.Page
{
    DataTable dt;
    int flag;
    string Rowid, User_id, designation;
    protected void Page_Load(object sender, EventArgs e)
    {

    }

    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        
        try
        {

            // Only rows with working_status=1 can match. If several rows match, the first one is
            // used.
            dt = dbconnect.getData("SELECT distinct User_id,EName,EID FROM [EmployeeMaster] WHERE EUname= N'" + txtUser.Text.Replace("'", "''") + "' AND EPwd= N'" + txtPass.Text.Replace("'", "''") + "' and working_status=1");
            if (dt.Rows.Count > 0)
            {
                string EID;
                string User_Name;
                User_id = dt.Rows[0]["User_id"].ToString();
                hf_user_id.Value = User_id;
                User_Name = dt.Rows[0]["EName"].ToString();
                EID = dt.Rows[0]["EID"].ToString();
                Session["EID"] = EID;
                hf_eid.Value = EID;
                Session["User_Name"] = User_Name;
                Session["User_id"] = User_id;
                Session["RowId"] = EID;
                Session["Admin"] = txtUser.Text;
                // EID is inserted without quotes, so this query depends on it being numeric. The
                // "Director" comparison that follows is exact and case-sensitive.
                designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + EID);
                if (designation == "Director")
                {
                    // Passing false means the response is not ended here; nothing else in the
                    // handler runs after the redirect.
                    Response.Redirect("html/Home.aspx", false);
                }
                else
                {
                    Response.Redirect("html/mainpage.aspx", false);
                }
                


            }
            else
            {
                lblMatch.Text = "User Name and Password do not match";

            }

            


           
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void btnYes_Click(object sender, EventArgs e)
    {
        if(hf_flag.Value == "1")
        {
            // If the session has expired, Convert.ToString turns the missing value into "" instead
            // of throwing.
            string EID = Convert.ToString(Session["EID"]);
            designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=N'" + EID.Replace("'", "''") + "'");
            if (designation == "Director")
            {
                Response.Redirect("html/Home.aspx", false);

            }
            else
            {
                Response.Redirect("html/mainpage.aspx", false);
            }
        }
        else
        {
            User_id = Convert.ToString(Session["User_id"]);
            // An empty session User_id produces a puid parameter with no value.
            string url = "http://www.monitorsoft.example/projectmonitor.aspx?puid=" + User_id;
            Response.Redirect(url, false);
        }
        
    }
}
