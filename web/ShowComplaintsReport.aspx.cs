/*
 * Lists service visit reports from fillcompalintreport for the signed-in account and lets the user
 * narrow them by visit type, date range and one dropdown filter at a time, with an export of the
 * grid as an Excel download. On the first request Page_Load checks the session, fills the filter
 * dropdowns, puts the current month's range into hidden fields and binds the grid; on postbacks it
 * only restores EID and Type from ViewState. Each dropdown handler builds an SQL condition
 * fragment, keeps it in ViewState["search_value"] and passes it to bind_complaint_list_grid, which
 * adds the date range held in hf_from_date and hf_todate. Paging, export and month navigation all
 * re-run that bind with the stored fragment. Private fields are reset on every request, so state
 * that must survive a postback lives in hidden fields or ViewState. Three static web methods
 * return small XML result sets to client script after matching the caller's user id against the
 * session.
 */
#pragma warning disable 1591

using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// ShowComplaintsReport class.
/// </summary>
public class ShowComplaintsReport : global::System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// Profile property.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    /// ApplicationInstance property.
    /// </summary>
    protected new System.Web.HttpApplication ApplicationInstance {
        get {
            return ((System.Web.HttpApplication)(this.Context.ApplicationInstance));
        }
    }
    
    /// <summary>
    /// Label23 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label23;
    
    /// <summary>
    /// hf_load_postback_eq_quot_check control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_load_postback_eq_quot_check;
    
    /// <summary>
    /// hf_serch_value control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_serch_value;
    
    /// <summary>
    /// rb_Complaint_report control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RadioButton rb_Complaint_report;
    
    /// <summary>
    /// rb_commissioning_reoprt control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RadioButton rb_commissioning_reoprt;
    
    /// <summary>
    /// rb_AMC_report control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RadioButton rb_AMC_report;
    
    /// <summary>
    /// rb_warranty_service control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RadioButton rb_warranty_service;
    
    /// <summary>
    /// CustomValidator1111 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CustomValidator CustomValidator1111;
    
    /// <summary>
    /// lbl_month_name_year control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lbl_month_name_year;
    
    /// <summary>
    /// ddl_search_value control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList ddl_search_value;
    
    /// <summary>
    /// RequiredFieldValidator3 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
    
    /// <summary>
    /// ddl_Complaint control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList ddl_Complaint;
    
    /// <summary>
    /// ddl_employee_wise_search control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList ddl_employee_wise_search;
    
    /// <summary>
    /// ddlproduct_name control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList ddlproduct_name;
    
    /// <summary>
    /// ddl_customer_name_list control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList ddl_customer_name_list;
    
    /// <summary>
    /// ddl_model_name control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList ddl_model_name;
    
    /// <summary>
    /// txt_from_date_search control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt_from_date_search;
    
    /// <summary>
    /// TextBoxWatermarkExtender2 control.
    /// </summary>
    protected global::AjaxControlToolkit.TextBoxWatermarkExtender TextBoxWatermarkExtender2;
    
    /// <summary>
    /// CalendarExtender8 control.
    /// </summary>
    protected global::AjaxControlToolkit.CalendarExtender CalendarExtender8;
    
    /// <summary>
    /// txt_to_date_search control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt_to_date_search;
    
    /// <summary>
    /// TextBoxWatermarkExtender1 control.
    /// </summary>
    protected global::AjaxControlToolkit.TextBoxWatermarkExtender TextBoxWatermarkExtender1;
    
    /// <summary>
    /// CalendarExtender9 control.
    /// </summary>
    protected global::AjaxControlToolkit.CalendarExtender CalendarExtender9;
    
    /// <summary>
    /// Panel2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Panel Panel2;
    
    /// <summary>
    /// btn_exp1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btn_exp1;
    
    /// <summary>
    /// btnNextWeek control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnNextWeek;
    
    /// <summary>
    /// hf_from_date control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_from_date;
    
    /// <summary>
    /// hf_todate control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_todate;
    
    /// <summary>
    /// hf_date control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_date;
    
    /// <summary>
    /// hf_month_no control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_month_no;
    
    /// <summary>
    /// hf_year_no control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_year_no;
    
    /// <summary>
    /// btn_Previous_week control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btn_Previous_week;
    
    /// <summary>
    /// div_lead_previ_next control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_lead_previ_next;
    
    /// <summary>
    /// lbl_msg_for_end control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lbl_msg_for_end;
    
    /// <summary>
    /// pln_show_Enq_Quo_reoprt control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Panel pln_show_Enq_Quo_reoprt;
    
    /// <summary>
    /// lbl_message control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lbl_message;
    
    /// <summary>
    /// GridView1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.GridView GridView1;
    
    /// <summary>
    /// grd_div control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl grd_div;
    
    /// <summary>
    /// hf_user_id control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_user_id;
    
    /// <summary>
    /// Panel1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Panel Panel1;
    
    /// <summary>
    /// btn_popup21 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btn_popup21;
    
    /// <summary>
    /// model_popup_show_cust_person_info control.
    /// </summary>
    protected global::AjaxControlToolkit.ModalPopupExtender model_popup_show_cust_person_info;
    
    /// <summary>
    /// Label71 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label71;
    
    /// <summary>
    /// lbl_customer_name_val control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lbl_customer_name_val;
    
    /// <summary>
    /// Label1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label1;
    
    /// <summary>
    /// txt_vendorcode control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt_vendorcode;
    
    /// <summary>
    /// Label3 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label3;
    
    /// <summary>
    /// TextBox1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    
    /// <summary>
    /// Label2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label2;
    
    /// <summary>
    /// txt_dept control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt_dept;
    
    /// <summary>
    /// Label4 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label4;
    
    /// <summary>
    /// txt_designation control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt_designation;
    
    /// <summary>
    /// Label5 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label5;
    
    /// <summary>
    /// txt_timein control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt_timein;
    
    /// <summary>
    /// Label6 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label6;
    
    /// <summary>
    /// txt_timeout control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt_timeout;
    
    /// <summary>
    /// Label7 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label7;
    
    /// <summary>
    /// txt_visit control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt_visit;
    
    /// <summary>
    /// Label8 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label Label8;
    
    /// <summary>
    /// txt_remark control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txt_remark;
    
    /// <summary>
    /// lbl_followup_msg control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lbl_followup_msg;
    
    /// <summary>
    /// lbl_enq_quotation_no_date_heading control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lbl_enq_quotation_no_date_heading;
    
    /// <summary>
    /// hf_quotatio_enquiry_lead_id control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_quotatio_enquiry_lead_id;
    
    /// <summary>
    /// HiddenField1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
    
    /// <summary>
    /// follwup_update_submit control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl follwup_update_submit;
    
    /// <summary>
    /// pnlCrDetails control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Panel pnlCrDetails;
    
    /// <summary>
    /// hf_total_row_count control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_total_row_count;
    
    /// <summary>
    /// hf_selecttype control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_selecttype;
    
    /// <summary>
    /// hf_complaint control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_complaint;
    
    /// <summary>
    /// hf_commissioning control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_commissioning;
    
    /// <summary>
    /// hf_amc control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hf_amc;

    /// <summary>
    /// Shared scratch table that the bind methods reassign; nothing depends on its contents after
    /// the method that filled it returns.
    /// </summary>
    private DataTable dt;
    /// <summary>
    /// Read from the session in Page_Load on every request. Page_Load runs before control event
    /// handlers, so every handler and bind method sees this value.
    /// </summary>
    private int user_id;
    /// <summary>
    /// Used only while the first request sets up the default month range; on postbacks the month
    /// comes from hf_month_no and hf_year_no instead.
    /// </summary>
    private int current_month;
    private int current_year;
    /// <summary>
    /// Set by bind_customer_name_list from EmployeeMaster.type for the signed-in admin name and
    /// used there to drop one search option.
    /// </summary>
    public string type1;
    /// <summary>
    /// Employee id and employee type for the signed-in login. They are loaded on the first request
    /// and restored from ViewState on each postback, because these fields start empty on every
    /// request.
    /// </summary>
    public string EID;
    public string Type;
    private employee emp = new employee();
    /// <summary>
    /// Range strings built by bind_reoprt_monthwise_lead; they only feed the hidden fields and do
    /// not outlive one request.
    /// </summary>
    private string start_date = "";
    private string to_date = "";
    /// <summary>
    /// Used after a successful bind to clear the notification kind that matches the page query
    /// string.
    /// </summary>
    private AddNotifications antf = new AddNotifications();

    /// <summary>
    /// Doubles every single quote so the value can sit inside a quoted SQL string literal, for
    /// example O'Neil becomes O''Neil; a null value gives an empty string. It is applied only to
    /// values placed between quotes, not to numbers concatenated directly.
    /// </summary>
    private static string sql_text(string value)
    {
        return value == null ? "" : value.Replace("'", "''");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Setup runs only on the first GET. Postbacks keep the dropdown contents and grid
            // state through view state, so rebinding them here would wipe the user's selections.
            if (!IsPostBack)
            {
                // The redirect happens only when both session keys are missing; with just one of
                // them present the code continues.
                if (Session["Admin"] == null && Session["User_id"] == null)
                {
                    Response.Redirect("~/index.aspx");
                }
                // If User_id is missing, ToString throws and the catch below logs it, which leaves
                // the rest of the first-load setup undone.
                user_id = int.Parse(Session["User_id"].ToString());
                hf_user_id.Value = user_id.ToString();
                hf_load_postback_eq_quot_check.Value = "Load";
                // All of these binds filter by user_id, so they must run after it is set above.
                bind_Complaint_failure_reason();
                emp.bind_Employee_list_eid_ddl(ddl_employee_wise_search, user_id.ToString());
                // The placeholder goes in at index 0 after binding, so the real employees start at
                // index 1.
                ddl_employee_wise_search.Items.Insert(0, new ListItem("-Select Employee-"));
                binddropdown();
                bind_customer_name_list();

                current_month = DateTime.Now.Month;
                current_year = DateTime.Now.Year;
                // The month is not zero-padded, so month 3 gives "01-3-" followed by the year. SQL
                // Server's style 103 reads it day first, which matches this layout.
                hf_from_date.Value = "01-" + current_month + "-" + current_year;
                // The default range runs from the first of the current month up to today, in
                // dd-MM-yyyy form so that style 103 parses it as day-month-year.
                hf_todate.Value = DateTime.Now.ToString("dd-MM-yyyy");
                hf_year_no.Value = Convert.ToString(DateTime.Now.Year);
                // Stored unpadded on purpose: btnNextWeek_Click compares this value with
                // Convert.ToString(DateTime.Now.Month) to detect the current month.
                hf_month_no.Value = Convert.ToString(DateTime.Now.Month);
                string month_name = find_month(current_month.ToString());
                lbl_month_name_year.Text = month_name + " " + current_year;

                // Finds the employee whose login matches the AdminSignin row named by
                // Session["RowId"] for this account. A missing RowId throws here and the catch
                // logs it.
                DataTable employee_data = dbconnect.getData("select e.eid,e.EName,e.Type from EmployeeMaster e inner join AdminSignin as a on a.Username=e.EUname and a.rowid='" + sql_text(Session["RowId"].ToString()) + "' and a.user_id=" + user_id);
                if (employee_data.Rows.Count > 0)
                {
                    // Every pass reads row 0, so EID and Type always come from the first matching
                    // row, and they stay null when nothing matches.
                    foreach (DataRow row in employee_data.Rows)
                    {
                        EID = employee_data.Rows[0]["eid"].ToString();
                        Type = employee_data.Rows[0]["Type"].ToString();
                    }
                }
                // Kept in ViewState so that postbacks can restore them, since
                // bind_complaint_list_grid needs both values on every request.
                ViewState["EID"] = EID;
                ViewState["Type"] = Type;
                // A notification link can open the page on a specific report kind. The matching
                // radio and hf_selecttype are set before the first bind, so the grid query and the
                // column visibility both follow that kind.
                if (Request.QueryString["page"] == "addedshow_amc")
                {
                    rb_Complaint_report.Checked = false;
                    rb_AMC_report.Checked = true;
                    hf_selecttype.Value = "AMC";
                }
                else if (Request.QueryString["page"] == "addedshow_service_c")
                {
                    rb_Complaint_report.Checked = false;
                    rb_commissioning_reoprt.Checked = true;
                    hf_selecttype.Value = "Commissioning";
                }
                else if (Request.QueryString["page"] == "addedshow_service")
                {
                    rb_Complaint_report.Checked = false;
                    rb_warranty_service.Checked = true;
                    hf_selecttype.Value = "Warranty Service";
                }
                // An empty fragment makes the grid filter on the default date range only.
                bind_complaint_list_grid("");
            }
            else
            {
                // Convert.ToString turns a missing ViewState entry into an empty string instead of
                // null.
                EID = Convert.ToString(ViewState["EID"]);
                Type = Convert.ToString(ViewState["Type"]);
            }
            user_id = int.Parse(Session["User_id"].ToString());
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Fills the customer filter with the distinct company names that appear in this account's
    /// reports. It also removes one option from the search-type list for accounts of type "E".
    /// </summary>
    public void bind_customer_name_list()
    {
        try
        {
            // DISTINCT applies to the pair of trimmed and raw name, so names that differ only by
            // surrounding spaces still give separate rows. The unnamed trimmed column is selected
            // but not bound.
            dt = dbconnect.getData(" select  distinct Ltrim(RTRIM(companynm)),companynm  from complaintform where user_id=" + user_id);
            if (dt.Rows.Count > 0)
            {
                // Items are cleared and refilled only when rows exist; otherwise the markup's
                // items stay as they are.
                ddl_customer_name_list.Items.Clear();
                ddl_customer_name_list.DataValueField = "companynm";
                ddl_customer_name_list.DataTextField = "companynm";
                ddl_customer_name_list.DataSource = dt;
                ddl_customer_name_list.DataBind();
                ddl_customer_name_list.Items.Insert(0, new ListItem("-Select Customer-"));
            }
            // Looks up the type by the Admin session name. If Admin is null or no row matches, the
            // code throws here, the catch logs it, and the customer list stays bound without the
            // removal below.
            DataTable type_data = dbconnect.getData("select type from EmployeeMaster where EUname = '" + sql_text(Session["Admin"].ToString()) + "' and user_id = '" + user_id + "'");
            type1 = type_data.Rows[0]["type"].ToString();
            if (type1 == "E")
            {
                // RemoveAt(5) depends on ddl_search_value having at least six items, all coming
                // from the markup; with fewer items it throws and the catch logs it.
                ddl_search_value.Items.RemoveAt(5);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Fills the failure-reason filter with the distinct failure values for this account, followed
    /// by a placeholder at index 0.
    /// </summary>
    public void bind_Complaint_failure_reason()
    {
        try
        {
            dt = dbconnect.getData(" select distinct failure from failurelist where user_id=" + user_id);
            if (dt.Rows.Count > 0)
            {
                ddl_Complaint.Items.Clear();
                ddl_Complaint.DataValueField = "failure";
                ddl_Complaint.DataTextField = "failure";
                ddl_Complaint.DataSource = dt;
                ddl_Complaint.DataBind();
                ddl_Complaint.Items.Insert(0, new ListItem("-Select Failure Reasons-"));
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Fills the product filter with this account's distinct product names in ascending order.
    /// </summary>
    protected void binddropdown()
    {
        try
        {
            DataTable products = dbconnect.getData("select DISTINCT [Product_Name] from ProductMaster where user_id = '" + user_id + "' order by [Product_Name] asc");
            if (products.Rows.Count > 0 && products.Rows.ToString() != null)
            {
                ddlproduct_name.Items.Clear();
                ddlproduct_name.DataSource = products;
                // No DataValueField is set, so each item's Value falls back to its Text. That is
                // why ddlproduct_name_SelectedIndexChanged can filter on SelectedItem.Value.
                ddlproduct_name.DataTextField = "Product_Name";
                ddlproduct_name.DataBind();
                ddlproduct_name.Items.Insert(0, new ListItem("-Select Product-"));
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Loads the grid with reports of the selected visit type. search_value is an SQL fragment that
    /// begins with "and", or is empty. The result also drives the row count in hf_total_row_count,
    /// the master-page message, the column visibility and the notification clearing.
    /// </summary>
    public void bind_complaint_list_grid(string search_value)
    {
        try
        {
            // An empty fragment becomes just the date-range condition. With a non-empty fragment
            // the range is added only when both hidden dates are set, so the dropdown filter works
            // alone when either date is empty.
            if (search_value == "")
            {
                // convert(datetime, ..., 103) reads the hidden strings day first, so "01-3-..." or
                // "31/12/..." from the month navigation both mean day, then month.
                search_value = "   and (attenddate between  (SELECT convert(datetime, '" + sql_text(hf_from_date.Value) + "', 103)as d )  and  (SELECT convert(datetime, '" + sql_text(hf_todate.Value) + "', 103)as d ))  ";
            }
            else if (hf_from_date.Value != "" && hf_todate.Value != "")
            {
                // For example the employee filter "and fc.EID='7'" becomes that condition followed
                // by the same between clause on attenddate.
                search_value = search_value + "   and (attenddate between  (SELECT convert(datetime, '" + sql_text(hf_from_date.Value) + "', 103)as d )  and  (SELECT convert(datetime, '" + sql_text(hf_todate.Value) + "', 103)as d ))  ";
            }

            dt = new DataTable();
            string visit_type = "";
            // The radios are checked in this order, and the first checked one decides. When none
            // is checked visit_type stays empty and the query matches only rows whose visittype is
            // an empty string.
            if (rb_Complaint_report.Checked)
            {
                visit_type = "Breakdown";
            }
            else if (rb_commissioning_reoprt.Checked)
            {
                visit_type = "Commissioning";
            }
            else if (rb_AMC_report.Checked)
            {
                visit_type = "AMC";
            }
            else if (rb_warranty_service.Checked)
            {
                visit_type = "Warranty Service";
            }

            // Type "E" limits the grid to the employee's own reports, and this check comes before
            // the query-string branches, so for those users the page parameter never changes the
            // query.
            if (Type == "E")
            {
                dt = dbconnect.getData("Select  fillid,complaintnm,customernm,custname,CONVERT(VARCHAR(11),registerdate, 106) AS  registerdate,CONVERT(VARCHAR(11),attenddate, 106) AS attenddate,pname,modelnm,warranty,siteproblem,collectletter,area,charges,quantity,state,solution,sitecondition,days,address,uploadpath,invoice,Nextdate,em.EName,fc.department, fc.designation,fc.industrytype,fc.vendorcode,fc.timein, fc.timeout, fc.remark, fc.visittype from fillcompalintreport fc inner join EmployeeMaster em on em.EID=fc.EID  where fc.visittype = '" + visit_type + "' and fc.EID =  " + EID + " and fc.user_id=" + user_id + " " + search_value + " order by attenddate desc");
            }
            else if (Request.QueryString["page"] != null)
            {
                if (Request.QueryString["page"] == "addedshow_c")
                {
                    dt = dbconnect.getData("Select distinct fillid, complaintnm, customernm, custname, CONVERT(VARCHAR(11), registerdate, 106) AS  registerdate, CONVERT(VARCHAR(11), attenddate, 106) AS attenddate, pname, modelnm, warranty, siteproblem, collectletter, area, charges, quantity, state, solution, sitecondition, days, address, uploadpath, invoice, Nextdate, em.EName, fc.department, fc.designation, fc.industrytype, fc.vendorcode, fc.timein, fc.timeout, fc.remark, fc.visittype, fc.invoicerowid from fillcompalintreport fc inner join EmployeeMaster em on em.EID = fc.EID inner join Add_Multiple_notificaions_fillreport am on am.Rowid = fc.fillid where fc.visittype = '" + visit_type + "' and fc.user_id = " + user_id + "   and am.sendflag = 1 and am.EID = " + EID + " order by attenddate desc");
                }
                else if (Request.QueryString["page"] == "editedshow")
                {
                    dt = dbconnect.getData("Select distinct fillid, complaintnm, customernm, custname, CONVERT(VARCHAR(11), registerdate, 106) AS  registerdate, CONVERT(VARCHAR(11), attenddate, 106) AS attenddate, pname, modelnm, warranty, siteproblem, collectletter, area, charges, quantity, state, solution, sitecondition, days, address, uploadpath, invoice, Nextdate, em.EName, fc.department, fc.designation, fc.industrytype, fc.vendorcode, fc.timein, fc.timeout, fc.remark, fc.visittype, fc.invoicerowid from fillcompalintreport fc inner join EmployeeMaster em on em.EID = fc.EID inner join Add_Multiple_notificaions_fillreport am on am.Rowid = fc.fillid where fc.visittype = '" + visit_type + "' and fc.user_id = " + user_id + "   and am.sendflag = 2 and am.EID = " + EID + " order by attenddate desc");
                }
                else if (Request.QueryString["page"] == "deletedshow")
                {
                    dt = dbconnect.getData("Select distinct fillid, complaintnm, customernm, custname, CONVERT(VARCHAR(11), registerdate, 106) AS  registerdate, CONVERT(VARCHAR(11), attenddate, 106) AS attenddate, pname, modelnm, warranty, siteproblem, collectletter, area, charges, quantity, state, solution, sitecondition, days, address, uploadpath, invoice, Nextdate, em.EName, fc.department, fc.designation, fc.industrytype, fc.vendorcode, fc.timein, fc.timeout, fc.remark, fc.visittype, fc.invoicerowid from fillcompalintreport fc inner join EmployeeMaster em on em.EID = fc.EID inner join Add_Multiple_notificaions_fillreport am on am.Rowid = fc.fillid where fc.visittype = '" + visit_type + "' and fc.user_id = " + user_id + "   and am.sendflag = 3 and am.EID = " + EID + " order by attenddate desc");
                }
                else if (Request.QueryString["page"] == "addedshow_amc")
                {
                    dt = dbconnect.getData("Select distinct fillid, complaintnm, customernm, custname, CONVERT(VARCHAR(11), registerdate, 106) AS  registerdate, CONVERT(VARCHAR(11), attenddate, 106) AS attenddate, pname, modelnm, warranty, siteproblem, collectletter, area, charges, quantity, state, solution, sitecondition, days, address, uploadpath, invoice, Nextdate, em.EName, fc.department, fc.designation, fc.industrytype, fc.vendorcode, fc.timein, fc.timeout, fc.remark, fc.visittype, fc.invoicerowid from fillcompalintreport fc inner join EmployeeMaster em on em.EID = fc.EID inner join Add_Multiple_notificaions_amcreport am on am.Rowid = fc.fillid where fc.visittype = '" + visit_type + "' and fc.user_id = " + user_id + "   and am.sendflag = 1 and am.EID = " + EID + " order by attenddate desc");
                }
                else if (Request.QueryString["page"] == "addedshow_service_c")
                {
                    // Unlike the three branches above, the commissioning and warranty-service
                    // branches filter by sendflag and account only, not by the notification's EID.
                    dt = dbconnect.getData("Select distinct fillid,complaintnm,customernm,custname,CONVERT(VARCHAR(11),registerdate, 106) AS  registerdate,CONVERT(VARCHAR(11),attenddate, 106) AS attenddate,pname,modelnm,warranty,siteproblem,collectletter,area,charges,quantity,state,solution,sitecondition,days,address,uploadpath,invoice,Nextdate,em.EName,fc.department, fc.designation,fc.industrytype,fc.vendorcode,fc.timein, fc.timeout, fc.remark, fc.visittype, fc.invoicerowid from fillcompalintreport fc inner join EmployeeMaster em on em.EID=fc.EID inner join Add_Multiple_notificaions_Commissionreport ac on ac.Rowid = fc.fillid where fc.visittype = '" + visit_type + "' and fc.user_id=" + user_id + "    and ac.sendflag = 1 order by attenddate desc");
                }
                else if (Request.QueryString["page"] == "addedshow_service")
                {
                    dt = dbconnect.getData("Select distinct fillid,complaintnm,customernm,custname,CONVERT(VARCHAR(11),registerdate, 106) AS  registerdate,CONVERT(VARCHAR(11),attenddate, 106) AS attenddate,pname,modelnm,warranty,siteproblem,collectletter,area,charges,quantity,state,solution,sitecondition,days,address,uploadpath,invoice,Nextdate,em.EName,fc.department, fc.designation,fc.industrytype,fc.vendorcode,fc.timein, fc.timeout, fc.remark, fc.visittype, fc.invoicerowid from fillcompalintreport fc inner join EmployeeMaster em on em.EID=fc.EID inner join Add_Multiple_notificaions_Freeservicereport ac on ac.Rowid = fc.fillid where fc.visittype = '" + visit_type + "' and fc.user_id=" + user_id + "    and ac.sendflag = 1 order by attenddate desc");
                }
            }
            else
            {
                // Without a page parameter, a non-"E" user sees every employee's reports for the
                // account, narrowed by the fragment and the date range.
                dt = dbconnect.getData("Select distinct fillid,complaintnm,customernm,custname,CONVERT(VARCHAR(11),registerdate, 106) AS  registerdate,CONVERT(VARCHAR(11),attenddate, 106) AS attenddate,pname,modelnm,warranty,siteproblem,collectletter,area,charges,quantity,state,solution,sitecondition,days,address,uploadpath,invoice,Nextdate,em.EName,fc.department, fc.designation,fc.industrytype,fc.vendorcode,fc.timein, fc.timeout, fc.remark, fc.visittype, fc.invoicerowid from fillcompalintreport fc inner join EmployeeMaster em on em.EID=fc.EID  where fc.visittype = '" + visit_type + "' and fc.user_id=" + user_id + " " + search_value + " order by attenddate desc");
            }

            // btn_exp1_Click reads this count on a later postback to decide whether there is
            // anything to export.
            hf_total_row_count.Value = dt.Rows.Count.ToString();
            lbl_msg_for_end.Text = "";
            if (dt.Rows.Count > 0)
            {
                lbl_message.Text = "";
                // Resets the master message box before the count message is set below.
                mastermessage("", "");
                btn_exp1.Visible = true;
                GridView1.Visible = true;
                GridView1.DataSource = dt;
                GridView1.DataBind();
                // For example 5 rows give "5 records found.", shown through mastermessage as a
                // success message.
                string count_message = dt.Rows.Count + " records found.";
                mastermessage(count_message, "");
                hf_total_row_count.Value = dt.Rows.Count.ToString();

                // Columns 1 and 5 to 15 are hidden for Commissioning and AMC and shown again for
                // Complaint. Warranty Service matches no branch, so the columns keep whatever
                // visibility GridView restored from view state.
                if (hf_selecttype.Value == "Commissioning")
                {
                    GridView1.Columns[1].Visible = false;
                    GridView1.Columns[5].Visible = false;
                    GridView1.Columns[6].Visible = false;
                    GridView1.Columns[7].Visible = false;
                    GridView1.Columns[8].Visible = false;
                    GridView1.Columns[9].Visible = false;
                    GridView1.Columns[10].Visible = false;
                    GridView1.Columns[11].Visible = false;
                    GridView1.Columns[12].Visible = false;
                    GridView1.Columns[13].Visible = false;
                    GridView1.Columns[14].Visible = false;
                    GridView1.Columns[15].Visible = false;
                }
                else if (hf_selecttype.Value == "AMC")
                {
                    GridView1.Columns[1].Visible = false;
                    GridView1.Columns[5].Visible = false;
                    GridView1.Columns[6].Visible = false;
                    GridView1.Columns[7].Visible = false;
                    GridView1.Columns[8].Visible = false;
                    GridView1.Columns[9].Visible = false;
                    GridView1.Columns[10].Visible = false;
                    GridView1.Columns[11].Visible = false;
                    GridView1.Columns[12].Visible = false;
                    GridView1.Columns[13].Visible = false;
                    GridView1.Columns[14].Visible = false;
                    GridView1.Columns[15].Visible = false;
                }
                else if (hf_selecttype.Value == "Complaint")
                {
                    GridView1.Columns[1].Visible = true;
                    GridView1.Columns[5].Visible = true;
                    GridView1.Columns[6].Visible = true;
                    GridView1.Columns[7].Visible = true;
                    GridView1.Columns[8].Visible = true;
                    GridView1.Columns[9].Visible = true;
                    GridView1.Columns[10].Visible = true;
                    GridView1.Columns[11].Visible = true;
                    GridView1.Columns[12].Visible = true;
                    GridView1.Columns[13].Visible = true;
                    GridView1.Columns[14].Visible = true;
                    GridView1.Columns[15].Visible = true;
                }

                // Notifications are cleared only after rows were found. Each clear has its own try
                // so that a failure there is logged without losing the grid that is already bound.
                if (Request.QueryString["page"] == "addedshow_service_c")
                {
                    try
                    {
                        antf.notificationclear(user_id, EID, "Commissioningreportclear_a");
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.write(ex);
                    }
                }
                else if (Request.QueryString["page"] == "addedshow_amc")
                {
                    try
                    {
                        antf.notificationclear(user_id, EID, "FillAMCReportclear_a");
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.write(ex);
                    }
                }
                else if (Request.QueryString["page"] == "addedshow_service")
                {
                    try
                    {
                        antf.notificationclear(user_id, EID, "Freeservicereportclear_a");
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.write(ex);
                    }
                }
                else if (Request.QueryString["page"] == "addedshow_c")
                {
                    try
                    {
                        antf.notificationclear(user_id, EID, "FillComplaintReportclear_a");
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.write(ex);
                    }
                }
            }
            else
            {
                // The empty-result path reports through the error side of mastermessage and hides
                // the grid, while btn_exp1 keeps its earlier visibility.
                string no_records = "No Records Found.";
                mastermessage("", no_records);
                GridView1.Visible = false;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// hf_selecttype is set before the bind because the bind reads it to choose column visibility.
    /// The empty fragment drops any dropdown filter for this bind, but ViewState["search_value"] is
    /// left as it was, so later paging, export or month changes apply it again.
    /// </summary>
    protected void rb_Complaint_CheckedChanged(object sender, EventArgs e)
    {
        // The complaint view shows all of the optional columns, so its grid container scrolls
        // horizontally.
        hf_selecttype.Value = "Complaint";
        bind_complaint_list_grid("");
        grd_div.Style["overflow-x"] = "scroll";
        clearselection();
    }

    protected void rb_commissioning_CheckedChanged(object sender, EventArgs e)
    {
        hf_selecttype.Value = "Commissioning";
        bind_complaint_list_grid("");
        // Attributes.Remove only affects a plain attribute named overflow-x. The style entry set
        // on the next step is what controls the container.
        grd_div.Attributes.Remove("overflow-x");
        grd_div.Style["overflow-x"] = "hidden";
        clearselection();
    }

    protected void rb_AMC_CheckedChanged(object sender, EventArgs e)
    {
        hf_selecttype.Value = "AMC";
        bind_complaint_list_grid("");
        grd_div.Style["overflow-x"] = "hidden";
        clearselection();
    }

    /// <summary>
    /// Unlike the other radios, this one leaves the container's overflow style as the previous
    /// request set it.
    /// </summary>
    protected void rb_warranty_service_CheckedChanged(object sender, EventArgs e)
    {
        hf_selecttype.Value = "Warranty Service";
        bind_complaint_list_grid("");
        clearselection();
    }

    /// <summary>
    /// Only resets the dropdown selections on screen; it neither touches the stored search fragment
    /// nor rebinds.
    /// </summary>
    public void clearselection()
    {
        ddl_search_value.ClearSelection();
        ddl_customer_name_list.ClearSelection();
        ddlproduct_name.ClearSelection();
        ddl_model_name.ClearSelection();
        ddl_Complaint.ClearSelection();
        ddl_employee_wise_search.ClearSelection();
    }

    protected void txt_from_date_search_TextChanged(object sender, EventArgs e)
    {
        try
        {
            // Both boxes must hold a real value, meaning neither empty nor equal to its
            // placeholder text, before the range is taken over. Otherwise the change is ignored
            // and the previous range stays.
            if (txt_from_date_search.Text != "From date" && txt_from_date_search.Text != "" && txt_to_date_search.Text != "To Date" && txt_to_date_search.Text != "")
            {
                hf_from_date.Value = txt_from_date_search.Text;
                hf_todate.Value = txt_to_date_search.Text;
                // The empty fragment means the new range is applied without the current dropdown
                // filter.
                bind_complaint_list_grid("");
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void txt_to_date_search_TextChanged(object sender, EventArgs e)
    {
        try
        {
            if (txt_from_date_search.Text != "From date" && txt_from_date_search.Text != "" && txt_to_date_search.Text != "To Date" && txt_to_date_search.Text != "")
            {
                hf_from_date.Value = txt_from_date_search.Text;
                hf_todate.Value = txt_to_date_search.Text;
                // Unlike the from-date handler, this one clears the month caption because the
                // range no longer has to be a calendar month.
                lbl_month_name_year.Text = "";
                bind_complaint_list_grid("");
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void ddl_employee_wise_search_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // The filter is stored in three places: hf_serch_value, ViewState for paging, export
            // and month navigation, and the argument for the immediate bind. Choosing the
            // placeholder item filters on its text and normally yields no rows.
            string search = "  and fc.EID='" + sql_text(ddl_employee_wise_search.SelectedItem.Value) + "' ";
            hf_serch_value.Value = search;
            ViewState["search_value"] = search;
            bind_complaint_list_grid(search);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Left empty so that GridView1.RenderControl in the export can render the grid outside the
    /// page's server form. The base version throws when a control is rendered outside a
    /// runat=server form.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    protected void btn_exp1_Click(object sender, EventArgs e)
    {
        try
        {
            // The count comes from the bind that produced the grid now on screen, carried over in
            // the hidden field; an empty value means no bind has set it.
            if (hf_total_row_count.Value == "0" || hf_total_row_count.Value == "")
            {
                lbl_msg_for_end.Text = "No Data For Exporting.";
            }
            else
            {
                lbl_msg_for_end.Text = "";
                Response.ClearContent();
                Response.Buffer = true;
                // The attachment header plus the ms-excel content type makes the browser save the
                // rendered HTML table as report.xls.
                Response.AddHeader("content-disposition", string.Format("attachment; filename={0}", "report.xls"));
                Response.ContentType = "application/ms-excel";
                StringWriter string_writer = new StringWriter();
                HtmlTextWriter html_writer = new HtmlTextWriter(string_writer);
                // Column 17 is hidden before the rebind so that it is left out of the exported
                // table.
                GridView1.Columns[17].Visible = false;
                // Paging is turned off before the grid is bound, so every row is exported.
                GridView1.AllowPaging = false;
                // Rebinds with the stored fragment and the current date range. Query-string and
                // "E" user rules apply exactly as they do for the screen view.
                bind_complaint_list_grid(Convert.ToString(ViewState["search_value"]));
                // The header row can be null if the rebind found no rows; the exception is then
                // logged by the catch.
                GridView1.HeaderRow.Style.Add("background-color", "#FFFFFF");
                GridView1.GridLines = GridLines.Both;
                for (int cell_index = 0; cell_index < GridView1.HeaderRow.Cells.Count; cell_index++)
                {
                    GridView1.HeaderRow.Cells[cell_index].Style.Add("background-color", "#df5015");
                }
                int row_no = 1;
                foreach (GridViewRow row in GridView1.Rows)
                {
                    GridView1.BackColor = System.Drawing.Color.White;
                    // row_no starts at 1, so the 1st, 3rd, 5th and later odd rows get the shaded
                    // background, giving alternating bands in the file.
                    if (row_no <= GridView1.Rows.Count && row_no % 2 != 0)
                    {
                        for (int cell_index = 0; cell_index < row.Cells.Count; cell_index++)
                        {
                            row.Cells[cell_index].Style.Add("background-color", "#EFF3FB");
                        }
                    }
                    row_no++;
                }
                // The grid's HTML is rendered into the string writer and written as the whole
                // response.
                GridView1.RenderControl(html_writer);
                Response.Write(string_writer.ToString());
                HttpContext.Current.Response.Flush();
                // SuppressContent stops the page's own markup from being appended after the table,
                // and CompleteRequest skips the remaining pipeline stages for this request.
                HttpContext.Current.Response.SuppressContent = true;
                HttpContext.Current.ApplicationInstance.CompleteRequest();
                Response.Flush();
                // Response.End ends the request by raising a ThreadAbortException, which the catch
                // below logs.
                Response.End();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void ddl_customer_name_list_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // LIKE with wildcards on both sides, so a selected name also matches any customernm
            // that contains it.
            string search = "  and  customernm like '%" + sql_text(ddl_customer_name_list.SelectedItem.Text) + "%' ";
            hf_serch_value.Value = search;
            ViewState["search_value"] = search;
            bind_complaint_list_grid(search);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void ddl_Complaint_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Failure reasons are matched exactly against complaintnm.
            string search = "  and  complaintnm='" + sql_text(ddl_Complaint.SelectedItem.Value) + "' ";
            hf_serch_value.Value = search;
            ViewState["search_value"] = search;
            bind_complaint_list_grid(search);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void ddl_model_name_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Filters on the model's display text with LIKE, not on the PID stored as the item
            // value.
            string search = "  and  modelnm like '%" + sql_text(ddl_model_name.SelectedItem.Text) + "%' ";
            hf_serch_value.Value = search;
            ViewState["search_value"] = search;
            bind_complaint_list_grid(search);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void ddlproduct_name_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // When search type "3" is selected, choosing a product only refills the model dropdown
            // and does not rebind the grid; any other search type filters the grid by product
            // name.
            if (ddl_search_value.SelectedValue == "3")
            {
                try
                {
                    string query = "select [Model Name],PID from ProductMaster where [Product_Name] ='" + sql_text(ddlproduct_name.SelectedItem.Text) + "' and user_id = '" + user_id + "'";
                    DataTable models = dbconnect.getData(query);
                    if (models.Rows.Count > 0)
                    {
                        // DataBind replaces the items unless AppendDataBoundItems is set, and the
                        // placeholder is then inserted at index 0. When the product has no models
                        // the previous list stays.
                        ddl_model_name.DataSource = models;
                        ddl_model_name.DataTextField = "Model Name";
                        ddl_model_name.DataValueField = "PID";
                        ddl_model_name.DataBind();
                        ddl_model_name.Items.Insert(0, new ListItem("-Select Model-"));
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.write(ex);
                }
            }
            else
            {
                // Value equals the product text here, because no value field was bound.
                string search = "  and  pname like '%" + sql_text(ddlproduct_name.SelectedItem.Value) + "%' ";
                hf_serch_value.Value = search;
                ViewState["search_value"] = search;
                bind_complaint_list_grid(search);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// The grid is rebound on the new page with the stored fragment, so paging keeps the active
    /// filter and date range.
    /// </summary>
    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        GridView1.PageIndex = e.NewPageIndex;
        bind_complaint_list_grid(Convert.ToString(ViewState["search_value"]));
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Header and footer rows have a RowIndex of -1 and contain none of the controls looked up
        // below.
        if (e.Row.RowIndex < 0)
        {
            return;
        }
        try
        {
            // All four controls come from the row template. If any of them is missing, the
            // property access below throws and the catch logs it.
            HyperLink file_link = (HyperLink)e.Row.FindControl("hyper_filelink");
            HiddenField visit_type = (HiddenField)e.Row.FindControl("hf_visittype");
            Label registered_date = (Label)e.Row.FindControl("lbl_registereddate");
            Label attended_date = (Label)e.Row.FindControl("lbl_attendeddate");
            // Commissioning and AMC rows show the attended date; all other visit types show the
            // registered date.
            if (visit_type.Value == "Commissioning" || visit_type.Value == "AMC")
            {
                attended_date.Visible = true;
                registered_date.Visible = false;
            }
            else
            {
                attended_date.Visible = false;
                registered_date.Visible = true;
            }
            // The link is shown only when the bound row actually has a file URL.
            if (file_link.NavigateUrl == null || file_link.NavigateUrl == "")
            {
                file_link.Visible = false;
            }
            else
            {
                file_link.Visible = true;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Moves the grid one month back. The button styles mark which direction was used last, and
    /// Next is re-enabled.
    /// </summary>
    protected void btn_Previous_week_Click(object sender, EventArgs e)
    {
        btn_Previous_week.CssClass = "empmyButtonclick";
        btnNextWeek.CssClass = "empmyButton";
        try
        {
            lbl_msg_for_end.Text = "";
            btnNextWeek.Enabled = true;
            // Passing 1 instead of 0 asks for relative navigation; 0 would reset to the current
            // month.
            bind_reoprt_monthwise_lead(1, "pre");
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    protected void btnNextWeek_Click(object sender, EventArgs e)
    {
        btn_Previous_week.CssClass = "empmyButton";
        btnNextWeek.CssClass = "empmyButtonclick";
        try
        {
            // Next stops at the current month. Both hidden values are stored unpadded, so this
            // string comparison matches Convert.ToString of the current month and year.
            if (hf_month_no.Value == Convert.ToString(DateTime.Now.Month) && hf_year_no.Value == Convert.ToString(DateTime.Now.Year))
            {
                lbl_msg_for_end.Text = "You have reached end of the records.";
            }
            else
            {
                bind_reoprt_monthwise_lead(1, "next");
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Sets the grid to a whole calendar month and rebinds with the stored filter. month_no only
    /// acts as a switch: 0, or an empty hf_month_no, resets to the current month up to today, and
    /// any other value steps one month in the direction given by pre_next.
    /// </summary>
    public void bind_reoprt_monthwise_lead(int month_no, string pre_next)
    {
        string month = "";
        string year = "";
        string month_name = "";
        string year_text = "";
        if (hf_month_no.Value == "")
        {
            month_no = 0;
        }
        if (month_no == 0)
        {
            // In reset mode the range ends today rather than at the month's last day.
            to_date = DateTime.Now.ToString("dd/MM/yyyy");
            month = Convert.ToString(DateTime.Now.Month);
            year = Convert.ToString(DateTime.Now.Year);
            year_text = year;
            start_date = "1/" + month + "/" + year;
            hf_year_no.Value = year;
            hf_month_no.Value = month;
            hf_from_date.Value = start_date;
            hf_todate.Value = to_date;
            month_name = find_month(month);
        }
        else if (pre_next == "pre")
        {
            int prev_year = Convert.ToInt32(hf_year_no.Value);
            int prev_month = Convert.ToInt32(hf_month_no.Value);
            // Stepping back from month 1 wraps to 12 of the previous year, for example month 1 of
            // year Y becomes month 12 of year Y-1.
            prev_month--;
            if (prev_month == 0)
            {
                prev_month = 12;
                prev_year--;
            }
            year_text = prev_year.ToString();
            month_name = find_month(prev_month.ToString());
            // DaysInMonth gives the last day, so month 12 ends on "31/12/" plus the year, and a
            // leap-year February ends on day 29.
            int days = DateTime.DaysInMonth(prev_year, prev_month);
            to_date = days + "/" + prev_month + "/" + prev_year;
            start_date = "1/" + prev_month + "/" + prev_year;
            hf_year_no.Value = prev_year.ToString();
            hf_month_no.Value = prev_month.ToString();
            hf_from_date.Value = start_date;
            hf_todate.Value = to_date;
        }
        else if (pre_next == "next")
        {
            int next_year = Convert.ToInt32(hf_year_no.Value);
            int next_month = Convert.ToInt32(hf_month_no.Value);
            // Stepping forward from month 12 wraps to month 1 of the next year.
            next_month++;
            if (next_month == 13)
            {
                next_month = 1;
                next_year++;
            }
            year_text = next_year.ToString();
            month_name = find_month(next_month.ToString());
            int days = DateTime.DaysInMonth(next_year, next_month);
            to_date = days + "/" + next_month + "/" + next_year;
            start_date = "1/" + next_month + "/" + next_year;
            hf_year_no.Value = next_year.ToString();
            hf_month_no.Value = next_month.ToString();
            hf_from_date.Value = start_date;
            hf_todate.Value = to_date;
        }
        // If pre_next is neither "pre" nor "next" in non-reset mode, the caption becomes a single
        // space and the hidden range is left unchanged.
        lbl_month_name_year.Text = month_name + " " + year_text;
        hf_date.Value = start_date;
        // The rebind keeps the dropdown filter stored in ViewState and applies the new range
        // through the hidden fields set above.
        bind_complaint_list_grid(Convert.ToString(ViewState["search_value"]));
    }

    /// <summary>
    /// Maps "1" to "12" onto month names. Any other string, including a zero-padded "01", returns
    /// an empty string.
    /// </summary>
    public string find_month(string monthnumber)
    {
        string month_name = "";
        if (monthnumber == "1")
        {
            month_name = "January";
        }
        else if (monthnumber == "2")
        {
            month_name = "February";
        }
        else if (monthnumber == "3")
        {
            month_name = "March";
        }
        else if (monthnumber == "4")
        {
            month_name = "April";
        }
        else if (monthnumber == "5")
        {
            month_name = "May";
        }
        else if (monthnumber == "6")
        {
            month_name = "June";
        }
        else if (monthnumber == "7")
        {
            month_name = "July";
        }
        else if (monthnumber == "8")
        {
            month_name = "August";
        }
        else if (monthnumber == "9")
        {
            month_name = "September";
        }
        else if (monthnumber == "10")
        {
            month_name = "October";
        }
        else if (monthnumber == "11")
        {
            month_name = "November";
        }
        else if (monthnumber == "12")
        {
            month_name = "December";
        }
        return month_name;
    }

    /// <summary>
    /// Page method for client script. It returns the report id and customer name for one report as
    /// DataSet XML, inside a table named PersonMobile.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static string find_person_mobile_no(string CID, string user_id)
    {
        DataSet result = new DataSet();
        DataTable person = new DataTable();
        try
        {
            int user_no, report_id;
            // Only the signed-in user's own records are read.
            if (user_id == Convert.ToString(HttpContext.Current.Session["User_id"]) && int.TryParse(user_id, out user_no) && int.TryParse(CID, out report_id))
            {
                person = dbconnect.getData("select fillid, customernm from fillcompalintreport where user_id=" + user_no + " and fillid=" + report_id);
                person.TableName = "PersonMobile";
                if (person.Rows.Count > 0)
                {
                    // The table is added only when it has rows, so a failed check, a missing
                    // report or an error all return the XML of a DataSet with no tables.
                    result.Tables.Add(person);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return result.GetXml();
    }

    /// <summary>
    /// Page method that returns the Multiple_machines rows linked to one complaint id, as DataSet
    /// XML with a table named Machindetails, after the same session and integer checks.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static string bindmachinedetails(string enq_quot_id, string userid)
    {
        DataSet result = new DataSet();
        try
        {
            int user_no, complaint_id;
            if (userid == Convert.ToString(HttpContext.Current.Session["User_id"]) && int.TryParse(userid, out user_no) && int.TryParse(enq_quot_id, out complaint_id))
            {
                DataTable machines = dbconnect.getData("select ID, SrNo, MachineName, MachFault, ElectFaulr, Working, MChrs from Multiple_machines where userid=" + user_no + " and comid=" + complaint_id);
                machines.TableName = "Machindetails";
                if (machines.Rows.Count > 0)
                {
                    result.Tables.Add(machines);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return result.GetXml();
    }

    /// <summary>
    /// Page method that returns the extra report fields for one fillid as DataSet XML with a table
    /// named reportdetails, guarded in the same way as the two methods above.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static string bindcomplaintdetails(string enq_quot_id, string userid)
    {
        DataSet result = new DataSet();
        try
        {
            int user_no, report_id;
            if (userid == Convert.ToString(HttpContext.Current.Session["User_id"]) && int.TryParse(userid, out user_no) && int.TryParse(enq_quot_id, out report_id))
            {
                DataTable details = dbconnect.getData("select vendorcode, designation, department, timein, timeout, industrytype, remark, visittype from fillcompalintreport where fillid = " + report_id + " and user_id = " + user_no);
                details.TableName = "reportdetails";
                if (details.Rows.Count > 0)
                {
                    result.Tables.Add(details);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return result.GetXml();
    }

    /// <summary>
    /// Drives the message box on the master page. A non-empty message shows the error image and the
    /// actions label; otherwise countmsg is shown with the success image; both empty hides the
    /// whole box. The controls are found by id on the master page, so a missing one throws.
    /// </summary>
    public void mastermessage(string countmsg, string message)
    {
        Control messagebox = Master.FindControl("messagebox");
        messagebox.Visible = true;
        Image error_image = (Image)Master.FindControl("error");
        Image success_image = (Image)Master.FindControl("success");
        Label message_label = (Label)Master.FindControl("lbl_message");
        Label actions_label = (Label)Master.FindControl("lbl_actions");
        if (message == "")
        {
            message_label.Text = countmsg;
            // Count here is LINQ over the string's characters. " records found." is 15 characters,
            // so counts up to five digits stay at 20 characters or fewer and show bold at 12px,
            // while a six-digit count gives 21 characters and switches to 10px.
            int length = message_label.Text.Count();
            if (length > 20)
            {
                message_label.Font.Bold = false;
                message_label.Attributes.Add("style", "font-size:10px;");
            }
            else
            {
                message_label.Font.Bold = true;
                message_label.Attributes.Add("style", "font-size:12px;");
            }
            message_label.Visible = true;
            error_image.Visible = false;
            success_image.Visible = true;
            actions_label.Visible = false;
        }
        else
        {
            message_label.Visible = false;
            success_image.Visible = false;
            error_image.Visible = true;
            actions_label.Visible = true;
            actions_label.Text = message;
        }
        // This reset case is what the call with two empty strings in bind_complaint_list_grid
        // relies on.
        if (message == "" && countmsg == "")
        {
            messagebox.Visible = false;
            error_image.Visible = false;
            success_image.Visible = false;
            actions_label.Visible = false;
            message_label.Visible = false;
        }
    }
}

#pragma warning restore 1591
