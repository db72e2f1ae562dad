/*
 * Runs an admin page with four panels, for expense heads, spending limits, grades with their
 * designations, and area types with their cities, each scoped to the logged-in user. Page_Load
 * turns away requests whose session lacks Admin or User_id and reads the user id again on every
 * request, because each postback gets a new page instance. The button handlers switch which panel
 * is visible. The TextChanged handlers count existing rows for the typed name and enable or
 * disable the matching submit button. Limits are saved through a stored procedure with typed
 * parameters, while other inserts build SQL text through dbconnect with quotes escaped by
 * EscapeSql.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class Admin_EventMater : System.Web.UI.Page
{
    SqlConnection cn = new SqlConnection();
    /// <summary>
    /// Holds the numeric User_id from session for this request only; handlers that run on a
    /// postback rely on Page_Load having set it first.
    /// </summary>
    int user_id;
    protected void Page_Load(object sender, EventArgs e)
    {
        lblInsert.Text = "";
        lblInsertLimit.Text = "";

        if (Session["Admin"] == null || Session["User_id"]==null)
        {
            // Response.Redirect with only a URL ends the response, so the int.Parse calls below
            // are never reached with a missing User_id.
            Response.Redirect("~/index.aspx");
        }
        if (!IsPostBack)
        {
            user_id = int.Parse(Session["User_id"].ToString());
        }
         // Assigned outside the IsPostBack branch so that postback handlers, such as submits and
         // duplicate checks, see the user id.
         user_id = int.Parse(Session["User_id"].ToString());
    }

    /// <summary>
    /// Doubles each single quote so the text stays inside a quoted SQL literal, so O'Brien becomes
    /// O''Brien; null becomes an empty string.
    /// </summary>
    static string EscapeSql(string value)
    {
        return value == null ? "" : value.Replace("'", "''");
    }

    protected void btnAddHeads_Click(object sender, EventArgs e)
    {
        pnlAddHead.Visible = true;
        pnlAddLimit.Visible = false;
        pnlGrades.Visible = false;
        pnlArraType.Visible = false;
    }
    protected void btnAssignLimit_Click(object sender, EventArgs e)
    {
        pnlAddHead.Visible = false;
        pnlAddLimit.Visible = true;
        pnlGrades.Visible = false;
        pnlArraType.Visible = false;
      

        // Puts a "-Select-" prompt at index 0 of each list, ahead of any items the lists already
        // hold.
        ddlExpense.Items.Insert(0, new ListItem("-Select-"));
        ddlGrade.Items.Insert(0, new ListItem("-Select-"));
        ddlAreaType.Items.Insert(0, new ListItem("-Select-"));
    }
    protected void btnSubmitHead_Click(object sender, EventArgs e)
    {
        try
        {           
            int inserted = dbconnect.ExecuteNonQuery("insert into ExpenseHead(ExpenseHead,user_id) values('" + EscapeSql(txtHead.Text) + "','" + user_id + "')");
            // Only exactly one affected row counts as success; otherwise no message is shown and
            // the typed head stays in the box.
            if (inserted == 1)
            {
                lblInsert.Text = "Expense Head inserted successfully";
                txtHead.Text = "";  
            }
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
    }
    protected void txtHead_TextChanged(object sender, EventArgs e)
    {
        lblInsert.Text = "";
        SqlDataReader dr;
        int count = 0;
        // The count is limited to the current user, so the same head name held by another user
        // does not block this one.
        dr = dbconnect.ExecuteReader("select count(*) from ExpenseHead where ExpenseHead='"
                                     + EscapeSql(txtHead.Text) + "' and user_id=" + user_id + "");

        if (dr.Read())
        {
            count = Convert.ToInt32(dr.GetValue(0));
            if (count > 0)
            {
                lblHead.Visible = true;             
                lblHead.Text = "This Expense Head is already exists.<br> Please enter another name.";
                // Submit stays disabled until the text is changed to a name with no match, which
                // re-runs this check.
                btnSubmitHead.Enabled = false;

            }
            else
            {
                lblHead.Visible = false;                
                lblHead.Text = "";
                btnSubmitHead.Enabled = true; 
            }
        }
        dr.Close();
    }
   
    protected void btnSubmitLimit_Click(object sender, EventArgs e)
    {
        try
        {
            String HId = ddlExpense.SelectedItem.Value;
            String ExpenseHead = ddlExpense.SelectedItem.Text;
            String Grade = ddlGrade.SelectedItem.Text;
            String AreaType = ddlAreaType.SelectedItem.Text;
            String Limit = txtHeadLimit.Text;
          
            // cn is a field, but it is configured, opened and disposed within this one call.
            cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
            SqlCommand sqlCmd = new SqlCommand("SpExpenseMaster", cn);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            // The procedure receives the head's display text rather than the selected item's
            // value, and the limit is sent as the raw typed text.
            sqlCmd.Parameters.Add("@Head", SqlDbType.VarChar).Value = ExpenseHead;
            sqlCmd.Parameters.Add("@Grade", SqlDbType.VarChar).Value = Grade;
            sqlCmd.Parameters.Add("@AreaType", SqlDbType.VarChar).Value = AreaType;
            sqlCmd.Parameters.Add("@Limit", SqlDbType.VarChar).Value = Limit;
            sqlCmd.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;

            try
            {
                cn.Open();
                sqlCmd.ExecuteNonQuery();
                lblInsert.Visible = true;
                lblInsertLimit.Text = "Record inserted successfully";
                Clear();
            }
            catch (Exception ex)
            {
                // Passes the error to the outer catch, which writes its message; the finally block
                // closes and disposes cn before that happens.
                throw ex;
            }
            finally
            {
                cn.Close();
                cn.Dispose();

            }
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
    }
     
    /// <summary>
    /// ClearSelection unselects every item, so each dropdown falls back to showing its first item,
    /// the "-Select-" prompt when it is present.
    /// </summary>
    void Clear()
    {
     

        ddlExpense.ClearSelection();
        ddlGrade.ClearSelection();
        ddlAreaType.ClearSelection();
        txtHeadLimit.Text="" ;
    }

    protected void btnAssignAdvance_Click(object sender, EventArgs e)
    {
        Response.Redirect("AssignAdvance.aspx");
    }
    protected void txtGrade_TextChanged(object sender, EventArgs e)
    {
        SqlDataReader dr;
        int count = 0;
        dr = dbconnect.ExecuteReader("select count(*) from Grade_Designation where Grade='"
                                     + EscapeSql(txtGrade.Text) + "' and user_id=" + user_id + "");

        if (dr.Read())
        {
            count = Convert.ToInt32(dr.GetValue(0));
            if (count > 0)
            {
                Label4.Visible = true;
                Label4.Text = "This Grade is already exist.<br> Please enter another name.";
                btnSubmitGrade.Enabled = false;

            }
            else
            {
                Label4.Visible = false;
                Label4.Text = "";
                btnSubmitGrade.Enabled = true;

            }
        }
        dr.Close();
    }
    /// <summary>
    /// Binds the checkbox list with D_id as each item's value and Designation_name as its label,
    /// replacing any items already there.
    /// </summary>
    public void bind_desigation_check_box()
    {
        DataTable dt = dbconnect.getData("select D_id,Designation_name from Designation_info");
        
        cbDesignations.DataSource = dt;
        cbDesignations.DataTextField = "Designation_name";
        cbDesignations.DataValueField = "D_id";
        cbDesignations.DataBind();
        
    }
    protected void btnAssignGeade_Click(object sender, EventArgs e)
    {

        pnlAddHead.Visible = false;
        pnlAddLimit.Visible = false;
        pnlGrades.Visible = true;
        pnlArraType.Visible = false;
        bind_desigation_check_box();

    }
    protected void btnSubmitGrade_Click(object sender, EventArgs e)
    {
        string Grade;
        String Desigations="";
        Grade = txtGrade.Text;

        // Inserts one row per checked designation, storing its text, so grade "A" with two boxes
        // checked gives two rows. The success message below is set however many rows were
        // inserted.
        foreach (ListItem item in cbDesignations.Items)
        {
            if (item.Selected == true)
            {
                 Desigations = item.Text;
                dbconnect.ExecuteNonQuery("insert into Grade_Designation(Grade,Designations,user_id) values('" + EscapeSql(Grade) + "','" + EscapeSql(Desigations) + "'," + user_id + ")");
            }
        }
        lblInsertGrade.Text = "Grade decided successfully";
        // Rebinding replaces the items, which clears the checks before the next grade is entered.
        bind_desigation_check_box();
    }
    protected void btnAssignAreaType_Click(object sender, EventArgs e)
    {
        pnlAddHead.Visible = false;
        pnlAddLimit.Visible = false;
        pnlGrades.Visible = false;
        pnlArraType.Visible = true;
    }
    protected void txtAreaType_TextChanged(object sender, EventArgs e)
    {
        SqlDataReader dr;
        int count = 0;
        // Same per-user duplicate count as for expense heads, applied to the typed area type.
        dr = dbconnect.ExecuteReader("select count(*) from AreaType_Cities where AreaType='"
                                     + EscapeSql(txtAreaType.Text) + "' and user_id=" + user_id + "");

        if (dr.Read())
        {
            count = Convert.ToInt32(dr.GetValue(0));
            if (count > 0)
            {
                Label9.Visible = true;
                Label9.Text = "This Grade is already exist.<br> Please enter another name.";
                btnSubmitAreaType.Enabled = false;

            }
            else
            {
                Label9.Visible = false;
                Label9.Text = "";
                btnSubmitAreaType.Enabled = true;
            }
        }
        dr.Close();
    }

    protected void btnSubmitAreaType_Click(object sender, EventArgs e)
    {
        try
        {           
            // Only the cities text is trimmed, and any number of affected rows above zero counts
            // as success and clears both boxes.
            int inserted = dbconnect.ExecuteNonQuery("insert into AreaType_Cities(AreaType,Cities,user_id) values('" + EscapeSql(txtAreaType.Text) + "','" + EscapeSql(txtCities.Text.Trim()) + "'," + user_id + ")");
            if (inserted > 0)
            {
                txtAreaType.Text = "";
                txtCities.Text = "";
                lblInsertArraType.Text = "Cities assigned successfully"   ;
            }
        }
        catch (Exception ex)
        {
            Response.Write(ex.Message);
        }
    }


}
