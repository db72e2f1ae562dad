/*
 * Lets a logged-in admin record an advance for a selected employee and list that employee's
 * advance history. On submit, the handler reads the balance from the employee's most recent
 * AssignAdvance row for the session's user_id. It adds that balance to the entered amount and
 * passes the sum, with today's date, to the SpAssignAdvance stored procedure. The show button
 * loads the chosen employee's AssignAdvance rows into the grid. Both handlers depend on user_id,
 * which Page_Load sets from the session on every request before any button handler runs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data;


using System.Data.SqlClient;

public partial class Admin_AssignAdvance : System.Web.UI.Page
{
   
    /// <summary>
    /// Its connection string is set only inside the submit handler, which also closes and disposes
    /// it, so it serves one insert per request.
    /// </summary>
    SqlConnection cn = new SqlConnection();
    
    /// <summary>
    /// Every query and the stored procedure call filter by this value, so a record is only read or
    /// written under the logged-in user's id.
    /// </summary>
    int user_id;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Clearing the three labels first means messages from an earlier postback don't stay on
        // screen.
        lblInsert.Text = "";
        lblPrevBal.Text = "";
        lblView.Text = "";
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        if (!IsPostBack)
        {
            user_id = int.Parse(Session["User_id"].ToString());
            ddlEName.Items.Insert(0, new ListItem("-Select-"));
        }
        // Fields are not kept between postbacks, so user_id has to be read from the session again
        // on every request, not just on the first load.
        user_id = int.Parse(Session["User_id"].ToString());
    }
    protected void btnSubmitAdvance_Click(object sender, EventArgs e)
    {
        try
        {
            int EmpID;
            double AssignAdvance;
            DateTime AssignedDate;
            double prevbal;
            string prev;
            DataTable dtbalance;
            SqlCommand cmd;

            AssignedDate = DateTime.Now.Date;
            // The placeholder item was created from text alone, so its value is "-Select-";
            // Convert.ToInt32 then throws, and the outer catch logs it and shows "Record not
            // inserted".
            EmpID = Convert.ToInt32(ddlEName.SelectedItem.Value);
            // Empty or non-numeric text throws here and ends in the same outer catch.
            AssignAdvance = Convert.ToDouble(txtAdvanceAmount.Text);
            prevbal = 0;

           
            //Finding Previous Balance in lastest record.
            // The balance comes from the row with the latest AssignedDate; if several rows share
            // that date, only the first one returned is used.
            dtbalance = dbconnect.getData("select Balance from AssignAdvance where EmpID='" + EmpID + "' and user_id="+user_id+" and AssignedDate=(select max(AssignedDate) from AssignAdvance where EmpID='" + EmpID + "' and user_id=" + user_id + ")");

               if (dtbalance.Rows.Count > 0)
               {
                   prev = dtbalance.Rows[0]["Balance"].ToString();
                   if (prev == "")
                   {
                       prevbal = 0;
                   }
                   else
                   {
                       // Example: latest Balance 1500 and entered amount 2000 give 3500 sent to
                       // the procedure. A DBNull Balance turns into "" and counts as 0, as does an
                       // employee with no rows.
                       prevbal = Convert.ToDouble(prev);
                   }
               }
               else
               {
                   prevbal = 0; //if no previous balance exist.
               }

               //Adding prevoious balance in advance amount
               AssignAdvance = AssignAdvance + prevbal;

            //saving the amount in database.
            cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
            cmd = new SqlCommand("SpAssignAdvance", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@EmpID", SqlDbType.BigInt).Value = EmpID;
            cmd.Parameters.Add("@AssignAdvance", SqlDbType.Decimal).Value = AssignAdvance;
            cmd.Parameters.Add("@AssignedDate", SqlDbType.DateTime).Value = AssignedDate;
            cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;

            // The inner try covers opening and executing; the finally closes and disposes the
            // connection whether or not the insert succeeded, and the form is cleared only after
            // success.
            try
            {
                cn.Open();
                cmd.ExecuteNonQuery();
                lblInsert.Visible = true;
                lblInsert.Text = "Record inserted successfully";
                lblPrevBal.Visible = true;
                // The balance shown here is already included in the amount just stored; it is not
                // kept as a separate value.
                lblPrevBal.Text = "Previous Balance is " + prevbal + " and forwarded in Advance.";
                clear();
            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
                lblView.Text = "Record not inserted";
            }
            finally
            {
                cn.Close();
                cn.Dispose();
            }
        }
        catch (Exception ex)
        {
            // Catches failures before the insert, such as bad input or a failed balance lookup.
            ErrorLog.write(ex);
            lblView.Text = "Record not inserted";
        }
    }

    protected void clear()
    {
        ddlEName.ClearSelection();
        txtAdvanceAmount.Text = "";
    }


    protected void btnShow_Click(object sender, EventArgs e)
    {
        try
        {
            String EmpID = ddlEName.SelectedItem.Value;

            if (ddlEName.SelectedIndex > 0)
            {
                // Both dates are turned into dd-mm-yyyy text with CONVERT style 105 before
                // binding.
                DataTable dt = dbconnect.getData("select AdvanceID,(select CONVERT(CHAR(10),AssignedDate,105)) as AssignedDate,AssignAdvance,TotalExpenses,(select CONVERT(CHAR(10),TillDate,105)) as TillDate,Sanctioned,Balance from AssignAdvance where EmpID='" + Convert.ToInt64(EmpID) + "' and user_id=" + user_id + " order by AssignedDate DESC");

                if (dt.Rows.Count > 0)
                {
                    GridView1.DataSource = dt;
                    GridView1.DataBind();
                }
                else
                {
                    // The grid is not rebound here, so it keeps whatever it showed before.
                    lblView.Text = "No search found for this Employee";
                }
            }
            else
            {
                lblView.Text = "Please select Employee from list";
            }

        }
        catch (Exception ex)
        {
            // Errors are only logged; no message reaches the user.
            ErrorLog.write(ex);
        }
    }
}
