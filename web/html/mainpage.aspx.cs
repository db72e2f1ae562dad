/*
 * Builds the main page for a logged-in user: it greets them by name and, for an employee whose
 * Type is empty, shows the invoice and due-date notification links with their counts. The employee
 * row is found by the session's EID, and the counts come from the first row returned by the
 * select_data_invoice procedure.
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


public partial class Admin_mainpage : System.Web.UI.Page
{
    /// <summary>
    /// Counts from select_data_invoice kept as text; each is set only when its value is not "0".
    /// </summary>
    public string count_invoice = "";
    public string count_date = "";

    public string EID;
    public string area_template;
    public int user_id;
    public int empid;
    private static string EArea;
    private static string Type;
    SqlDataAdapter adt;

    /// <summary>
    /// Accumulates the number of rows select_data_invoice returned.
    /// </summary>
    public int count_recodes_app = 0;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        else
        {
            user_id = int.Parse(Session["User_id"].ToString());
            // The greeting first uses the session name and is replaced by the EmployeeMaster name
            // when a row is found.
            lblName.Text = "Welcome, " + Session["User_Name"].ToString();

            string EName, type;
            EName = "";
            type = "";
            
            SqlDataAdapter emp_adt = new SqlDataAdapter("select * from EmployeeMaster where EID=@EID", dbconnect.getConnection());
            emp_adt.SelectCommand.Parameters.AddWithValue("@EID", Session["EID"].ToString());
            DataTable emp_dt = new DataTable();
            emp_adt.Fill(emp_dt);

            if (emp_dt.Rows.Count > 0)
            {
                EID = emp_dt.Rows[0]["eid"].ToString();
                EName = emp_dt.Rows[0]["EName"].ToString();
                type = emp_dt.Rows[0]["Type"].ToString();

                lblName.Text = "Welcome, " + EName;
            }

            // An empty Type, which is also the case when no employee row was found, selects this
            // branch; both links start hidden and are shown only for non-zero counts.
            if (type == "")
            {
                lnkDebtorsMaster.Visible = false;
                Li1.Visible = false;
                


                empid = Convert.ToInt32(EID);

                adt = new SqlDataAdapter("select_data_invoice", dbconnect.getConnection());
                adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                adt.SelectCommand.Parameters.Add("@EmpID", SqlDbType.BigInt).Value = EID;
                DataTable dt = new DataTable();
                adt.Fill(dt);
                count_recodes_app = count_recodes_app + dt.Rows.Count;

                string add_invoice = "";
                string due_date = "";

                // Requires the procedure to return at least one row; with none, Rows[0] throws.
                add_invoice = dt.Rows[0]["addinvoice"].ToString();
                due_date = dt.Rows[0]["duedate"].ToString();

                // The counts come back as text, so zero is tested by comparing against the string
                // "0".
                if (add_invoice != "0")
                {
                    lnkDebtorsMaster.Visible = true;
                    count_invoice = add_invoice;

                }
                else { lnkDebtorsMaster.Visible = false; }
                if (due_date != "0")
                {
                    
                    Li1.Visible=true;
                    count_date = due_date;
                }
                else { Li1.Visible = false; }
            }
        }
    }
}
