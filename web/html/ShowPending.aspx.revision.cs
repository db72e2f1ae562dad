/*
 * Code-behind for a page that lists the signed-in user's debtor invoices in GridView3, lets the
 * user edit an invoice's fields and assigned employees, and lets the user close an invoice with a
 * chosen reason. Page_Load picks which list to bind from the query string. Editing runs
 * RowEditing, which fills the edit controls, and then RowUpdating, which writes DebtorsMaster,
 * brings the Add_Multiple_ECode_Debtors1 rows in line with the checked employees, and rebinds.
 * Closing runs lnkclose_Click, which fills the reason list, keeps the row id in HiddenField_close
 * and opens the modal, and then btn_yes_delete_close_Click, which calls the close procedure. Every
 * query is scoped by the User_id field, which is set from the session on each request.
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

public partial class html_ShowPending : System.Web.UI.Page
{
    /// <summary>
    /// Used only by the DebtorsMaster update in RowUpdating, which opens it and closes it in a
    /// finally block.
    /// </summary>
    public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    /// <summary>
    /// Shared by update_debtors_ref__close and the employee sync loop in RowUpdating. Each of them
    /// sets its connection string just before opening, and the two use different configuration
    /// keys.
    /// </summary>
    SqlConnection cn = new SqlConnection();
    int sub_srno_print = 1;
    private string p_id = "";
    private string check_pre_sub_id = "";
    private char ch1 = 'A';

    public DataTable dt;
    SqlDataReader dr;
    SqlDataAdapter adt;
    SqlCommand cmd;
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
    /// User_id is read from Session["User_id"] on every request, including postbacks, and every
    /// query uses it. user_id is filled only on the first load, to set hf_user_id.
    /// </summary>
    private int User_id;
    private int user_id;
    private static int total_ass_days;


    public string prid;
    public string state;

    /// <summary>
    /// Set only when both the Admin and EID session values exist. Otherwise it stays 0, and the
    /// sendflag updates in Page_Load then match EID = 0.
    /// </summary>
    public int empid;
    private string sdate;
    private string endate;
    string s;
    private DateTime sdatedd;
    private DateTime enddate;
    /// <summary>
    /// A new page instance handles each request, so this field does not survive until the confirm
    /// click. lnkclose_Click therefore also stores the id in HiddenField_close.
    /// </summary>
    private string report_id = "";
    private string designation;

    public string show_plan = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                // The redirect happens only when both session values are missing. When Admin is
                // set without User_id, the parse below fails and the catch at the end logs the
                // error.
                if ((Session["Admin"] == null) && (Session["User_id"] == null))
                {
                    Response.Redirect("~/index.aspx");
                }

                user_id = int.Parse(Session["User_id"].ToString());

                designation = dbconnect.ExecScal("select Designation from EmployeeMaster where EID=" + Session["EID"].ToString());

                User_id = int.Parse(Session["User_id"].ToString());

                hf_user_id.Value = user_id.ToString();

                if ((Session["Admin"] != null) && (Session["EID"] != null))
                {
                    
                    empid = Convert.ToInt32(Session["EID"].ToString());
                }
                

                // In the due-date view, column 11 is hidden and the full list is bound. If any
                // DebtorsMaster row joins a Payment row on Rowid with an equal amount, sendflag is
                // cleared for this user and employee pair.
                if (Request.QueryString["showdue"] == "Showduedate")
                {
                    GridView3.Columns[11].Visible = false;
                    bindgridview3();

                    try
                    {
                        DataTable dtTotalFullandPartPayment = new DataTable();
                        dtTotalFullandPartPayment = dbconnect.getData("SELECT amount from DebtorsMaster d inner join Payment p on d.Rowid=p.Rowid and d.Amount=p.Received_Paymen");
                        if (dtTotalFullandPartPayment.Rows.Count > 0)
                        {
                            dbconnect.ExecuteNonQuery("update Add_Multiple_ECode_Debtors1 set sendflag = 0 where User_id = "+User_id+" and EID = "+empid+" ");
                        }
                    }
                    catch(Exception ex)
                    {
                        ErrorLog.write(ex);
                    }
                }

                // The notification view binds only the invoices whose assignment row still has
                // sendflag = 1, and then sets sendflag to 0. The grid is bound before the reset,
                // so the current response still shows the flagged rows, but a later visit shows
                // nothing until new assignments set the flag again.
                if (Request.QueryString["showremark"] == "ShowInvoice")
                {
                    GridView3.Columns[11].Visible = false;
                    bindnotification();

                    try
                    {

                        dbconnect.ExecuteNonQuery("update Add_Multiple_ECode_Debtors1 set sendflag = 0 where User_id = "+User_id+" and EID = "+empid+" ");

                    }
                    catch (Exception ex)
                    {
                        ErrorLog.write(ex);
                    }


                }

                // The default list is bound only when neither mode is requested. If both query
                // values are present, both blocks above run and the notification binding, which
                // runs last, is the one that shows.
                if (Request.QueryString["showremark"] != "ShowInvoice" && Request.QueryString["showdue"] != "Showduedate") bindgridview3();


            }
            else User_id = int.Parse(Session["User_id"].ToString());
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

    }

    /// <summary>
    /// Fills the close-reason dropdown from a stored procedure. A placeholder is inserted first,
    /// but DataBind replaces existing items because AppendDataBoundItems is not set, so "-Select-"
    /// stays only when the procedure returns no rows.
    /// </summary>
    public void bind_enquiry_end_status()
    {
        try
        {
            ddl_delete_close_reason.Items.Clear();

            this.ddl_delete_close_reason.Items.Insert(0, new ListItem("-Select-"));

            adt = new SqlDataAdapter("sp_bind_dropdown_enquiry_end_status1", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            // The second argument to AddWithValue is overwritten at once by the Value assignment,
            // so the procedure receives @status_Value = 1.
            adt.SelectCommand.Parameters.AddWithValue("@status_Value", SqlDbType.Int).Value = 1;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                lbl_no_tour_msg.Text = "";
                ddl_delete_close_reason.DataSource = dt;
                ddl_delete_close_reason.DataTextField = "status_desc";
                ddl_delete_close_reason.DataValueField = "status_id";
                ddl_delete_close_reason.DataBind();
            }
            else
            {

                lbl_no_tour_msg.Text = "Please go to enquiry/Quotation end status master.  And fill reason.";
            }
        }
        catch (Exception err)
        {
            ErrorLog.write(err);

        }

    }

    /// <summary>
    /// Binds only invoices that have at least one assignment row with sendflag = 1. The inner join
    /// gives one grid row per matching assignment, so an invoice flagged for two employees appears
    /// twice and its amount is counted twice in the footer total.
    /// </summary>
    protected void bindnotification()
    {
        try
        {
            DataTable dt12 = new DataTable();

            // Amount is also returned as Balance, and followup_count is always 0. The date is
            // formatted by ufsFormat with the 'dd Mmm yyyy' pattern, while bindgridview3 passes
            // 'dd mm yyyy'.
            dt12 = dbconnect.getData("select d.Rowid, Invoice_No, (SELECT[dbo].[ufsFormat](invoice_date_var, 'dd Mmm yyyy')) as invoice_date_var, CrName, person, pono, Crstate, Amount, Remarkbyadmin, cid, payment_terms, pdf_url, Amount as Balance, d.EmpName, Invoice_Advance_Received, 0 as followup_count  from DebtorsMaster d  inner join Add_Multiple_ECode_Debtors1 ad on d.Rowid = ad.InvoiceRowid where d.user_id = " + User_id + " and ad.sendflag = 1 and d.DeleStatus is null order by invoice_date_var desc");


            if (dt12.Rows.Count > 0)
            {
                GridView3.Visible = true;
                GridView3.DataSource = dt12;
                GridView3.DataBind();

                object sumObject;
                // Sums Amount over the whole DataTable, not only the visible page. For example,
                // rows of 1000 and 2500 give 3500, which add_thousand formats for the footer. An
                // empty table never reaches this point, because the else branch hides the grid
                // instead.
                sumObject = dt12.Compute("Sum(Amount)", "");

                // The footer row exists only after DataBind, so the total label is looked up after
                // binding.
                GridViewRow gvr = this.GridView3.FooterRow;
                Label lbl_total_invoice_value = (Label)gvr.FindControl("lbl_total_invoice_value");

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
    /// Binds every invoice of the user that does not have DeleStatus set. Paging, cancel, close,
    /// edit and update all call this to redisplay the grid, so any change to its columns affects
    /// all of those paths.
    /// </summary>
    protected void bindgridview3()
    {
        try
        {

            DataTable dt12 = new DataTable();

            dt12 = dbconnect.getData("select d.Rowid, Invoice_No, (SELECT[dbo].[ufsFormat](invoice_date_var, 'dd mm yyyy')) as invoice_date_var, CrName, person, pono, Crstate,Amount, Remarkbyadmin, cid, payment_terms, pdf_url, Amount as Balance, d.EmpName, Invoice_Advance_Received, 0 as followup_count  from DebtorsMaster d where user_id = " + User_id + "   and d.DeleStatus is null order by invoice_date_var desc");

            if (dt12.Rows.Count > 0)
            {

                GridView3.Visible = true;
                GridView3.DataSource = dt12;
                GridView3.DataBind();
                
                object sumObject;
                sumObject = dt12.Compute("Sum(Amount)", "");

                GridViewRow gvr = this.GridView3.FooterRow;
                Label lbl_total_invoice_value = (Label)gvr.FindControl("lbl_total_invoice_value");
               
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
    /// Each row's close link carries the DebtorsMaster row id in CommandArgument. The reasons are
    /// reloaded before the modal is shown so that the dropdown is filled when the popup renders.
    /// </summary>
    protected void lnkclose_Click(object sender, EventArgs e)
    {
        try
        {
            bind_enquiry_end_status();
            LinkButton lnk = (LinkButton)sender;
            report_id = lnk.CommandArgument.ToString();
            HiddenField_close.Value = report_id;
            ModalPopupExtender_delete_close.Show();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// The row id comes back from the hidden field because fields are reset on each postback. The
    /// reason is passed as the item's text, not its status_id value, so when the placeholder is
    /// still selected, "-Select-" is sent.
    /// </summary>
    protected void btn_yes_delete_close_Click(object sender, EventArgs e)
    {
        try
        {
            report_id = HiddenField_close.Value; 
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

    /// <summary>
    /// Calls sp_update_Debtors_close_ref1 with the row id and the reason text. The connection
    /// string is reassigned on every call because cn is shared with RowUpdating, which may have
    /// pointed it at another database. Calling Close on an already closed SqlConnection raises no
    /// error, so the repeated Close calls are harmless.
    /// </summary>
    public void update_debtors_ref__close(string debtors_Rowid, string db_no)
    {
        try
        {
            cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
            SqlCommand cmd = new SqlCommand("sp_update_Debtors_close_ref1", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@db_id", SqlDbType.VarChar).Value = debtors_Rowid;
            cmd.Parameters.Add("@db_no", SqlDbType.VarChar).Value = db_no;
            cn.Open();
            cmd.ExecuteNonQuery();
            cn.Close();
        }
        catch (Exception e)
        {
            cn.Close();
            ErrorLog.write(e);
        }
        finally
        {
            cn.Close();
        }
    }

    protected void btn_no_delete_close_Click(object sender, EventArgs e)
    {
        ModalPopupExtender_delete_close.Hide();
    }

    /// <summary>
    /// An empty handler still counts as handling the event, so the GridView does not raise its
    /// "event wasn't handled" exception when a Delete command fires.
    /// </summary>
    protected void GridView3_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {

    }
    /// <summary>
    /// The grid is bound through DataSource rather than a data source control, so changing the page
    /// index has no effect until the data is rebound.
    /// </summary>
    protected void GridView3_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        GridView3.PageIndex = e.NewPageIndex;

        bindgridview3();
    }
    protected void GridView3_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // The footer also has a negative RowIndex, so it is skipped along with the header.
        if (e.Row.RowIndex < 0)
        {
            return; // Return for Header Row and are Those are not DataRow
        }

        try
        {
            // Uses a separate try block so that a failure while formatting the amount does not
            // skip the PDF link logic below.
            try
            {
                Label lblcreateddate = (Label)e.Row.FindControl("lblAmount01");

                lblcreateddate.Text = Add_Thousand.add_thousand(lblcreateddate.Text);
            }
            catch (Exception err)
            {
                ErrorLog.write(err);
            }

            {
                HyperLink Hyper_link = (HyperLink)e.Row.FindControl("hyper_pdflink");
                Label lbl_pdf = (Label)e.Row.FindControl("lbl_pdf");
                LinkButton lnkbtn = (LinkButton)e.Row.FindControl("lnkCustomer_Name_enquiry");
                // Three cases apply: an empty text hides the link and leaves the customer button
                // as it is, the literal text "null" hides the link but shows the button, and any
                // other text shows both.
                if (lbl_pdf.Text != "")
                {
                    if (lbl_pdf.Text != "null")
                    {
                        Hyper_link.Visible = true;
                        lnkbtn.Visible = true;
                    }
                    else
                    {
                        Hyper_link.Visible = false;
                        lnkbtn.Visible = true;
                    }
                }
                else
                {
                    Hyper_link.Visible = false;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }


    protected void GridView3_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        lbl_delete_msg.Text = "";
        GridView3.EditIndex = -1;
        bindgridview3();
    }
    /// <summary>
    /// Control values are read from the row in display mode before the rebind. Once bindgridview3
    /// runs with EditIndex set, the row holds the edit-template controls, which are then looked up
    /// from the same index.
    /// </summary>
    protected void GridView3_RowEditing(object sender, GridViewEditEventArgs e)
    {
        try
        {
            lbl_delete_msg.Text = "";
            GridView3.EditIndex = e.NewEditIndex;

            Label lblCrCity01 = (Label)GridView3.Rows[e.NewEditIndex].FindControl("lblCrCity01");

            Label lblCrName = (Label)GridView3.Rows[e.NewEditIndex].FindControl("lblCrName01");

            
                Label lblcid = (Label)GridView3.Rows[e.NewEditIndex].FindControl("lblcid1");

                

                string st = lblCrCity01.Text;

                bindgridview3();

                GridViewRow row = GridView3.Rows[e.NewEditIndex];

                Label lblinvoiceRowid = row.FindControl("lblinvoiceRowid") as Label;

                Label lblEmpname = row.FindControl("lblEmpname") as Label;

                DropDownList ddlstate = row.FindControl("ddlstate") as DropDownList;

                DropDownList ddr = row.FindControl("ddlcname") as DropDownList;
                TextBox txtcname = row.FindControl("txtcname") as TextBox;

                TextBox txtamount = row.FindControl("txtamount12") as TextBox;

                CheckBoxList ddlemp = row.FindControl("ddl_enquiry_employee_update") as CheckBoxList;

                string str = (txtamount.Text);
                // Removes the last two characters of the bound amount, so "12345" becomes "123". A
                // text shorter than two characters makes Substring throw, and the outer catch logs
                // it, which leaves the remaining edit controls unfilled.
                string k = str.Substring(0, str.Length - 2);
                txtamount.Text = k;
                

                if (ddlstate != null)
                {
                    dt = new DataTable();
                    // Lists each state that has at least one city through the DomesticState and
                    // DomesticDistrict joins. distinct keeps a state from repeating once for each
                    // of its cities.
                    dt = dbconnect.getData("select distinct s.StateName,s.StateId from States s inner join DomesticState ds on ds.StateId=s.StateId inner join  DomesticDistrict dd on dd.SID=ds.StateId inner join Cities c on c.DistrictId=dd.DistrictId  ");
                    ddlstate.ClearSelection();
                    ddlstate.Items.Clear();
                    ddlstate.AppendDataBoundItems = true;
                    // The text of lblCrCity01 is inserted as the first, selected item, and
                    // AppendDataBoundItems keeps it in front of the bound states. The current
                    // value therefore shows even if it is not in the list.
                    ddlstate.Items.Insert(0, new ListItem(st));
                    ddlstate.SelectedIndex = 0;
                    ddlstate.DataValueField = "StateId";
                    ddlstate.DataTextField = "StateName";
                    ddlstate.DataSource = dt;
                    ddlstate.DataBind();
                }
                else
                {
                    ddr.Visible = false;
                    txtcname.Visible = true;
                }

                // A customer id of "0" marks a customer entered as free text rather than a
                // ClientMaster record, and RowUpdating writes "0" back in that case. The employee
                // pre-selection below sits inside this block, so free-text rows show no employees
                // checked.
                if (lblcid.Text != "0")
                {
                ddr.Visible = true;
                txtcname.Visible = false;

                DataTable dt = dbconnect.getData("select CName,CID from ClientMaster where user_id = " + User_id);

                if (dt.Rows.Count > 0)
                {
                    ddr.ClearSelection();
                    ddr.Items.Clear();
                    ddr.AppendDataBoundItems = true;
                    // The row's current customer is placed first and selected so that saving
                    // without a change keeps it. The same client can appear again among the bound
                    // items.
                    ddr.Items.Insert(0, new ListItem(lblCrName.Text, lblcid.Text));
                    ddr.SelectedIndex = 0;

                    ddr.DataSource = dt;
                    ddr.DataTextField = "CName";
                    ddr.DataValueField = "CID";
                    ddr.DataBind();
                }
                else
                {
                    ddr.Visible = false;
                    txtcname.Visible = true;
                }

                string assignemp = "";
                SqlParameter pInvoiceRowid = new SqlParameter("@InvoiceRowid", SqlDbType.Int);
                pInvoiceRowid.Value = lblinvoiceRowid.Text;
                SqlParameter pUserId = new SqlParameter("@User_id", SqlDbType.Int);
                pUserId.Value = User_id;
                // The employee codes are wrapped in commas so that matching is exact. For example,
                // codes E1 and E12 give ",E1,,E12,". Checking for ",E1," finds only E1, and ",E2,"
                // matches nothing, even though E2 is part of E12.
                DataTable dtass = getParamData("select distinct e.EName,e.ECode from Add_Multiple_ECode_Debtors1 a left join EmployeeMaster e on e.EID=a.EID where InvoiceRowid=@InvoiceRowid and e.user_id=@User_id", pInvoiceRowid, pUserId);
                if (dtass.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtass.Rows)
                    {
                        string ecode = dr["ECode"].ToString();
                        assignemp += "," + ecode.TrimEnd(',') + ",";
                    }
                }
                // Each checkbox's Value is compared with ECode, so the checkbox list must be bound
                // with employee codes as values.
                for (int i = 0; i < ddlemp.Items.Count; i++)
                {
                    if (assignemp.Contains("," + ddlemp.Items[i].Value + ","))
                    {
                        ddlemp.Items[i].Selected = true;
                    }
                }

                }
            
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void GridView3_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        try
        {
            string invoice = ((TextBox)GridView3.Rows[e.RowIndex].FindControl("txtinvoice12")).Text;
            DropDownList drop = (DropDownList)GridView3.Rows[e.RowIndex].FindControl("ddlstate");

            string Remarkbyadmin = ((TextBox)GridView3.Rows[e.RowIndex].FindControl("txtremark11")).Text;

            // This label's text decides whether the customer comes from the client dropdown (any
            // value other than "0") or from the free-text box, in which case the customer id "0"
            // is written.
            string userid = ((Label)GridView3.Rows[e.RowIndex].FindControl("lblcid")).Text;

            string Amount11 = ((TextBox)GridView3.Rows[e.RowIndex].FindControl("txtamount12")).Text;

            string Rowid = ((Label)GridView3.Rows[e.RowIndex].FindControl("lblRowid01")).Text;

                if (userid != "0")
                {
                var rbl = (DropDownList)GridView3.Rows[e.RowIndex].FindControl("ddlcname");
                dropcustnm = rbl.SelectedItem.Text;
                custid = rbl.SelectedItem.Value;
                }
                else
                {
                   var rbl = (TextBox)GridView3.Rows[e.RowIndex].FindControl("txtcname");
                   dropcustnm = rbl.Text;
                   custid = "0";

               }
            


            string SelectedEmployee = "";
             string TEmp = "";

            CheckBoxList lst = (CheckBoxList)GridView3.Rows[e.RowIndex].FindControl("ddl_enquiry_employee_update");
            foreach (ListItem lItem in lst.Items)
            {
                if (lItem.Selected)
                {
                    TEmp = lItem.Text;
                    SelectedEmployee += TEmp + ',' + ' ';
                }
            }
            string str = SelectedEmployee.TrimEnd(' ');
            SelectedEmployee = str.TrimEnd(',');


            {
               
                 // All edited fields are sent as parameters. Amount is passed as the raw text box
                 // string and Crstate as the selected item's text, so the first item (the current
                 // value) is saved when the state is not changed.
                 string str121 = "update DebtorsMaster set Invoice_No = @Invoice_No, CrName = @CrName,cid = @cid,Amount = @Amount,Remarkbyadmin = @Remarkbyadmin,Crstate = @Crstate where  Rowid = @Rowid";
                 SqlCommand cmdUpdate = new SqlCommand(str121, con);
                 cmdUpdate.Parameters.AddWithValue("@Invoice_No", invoice);
                 // If dropcustnm were null, DBNull is sent instead, because a null parameter value
                 // would not be sent as a SQL NULL.
                 cmdUpdate.Parameters.AddWithValue("@CrName", (object)dropcustnm ?? DBNull.Value);
                 cmdUpdate.Parameters.AddWithValue("@cid", custid);
                 cmdUpdate.Parameters.AddWithValue("@Amount", Amount11);
                 cmdUpdate.Parameters.AddWithValue("@Remarkbyadmin", Remarkbyadmin);
                 cmdUpdate.Parameters.AddWithValue("@Crstate", drop.SelectedItem.Text);
                 cmdUpdate.Parameters.AddWithValue("@Rowid", Rowid);
                 try
                 {
                     con.Open();
                     cmdUpdate.ExecuteNonQuery();
                 }
                 finally
                 {
                     con.Close();
                 }
                
                                // The current assignments are reloaded after the update so that
                                // the loop below compares the checkboxes with what is actually
                                // stored.
                                string assignemp = "";
                                SqlParameter pInvoiceRowid = new SqlParameter("@InvoiceRowid", SqlDbType.Int);
                                pInvoiceRowid.Value = Rowid;
                                SqlParameter pUserId = new SqlParameter("@User_id", SqlDbType.Int);
                                pUserId.Value = User_id;
                                DataTable dtass = getParamData("select Eid,ecode from Add_Multiple_ECode_Debtors1 where InvoiceRowid=@InvoiceRowid and USER_ID=@User_id", pInvoiceRowid, pUserId);
                                if (dtass.Rows.Count > 0)
                                {
                                    foreach (DataRow dr in dtass.Rows)
                                    {
                                        string ecode = dr["ecode"].ToString();
                                        assignemp += "," + ecode.TrimEnd(',') + ",";
                                    }
                                }
                                // Brings the assignment rows in line with the checkboxes. A
                                // checked code with no row is inserted with sendflag = 1, and an
                                // unchecked code that has a row is deleted. Codes that already
                                // match are left alone. For example, with stored ",E1,,E2," and E2
                                // and E3 checked, E3 is inserted and E1 is deleted.
                                foreach (ListItem item in lst.Items)
                                {
                                    string ecode = "";
                                    if (item.Selected)
                                    {

                                        ecode = item.Value;
                                        if (!(assignemp.Contains("," + ecode + ",")))
                                        {
                                        SqlParameter pECode = new SqlParameter("@ECode", SqlDbType.VarChar);
                                        pECode.Value = ecode;
                                        SqlParameter pEmpUserId = new SqlParameter("@User_id", SqlDbType.Int);
                                        pEmpUserId.Value = User_id;
                                        // Looks up the EID for the checked code within the same
                                        // user's employees, and the procedure stores both the EID
                                        // and the code.
                                        DataTable dteid = getParamData("select EID from employeemaster where ECode=@ECode and user_id=@User_id", pECode, pEmpUserId);
                                        string eid = (dteid.Rows.Count > 0) ? dteid.Rows[0][0].ToString() : "";
                                        // This sync uses the garrevex_membConnectionString key,
                                        // not the Project_monitor connection used for the
                                        // DebtorsMaster update above.
                                        cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                                        SqlCommand cmd1 = new SqlCommand("Sp_Add_Multiple_Ecode_Debtors", cn);
                                        cmd1.CommandType = CommandType.StoredProcedure;
                                        cmd1.Parameters.Add("@InvoiceRowid", SqlDbType.Int).Value = Rowid;
                                        cmd1.Parameters.Add("@EID", SqlDbType.Int).Value = eid;
                                        cmd1.Parameters.Add("@ECode", SqlDbType.VarChar).Value = ecode;
                                        cmd1.Parameters.Add("@User_id", SqlDbType.Int).Value = User_id;
                                        cmd1.Parameters.Add("@sendflag", SqlDbType.Int).Value = 1;
                                        cn.Open();
                                        cmd1.ExecuteNonQuery();
                                        cn.Close();
                                        }
                                    }
                                    else
                                    {
                                        ecode = item.Value;
                                        if (assignemp.Contains("," + ecode + ","))
                                        {
                                            string strQuery;
                                            strQuery = "delete from Add_Multiple_ECode_Debtors1 where InvoiceRowid=@InvoiceRowid and ECode=@ECode";

                                            cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                                            cn.Open();
                                            SqlCommand cmd = new SqlCommand(strQuery, cn);
                                            cmd.Parameters.Add("@InvoiceRowid", SqlDbType.Int).Value = Rowid;
                                            cmd.Parameters.Add("@ECode", SqlDbType.VarChar).Value = ecode;
                                            cmd.ExecuteNonQuery();
                                            cn.Close();
                                        }
                                    }
                                }

                // Clearing EditIndex before the rebind returns the row to display mode.
                lbl_delete_msg.Text = "Record Updated successfully.";
                GridView3.EditIndex = -1;
                bindgridview3();
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Runs a parameterized SELECT into a new DataTable. Fill opens the connection if it is closed
    /// and closes it again afterwards.
    /// </summary>
    private DataTable getParamData(string query, params SqlParameter[] parameters)
    {
        DataTable result = new DataTable();
        SqlDataAdapter adp = new SqlDataAdapter(query, dbconnect.getConnection());
        adp.SelectCommand.Parameters.AddRange(parameters);
        adp.Fill(result);
        return result;
    }
   

}
