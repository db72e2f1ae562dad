/*
 * Lists a user's non-deleted debtor invoices in GridView3 with a footer total, and lets the user
 * edit an invoice or close it with a chosen reason. Page_Load picks the data set from the query
 * string. It shows either every invoice, or only invoices with an assignment row whose sendflag is
 * 1, after which those flags are reset to 0. Edits write DebtorsMaster through RunCommand, then
 * add or delete rows in Add_Multiple_ECode_Debtors1; new assignments get sendflag 1, which is what
 * the notification view reads. The close flow spans two postbacks: lnkclose_Click stores the
 * invoice id in HiddenField_close and opens a modal, and btn_yes_delete_close_Click reads it back
 * and runs the close procedure.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Web.UI.DataVisualization.Charting;
using Microsoft.Reporting.WebForms;




public partial class html_ShowPending : System.Web.UI.Page
{
    /// <summary>
    /// Shared table reused by bind_enquiry_end_status and GridView3_RowEditing; bindnotification
    /// and bindgridview3 declare their own local dt, so they leave this field untouched.
    /// </summary>
    public System.Data.DataTable dt;
    SqlDataReader dr;
    SqlCommand cmd;
    /// <summary>
    /// One connection object shared by update_debtors_ref__close and GridView3_RowUpdating. Each
    /// sets ConnectionString before opening, since the two use different connection strings, and
    /// SqlConnection only allows that change while the connection is closed.
    /// </summary>
    SqlConnection cn = new SqlConnection();
    public string EID;
    public string EArea;
    public string Type;
    public string sss;
    public string sss1;
    public string dropcustnm;
    public string custid;
    public string invoice;
    public string service_Access;
    /// <summary>
    /// Page fields are not kept between requests, so Page_Load sets this on first load and on
    /// postback; event handlers run after Page_Load and see the session's user id.
    /// </summary>
    int User_id;
    Int32 sub_srno_print = 1;
    private static int total_ass_days;
    public string prid;
    string p_id = "";
    string check_pre_sub_id = "";
    char ch1 = 'A';
    public string state;
    public int empid;
    private string sdate;
    private string endate;
    string s;
    private DateTime sdatedd;
    private DateTime enddate;
    string designation;
    /// <summary>
    /// Holds an invoice Rowid only within one request; between the close link and the confirm
    /// button the value travels in HiddenField_close.
    /// </summary>
    string report_id = "";
    public string show_plan = "";
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                // Redirects only when both session keys are missing; if Admin is set but User_id
                // is not, the parse below throws and the outer catch logs it.
                if (Session["Admin"] == null && Session["User_id"] == null)
                {
                    Response.Redirect("~/index.aspx");
                }


                designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Session["EID"].ToString());

                User_id = Int32.Parse(Session["User_id"].ToString());
                // empid stays 0 unless both Admin and EID are in session, and the sendflag updates
                // below then match EID = 0.
                if (Session["Admin"] != null && Session["EID"] != null)
                {
                    empid = Convert.ToInt32(Session["EID"].ToString());
                }
                // Due-date view: hides column 11 and binds every invoice. Then, if any
                // DebtorsMaster row has a Payment row with the same Rowid whose received payment
                // equals its amount, this user's assignment flags for empid are cleared.
                if (Request.QueryString["showdue"] == "Showduedate")
                {
                    GridView3.Columns[11].Visible = false;
                    bindgridview3();
                    try
                    {
                        System.Data.DataTable dt = dbconnect.getData("SELECT amount from DebtorsMaster d inner join Payment p on d.Rowid=p.Rowid and d.Amount=p.Received_Paymen");
                        if (dt.Rows.Count > 0)
                        {
                            dbconnect.ExecuteNonQuery("update Add_Multiple_ECode_Debtors1 set sendflag = 0 where User_id = " + User_id + " and EID = " + empid + " ");
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.write(ex);
                    }
                }
                // Notification view: bindnotification runs before the reset because it selects
                // only sendflag = 1 rows; resetting first would leave it nothing to show, and
                // after the reset a later visit lists none of them.
                if (Request.QueryString["showremark"] == "ShowInvoice")
                {
                    GridView3.Columns[11].Visible = false;
                    bindnotification();                   
                    try
                    {
                        dbconnect.ExecuteNonQuery("update Add_Multiple_ECode_Debtors1 set sendflag = 0 where User_id = " + User_id + " and EID = " + empid + " ");
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.write(ex);
                    }
                }
                // Binds the full list for every request except the notification view, so in the
                // due-date view the grid is bound a second time here.
                if (Request.QueryString["showremark"] != "ShowInvoice") bindgridview3();
            }
            else User_id = Int32.Parse(Session["User_id"].ToString());
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Uses the same column list as bindgridview3, with followup_count fixed at 0 and Balance
    /// copied from Amount, so both can fill GridView3. The inner join limits it to invoices having
    /// an assignment row with sendflag = 1, giving one grid row per such assignment row.
    /// </summary>
    protected void bindnotification()
    {
        try
        {
            System.Data.DataTable dt = dbconnect.getData("select d.Rowid, Invoice_No, (SELECT[dbo].[ufsFormat](invoice_date_var, 'dd Mmm yyyy')) as invoice_date_var, CrName, person, pono, Crstate, Amount, Remarkbyadmin, cid, payment_terms, pdf_url, Amount as Balance, d.EmpName, Invoice_Advance_Received, 0 as followup_count " +
                " from DebtorsMaster d " +
                " inner join Add_Multiple_ECode_Debtors1 ad on d.Rowid = ad.InvoiceRowid " +
                "where d.user_id = " + User_id + " and ad.sendflag = 1 and d.DeleStatus is null order by invoice_date_var desc");
            if (dt.Rows.Count > 0)
            {
                GridView3.Visible = true;
                GridView3.DataSource = dt;
                string TotalCount = dt.Rows.Count + " records found.";
                GridView3.DataBind();

                object sumObject;
                // Compute sums Amount over every row of the table, not just the visible page: rows
                // of 100, 250 and 50 give 400, which add_thousand formats for the footer label.
                sumObject = dt.Compute("Sum(Amount)", "");
                GridViewRow footerRow = GridView3.FooterRow;
                Label lbl_total_invoice_value = (Label)footerRow.FindControl("lbl_total_invoice_value");
                lbl_total_invoice_value.Text = Add_Thousand.add_thousand(sumObject.ToString());
            }
            else
            {
                // With no rows the grid is hidden and the footer total is not set.
                GridView3.Visible = false;
            }
            
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds every non-deleted invoice of the user, ordered by invoice_date_var, with
    /// followup_count counted per invoice from Payment_follow_up. Paging, cancel, close and update
    /// handlers all call this to rebuild the grid from the database.
    /// </summary>
    protected void bindgridview3()
    {
        try
        {

            System.Data.DataTable dt = dbconnect.getData("select d.Rowid, Invoice_No, (SELECT[dbo].[ufsFormat](invoice_date_var, 'dd Mmm yyyy')) as invoice_date_var, CrName, person, pono, Crstate," +
                "Amount, Remarkbyadmin, cid, payment_terms, pdf_url, Amount as Balance, d.EmpName, Invoice_Advance_Received, (SELECT count(followup_id) from Payment_follow_up where user_id = d.user_id and payment_Rowid = d.Rowid) as followup_count  from DebtorsMaster d where user_id = " + User_id + " " +
                "  and d.DeleStatus is null order by invoice_date_var desc");
            if (dt.Rows.Count > 0)
            {
                GridView3.Visible = true;
                GridView3.DataSource = dt;
                string TotalCount = dt.Rows.Count + " records found.";
                GridView3.DataBind();

                object sumObject;
                // Same footer total as in bindnotification, taken over all listed invoices.
                sumObject = dt.Compute("Sum(Amount)", "");
                GridViewRow footerRow = GridView3.FooterRow;
                Label lbl_total_invoice_value = (Label)footerRow.FindControl("lbl_total_invoice_value");
                lbl_total_invoice_value.Text = Add_Thousand.add_thousand(sumObject.ToString());
            }
            else
            {
                GridView3.Visible = false;
            }
            
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Fills the reason list, then copies the clicked link's CommandArgument into HiddenField_close
    /// so the confirm button, handled on a later postback, knows which invoice to close.
    /// </summary>
    protected void lnkclose_Click(object sender, EventArgs e)
    {
        try
        {
            bind_enquiry_end_status();
            LinkButton lnk_enquiry_active = (LinkButton)sender;
            report_id = lnk_enquiry_active.CommandArgument;
            HiddenField_close.Value = report_id;
            ModalPopupExtender_delete_close.Show();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Rebuilds ddl_delete_close_reason from sp_bind_dropdown_enquiry_end_status for this user with
    /// status value 5. When the procedure returns no rows, only the -Select- item remains and
    /// lbl_no_tour_msg asks the user to fill the reason master.
    /// </summary>
    public void bind_enquiry_end_status()
    {
        try
        {


            ddl_delete_close_reason.Items.Clear();
            ddl_delete_close_reason.Items.Insert(0, new ListItem("-Select-"));

            SqlDataAdapter da;
            da = new SqlDataAdapter("sp_bind_dropdown_enquiry_end_status", dbconnect.getConnection());
            da.SelectCommand.CommandType = CommandType.StoredProcedure;
            // AddWithValue receives the SqlDbType enum as its value, which the Value assignment
            // replaces at once, so the parameter carries User_id; the next line works the same way
            // with 5.
            da.SelectCommand.Parameters.AddWithValue("@user_id", SqlDbType.Int).Value = User_id;
            da.SelectCommand.Parameters.AddWithValue("@status_Value", SqlDbType.Int).Value = 5;
            dt = new System.Data.DataTable();
            da.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                lbl_no_tour_msg.Text = "";
                ddl_delete_close_reason.DataTextField = "status_desc";
                ddl_delete_close_reason.DataValueField = "status_id";
                ddl_delete_close_reason.DataSource = dt;
                ddl_delete_close_reason.DataBind();
            }
            else
            {
                lbl_no_tour_msg.Text = "Please go to enquiry/Quotation end status master.  And fill reason.";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void btn_yes_delete_close_Click(object sender, EventArgs e)
    {
        try
        {
            // Reads the id back from the hidden field, since report_id set in lnkclose_Click did
            // not survive the postback.
            report_id = HiddenField_close.Value;
            // The reason's display text, not its status_id value, is sent as db_no.
            update_debtors_ref__close(report_id, ddl_delete_close_reason.SelectedItem.Text);
            lbldeb1.Visible = true;
            lbldeb1.Text = "Selected Record close successfully";
            bindgridview3();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    #region Update_enquiry_confirmed_ref
    /// <summary>
    /// Runs sp_update_Debtors_close_ref for the user's invoice. Errors are logged and not rethrown,
    /// so btn_yes_delete_close_Click goes on to its message and rebind.
    /// </summary>
    public void update_debtors_ref__close(string debtors_Rowid, string db_no)
    {
        try
        {
            cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
            SqlCommand cmd = new SqlCommand("sp_update_Debtors_close_ref", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@user_id", SqlDbType.BigInt).Value = User_id;
            cmd.Parameters.Add("@db_id", SqlDbType.VarChar).Value = debtors_Rowid;
            cmd.Parameters.Add("@db_no", SqlDbType.VarChar).Value = db_no;
            cn.Open();
            cmd.ExecuteNonQuery();
            cn.Close();

        }
        catch (Exception ex)
        {
            // Close is also called in finally; closing an already closed SqlConnection has no
            // effect.
            cn.Close();
            ErrorLog.write(ex);
        }
        finally
        {
            cn.Close();
        }
    }
    #endregion
    protected void btn_no_delete_close_Click(object sender, EventArgs e)
    {
        ModalPopupExtender_delete_close.Hide();
    }




    protected void GridView3_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {

    }

    protected void GridView3_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The grid keeps no data between requests, so a page change requeries the full list and
        // shows the page at NewPageIndex.
        GridView3.PageIndex = e.NewPageIndex;
        bindgridview3();
    }
    protected void GridView3_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Header, footer and pager rows have RowIndex -1; only data rows go on.
        if (e.Row.RowIndex <= -1)
        {
            return;
        }
        try
        {
            Label lblAmount01;
            // Separate try, so a failure formatting the amount is logged and the PDF link handling
            // below still runs.
            try
            {
                lblAmount01 = (Label)e.Row.FindControl("lblAmount01");
                lblAmount01.Text = Add_Thousand.add_thousand(lblAmount01.Text);
            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
            }
            HyperLink hyperlnk = (HyperLink)e.Row.FindControl("hyper_pdflink");
            Label lbl_pdf = (Label)e.Row.FindControl("lbl_pdf");
            LinkButton lnk_customer = (LinkButton)e.Row.FindControl("lnkCustomer_Name_enquiry");
            // Three cases from lbl_pdf: empty text hides the PDF link and leaves the customer link
            // as it was; the text null hides the PDF link but shows the customer link; any other
            // text shows both.
            if (lbl_pdf.Text != "")
            {
                if (lbl_pdf.Text != "null")
                {
                    hyperlnk.Visible = true;
                    lnk_customer.Visible = true;
                }
                else
                {
                    hyperlnk.Visible = false;
                    lnk_customer.Visible = true;
                }
            }
            else
            {
                hyperlnk.Visible = false;

            }


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }


    /// <summary>
    /// Runs a parameterized query on dbconnect's connection; Fill opens the connection if it is
    /// closed and returns it to that state afterwards, so callers need not open it.
    /// </summary>
    private static DataTable GetData(string query, params SqlParameter[] parameters)
    {
        DataTable table = new DataTable();
        using (SqlDataAdapter da = new SqlDataAdapter(query, dbconnect.getConnection()))
        {
            da.SelectCommand.Parameters.AddRange(parameters);
            da.Fill(table);
        }
        return table;
    }

    /// <summary>
    /// Executes a non-query through the adapter's SelectCommand and returns the affected row count.
    /// It opens the connection only when it was not open and closes only what it opened, so a
    /// connection already open at the call stays open.
    /// </summary>
    private static int RunCommand(string query, params SqlParameter[] parameters)
    {
        using (SqlDataAdapter da = new SqlDataAdapter(query, dbconnect.getConnection()))
        {
            SqlCommand command = da.SelectCommand;
            command.Parameters.AddRange(parameters);
            bool opened = command.Connection.State != ConnectionState.Open;
            if (opened)
            {
                command.Connection.Open();
            }
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                if (opened)
                {
                    command.Connection.Close();
                }
            }
        }
    }

    protected void GridView3_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        lbl_delete_msg.Text = "";
        // Leaving edit mode needs a rebind so the row renders from its item template again.
        GridView3.EditIndex = -1;
        bindgridview3();
    }
    protected void GridView3_RowEditing(object sender, GridViewEditEventArgs e)
    {
        try
        {
            lbl_delete_msg.Text = "";
            GridView3.EditIndex = e.NewEditIndex;
            // The item-template labels are read before the rebind; after bindgridview3 runs with
            // EditIndex set, GridView3.Rows holds the rebuilt edit row instead.
            Label lblCrCity01 = (Label)GridView3.Rows[e.NewEditIndex].FindControl("lblCrCity01");
            Label lblCrName01 = (Label)GridView3.Rows[e.NewEditIndex].FindControl("lblCrName01");
            Label lblcid = (Label)GridView3.Rows[e.NewEditIndex].FindControl("lblcid1");
            string state = lblCrCity01.Text;
            // Only after this rebind do the edit controls looked up below exist in the row.
            bindgridview3();
            GridViewRow row = GridView3.Rows[e.NewEditIndex];
            Label lblinvoiceno = row.FindControl("lblinvoiceRowid") as Label;
            Label lblEmpname = row.FindControl("lblEmpname") as Label;
            DropDownList ddlstate = row.FindControl("ddlstate") as DropDownList;
            DropDownList ddlcname = row.FindControl("ddlcname") as DropDownList;
            TextBox txtcname = row.FindControl("txtcname") as TextBox;
            TextBox txtamount01 = row.FindControl("txtamount12") as TextBox;
            CheckBoxList ddl_enquiry_employee_update = row.FindControl("ddl_enquiry_employee_update") as CheckBoxList;
            string enqamt01 = txtamount01.Text;
            // Drops the last two characters of the amount text, e.g. 12345 becomes 123. Text
            // shorter than two characters makes Substring throw, and the outer catch logs it with
            // the grid already in edit mode.
            string enqamtNew01 = enqamt01.Substring(0, enqamt01.Length - 2);
            txtamount01.Text = enqamtNew01;
            if (ddlstate != null)
            {
                dt = dbconnect.getData("select distinct s.StateName,s.StateId from States s " +
"inner join DomesticState ds on ds.StateId=s.StateId inner join  DomesticDistrict dd on dd.SID=ds.StateId" +
" inner join Cities c on c.DistrictId=dd.DistrictId  where   ds.User_Id=" + User_id + "");
                ddlstate.ClearSelection();
                ddlstate.Items.Clear();
                ddlstate.AppendDataBoundItems = true;
                // The row's current state text is inserted first and selected;
                // AppendDataBoundItems keeps it when the user's states are bound after it, so that
                // state can also appear again in the bound list.
                ddlstate.Items.Insert(0, new ListItem(state));

                ddlstate.SelectedIndex = 0;
                ddlstate.DataValueField = "StateId";
                ddlstate.DataTextField = "StateName";
                ddlstate.DataSource = dt;
                ddlstate.DataBind();
            }
            else
            {
                ddlcname.Visible = false;
                txtcname.Visible = true;
            }
            // A cid other than 0 means the customer came from ClientMaster, so a dropdown is shown
            // with the current name and cid as its first, selected item; with no clients the
            // free-text box is shown instead.
            if (lblcid.Text != "0")
            {
                ddlcname.Visible = true;
                txtcname.Visible = false;
                System.Data.DataTable dcln = dbconnect.getData("select CName,CID from ClientMaster where user_id = " + User_id);
                if (dcln.Rows.Count > 0)
                {
                    ddlcname.ClearSelection();
                    ddlcname.Items.Clear();
                    ddlcname.AppendDataBoundItems = true;
                    ddlcname.Items.Insert(0, new ListItem(lblCrName01.Text, lblcid.Text));

                    ddlcname.SelectedIndex = 0;
                    ddlcname.DataSource = dcln;
                    ddlcname.DataTextField = "CName";
                    ddlcname.DataValueField = "CID";
                    ddlcname.DataBind();
                }
                else
                {
                    ddlcname.Visible = false;
                    txtcname.Visible = true;
                }
                // Assigned employee codes are appended with no separator after trimming trailing
                // commas; a checkbox is ticked when its value occurs anywhere in that combined
                // string.
                string Ecode = "";
                DataTable empcd = GetData("select distinct e.EName,e.ECode from Add_Multiple_ECode_Debtors1 a left join EmployeeMaster e on e.EID=a.EID where InvoiceRowid=@InvoiceRowid and e.user_id=" + User_id + "",
                    new SqlParameter("@InvoiceRowid", lblinvoiceno.Text));
                if (empcd.Rows.Count > 0)
                {
                    foreach (DataRow dr in empcd.Rows)
                    {
                        string code = dr["ECode"].ToString();
                        Ecode = Ecode + code.TrimEnd(',');
                    }
                }
                for (int i = 0; i < ddl_enquiry_employee_update.Items.Count; i++)
                {
                    if (Ecode.Contains(ddl_enquiry_employee_update.Items[i].Value))
                    {
                        ddl_enquiry_employee_update.Items[i].Selected = true;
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
    /// Saves an edited row: first the DebtorsMaster fields, then the employee assignments, both
    /// driven by the same checkbox list; finally it leaves edit mode and rebinds.
    /// </summary>
    protected void GridView3_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            string Invoice_no = ((TextBox)GridView3.Rows[e.RowIndex].FindControl("txtinvoice12")).Text;
            DropDownList ddlstate = (DropDownList)GridView3.Rows[e.RowIndex].FindControl("ddlstate");
            string txtamount12 = ((TextBox)GridView3.Rows[e.RowIndex].FindControl("txtamount12")).Text;
            string txtremark11 = ((TextBox)GridView3.Rows[e.RowIndex].FindControl("txtremark11")).Text;
            string client_id = ((Label)GridView3.Rows[e.RowIndex].FindControl("lblcid")).Text;
            string rowid = ((Label)GridView3.Rows[e.RowIndex].FindControl("lblRowid01")).Text;
            CheckBoxList ddl_enquiry_employee_update = (CheckBoxList)GridView3.Rows[e.RowIndex].FindControl("ddl_enquiry_employee_update");
            // The edit template's lblcid decides the customer source: a ClientMaster selection, or
            // free text stored with cid 0.
            if (client_id != "0")
            {
                DropDownList ddlcname1 = (DropDownList)GridView3.Rows[e.RowIndex].FindControl("ddlcname");
                dropcustnm = ddlcname1.SelectedItem.Text;
                custid = ddlcname1.SelectedItem.Value;
            }
            else
            {
                TextBox txtcname1 = (TextBox)GridView3.Rows[e.RowIndex].FindControl("txtcname");
                dropcustnm = txtcname1.Text;
                custid = "0";

            }
            string employee_name = "";
            string Ename = "";
            foreach (ListItem li in ddl_enquiry_employee_update.Items)
            {
                if (li.Selected == true)
                {
                    employee_name = li.Text;
                    Ename = Ename + employee_name + ',' + ' ';
                }
            }
            // Selected names are joined with a comma and space: A and B build "A, B, ", the space
            // trim gives "A, B," and the comma trim gives "A, B"; with none selected EmpName is
            // empty.
            Ename = Ename.TrimEnd(' ');
            Ename = Ename.TrimEnd(',');
            string update = "update DebtorsMaster set Invoice_No = @Invoice_No, CrName = @CrName,cid = @cid,Amount = @Amount" +
                ",Remarkbyadmin = @Remarkbyadmin,Crstate = @Crstate,EmpName=@EmpName where user_id = @user_id and Rowid = @Rowid";
            // Parameterized update limited to the user's own Rowid; values are passed as strings
            // and SQL Server converts them to the column types.
            RunCommand(update,
                new SqlParameter("@Invoice_No", Invoice_no),
                new SqlParameter("@CrName", dropcustnm),
                new SqlParameter("@cid", custid),
                new SqlParameter("@Amount", txtamount12),
                new SqlParameter("@Remarkbyadmin", txtremark11),
                new SqlParameter("@Crstate", ddlstate.SelectedItem.Text),
                new SqlParameter("@EmpName", Ename),
                new SqlParameter("@user_id", User_id.ToString()),
                new SqlParameter("@Rowid", rowid));
            string EmpCode = "";
            // Codes already assigned to this invoice, joined the same way as in
            // GridView3_RowEditing; the add and delete checks below test membership with Contains
            // on this string.
            DataTable empcd = GetData("select Eid,ecode from Add_Multiple_ECode_Debtors1 where InvoiceRowid=@InvoiceRowid and USER_ID=" + User_id + "",
                new SqlParameter("@InvoiceRowid", rowid));
            if (empcd.Rows.Count > 0)
            {
                foreach (DataRow dr in empcd.Rows)
                {
                    string code = dr["ecode"].ToString();
                    EmpCode = EmpCode + code.TrimEnd(',');
                }
            }

            foreach (ListItem li in ddl_enquiry_employee_update.Items)
            {
                string uservalue = "";
                string EID = "";
                if (li.Selected == true)
                {
                    string userName = li.Text;
                    uservalue = li.Value;
                    // A ticked employee not yet assigned is added through
                    // Sp_Add_Multiple_Ecode_Debtors with sendflag 1, which makes the invoice
                    // appear in bindnotification's list.
                    if (!EmpCode.Contains(uservalue))
                    {
                        DataTable eidTable = GetData("select EID from employeemaster where ECode=@ECode and user_id=" + User_id + "",
                            new SqlParameter("@ECode", uservalue));
                        EID = eidTable.Rows.Count > 0 ? eidTable.Rows[0][0].ToString() : "";
                        // An employee no longer found is skipped, as on the Debtors page, so the
                        // other assignees are still saved.
                        if (EID == "") continue;
                        SqlCommand cmd = null;
                        // The shared cn is pointed at a different connection string from the one
                        // update_debtors_ref__close uses, and only then opened.
                        cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                        cmd = new SqlCommand("Sp_Add_Multiple_Ecode_Debtors", cn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@InvoiceRowid", SqlDbType.Int).Value = rowid;
                        cmd.Parameters.Add("@EID", SqlDbType.Int).Value = EID;
                        cmd.Parameters.Add("@ECode", SqlDbType.VarChar).Value = uservalue;
                        cmd.Parameters.Add("@User_id", SqlDbType.Int).Value = User_id;
                        cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = 1;
                        cn.Open();
                        cmd.ExecuteNonQuery();
                        cn.Close();

                    }
                }
                else
                {
                    uservalue = li.Value;
                    // An unticked employee whose code is in the assigned list has that invoice's
                    // assignment row for the code deleted.
                    if (EmpCode.Contains(uservalue))
                    {
                        string query1 = "delete from Add_Multiple_ECode_Debtors1 where InvoiceRowid=@InvoiceRowid and ECode=@ECode";
                        cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                        cn.Open();
                        SqlCommand delete_cmd = new SqlCommand(query1, cn);
                        delete_cmd.Parameters.AddWithValue("@InvoiceRowid", rowid);
                        delete_cmd.Parameters.AddWithValue("@ECode", uservalue);
                        SqlDataAdapter sda = new SqlDataAdapter(delete_cmd);
                        delete_cmd.ExecuteNonQuery();
                        cn.Close();
                    }
                }
            }
            lbl_delete_msg.Text = "Record Updated successfully.";
            // EditIndex -1 plus the rebind returns the row to display mode showing the saved
            // values.
            GridView3.EditIndex = -1;
            bindgridview3();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }







}
