/*
 * Runs a web form on which a signed-in service employee files a visit report of one of four kinds,
 * chosen by check boxes: a breakdown complaint (CheckBox1), commissioning or installation
 * (CheckBox2), an AMC call (CheckBox3) or a warranty service (CheckBox4). Page_Load resolves the
 * employee from the session and fills the pickers. The picker change handlers load customer,
 * complaint and invoice details into the text boxes, and the invoice picker can rebuild a machine
 * grid whose rows live in ViewState under CurrentTable. On submit, btnfill_Click picks a path by
 * check box; each path stores the report through a stored procedure, updates complaint, invoice
 * and MTBF rows, raises notifications and mails admins and the customer, then clears the form and
 * rebinds the customer list. Plain queries go through the DB helper, parameterised ones through
 * the three helpers at the end, each of which opens and closes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using DB;
using System.Text;
using System.Net.Mail;
using System.Collections.Specialized;

public partial class fillreport1 : System.Web.UI.Page
{
    #region variable declaration
    /// <summary>
    /// Tenant key read from Session["User_id"] on every load; nearly every query and
    /// stored-procedure call filters on it, and it is written into the SQL text as a number.
    /// </summary>
    public int user_id;
    /// <summary>
    /// Filled on the first load with the employee's states from EmployeeMaster.Estate as a quoted,
    /// comma-separated list.
    /// </summary>
    string RefinedStates = "";
    /// <summary>
    /// Shared connection used by the stored-procedure calls and by savemachines; each of them
    /// assigns its connection string just before opening it.
    /// </summary>
    SqlConnection cn = new SqlConnection();
    static string area;
    /// <summary>
    /// Employee type copied from EmployeeMaster by bindempdetails and handed to the area helper and
    /// to the employee-wise customer list after a complaint submit.
    /// </summary>
    string Type;
    static string type;
    /// <summary>
    /// Complaint id (comid) last chosen in ddlccode, kept in ViewState so it survives the postback
    /// between choosing a complaint and pressing submit; it is null on a page where no complaint
    /// was ever chosen and "-Select-" when the placeholder was picked.
    /// </summary>
    string value { get { return (string)ViewState["value"]; } set { ViewState["value"] = value; } }
    CustomerList cust_list = new CustomerList();
    employee emp = new employee();
   
    AddNotifications antf = new AddNotifications();
    private string statesinarea;
    /// <summary>
    /// Today's date as text from the database clock, set on every load, shown in txtdate and passed
    /// into the admin mail bodies.
    /// </summary>
    public string todaydate = "";
    /// <summary>
    /// Register date of the report: the complaint's own date in the breakdown path, or txtdate's
    /// text in the other paths; it feeds the day count and becomes the MTBF downtime.
    /// </summary>
    private string date;
    private string state1;
    public string complaintdate = "";
    string natureofcomplaint = "";
    private string date22;

    string strFileName = null;
    static string strattache = null;
    /// <summary>
    /// Register date of this employee's latest report for the model, read during the MTBF step;
    /// stays null when no such report is found.
    /// </summary>
    private string downdate;
    public static string FileName;
    /// <summary>
    /// Uptime last stored in MTBF for the model and serial number; stays null when no MTBF row is
    /// found.
    /// </summary>
    private string update;
    private string warranty;
    public static string Extension;
    public static string FolderPath;
    private string invoice;
    public static string HDR;
    public static string FilePath;
    static string[] state;
    public static string CurrentDate;
    /// <summary>
    /// Employee id of the signed-in user; set in Page_Load and again by bindempdetails, then used
    /// in queries, stored-procedure parameters, notifications and mail.
    /// </summary>
    public string EID;
    public string path;
    public string pid;
    public string cid;

    public string mobile;
    public string designation;

    public string email;
    /// <summary>
    /// The employee's service_Access value; "SpecificFunction" switches the free-service customer
    /// list to all open invoices and limits the post-submit rebinding to complaint mode.
    /// </summary>
    public string service_Access;
    public string show_EmpCode;

    /// <summary>
    /// Running operating-time total read from MTBF.sumoperatetime; stays 0 when no MTBF row is
    /// found.
    /// </summary>
    public int sumtotal;
    /// <summary>
    /// Mail message shared by sendemailtocustomer and sendemail within one request; any attachment
    /// added to it stays on it until the page instance is gone.
    /// </summary>
    System.Net.Mail.MailMessage mail_attachment = new System.Net.Mail.MailMessage();
    public int quantity;
    Decimal charges;
    /// <summary>
    /// Last background thread started for mail; each send reassigns it and nothing waits on it.
    /// </summary>
    System.Threading.Thread th1;
    #endregion
    /// <summary>
    /// Runs on every request before the click and change handlers, so EID, todaydate and
    /// service_Access are ready when they run. It also runs after posted values are loaded into the
    /// controls, so writing txtdate here replaces whatever the user posted with today's date.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // A visitor with neither session key is sent back to the sign-in page; Redirect ends
            // the response, so nothing below runs for that visitor.
            if (Session["Admin"] == null && Session["User_id"] == null)
            {
                Response.Redirect("~/index.aspx");
            }
            // The query value key=FillCust makes the page pop an alert asking for customers to be
            // added in Customer Master first.
            if (Request.QueryString["key"] != null && Request.QueryString["key"] == "FillCust")
            {
                ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), "MyScript", "alert('Please first add Customers in Customer Master!!');", true);
            }
            // Throws when User_id is missing even though Admin is set; the catch at the end then
            // logs it and the page is left without its bindings.
            user_id = int.Parse(Session["User_id"].ToString());

            // CHAR(11) cuts the style-113 text after the year, leaving the day, the abbreviated
            // month name and the four-digit year.
            DataTable ddd = DB.dbconnect.getData("select CONVERT(CHAR(11), GETDATE(), 113) as date");
            todaydate = ddd.Rows[0]["date"].ToString();
            txtdate.Text = todaydate;

            // ExecuteScalar returns the first column of the first row, so EName is ignored and EID
            // gets the eid; bindempdetails right below sets EID again from the same sign-in join.
            EID = ExecScalParam("select e.eid,e.EName from EmployeeMaster e inner join AdminSignin as a on a.Username=e.EUname and a.rowid=@rowid and e.user_id=" + user_id + " ", param("@rowid", Session["RowId"]));
            bindempdetails();
            // First load only: the grid, the state list and the pickers are bound here and then
            // carried across postbacks by ViewState.
            if (!IsPostBack)
            {
                bindempdetails();
                SetInitialRow();
                // Finds the employee by email or user name from Session["Admin"]; a non-empty
                // Estate on the first row turns on the state-list step below.
                DataTable dd = getDataParam("select EID,Estate from EmployeeMaster where EEmail = @admin or EUname = @admin", param("@admin", Session["Admin"].ToString()));
                if (dd.Rows.Count > 0 && dd.Rows[0]["Estate"].ToString() != "")
                {
                    string states = ExecScalParam("select Estate from EmployeeMaster where EEmail = @admin or EUname = @admin", param("@admin", Session["Admin"].ToString()));
                    state = states.Split(',');
                    foreach (string state1 in state)
                    {
                        // Each trimmed state is wrapped in single quotes and followed by a comma,
                        // e.g. "North, South" builds 'North','South', once the trailing comma is
                        // trimmed below.
                        RefinedStates = RefinedStates + "'" + state1.Trim() + "',"; 
                    }
                    RefinedStates = RefinedStates.TrimEnd(',');
                }

                // A Freeservice query value is an invoice row id: the page is locked into
                // commissioning mode (CheckBox2) for that one invoice, and the other three visit
                // types are disabled.
                if (Request.QueryString["Freeservice"] != null)
                {
                    CheckBox2.Checked = true;
                    // bindchecklist clears the form and loads the broad customer list, so the
                    // invoice-specific calls below must come after it to narrow the pickers.
                    bindchecklist();
                    CheckBox2.Checked = true;
                    string invoiceno = Request.QueryString["Freeservice"];
                    // bindcommisiningcustomer ends by calling bindinvoicenolist;
                    // bindinvoiceno_list then replaces that invoice list with only the invoice
                    // from the query string, so the order of these two calls matters.
                    bindcommisiningcustomer(invoiceno);
                    bindinvoiceno_list(invoiceno);
                    CheckBox1.Enabled = false;
                    CheckBox3.Enabled = false;
                    CheckBox4.Enabled = false;
                }
                else
                {
                    // Without Freeservice the page opens in complaint mode, listing the employee's
                    // pending complaints.
                    bind_complaint_list();
                }

            }
            lblmsg.Text = "";
            // Read after bindempdetails has reset it to an empty string. The change and click
            // handlers run after Page_Load and so see this stored value, while the first-load
            // binding above still saw the empty one.
            service_Access = DB.dbconnect.ExecScal("select service_Access from EmployeeMaster where EID = '" + EID + "' ");
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Fills the customer picker with the customers of one invoice that are assigned to this
    /// employee, with no placeholder, so the first customer becomes the selection; then loads that
    /// customer's contact fields and the invoice list. When no customer matches, the picker keeps
    /// the items it had before and the contact lookup uses whatever is selected there.
    /// </summary>
    public void bindcommisiningcustomer(string invoiceid)
    {
        try
        {
            DataTable da;
            // Keeps only open invoices (status 0 or null, flagSeeUpdates 0, RegionStatus null)
            // linked to this EID in Add_Multiple_ECode_Debtors1 and matching the given invoice row
            // id.
            da = getDataParam("select distinct d.cid,CrName from DebtorsMaster d left join payment p on p.Rowid=d.Rowid inner join Add_Multiple_ECode_Debtors1 a on d.Rowid=a.InvoiceRowid where d.user_id=" + user_id + " and flagSeeUpdates=0 and RegionStatus  is NULL  and (d.status=0 or d.status is null)and (a.EID ='" + EID + "') and (addedtype is null or addedby='' )  and d.Rowid = @invoiceid   order by CrName asc  ", param("@invoiceid", invoiceid));
            if (da.Rows.Count > 0)
            {
                ddlcustnm.Items.Clear();
                ddlcustnm.DataSource = da;
                ddlcustnm.DataValueField = "cid";
                ddlcustnm.DataTextField = "CrName";
                ddlcustnm.DataBind();
            }
            // Joins CustomerMaster with PersonMaster for the selected customer; only the first
            // contact row is used, and when there is none only cid is cleared and the text boxes
            // keep their values.
            DataTable dsss = getDataParam("select pm.CrPEmail,pm.CrPDesignation,pm.CrPDept, pm.CrPMob, CrAddress, CrArea, CrState, cm.CID from CustomerMaster cm inner join PersonMaster pm on cm.CID = pm.CID where cm.user_id = " + user_id + " and cm.CID = @cid", param("@cid", ddlcustnm.SelectedItem.Value));
            if (dsss.Rows.Count > 0)
            {
                txtemail.Text = dsss.Rows[0]["CrPEmail"].ToString();
                txtmobno.Text = dsss.Rows[0]["CrPMob"].ToString();
                txtaddress.Text = dsss.Rows[0]["CrAddress"].ToString();
                txtarea.Text = dsss.Rows[0]["CrArea"].ToString();
                txtstate.Text = dsss.Rows[0]["CrState"].ToString();
                txt_designation.Text = dsss.Rows[0]["CrPDesignation"].ToString();
                txt_department.Text = dsss.Rows[0]["CrPDept"].ToString();
            }
            else
            {
                cid = "";
            }
            // Binds the invoices of the selected customer for the current mode; the Freeservice
            // caller replaces this list right afterwards.
            bindinvoicenolist();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Loads the signed-in employee through the AdminSignin row id held in the session and copies
    /// type, id, contact details and employee code into fields, plus the display name into
    /// hf_employeename. It runs on every load (twice on the first), so the fields are fresh for
    /// each request; if no row matches, they keep whatever they held.
    /// </summary>
    public void bindempdetails()
    {
        try
        {
            user_id = int.Parse(Session["User_id"].ToString());
            DataTable dd = getDataParam("select e.eid, e.Salutation,e.EName, e.Type, e.mobile,e.EEmail,e.EDesignation,e.ECode from EmployeeMaster e inner join AdminSignin as a on a.Username=e.EUname and a.rowid=@rowid and a.user_id=" + user_id, param("@rowid", Session["RowId"].ToString()));
            if (dd.Rows.Count > 0)
            {
                Type = dd.Rows[0]["Type"].ToString();
                EID = dd.Rows[0]["eid"].ToString();
                string salutation = dd.Rows[0]["Salutation"].ToString();
                mobile = dd.Rows[0]["mobile"].ToString();
                designation = dd.Rows[0]["EDesignation"].ToString();
                email = dd.Rows[0]["EEmail"].ToString();
                // Salutation and name together; this is the name shown in mail subjects and
                // signatures.
                this.hf_employeename.Value = salutation + " " + dd.Rows[0]["EName"].ToString();
                // Reset here; Page_Load reloads it from EmployeeMaster at the end of the load.
                service_Access = ""; 
                // Employee code that bindinvoicenolist matches against the invoice assignment
                // codes.
                show_EmpCode = dd.Rows[0]["ECode"].ToString();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Binds the machine grid to a two-column table holding one blank row.
    /// </summary>
    public void bind_empty_grid()
    {
        try
        {
            DataTable dt = new DataTable();
            DataRow dr = null;
            dt.Columns.Add(new DataColumn("Column1", typeof(string)));
            dt.Columns.Add(new DataColumn("Column2", typeof(string)));
            dr = dt.NewRow();
            dt.Rows.Add(dr);
            gv_add_multiple_product.DataSource = dt;
            gv_add_multiple_product.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void ButtonAdd_Click(object sender, EventArgs e)
    {
        AddNewRowToGrid();
    }

    /// <summary>
    /// Copies what the user typed into each grid row back into the CurrentTable rows, adds one row,
    /// rebinds the grid and puts the typed values back. Grid row i-1 is written into table row i;
    /// on the final pass i equals the row count, so those values go into a fresh row that is
    /// appended after the loop. Example: a two-row table copies grid row 0 into table row 1 and
    /// grid row 1 into the new row, ending with three rows.
    /// </summary>
    private void AddNewRowToGrid()
    {
        try
        {

            int rowIndex = 0;

            if (ViewState["CurrentTable"] != null)
            {
                DataTable dtCurrentTable = (DataTable)ViewState["CurrentTable"];
                DataRow drCurrentRow = null;
                if (dtCurrentTable.Rows.Count > 0)
                {

                    // rowIndex runs one behind i, so each pass reads grid row i-1.
                    for (int i = 1; i <= dtCurrentTable.Rows.Count; i++)
                    {

                        //extract the TextBox values
                        TextBox txt_machinesrno = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_machinesrno");
                        TextBox txt_machinename = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_machinename");
                        TextBox txt_mechfault = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_mechfault");
                        TextBox txt_elefault = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_elefault");
                        RadioButton rdb_working_y = (RadioButton)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("rdb_working_y");
                        RadioButton rdb_working_n = (RadioButton)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("rdb_working_n");
                        TextBox txt_hrs = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_hrs");

                        // An existing table row while i is below the row count, otherwise a new
                        // row that is only added to the table after the loop.
                        drCurrentRow = i < dtCurrentTable.Rows.Count ? dtCurrentTable.Rows[i] : dtCurrentTable.NewRow();
                        drCurrentRow["Column1"] = txt_machinesrno.Text;
                        drCurrentRow["Column2"] = txt_machinename.Text;
                        drCurrentRow["Column3"] = txt_mechfault.Text;
                        drCurrentRow["Column4"] = txt_elefault.Text;  
                        // Column5 holds whether Yes was checked; Column6 is written only when No
                        // is checked, so it stays empty otherwise.
                        if (!rdb_working_n.Checked)
                        {
                            drCurrentRow["Column5"] = rdb_working_y.Checked;
                        }
                        else
                        {
                            drCurrentRow["Column5"] = rdb_working_y.Checked;
                            drCurrentRow["Column6"] = rdb_working_n.Checked;
                        }                       
                        drCurrentRow["Column7"] = txt_hrs.Text;

                        rowIndex++;
                    }
                    // The loop always ends with i equal to the row count, so the row appended here
                    // is the one created on that final pass.
                    dtCurrentTable.Rows.Add(drCurrentRow);
                    ViewState["CurrentTable"] = dtCurrentTable;

                    gv_add_multiple_product.DataSource = dtCurrentTable;
                    gv_add_multiple_product.DataBind();
                }
            }
            else
            {
                // Reached when the table was never set up in ViewState; no row is added and the
                // message is written straight into the response.
                Response.Write("ViewState is null");
            }

            //Set Previous Data on Postbacks
            SetPreviousData();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Writes the CurrentTable values back into the freshly bound grid's text boxes and radio
    /// buttons, since a DataBind alone does not restore them. It walks table rows 1 to count-1 and
    /// writes table row i into grid row i-1; e.g. a three-row table fills grid rows 0 and 1 from
    /// table rows 1 and 2. With a single row the loop does nothing.
    /// </summary>
    private void SetPreviousData()
    {
        try
        {
            int rowIndex = 0;
            if (ViewState["CurrentTable"] != null)
            {
                DataTable dt = (DataTable)ViewState["CurrentTable"];
                if (dt.Rows.Count > 0)
                {
                    for (int i = 1; i < dt.Rows.Count; i++)
                    {
                        //Extract the TextBox values
                        TextBox txt_machinesrno = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_machinesrno");
                        TextBox txt_machinename = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_machinename");
                        TextBox txt_mechfault = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_mechfault");
                        TextBox txt_elefault = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_elefault");
                        RadioButton rdb_working_y = (RadioButton)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("rdb_working_y");
                        RadioButton rdb_working_n = (RadioButton)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("rdb_working_n");
                        TextBox txt_hrs = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_hrs");

                        //Assign the value from DataTable to the TextBox
                        txt_machinesrno.Text = dt.Rows[i]["Column1"].ToString();
                        txt_machinename.Text = dt.Rows[i]["Column2"].ToString();
                        txt_mechfault.Text = dt.Rows[i]["Column3"].ToString();
                        txt_elefault.Text = dt.Rows[i]["Column4"].ToString();
                        
                        // The Yes button's Text holds the stored flag for a moment; any value
                        // other than "True", empty included, checks No. Both Texts are blanked
                        // again below.
                        rdb_working_y.Text = dt.Rows[i]["Column5"].ToString();
                        if (rdb_working_y.Text == "True")
                        {
                            rdb_working_y.Checked = true;
                            rdb_working_n.Checked = false; 
                        }
                        else
                        {
                            rdb_working_y.Checked = false;
                            rdb_working_n.Checked = true; 
                        }
                        txt_hrs.Text = dt.Rows[i]["Column7"].ToString();
                        rdb_working_y.Text = "";
                        rdb_working_n.Text = "";

                        rowIndex++;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Starts CurrentTable with eight string columns and one blank row, stores it in ViewState and
    /// binds the grid. The submit paths treat a table of exactly one row as having no machines yet,
    /// so this blank row is the empty state. Grid column 2 is hidden unless CheckBox4 is checked;
    /// nothing here makes it visible again.
    /// </summary>
    private void SetInitialRow()
    {
        try
        {
            DataTable dt = new DataTable();
            DataRow dr = null;
            dt.Columns.Add(new DataColumn("Column1", typeof(string)));
            dt.Columns.Add(new DataColumn("Column2", typeof(string)));
            dt.Columns.Add(new DataColumn("Column3", typeof(string)));
            dt.Columns.Add(new DataColumn("Column4", typeof(string)));
            dt.Columns.Add(new DataColumn("Column5", typeof(string)));
            dt.Columns.Add(new DataColumn("Column6", typeof(string)));
            dt.Columns.Add(new DataColumn("Column7", typeof(string)));
            dt.Columns.Add(new DataColumn("Column8", typeof(string)));
            dr = dt.NewRow();
            dr["Column1"] = string.Empty;
            dr["Column2"] = string.Empty;
            dr["Column3"] = string.Empty;
            dr["Column4"] = string.Empty;
            dr["Column5"] = string.Empty;
            dr["Column6"] = string.Empty;
            dr["Column7"] = string.Empty;
            dr["Column8"] = string.Empty;

            dt.Rows.Add(dr);

            ViewState["CurrentTable"] = dt;

            gv_add_multiple_product.DataSource = dt;
            gv_add_multiple_product.DataBind();
            if (CheckBox4.Checked == false)
            {
                gv_add_multiple_product.Columns[2].Visible = false;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
  
    /// <summary>
    /// Choosing an invoice rebuilds the machine grid from that invoice's items, except in
    /// commissioning mode (CheckBox2), where the grid is left alone.
    /// </summary>
    protected void ddl_customers_Invoiceno_list_SelectedIndexChanged(object sender, EventArgs e)
    {

        try
        {
            if (CheckBox2.Checked == false)
            {
                bindgrid();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    #region complaint_List
   
    #region complaint_iist
    /// <summary>
    /// Loads the pending complaints assigned to this employee into two pickers: complaint codes
    /// with comid as value, and companies with custid as value, each after a placeholder. When a
    /// query returns no rows, that picker keeps its earlier items.
    /// </summary>
    public void bind_complaint_list()
    {
        try
        {
            DataTable dt;
            // Only complaints whose adminstatus is Pending and that are assigned to this EID in
            // Assigncomplaint are listed; the date column uses style 106.
            dt = DB.dbconnect.getData(" select distinct CONVERT(CHAR(11), date, 106) as date,custname,companynm,cf.comid,Ccode,custid from complaintform cf inner join Assigncomplaint  ac on cf.comid=ac.comid where  adminstatus = 'Pending' and user_id = '" + user_id + "' and ac.EID = '" + EID + "'");
            if (dt.Rows.Count > 0)
            {
                ddlccode.Items.Clear();
                ddlccode.Items.Insert(0, new ListItem("-Select-"));
                ddlccode.DataSource = dt;
                ddlccode.DataValueField = "comid";
                ddlccode.DataTextField = "Ccode";
                ddlccode.DataBind();
            }
            DataTable dt1;
            dt1 = DB.dbconnect.getData(" select distinct companynm, custid from complaintform cf inner join Assigncomplaint  ac on cf.comid=ac.comid where  adminstatus = 'Pending' and user_id = '" + user_id + "' and ac.EID = '" + EID + "'");
            if (dt1.Rows.Count > 0)
            {
                ddlcustnm.Items.Clear();
                ddlcustnm.Items.Insert(0, new ListItem("-Select Customer-"));
                ddlcustnm.DataSource = dt1;
                ddlcustnm.DataValueField = "custid";
                ddlcustnm.DataTextField = "companynm";
                ddlcustnm.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    #endregion

    #region AMC_customer
    /// <summary>
    /// Shows the AMC notice only when the customer's AMC end date lies at least 31 days after
    /// today. Example: an end date 45 days away gives ts.Days 45 and the notice shows; one 30 days
    /// away, or already past, gives 30 or less and hides it. Only the first AMC_duration row is
    /// looked at, and a customer without a row hides the notice.
    /// </summary>
    protected void findamc_customer(string CID)
    {
        try
        {
            DataTable dd = getDataParam("select * from AMC_duration where CID = @cid and user_id = '" + user_id + "'", param("@cid", CID));
            if (dd.Rows.Count > 0)
            {
                DataTable dt = getDataParam("select todate from AMC_duration where CID = @cid and user_id = '" + user_id + "'", param("@cid", CID));
                if (dt.Rows.Count > 0)
                {
                    String todate = dt.Rows[0]["todate"].ToString();
                    // Convert.ToDateTime throws on an unparsable todate; the catch logs it and the
                    // notice keeps its previous visibility.
                    DateTime date_to = Convert.ToDateTime(todate);
                    DateTime todaydate = DateTime.Now.Date;

                    TimeSpan ts = date_to.Subtract(todaydate);

                    if (ts.Days < 31)
                    {
                        amc_div.Visible = false;
                    }
                    else
                    {
                        amc_div.Visible = true;
                        lblamc.Text = "This customer is covered under AMC.";
                    }
                }
                else
                {
                    amc_div.Visible = false;
                }
            }
            else
            {
                amc_div.Visible = false;
            }
        }

        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    #endregion

    #region that fill report btnsubmit click event
    /// <summary>
    /// Dispatches the submit by visit type in a fixed order: CheckBox2 (after a Yes/No answer) goes
    /// to submitinstallatins, CheckBox3 to fillcommissioningdetail, CheckBox1 runs the breakdown
    /// report inline, and CheckBox4 also goes to fillcommissioningdetail. The first box found
    /// checked wins, and nothing is saved when none is. With Freeservice in the query string the
    /// user is sent to the debtors page once the chosen path returns.
    /// </summary>
    protected void btnfill_Click(object sender, EventArgs e)
    {
        try
        {
            if (CheckBox2.Checked == true)
            {
                // Commissioning needs one of the two installation answer buttons; without it
                // Label12 asks for one and nothing is saved.
                if (rdb_insbridemexn_yes.Checked == false && rdb_insbridemexn_no.Checked == false)
                {
                    Label12.Visible = true;
                    Label12.Text = "Please select Yes or No";
                    btnfill.Focus();
                }
                else
                {
                    submitinstallatins();
                }
            }
            else
                if (CheckBox3.Checked == true)
                {
                    fillcommissioningdetail();
                }
                else
                    if (CheckBox1.Checked == true)
                    {
                        // A breakdown report needs an answer to whether the complaint is closed;
                        // without it lblmessage asks for one and nothing is saved.
                        if (rdb_closeyes.Checked == false && rdb_closeno.Checked == false)
                        {
                            lblmessage.Visible = true;
                            lblmessage.Text = "Please select Yes or No";
                            btnfill.Focus();
                        }
                        else
                        {
                            lblmessage.Text = "";
                            lblmessage.Text = "";
                            string dwcollect = "";
                            string strFileName;
                            strFileName = this.FileUpload2.FileName;
                            // Letter collection mode: Bypost records only the mode, Inhand saves
                            // an upload right here, Attach saves it through file(). With none of
                            // them chosen, dwcollect stays empty and path stays null.
                            if (rdbbypost.Checked == true)
                            {
                                dwcollect = "Bypost";
                            }
                            else
                                if (rdbinhand.Checked == true)
                                {
                                    dwcollect = "Inhand";
                                    if (FileUpload2.HasFile)
                                    {
                                        // letterfile passes only the listed document and image
                                        // extensions and sets lblmessage when it refuses one; a
                                        // refused file leaves path empty, but the report is still
                                        // saved.
                                        if (FileUpload2.PostedFile != null && FileUpload2.PostedFile.FileName != "" && letterfile(FileUpload2.PostedFile.FileName))
                                        {
                                            // GetFileName strips any folder part of the client's
                                            // name so the file lands directly in Uploadletter;
                                            // SaveAs replaces a file of the same name there.
                                            strFileName = System.IO.Path.GetFileName(strFileName);
                                            FileUpload2.PostedFile.SaveAs(Server.MapPath("Uploadletter/") + strFileName);
                                            path = "Uploadletter/" + strFileName;
                                        }
                                        else
                                        {
                                            path = "";
                                        }
                                    }
                                    else
                                    {
                                        path = "";
                                    }
                                }
                                else
                                    if (rdbattach.Checked == true)
                                    {
                                        dwcollect = "Attach";
                                        file();
                                    }
                            // value is the comid chosen in ddlccode. When it was never set it is
                            // null, this test passes and Convert.ToInt64(null) gives 0; when it is
                            // empty, date keeps its earlier value; the placeholder text "-Select-"
                            // makes the conversion throw and the outer catch ends the submit.
                            if (value != "")
                            {
                                DataTable dt = DB.dbconnect.getData("select CONVERT(CHAR(11), date, 121) as date,state from complaintform where comid = '" + Convert.ToInt64(value) + "'");
                                if (dt.Rows.Count > 0)
                                {
                                    date = dt.Rows[0]["date"].ToString();
                                }
                                else
                                {
                                    date = txtdate.Text;
                                }
                            }
                            // The warranty text comes from the Text of whichever warranty button
                            // applies; with neither checked, the out-of-warranty text is used.
                            if (rdb_warranty.Checked == true)
                            {
                                warranty = rdb_warranty.Text;
                            }
                            else
                            {
                                warranty = rdb_outwarranty.Text;
                            }
                            if (rdb_invoiceyes.Checked == true)
                            {
                                invoice = "Yes";
                            }
                            else
                            {
                                invoice = "No";
                            }

                            // Empty charges and quantity mean 0; other text that doesn't parse
                            // throws and the outer catch ends the submit before anything is
                            // stored.
                            if (txt_charges.Text == "")
                            {
                                charges = 0;
                            }
                            else
                            {
                                charges = Convert.ToDecimal(txt_charges.Text);
                            }

                            if (txtquantity.Text == "")
                            {
                                quantity = 0;
                            }
                            else
                            {
                                quantity = Convert.ToInt32(txtquantity.Text);
                            }

                            // This branch is reached only with CheckBox2 and CheckBox3 unchecked
                            // and CheckBox1 checked, so visittype is always Breakdown here and
                            // activitylogtype is always FillComplaintReport.
                            string visittype = string.Empty;
                            if (CheckBox1.Checked == true)
                            {
                                visittype = "Breakdown";
                            }

                            else if (CheckBox2.Checked == true)
                            {
                                visittype = "Commissioning";
                            }
                            else if (CheckBox3.Checked == true)
                            {
                                visittype = "AMC";
                            }

                            string activitylogtype = "";
                            if (CheckBox1.Checked == true)
                            {
                                activitylogtype = "FillComplaintReport";
                            }
                            else if (CheckBox2.Checked == true)
                            {
                                activitylogtype = "FillCommissioningReport";
                            }
                            else if (CheckBox3.Checked == true)
                            {
                                activitylogtype = "FillAMCReport";
                            }

                            // Attend date is today as yyyy-mm-dd (style 121 cut to 11 characters);
                            // days is DATEDIFF in days from the register date to today, e.g. a
                            // complaint logged 4 days ago gives 4.
                            DataTable d1 = DB.dbconnect.getData("select CONVERT(CHAR(11), GETDATE(), 121) as date");
                            DataTable dd = DB.dbconnect.getData("select DATEDIFF(DAY, '" + date + "', '" + d1.Rows[0]["date"].ToString() + "') as days");
                            string days = dd.Rows[0]["days"].ToString();

                            // Every value goes to the procedure as VarChar, numbers included; the
                            // BigInt output @result returns the new report id.
                            cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                            SqlCommand cmd = new SqlCommand("Sp_fillreport_add", cn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@complaintnm", SqlDbType.VarChar).Value = txtcomplaintnm.Text;
                            cmd.Parameters.Add("@customernm", SqlDbType.VarChar).Value = ddlcustnm.SelectedItem.Text;
                            cmd.Parameters.Add("@state", SqlDbType.VarChar).Value = txtstate.Text;
                            cmd.Parameters.Add("@area", SqlDbType.VarChar).Value = txtarea.Text;
                            cmd.Parameters.Add("@registerdate", SqlDbType.VarChar).Value = date;
                            cmd.Parameters.Add("@attenddate", SqlDbType.VarChar).Value = d1.Rows[0]["date"].ToString();
                            cmd.Parameters.Add("@pname", SqlDbType.VarChar).Value = txtpname.Text;
                            cmd.Parameters.Add("@sitecondition", SqlDbType.VarChar).Value = txtsitecond.Text;
                            cmd.Parameters.Add("@solution", SqlDbType.VarChar).Value = txtsolution.Text;
                            cmd.Parameters.Add("@collectletter", SqlDbType.VarChar).Value = dwcollect;
                            cmd.Parameters.Add("@status", SqlDbType.VarChar).Value = "Attended";
                            cmd.Parameters.Add("@EID", SqlDbType.VarChar).Value = EID;
                            cmd.Parameters.Add("@days", SqlDbType.VarChar).Value = days;
                            cmd.Parameters.Add("@address", SqlDbType.VarChar).Value = txtaddress.Text;
                            cmd.Parameters.Add("@modelnm", SqlDbType.VarChar).Value = txtmname.Text;
                            cmd.Parameters.Add("@uploadpath", SqlDbType.VarChar).Value = path;
                            cmd.Parameters.Add("@user_id", SqlDbType.VarChar).Value = user_id;
                            cmd.Parameters.Add("@warranty", SqlDbType.VarChar).Value = warranty;
                            cmd.Parameters.Add("@invoice", SqlDbType.VarChar).Value = invoice;
                            cmd.Parameters.Add("@charges", SqlDbType.VarChar).Value = charges;
                            cmd.Parameters.Add("@quantity", SqlDbType.VarChar).Value = quantity;
                            // Convert.ToInt64(value) yields 0 when no complaint was ever chosen.
                            cmd.Parameters.Add("@enq_quot_id", SqlDbType.VarChar).Value = Convert.ToInt64(value);
                            cmd.Parameters.Add("@CID", SqlDbType.VarChar).Value = ddlcustnm.SelectedItem.Value;

                            cmd.Parameters.Add("@vendorcode", SqlDbType.VarChar).Value = txt_vendor.Text;
                            cmd.Parameters.Add("@designation", SqlDbType.VarChar).Value = txt_designation.Text;
                            cmd.Parameters.Add("@department", SqlDbType.VarChar).Value = txt_department.Text;
                            cmd.Parameters.Add("@timein", SqlDbType.VarChar).Value = txt_timein.Text;
                            cmd.Parameters.Add("@timeout", SqlDbType.VarChar).Value = txt_timeout.Text;
                            cmd.Parameters.Add("@industrytype", SqlDbType.VarChar).Value = txt_industrytype.Text;
                            cmd.Parameters.Add("@remark", SqlDbType.VarChar).Value = txt_remark.Text;
                            cmd.Parameters.Add("@visittype", SqlDbType.VarChar).Value = visittype;
                            cmd.Parameters.Add("@result", SqlDbType.BigInt).Direction = ParameterDirection.Output;
                            cn.Open();
                            cmd.ExecuteNonQuery();
                            cn.Close();
                            cn.Dispose();
                            // The new report id keys the admin notification; a failure inside the
                            // inner try is logged and the rest of the submit still runs.
                            String strEventID = cmd.Parameters["@result"].Value.ToString();
                            String admin_eids = emp.find_admin_list_eid(Convert.ToString(user_id));
                            try
                            {
                                antf.notificationadd(Convert.ToInt32(strEventID), user_id, 1, admin_eids, "", 1, activitylogtype);

                            }
                            catch (Exception ex)
                            {
                                ErrorLog.write(ex);
                            }
                            // Values for the mails are read now, before clear() empties the form
                            // at the end.
                            string compid = ddlccode.SelectedItem.Value;
                            string complaintcode = ddlccode.SelectedItem.Text;
                            string producenm = txtpname.Text;
                            string model_is = txtmname.Text;
                            string commodity = "";
                            string debtors_nature = txtcomplaintnm.Text;
                            string solution = txtsolution.Text;
                            string customeremailkk = txtemail.Text;

                            // Closes the chosen complaint for this employee and stores the site
                            // problem and solution typed on the form; the status text is written
                            // exactly as it stands.
                            if (value != "")
                            {
                                string foollower = "update complaintform set status = 'Attanded', adminstatus = 'Completed', siteproblem = @siteproblem, sitesolution = @sitesolution where comid = '" + Convert.ToInt64(value) + "' and EID = '" + EID + "'";
                                ExecuteNonQueryParam(foollower, param("@siteproblem", txtsitecond.Text), param("@sitesolution", txtsolution.Text));
                            }

                            // Answering that the complaint is closed also marks it Completed by
                            // comid alone, notifies admins and the assigned employees, and mails
                            // the assigned employees on a separate thread.
                            if (rdb_closeyes.Checked)
                            {
                                string foollower = "update complaintform set adminstatus = 'Completed' where comid = @comid ";
                                ExecuteNonQueryParam(foollower, param("@comid", ddlccode.SelectedItem.Value));
                                antf.notificationadd(Convert.ToInt32(compid), user_id, 1, admin_eids, "", 2, "Complaint");
                                String empid = emp.find_Assigned_Employee_list_eid(Convert.ToString(user_id), compid, "Complaint");
                                antf.notificationadd(Convert.ToInt32(compid), user_id, 1, empid, "", 2, "Complaint");
                                this.hf_subject_emp.Value = "- Complaint Closed - By " + this.hf_employeename.Value;
                                string sbody_c1 = "Complaint No : " + complaintcode + ", Product Name :" + producenm + ",  Nature Of Complaint :" + debtors_nature + ", Solutions Provided :" + solution;

                                String s_body = Common_mail_messages.Message_admin_to_members1(user_id, EID, "Complaint Closed.", "", sbody_c1, this.todaydate);

                                string assigned_emails = emp.find_Assigned_Employee_list_emails(Convert.ToString(user_id), compid, "Complaint");


                                // The lambda captures the two strings, so the thread sends them
                                // while the request goes on; nothing waits for the send to finish.
                                th1 = new System.Threading.Thread(() => sendemailtoassigned(assigned_emails, s_body));
                                th1.Start();
                            }
                            // Finds the product id first among products that already have an MTBF
                            // row, then among all of this user's products with the name; pid keeps
                            // any earlier value if neither query matches.
                            DataTable dsss = getDataParam("select p.Product_Name,m.pid as id from ProductMaster p inner join MTBF m on p.pid = m.pid where p.Product_Name = @pname and m.user_id = '" + user_id + "'", param("@pname", txtpname.Text));
                            if (dsss.Rows.Count > 0)
                            {
                                pid = dsss.Rows[0]["id"].ToString();
                            }
                            else
                            {
                                DataTable dsss1 = getDataParam("select Product_Name,pid as id from ProductMaster where Product_Name = @pname and user_id = '" + user_id + "'", param("@pname", txtpname.Text));
                                if (dsss1.Rows.Count > 0)
                                {
                                    pid = dsss1.Rows[0]["id"].ToString();
                                }
                            }
                            // MTBF bookkeeping for the machine's serial number: with an existing
                            // row, the failure count goes up by one and the days between the
                            // latest report's register date and the stored uptime are added to
                            // sumoperatetime.
                            DataTable dss = getDataParam("select totalfailure from MTBF where PID = '" + pid + "' and user_id = '" + user_id + "' and serialno = @serialno", param("@serialno", txtserialno.Text));
                            if (dss.Rows.Count > 0)
                            {
                                int i = 0;
                                // Both branches come to totalfailure plus one, e.g. 0 gives 1 and
                                // 4 gives 5.
                                int totalfailure = Convert.ToInt32(dss.Rows[0]["totalfailure"].ToString());
                                if (totalfailure != 0)
                                {
                                    i = totalfailure + 1;
                                }
                                else
                                {
                                    i = 1;
                                }
                                // MAX(fillid) always returns one row, holding NULL when this
                                // employee has no report for the model; the registerdate lookup
                                // then finds nothing and downdate stays null.
                                DataTable dsss2 = getDataParam("select max(fillid)as id from fillcompalintreport where modelnm = @mname and EID = '" + EID + "'", param("@mname", txtmname.Text));
                                if (dsss2.Rows.Count > 0)
                                {
                                    DataTable dd1 = getDataParam("select registerdate from fillcompalintreport where modelnm = @mname and EID = '" + EID + "' and fillid = '" + dsss2.Rows[0]["id"].ToString() + "'", param("@mname", txtmname.Text));
                                    if (dd1.Rows.Count > 0)
                                    {
                                        downdate = dd1.Rows[0]["registerdate"].ToString();
                                    }
                                }
                                DataTable dss1 = getDataParam("select uptime from MTBF where mname = @mname and user_id = '" + user_id + "' and serialno = @serialno", param("@mname", txtmname.Text), param("@serialno", txtserialno.Text));

                                if (dss1.Rows.Count > 0)
                                {
                                    update = dss1.Rows[0]["uptime"].ToString();
                                }
                                // A null string converts to DateTime.MinValue instead of throwing,
                                // so with both dates missing the span is 0 days.
                                DateTime dtv = Convert.ToDateTime(downdate);
                                DateTime dtt = Convert.ToDateTime(update);
                                TimeSpan diff = dtv - dtt;
                                // Convert.ToInt32 rounds to the nearest whole day with ties to
                                // even, and Math.Abs drops the sign: a span of -12.5 days becomes
                                // -12 and then 12.
                                int days2 = Convert.ToInt32(diff.TotalDays);
                                int days1 = Math.Abs(days2);
                                DataTable dsss1 = getDataParam("select sumoperatetime from MTBF where mname = @mname and user_id = '" + user_id + "' and serialno = @serialno", param("@mname", txtmname.Text), param("@serialno", txtserialno.Text));
                                if (dsss1.Rows.Count > 0)
                                {
                                    sumtotal = Convert.ToInt32(dsss1.Rows[0]["sumoperatetime"].ToString());
                                }
                                // Example: 12 new days on top of a stored sumoperatetime of 40
                                // writes 52.
                                int totaldays = days1 + sumtotal;
                                // Uptime becomes txtdate's text, which Page_Load has reset to
                                // today, and downtime becomes the register date; the WHERE clause
                                // matches on user and serial number only.
                                string update1 = "Update MTBF set uptime = @uptime, downtime = @downtime, totalfailure = '" + i + "', sumoperatetime = '" + totaldays + "' where user_id = '" + user_id + "' and serialno = @serialno";
                                ExecuteNonQueryParam(update1, param("@uptime", txtdate.Text), param("@downtime", date), param("@serialno", txtserialno.Text));
                            }
                            else
                            {
                                // With no MTBF row for the product and serial, this sets the count
                                // to 1 on any row of the user that has the serial number; when no
                                // row has it, nothing changes.
                                string update1 = "Update MTBF set uptime = @uptime, downtime = @downtime, totalfailure = '1' where user_id = '" + user_id + "' and serialno = @serialno";
                                ExecuteNonQueryParam(update1, param("@uptime", txtdate.Text), param("@downtime", date), param("@serialno", txtserialno.Text));
                            }
                            string debtors_done = "Complaint Attended";
                            string NextDate = txtNextDate.Text;

                            // hf_subject_emp has to be set before amcfreeserviceemails runs,
                            // because that method builds its subject from it.
                            this.hf_subject_emp.Value = "- Complaint Report Added - By " + this.hf_employeename.Value;
                            string sbody = "Complaint No : " + compid + ", Product Name :" + producenm + ",  Nature Of Complaint :" + debtors_nature + ", Solutions Provided :" + solution;
                            String s_body1 = Common_mail_messages.Message_admin_to_members1(user_id, EID, "Complaint Report Added.", "", sbody, this.todaydate);
                            int u_id = user_id;
                            // u_id copies user_id for the lambda; the admin mail is sent on a new
                            // thread while the request goes on.
                            th1 = new System.Threading.Thread(() => amcfreeserviceemails(s_body1, u_id, customeremailkk));
                            th1.Start();
                            // With a customer address the attended mail is sent right away, with
                            // an accepted uploaded letter attached; both cases end with the same
                            // success text.
                            if (customeremailkk == "")
                            {
                                lblmsg.Text = "Report sent successfully";
                            }
                            else
                            {
                                // Trailing commas are trimmed off the address list before it is
                                // handed to the mailer.
                                string emailidto = customeremailkk.TrimEnd(',');
                                string email_subject = "Servicing Complaint Attended";
                                sendemailtocustomer(emailidto, EID, email_subject, complaintcode, complaintdate, producenm, model_is, commodity, debtors_nature, solution, NextDate, debtors_done);
                                lblmsg.Text = "Report sent successfully";
                            }

                            // clear() empties the complaint and customer pickers, so
                            // bind_complaint_list refills them right after.
                            clear();
                            lblmsg.Visible = true;
                            bind_complaint_list();
                        }

                    }
                    else
                        if (CheckBox4.Checked == true)
                        {
                            fillcommissioningdetail();
                        }
            if (Request.QueryString["Freeservice"] != null)
                {
                    Response.Redirect("~/html/DebtorsMaster.aspx?showremark=ShowAssignedInvoice");
                }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    #endregion

    /// <summary>
    /// Mails the customer the attended-complaint message built by Common_mail_messages. If
    /// FileUpload2 holds a non-empty file with an accepted extension, it is saved under
    /// Uploadletter (again, if the submit path already stored it), path gets a ~/ prefix and the
    /// file is attached to mail_attachment. Failures, mail errors included, are logged and not
    /// passed to the caller.
    /// </summary>
    public void sendemailtocustomer(string emailidto, string Sender, string subject, string complaintid, string complaintdate, string productname, string modelname, string sparename, string natureofcomplaint, string solutionsprovided, string nextdate, string remark)
    {
        try
        {
            if (FileUpload2.HasFile)
            {
                HttpPostedFile PostedFile = FileUpload2.PostedFile;
                int intFileLength = PostedFile.ContentLength;
                if (intFileLength > 0 && letterfile(PostedFile.FileName))
                {
                    strFileName = System.IO.Path.GetFileName(FileUpload2.PostedFile.FileName);
                    strFileName = strFileName.Trim();
                    FolderPath = ConfigurationManager.AppSettings["Uploadletter"];
                    FileUpload2.PostedFile.SaveAs(Server.MapPath("Uploadletter/") + strFileName);

                    path = "~/Uploadletter/" + strFileName;
                    // MapPath resolves the ~/ path back to the file just saved, which is then
                    // opened as the attachment.
                    Attachment attachment = new Attachment(Server.MapPath(path));
                    mail_attachment.Attachments.Add(attachment);
                }
            }
            string u_di = Convert.ToString(user_id);
            // The body is built by Common_mail_messages from the complaint, product, solution and
            // follow-up values passed in; user_id is passed both as a number and as text.
            string body = Common_mail_messages.Message_attended_to_customer(user_id, EID, subject, complaintid, complaintdate, productname, modelname, sparename, natureofcomplaint, solutionsprovided, nextdate, remark, u_di);
            NotificationMail n = new NotificationMail(emailidto, subject, body, "", EID, mail_attachment, user_id.ToString());
            n.Notification_Mail();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Stores an AMC, warranty-service or commissioning report together with the machine rows from
    /// the grid. CurrentTable must hold more than its blank first row; then it saves through
    /// Sp_fillreport_add, saves the machines under the new report id, updates complaint, invoice
    /// and MTBF rows, mails admins and, outside warranty mode, the customer. Last it clears the
    /// form and rebinds the customer list for the current mode.
    /// </summary>
    public void fillcommissioningdetail()
    {
        try
        {
            lblmessage.Text = "";
            StringCollection sc = new StringCollection();
            if (ViewState["CurrentTable"] != null)
            {
                DataTable dtCurrentTable = (DataTable)ViewState["CurrentTable"];
                if (dtCurrentTable.Rows.Count > 0)
                {
                    // A single row is only the blank placeholder from SetInitialRow or bindgrid,
                    // so the user is asked to add items first and nothing is saved.
                    if (dtCurrentTable.Rows.Count == 1)
                    {
                        lblmsg.Text = "First click on submit item button and then submit report";
                        btnfill.Focus();
                    }
                    else
                    {
                        lblmessage.Text = "";
                        string dwcollect = "";

                        string strFileName;
                        strFileName = this.FileUpload2.FileName;
                        if (rdbbypost.Checked == true)
                        {
                            dwcollect = "Bypost";
                        }
                        else
                            if (rdbinhand.Checked == true)
                            {
                                dwcollect = "Inhand";
                                if (FileUpload2.HasFile)
                                {
                                    if (FileUpload2.PostedFile != null && FileUpload2.PostedFile.FileName != "" && letterfile(FileUpload2.PostedFile.FileName))
                                    {

                                        strFileName = System.IO.Path.GetFileName(strFileName);
                                        FileUpload2.PostedFile.SaveAs(Server.MapPath("Uploadletter/") + strFileName);
                                        path = "Uploadletter/" + strFileName;
                                    }
                                    else
                                    {
                                        path = "";
                                    }
                                }
                                else
                                {
                                    path = "";
                                }
                            }
                            else
                                if (rdbattach.Checked == true)
                                {
                                    dwcollect = "Attach";
                                    file();
                                }
                     
                        // In warranty mode this choice is replaced below by the answer from the
                        // warranty Yes/No buttons.
                        if (rdb_warranty.Checked == true)
                        {
                            warranty = rdb_warranty.Text;
                        }
                        else
                        {
                            warranty = rdb_outwarranty.Text;
                        }
                        if (rdb_invoiceyes.Checked == true)
                        {
                            invoice = "Yes";
                        }
                        else
                        {
                            invoice = "No";
                        }
                        if (txt_charges.Text == "")
                        {
                            charges = 0;
                        }
                        else
                        {
                            charges = Convert.ToDecimal(txt_charges.Text);
                        }

                        if (txtquantity.Text == "")
                        {
                            quantity = 0;
                        }
                        else
                        {
                            quantity = Convert.ToInt32(txtquantity.Text);
                        }
                        // When reached from btnfill_Click, CheckBox2 is unchecked, so visittype
                        // ends up AMC or Warranty Service and the log type matches.
                        string visittype = string.Empty;
                        string activitylogtype = "";
                        if (CheckBox2.Checked == true)
                        {
                            visittype = "Commissioning";
                            activitylogtype = "FillCommissioningReport";
                        }
                        else if (CheckBox3.Checked == true)
                        {
                            visittype = "AMC";
                            activitylogtype = "FillAMCReport";
                        }
                        else if (CheckBox4.Checked == true)
                        {
                            visittype = "Warranty Service";
                            activitylogtype = "FillFreeserviceReport";
                            if (rdb_warrenty_yes.Checked)
                            {
                                warranty = rdb_warrenty_yes.Text;
                            }
                            else
                            {
                                warranty = rdb_warrenty_no.Text;
                            }
                        }
                       
                        cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                        SqlCommand cmd = new SqlCommand("Sp_fillreport_add", cn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@complaintnm", SqlDbType.VarChar).Value = txtcomplaintnm.Text;
                        cmd.Parameters.Add("@customernm", SqlDbType.VarChar).Value = ddlcustnm.SelectedItem.Text;
                        cmd.Parameters.Add("@state", SqlDbType.VarChar).Value = txtstate.Text;
                        cmd.Parameters.Add("@area", SqlDbType.VarChar).Value = txtarea.Text;
                        // Register date is the form's date, which Page_Load resets to today, so
                        // days normally comes out 0.
                        date = txtdate.Text;
                        cmd.Parameters.Add("@registerdate", SqlDbType.VarChar).Value = date;

                        DataTable dt1 = DB.dbconnect.getData("select CONVERT(CHAR(11), GETDATE(), 121) as date");
                        DataTable dd = DB.dbconnect.getData("select DATEDIFF(DAY, '" + date + "', '" + dt1.Rows[0]["date"].ToString() + "') as days");
                        string days = dd.Rows[0]["days"].ToString();

                        cmd.Parameters.Add("@attenddate", SqlDbType.VarChar).Value = dt1.Rows[0]["date"].ToString();
                        cmd.Parameters.Add("@pname", SqlDbType.VarChar).Value = txtpname.Text;
                        cmd.Parameters.Add("@sitecondition", SqlDbType.VarChar).Value = txtsitecond.Text;
                        cmd.Parameters.Add("@solution", SqlDbType.VarChar).Value = txtsolution.Text;
                        cmd.Parameters.Add("@collectletter", SqlDbType.VarChar).Value = dwcollect;
                        cmd.Parameters.Add("@status", SqlDbType.VarChar).Value = "Attended";
                        cmd.Parameters.Add("@EID", SqlDbType.VarChar).Value = EID;
                        cmd.Parameters.Add("@days", SqlDbType.VarChar).Value = days;
                        cmd.Parameters.Add("@address", SqlDbType.VarChar).Value = txtaddress.Text;
                        cmd.Parameters.Add("@modelnm", SqlDbType.VarChar).Value = txtmname.Text;
                        cmd.Parameters.Add("@uploadpath", SqlDbType.VarChar).Value = path;
                        cmd.Parameters.Add("@user_id", SqlDbType.VarChar).Value = user_id;
                        cmd.Parameters.Add("@warranty", SqlDbType.VarChar).Value = warranty;
                        cmd.Parameters.Add("@invoice", SqlDbType.VarChar).Value = invoice;
                        cmd.Parameters.Add("@charges", SqlDbType.VarChar).Value = charges;
                        cmd.Parameters.Add("@quantity", SqlDbType.VarChar).Value = quantity;
                        // Convert.ToInt64(value) is 0 when no complaint was chosen; non-numeric
                        // text throws and the catch ends the submit after nothing was stored.
                        cmd.Parameters.Add("@enq_quot_id", SqlDbType.VarChar).Value = Convert.ToInt64(value);
                        cmd.Parameters.Add("@CID", SqlDbType.VarChar).Value = ddlcustnm.SelectedItem.Value;

                        cmd.Parameters.Add("@vendorcode", SqlDbType.VarChar).Value = txt_vendor.Text;
                        cmd.Parameters.Add("@designation", SqlDbType.VarChar).Value = txt_designation.Text;
                        cmd.Parameters.Add("@department", SqlDbType.VarChar).Value = txt_department.Text;
                        cmd.Parameters.Add("@timein", SqlDbType.VarChar).Value = txt_timein.Text;
                        cmd.Parameters.Add("@timeout", SqlDbType.VarChar).Value = txt_timeout.Text;
                        cmd.Parameters.Add("@industrytype", SqlDbType.VarChar).Value = txt_industrytype.Text;
                        cmd.Parameters.Add("@remark", SqlDbType.VarChar).Value = txt_remark.Text;
                        cmd.Parameters.Add("@visittype", SqlDbType.VarChar).Value = visittype;
                        cmd.Parameters.Add("@result", SqlDbType.BigInt).Direction = ParameterDirection.Output;
                        cn.Open();
                        cmd.ExecuteNonQuery();
                        cn.Close();
                        cn.Dispose();
                        // The id is read inside its own try, so a missing output value only skips
                        // the notification and leaves strEventID empty.
                        String strEventID = "";
                        try
                        {
                            strEventID = cmd.Parameters["@result"].Value.ToString();
                            String admin_eids = emp.find_admin_list_eid(Convert.ToString(user_id));
                            antf.notificationadd(Convert.ToInt32(strEventID), user_id, 1, admin_eids, "", 1, activitylogtype);
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.write(ex);
                        }
                        // Without an id from the procedure, the newest fillid of this user stands
                        // in as the report id for the machine rows.
                        string fill_id = strEventID;
                        if (fill_id == "")
                        {

                            DataTable dt4 = DB.dbconnect.getData("select MAX(fillid) as fill_id from fillcompalintreport where user_id = " + user_id + "");
                            if (dt4.Rows.Count > 0)
                            {
                                fill_id = dt4.Rows[0]["fill_id"].ToString();
                            }
                        }

                        string s_body = "";
                        // rowIndex walks the grid rows in step with i, from 0 up to the row count
                        // minus one, so every grid row is read once.
                        int rowIndex = 0;
                        if (ViewState["CurrentTable"] != null)
                        {
                            dtCurrentTable = (DataTable)ViewState["CurrentTable"];
                            if (dtCurrentTable.Rows.Count > 0)
                            {
                                if (dtCurrentTable.Rows.Count == 1)
                                {
                                    lblmsg.Text = "First click on submit item button and then submit report";
                                }
                                else if (CheckBox4.Checked == true)
                                {
                                    // Warranty mode only collects machines: a row counts when any
                                    // of the four text fields is filled, and it is saved when its
                                    // serial number is filled, as six comma-joined fields.
                                    for (int i = 1; i <= dtCurrentTable.Rows.Count; i++)
                                    {
                                        TextBox txt_machinesrno = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_machinesrno");
                                        TextBox txt_machinename = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_machinename");
                                        TextBox txt_mechfault = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_mechfault");
                                        TextBox txt_elefault = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_elefault");
                                        RadioButton rdb_working_y = (RadioButton)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("rdb_working_y");
                                        if (txt_machinesrno.Text != "" || txt_machinename.Text != "" || txt_mechfault.Text != "" || txt_elefault.Text != "")
                                        {
                                            string working = "";
                                            if (rdb_working_y.Checked)
                                            {
                                                working = "Yes";
                                            }
                                            else
                                            {
                                                working = "NO";
                                            }
                                            TextBox txt_hrs = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_hrs");
                                            if (txt_machinesrno.Text != "")
                                            {
                                                sc.Add(txt_machinesrno.Text + "," + txt_machinename.Text + "," + txt_mechfault.Text + "," + txt_elefault.Text + "," + working + "," + txt_hrs.Text);
                                            }
                                        }
                                        rowIndex++;
                                    }
                                    // Inserts the collected warranty machines under the report id;
                                    // an empty collection writes nothing.
                                    savemachines(sc, fill_id);
                                }
                                else
                                {
                                    // Other modes build an HTML mail body: a greeting, a paragraph
                                    // chosen by mode, a header row, then one table row per grid
                                    // row with any of the four text fields filled. Machines with a
                                    // serial number are collected for saving at the same time.
                                    s_body = "<table width='600' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Calibri, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000; border='1' rules='all''>";
                                    s_body += "<tr><td  colspan='6'  style='padding:0px 20px; '><br />";
                                    s_body += "<strong style='color:#026ab1;'>Dear Sir,</strong><br /><br />";
                                    if (CheckBox2.Checked == true)
                                    {
                                        s_body += "We have done the installation/commissioning of our newly supplied equipment. We found the machine is working in good conditions.<br/><br/>";
                                        s_body += "Also we have given the complete training about its working principles to the concern operators/users.<br/><br/>";
                                        s_body += "If any further support/training required, please do not hesitate to get back to us.<br/><br/>";
                                    }
                                    else if (CheckBox3.Checked == true)
                                    {
                                        s_body += "We have attended the AMC call. This is for your information. Kindly get back to us if any further clarification /service issue.<br/><br/>";
                                    }
                                    s_body += "</td> </tr>";
                                    s_body += "<tr style='color: White; background-color:#006080; border:1 solid #333;'><td> Machine No </td><td> Machine Name </td><td> Mechanical Faults </td><td> Electrical Faults </td><td> Machine Working </td><td> Running Hrs </td></tr>";
                                    for (int i = 1; i <= dtCurrentTable.Rows.Count; i++)
                                    {
                                        TextBox txt_machinesrno = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_machinesrno");
                                        TextBox txt_machinename = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_machinename");
                                        TextBox txt_mechfault = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_mechfault");
                                        TextBox txt_elefault = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_elefault");
                                        RadioButton rdb_working_y = (RadioButton)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("rdb_working_y");
                                        if (txt_machinesrno.Text != "" || txt_machinename.Text != "" || txt_mechfault.Text != "" || txt_elefault.Text != "")
                                        {
                                            s_body += "<tr  style='border:1px solid #333'>";
                                            s_body = s_body + "<td>" + txt_machinesrno.Text + "</td>";
                                            s_body = s_body + "<td>" + txt_machinename.Text + "</td>";
                                            s_body = s_body + "<td>" + txt_mechfault.Text + "</td>";
                                            s_body = s_body + "<td>" + txt_elefault.Text + "</td>";
                                            string working = "";
                                            // The working column shows Yes when the Yes button is
                                            // checked and NO otherwise, including when neither is
                                            // checked.
                                            if (rdb_working_y.Checked)
                                            {
                                                working = "Yes";
                                                s_body = s_body + "<td>" + working + "</td>";
                                            }
                                            else
                                            {
                                                working = "NO";
                                                s_body = s_body + "<td>" + working + "</td>";
                                            }
                                            TextBox txt_hrs = (TextBox)gv_add_multiple_product.Rows[rowIndex].Cells[1].FindControl("txt_hrs");
                                            s_body = s_body + "<td>" + txt_hrs.Text + "</td>";
                                            s_body += "</tr>";
                                            if (txt_machinesrno.Text != "")
                                            {
                                                // This entry ends with an extra comma, so splitting
                                                // gives a seventh, empty part that savemachines
                                                // ignores.
                                                sc.Add(txt_machinesrno.Text + "," + txt_machinename.Text + "," + txt_mechfault.Text + "," + txt_elefault.Text + "," + working + "," + txt_hrs.Text + ",");
                                            }
                                        }
                                        rowIndex++;
                                    }
                                    s_body += "<tr><td  colspan='6'  style='padding:0px 20px; '><br />";
                                    // The signature uses the name, designation, mobile and email
                                    // loaded by bindempdetails.
                                    s_body = s_body + "<b>Warm Regards<br/>" + hf_employeename.Value + "<br/>" + designation + " <br/>Mob:- " + mobile + " <br/> </b> Email:-" + email + "<br/>   <br/></p>";
                                    s_body += "</td></tr></table>";
                                    savemachines(sc, fill_id);
                                }
                            }
                        }

                        // When a complaint was chosen, it is marked attended and completed for
                        // this employee with the typed site problem and solution.
                        if (value != "" && value != null)
                        {
                            string foollower = "update complaintform set status = 'Attanded', adminstatus = 'Completed', siteproblem = @siteproblem, sitesolution = @sitesolution where comid = '" + Convert.ToInt64(value) + "' and EID = '" + EID + "'";
                            ExecuteNonQueryParam(foollower, param("@siteproblem", txtsitecond.Text), param("@sitesolution", txtsolution.Text));
                        }

                        // Only meaningful when the closed answer was given; the complaint picked
                        // in ddlccode is set to Completed by comid alone.
                        if (rdb_closeyes.Checked)
                        {
                            string foollower = "update complaintform set adminstatus = 'Completed' where comid = @comid ";
                            ExecuteNonQueryParam(foollower, param("@comid", ddlccode.SelectedItem.Value));
                        }
                        // Answering No to the installation question flags the selected invoice in
                        // DebtorsMaster with DeleStatus 1 and the remark as reason;
                        // bindinvoicenolist requires DeleStatus to be null, so that invoice drops
                        // out of the commissioning invoice list.
                        if (rdb_insbridemexn_no.Checked)
                        {
                            string reson = txt_remark.Text;
                            string delestatus = "update DebtorsMaster set DeleStatus = 1, reason = @reason where user_id = " + user_id + "  and Rowid = @rowid ";
                            ExecuteNonQueryParam(delestatus, param("@reason", reson), param("@rowid", ddl_customers_Invoiceno_list.SelectedItem.Value));
                        }

                        // Same product lookup and MTBF bookkeeping as the breakdown path: failure
                        // count plus one and the absolute day span added to the running total.
                        DataTable dsss = getDataParam("select p.Product_Name,m.pid as id from ProductMaster p inner join MTBF m on p.pid = m.pid where p.Product_Name = @pname and m.user_id = '" + user_id + "'", param("@pname", txtpname.Text));
                        if (dsss.Rows.Count > 0)
                        {
                            pid = dsss.Rows[0]["id"].ToString();
                        }
                        else
                        {
                            DataTable dsss1 = getDataParam("select Product_Name,pid as id from ProductMaster where Product_Name = @pname and user_id = '" + user_id + "'", param("@pname", txtpname.Text));
                            if (dsss1.Rows.Count > 0)
                            {
                                pid = dsss1.Rows[0]["id"].ToString();
                            }
                        }
                        DataTable dss = getDataParam("select totalfailure from MTBF where PID = '" + pid + "' and user_id = '" + user_id + "' and serialno = @serialno", param("@serialno", txtserialno.Text));
                        if (dss.Rows.Count > 0)
                        {
                            int i = 0;
                            int totalfailure = Convert.ToInt32(dss.Rows[0]["totalfailure"].ToString());
                            if (totalfailure != 0)
                            {
                                i = totalfailure + 1;
                            }
                            else
                            {
                                i = 1;
                            }
                            DataTable dsss2 = getDataParam("select max(fillid)as id from fillcompalintreport where modelnm = @mname and EID = '" + EID + "'", param("@mname", txtmname.Text));
                            if (dsss2.Rows.Count > 0)
                            {
                                DataTable dd1 = getDataParam("select registerdate from fillcompalintreport where modelnm = @mname and EID = '" + EID + "' and fillid = '" + dsss2.Rows[0]["id"].ToString() + "'", param("@mname", txtmname.Text));
                                if (dd1.Rows.Count > 0)
                                {
                                    downdate = dd1.Rows[0]["registerdate"].ToString();
                                }
                            }
                            DataTable dss1 = getDataParam("select uptime from MTBF where mname = @mname and user_id = '" + user_id + "' and serialno = @serialno", param("@mname", txtmname.Text), param("@serialno", txtserialno.Text));

                            if (dss1.Rows.Count > 0)
                            {
                                update = dss1.Rows[0]["uptime"].ToString();
                            }
                            DateTime dtv = Convert.ToDateTime(downdate);
                            DateTime dtt = Convert.ToDateTime(update);
                            TimeSpan diff = dtv - dtt;
                            int days2 = Convert.ToInt32(diff.TotalDays);
                            int days1 = Math.Abs(days2);
                            DataTable dsss1 = getDataParam("select sumoperatetime from MTBF where mname = @mname and user_id = '" + user_id + "' and serialno = @serialno", param("@mname", txtmname.Text), param("@serialno", txtserialno.Text));
                            if (dsss1.Rows.Count > 0)
                            {
                                sumtotal = Convert.ToInt32(dsss1.Rows[0]["sumoperatetime"].ToString());
                            }
                            int totaldays = days1 + sumtotal;
                            string update1 = "Update MTBF set uptime = @uptime, downtime = @downtime, totalfailure = '" + i + "', sumoperatetime = '" + totaldays + "' where user_id = '" + user_id + "' and serialno = @serialno";
                            ExecuteNonQueryParam(update1, param("@uptime", txtdate.Text), param("@downtime", date), param("@serialno", txtserialno.Text));
                        }
                        else
                        {
                            string update1 = "Update MTBF set uptime = @uptime, downtime = @downtime, totalfailure = '1' where user_id = '" + user_id + "' and serialno = @serialno";
                            ExecuteNonQueryParam(update1, param("@uptime", txtdate.Text), param("@downtime", date), param("@serialno", txtserialno.Text));
                        }

                        // Builds the admin mail text per mode; each branch sets hf_subject_emp
                        // first and then asks Common_mail_messages for the body. CheckBox1 is
                        // tested on its own, the rest as one else-if chain.
                        string customeremailkk = txtemail.Text;
                        string subject = "";
                        if (CheckBox1.Checked == true)
                        {
                            this.hf_subject_emp.Value = "- Complaint Report Added - By " + this.hf_employeename.Value;

                            subject = Common_mail_messages.Message_admin_to_members1(user_id, EID, "Complaint Report Added.", "", "", todaydate);
                        }
                        if (CheckBox2.Checked == true)
                        {
                            // Sets comm_update on the assignment rows of the selected invoice.
                            String debtor_id = ddl_customers_Invoiceno_list.SelectedValue;
                            if ((debtor_id != null) || (debtor_id != ""))
                            {
                                string foollower = "update Add_Multiple_ECode_Debtors1 set comm_update = 1 where InvoiceRowid = @invoicerowid ";
                                ExecuteNonQueryParam(foollower, param("@invoicerowid", debtor_id));
                            }
                            string msg = "";
                            if (rdb_insbridemexn_yes.Checked)
                            {
                                this.hf_subject_emp.Value = "- Commissioning Report Added - By " + this.hf_employeename.Value;
                                if (txt_remark.Text == "")
                                {
                                    // With no remark the admin text names the next follow-up date;
                                    // with a remark it shows the remark, and for the No answer the
                                    // next date as well.
                                    msg = "Next Follow up Date : " + txt_next_comm_date.Text + "";
                                }
                                else
                                {
                                    msg = "Remark : " + txt_remark.Text + "";
                                }
                                subject = Common_mail_messages.Message_admin_to_members1(user_id, EID, "Commissioning Report Added.", "", msg, todaydate);
                            }
                            else
                            {
                                this.hf_subject_emp.Value = "- Installation Work Attended - By " + this.hf_employeename.Value;
                                if (txt_remark.Text == "")
                                {
                                    msg = "Next Follow up Date : " + txt_next_comm_date.Text + "";
                                }
                                else
                                {
                                    msg = "Remark : " + txt_remark.Text + ", Next Follow up Date : " + txt_next_comm_date.Text + "";
                                }
                                subject = Common_mail_messages.Message_admin_to_members1(user_id, EID, "Installation Work Attended.", "", msg, todaydate);
                            }
                        }
                        else if (CheckBox3.Checked == true)
                        {
                            this.hf_subject_emp.Value = "- AMC Report Added - By " + this.hf_employeename.Value;

                            subject = Common_mail_messages.Message_admin_to_members1(user_id, EID, "AMC Report Added.", "", "", todaydate);
                        }
                        else if (CheckBox4.Checked == true)
                        {
                            this.hf_subject_emp.Value = "- Warranty Service Report Added - By " + this.hf_employeename.Value;

                            subject = Common_mail_messages.Message_admin_to_members1(user_id, EID, "Warranty Service Report Added.", "", "", todaydate);
                        }
                        // The admin mail is sent on the request thread here, using the text built
                        // above.
                        amcfreeserviceemails(subject, user_id, customeremailkk);
                        if (customeremailkk == "")
                        {
                            lblmsg.Text = "Report sent successfully";
                        }
                        else
                        {
                            // Warranty mode sends no customer mail; the others send s_body with
                            // the shared mail_attachment on a separate thread.
                            if (CheckBox4.Checked == false)
                            {
                                string emailidto = txtemail.Text.TrimEnd(',');
                                String email_subject = "";
                                if (CheckBox2.Checked == true)
                                {
                                    email_subject = "Commissioning Completed report";
                                }
                                else if (CheckBox3.Checked == true)
                                {
                                    email_subject = "AMC Call Attended";
                                }
                                th1 = new System.Threading.Thread(() => sendemail(emailidto, email_subject, s_body, EID, user_id));
                                th1.Start();
                            }
                            lblmsg.Text = "Report sent successfully";
                        }

                        clear();
                        // clear() has emptied ddlcustnm, so the list is rebound for the current
                        // mode; with SpecificFunction only complaint mode gets a new list.
                        if (service_Access != "SpecificFunction")
                        {
                            if (CheckBox1.Checked == true)
                            {
                                cust_list.bind_Employee_wise_customer_name_list_and_city(ddlcustnm, user_id.ToString(), EID, Type);
                            }
                            else if (CheckBox2.Checked == true)
                            {
                                bindcommissiningcustomer();
                            }
                            else if (CheckBox3.Checked == true)
                            {
                                bindAMCcustomer();
                            }
                            else if (CheckBox4.Checked == true)
                            {
                                bind_freeservice_customer();
                            }

                        }
                        else
                        {
                            if (CheckBox1.Checked == true)
                            {
                                cust_list.bind_customer_name_list_and_city(ddlcustnm, user_id.ToString());
                            }
                        }
                        // Quotation answer buttons are unchecked so the next report starts without
                        // them.
                        rdbq_no.Checked = false;
                        rdbq_yes.Checked = false;

                    }
                }

            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    private void savemachines(StringCollection sc, string comid)
    {
        SqlCommand cmd_machines = new SqlCommand();
        StringBuilder sb11 = new StringBuilder(string.Empty);
        int p = 0;
        foreach (string sd in sc)
        {
            if (sd.Contains(","))
            {
                // Fields are taken by position: serial number, machine name, mechanical fault,
                // electrical fault, working flag and hours; parts after the sixth are ignored.
                string[] Arry = sd.Split(",".ToCharArray());
                sb11.AppendFormat("INSERT INTO Multiple_machines(SrNo, MachineName,MachFault, ElectFaulr, Working, MChrs,comid,eid,userid,Invoiceid) VALUES(@srno{0},@machinename{0},@machfault{0},@electfault{0},@working{0},@mchrs{0},@comid,@eid,@userid,@invoiceid); ", p);
                cmd_machines.Parameters.AddWithValue("@srno" + p, Arry[0]);
                cmd_machines.Parameters.AddWithValue("@machinename" + p, Arry[1]);
                cmd_machines.Parameters.AddWithValue("@machfault" + p, Arry[2]);
                cmd_machines.Parameters.AddWithValue("@electfault" + p, Arry[3]);
                cmd_machines.Parameters.AddWithValue("@working" + p, Arry[4]);
                cmd_machines.Parameters.AddWithValue("@mchrs" + p, Arry[5]);
                p++;
            }
        }
        if (sb11.Length > 0)
        {
            // The ?? "" defaults keep a null out of AddWithValue; the invoice id is the value
            // currently selected in the invoice picker.
            cmd_machines.Parameters.AddWithValue("@comid", comid ?? "");
            cmd_machines.Parameters.AddWithValue("@eid", EID ?? "");
            cmd_machines.Parameters.AddWithValue("@userid", user_id);
            cmd_machines.Parameters.AddWithValue("@invoiceid", ddl_customers_Invoiceno_list.SelectedValue ?? "");
            // cn may already have been closed and disposed by the caller, so its connection string
            // is assigned again before it is opened.
            cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
            cn.Open();
            cmd_machines.Connection = cn;
            cmd_machines.CommandType = CommandType.Text;
            cmd_machines.CommandText = sb11.ToString();
            cmd_machines.ExecuteNonQuery();
            cn.Close();
        }
    }
    /// <summary>
    /// Stores a commissioning or installation report through Sp_fillreport_add_service, which also
    /// receives the invoice row id and the next follow-up date. The steps follow
    /// fillcommissioningdetail without the machine grid: save, notify, update complaint and invoice
    /// rows, MTBF bookkeeping, admin mail, customer mail with a fixed commissioning body, then
    /// clear and rebind.
    /// </summary>
    public void submitinstallatins()
    {
        try
        {
            lblmessage.Text = "";
            string dwcollect = "";

            string strFileName;
            // An invoice has to be chosen: the placeholder item's value is its own text, so
            // Convert.ToInt32 throws and the catch ends the submit before anything is stored.
            string invoice_value = ddl_customers_Invoiceno_list.SelectedItem.Value;
            Int64 value_invoice=0;
            if (invoice_value != "")
            {
                // Convert.ToInt32 limits the row id to the int range even though it is held in an
                // Int64; a larger id throws.
                value_invoice = Convert.ToInt32(invoice_value);
            }
            strFileName = this.FileUpload2.FileName;
            if (rdbbypost.Checked == true)
            {
                dwcollect = "Bypost";
            }
            else
                if (rdbinhand.Checked == true)
                {
                    dwcollect = "Inhand";
                    if (FileUpload2.HasFile)
                    {
                        if (FileUpload2.PostedFile != null && FileUpload2.PostedFile.FileName != "" && letterfile(FileUpload2.PostedFile.FileName))
                        {

                            strFileName = System.IO.Path.GetFileName(strFileName);
                            FileUpload2.PostedFile.SaveAs(Server.MapPath("Uploadletter/") + strFileName);
                            path = "Uploadletter/" + strFileName;
                        }
                        else
                        {
                            path = "";
                        }
                    }
                    else
                    {
                        path = "";
                    }
                }
                else
                    if (rdbattach.Checked == true)
                    {
                        dwcollect = "Attach";
                        file();
                    }
            if (rdb_warranty.Checked == true)
            {
                warranty = rdb_warranty.Text;
            }
            else
            {
                warranty = rdb_outwarranty.Text;
            }
            if (rdb_invoiceyes.Checked == true)
            {
                invoice = "Yes";
            }
            else
            {
                invoice = "No";
            }

            // With Yes unchecked a next commissioning date is required: empty or unparsable text
            // throws here, before anything is written, and the catch logs it.
            if (rdb_insbridemexn_yes.Checked == false)
            {
                Convert.ToDateTime(txt_next_comm_date.Text);
            }
            if (txt_charges.Text == "")
            {
                charges = 0;
            }
            else
            {
                charges = Convert.ToDecimal(txt_charges.Text);
            }

            if (txtquantity.Text == "")
            {
                quantity = 0;
            }
            else
            {
                quantity = Convert.ToInt32(txtquantity.Text);
            }

            string visittype = string.Empty;
            string activitylogtype = "";
            if (CheckBox2.Checked == true)
            {
                visittype = "Commissioning";
                activitylogtype = "FillCommissioningReport";
            }
            else if (CheckBox3.Checked == true)
            {
                visittype = "AMC";
                activitylogtype = "FillAMCReport";
            }
            else if (CheckBox4.Checked == true)
            {
                visittype = "Warranty Service";
                activitylogtype = "FillFreeserviceReport";
                if (rdb_warrenty_yes.Checked)
                {
                    warranty = rdb_warrenty_yes.Text;
                }
                else
                {
                    warranty = rdb_warrenty_no.Text;
                }
            }

            // Register date is the form's date, which Page_Load resets to today, so days is
            // normally 0.
            date = txtdate.Text;
            DataTable d1 = DB.dbconnect.getData("select CONVERT(CHAR(11), GETDATE(), 121) as date");
            DataTable dd = DB.dbconnect.getData("select DATEDIFF(DAY, '" + date + "', '" + d1.Rows[0]["date"].ToString() + "') as days");
            string days = dd.Rows[0]["days"].ToString();

            cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
            SqlCommand cmd = new SqlCommand("Sp_fillreport_add_service", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@complaintnm", SqlDbType.VarChar).Value = txtcomplaintnm.Text;
            cmd.Parameters.Add("@customernm", SqlDbType.VarChar).Value = ddlcustnm.SelectedItem.Text;
            cmd.Parameters.Add("@state", SqlDbType.VarChar).Value = txtstate.Text;
            cmd.Parameters.Add("@area", SqlDbType.VarChar).Value = txtarea.Text;
            cmd.Parameters.Add("@registerdate", SqlDbType.VarChar).Value = date;
            cmd.Parameters.Add("@attenddate", SqlDbType.VarChar).Value = d1.Rows[0]["date"].ToString();
            cmd.Parameters.Add("@pname", SqlDbType.VarChar).Value = txtpname.Text;
            cmd.Parameters.Add("@sitecondition", SqlDbType.VarChar).Value = txtsitecond.Text;
            cmd.Parameters.Add("@solution", SqlDbType.VarChar).Value = txtsolution.Text;
            cmd.Parameters.Add("@collectletter", SqlDbType.VarChar).Value = dwcollect;
            cmd.Parameters.Add("@status", SqlDbType.VarChar).Value = "Attended";
            cmd.Parameters.Add("@EID", SqlDbType.VarChar).Value = EID;
            cmd.Parameters.Add("@days", SqlDbType.VarChar).Value = days;
            cmd.Parameters.Add("@address", SqlDbType.VarChar).Value = txtaddress.Text;
            cmd.Parameters.Add("@modelnm", SqlDbType.VarChar).Value = txtmname.Text;
            cmd.Parameters.Add("@uploadpath", SqlDbType.VarChar).Value = path;
            cmd.Parameters.Add("@user_id", SqlDbType.VarChar).Value = user_id;
            cmd.Parameters.Add("@warranty", SqlDbType.VarChar).Value = warranty;
            cmd.Parameters.Add("@invoice", SqlDbType.VarChar).Value = invoice;
            cmd.Parameters.Add("@charges", SqlDbType.VarChar).Value = charges;
            cmd.Parameters.Add("@quantity", SqlDbType.VarChar).Value = quantity;
            // value goes in as text here, null when no complaint was chosen.
            cmd.Parameters.Add("@enq_quot_id", SqlDbType.VarChar).Value = value;
            cmd.Parameters.Add("@CID", SqlDbType.VarChar).Value = ddlcustnm.SelectedItem.Value;

            cmd.Parameters.Add("@vendorcode", SqlDbType.VarChar).Value = txt_vendor.Text;
            cmd.Parameters.Add("@designation", SqlDbType.VarChar).Value = txt_designation.Text;
            cmd.Parameters.Add("@department", SqlDbType.VarChar).Value = txt_department.Text;
            cmd.Parameters.Add("@timein", SqlDbType.VarChar).Value = txt_timein.Text;
            cmd.Parameters.Add("@timeout", SqlDbType.VarChar).Value = txt_timeout.Text;
            cmd.Parameters.Add("@industrytype", SqlDbType.VarChar).Value = txt_industrytype.Text;
            cmd.Parameters.Add("@remark", SqlDbType.VarChar).Value = txt_remark.Text;
            cmd.Parameters.Add("@visittype", SqlDbType.VarChar).Value = visittype;
            // The invoice row id parsed above, or 0 when the picker value was empty.
            cmd.Parameters.Add("@invoiceno", SqlDbType.BigInt).Value = value_invoice;
            // Empty text sends @nextdate with no value; otherwise the text is parsed into a
            // DateTime.
            if (txt_next_comm_date.Text == "")
            {
                cmd.Parameters.Add("@nextdate", SqlDbType.VarChar).Value = null;
            }
            else
            {
                cmd.Parameters.Add("@nextdate", SqlDbType.DateTime).Value = Convert.ToDateTime(txt_next_comm_date.Text);
            }
            cmd.Parameters.Add("@result", SqlDbType.BigInt).Direction = ParameterDirection.Output;
            cn.Open();
            cmd.ExecuteNonQuery();
            cn.Close();
            cn.Dispose();
            String strEventID = "";

            try
            {
                // The new report id keys the admin notification; a failure here is logged and the
                // submit carries on.
                strEventID = cmd.Parameters["@result"].Value.ToString();
                String admin_eids = emp.find_admin_list_eid(Convert.ToString(user_id));
                antf.notificationadd(Convert.ToInt32(strEventID), user_id, 1, admin_eids, "", 1, activitylogtype);

            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
            }

            string s_body1 = "";

            // When a complaint id is set, that complaint is marked attended and completed for this
            // employee.
            if (value != "" && value != null)
            {
                string foollower = "update complaintform set status = 'Attanded', adminstatus = 'Completed', siteproblem = @siteproblem, sitesolution = @sitesolution where comid = '" + Convert.ToInt64(value) + "' and EID = '" + EID + "'";
                ExecuteNonQueryParam(foollower, param("@siteproblem", txtsitecond.Text), param("@sitesolution", txtsolution.Text));
            }

            if (rdb_closeyes.Checked)
            {
                string foollower = "update complaintform set adminstatus = 'Completed' where comid = @comid ";
                ExecuteNonQueryParam(foollower, param("@comid", ddlccode.SelectedItem.Value));
            }
            // Answering Yes here flags the selected invoice with DeleStatus 1 and the remark as
            // reason, which removes it from the list bindinvoicenolist builds in commissioning
            // mode.
            if (rdb_insbridemexn_yes.Checked)
            {
                string reson = txt_remark.Text;
                string delestatus = "update DebtorsMaster set DeleStatus = 1, reason = @reason where user_id = " + user_id + "  and Rowid = @rowid ";
                ExecuteNonQueryParam(delestatus, param("@reason", reson), param("@rowid", ddl_customers_Invoiceno_list.SelectedItem.Value));
            }
            // Product lookup and MTBF bookkeeping as in the other paths: failure count plus one
            // and the absolute day span added to sumoperatetime.
            DataTable dsss = getDataParam("select p.Product_Name,m.pid as id from ProductMaster p inner join MTBF m on p.pid = m.pid where p.Product_Name = @pname and m.user_id = '" + user_id + "'", param("@pname", txtpname.Text));
            if (dsss.Rows.Count > 0)
            {
                pid = dsss.Rows[0]["id"].ToString();
            }
            else
            {
                DataTable dsss1 = getDataParam("select Product_Name,pid as id from ProductMaster where Product_Name = @pname and user_id = '" + user_id + "'", param("@pname", txtpname.Text));
                if (dsss1.Rows.Count > 0)
                {
                    pid = dsss1.Rows[0]["id"].ToString();
                }
            }
            DataTable dss = getDataParam("select totalfailure from MTBF where PID = '" + pid + "' and user_id = '" + user_id + "' and serialno = @serialno", param("@serialno", txtserialno.Text));
            if (dss.Rows.Count > 0)
            {
                int i = 0;
                int totalfailure = Convert.ToInt32(dss.Rows[0]["totalfailure"].ToString());
                if (totalfailure != 0)
                {
                    i = totalfailure + 1;
                }
                else
                {
                    i = 1;
                }
                DataTable dsss2 = getDataParam("select max(fillid)as id from fillcompalintreport where modelnm = @mname and EID = '" + EID + "'", param("@mname", txtmname.Text));
                if (dsss2.Rows.Count > 0)
                {
                    DataTable dd1 = getDataParam("select registerdate from fillcompalintreport where modelnm = @mname and EID = '" + EID + "' and fillid = '" + dsss2.Rows[0]["id"].ToString() + "'", param("@mname", txtmname.Text));
                    if (dd1.Rows.Count > 0)
                    {
                        downdate = dd1.Rows[0]["registerdate"].ToString();
                    }
                }
                DataTable dss1 = getDataParam("select uptime from MTBF where mname = @mname and user_id = '" + user_id + "' and serialno = @serialno", param("@mname", txtmname.Text), param("@serialno", txtserialno.Text));

                if (dss1.Rows.Count > 0)
                {
                    update = dss1.Rows[0]["uptime"].ToString();
                }
                DateTime dtv = Convert.ToDateTime(downdate);
                DateTime dtt = Convert.ToDateTime(update);
                TimeSpan diff = dtv - dtt;
                int days2 = Convert.ToInt32(diff.TotalDays);
                int days1 = Math.Abs(days2);
                DataTable dsss1 = getDataParam("select sumoperatetime from MTBF where mname = @mname and user_id = '" + user_id + "' and serialno = @serialno", param("@mname", txtmname.Text), param("@serialno", txtserialno.Text));
                if (dsss1.Rows.Count > 0)
                {
                    sumtotal = Convert.ToInt32(dsss1.Rows[0]["sumoperatetime"].ToString());
                }
                int totaldays = days1 + sumtotal;
                string update1 = "Update MTBF set uptime = @uptime, downtime = @downtime, totalfailure = '" + i + "', sumoperatetime = '" + totaldays + "' where user_id = '" + user_id + "' and serialno = @serialno";
                ExecuteNonQueryParam(update1, param("@uptime", txtdate.Text), param("@downtime", date), param("@serialno", txtserialno.Text));
            }
            else
            {
                string update1 = "Update MTBF set uptime = @uptime, downtime = @downtime, totalfailure = '1' where user_id = '" + user_id + "' and serialno = @serialno";
                ExecuteNonQueryParam(update1, param("@uptime", txtdate.Text), param("@downtime", date), param("@serialno", txtserialno.Text));
            }

            string customeremailkk = txtemail.Text;
            string subject = "";
            if (CheckBox1.Checked == true)
            {
                this.hf_subject_emp.Value = "- Complaint Report Added - By " + this.hf_employeename.Value;
                subject = Common_mail_messages.Message_admin_to_members1(user_id, EID, "Complaint Report Added.", "", "", todaydate);
            }
            if (CheckBox2.Checked == true)
            {
                // Sets comm_update on the assignment rows of the selected invoice.
                String debtor_id = ddl_customers_Invoiceno_list.SelectedValue;
                if ((debtor_id != null) || (debtor_id != ""))
                {
                    string foollower = "update Add_Multiple_ECode_Debtors1 set comm_update = 1 where InvoiceRowid = @invoicerowid ";
                    ExecuteNonQueryParam(foollower, param("@invoicerowid", debtor_id));
                }
                string msg = "";
                if (rdb_insbridemexn_yes.Checked)
                {
                    this.hf_subject_emp.Value = "- Commissioning Report Added - By " + this.hf_employeename.Value;
                    // For Yes the admin text carries only the remark, or nothing; for No it also
                    // names the next follow-up date.
                    if (txt_remark.Text == "")
                    {
                        msg = "";
                    }
                    else
                    {
                        msg = "Remark : " + txt_remark.Text + "";
                    }
                    subject = Common_mail_messages.Message_admin_to_members1(user_id, EID, "Commissioning Report Added.", "", msg, todaydate);
                }
                else
                { 
                    this.hf_subject_emp.Value = "- Installation Work Attended - By " + this.hf_employeename.Value;
                    if (txt_remark.Text == "")
                    {
                        msg = "Next Follow up Date : " + txt_next_comm_date.Text + "";
                    }
                    else
                    {
                        msg = "Remark : " + txt_remark.Text + ", Next Follow up Date : " + txt_next_comm_date.Text + "";
                    }
                    subject = Common_mail_messages.Message_admin_to_members1(user_id, EID, "Installation Work Attended.", "", msg, todaydate);
                }
            }
            else if (CheckBox3.Checked == true)
            {
                this.hf_subject_emp.Value = "- AMC Report Added - By " + this.hf_employeename.Value;

                subject = Common_mail_messages.Message_admin_to_members1(user_id, EID, "AMC Report Added.", "", "", todaydate);
            }
            else if (CheckBox4.Checked == true)
            {
                this.hf_subject_emp.Value = "- Warranty Service Report Added - By " + this.hf_employeename.Value;

                subject = Common_mail_messages.Message_admin_to_members1(user_id, EID, "Warranty Service Report Added.", "", "", todaydate);
            }
            // Admin mail goes out on the request thread with the text chosen above.
            amcfreeserviceemails(subject, user_id, customeremailkk);
            if (customeremailkk == "")
            {
                lblmsg.Text = "Report sent successfully";
            }
            else
            {
                // Reached from btnfill_Click only with CheckBox2 checked, so the customer gets the
                // commissioning subject and the fixed commissioning body.
                if (CheckBox4.Checked == false)
                {

                    string emailidto = txtemail.Text.TrimEnd(',');
                    String email_subject = "";
                    if (CheckBox2.Checked == true)
                    {
                        email_subject = "Commissioning Completed report";
                    }
                    else if (CheckBox3.Checked == true)
                    {
                        email_subject = "AMC Call Attended";
                    }

                    s_body1 = "<table width='600' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Calibri, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000; border='1' rules='all''>";
                    s_body1 += "<tr><td  colspan='6'  style='padding:0px 20px; '><br />";
                    s_body1 += "<strong style='color:#026ab1;'>Dear Sir,</strong><br /><br />";
                    s_body1 += "We have done the installation/commissioning of our newly supplied equipment. We found the machine is working in good conditions.<br/><br/>";
                    s_body1 += "Also we have given the complete training about its working principles to the concern operators/users.<br/><br/>";
                    s_body1 += "If any further support/training required, please do not hesitate to get back to us.<br/><br/>";
                    s_body1 += "</td> </tr>";
                    s_body1 = s_body1 + "<tr><td> <b>Warm Regards<br/>" + hf_employeename.Value + "<br/>" + designation + " <br/>Mob:- " + mobile + " <br/> </b> Email:-" + email + "<br/>   <br/></p>";
                    s_body1 += "</td></tr></table>";
                    // The body is sent on a separate thread with the shared mail_attachment; the
                    // success text is set without waiting for it.
                    th1 = new System.Threading.Thread(() => sendemail(emailidto, email_subject, s_body1, EID, user_id));
                    th1.Start();
                }
                lblmsg.Text = "Report sent successfully";
            }

            // clear() empties ddlcustnm, so the list is rebound for the mode below; with
            // SpecificFunction only complaint mode gets a new list.
            clear();
            if (service_Access != "SpecificFunction")
            {
                if (CheckBox1.Checked == true)
                {
                    cust_list.bind_Employee_wise_customer_name_list_and_city(ddlcustnm, user_id.ToString(), EID, Type);
                }
                else if (CheckBox2.Checked == true)
                {
                    bindcommissiningcustomer();
                }
                else if (CheckBox3.Checked == true)
                {
                    bindAMCcustomer();
                }
                else if (CheckBox4.Checked == true)
                {
                    bind_freeservice_customer();
                }

            }
            else
            {
                if (CheckBox1.Checked == true)
                {
                    cust_list.bind_customer_name_list_and_city(ddlcustnm, user_id.ToString());
                }
            }
            // All answer buttons are unchecked last, so the next report starts without an answer.
            rdbq_no.Checked = false;
            rdbq_yes.Checked = false;
            rdb_insbridemexn_yes.Checked = false;
            rdb_insbridemexn_no.Checked = false;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Sends one mail through NotificationMail with the page's shared mail_attachment; it runs on
    /// the threads started by the submit paths.
    /// </summary>
    public void sendemail(string emailidto, string subject, string s_body, string EID, int user_id)
    {
        NotificationMail n = new NotificationMail(emailidto, subject, s_body, "", EID, mail_attachment, user_id.ToString());
        n.Notification_Mail();
    }

    /// <summary>
    /// Resets every report input, empties the customer, complaint and invoice pickers and resets
    /// the grid through SetInitialRow, so callers must rebind the pickers afterwards. It also shows
    /// lblmsg, so a success text set before the call stays visible.
    /// </summary>
    public void clear()
    {
        txtaddress.Text = "";
        ddlcustnm.Items.Clear();
        txtemail.Text = "";
        txtmname.Text = "";
        txtmobno.Text = "";
        txtpname.Text = "";
        txtsitecond.Text = "";
        txtsolution.Text = "";
        txtarea.Text = "";
        txtstate.Text = "";
        ddlccode.Items.Clear();
        txtcomplaintnm.Text = "";
        txt_charges.Text = "";
        txtserialno.Text = "";
        txtinstalldate.Text = "";
        txtquantity.Text = "";
        attachfile.Visible = false;
        rdb_closeno.Checked = false;
        rdb_closeyes.Checked = false;
        rdbattach.Checked = false;
        rdb_outwarranty.Checked = false;
        rdb_invoiceno.Checked = false;
        rdb_invoiceyes.Checked = false;
        rdb_warranty.Checked = false;
        rdbinhand.Checked = false;
        rdbbypost.Checked = false;
        txtNextDate.Text = "";
        txt_remark.Text = "";
        SetInitialRow();
        txt_vendor.Text = ""; 
        txt_designation.Text = ""; 
        txt_department.Text = ""; 
        txt_timein.Text = ""; 
        txt_industrytype.Text = ""; 
        txt_timeout.Text = "";
        lblmsg.Visible = true;
        txt_groupname.Text = "";
        ddl_customers_Invoiceno_list.Items.Clear();
        divnextdate.Visible = false;
        txt_next_comm_date.Text = ""; 
    }

    public void submitquotation_enquiry(StringCollection sc)
    {
        StringBuilder sb11 = new StringBuilder();
        string[] Arry = null;
        foreach (string sd in sc)
        {
            if (sd.Contains(","))
            {
                Arry = sd.Split(",".ToCharArray());
                sb11.AppendFormat("{0}('{1}','{2}','{3}','{4}','{5}'); ", "INSERT INTO Multipal_product_challan(qty,pid,user_id,cid,challan_id) VALUES", Arry[0], Arry[1], Arry[2], Arry[3], Arry[4]);


            }
        }
    }
 

    /// <summary>
    /// Mails every admin address that checkalledadmin returns for the user_id field, with
    /// hf_subject_emp appended to a fixed subject. A new empty MailMessage is passed, so no letter
    /// goes along; userid only supplies the id passed on as text. Errors are logged.
    /// </summary>
    private void amcfreeserviceemails(string sbody, int userid, string cust_email)
    {
        try
        {
            Assignedadmin a = new Assignedadmin();
            string emails = a.checkalledadmin(Convert.ToString(user_id));
            string u_id = Convert.ToString(userid);
            System.Net.Mail.MailMessage mymail = new System.Net.Mail.MailMessage();
            NotificationMail n = new NotificationMail(emails, "Alert/Notification" + hf_subject_emp.Value, sbody, "", EID, mymail, u_id);
            n.Notification_Mail();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Mails the assigned employees and passes the admin addresses as the fourth NotificationMail
    /// argument; a fresh MailMessage means no letter is attached. Errors are logged.
    /// </summary>
    private void sendemailtoassigned(string assigned_emails, string sbody)
    {

        try
        {
            Assignedadmin a = new Assignedadmin();
            string emails = a.checkalledadmin(Convert.ToString(user_id));
            System.Net.Mail.MailMessage mymail = new System.Net.Mail.MailMessage();
            NotificationMail n = new NotificationMail(assigned_emails, "Alert/Notification" + hf_subject_emp.Value, sbody, emails, EID, mymail, user_id.ToString());
            n.Notification_Mail();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Saves an accepted upload for the Attach mode and sets path with a ~/ prefix; no file, or a
    /// refused one, sets path to empty. In the breakdown path sendemailtocustomer may save the same
    /// file again.
    /// </summary>
    protected void file()
    {
        try
        {
            string strFileName = "";
            if (FileUpload2.HasFile)
            {
                strFileName = System.IO.Path.GetFileName(FileUpload2.PostedFile.FileName);
                if (strFileName != null && strFileName != "" && letterfile(strFileName))
                {
                    strFileName = System.IO.Path.GetFileName(strFileName);
                    FileUpload2.PostedFile.SaveAs(Server.MapPath("Uploadletter/") + strFileName);
                    path = "~/Uploadletter/" + strFileName;

                }
                else
                {
                    path = "";
                }
            }
            else
            {
                path = "";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }


    /// <summary>
    /// Stores the chosen complaint id in value and fills the report fields from complaintform. The
    /// placeholder is recognised by its text because a ListItem built without a value returns its
    /// text as its value; picking it clears the fields and reloads the complaint lists.
    /// </summary>
    protected void ddlccode_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            value = ddlccode.SelectedItem.Value;
            if (value == "-Select-")
            {
                txtcomplaintnm.Text = "";
                txtemail.Text = "";
                txtmname.Text = "";
                txtmobno.Text = "";
                txtpname.Text = "";
                txtarea.Text = "";
                txtstate.Text = "";
                txtaddress.Text = "";
                natureofcomplaint = "";
                hf_complaintdate.Value = "";
                bind_complaint_list();
            }
            else
            {
                // The branch depends on the customer picker's value: any non-empty value,
                // including the placeholder whose value is its text, takes this branch, which
                // reads the complaint for this user whatever its status.
                string valuse = ddlcustnm.SelectedItem.Value;
                if (valuse != "")
                {
                    // Convert.ToInt64 throws on a non-numeric id, which the catch logs; only the
                    // first matching row is used.
                    DataTable dss = DB.dbconnect.getData("select * from complaintform where comid = '" + Convert.ToInt64(value) + "' and user_id = " + user_id + " ");
                    if (dss.Rows.Count > 0)
                    {
                        txtpname.Text = dss.Rows[0]["productnm"].ToString();
                        txtmname.Text = dss.Rows[0]["modelnm"].ToString();
                        txtcomplaintnm.Text = dss.Rows[0]["comreason"].ToString();
                        txt_designation.Text = dss.Rows[0]["pdesignatin"].ToString();
                        txtemail.Text = dss.Rows[0]["emailid"].ToString();
                        txtmobno.Text = dss.Rows[0]["mobileno"].ToString();
                        txtarea.Text = dss.Rows[0]["area"].ToString();
                        txtstate.Text = dss.Rows[0]["state"].ToString();
                        txtaddress.Text = dss.Rows[0]["address"].ToString();
                        if (txtpname.Text != "")
                        {
                            // Looks up the product group for the product and model; ExecScalParam
                            // returns "" when nothing matches, and the group box then keeps its
                            // text.
                            string groupname = ExecScalParam("\tselect [Product Group Name] as Groupname from ProductMaster where Product_Name=@pname and [Model Name]=@mname and user_id = " + user_id + "", param("@pname", txtpname.Text), param("@mname", txtmname.Text));
                            if (groupname != "")
                            {
                                txt_groupname.Text = groupname;
                            }

                        }
                    }
                }
                else
                {
                    // With an empty customer value the complaint must still be Pending; the
                    // customer picker is replaced by that complaint's customer, cid is kept in
                    // Session and the AMC notice is checked.
                    DataTable dss = DB.dbconnect.getData("select * from complaintform where comid = '" + Convert.ToInt64(value) + "' and status = 'Pending' ");

                    if (dss.Rows.Count > 0)
                    {
                        txtcomplaintnm.Text = dss.Rows[0]["comreason"].ToString();
                        txtemail.Text = dss.Rows[0]["emailid"].ToString();
                        txtmobno.Text = dss.Rows[0]["mobileno"].ToString();
                        txtarea.Text = dss.Rows[0]["area"].ToString();
                        txtstate.Text = dss.Rows[0]["state"].ToString();
                        txtaddress.Text = dss.Rows[0]["address"].ToString();
                        natureofcomplaint = dss.Rows[0]["comreason"].ToString();
                        this.hf_complaintdate.Value = dss.Rows[0]["date"].ToString();
                        txtpname.Text = dss.Rows[0]["productnm"].ToString();
                        txtmname.Text = dss.Rows[0]["modelnm"].ToString();
                        if (txtpname.Text != "")
                        {
                            string groupname = ExecScalParam("\tselect [Product Group Name] as Groupname from ProductMaster where Product_Name=@pname and [Model Name]=@mname and user_id = " + user_id + "", param("@pname", txtpname.Text), param("@mname", txtmname.Text));
                            if(groupname != "")
                            {
                                txt_groupname.Text = groupname;
                            }
                            
                        }
                        ddlcustnm.Items.Clear();
                        // AppendDataBoundItems keeps this inserted item if the picker is
                        // data-bound again later.
                        ddlcustnm.AppendDataBoundItems = true;
                        ddlcustnm.Items.Insert(0, new ListItem(dss.Rows[0]["companynm"].ToString(), dss.Rows[0]["custid"].ToString()));
                        ddlcustnm.SelectedIndex = 0;
                        cid = dss.Rows[0]["custid"].ToString();
                        Session["cid"] = cid;
                        findamc_customer(cid);
                    }
                }

            }

        }
        catch (Exception ex)
        {

            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Reacts to a customer choice by mode: commissioning and warranty modes load the customer's
    /// contact details and invoice list, AMC mode loads contacts only, and complaint mode lists the
    /// company's pending complaints and fills contacts from the first of them.
    /// </summary>
    protected void ddlcustnm_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            if (CheckBox2.Checked == true)
            {
                string valuse = ddlcustnm.SelectedItem.Text;
                // The placeholder clears the contact fields and reloads the customer list instead
                // of looking it up.
                if (valuse == "-Select Customer-")
                {
                    txtemail.Text = "";
                    txtmobno.Text = "";
                    txtarea.Text = "";
                    txtstate.Text = "";
                    txtaddress.Text = "";
                    this.hf_complaintdate.Value = "";
                    bindcommissiningcustomer();
                }
                else
                {

                    DataTable dss = getDataParam("select pm.CrPEmail,pm.CrPDesignation,pm.CrPDept, pm.CrPMob, CrAddress, CrArea, CrState, cm.CID from CustomerMaster cm inner join PersonMaster pm on cm.CID = pm.CID where cm.user_id = " + user_id + " and cm.CID = @cid", param("@cid", ddlcustnm.SelectedItem.Value));
                    if (dss.Rows.Count > 0)
                    {
                        txtemail.Text = dss.Rows[0]["CrPEmail"].ToString();
                        txtmobno.Text = dss.Rows[0]["CrPMob"].ToString();
                        txtaddress.Text = dss.Rows[0]["CrAddress"].ToString();
                        txtarea.Text = dss.Rows[0]["CrArea"].ToString();
                        txtstate.Text = dss.Rows[0]["CrState"].ToString();
                        txt_designation.Text = dss.Rows[0]["CrPDesignation"].ToString();
                        txt_department.Text = dss.Rows[0]["CrPDept"].ToString();
                    }
                    else
                    {
                        cid = "";
                    }
                    // Refills the invoice picker for the new customer; in commissioning mode it
                    // shows the invoice area even when the customer has no open invoices.
                    bindinvoicenolist();
                    
                }
            }
            else if (CheckBox3.Checked == true)
            {
                // AMC mode tests Value; for the placeholder item Value equals its text, so this
                // behaves like the Text tests of the other modes.
                string valuse = ddlcustnm.SelectedItem.Value;
                if (valuse == "-Select Customer-")
                {
                    txtemail.Text = "";
                    txtmobno.Text = "";
                    txtarea.Text = "";
                    txtstate.Text = "";
                    txtaddress.Text = "";
                    this.hf_complaintdate.Value = "";
                    bindAMCcustomer();
                }
                else
                {

                    DataTable dss = getDataParam("select pm.CrPEmail, pm.CrPMob, CrAddress, CrArea, CrState, cm.CID from CustomerMaster cm inner join PersonMaster pm on cm.CID = pm.CID where cm.user_id = " + user_id + " and cm.CID = @cid", param("@cid", ddlcustnm.SelectedItem.Value));
                    if (dss.Rows.Count > 0)
                    {
                        txtemail.Text = dss.Rows[0]["CrPEmail"].ToString();
                        txtmobno.Text = dss.Rows[0]["CrPMob"].ToString();
                        txtaddress.Text = dss.Rows[0]["CrAddress"].ToString();
                        txtarea.Text = dss.Rows[0]["CrArea"].ToString();
                        txtstate.Text = dss.Rows[0]["CrState"].ToString();
                        
                    }
                    else
                    {
                        cid = "";
                    }
                }
            }
            else if (CheckBox4.Checked == true)
            {
                string valuse = ddlcustnm.SelectedItem.Text;
                if (valuse == "-Select Customer-")
                {
                    txtemail.Text = "";
                    txtmobno.Text = "";
                    txtarea.Text = "";
                    txtstate.Text = "";
                    txtaddress.Text = "";
                    this.hf_complaintdate.Value = "";
                    // Choosing the placeholder in warranty mode reloads the commissioning customer
                    // list.
                    bindcommissiningcustomer();
                }
                else
                {

                    DataTable dss = getDataParam("select pm.CrPEmail,pm.CrPDesignation,pm.CrPDept, pm.CrPMob, CrAddress, CrArea, CrState, cm.CID from CustomerMaster cm inner join PersonMaster pm on cm.CID = pm.CID where cm.user_id = " + user_id + " and cm.CID = @cid", param("@cid", ddlcustnm.SelectedItem.Value));
                    if (dss.Rows.Count > 0)
                    {
                        txtemail.Text = dss.Rows[0]["CrPEmail"].ToString();
                        txtmobno.Text = dss.Rows[0]["CrPMob"].ToString();
                        txtaddress.Text = dss.Rows[0]["CrAddress"].ToString();
                        txtarea.Text = dss.Rows[0]["CrArea"].ToString();
                        txtstate.Text = dss.Rows[0]["CrState"].ToString();
                        txt_designation.Text = dss.Rows[0]["CrPDesignation"].ToString();
                        txt_department.Text = dss.Rows[0]["CrPDept"].ToString();
                    }
                    else
                    {
                        cid = "";
                    }
                    bindinvoicenolist();
                }
            }
            else
            {

                // Complaint mode matches complaints by company name rather than id and takes
                // contact details from the first pending row.
                string companynm = ddlcustnm.SelectedItem.Text;
                DataTable dss = getDataParam("select * from complaintform where companynm =  @companynm  and user_id = " + user_id + "  and adminstatus = 'Pending'", param("@companynm", companynm));
                if (dss.Rows.Count > 0)
                {
                    ddlccode.Items.Clear();
                    ddlccode.Items.Insert(0, new ListItem("-Select-"));
                    ddlccode.DataSource = dss;
                    ddlccode.DataValueField = "comid";
                    ddlccode.DataTextField = "Ccode";
                    ddlccode.DataBind();
                    txtemail.Text = dss.Rows[0]["emailid"].ToString();
                    txtmobno.Text = dss.Rows[0]["mobileno"].ToString();
                    txtarea.Text = dss.Rows[0]["area"].ToString();
                    txtstate.Text = dss.Rows[0]["state"].ToString();
                    txtaddress.Text = dss.Rows[0]["address"].ToString();
                    txt_designation.Text = dss.Rows[0]["pdesignatin"].ToString();
                    cid = dss.Rows[0]["custid"].ToString();
                }
                else
                {
                    cid = "";
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Inhand shows the letter upload area and hides upload1; unchecking hides the letter area.
    /// </summary>
    protected void rdbinhand_CheckedChanged(object sender, EventArgs e)
    {
        if (rdbinhand.Checked)
        {
            upload1.Visible = false;
            attachfile.Visible = true;
        }
        else
        {
            attachfile.Visible = false;
        }
    }
    /// <summary>
    /// Attach opens the modal popup for the letter upload; btnYes_Click saves the file chosen
    /// there.
    /// </summary>
    protected void rdbattach_CheckedChanged(object sender, EventArgs e)
    {
        if (rdbattach.Checked)
        {
            ModalPopupExtender2.Show();
            Panel2.Visible = true;
            attachfile.Visible = true;
            upload1.Visible = false;
            attachfile.Focus();
        }
        else
        {
            attachfile.Visible = false;
        }


    }
    /// <summary>
    /// Saves the popup's upload under Uploadletter and sets path without a ~/ prefix; an absent or
    /// refused file sets path to empty. path is a plain field, so this value lasts only for this
    /// postback and the submit starts with path null again.
    /// </summary>
    protected void btnYes_Click(object sender, EventArgs e)
    {
        try
        {
            string strFileName = this.FileUpload2.FileName;
            if (FileUpload2.HasFile)
            {
                if (FileUpload2.PostedFile != null && FileUpload2.PostedFile.FileName != "" && letterfile(FileUpload2.PostedFile.FileName))
                {

                    strFileName = System.IO.Path.GetFileName(strFileName);
                    FileUpload2.PostedFile.SaveAs(Server.MapPath("Uploadletter/") + strFileName);
                    path = "Uploadletter/" + strFileName;
                }
                else
                {
                    path = "";
                }
            }
            else
            {
                path = "";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Bypost needs no upload, so both upload areas are hidden; unchecking shows upload1 again.
    /// </summary>
    protected void rdbbypost_CheckedChanged(object sender, EventArgs e)
    {
        if (rdbbypost.Checked)
        {
            upload1.Visible = false;
            attachfile.Visible = false;
        }
        else
        {
            upload1.Visible = true;
        }
    }

    /// <summary>
    /// A closed complaint needs no next date, so its area is hidden.
    /// </summary>
    protected void rdb_closeyes_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            divnextdate.Visible = false;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// An open complaint asks for a next date, so its area is shown and focused.
    /// </summary>
    protected void rdb_closeno_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            divnextdate.Visible = true;
            divnextdate.Focus();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// The next commissioning date is asked for only on the No answer, which is when
    /// submitinstallatins requires it; the answer prompt in Label12 is hidden.
    /// </summary>
    protected void rdb_insbridemexn_yes_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            div_next_comm_date.Visible = false;
            div_next_comm_date.Focus();
            Label12.Visible = false;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// No shows the next commissioning date area and hides the answer prompt.
    /// </summary>
    protected void rdb_insbridemexn_no_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            div_next_comm_date.Visible = true;
            Label12.Visible = false;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    #endregion
    #region other function
    protected void chk_visitlist_SelectedIndexChanged(object sender, EventArgs e)
    {

    }
    /// <summary>
    /// Switching to commissioning rebinds the form and shows the commissioning next-date area.
    /// </summary>
    protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            bindchecklist();
            div_chk_next_comm_date.Visible = true;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Switching to complaint mode rebinds the form and hides the commissioning next-date area.
    /// </summary>
    protected void CheckBox1_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            bindchecklist();
            div_chk_next_comm_date.Visible = false;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Switching to AMC mode rebinds the form and hides the commissioning next-date area.
    /// </summary>
    protected void CheckBox3_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            bindchecklist();
            div_chk_next_comm_date.Visible = false;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Switching to warranty mode rebinds the form and hides the commissioning next-date area.
    /// </summary>
    protected void CheckBox4_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            bindchecklist();
            div_chk_next_comm_date.Visible = false;
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Sets the form up for the checked visit type: shows or hides the complaint sections, grid,
    /// invoice and warranty areas, clears the inputs and binds the customer or complaint pickers. A
    /// Freeservice query value overrides the boxes and forces commissioning. The boxes are tested
    /// from CheckBox1 to CheckBox4, and with none checked the form falls back to complaint mode.
    /// </summary>
    public void bindchecklist()
    {
        try
        {
            // Loads the full client list first; the branches below clear it and bind the list for
            // their mode.
            bindcommissiningcustomer();
            if (Request.QueryString["Freeservice"] != null)
            {
                complaintdetails.Visible = false;
                comdetails.Visible = false;
                complaintrdb.Visible = false;
                Fieldset1.Visible = false;
                clear();
                ddlcustnm.Focus();
                gv_add_multiple_product.Visible = false;
                bindcommissiningcustomer();
                div_invoice.Visible = false;
                div_warranty.Visible = false;
                CheckBox2.Checked = true;
                div_chk_next_comm_date.Visible = true;
            }
            else if (CheckBox1.Checked == true)
            {
                complaintdetails.Visible = true;
                comdetails.Visible = true;
                complaintrdb.Visible = true;
                Fieldset1.Visible = true;
                ddlccode.Focus();
                clear();
                bind_complaint_list();
                gv_add_multiple_product.Visible = false;
                div_invoice.Visible = false;
                div_warranty.Visible = false;
            }
            else if (CheckBox2.Checked == true)
            {
                complaintdetails.Visible = false;
                comdetails.Visible = false;
                complaintrdb.Visible = false;
                Fieldset1.Visible = false;
                clear();
                ddlcustnm.Focus();
                gv_add_multiple_product.Visible = false;
                bindcommissiningcustomer();
                div_invoice.Visible = false;
                div_warranty.Visible = false;
                div_chk_next_comm_date.Visible = true;
            }
            else if (CheckBox3.Checked == true)
            {
                complaintdetails.Visible = false;
                comdetails.Visible = false;
                complaintrdb.Visible = false;
                Fieldset1.Visible = false;
                clear();
                bindAMCcustomer();
                ddlcustnm.Focus();
                gv_add_multiple_product.Visible = true;
                div_invoice.Visible = false;
                div_warranty.Visible = false;
            }
            else if (CheckBox4.Checked == true)
            {

                complaintdetails.Visible = false;
                comdetails.Visible = false;
                complaintrdb.Visible = false;
                Fieldset1.Visible = false;
                div_warranty.Visible = true;
                div_invoice.Visible = false;
                clear();
                ddlcustnm.Focus();
                gv_add_multiple_product.Visible = true;
                bind_freeservice_customer();
                div_invoice.Visible = false;
                div_warranty.Visible = true;
            }
            else
            {
                complaintdetails.Visible = true;
                comdetails.Visible = true;
                complaintrdb.Visible = true;
                clear();
                ddlccode.Focus();
                bind_complaint_list();
                div_invoice.Visible = false;
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Loads every ClientMaster row of the user into the customer picker after a placeholder; the
    /// list isn't narrowed by employee. With no rows the picker keeps its earlier items.
    /// </summary>
    public void bindcommissiningcustomer()
    {
        try
        {
            DB.Area ds = new DB.Area();
            ds.Areawise(EID, user_id, Type);
            DataTable dt;
            dt = DB.dbconnect.getData("select * from ClientMaster where user_id=" + user_id + "  ");
            if (dt.Rows.Count > 0)
            {
                ddlcustnm.Items.Clear();
                ddlcustnm.Items.Insert(0, new ListItem("-Select Customer-"));
                ddlcustnm.DataSource = dt;
                ddlcustnm.DataValueField = "cid";
                ddlcustnm.DataTextField = "CName";
                ddlcustnm.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Lists customers with open invoices: normally only invoices linked to this employee in
    /// Free_service (inner join), or with SpecificFunction every open invoice of the user (left
    /// join). With no rows, the normal branch leaves just the placeholder while the
    /// SpecificFunction branch keeps the old items.
    /// </summary>
    public void bind_freeservice_customer()
    {
        try
        {
            DB.Area ds = new DB.Area();
            ds.Areawise(EID, user_id, Type);
            if (service_Access != "SpecificFunction")
            {

                DataTable dt = DB.dbconnect.getData("select distinct d.cid,CrName  from DebtorsMaster d left join payment p on p.Rowid=d.Rowid inner join Free_service a on d.Rowid=a.Invoiceid where d.user_id=" + user_id + " and flagSeeUpdates=0 and RegionStatus  is NULL  and (status=0 or status is null) and (a.empid ='" + EID + "') and (addedtype is null or addedby='' )    order by CrName asc ");
                if (dt.Rows.Count > 0)
                {
                    ddlcustnm.Items.Clear();
                    ddlcustnm.Items.Insert(0, new ListItem("-Select Customer-"));
                    ddlcustnm.DataSource = dt;
                    ddlcustnm.DataValueField = "cid";
                    ddlcustnm.DataTextField = "CrName";
                    ddlcustnm.DataBind();
                }
                else
                {
                    ddlcustnm.Items.Clear();
                    ddlcustnm.Items.Insert(0, new ListItem("-Select Customer-"));
                }
            }
            else
            {
                
                    DataTable dt = DB.dbconnect.getData("\tselect distinct d.cid,CrName  from DebtorsMaster d left join payment p on p.Rowid=d.Rowid left join Free_service a on d.Rowid=a.Invoiceid where d.user_id=" + user_id + "  and flagSeeUpdates=0 and RegionStatus  is NULL  and (status=0 or status is null) and (addedtype is null or addedby='' )    order by CrName asc ");
                    if (dt.Rows.Count > 0)
                    {
                        ddlcustnm.Items.Clear();
                        ddlcustnm.Items.Insert(0, new ListItem("-Select Customer-"));
                        ddlcustnm.DataSource = dt;
                        ddlcustnm.DataValueField = "cid";
                        ddlcustnm.DataTextField = "CrName";
                        ddlcustnm.DataBind();
                    }
                
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Lists customers that have an AMC_duration row whose contact matches a PersonMaster row. Both
    /// branches run the same query, so service_Access doesn't change the result; with no rows the
    /// picker keeps its items.
    /// </summary>
    public void bindAMCcustomer()
    {
        try
        {
            if (service_Access != "SpecificFunction")
            {
                DataTable ss1 = DB.dbconnect.getData("select distinct cm.CrName, cm.CID from AMC_duration ad inner join  CustomerMaster cm on ad.CID = cm.CID inner join PersonMaster pm on ad.PID = pm.Rowid   where ad.user_id = " + user_id + " ");
                if (ss1.Rows.Count > 0)
                {
                    ddlcustnm.Items.Clear();
                    ddlcustnm.Items.Insert(0, new ListItem("-Select Customer-"));
                    ddlcustnm.DataSource = ss1;
                    ddlcustnm.DataValueField = "CID";
                    ddlcustnm.DataTextField = "CrName";
                    ddlcustnm.DataBind();
                }
            }
            else
            {
                
                    DataTable ss1 = DB.dbconnect.getData("select distinct cm.CrName, cm.CID from AMC_duration ad inner join  CustomerMaster cm on ad.CID = cm.CID inner join PersonMaster pm on ad.PID = pm.Rowid   where ad.user_id = " + user_id + " ");
                    if (ss1.Rows.Count > 0)
                    {
                        ddlcustnm.Items.Clear();
                        ddlcustnm.Items.Insert(0, new ListItem("-Select Customer-"));
                        ddlcustnm.DataSource = ss1;
                        ddlcustnm.DataValueField = "CID";
                        ddlcustnm.DataTextField = "CrName";
                        ddlcustnm.DataBind();
                    }
                
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Fills the invoice picker for the selected customer. Commissioning mode lists open invoices
    /// with DeleStatus still null whose assignment code is this employee's code or blank; warranty
    /// mode lists invoices linked to this employee in Free_service. Other modes leave the picker
    /// untouched.
    /// </summary>
    public void bindinvoicenolist()
    {
        try
        {
            DB.Area ds = new DB.Area();
            ds.Areawise(EID, user_id, Type);
            if (CheckBox2.Checked == true)
            {
                DataTable ss = getDataParam("select distinct Invoice_No,d.Rowid from DebtorsMaster d left join payment p on p.Rowid=d.Rowid left join Add_Multiple_ECode_Debtors1 a on d.Rowid=a.InvoiceRowid where d.user_id=" + user_id + "  and flagSeeUpdates=0 and RegionStatus  is NULL  and (status=0 or status is null)and (a.ECode ='" + show_EmpCode + "' or  a.ECode is null or a.ECode='') and (addedtype is null or addedby='' ) and d.cid = @cid  and d.DeleStatus is null order by Invoice_No asc ", param("@cid", ddlcustnm.SelectedValue));
                if (ss.Rows.Count > 0)
                {
                    div_invoice.Visible = true; 
                    ddl_customers_Invoiceno_list.Items.Clear();
                    ddl_customers_Invoiceno_list.Items.Insert(0, new ListItem("-Select Invoice-"));
                    ddl_customers_Invoiceno_list.DataSource = ss;
                    ddl_customers_Invoiceno_list.DataValueField = "Rowid";
                    ddl_customers_Invoiceno_list.DataTextField = "Invoice_No";
                    ddl_customers_Invoiceno_list.DataBind();
                }
                else
                {
                    // Commissioning mode shows the invoice area even when empty, holding just the
                    // placeholder.
                    div_invoice.Visible = true;
                    ddl_customers_Invoiceno_list.Items.Clear();
                    ddl_customers_Invoiceno_list.Items.Insert(0, new ListItem("-Select Invoice-"));
                }
            }
            else if (CheckBox4.Checked == true)
            {
                DataTable ss = getDataParam("\tselect distinct Invoice_No,d.Rowid from DebtorsMaster d left join payment p on p.Rowid=d.Rowid left join Free_service a on d.Rowid=a.Invoiceid where d.user_id=" + user_id + " and  a.empid='" + EID + "'  and flagSeeUpdates=0 and RegionStatus  is NULL  and (status=0 or status is null) and (a.empid ='" + EID + "') and (addedtype is null or addedby='' )  and d.cid = @cid  order by Invoice_No asc ", param("@cid", ddlcustnm.SelectedValue));
                if (ss.Rows.Count > 0)
                {
                    div_invoice.Visible = true;
                    ddl_customers_Invoiceno_list.Items.Clear();
                    ddl_customers_Invoiceno_list.Items.Insert(0, new ListItem("-Select Invoice-"));
                    ddl_customers_Invoiceno_list.DataSource = ss;
                    ddl_customers_Invoiceno_list.DataValueField = "Rowid";
                    ddl_customers_Invoiceno_list.DataTextField = "Invoice_No";
                    ddl_customers_Invoiceno_list.DataBind();
                }
                else
                {
                    ddl_customers_Invoiceno_list.Items.Clear();
                    ddl_customers_Invoiceno_list.Items.Insert(0, new ListItem("-Select Invoice-"));
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Narrows the invoice picker to the invoice named in the query string. In commissioning mode
    /// the list holds only that invoice, with no placeholder, so it becomes the selected value used
    /// on submit; in warranty mode the argument isn't used and the list is built from the selected
    /// customer.
    /// </summary>
    public void bindinvoiceno_list(string invoiceno)
    {
        try
        {
            DB.Area ds = new DB.Area();
            ds.Areawise(EID, user_id, Type);
            if (CheckBox2.Checked == true)
            {
                DataTable ss = getDataParam(" select distinct Invoice_No,d.Rowid from DebtorsMaster d left join payment p on p.Rowid=d.Rowid inner join Add_Multiple_ECode_Debtors1 a on d.Rowid = a.InvoiceRowid where d.user_id = " + user_id + "  and d.Rowid = @invoiceno  order by Invoice_No asc ", param("@invoiceno", invoiceno));
                if (ss.Rows.Count > 0)
                {
                    div_invoice.Visible = true;
                    ddl_customers_Invoiceno_list.Items.Clear();
                    ddl_customers_Invoiceno_list.DataSource = ss;
                    ddl_customers_Invoiceno_list.DataValueField = "Rowid";
                    ddl_customers_Invoiceno_list.DataTextField = "Invoice_No";
                    ddl_customers_Invoiceno_list.DataBind();
                }
            }
            else if (CheckBox4.Checked == true)
            {
                DataTable ss = getDataParam("\tselect distinct Invoice_No,d.Rowid from DebtorsMaster d left join payment p on p.Rowid=d.Rowid left join Free_service a on d.Rowid=a.Invoiceid where d.user_id=" + user_id + " and  a.empid='" + EID + "'  and flagSeeUpdates=0 and RegionStatus  is NULL  and (status=0 or status is null) and (a.empid ='" + EID + "') and (addedtype is null or addedby='' )  and d.cid = @cid  order by Invoice_No asc ", param("@cid", ddlcustnm.SelectedValue));
                if (ss.Rows.Count > 0)
                {
                    div_invoice.Visible = true;
                    ddl_customers_Invoiceno_list.Items.Clear();
                    ddl_customers_Invoiceno_list.Items.Insert(0, new ListItem("-Select Invoice-"));
                    ddl_customers_Invoiceno_list.DataSource = ss;
                    ddl_customers_Invoiceno_list.DataValueField = "Rowid";
                    ddl_customers_Invoiceno_list.DataTextField = "Invoice_No";
                    ddl_customers_Invoiceno_list.DataBind();
                }
                else
                {
                    ddl_customers_Invoiceno_list.Items.Clear();
                    ddl_customers_Invoiceno_list.Items.Insert(0, new ListItem("-Select Invoice-"));
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Rebuilds CurrentTable from the selected invoice's items: a blank row 0 and then one row per
    /// item, numbered from 1, with the model name in Column2. Example: an invoice with two items
    /// gives the rows blank, (1, first model), (2, second model), so the submit check for more than
    /// one row passes. An invoice without items binds a table with no columns or rows.
    /// </summary>
    public void bindgrid()
    {
        try
        {
            if (CheckBox2.Checked == true)
            {
                string invoiceno = "";
                // In commissioning mode a Freeservice invoice from the query string takes the
                // place of the picker's value.
                if (Request.QueryString["Freeservice"] != null)
                {
                    invoiceno = Request.QueryString["Freeservice"];
                }
                else
                {
                   invoiceno = ddl_customers_Invoiceno_list.SelectedValue;

                }

                if (invoiceno != "" && invoiceno != null)
                {
                    DataTable dd = getDataParam("select pm.[Model Name] as modelname,invoice_id from invoice_mul_items eqm inner join ProductMaster pm on pm.PID = eqm.pid where invoice_id = @invoiceno  and user_id = " + user_id + "", param("@invoiceno", invoiceno));
                    int i = 0;
                    DataTable dt = new DataTable();
                    if (dd.Rows.Count > 0)
                    {
                          
                        DataRow dr = null;
                        dt.Columns.Add(new DataColumn("Column1", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column2", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column3", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column4", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column5", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column6", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column7", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column8", typeof(string)));
                        dr = dt.NewRow();
                        dr["Column1"] = string.Empty;
                        dr["Column2"] = string.Empty;
                        dr["Column3"] = string.Empty;
                        dr["Column4"] = string.Empty;
                        dr["Column5"] = string.Empty;
                        dr["Column6"] = string.Empty;
                        dr["Column7"] = string.Empty;
                        dr["Column8"] = string.Empty;
                        dt.Rows.Add(dr);
                        DataRow dr1 = null;
                        if (dt.Rows.Count > 0)
                        {
                            for (int j = 0; j < dd.Rows.Count; j++)
                            {
      
                                    dr1 = dt.NewRow();
                                    // The int counter is stored as text in the string column, e.g.
                                    // "1".
                                    dr1["Column1"] = (i + 1);
                                    dr1["Column2"] = dd.Rows[j]["modelname"].ToString();
                                    dr1["Column3"] = string.Empty;
                                    dr1["Column4"] = string.Empty;
                                    dr1["Column5"] = string.Empty;
                                    dr1["Column6"] = string.Empty;
                                    dr1["Column7"] = string.Empty;
                                    dr1["Column8"] = string.Empty;
                                    i++;

                                    dt.Rows.Add(dr1);
                               
                             }
                        }

                   
                    }
                    
                    // The new table replaces CurrentTable before binding, so AddNewRowToGrid and
                    // the submit paths read the same rows that are shown.
                    ViewState["CurrentTable"] = dt;
                    gv_add_multiple_product.DataSource = dt;
                    gv_add_multiple_product.DataBind();
                    gv_add_multiple_product.Visible = true;
                    SetPreviousData();
                }
            }
            else if (CheckBox4.Checked == true)
            {
                string invoiceno = ddl_customers_Invoiceno_list.SelectedValue;
                if (invoiceno != "" && invoiceno != null)
                {
                    // Warranty mode builds the same layout with seven columns instead of eight.
                    DataTable dd = getDataParam("select invoice_id, pm.[Model Name] as modelname  from invoice_mul_items eqm inner join ProductMaster pm on pm.PID = eqm.pid where invoice_id = @invoiceno  and user_id = " + user_id + "", param("@invoiceno", invoiceno));
                    int i = 0;
                    DataTable dt = new DataTable();
                    if (dd.Rows.Count > 0)
                    {
                        DataRow dr = null;
                        dt.Columns.Add(new DataColumn("Column1", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column2", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column3", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column4", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column5", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column6", typeof(string)));
                        dt.Columns.Add(new DataColumn("Column7", typeof(string)));
                        dr = dt.NewRow();
                        dr["Column1"] = string.Empty;
                        dr["Column2"] = string.Empty;
                        dr["Column3"] = string.Empty;
                        dr["Column4"] = string.Empty;
                        dr["Column5"] = string.Empty;
                        dr["Column6"] = string.Empty;
                        dr["Column7"] = string.Empty;
                        dt.Rows.Add(dr);
                        DataRow dr1 = null;
                        if (dt.Rows.Count > 0)
                        {
                            for (int j = 0; j < dd.Rows.Count; j++)
                            {

                                dr1 = dt.NewRow();
                                dr1["Column1"] = (i + 1);
                                dr1["Column2"] = dd.Rows[j]["modelname"].ToString();
                                dr1["Column3"] = string.Empty;
                                dr1["Column4"] = string.Empty;
                                dr1["Column5"] = string.Empty;
                                dr1["Column6"] = string.Empty;
                                dr1["Column7"] = string.Empty;
                                i++;

                                dt.Rows.Add(dr1);

                            }
                        }


                    }

                    ViewState["CurrentTable"] = dt;
                    gv_add_multiple_product.DataSource = dt;
                    gv_add_multiple_product.DataBind();
                    gv_add_multiple_product.Visible = true;
                    SetPreviousData();
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Removes the table row one past the grid index, e.g. grid row 0 removes table row 1, stores
    /// the table back and rebinds. A missing CurrentTable leaves dt null and the catch logs the
    /// failure.
    /// </summary>
    protected void gv_add_multiple_product_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        try
        {
            int rowindex = e.RowIndex;
            DataTable dt = ViewState["CurrentTable"] as DataTable;
            dt.Rows[rowindex + 1].Delete();
            ViewState["CurrentTable"] = dt;
            gv_add_multiple_product.DataSource = dt;
            gv_add_multiple_product.DataBind(); 
            SetPreviousData();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Rebinds the grid from CurrentTable without putting typed values back.
    /// </summary>
    protected void BindGrid()
    {
        gv_add_multiple_product.DataSource = ViewState["CurrentTable"] as DataTable;
        gv_add_multiple_product.DataBind(); 
    }

    /// <summary>
    /// Passes a file name whose extension, compared in lower case, is one of the listed document or
    /// image types, e.g. "Visit.PDF" passes; a name without an extension gives "" and fails. On
    /// failure it also sets lblmessage, so callers need not.
    /// </summary>
    private bool letterfile(string name)
    {
        if (new[] { ".pdf", ".doc", ".docx", ".txt", ".jpg", ".jpeg", ".png", ".gif" }.Contains(System.IO.Path.GetExtension(name).ToLower()))
        {
            return true;
        }
        lblmessage.Text = "Please attach the letter as a PDF, Word, text or image file";
        return false;
    }
    /// <summary>
    /// Replaces null with an empty string, so a missing session or picker value is sent as "" and
    /// the command never lacks a value for the parameter.
    /// </summary>
    private static SqlParameter param(string name, object val)
    {
        return new SqlParameter(name, val ?? "");
    }
    /// <summary>
    /// Runs a parameterised query into a new DataTable on a connection of its own; Fill opens and
    /// closes that connection itself. Callers build fresh parameters with param on each call, since
    /// an SqlParameter can belong to only one command.
    /// </summary>
    private DataTable getDataParam(string query, params SqlParameter[] parameters)
    {
        DataTable dt = new DataTable();
        using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString))
        {
            SqlCommand cmd = new SqlCommand(query, con);
            cmd.Parameters.AddRange(parameters);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(dt);
        }
        return dt;
    }
    /// <summary>
    /// Returns the first column of the first row as text; no rows and a NULL value both come back
    /// as "".
    /// </summary>
    private string ExecScalParam(string query, params SqlParameter[] parameters)
    {
        using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString))
        {
            SqlCommand cmd = new SqlCommand(query, con);
            cmd.Parameters.AddRange(parameters);
            con.Open();
            return Convert.ToString(cmd.ExecuteScalar());
        }
    }
    /// <summary>
    /// Runs one statement on a connection of its own, so each update commits on its own, apart from
    /// the stored-procedure insert and from the other updates of the same submit.
    /// </summary>
    private void ExecuteNonQueryParam(string query, params SqlParameter[] parameters)
    {
        using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString))
        {
            SqlCommand cmd = new SqlCommand(query, con);
            cmd.Parameters.AddRange(parameters);
            con.Open();
            cmd.ExecuteNonQuery();
        }
    }
}
#endregion
