/*
 * Registers clients for the signed-in user and manages their list. On first load bind_client_id
 * proposes the next client code from the highest existing one; btnSave_Click stores the form
 * through the SpAddClient procedure and then proposes a fresh code. The grid is filled by
 * bindgride and edited or deleted in place through batched commands run by GetData, each ending
 * with a select that refills the grid. The connection field cn is opened and closed by each of
 * these methods in turn.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;



public partial class html_Home : System.Web.UI.Page
{
    private SqlConnection cn = new SqlConnection();
    private string cname;
    private string ccode;
    private string caadr;
    private string cattention;
    private string cadmin;
    private string strSelect;
    int client_no;
    int User_id;

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (Session["Admin"] == null && Session["User_id"] == null)  //Check session value
            {
                Response.Redirect("~/index.aspx");
            }
            if (!IsPostBack)
            {
                User_id = Convert.ToInt32(Session["User_id"].ToString());
                bind_client_id();
            }
            // Fields are not kept between requests, so the id is read again for postback handlers;
            // the first-load copy above has to come before bind_client_id uses it.
            User_id = Convert.ToInt32(Session["User_id"].ToString());
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }


    public void bind_client_id()
    {
        try
        {
            cn.Close();
            cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
            cn.Open();
            // Takes the code of the row with the highest CID among this user's codes containing C
            // but not C999.
            strSelect = "select CCode from ClientMaster where CID=(select max(CID) from ClientMaster where CCode like '%C%' and CCode not like '%C999%' and user_id="+ User_id + ") and CCode like '%C%' and CCode not like '%C999%' and user_id="+ User_id + "";
            SqlCommand command = new SqlCommand(strSelect, cn);
            {
                Object returnvalue = command.ExecuteScalar();
                // No matching row gives an empty string, so the first client gets C01.
                string id = Convert.ToString(returnvalue);
                cn.Close();
                if (id == "")
                {
                    ccode = "C01";
                    txtCCode.Text = ccode;
                    Session["ccode"] = ccode;
                    cn.Close();
                }
                else
                {
                    // Drops the first character and adds one to the rest: C07 becomes C08, and C99
                    // becomes C100, since the 00 format only pads to at least two digits. A
                    // remainder that isn't a number throws, is logged, and leaves the code box
                    // unchanged.
                    int len = id.Length;
                    string no = id.Substring(1, len - 1);
                    client_no = Convert.ToInt32(no) + 1;
                    ccode = "C" + client_no.ToString("00");
                    txtCCode.Text = ccode;
                    Session["ccode"] = ccode;
                    cn.Close();
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        finally
        {
            cn.Close();
        }
    }

    protected void btnAssign_Click(object sender, EventArgs e)
    {
        Response.Redirect("ProjectMaster.aspx");
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {

        // Names, city, state, country and attention are title-cased with the current culture; the
        // address is only trimmed and the pin is used as typed.
        String State = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(txtState.Text.Trim());
        String Country = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(txtCountry.Text.Trim());
        String City = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(txtCity.Text.Trim());
        String Pin = txtPin.Text;

        string emailid, mobileno;

        mobileno = txt_mobileno.Text.Trim();
        emailid = txt_emailid.Text.Trim();
        lblTest.Text = "";
        cname = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(txtCName.Text.Trim());
        caadr = (txtCAddress.Text.Trim());
        cattention = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(txtCAttention.Text.Trim());
        cadmin = "";
        cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
        SqlCommand cmd = new SqlCommand("SpAddClient", cn);
        cmd.CommandType = CommandType.StoredProcedure;
        // Adding All parameters to command object
        cmd.Parameters.Add("@CCode", SqlDbType.VarChar).Value = txtCCode.Text;
        cmd.Parameters.Add("@CName", SqlDbType.VarChar).Value = cname;
        cmd.Parameters.Add("@CAddr", SqlDbType.VarChar).Value = caadr;
        cmd.Parameters.Add("@CAttention", SqlDbType.VarChar).Value = cattention;
        cmd.Parameters.Add("@CAdministrator", SqlDbType.VarChar).Value = cadmin;
        // City and pin share one column, as do state and country, each pair joined with a comma
        // and a space.
        cmd.Parameters.Add("@citypincode", SqlDbType.VarChar).Value = City + ", " + Pin;
        cmd.Parameters.Add("@stateCountry", SqlDbType.VarChar).Value = State + ", " + Country;
        cmd.Parameters.Add("@Mobile_no", SqlDbType.VarChar).Value = mobileno;
        cmd.Parameters.Add("@Emailid", SqlDbType.VarChar).Value = emailid;
        cmd.Parameters.Add("@User_id", SqlDbType.Int).Value = User_id;

        try
        {
            cn.Open();
            cmd.ExecuteNonQuery();
            cn.Close();
            lblInsert.Visible = true;
            lblInsert.Text = "Record inserted successfully";
            // Clearing runs before bind_client_id, so the code box ends up holding the next
            // proposed code rather than empty.
            clear();
            bind_client_id();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        finally
        {
            // cn is disposed here, after bind_client_id has already used and closed it.
            cn.Close();
            cn.Dispose();

        }
    }

    public void clear()
    {
        txtCCode.Text = "";
        txtCName.Text = "";
        txtCAddress.Text = "";
        txtCAttention.Text = "";
        txt_mobileno.Text = "";
        txt_emailid.Text = "";
        txtCity.Text = "";
        txtPin.Text = "";
        txtState.Text = "";
        txtCountry.Text = "";
    }
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        try
        {
            lblInsert.Text = "";
            bindgride();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    public void bindgride()
    {
        try
        {
            DataTable dt = dbconnect.getData("SELECT distinct CCode,CName,CAddr,CAttention,citypincode,stateCountry,Emailid,Mobile_no from ClientMaster where user_id=" + User_id);
            // When no rows come back only the message shows; GridView1 keeps whatever it showed
            // before.
            if (dt.Rows.Count == 0)
            {
                lblTest.Visible = true;
                lblTest.Text = "No records found";
            }
            else
            {
                lblTest.Visible = false;
                GridView1.Visible = true;
                GridView1.DataSource = dt;
                GridView1.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void EditCustomer(object sender, GridViewEditEventArgs e)
    {
        try
        {
            // Setting EditIndex and rebinding makes the grid render that row in edit mode; -1 in
            // CancelEdit means no row is edited.
            GridView1.EditIndex = e.NewEditIndex;
            bindgride();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void CancelEdit(object sender, GridViewCancelEditEventArgs e)
    {
        try
        {
            GridView1.EditIndex = -1;
            bindgride();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void UpdateCustomer(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            // The code comes from a label, not a textbox, so it identifies the row and cannot be
            // changed here.
            string CCode = ((Label)GridView1.Rows[e.RowIndex].FindControl("lblCCode")).Text;
            string CName = ((TextBox)GridView1.Rows[e.RowIndex].FindControl("txtCName")).Text;
            string CAddr = ((TextBox)GridView1.Rows[e.RowIndex].FindControl("txtCAddr")).Text;
            string CAttention = ((TextBox)GridView1.Rows[e.RowIndex].FindControl("txtCAttention")).Text;
            string citypincode = ((TextBox)GridView1.Rows[e.RowIndex].FindControl("txtcitypincode")).Text;
            string stateCountry = ((TextBox)GridView1.Rows[e.RowIndex].FindControl("txtstateCountry")).Text;
            string mobileno = ((TextBox)GridView1.Rows[e.RowIndex].FindControl("txt_mobileno")).Text;
            string emailid = ((TextBox)GridView1.Rows[e.RowIndex].FindControl("txt_emailid")).Text;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            // One batch updates the row by code and user, then selects the user's clients, and
            // GetData fills the grid from that select; unlike bindgride, it does not use distinct.
            cmd.CommandText = "update ClientMaster set CName=@CName,CAddr=@CAddr,CAttention=@CAttention,citypincode=@citypincode,stateCountry=@stateCountry,Emailid=@Emailid,Mobile_no=@Mobile_no where CCode=@CCode and user_id="+User_id+";select CCode,CName,CAddr,CAttention,citypincode,stateCountry,Emailid,Mobile_no from ClientMaster where  user_id="+User_id+"";
            // Adding All parameters to command object
            cmd.Parameters.Add("@CCode", SqlDbType.VarChar).Value = CCode;
            cmd.Parameters.Add("@CName", SqlDbType.VarChar).Value = CName;
            cmd.Parameters.Add("@CAddr", SqlDbType.VarChar).Value = CAddr;
            cmd.Parameters.Add("@CAttention", SqlDbType.VarChar).Value = CAttention;

            cmd.Parameters.Add("@citypincode", SqlDbType.VarChar).Value = citypincode;
            cmd.Parameters.Add("@stateCountry", SqlDbType.VarChar).Value = stateCountry;
            cmd.Parameters.Add("@Emailid", SqlDbType.VarChar).Value = emailid;
            cmd.Parameters.Add("@Mobile_no", SqlDbType.VarChar).Value = mobileno;

            // EditIndex is reset before binding so the refreshed grid leaves edit mode.
            GridView1.EditIndex = -1;
            GridView1.DataSource = GetData(cmd);
            GridView1.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }


    protected void DeleteCustomer(object sender, EventArgs e)
    {
        try
        {
            LinkButton lnkRemove = (LinkButton)sender;
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            // Deletes every row with the link's CommandArgument as code for this user; the
            // follow-up select returns six columns, without Emailid and Mobile_no.
            cmd.CommandText = "delete from  ClientMaster where CCode=@CCode and user_id=" + User_id + ";select CCode,CName,CAddr,CAttention,citypincode,stateCountry from ClientMaster where user_id=" + User_id + "";
            cmd.Parameters.Add("@CCode", SqlDbType.VarChar).Value = lnkRemove.CommandArgument;

            GridView1.DataSource = GetData(cmd);
            GridView1.DataBind();
        }
        catch (Exception ex)
        {

            ErrorLog.write(ex);
        }
    }

    protected void OnPaging(object sender, GridViewPageEventArgs e)
    {
        // Binds first so the grid has data, then applies the new page index and binds again.
        bindgride();
        GridView1.PageIndex = e.NewPageIndex;
        GridView1.DataBind();
    }
    /// <summary>
    /// Runs the command on cn and returns its result rows; the connection is opened before Fill and
    /// closed in finally even when Fill throws, while an exception from Open goes straight to the
    /// caller's catch.
    /// </summary>
    private DataTable GetData(SqlCommand cmd)
    {
        cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
        DataTable dt = new DataTable();
        SqlDataAdapter sda = new SqlDataAdapter();
        cmd.CommandType = CommandType.Text;
        cmd.Connection = cn;
        cn.Open();
        sda.SelectCommand = cmd;
        try
        {
            sda.Fill(dt);
        }
        finally
        {
            cn.Close();
        }
        return dt;
    }
    protected void insert_time_Tick(object sender, EventArgs e)
    {
        // Empties both message labels.
        lblInsert.Text = "";
        lblTest.Text = "";
    }
    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The page index is set before bindgride binds, so one binding is enough here.
        GridView1.PageIndex = e.NewPageIndex;
        bindgride();
    }
}
