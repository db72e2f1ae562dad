/*
 * End-to-end tests that drive the site's pages through a Browser and check both the returned HTML
 * and the database rows read back with site.Sql. Each test seeds its own tenant with the Director,
 * Client, Project and Principal helpers, which insert rows directly. It then posts form fields
 * named with the C prefix, or raises postback events through __EVENTTARGET and __EVENTARGUMENT.
 * Value, Codes, Row and Text read the returned HTML with regular expressions. Some tests save
 * b.Html and put it back before posting again, so the next post starts from that earlier page
 * rather than the one just returned.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>J23-J37: clients (html/Home.aspx), projects, principals and stage monitoring. Each test runs as the
/// Director of a tenant of its own, so codes and lists start empty.</summary>
[Collection("site")]
public class ClientsProjectsPrincipalsTests
{
    /// <summary>
    /// Name prefix of the server controls under the content placeholder; form fields and event
    /// targets are built by appending a control id to it.
    /// </summary>
    const string C = "ctl00$ContentPlaceHolder1$";
    /// <summary>
    /// Stage ids that Principal links to every principal it creates; the expected stage lists in
    /// J33 and J34 contain all of them besides the checked stages.
    /// </summary>
    const string Defaults = "1,2,3,4,5,6,7,8,9,11,12,13,19";
    readonly Site site;
    public ClientsProjectsPrincipalsTests(Site site) { this.site = site; }

    /// <summary>A Director (and an employee) of a new tenant, logged in, on the given page.</summary>
    Browser Director(int tenant, string page)
    {
        // Adds two active employees with password 'pw': a Director named "Dir"+tenant with login
        // "d"+tenant, and an Engineer named "Emp"+tenant with login "e"+tenant. It then logs in as
        // the Director and asserts the page loads with status 200.
        const string insert = "insert into EmployeeMaster (User_id, EName, EUname, EPwd, Designation, working_status) values (@p0, @p1, @p2, 'pw', @p3, 1)";
        site.Sql(insert, tenant, "Dir" + tenant, "d" + tenant, "Director");
        site.Sql(insert, tenant, "Emp" + tenant, "e" + tenant, "Engineer");
        var b = new Browser(site);
        b.Login("d" + tenant, "pw");
        b.Get(page);
        Assert.Equal(200, b.Status);
        return b;
    }

    /// <summary>
    /// The tenant number is appended to the name, so Eid(606, "Emp") looks for EName "Emp606".
    /// Rows[0] throws when no such employee exists.
    /// </summary>
    int Eid(int tenant, string name) => (int)site.Sql("select EID from EmployeeMaster where User_id=@p0 and EName=@p1", tenant, name + tenant).Rows[0][0];

    /// <summary>
    /// Takes the first input tag whose name ends in "$" plus name, then returns its value
    /// attribute. For example, "txtCCode" matches "ctl00$ContentPlaceHolder1$txtCCode". If either
    /// match fails, the result is an empty string.
    /// </summary>
    static string Value(Browser b, string name) =>
        Regex.Match(Regex.Match(b.Html, "<input[^>]*name=\"[^\"]*\\$" + Regex.Escape(name) + "\"[^>]*>").Value, "value=\"([^\"]*)\"").Groups[1].Value;

    /// <summary>
    /// Client codes from labels whose id starts with lblCCode, in page order; only "C" followed by
    /// two digits is picked up.
    /// </summary>
    static List<string> Codes(Browser b) => Regex.Matches(b.Html, "lblCCode[^\"]*\">(C\\d\\d)<").Cast<Match>().Select(m => m.Groups[1].Value).ToList();

    /// <summary>
    /// Zero-based grid row holding the code, or -1 when it is absent. Callers add 2 because a
    /// grid's first data row is named ctl02. "ctl0" plus that number gives a valid name only for
    /// rows 0 to 7.
    /// </summary>
    static int Row(Browser b, string code) => Codes(b).IndexOf(code);

    /// <summary>
    /// Removes script blocks and tags, with Singleline so .*? can span lines, then collapses
    /// whitespace runs to one space. This lets text split across cells be matched as one phrase,
    /// such as "PO-1, Gamma, 05 Mar 2025 (Alfa)".
    /// </summary>
    static string Text(Browser b) => Regex.Replace(Regex.Replace(b.Html, "<script.*?</script>|<[^>]+>", " ", RegexOptions.Singleline), "\\s+", " ");

    /// <summary>
    /// Inserts a client row directly, with its name stored exactly as given and fixed contact
    /// fields.
    /// </summary>
    void Client(int tenant, string code, string name) =>
        site.Sql("insert into ClientMaster (CCode, CName, CAddr, CAttention, citypincode, stateCountry, Mobile_no, Emailid, user_id) values (@p0, @p1, 'addr', 'att', 'Goa, 403001', 'Goa, India', '99', 'c@x.in', @p2)", code, name, tenant);

    int Project(int tenant, string code, string name, int eid, int approval = 1)
    {
        // The project gets team "Emp," and team id eid plus ",", cost 1234567, 10 days, status 1
        // and plan approval 1 unless stated. Its PrID is then read back by code and tenant.
        site.Sql("insert into Project_master (PCode, PName, Project_team, Project_team_id, End_user, project_desc, project_cost, project_Time, pro_startdate, End_Date, currency, user_id, P_plan_approval, project_status) values (@p0, @p1, 'Emp,', @p2, 'eu', 'desc', '1234567', '10', '2025-01-01', '2025-01-10', 'INR', @p3, @p4, 1)", code, name, eid + ",", tenant, approval);
        return (int)site.Sql("select PrID from Project_master where PCode=@p0 and user_id=@p1", code, tenant).Rows[0][0];
    }

    /// <summary>
    /// Links the new principal to each Defaults stage and then to each extra stage; for example,
    /// Principal(610, "Alfa", 10, 14) adds 15 links. Extra stages that repeat a default are not
    /// filtered out.
    /// </summary>
    int Principal(int tenant, string name, params int[] stages)
    {
        site.Sql("insert into Principal_Master (Principal_Name, Princ_Address, Products, Payment_term, Delivery_period, user_id) values (@p0, 'addr', 'pumps', '30 days', '4 weeks', @p1)", name, tenant);
        int id = (int)site.Sql("select Prince_id from Principal_Master where Principal_Name=@p0 and user_id=@p1", name, tenant).Rows[0][0];
        foreach (int stage in Defaults.Split(',').Select(int.Parse).Concat(stages))
            site.Sql("insert into Monitoring_stages_id (Princ_id, stages_id, user_id) values (@p0, @p1, @p2)", id, stage, tenant);
        return id;
    }

    /// <summary>
    /// Stage ids linked to the principal, ascending and comma-joined; an empty string when it has
    /// none.
    /// </summary>
    string Stages(int princ) => string.Join(",", site.Sql("select stages_id from Monitoring_stages_id where Princ_id=@p0 order by stages_id", princ).Rows.Cast<DataRow>().Select(r => r[0]));

    [Fact]
    public void J23_Director_adds_a_client_under_the_next_code()
    {
        Browser b = Director(601, "html/Home.aspx");
        // With no clients yet in this tenant, the form offers the first code, C01.
        Assert.Equal("C01", Value(b, "txtCCode"));
        // The lower-case input is stored title-cased, and city and pin are stored joined as "Pune,
        // 411001". The next code offered then becomes C02.
        b.Post(C + "txtCName", "acme tools", C + "txtCity", "pune", C + "txtPin", "411001", C + "txtState", "maharashtra", C + "txtCountry", "india", C + "txtCAddress", "1 Road", C + "btnSave", "Save");
        Assert.Contains("Record inserted successfully", b.Html);
        Assert.Equal("C02", Value(b, "txtCCode"));
        DataRow row = site.Sql("select * from ClientMaster where user_id=601").Rows.Cast<DataRow>().Single();
        Assert.Equal("C01|Acme Tools|Pune, 411001|Maharashtra, India", row["CCode"] + "|" + row["CName"] + "|" + row["citypincode"] + "|" + row["stateCountry"]);
        // A postback raised by insert_time must not show the insert message again.
        b.Post("__EVENTTARGET", C + "insert_time");
        Assert.DoesNotContain("Record inserted successfully", b.Html);
        // A save without an address still succeeds, and the apostrophe survives title-casing:
        // "acme's tools" is stored as "Acme's Tools" under C02.
        b.Post(C + "txtCName", "acme's tools", C + "txtCity", "pune", C + "txtPin", "411001", C + "txtState", "maharashtra", C + "txtCountry", "india", C + "btnSave", "Save");
        Assert.Equal("Acme's Tools", site.Sql("select CName from ClientMaster where user_id=601 and CCode='C02'").Rows[0][0]);
    }

    [Fact]
    public void J24_clients_list_in_pages_or_say_there_are_none()
    {
        Browser b = Director(602, "html/Home.aspx");
        b.Post(C + "btnShowAll", "Show All");
        Assert.Contains("No records found", b.Html);
        // Eleven clients against a ten-row page: page 1 must show 10 codes, page 2 one code, and
        // together 11 distinct codes.
        for (int i = 1; i <= 11; i++) Client(602, "C" + i.ToString("00"), "Client " + i);
        b.Post(C + "btnShowAll", "Show All");
        List<string> first = Codes(b);
        b.Post("__EVENTTARGET", C + "GridView1", "__EVENTARGUMENT", "Page$2");
        List<string> second = Codes(b);
        Assert.Equal(10, first.Count);
        Assert.Single(second);
        Assert.Equal(11, first.Union(second).Count());
    }

    [Fact]
    public void J25_J26_Director_edits_and_deletes_a_client()
    {
        Client(603, "C01", "Alpha");
        Client(603, "C02", "Beta");
        Browser b = Director(603, "html/Home.aspx");
        b.Post(C + "btnShowAll", "Show All");
        // The edit fields of a row are named under GridView1$ctl0N$, where N is the row index plus
        // 2.
        int row = Row(b, "C02");
        string r = C + "GridView1$ctl0" + (row + 2) + "$";
        b.Post("__EVENTTARGET", C + "GridView1", "__EVENTARGUMENT", "Edit$" + row);
        Assert.Equal("Beta", Value(b, "GridView1$ctl0" + (row + 2) + "$txtCName"));
        // Posting the row's ctl00 as the event target saves the edit.
        b.Post(r + "txtCName", "Beta Works", r + "txt_mobileno", "12345", "__EVENTTARGET", r + "ctl00");
        Assert.Contains("Beta Works", Text(b));
        Assert.Equal("Beta Works|12345", string.Join("|", site.Sql("select CName, Mobile_no from ClientMaster where user_id=603 and CCode='C02'").Rows[0].ItemArray));
        // Only the edited client changes; C01 keeps its name.
        Assert.Equal("Alpha", site.Sql("select CName from ClientMaster where user_id=603 and CCode='C01'").Rows[0][0]);
        // The row of C01 is looked up again on the page returned after the edit before its remove
        // link is posted.
        b.Post("__EVENTTARGET", C + "GridView1$ctl0" + (Row(b, "C01") + 2) + "$lnkRemove");
        Assert.DoesNotContain("Alpha", Text(b));
        Assert.Equal("C02", site.Sql("select CCode from ClientMaster where user_id=603").Rows.Cast<DataRow>().Single()[0]);
    }

    [Fact]
    public void J27_J32_the_client_and_project_pages_lead_to_each_other_and_on()
    {
        Browser b = Director(604, "html/Home.aspx");
        // Each navigation button answers with a redirect, checked through Location.
        b.Post(C + "btnAssign", "Projects");
        Assert.EndsWith("/html/ProjectMaster.aspx", b.Location);
        b.Follow();
        // The project page is kept so that later buttons can be posted from it after the test has
        // left it.
        string page = b.Html;
        b.Post(C + "btnExit", "Exit");
        Assert.EndsWith("/html/Home.aspx", b.Location);
        b.Follow();
        Assert.Equal(200, b.Status);
        b.Html = page;
        b.Post(C + "btnAddAssign", "Add Assignment");
        Assert.EndsWith("/html/AddAssignment.aspx", b.Location);
        b.Html = page;
        b.Post(C + "btnCloseAssign", "Individual WIP");
        Assert.EndsWith("/html/IndividualWIP.aspx", b.Location);
    }

    [Fact]
    public void J28_Director_creates_a_project_with_its_team_and_days()
    {
        Client(605, "C01", "Alpha");
        // Maps project name 'Tower' to code P07; choosing Tower later must fill in P07.
        site.Sql("insert into PName_codes (PName, PCode, user_id) values ('Tower', 'P07', 605)");
        Browser b = Director(605, "html/ProjectMaster.aspx");
        int emp = Eid(605, "Emp");
        Assert.Equal("P01", Value(b, "txtPCode"));
        // Changing the end date before any start date is set must still return 200.
        b.Post(C + "EndDate", "2025-01-19", "__EVENTTARGET", C + "EndDate");
        Assert.Equal(200, b.Status);
        b.Post(C + "txt_time", "2025-01-10", "__EVENTTARGET", C + "txt_time");
        // An end date before the start date is refused with a message.
        b.Post(C + "EndDate", "2025-01-01", "__EVENTTARGET", C + "EndDate");
        Assert.Contains("End Date should not be less than start date", b.Html);
        b.Post(C + "EndDate", "2025-01-19", "__EVENTTARGET", C + "EndDate");
        // The count is inclusive: 10 to 19 January gives 19 - 10 + 1 = 10 days, which is later
        // stored as project_Time.
        Assert.Equal("10", Value(b, "txt_completion_time"));
        string cid = site.Sql("select CID from ClientMaster where user_id=605").Rows[0][0].ToString();
        // A full form without any team member is refused, and no project row is written.
        string[] form = { C + "txtPName", "bridge work", C + "ddlCName", cid, C + "ddl_selectProjectManager", emp.ToString(), C + "txt_projectcost", "2500000", C + "rb_currency", "INR", C + "btnSave", "Save" };
        string filled = b.Html;
        b.Post(form);
        Assert.Contains("Please Select Team members.", b.Html);
        Assert.Empty(site.Sql("select PrID from Project_master where user_id=605").Rows);
        b.Html = filled;
        // Retries from the filled page with the employee checked as a team member.
        b.Post(form.Concat(new[] { C + "ddl_employee11$1", emp.ToString() }).ToArray());
        Assert.Contains("Record inserted successfully", b.Html);
        Assert.Equal("P02", Value(b, "txtPCode"));
        DataRow p = site.Sql("select * from Project_master where user_id=605").Rows.Cast<DataRow>().Single();
        // The stored team holds name and id each followed by a comma, and the project manager is
        // the same employee.
        Assert.Equal("P01|Bridge Work|Emp605,|" + emp + ",|10|INR|1|" + emp, string.Join("|", p["PCode"], p["PName"], p["Project_team"], p["Project_team_id"], p["project_Time"], p["currency"], p["P_plan_approval"], p["projectmanager_id"]));
        b.Post(C + "ddlPDetails", "Tower", "__EVENTTARGET", C + "ddlPDetails");
        Assert.Equal("P07", Value(b, "txtPCode"));
    }

    [Fact]
    public void J29_Director_lists_and_edits_a_project_and_its_team()
    {
        Browser b = Director(606, "html/ProjectMaster.aspx");
        int dir = Eid(606, "Dir"), emp = Eid(606, "Emp");
        Project(606, "P01", "Road", emp);
        int prid = Project(606, "P02", "Bridge", emp);
        b.Post(C + "btnShowAll", "Show All");
        // The cost 1234567 is shown with Indian digit grouping, 12,34,567.
        Assert.Contains("12,34,567", b.Html);
        Assert.Contains("Road", b.Html);
        // Row 0 is P02, as the check against prid below shows.
        b.Post("__EVENTTARGET", C + "gv_Project_details", "__EVENTARGUMENT", "Edit$0");
        string r = C + "gv_Project_details$ctl02$";
        // The employee already on the team shows as checked.
        Assert.Matches("checked=\"checked\" value=\"" + emp + "\"", b.Html);
        // Checking the Director adds them to the team. The new end date gives 1 to 20 January
        // inclusive, which is 20 days.
        b.Post(r + "txt_pname", "Bridge Repair", r + "txt_pro_end_date", "2025-01-20", r + "chkprojectteam$0", dir.ToString(), "__EVENTTARGET", r + "ctl00");
        Assert.Contains("Bridge Repair", b.Html);
        DataRow p = site.Sql("select * from Project_master where PrID=@p0", prid).Rows[0];
        Assert.Equal("Bridge Repair|20|Dir606,Emp606,|" + dir + "," + emp + ",", string.Join("|", p["PName"], p["project_Time"], p["Project_team"], p["Project_team_id"]));
    }

    [Fact]
    public void J30_J31_Director_deletes_closes_and_approves_projects()
    {
        Browser b = Director(607, "html/ProjectMaster.aspx");
        int emp = Eid(607, "Emp");
        int kept = Project(607, "P01", "Kept", emp, approval: 0);
        int closed = Project(607, "P02", "Closed", emp);
        int deleted = Project(607, "P03", "Deleted", emp);
        b.Post(C + "btnShowAll", "Show All");
        // Row 0 is P03 here, since its row is the one removed. Close$0 then hits P02, and
        // Approve$0 hits P01.
        b.Post("__EVENTTARGET", C + "gv_Project_details", "__EVENTARGUMENT", "Delete$0");
        Assert.Empty(site.Sql("select PrID from Project_master where PrID=@p0", deleted).Rows);
        b.Post("__EVENTTARGET", C + "gv_Project_details", "__EVENTARGUMENT", "Close$0");
        // Closing sets project_status to 0 and drops the project from the list.
        Assert.Equal(0, site.Sql("select project_status from Project_master where PrID=@p0", closed).Rows[0][0]);
        Assert.DoesNotContain("Closed", Text(b));
        b.Post("__EVENTTARGET", C + "gv_Project_details", "__EVENTARGUMENT", "Approve$0");
        Assert.Contains("project plan approved", b.Html);
        Assert.Equal(1, site.Sql("select P_plan_approval from Project_master where PrID=@p0", kept).Rows[0][0]);
        // This deletes P01. With only the closed P02 left, the code offered on reload is P03.
        b.Post("__EVENTTARGET", C + "gv_Project_details", "__EVENTARGUMENT", "Delete$0");
        b.Get("html/ProjectMaster.aspx");
        Assert.Equal("P03", Value(b, "txtPCode"));
    }

    [Fact]
    public void J33_Director_adds_a_principal_with_its_stages()
    {
        Browser b = Director(609, "html/PrincipalMaster.aspx");
        // The two checked stages, 10 and 14, are stored together with every default stage.
        b.Post(C + "txtprinc", "Alfa Pumps", C + "txtAddress", "Pune", C + "txtproduct", "pumps", C + "txtpterms", "30 days", C + "txtdelivery", "4 weeks",
            C + "CheckBoxList1$0", "10", C + "CheckBoxList1$1", "14", C + "btnSubmit", "Submit");
        Assert.Contains("Record inserted successfully", b.Html);
        DataRow p = site.Sql("select * from Principal_Master where user_id=609").Rows.Cast<DataRow>().Single();
        Assert.Equal("Alfa Pumps|Pune|pumps|30 days|4 weeks", string.Join("|", p["Principal_Name"], p["Princ_Address"], p["Products"], p["Payment_term"], p["Delivery_period"]));
        Assert.Equal("1,2,3,4,5,6,7,8,9,10,11,12,13,14,19", Stages((int)p["Prince_id"]));
    }

    [Fact]
    public void J34_Director_edits_a_principal_and_its_stages_keeping_the_defaults()
    {
        int id = Principal(610, "Alfa", 10, 14);
        Browser b = Director(610, "html/PrincipalMaster.aspx");
        b.Post(C + "btnshow", "Show");
        // ctl02 is the first grid row. Its edit link loads the principal into the form and turns
        // the submit button into Update.
        b.Post("__EVENTTARGET", C + "Gr_Principal_Master$ctl02$lnkEdit");
        Assert.Equal("Alfa", Value(b, "txtprinc"));
        Assert.Equal("Update", Value(b, "btnSubmit"));
        Assert.Contains("checked=\"checked\" value=\"14\"", b.Html);
        // Posting an empty value unchecks stage 14 and index 10 checks 24. The expected result
        // keeps stage 10 and every default stage.
        b.Post(C + "txtprinc", "Alfa Ltd", C + "txtAddress", "Pune", C + "CheckBoxList1$1", "", C + "CheckBoxList1$10", "24", C + "btnSubmit", "Update");
        Assert.Contains("Record updated successfully", b.Html);
        Assert.Equal("Alfa Ltd", site.Sql("select Principal_Name from Principal_Master where Prince_id=@p0", id).Rows[0][0]);
        Assert.Equal("1,2,3,4,5,6,7,8,9,10,11,12,13,19,24", Stages(id));
        // After Alfa has been opened for edit, opening Beta must not carry Alfa's checked stage 24
        // over; only Beta's own stage 26 shows.
        Principal(610, "Beta", 26);
        b.Post(C + "btnshow", "Show");
        b.Post("__EVENTTARGET", C + "Gr_Principal_Master$ctl02$lnkEdit");
        b.Post(C + "btnshow", "Show");
        b.Post("__EVENTTARGET", C + "Gr_Principal_Master$ctl03$lnkEdit");
        Assert.Equal("Beta", Value(b, "txtprinc"));
        Assert.DoesNotContain("checked=\"checked\" value=\"24\"", b.Html);
        Assert.Contains("checked=\"checked\" value=\"26\"", b.Html);
    }

    [Fact]
    public void J35_Director_lists_principals_with_their_stage_icons()
    {
        Principal(611, "Alfa", 10);
        Principal(611, "Beta", 24);
        Browser b = Director(611, "html/PrincipalMaster.aspx");
        b.Post(C + "btnshow", "Show");
        Assert.Contains("2 records found!!", b.Html);
        // Splitting on each lblprince label id gives one chunk per grid row after the first. Row 1
        // is Alfa, with stage 10's "OA / PI" icon, and row 2 is Beta, with stage 24's "Drawing"
        // icon.
        string[] rows = Regex.Split(b.Html, "lblprince[^\"]*\"");
        Assert.Contains("alt=\"OA / PI\"", rows[1]);
        Assert.DoesNotContain("alt=\"Drawing\"", rows[1]);
        Assert.Contains("alt=\"Drawing\"", rows[2]);
        Assert.DoesNotContain("alt=\"OA / PI\"", rows[2]);
    }

    [Fact]
    public void J36_a_principal_is_deleted_only_without_customer_orders()
    {
        int ordered = Principal(612, "Ordered");
        int free = Principal(612, "Free");
        // A customer order that references "Ordered" must block its deletion.
        site.Sql("insert into Add_Customer_PO_Details (prince_id, user_id, Status) values (@p0, 612, 1)", ordered);
        Browser b = Director(612, "html/PrincipalMaster.aspx");
        b.Post(C + "btnshow", "Show");
        string list = b.Html;
        b.Post("__EVENTTARGET", C + "Gr_Principal_Master$ctl02$lnkDelete");
        Assert.Contains("Data already Exist in Customer order", b.Html);
        // The list is restored so the second delete is posted from the same grid, where ctl03 is
        // "Free".
        b.Html = list;
        b.Post("__EVENTTARGET", C + "Gr_Principal_Master$ctl03$lnkDelete");
        Assert.Contains("Record deleted successfully", b.Html);
        Assert.Equal(ordered, site.Sql("select Prince_id from Principal_Master where user_id=612").Rows.Cast<DataRow>().Single()[0]);
        // Deleting a principal also removes its stage links.
        Assert.Equal("", Stages(free));
    }

    [Fact]
    public void J37_a_principal_s_orders_show_its_own_stage_columns()
    {
        int alfa = Principal(613, "Alfa", 10);
        int beta = Principal(613, "Beta", 24);
        Client(613, "C01", "Gamma");
        int cid = (int)site.Sql("select CID from ClientMaster where user_id=613").Rows[0][0];
        // Each order fills only the stage column of its own principal's extra stage.
        site.Sql("insert into Add_Customer_PO_Details (Cust_id, prince_id, [Date], Status, user_id, PO_No, stage10) values (@p0, @p1, '2025-03-05', 1, 613, 'PO-1', 'OA sent')", cid, alfa);
        site.Sql("insert into Add_Customer_PO_Details (Cust_id, prince_id, [Date], Status, user_id, PO_No, stage24) values (@p0, @p1, '2025-03-07', 1, 613, 'PO-2', 'drawn')", cid, beta);
        Browser b = Director(613, "html/Monitor_stages.aspx");
        // Choosing Alfa must list only Alfa's order, under stage 10's "OA / PI" column with its
        // value "OA sent".
        b.Post(C + "ddl_PrincipalName", alfa.ToString(), "__EVENTTARGET", C + "ddl_PrincipalName");
        string text = Text(b);
        // The message is matched exactly as the page renders it, with no space after the count.
        Assert.Contains("1record found!!!!", text);
        Assert.Contains("PO-1, Gamma, 05 Mar 2025 (Alfa)", text);
        Assert.Contains("OA / PI", text);
        Assert.Contains("OA sent", text);
        Assert.DoesNotContain("PO-2", text);
        Assert.DoesNotContain("Drawing", text);
        // The page method returns the principal's stage rows as XML inside an escaped string. The
        // string is unescaped before searching, and it must hold stage 10 but not 24.
        string xml = b.Call("html/Monitor_stages.aspx", "bind_principal_colunm", "{\"user_id\":\"613\",\"Prince_id\":\"" + alfa + "\"}");
        Assert.Contains("<stages_id>10</stages_id>", Regex.Unescape(xml));
        Assert.DoesNotContain("<stages_id>24</stages_id>", Regex.Unescape(xml));
        // A Browser that has not logged in gets no stage rows from the same call.
        Assert.DoesNotContain("stages_id", new Browser(site).Call("html/Monitor_stages.aspx", "bind_principal_colunm", "{\"user_id\":\"613\",\"Prince_id\":\"" + alfa + "\"}"));
    }
}
