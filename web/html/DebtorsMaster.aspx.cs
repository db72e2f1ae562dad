/*
 * Records a new debtor invoice for the signed-in user and links it to the employees chosen on the
 * page. Page_Load resolves User_id and empid from the session on every request and, on first load,
 * fills the client drop-down. btnSubmit_Click then inserts the invoice through SpDebtorsMaster,
 * reads back its row id, shifts its payment_terms date and adds one link row per selected
 * employee. Bind_custdata_list is a static page method that returns a chosen client's
 * city/pincode, attention and email as one comma-joined string. Two buttons switch between the add
 * and upload panels.
 */
using AjaxControlToolkit;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class html_DebtorsMaster : System.Web.UI.Page
{
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    Thread th1;
    public string show_plan = "";
    /// <summary>
    /// Connection used by btnSubmit_Click; it is closed after each command there and disposed in
    /// that method's finally block.
    /// </summary>
    private SqlConnection cn = new SqlConnection();
    public DataTable dt;
    static int total_ass_days;
    SqlDataReader dr;
    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }

    SqlCommand cmd;
    int sub_srno_print = 1;
    string p_id = "";
    string check_pre_sub_id = "";
    char ch1 = 'A';
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    int User_id;
    ArrayList arr = new ArrayList();
    public string prid, state;
    public int empid;
    string sdate, endate, s;
    DateTime sdatedd, enddate;
    string designation;
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // On first load the user must have both Admin and User_id in session, and User_id is
            // read before bind_client_name_drop_down runs because its query filters on it; the id
            // is also copied into hf_id.Value.
            if (!IsPostBack)
            {
                if (Session["Admin"] == null || Session["User_id"] == null)
                {
                    Response.Redirect("~/index.aspx");
                }

                designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Session["EID"].ToString());
                User_id = Int32.Parse(Session["User_id"].ToString());
                hf_id.Value = User_id.ToString();
                if (Session["Admin"] != null && Session["EID"] != null)
                {
                    empid = Convert.ToInt32(Session["EID"].ToString());
                }

                bind_client_name_drop_down();

                pnlAdd.Visible = true;
                CommonClass commn = new CommonClass();
                // Inserted after binding, so -Select- sits at index 0 above the bound client
                // names.
                ddlCrName.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-")); 

            }
            // Page fields are not kept between requests, so every postback re-reads User_id and
            // empid from the session before a click handler uses them.
            if (IsPostBack)
            {
                designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Session["EID"].ToString());
                User_id = Int32.Parse(Session["User_id"].ToString());
                empid = Convert.ToInt32(Session["EID"].ToString());
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
 
    /// <summary>
    /// Lists the distinct clients owned by User_id in name order; when the query returns no rows,
    /// the drop-down is left as it was.
    /// </summary>
    public void bind_client_name_drop_down()
    {
        DataTable dtcri = dbconnect.getData("SELECT distinct CID,CName FROM ClientMaster where user_id='" + User_id + "' order by CName asc");
        if (dtcri.Rows.Count > 0)
        {
            ddlCrName.DataSource = dtcri;
            ddlCrName.DataBind();
        }
    }


    /// <summary>
    /// Shows the add form and hides the upload panel; btnImport_Click does the reverse.
    /// </summary>
    protected void btnAddNew_Click(object sender, EventArgs e)
    {
        pnlUpload.Visible = false;
        pnlAdd.Visible = true;
    }

    protected void btnShowOutside_Click(object sender, EventArgs e)
    {
    }


    protected void btnImport_Click(object sender, EventArgs e)
    {
        pnlUpload.Visible = true;
        pnlAdd.Visible = false;
    }

    protected void btnUploadFile_Click(object sender, EventArgs e)
    {
    }

    protected void btn_cancel_Click(object sender, EventArgs e)
    {
    }




    protected void btnSubmit_Click(object sender, EventArgs e)
    {

        try
        {
            
            string EmpEmailID = "";
            string EmpName = "";
            string EmailId;
            string EName;


            // Collects the display name of every selected employee. For each one whose ECode
            // matches a row under this user other than the current employee, it also collects that
            // row's e-mail address.
            foreach (System.Web.UI.WebControls.ListItem li in ddl_employee11.Items)
            {
                if (li.Selected)
                {
                    EName = li.Text;
                    EmpName += EName + ", ";
                    string ECode = li.Value;
                    SqlDataAdapter daEmail = new SqlDataAdapter("select EEmailid from employeemaster where ECode=@ECode and user_id=@user_id and EID !=@EID", dbconnect.getConnection());
                    daEmail.SelectCommand.Parameters.Add("@ECode", SqlDbType.VarChar).Value = ECode;
                    daEmail.SelectCommand.Parameters.Add("@user_id", SqlDbType.Int).Value = User_id;
                    daEmail.SelectCommand.Parameters.Add("@EID", SqlDbType.Int).Value = empid;
                    DataTable dtEmail = new DataTable();
                    daEmail.Fill(dtEmail);
                    if (dtEmail.Rows.Count > 0)
                    {
                        EmailId = dtEmail.Rows[0]["EEmailid"].ToString();
                        EmpEmailID = EmpEmailID + EmailId + ",";
                    }

                }
            }
            // Removes the trailing separator: selecting Ann and Raj gives "Ann, Raj, ", which
            // becomes "Ann, Raj," and then "Ann, Raj".
            EmpName = EmpName.TrimEnd(' ');
            EmpName = EmpName.TrimEnd(',');

            cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
            SqlCommand cmd1 = new SqlCommand("SpDebtorsMaster", cn);
            cmd1.CommandType = CommandType.StoredProcedure;
            cmd1.Parameters.Add("@Invoice_No", System.Data.SqlDbType.VarChar).Value = txtInvoice_No.Text;
            // The same date text is sent twice: as a DateTime, which ADO.NET converts when the
            // command runs, and unchanged as a string.
            cmd1.Parameters.Add("@Invoice_date", System.Data.SqlDbType.DateTime).Value = txtDate.Text;
            cmd1.Parameters.Add("@Invoice_date_var", System.Data.SqlDbType.VarChar).Value = txtDate.Text;
            cmd1.Parameters.Add("@CrName", System.Data.SqlDbType.VarChar).Value = ddlCrName.SelectedItem.Text;
            cmd1.Parameters.Add("@CrCity", System.Data.SqlDbType.VarChar).Value = txtCrCity.Text;
            // A non-numeric amount makes Convert.ToDecimal throw here, before anything is written;
            // the outer catch logs it.
            cmd1.Parameters.Add("@Amount", System.Data.SqlDbType.Decimal).Value = Convert.ToDecimal(txtAmount.Text);
            cmd1.Parameters.Add("@Remarks", System.Data.SqlDbType.VarChar).Value = "";
            cmd1.Parameters.Add("@pono", System.Data.SqlDbType.VarChar).Value = txtpono.Text;
            cmd1.Parameters.Add("@emailid", System.Data.SqlDbType.VarChar).Value = txtemailid.Text;
            cmd1.Parameters.Add("@person", System.Data.SqlDbType.VarChar).Value = ddlpname.Text;
            cmd1.Parameters.Add("@cid", System.Data.SqlDbType.Int).Value = ddlCrName.SelectedItem.Value;
            cmd1.Parameters.Add("@payment_terms", System.Data.SqlDbType.VarChar).Value = TextBox1.Text;
            cmd1.Parameters.Add("@user_id", System.Data.SqlDbType.Int).Value = User_id;
            cmd1.Parameters.Add("@Remarkbyadmin", System.Data.SqlDbType.VarChar).Value = txtRemarks.Text;
            cmd1.Parameters.Add("@RegionStatus", System.Data.SqlDbType.Int).Value = 1;
            cmd1.Parameters.Add("@pdf_url", System.Data.SqlDbType.VarChar).Value = "";
            cmd1.Parameters.Add("@EmpName", System.Data.SqlDbType.VarChar).Value = EmpName;
            // Output parameter that the procedure fills with the new invoice's row id.
            cmd1.Parameters.Add("@result", System.Data.SqlDbType.BigInt);
            cmd1.Parameters["@result"].Direction = ParameterDirection.Output;
            try
            {
                cn.Open();
                cmd1.ExecuteNonQuery();
                cn.Close();

                // int.Parse requires the returned id to fit in an int; otherwise it throws, and
                // the inner catch logs it without running the steps below.
                int invocie_rowid = int.Parse(cmd1.Parameters["@result"].Value.ToString());

                // Reads the stored payment_terms date moved seven days earlier and writes that
                // value back to the same row. The saved term therefore ends up a week before what
                // the procedure stored.
                string payment_term = dbconnect.ExecScal(" SELECT DATEADD(day,-7,payment_terms) AS before30d FROM DebtorsMaster where Rowid='" + invocie_rowid + "' ");

                dbconnect.ExecuteNonQuery("update  DebtorsMaster set payment_terms = '" + payment_term + "' where Rowid='" + invocie_rowid + "' ");

                // Second pass over the same selection: each employee whose ECode resolves to an
                // EID under this user gets a link row for the new invoice, and ECodes with no
                // match are skipped.
                foreach (System.Web.UI.WebControls.ListItem li in ddl_employee11.Items)
                {
                    string ECode = "";
                    if (li.Selected)
                    {
                        EName = li.Text;
                        ECode = li.Value;
                        SqlDataAdapter daEid = new SqlDataAdapter("select EID from employeemaster where ECode=@ECode and user_id=@user_id", dbconnect.getConnection());
                        daEid.SelectCommand.Parameters.Add("@ECode", SqlDbType.VarChar).Value = ECode;
                        daEid.SelectCommand.Parameters.Add("@user_id", SqlDbType.Int).Value = User_id;
                        DataTable dtEid = new DataTable();
                        daEid.Fill(dtEid);
                        string EID = dtEid.Rows.Count > 0 ? Convert.ToString(dtEid.Rows[0]["EID"]) : "";

                        if (EID != "")
                        {
                            int EID_INT = Convert.ToInt32(EID);

                            // ConnectionString can only be changed while cn is closed, which the
                            // Close after each earlier command ensures.
                            cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
                            SqlCommand cmdRoe = new SqlCommand("Sp_Add_Multiple_Ecode_Debtors", cn);
                            cmdRoe.CommandType = System.Data.CommandType.StoredProcedure;
                            cmdRoe.Parameters.Add("@InvoiceRowid", System.Data.SqlDbType.Int).Value = invocie_rowid;
                            cmdRoe.Parameters.Add("@EID", System.Data.SqlDbType.Int).Value = EID_INT;
                            cmdRoe.Parameters.Add("@ECode", System.Data.SqlDbType.VarChar).Value = ECode;
                            cmdRoe.Parameters.Add("@User_id", System.Data.SqlDbType.Int).Value = User_id;
                            // sendflag is 0 for the signed-in employee's own link and 1 for
                            // everyone else.
                            if (empid == EID_INT)
                            {
                                cmdRoe.Parameters.Add("@sendflag", System.Data.SqlDbType.Int).Value = 0;
                            }
                            else
                            {
                                cmdRoe.Parameters.Add("@sendflag", System.Data.SqlDbType.Int).Value = 1;
                            }
                            cn.Open();
                            cmdRoe.ExecuteNonQuery();
                            cn.Close();
                        }
                    }
                }

                lblInsert.Visible = true;
                lblInsert.Text = "Record inserted successfully";
            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
            }
            finally
            {
                // Runs on success and on failure alike, so cn is released even when a command
                // throws.
                cn.Close();
                cn.Dispose();
            }
        }
        catch (Exception Ex)
        {
            ErrorLog.write(Ex);
        }
    }

/// <summary>
/// EnableSession lets this static page method read Session, which the user check below needs.
/// </summary>
[WebMethod(EnableSession = true)]
    public static string Bind_custdata_list(string user_id, string CID)
    {
        System.Data.SqlClient.SqlDataAdapter da;
        DataTable dt = new System.Data.DataTable();
        string client_details = "";
        // Only the signed-in user's own clients are looked up.
        if (Convert.ToString(HttpContext.Current.Session["User_id"]) != user_id) return client_details;
        da = new SqlDataAdapter("sp_select_client_wise_datalist", dbconnect.getConnection());
        da.SelectCommand.CommandType = CommandType.StoredProcedure;

        // Both values arrive as text and are sent as BigInt parameters, so they must be numeric
        // strings for the procedure to run.
        da.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
        da.SelectCommand.Parameters.Add("@cid", SqlDbType.BigInt).Value = CID;


        da.Fill(dt);
        // Only the first row is used; with no rows the method returns an empty string.
        if (dt.Rows.Count > 0)
        {
            // Joins three columns with bare commas, e.g. values A, B and C give "A,B,C".
            client_details = dt.Rows[0]["citypincode"].ToString() + "," + dt.Rows[0]["CAttention"].ToString() + "," + dt.Rows[0]["Emailid"].ToString();

        }


        return client_details;
    }
}
