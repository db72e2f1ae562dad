/*
 * Runs the invoice pages and the service report pages of tenant 2 through the browser helper, and
 * checks the rows they write through `Site.Sql`. The constructor seeds once: it looks up the
 * existing director and employee accounts, adds a Type 'E' engineer with a login row, and gives
 * the director a region. Helpers insert invoices, clients, customers, complaints and report rows
 * directly. `Visit`, `PickComplaint`, `Submit`, `Breakdown` and `Amc` replay the report form's
 * postbacks in the order the page needs: visit type first, then customer, then complaint or
 * machines, then submit. Regex helpers read visible text, input values, list options, grid links
 * and check box names from the returned HTML.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// J116-J140: invoices (html/DebtorsMaster.aspx, html/ShowPending.aspx) and the service reports (fillreport1.aspx,
/// ShowComplaintsReport.aspx) of tenant 2. The director (a service admin, Type 'A') files the reports; an engineer
/// (Type 'E') sees only his own.
/// </summary>
[Collection("site")]
public class InvoiceServiceTests
{
    /// <summary>
    /// `P` is the name prefix of controls inside the content placeholder, so form fields are posted
    /// as `P` plus the control id.
    /// </summary>
    const string P = "ctl00$ContentPlaceHolder1$", Debtors = "html/DebtorsMaster.aspx", Pending = "html/ShowPending.aspx",
        Fill = "fillreport1.aspx", Reports = "ShowComplaintsReport.aspx";
    static readonly object once = new object();
    /// <summary>
    /// Filled by the first constructor run. `director` and `employee` are accounts that already
    /// exist, while `engineer` is created here; a nonzero `director` marks seeding as done.
    /// </summary>
    static int director, employee, engineer;
    readonly Site site;

    public InvoiceServiceTests(Site site)
    {
        this.site = site;
        lock (once)
        {
            // xUnit makes a new instance for every test, so this early return keeps the engineer
            // and region from being inserted again.
            if (director != 0) return;
            director = Id("select EID from EmployeeMaster where EUname = 'director'");
            employee = Id("select EID from EmployeeMaster where EUname = 'employee'");
            // The appended `SCOPE_IDENTITY()` select makes the new id the first cell that `Id`
            // reads. The password follows the user-plus-"123" pattern that `Login` relies on.
            engineer = Id("insert into EmployeeMaster (User_id, EName, ECode, EUname, EPwd, Designation, EEmail, [Type], working_status) "
                + "values (2, 'Service Engineer', 'E009', 'engineer', 'engineer123', 'Engineer', 'engineer@example.com', 'E', 1); select SCOPE_IDENTITY()");
            // The login row is keyed by the new employee id.
            site.Sql("insert into AdminSignin (Rowid, Username, Password, user_id) values (@p0, 'engineer', 'engineer123', 2)", engineer);
            // The director's region, which Area.Areawise reads for a Type 'A' user.
            int aid = Id("insert into AreaMaster (AreaName, State, user_id) values ('West', 'Maharashtra', 2); select SCOPE_IDENTITY()");
            // Links the new region to the director through the region table.
            site.Sql("insert into Select_multiple_regions_for_emp (AID, Emp_id, User_id) values (@p0, @p1, 2)", aid, director);
        }
    }

    /// <summary>
    /// Returns the first cell of the first row as an int; `Convert` also accepts the decimal that
    /// `SCOPE_IDENTITY()` returns. It throws when the query returns no rows.
    /// </summary>
    int Id(string sql, params object[] values) => Convert.ToInt32(site.Sql(sql, values).Rows[0][0]);

    Browser Login(string user)
    {
        var b = new Browser(site);
        // Every account used here has the password of its user name followed by "123".
        b.Login(user, user + "123");
        return b;
    }

    /// <summary>
    /// Replaces tags with spaces, decodes entities and collapses whitespace, so tests can search
    /// the visible text of the page.
    /// </summary>
    static string Text(Browser b) => Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(b.Html, "<[^>]+>", " ")), "\\s+", " ");

    /// <summary>
    /// First finds the whole input tag whose name ends in `$name`, then takes its `value` wherever
    /// it sits in the tag; the result is empty when the input or its value is missing.
    /// </summary>
    static string Value(Browser b, string name) =>
        WebUtility.HtmlDecode(Regex.Match(Regex.Match(b.Html, "<input[^>]*name=\"[^\"]*\\$" + Regex.Escape(name) + "\"[^>]*>").Value, "value=\"([^\"]*)\"").Groups[1].Value);

    /// <summary>
    /// Returns the option texts of the first select whose name ends in `$name`, in page order,
    /// decoded.
    /// </summary>
    static string[] Options(Browser b, string name) =>
        Regex.Matches(Regex.Match(b.Html, "<select[^>]*\\$" + name + "\".*?</select>", RegexOptions.Singleline).Value, "<option[^>]*>([^<]*)<")
            .Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();

    /// <summary>The postback target of a link in the grid row that shows the text.</summary>
    static string Link(Browser b, string rowText, string link) =>
        Regex.Match(Regex.Match(b.Html, "<tr[^>]*>(?:(?!</tr>).)*" + Regex.Escape(rowText) + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value,
            "__doPostBack\\(&#39;([^&]*\\$" + link + ")&#39;").Groups[1].Value;

    /// <summary>The name of the check box in the list that stands for the value.</summary>
    static string Tick(Browser b, string list, string value) =>
        Regex.Match(b.Html, "name=\"([^\"]*\\$" + list + "\\$\\d+)\" (?:checked=\"checked\" )?value=\"" + value + "\"").Groups[1].Value;


    /// <summary>
    /// Formats an amount with Indian grouping: the last three digits, then groups of two, then the
    /// two decimals. For example, 123456.50 gives digits "123456". The grouped part starts as
    /// "456", then "23,456", then "1,23,456", and with ".50" appended it becomes "1,23,456.50".
    /// 1000 gives "1,000.00".
    /// </summary>
    static string Indian(decimal amount)
    {
        string s = amount.ToString("0.00", CultureInfo.InvariantCulture), digits = s.Substring(0, s.Length - 3);
        string grouped = digits.Substring(Math.Max(0, digits.Length - 3));
        // Each pass moves the last two of the remaining digits in front of the grouped part, and
        // ends when no digits are left.
        for (digits = digits.Substring(0, Math.Max(0, digits.Length - 3)); digits != ""; digits = digits.Substring(0, Math.Max(0, digits.Length - 2)))
            grouped = digits.Substring(Math.Max(0, digits.Length - 2)) + "," + grouped;
        return grouped + s.Substring(s.Length - 3);
    }

    /// <summary>
    /// Inserts an open invoice of tenant 2 with `RegionStatus` 1. When `sendflagTo` is given, it
    /// also assigns the invoice to that employee with the given `sendflag`, copying the employee's
    /// `ECode`. Returns the invoice's `Rowid`.
    /// </summary>
    int Invoice(string no, decimal amount, int sendflagTo = 0, int sendflag = 0, string pdf = "", int cid = 0, string client = "Client Ltd")
    {
        int rowid = Id("insert into DebtorsMaster (Invoice_No, invoice_date_var, CrName, Crstate, Amount, cid, payment_terms, user_id, pdf_url, RegionStatus) "
            + "values (@p0, '2026-02-01', @p1, 'Maharashtra', @p2, @p3, '2026-03-01', 2, @p4, 1); select SCOPE_IDENTITY()", no, client, amount, cid, pdf);
        if (sendflagTo != 0)
            site.Sql("insert into Add_Multiple_ECode_Debtors1 (InvoiceRowid, EID, ECode, User_id, sendflag) select @p0, EID, ECode, 2, @p2 from EmployeeMaster where EID = @p1", rowid, sendflagTo, sendflag);
        return rowid;
    }

    /// <summary>
    /// The city and pincode, attention person and e-mail set here are what `Bind_custdata_list`
    /// returns, joined by commas, in J116.
    /// </summary>
    int Client(string name) => Id("insert into ClientMaster (CName, citypincode, CAttention, Emailid, user_id) values (@p0, 'Pune, 411001', 'Mr. Rao', 'rao@client.example', 2); "
        + "select SCOPE_IDENTITY()", name);

    [Fact]
    public void J116_invoice_is_recorded_with_its_assignees()
    {
        int cid = Client("J116 Ltd");
        var b = Login("director");
        // `b.Html` now holds the raw JSON reply of the page method, not a page.
        b.Call(Debtors, "Bind_custdata_list", "{\"user_id\":\"2\",\"CID\":\"" + cid + "\"}");
        Assert.Equal("{\"d\":\"Pune, 411001,Mr. Rao,rao@client.example\"}", b.Html);
        b.Get(Debtors);
        // The empty form is kept so that, after the failed save, the next post starts again from
        // it.
        string form = b.Html;
        // A non-numeric amount must stop the save: there is no success message and no row.
        b.Post(P + "txtInvoice_No", "J116-X", P + "ddlCrName", cid.ToString(), P + "txtAmount", "many", P + "btnSubmit", "Submit");
        Assert.DoesNotContain("Record inserted", b.Html);
        Assert.Equal(0, site.Sql("select Rowid from DebtorsMaster where Invoice_No = 'J116-X'").Rows.Count);
        b.Html = form;
        b.Post(P + "txtInvoice_No", "J116-1", P + "txtDate", "2026-03-01", P + "ddlCrName", cid.ToString(), P + "txtCrCity", "Pune, 411001",
            P + "ddlpname", "Mr. Rao", P + "txtAmount", "2500.50", P + "TextBox1", "2026-04-30", P + "txtRemarks", "first",
            Tick(b, "ddl_employee11", "E001"), "E001", Tick(b, "ddl_employee11", "E002"), "E002", P + "btnSubmit", "Submit");
        Assert.Contains("Record inserted successfully", b.Html);
        DataRow row = site.Sql("select * from DebtorsMaster where Invoice_No = 'J116-1'").Rows[0];
        // The stored payment terms are seven days before the date posted in `TextBox1`.
        Assert.Equal(new DateTime(2026, 4, 23), row["payment_terms"]);
        // `EmpName` holds the assigned employees' names joined by ", ".
        Assert.Equal((2500.50m, "Mr. Rao", cid, "Demo Director, Demo Employee"), ((decimal)row["Amount"], (string)row["person"], (int)row["cid"], (string)row["EmpName"]));
        DataTable assigned = site.Sql("select EID, sendflag from Add_Multiple_ECode_Debtors1 where InvoiceRowid = @p0 order by EID", row["Rowid"]);
        // Ordered by `EID`. The logged-in director's own assignment gets `sendflag` 0, and the
        // other employee's gets 1.
        Assert.Equal(new[] { director + ":0", employee + ":1" }, assigned.Rows.Cast<DataRow>().Select(r => r["EID"] + ":" + r["sendflag"]));
    }

    [Fact]
    public void J117_add_and_import_panels_switch()
    {
        var b = Login("director");
        b.Get(Debtors);
        b.Post(P + "btnImport", "Import");
        // The import panel only shows a message, and the add form is hidden while it is shown.
        Assert.Contains("Import from Excel is not available", b.Html);
        Assert.DoesNotContain("txtInvoice_No", b.Html);
        b.Post(P + "btnAddNew", "Add New");
        Assert.Contains("txtInvoice_No", b.Html);
        Assert.DoesNotContain("Import from Excel", b.Html);
    }

    [Fact]
    public void J118_open_invoices_are_listed_with_total_follow_ups_and_pdf()
    {
        int a = Invoice("J118-A", 123456.50m, pdf: "http://files.example/j118.pdf");
        Invoice("J118-B", 1000m);
        // Two follow-up rows for invoice A, which its grid row shows as a count of 2.
        site.Sql("insert into Payment_follow_up (payment_Rowid, user_id) values (@p0, 2); insert into Payment_follow_up (payment_Rowid, user_id) values (@p0, 2)", a);
        var b = Login("director");
        b.Get(Pending);
        // Scopes the checks to the one grid row that holds invoice A, so other invoices cannot
        // satisfy them.
        string rowA = Regex.Match(b.Html, "<tr[^>]*>(?:(?!</tr>).)*J118-A(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
        Assert.Contains(">1,23,456.50<", rowA);
        Assert.Contains("href=\"http://files.example/j118.pdf\"", rowA);
        Assert.Contains(">2<", rowA);
        // Invoice B has no PDF URL, so its row must not show a PDF link.
        Assert.DoesNotContain("PDF", Regex.Match(b.Html, "<tr[^>]*>(?:(?!</tr>).)*J118-B(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value);
        // The expected total covers every open invoice of the tenant (no `DeleStatus`), including
        // those other tests add. It is formatted with `Indian` the way the page shows it.
        decimal total = (decimal)site.Sql("select sum(Amount) from DebtorsMaster where user_id = 2 and DeleStatus is null").Rows[0][0];
        Assert.Contains(">" + Indian(total) + "<", b.Html);
    }

    [Fact]
    public void J119_newly_assigned_invoices_are_shown_once()
    {
        Invoice("J119-NEW", 10m, director, 1);
        Invoice("J119-SEEN", 20m, director, 0);
        var b = Login("director");
        // This view lists only the logged-in user's assignments still flagged new (`sendflag` 1),
        // with no edit links.
        b.Get(Pending + "?showremark=ShowInvoice");
        Assert.Contains("J119-NEW", b.Html);
        Assert.DoesNotContain("J119-SEEN", b.Html);
        Assert.DoesNotContain("lnkedit", b.Html);
        // Opening the view clears the user's new flags, so each invoice shows here only once.
        Assert.Equal(0, site.Sql("select * from Add_Multiple_ECode_Debtors1 where EID = @p0 and sendflag = 1", director).Rows.Count);
    }

    [Fact]
    public void J120_due_date_view_lists_invoices_without_actions()
    {
        Invoice("J120-A", 30m);
        var b = Login("director");
        // The due-date view lists the invoices without an Actions column or edit links.
        b.Get(Pending + "?showdue=Showduedate");
        Assert.Contains("J120-A", b.Html);
        Assert.DoesNotContain("lnkedit", b.Html);
        Assert.DoesNotContain(">Actions<", b.Html);
    }

    [Fact]
    public void J121_invoice_is_closed_with_a_reason()
    {
        int rowid = Invoice("J121-A", 40m);
        // Removes the tenant's close reasons with `status_Value` 5, so closing first asks the user
        // to set them up.
        site.Sql("delete from Enquiry_end_status where user_id = 2 and status_Value = 5");
        var b = Login("director");
        b.Get(Pending);
        b.Post("__EVENTTARGET", Link(b, "J121-A", "lnkclose"));
        Assert.Contains("Please go to enquiry/Quotation end status master", b.Html);
        site.Sql("insert into Enquiry_end_status (status_desc, status_Value, user_id) values ('Paid in full', 5, 2); "
            + "insert into Enquiry_end_status (status_desc, status_Value, user_id) values ('Written off', 5, 2)");
        b.Get(Pending);
        b.Post("__EVENTTARGET", Link(b, "J121-A", "lnkclose"));
        // With reasons present, the close link shows the close panel.
        Assert.Matches("pnl_close\" style=\"display:block", b.Html);
        // The reason list offers exactly the two reasons after "-Select-".
        Assert.Equal(new[] { "-Select-", "Paid in full", "Written off" }, Options(b, "ddl_delete_close_reason"));
        // Pressing No hides the panel again, and the invoice stays open.
        b.Post(P + "btn_no_delete_close", "No");
        Assert.Matches("pnl_close\" style=\"display:none", b.Html);
        b.Post("__EVENTTARGET", Link(b, "J121-A", "lnkclose"));
        string reason = site.Sql("select status_id from Enquiry_end_status where status_desc = 'Written off'").Rows[0][0].ToString();
        // The reason is posted by its `status_id`, but the invoice stores its description.
        b.Post(P + "ddl_delete_close_reason", reason, P + "btn_yes_delete_close", "Yes");
        Assert.Contains("Selected Record close successfully", b.Html);
        Assert.DoesNotContain("J121-A", b.Html);
        DataRow row = site.Sql("select DeleStatus, reason from DebtorsMaster where Rowid = @p0", rowid).Rows[0];
        // `DeleStatus` 1 marks the invoice closed, and it leaves the open list.
        Assert.Equal((1, "Written off"), ((int)row["DeleStatus"], (string)row["reason"]));
    }

    [Fact]
    public void J122_invoice_and_its_assignees_are_edited()
    {
        int oldClient = Client("J122 Old"), newClient = Client("J122 New");
        // A state with a district and a city for tenant 2, so the row's state list can offer it.
        int state = Id("insert into States (StateName) values ('Goa'); select SCOPE_IDENTITY()");
        site.Sql("insert into DomesticState (StateId, User_Id) values (@p0, 2); insert into DomesticDistrict (DistrictId, SID) values (@p0, @p0); "
            + "insert into Cities (CityName, DistrictId, User_Id) values ('Panaji', @p0, 2)", state);
        int rowid = Invoice("J122-A", 700m, employee, 0, cid: oldClient, client: "J122 Old");
        var b = Login("director");
        b.Get(Pending);
        b.Post("__EVENTTARGET", Link(b, "J122-A", "lnkedit"));
        // The update link's name, without `lnkupdate`, is the name prefix of the edited row's
        // controls.
        string update = Regex.Match(b.Html, "GridView3\\$ctl\\d+\\$lnkupdate").Value, row = P + update.Replace("lnkupdate", "");
        // The invoice's current assignee (E002) starts ticked in the edit row.
        Assert.Contains("checked=\"checked\" value=\"E002\"", b.Html);
        // Changes the number, client, state, amount and remark. It ticks E001 and posts E002
        // empty, so only E001 should remain assigned.
        b.Post(row + "txtinvoice12", "J122-B", row + "ddlcname", newClient.ToString(), row + "ddlstate", state.ToString(), row + "txtamount12", "750.25",
            row + "txtremark11", "edited", Tick(b, "ddl_enquiry_employee_update", "E001"), "E001", Tick(b, "ddl_enquiry_employee_update", "E002"), "",
            "__EVENTTARGET", P + update);
        Assert.Contains("Record Updated successfully.", b.Html);
        DataRow saved = site.Sql("select * from DebtorsMaster where Rowid = @p0", rowid).Rows[0];
        Assert.Equal(("J122-B", "J122 New", newClient, "Goa", 750.25m, "edited", "Demo Director"),
            ((string)saved["Invoice_No"], (string)saved["CrName"], (int)saved["cid"], (string)saved["Crstate"], (decimal)saved["Amount"], (string)saved["Remarkbyadmin"], (string)saved["EmpName"]));
        // The saved assignment is flagged new (`sendflag` 1), and `EmpName` now names only the
        // director.
        Assert.Equal(new[] { "E001:1" }, site.Sql("select ECode, sendflag from Add_Multiple_ECode_Debtors1 where InvoiceRowid = @p0", rowid).Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]));
        // An employee ticked in the list but gone before the update is skipped; the rest is still saved.
        site.Sql("insert into EmployeeMaster (User_id, EName, ECode, EUname, EPwd, [Type], working_status) values (2, 'A J122 Leaver', 'J122L', 'j122l', 'x', 'E', 1)");
        b.Post("__EVENTTARGET", Link(b, "J122-B", "lnkedit"));
        site.Sql("delete from EmployeeMaster where ECode = 'J122L'");
        // The edit row still lists the leaver, who was deleted after it was opened; E001 is posted
        // empty, so nothing remains assigned.
        b.Post(Tick(b, "ddl_enquiry_employee_update", "J122L"), "J122L", Tick(b, "ddl_enquiry_employee_update", "E001"), "", "__EVENTTARGET", P + Regex.Match(b.Html, "GridView3\\$ctl\\d+\\$lnkupdate").Value);
        Assert.Contains("Record Updated successfully.", b.Html);
        Assert.Equal(0, site.Sql("select * from Add_Multiple_ECode_Debtors1 where InvoiceRowid = @p0", rowid).Rows.Count);
    }

    // ---------------------------------------------------------------- service reports

    int Customer(string name, string email)
    {
        // The contact's e-mail is what the report form later shows for the customer.
        int cid = Id("insert into CustomerMaster (CrName, CrCity, CrState, CrAddress, CrArea, user_id) values (@p0, 'Pune', 'Maharashtra', 'Plot 1', 'Pimpri', 2); select SCOPE_IDENTITY()", name);
        site.Sql("insert into PersonMaster (CID, CrPDept, CrPDesignation, CrPEmail, CrPMob) values (@p0, 'Maintenance', 'Manager', @p1, '9000000001')", cid, email);
        return cid;
    }

    /// <summary>A pending complaint of a customer on a product, assigned to the director and to the employees given.</summary>
    int Complaint(string code, string company, string email, string product, params int[] alsoTo)
    {
        int custid = Customer(company, email);
        // The model name is the product name with "-M" appended; the complaint below records both.
        site.Sql("insert into ProductMaster (Product_Name, [Model Name], [Product Group Name], user_id) values (@p0, @p0 + '-M', 'Group', 2)", product);
        // The complaint is inserted as pending for both status columns, under the director.
        int comid = Id("insert into complaintform (Ccode, custid, custname, companynm, address, area, state, emailid, mobileno, productnm, modelnm, comreason, [date], EID, "
            + "status, adminstatus, user_id) values (@p0, @p1, 'Mr. Patil', @p2, 'Plot 1', 'Pimpri', 'Maharashtra', @p3, '900', @p4, @p4 + '-M', 'Noise', '2026-01-05', @p5, "
            + "'Pending', 'Pending', 2); select SCOPE_IDENTITY()", code, custid, company, email, product, director);
        // The director is always assigned, followed by any employees given.
        foreach (int eid in new[] { director }.Concat(alsoTo))
            site.Sql("insert into Assigncomplaint (comid, EID) values (@p0, @p1)", comid, eid);
        return comid;
    }

    /// <summary>The director opens the report form, picks a visit type and then a customer.</summary>
    Browser Visit(string checkBox, int customer)
    {
        var b = Login("director");
        b.Get(Fill);
        // Posting the check box as both the event target and an "on" value runs its change
        // handler, as a click would.
        b.Post("__EVENTTARGET", P + checkBox, P + checkBox, "on");
        b.Post("__EVENTTARGET", P + "ddlcustnm", P + "ddlcustnm", customer.ToString());
        return b;
    }

    /// <summary>The director picks the breakdown visit, the complaint's customer and then the complaint.</summary>
    Browser PickComplaint(string company, int comid)
    {
        // The customer is read from the complaint row, so the customer list selection matches the
        // complaint.
        var b = Visit("CheckBox1", Id("select custid from complaintform where comid = @p0", comid));
        b.Post("__EVENTTARGET", P + "ddlccode", P + "ddlccode", comid.ToString());
        return b;
    }

    /// <summary>
    /// Files a complete breakdown report, answering the close question with Yes, the letter by post
    /// and the warranty option.
    /// </summary>
    Browser Breakdown(string company, int comid) =>
        Submit(PickComplaint(company, comid), P + "txtsitecond", "Seal worn", P + "txtsolution", "Seal replaced", P + "close", "rdb_closeyes",
            P + "letter", "rdbbypost", P + "warranty", "rdb_warranty");

    static Browser Submit(Browser b, params string[] pairs)
    {
        // Adds the Submit Report button to the posted fields, so the server runs the submit
        // handler.
        b.Post(pairs.Concat(new[] { P + "btnfill", "Submit Report" }).ToArray());
        return b;
    }

    /// <summary>An AMC report on one machine for a new AMC customer; returns the browser after the submit.</summary>
    Browser Amc(string company, string email)
    {
        int cid = Customer(company, email);
        // One AMC period row for each contact of the customer, which puts the customer in the AMC
        // visit's customer list.
        site.Sql("insert into AMC_duration (CID, PID, todate, user_id) select @p0, Rowid, '2030-01-01', 2 from PersonMaster where CID = @p0", cid);
        Browser b = Submit(Visit("CheckBox3", cid));
        // Submitting before any machine is added is refused with a message.
        Assert.Contains("First click on submit item button and then submit report", b.Html);
        // `ctl02` is the first row of the machine grid.
        string g = P + "gv_add_multiple_product$ctl02$";
        // Fills the first machine row and adds it with Submit item before the final submit.
        b.Post(g + "txt_machinesrno", "M1", g + "txt_machinename", company + " press", g + "working", "rdb_working_y", P + "ButtonAdd", "Submit item");
        return Submit(b);
    }

    [Fact]
    public void J123_report_form_opens_with_the_date_the_engineer_and_his_complaints()
    {
        Complaint("J123-C", "J123 Co", "j123@cust.example", "J123 Pump");
        var b = Login("director");
        b.Get(Fill);
        // The form opens with today's date in "dd MMM yyyy", and the logged-in user's name in the
        // hidden employee field.
        Assert.Equal(DateTime.Now.ToString("dd MMM yyyy", CultureInfo.InvariantCulture), Value(b, "txtdate"));
        Assert.Contains("Demo Director", Value(b, "hf_employeename"));
        Assert.Contains("J123-C", Options(b, "ddlccode"));
        Assert.DoesNotContain("Please first add Customers", b.Html);
        // The `FillCust` key makes the page emit an alert asking for customers first.
        b.Get(Fill + "?key=FillCust");
        Assert.Contains("alert('Please first add Customers in Customer Master!!');", b.Html);
    }

    [Fact]
    public void J124_visit_type_switches_panels_and_customer_lists()
    {
        int cid = Customer("J124 AMC Co", "j124@cust.example");
        site.Sql("insert into AMC_duration (CID, PID, todate, user_id) select @p0, Rowid, '2030-01-01', 2 from PersonMaster where CID = @p0", cid);
        Client("J124 Client");
        var b = Login("director");
        b.Get(Fill);
        // Kept so the second visit type starts from the untouched form, not from the AMC postback.
        string form = b.Html;
        // The AMC visit lists AMC customers and shows the machine grid, and hides the complaint
        // list.
        b.Post("__EVENTTARGET", P + "CheckBox3", P + "CheckBox3", "on");
        Assert.Contains("J124 AMC Co", Options(b, "ddlcustnm"));
        Assert.Contains("txt_machinesrno", b.Html);
        Assert.DoesNotContain("ddlccode", b.Html);
        b.Html = form;
        // The commissioning visit lists `ClientMaster` clients and shows the commissioning
        // question, without the machine grid.
        b.Post("__EVENTTARGET", P + "CheckBox2", P + "CheckBox2", "on");
        Assert.Contains("J124 Client", Options(b, "ddlcustnm"));
        Assert.Contains("Installation/commissioning completed", b.Html);
        Assert.DoesNotContain("txt_machinesrno", b.Html);
    }

    [Fact]
    public void J125_complaint_customer_and_invoice_fill_the_form()
    {
        int comid = Complaint("J125-C", "J125 Co", "j125@cust.example", "J125 Pump");
        var b = PickComplaint("J125 Co", comid);
        // Only the complaint of the picked customer is offered.
        Assert.Equal(new[] { "-Select-", "J125-C" }, Options(b, "ddlccode"));
        // The product, model, complaint reason and contact e-mail are filled from the complaint
        // row.
        Assert.Equal(("J125 Pump", "J125 Pump-M", "Noise", "j125@cust.example"), (Value(b, "txtpname"), Value(b, "txtmname"), Value(b, "txtcomplaintnm"), Value(b, "txtemail")));
        // Warranty service: the customer's free-service invoice, and its machines from the invoice items.
        int cid = Customer("J125 Warranty Co", "j125w@cust.example");
        int rowid = Invoice("J125-W", 50m, cid: cid, client: "J125 Warranty Co");
        // `RegionStatus` is cleared and a free-service row links the invoice to the director; with
        // that, the warranty visit offers this invoice.
        site.Sql("update DebtorsMaster set RegionStatus = null where Rowid = @p0; insert into Free_service (Invoiceid, empid) values (@p0, @p1)", rowid, director);
        site.Sql("insert into ProductMaster (Product_Name, [Model Name], user_id) values ('Lathe', 'L-1', 2); insert into ProductMaster (Product_Name, [Model Name], user_id) values ('Lathe', 'L-2', 2)");
        site.Sql("insert into invoice_mul_items (invoice_id, PID) select @p0, PID from ProductMaster where [Model Name] in ('L-1', 'L-2')", rowid);
        b = Visit("CheckBox4", cid);
        Assert.Equal("j125w@cust.example", Value(b, "txtemail"));
        Assert.Equal(new[] { "-Select Invoice-", "J125-W" }, Options(b, "ddl_customers_Invoiceno_list"));
        b.Post("__EVENTTARGET", P + "ddl_customers_Invoiceno_list", P + "ddl_customers_Invoiceno_list", rowid.ToString());
        // Picking the invoice fills one machine row for each of its two items, by model name, and
        // leaves a blank row at the end.
        Assert.Equal(new[] { "L-1", "L-2", "" }, Enumerable.Range(2, 3).Select(i => Value(b, "gv_add_multiple_product$ctl0" + i + "$txt_machinename")));
    }

    [Fact]
    public void J126_machines_are_added_and_removed()
    {
        var b = Login("director");
        b.Get(Fill);
        b.Post("__EVENTTARGET", P + "CheckBox3", P + "CheckBox3", "on");
        string g = P + "gv_add_multiple_product$";
        // Each Submit item keeps the filled rows and adds a blank row after them.
        b.Post(g + "ctl02$txt_machinesrno", "M1", g + "ctl02$txt_machinename", "Press", P + "ButtonAdd", "Submit item");
        b.Post(g + "ctl03$txt_machinesrno", "M2", g + "ctl03$txt_machinename", "Drill", P + "ButtonAdd", "Submit item");
        Assert.Equal(new[] { "M1", "M2", "" }, new[] { "ctl02", "ctl03", "ctl04" }.Select(r => Value(b, "gv_add_multiple_product$" + r + "$txt_machinesrno")));
        // `Delete$0` removes the first row; the rest shift up and the last row name disappears.
        b.Post("__EVENTTARGET", P + "gv_add_multiple_product", "__EVENTARGUMENT", "Delete$0");
        Assert.Equal(new[] { "M2", "" }, new[] { "ctl02", "ctl03" }.Select(r => Value(b, "gv_add_multiple_product$" + r + "$txt_machinesrno")));
        Assert.DoesNotContain("ctl04$txt_machinesrno", b.Html);
        // An existing row can be changed and the blank row filled in the same post.
        b.Post(g + "ctl02$txt_machinesrno", "M2x", g + "ctl03$txt_machinesrno", "M3", P + "ButtonAdd", "Submit item");
        Assert.Equal(new[] { "M2x", "M3", "" }, new[] { "ctl02", "ctl03", "ctl04" }.Select(r => Value(b, "gv_add_multiple_product$" + r + "$txt_machinesrno")));
    }

    [Fact]
    public void J127_letter_is_uploaded_and_sections_toggle()
    {
        var b = Login("director");
        b.Get(Fill);
        // The next-visit date appears only after the close question is answered No.
        Assert.DoesNotContain("txtNextDate", b.Html);
        b.Post("__EVENTTARGET", P + "rdb_closeno", P + "close", "rdb_closeno");
        Assert.Contains("txtNextDate", b.Html);
        Assert.DoesNotContain("FileUpload2", b.Html);
        // Choosing to attach the letter shows the upload panel.
        b.Post("__EVENTTARGET", P + "rdbattach", P + "letter", "rdbattach");
        Assert.Matches("Panel2\" style=\"display:block", b.Html);
        b.PostFile(P + "FileUpload2", "j127-letter.txt", Encoding.ASCII.GetBytes("signed letter"), P + "btnYes", "Upload");
        // The uploaded letter is saved under its own name in the site's Uploadletter folder.
        Assert.Equal("signed letter", File.ReadAllText(Path.Combine(site.Web, "Uploadletter", "j127-letter.txt")));
        // Choosing by post hides the upload again.
        b.Post("__EVENTTARGET", P + "rdbbypost", P + "letter", "rdbbypost");
        Assert.DoesNotContain("FileUpload2", b.Html);
    }

    [Fact]
    public void J128_breakdown_report_is_filed_and_the_complaint_completed()
    {
        int comid = Complaint("J128-C", "J128 Co", "j128@cust.example", "J128 Pump");
        int pid = Id("select PID from ProductMaster where Product_Name = 'J128 Pump'");
        // Machine failure data for the serial number used below, starting at two failures.
        site.Sql("insert into MTBF (PID, mname, serialno, totalfailure, uptime, sumoperatetime, user_id) values (@p0, 'J128 Pump-M', 'SN-J128', 2, '2025-12-01', 10, 2)", pid);
        Browser b = Submit(PickComplaint("J128 Co", comid), P + "txtsitecond", "Seal worn");
        // Without answering the Yes or No questions the report is refused and no row is written.
        Assert.Contains("Please select Yes or No", b.Html);
        Assert.Equal(0, site.Sql("select fillid from fillcompalintreport where enq_quot_id = @p0", comid.ToString()).Rows.Count);
        // Posts again from the same page with the missing fields filled in.
        Submit(b, P + "txtsolution", "Seal replaced", P + "txtserialno", "SN-J128", P + "close", "rdb_closeno", P + "letter", "rdbbypost", P + "warranty", "rdb_warranty");
        Assert.Contains("Report sent successfully", b.Html);
        DataRow report = site.Sql("select * from fillcompalintreport where enq_quot_id = @p0", comid.ToString()).Rows[0];
        Assert.Equal(("Breakdown", "J128 Co", "J128 Pump", "Seal replaced", "Bypost", director), ((string)report["visittype"], (string)report["customernm"], (string)report["pname"],
            (string)report["solution"], (string)report["collectletter"], (int)report["EID"]));
        DataRow complaint = site.Sql("select status, adminstatus, siteproblem from complaintform where comid = @p0", comid).Rows[0];
        // The complaint records the site condition, and both of its statuses change.
        Assert.Equal(("Attanded", "Completed", "Seal worn"), ((string)complaint[0], (string)complaint[1], (string)complaint[2]));
        // Filing the report on this serial number raises the failure count from 2 to 3.
        Assert.Equal(3, Id("select totalfailure from MTBF where serialno = 'SN-J128'"));
        // The director gets a report notification flagged new (`sendflag` 1).
        Assert.Equal(1, Id("select sendflag from Add_Multiple_notificaions_fillreport where Rowid = @p0 and EID = @p1", report["fillid"], director));
        // Two users pick complaints at the same time: each report completes its own complaint.
        int x = Complaint("J128-X", "J128 X Co", "j128x@cust.example", "J128 X Pump"), y = Complaint("J128-Y", "J128 Y Co", "j128y@cust.example", "J128 Y Pump");
        Browser first = PickComplaint("J128 X Co", x);
        // A second session picks another complaint between the first session's pick and its
        // submit.
        PickComplaint("J128 Y Co", y);
        Submit(first, P + "txtsolution", "Fixed", P + "close", "rdb_closeno", P + "letter", "rdbbypost", P + "warranty", "rdb_warranty");
        Func<int, string> status = c => (string)site.Sql("select status from complaintform where comid = @p0", c).Rows[0][0];
        // Only the complaint picked in the submitting session changes; the other stays pending.
        Assert.Equal(("Attanded", "Pending"), (status(x), status(y)));
        // The complaint picked first, then its customer.
        b = Login("director");
        b.Get(Fill);
        b.Post("__EVENTTARGET", P + "CheckBox1", P + "CheckBox1", "on");
        // Picking the complaint before the customer must still let the report complete it.
        b.Post("__EVENTTARGET", P + "ddlccode", P + "ddlccode", y.ToString());
        b.Post("__EVENTTARGET", P + "ddlcustnm", P + "ddlcustnm", Id("select custid from complaintform where comid = @p0", y).ToString());
        Submit(b, P + "txtsolution", "Fixed", P + "close", "rdb_closeno", P + "letter", "rdbbypost", P + "warranty", "rdb_warranty");
        Assert.Equal("Attanded", status(y));
    }

    [Fact]
    public void J129_commissioning_report_closes_the_invoice()
    {
        int cid = Client("J129 Ltd");
        int rowid = Invoice("J129-I", 60m, director, 1, cid: cid, client: "J129 Ltd");
        // `RegionStatus` is cleared on the assigned invoice before the commissioning visit.
        site.Sql("update DebtorsMaster set RegionStatus = null where Rowid = @p0", rowid);
        // A commissioning submit without the Yes or No answer is refused.
        Browser b = Submit(Visit("CheckBox2", cid));
        Assert.Contains("Please select Yes or No", b.Html);
        // The `Freeservice` key narrows both lists to this invoice's client and the invoice
        // itself.
        b.Get(Fill + "?Freeservice=" + rowid);
        Assert.Equal(new[] { "J129 Ltd" }, Options(b, "ddlcustnm"));
        Assert.Equal(new[] { "J129-I" }, Options(b, "ddl_customers_Invoiceno_list"));
        Submit(b, P + "ins", "rdb_insbridemexn_yes", P + "txt_remark", "Installed");
        Assert.Equal(302, b.Status);
        // A filed commissioning report redirects to the invoice page's assigned view.
        Assert.EndsWith("/html/DebtorsMaster.aspx?showremark=ShowAssignedInvoice", b.Location);
        DataRow report = site.Sql("select visittype, customernm, days from fillcompalintreport where invoicerowid = @p0", rowid).Rows[0];
        Assert.Equal(("Commissioning", "J129 Ltd", "0"), ((string)report[0], (string)report[1], (string)report[2]));
        DataRow invoice = site.Sql("select DeleStatus, reason from DebtorsMaster where Rowid = @p0", rowid).Rows[0];
        // The invoice is closed with the report's remark stored as its reason.
        Assert.Equal((1, "Installed"), ((int)invoice[0], (string)invoice[1]));
        // The assignment on the invoice is marked with `comm_update` 1.
        Assert.Equal(1, Id("select comm_update from Add_Multiple_ECode_Debtors1 where InvoiceRowid = @p0", rowid));
    }

    [Fact]
    public void J130_amc_report_saves_its_machines()
    {
        Browser b = Amc("J130 Co", "j130@cust.example");
        Assert.Contains("Report sent successfully", b.Html);
        DataRow report = site.Sql("select fillid, visittype, days from fillcompalintreport where customernm = 'J130 Co'").Rows[0];
        Assert.Equal(("AMC", "0"), ((string)report["visittype"], (string)report["days"]));
        DataRow machine = site.Sql("select SrNo, MachineName, Working from Multiple_machines where comid = @p0", report["fillid"]).Rows[0];
        // The Working answer Yes comes from the `rdb_working_y` choice.
        Assert.Equal(("M1", "J130 Co press", "Yes"), ((string)machine[0], (string)machine[1], (string)machine[2]));
        // The director gets one AMC report notification.
        Assert.Equal(1, Id("select count(*) from Add_Multiple_notificaions_amcreport where Rowid = @p0 and EID = @p1", report["fillid"], director));
        // A first machine without a serial number does not hide the next ones.
        int cid = Customer("J130 Two Co", "j130b@cust.example");
        site.Sql("insert into AMC_duration (CID, PID, todate, user_id) select @p0, Rowid, '2030-01-01', 2 from PersonMaster where CID = @p0", cid);
        b = Visit("CheckBox3", cid);
        string g = P + "gv_add_multiple_product$";
        // The first row has a name but no serial number, and it is not saved; only M2 is.
        b.Post(g + "ctl02$txt_machinename", "Unnumbered press", P + "ButtonAdd", "Submit item");
        b.Post(g + "ctl03$txt_machinesrno", "M2", g + "ctl03$txt_machinename", "Drill", P + "ButtonAdd", "Submit item");
        Submit(b);
        Assert.Equal(new[] { "M2" }, site.Sql("select m.SrNo from Multiple_machines m inner join fillcompalintreport f on f.fillid = m.comid where f.customernm = 'J130 Two Co'")
            .Rows.Cast<DataRow>().Select(r => (string)r[0]));
    }

    [Fact]
    public void J131_report_added_alert_is_mailed_to_the_admins()
    {
        // Counts the mail files addressed to the director that carry the AMC report alert subject.
        Func<int> alerts = () => Directory.GetFiles(site.Mail, "*.eml").Select(File.ReadAllText)
            .Count(m => m.Contains("X-Receiver: director@example.com\r\n") && m.Contains("Subject: Alert/Notification- AMC Report Added - By"));
        int before = alerts();
        // Five more admins of the account (not working, so no other list shows them): six addresses in all.
        for (int i = 1; i <= 5; i++)
            site.Sql("insert into AdminSignin (Rowid, Username, Password, user_id) values (@p1, @p0, 'x', 2)", "j131admin" + i,
                Id("insert into EmployeeMaster (User_id, EName, EUname, EEmail, [Type], working_status) values (2, 'J131 Admin', @p0, @p0 + '@example.com', 'A', 0); select SCOPE_IDENTITY()", "j131admin" + i));
        try
        {
            Amc("J131 Co", "j131@cust.example");
            // The test waits up to 30 seconds (60 × 500 ms) for the new message to be written.
            for (int i = 0; i < 60 && alerts() == before; i++) Thread.Sleep(500);
            // Exactly one new alert reaches the director.
            Assert.Equal(before + 1, alerts());
            Assert.Contains("AMC Report Added.", site.MailTo("director@example.com", "Subject: Alert/Notification- AMC Report Added - By"));
            site.MailTo("j131admin5@example.com", "Subject: Alert/Notification- AMC Report Added - By");
        }
        finally
        {
            // The extra admins are removed even when an assertion fails.
            site.Sql("delete from AdminSignin where Username like 'j131admin%'; delete from EmployeeMaster where EUname like 'j131admin%'");
        }
    }

    [Fact]
    public void J132_complaint_closed_notice_is_mailed_to_the_assigned_employees()
    {
        // The complaint is also assigned to the employee, who gets the closing mail.
        int comid = Complaint("J132-C", "J132 Co", "j132@cust.example", "J132 Pump", employee);
        Breakdown("J132 Co", comid);
        string mail = site.MailTo("employee@example.com", "Complaint No : J132-C");
        Assert.Contains("Complaint Closed.", mail);
        // The mail is copied to the director.
        Assert.Contains("Cc: director@example.com", mail);
        // The assigned employee's complaint notification ends with `sendflag` 2.
        Assert.Equal(1, site.Sql("select * from Add_Multiple_notificaions_complaint where Rowid = @p0 and EID = @p1 and sendflag = 2", comid, employee).Rows.Count);
    }

    [Fact]
    public void J133_visit_report_is_mailed_to_the_customer()
    {
        int comid = Complaint("J133-C", "J133 Co", "j133@cust.example", "J133 Pump");
        Breakdown("J133 Co", comid);
        string mail = site.MailTo("j133@cust.example", "Subject: Servicing Complaint Attended");
        // Tags are stripped so the text can be matched across the mail's markup.
        Assert.Contains("Complaint Reference No: J133-C", Regex.Replace(mail, "<[^>]+>", ""));
        Assert.Contains("J133 Pump", mail);
    }

    // ---------------------------------------------------------------- the reports list

    int Report(string visittype, string customer, int eid, DateTime attended)
    {
        // Inserts a report row directly, with the register and attend dates both set to
        // `attended`. The vendor code and remark are read back by J140.
        return Id("insert into fillcompalintreport (complaintnm, customernm, registerdate, attenddate, pname, modelnm, EID, user_id, visittype, vendorcode, remark, uploadpath) "
            + "values ('Noise', @p0, @p2, @p2, 'Pump', 'P-1', @p1, 2, @p3, 'V-7', 'checked', '') ; select SCOPE_IDENTITY()", customer, eid, attended, visittype);
    }

    /// <summary>
    /// Midnight on the first day of the current month.
    /// </summary>
    static DateTime ThisMonth => new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

    [Fact]
    public void J134_month_reports_are_listed_and_an_engineer_sees_his_own()
    {
        Report("Breakdown", "J134 Mine", engineer, ThisMonth);
        Report("Breakdown", "J134 Director", director, ThisMonth);
        Report("Breakdown", "J134 Old", director, ThisMonth.AddMonths(-1));
        var b = Login("director");
        b.Get(Reports);
        // The list starts at the current month, so last month's report is not shown.
        Assert.Contains("J134 Mine", b.Html);
        Assert.Contains("J134 Director", b.Html);
        Assert.DoesNotContain("J134 Old", b.Html);
        Assert.Contains(" records found.", b.Html);
        // An engineer's list is limited to his own reports.
        b = Login("engineer");
        b.Get(Reports);
        Assert.Contains("J134 Mine", b.Html);
        Assert.DoesNotContain("J134 Director", b.Html);
    }

    [Fact]
    public void J135_report_type_filters_the_list()
    {
        Report("Commissioning", "J135 Installed", director, ThisMonth);
        Report("Breakdown", "J135 Broken", director, ThisMonth);
        var b = Login("director");
        b.Get(Reports);
        Assert.Contains("J135 Broken", b.Html);
        // The commissioning choice lists only commissioning reports and drops the Product column.
        b.Post("__EVENTTARGET", P + "rb_commissioning_reoprt", P + "report", "rb_commissioning_reoprt");
        Assert.Contains("J135 Installed", b.Html);
        Assert.DoesNotContain("J135 Broken", b.Html);
        Assert.DoesNotContain("scope=\"col\">Product<", b.Html);
    }

    [Fact]
    public void J136_filters_narrow_the_list_and_stay_across_months()
    {
        int comid = Complaint("J136-C", "J136 Kept", "j136@cust.example", "J136 Pump");
        Report("Breakdown", "J136 Kept", director, ThisMonth);
        Report("Breakdown", "J136 Other", director, ThisMonth);
        var b = Login("director");
        b.Get(Reports);
        // The customer list filters the grid by name.
        b.Post("__EVENTTARGET", P + "ddl_customer_name_list", P + "ddl_customer_name_list", "J136 Kept");
        Assert.Contains("J136 Kept", b.Html);
        Assert.DoesNotContain("J136 Other", b.Html);
        // Going back a month and forward again keeps the customer filter.
        b.Post(P + "btn_Previous_week", "Previous");
        b.Post(P + "btnNextWeek", "Next");
        Assert.Contains("J136 Kept", b.Html);
        Assert.DoesNotContain("J136 Other", b.Html);
    }

    [Fact]
    public void J137_months_page_back_and_stop_at_the_current_one()
    {
        Report("Breakdown", "J137 Last Month", director, ThisMonth.AddMonths(-1).AddDays(3));
        var b = Login("director");
        b.Get(Reports);
        // Next from the current month stops with the end-of-records message.
        b.Post(P + "btnNextWeek", "Next");
        Assert.Contains("You have reached end of the records.", b.Html);
        b.Post(P + "btn_Previous_week", "Previous");
        // Previous shows the month before, by name, and lists its report.
        Assert.Contains(ThisMonth.AddMonths(-1).ToString("MMMM yyyy", CultureInfo.InvariantCulture), Text(b));
        Assert.Contains("J137 Last Month", b.Html);
    }

    [Fact]
    public void J138_notified_reports_are_listed_and_cleared()
    {
        // Five months back, so only the notification view can list the report.
        int fillid = Report("Breakdown", "J138 Notified", director, ThisMonth.AddMonths(-5));
        Report("Breakdown", "J138 Plain", director, ThisMonth.AddMonths(-5));
        // A new notification (`sendflag` 1) for the director on the first report only.
        site.Sql("insert into Add_Multiple_notificaions_fillreport (Rowid, EID, user_id, Status, Ecode, sendflag) values (@p0, @p1, 2, 1, '', 1)", fillid, director);
        var b = Login("director");
        b.Get(Reports + "?page=addedshow_c");
        Assert.Contains("J138 Notified", b.Html);
        Assert.DoesNotContain("J138 Plain", b.Html);
        // Opening the view clears the director's new report flags.
        Assert.Equal(0, site.Sql("select * from Add_Multiple_notificaions_fillreport where EID = @p0 and sendflag = 1", director).Rows.Count);
        // The AMC link lists AMC reports, though the Complaint radio is the markup's default.
        fillid = Report("AMC", "J138 AMC", director, ThisMonth.AddMonths(-5));
        // The AMC notification view reads its own notification table.
        site.Sql("insert into Add_Multiple_notificaions_amcreport (Rowid, EID, user_id, Status, Ecode, sendflag) values (@p0, @p1, 2, 1, '', 1)", fillid, director);
        b.Get(Reports + "?page=addedshow_amc");
        Assert.Contains("J138 AMC", b.Html);
        Assert.Equal(0, site.Sql("select * from Add_Multiple_notificaions_amcreport where EID = @p0 and sendflag = 1", director).Rows.Count);
    }

    [Fact]
    public void J139_reports_are_exported_to_excel()
    {
        Report("Breakdown", "J139 Exported", director, ThisMonth);
        // Twenty more rows, so the grid's first page alone could not hold every row of the month.
        for (int i = 1; i <= 20; i++) Report("Breakdown", "J139 Page " + i, director, ThisMonth);
        var b = Login("director");
        b.Get(Reports);
        string page = b.Html;
        b.Post(P + "btn_exp1", "Export to Excel");
        // The export reply is already in `b.Html`, so these rows can be removed right away.
        site.Sql("delete from fillcompalintreport where customernm like 'J139 Page %'");
        // All rows are exported, not just the grid's first page of 20.
        Assert.All(Enumerable.Range(1, 20), i => Assert.Contains("J139 Page " + i + "<", b.Html));
        Assert.Equal("application/ms-excel", b.Response.Content.Headers.ContentType.MediaType);
        // Reads the content disposition from the content headers, or else from the response
        // headers.
        Assert.Contains("filename=report.xls", b.Response.Content.Headers.ContentDisposition?.ToString() ?? string.Join(";", b.Response.Headers.GetValues("content-disposition")));
        Assert.Contains("J139 Exported", b.Html);
        // Goes back from the saved page to a month with no reports, where the export has nothing
        // to write.
        b.Html = page;
        for (int i = 0; i < 2; i++) b.Post(P + "btn_Previous_week", "Previous");
        b.Post(P + "btn_exp1", "Export to Excel");
        Assert.Contains("No Data For Exporting.", b.Html);
    }

    [Fact]
    public void J140_detail_popups_read_the_report()
    {
        int fillid = Report("AMC", "J140 Co", director, ThisMonth);
        site.Sql("insert into Multiple_machines (SrNo, MachineName, MachFault, ElectFaulr, Working, MChrs, comid, eid, userid) values ('S1', 'J140 press', 'none', 'fuse', 'Yes', '12', @p0, @p1, 2)", fillid, director);
        var b = Login("director");
        // Checks each page method's status, and unescapes the JSON string so the embedded XML tags
        // can be matched.
        string Call(string method, string json) { b.Call(Reports, method, json); Assert.Equal(200, b.Status); return Regex.Unescape(b.Html); }
        // `find_person_mobile_no` is called with the report id in its `CID` field.
        Assert.Contains("<customernm>J140 Co</customernm>", Call("find_person_mobile_no", "{\"CID\":\"" + fillid + "\",\"user_id\":\"2\"}"));
        string machines = Call("bindmachinedetails", "{\"enq_quot_id\":\"" + fillid + "\",\"userid\":\"2\"}");
        Assert.Contains("<MachineName>J140 press</MachineName>", machines);
        Assert.Contains("<ElectFaulr>fuse</ElectFaulr>", machines);
        string details = Call("bindcomplaintdetails", "{\"enq_quot_id\":\"" + fillid + "\",\"userid\":\"2\"}");
        Assert.Contains("<vendorcode>V-7</vendorcode>", details);
        Assert.Contains("<visittype>AMC</visittype>", details);
    }
}
