/*
 * Drives the leave, expense, advance and attendance pages end to end through a scripted Browser
 * against the shared "site" fixture. Each test seeds rows with site.Sql, signs in through As,
 * posts form fields named with the P prefix, then reads back both the page HTML and the database.
 * Cleanup deletes run before the assertions, so seeded rows are removed even when an assertion
 * fails. Several tests wipe AddExpenses, AssignAdvance or a year of Attendence_modify outright,
 * which only stays sound because the "site" collection keeps these classes from running in
 * parallel.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>J93-J115: leave (Admin/AvailLeaves), expenses and advances (Admin/ApproveExpenses, Admin/EventMater,
/// Admin/AssignAdvance, ShowExpenses) and attendance (html/AttendanceRegister, html/AttendanceMaster).</summary>
[Collection("site")]
public class LeaveExpenseAttendanceTests
{
    /// <summary>
    /// Naming-container prefix of controls inside the content placeholder; a posted field name is P
    /// plus the control id, e.g. P + "txtDate" targets the leave date box.
    /// </summary>
    const string P = "ctl00$ContentPlaceHolder1$";
    readonly Site site;
    public LeaveExpenseAttendanceTests(Site site) { this.site = site; }


    /// <summary>Logged in and through the master once, which keeps the Director's designation in the session.</summary>
    Browser As(string login, string page)
    {
        var b = new Browser(site);
        b.Login(login, login + "123");
        b.Get("html/mainpage.aspx");
        b.Get(page);
        Assert.Equal(200, b.Status);
        return b;
    }

    /// <summary>
    /// Posts only __EVENTTARGET, which is how a LinkButton or grid link raises its server-side
    /// click.
    /// </summary>
    static void Click(Browser b, string control) => b.Post("__EVENTTARGET", P + control);

    /// <summary>
    /// Purpose doubles as the test's marker, so each test finds and deletes only its own leave
    /// rows.
    /// </summary>
    DataTable Leaves(string purpose) => site.Sql("select * from AvailLeaves where Purpose=@p0", purpose);

    [Fact]
    public void J93_employee_applies_for_half_and_several_days_leave()
    {
        Browser b = As("employee", "Admin/AvailLeaves.aspx");
        // Opens the add-leave panel first; the leave fields are only posted back once that panel
        // is shown.
        b.Post(P + "btn_add_leave", "x");
        // The radio button raises an autopostback through __EVENTTARGET, switching the form to the
        // half-day fields before they are filled.
        b.Post("__EVENTTARGET", P + "rbHalf", P + "LeaveType", "rbHalf");
        b.Post(P + "txtDate", "2031-03-05", P + "ddl_amPM_list", "PM", P + "txtPurpose", "J93 half", P + "btnSubmit", "Submit");
        b.Post("__EVENTTARGET", P + "rbMultiple", P + "LeaveType", "rbMultiple");
        b.Post(P + "txtFrom", "2031-03-10", P + "txtTo", "2031-03-12", P + "txtPurpose2", "J93 trip", P + "btnSubmit", "Submit");
        DataRow half = Leaves("J93 half").Rows[0], trip = Leaves("J93 trip").Rows[0];
        // Deleting before the assertions keeps leftover rows out of later runs even if an
        // assertion below fails.
        site.Sql("delete from AvailLeaves where Purpose like 'J93%'");
        // A half day is stored as 5 hours with its AM/PM part, and the date text is kept as
        // day-month-year.
        Assert.Equal(new object[] { site.Eid("employee").ToString(), "Half", 5, "PM", "05-03-2031", "Pending" }, new[] { half["ECode"], half["Type"], half["Hours"], half["am_pm"], half["fromdatevar"], half["Approve"] });
        // Dayscount counts both ends of the span, so the tenth to the twelfth gives 12 - 10 + 1 =
        // 3, while Hours stays 0 for a multiple-day leave.
        Assert.Equal(new object[] { "Multiple", 0, 3, "12-03-2031" }, new[] { trip["Type"], trip["Hours"], trip["Dayscount"], trip["Todatevar"] });
        Assert.Contains("<td>J93 trip</td><td>Multiple</td><td>10-03-2031</td><td>12-03-2031</td><td>Pending</td>", b.Html);
    }

    [Fact]
    public void J93_leave_without_a_date_is_not_filed()
    {
        Browser b = As("employee", "Admin/AvailLeaves.aspx");
        b.Post(P + "btn_add_leave", "x");
        b.Post("__EVENTTARGET", P + "rbSingle", P + "LeaveType", "rbSingle");
        // An empty date with a purpose must still return the page normally (200) and must insert
        // no row.
        b.Post(P + "txtDate1", "", P + "txtPurpose1", "J93 no date", P + "btnSubmit", "Submit");
        Assert.Equal(200, b.Status);
        Assert.Empty(Leaves("J93 no date").Rows);
    }

    [Fact]
    public void J94_employee_sees_only_own_leaves()
    {
        // The employee's row carries the display date strings; the director's row has only
        // FromDate, so any leak would surface through its Purpose text.
        site.Sql("insert into AvailLeaves (ECode, Purpose, [Type], fromdatevar, Todatevar, FromDate, Approve, user_id) values (@p0, 'J94 mine', 'Single', '01-02-2031', '01-02-2031', '2031-02-01', 'Approve', 2)", site.Eid("employee").ToString());
        site.Sql("insert into AvailLeaves (ECode, Purpose, [Type], FromDate, Approve, user_id) values (@p0, 'J94 theirs', 'Single', '2031-02-02', 'Pending', 2)", site.Eid("director").ToString());
        Browser b = As("employee", "Admin/AvailLeaves.aspx");
        site.Sql("delete from AvailLeaves where Purpose like 'J94%'");
        Assert.Contains("<td>J94 mine</td><td>Single</td><td>01-02-2031</td><td>01-02-2031</td><td>Approve</td>", b.Html);
        Assert.DoesNotContain("J94 theirs", b.Html);
        // The lookup button for other employees' leaves must not be rendered for an ordinary
        // employee.
        Assert.DoesNotContain("btn_show_leaves", b.Html);
    }

    [Fact]
    public void J95_Director_looks_up_an_employees_leaves_in_a_range()
    {
        string ecode = site.Eid("employee").ToString();
        // Two days fall inside the month searched below and one falls in the following month, so
        // the range filter is tested on both sides.
        foreach (string day in new[] { "2031-05-04", "2031-05-20", "2031-06-02" })
            site.Sql("insert into AvailLeaves (ECode, Purpose, FromDate, ToDate, Dayscount, user_id) values (@p0, 'J95', @p1, @p1, 1, 2)", ecode, day);
        Browser b = As("director", "Admin/AvailLeaves.aspx");
        b.Post(P + "btn_show_leaves", "x");
        // Choosing the name posts back and fills txtECode with that employee's code, which the
        // regex checks through the value attribute placed before the txtECode id.
        b.Post("__EVENTTARGET", P + "ddlEName", P + "ddlEName", ecode);
        Assert.Matches("value=\"" + ecode + "\"[^>]*txtECode", b.Html);
        b.Post(P + "txtFrom_date", "2031-05-01", P + "txtTo_date", "2031-05-31", P + "btnShowLeave", "Show");
        string found = b.Html;
        // A second search over a month with no leaves must report that none were found; the first
        // result is kept in found before this post overwrites the HTML.
        b.Post(P + "txtFrom_date", "2031-07-01", P + "txtTo_date", "2031-07-31", P + "btnShowLeave", "Show");
        site.Sql("delete from AvailLeaves where Purpose='J95'");
        Assert.Contains("<td>" + ecode + "</td><td>04-05-2031</td>", found);
        Assert.Contains("<td>" + ecode + "</td><td>20-05-2031</td>", found);
        Assert.DoesNotContain("02-06-2031", found);
        Assert.Contains("No Leaves found", b.Html);
    }

    [Fact]
    public void J96_employee_files_a_back_dated_report()
    {
        Browser b = As("employee", "Admin/AvailLeaves.aspx");
        b.Post(P + "btn_back_date_reoprt", "x");
        b.Post(P + "txt_report_date", "2031-04-07", P + "txt_report_desc", "J96 site visit", P + "btn_submit_report", "Submit Report");
        // Only the columns checked below are selected, in the order of the expected ItemArray.
        DataTable row = site.Sql("select Empid, add_date, back_date_reoprt, back_reoprt_approve_status from Work_progress where progress_desc='J96 site visit'");
        site.Sql("delete from Work_progress where progress_desc='J96 site visit'");
        Assert.Contains("Reoprt reason submited successfully.", b.Html);
        // The report date becomes add_date, and both back-date flags are stored false.
        Assert.Equal(new object[] { site.Eid("employee"), new DateTime(2031, 4, 7), false, false }, row.Rows[0].ItemArray);
    }

    /// <summary>Two sent claims (350 and 100) and one advance of 1000 for the employee.</summary>
    void Claims()
    {
        // Both tables are emptied outright, so claims and advances left by other tests cannot
        // change the sums asserted later.
        site.Sql("delete from AddExpenses; delete from AssignAdvance");
        // Sent but unapproved claim whose parts add up to its Total: 100 + 50 + 200 + 0 = 350.
        site.Sql("insert into AddExpenses (EmpID, SubmittedDate, TA, DA, Lodging, Others, Total, TANarration, SentFlag, ApproveExpenses, user_id) values (@p0, '2031-03-04', 100, 50, 200, 0, 350, 'J97 bus', 1, 0, 2)", site.Eid("employee"));
        // Second claim: 40 + 50 + 0 + 10 = 100; the two sent claims add up to 450.
        site.Sql("insert into AddExpenses (EmpID, SubmittedDate, TA, DA, Lodging, Others, Total, TANarration, SentFlag, ApproveExpenses, user_id) values (@p0, '2031-03-05', 40, 50, 0, 10, 100, 'J97 auto', 1, 0, 2)", site.Eid("employee"));
        site.Sql("insert into AssignAdvance (EmpID, AssignAdvance, AssignedDate, user_id) values (@p0, 1000, '2031-03-01', 2)", site.Eid("employee"));
    }

    Browser OpenClaims()
    {
        Browser b = As("director", "Admin/ApproveExpenses.aspx");
        // GridView ids count rows from ctl02 because ctl01 is the header, so this opens the first
        // listed employee's claims.
        Click(b, "GridView1$ctl02$lnkEName");
        return b;
    }

    [Fact]
    public void J97_J98_manager_lists_and_opens_pending_claims()
    {
        Claims();
        Browser b = As("director", "Admin/ApproveExpenses.aspx");
        Assert.Contains(">Demo Employee</a>", b.Html);
        Click(b, "GridView1$ctl02$lnkEName");
        site.Sql("delete from AddExpenses; delete from AssignAdvance");
        Assert.Contains("<td>04-03-2031</td><td>100.00</td><td>J97 bus</td><td>50.00</td><td>200.00</td>", b.Html);
        Assert.Contains("J97 auto", b.Html);
    }

    [Fact]
    public void J99_manager_approves_ticked_claims_against_the_advance()
    {
        Claims();
        Browser b = OpenClaims();
        // Approving with nothing ticked must only show the prompt and change no rows.
        b.Post(P + "btnApprove", "Approve");
        Assert.Contains("Please select Expenses to Approve", b.Html);
        // Ticks only the first claim row (ctl02), the 350 claim.
        b.Post(P + "GridView2$ctl02$chk_all", "on", P + "btnApprove", "Approve");
        DataTable claims = site.Sql("select TANarration, ApproveExpenses from AddExpenses order by Rowid");
        DataRow advance = site.Sql("select TotalExpenses, Sanctioned, Balance from AssignAdvance").Rows[0];
        site.Sql("delete from AddExpenses; delete from AssignAdvance");
        Assert.Contains("Approved successfully", b.Html);
        Assert.Equal(new object[] { 1, 0 }, new[] { claims.Rows[0][1], claims.Rows[1][1] });
        // TotalExpenses sums both sent claims (350 + 100 = 450), while Sanctioned counts only the
        // approved 350 and Balance is 1000 - 350 = 650.
        Assert.Equal(new object[] { 450m, 350m, 650m }, advance.ItemArray);
        // The approved claim must drop out of the pending grid after the postback.
        Assert.DoesNotContain("J97 bus", b.Html);
    }

    [Fact]
    public void J99_ticked_claims_are_approved_together_and_each_approval_counts_its_own()
    {
        Claims();
        Browser b = OpenClaims();
        b.Post(P + "GridView2$ctl02$chk_all", "on", P + "GridView2$ctl03$chk_all", "on", P + "btnApprove", "Approve");
        // With both rows ticked, both claims are approved and Sanctioned becomes 350 + 100 = 450.
        object[] both = { site.Sql("select * from AddExpenses where ApproveExpenses=1").Rows.Count, site.Sql("select Sanctioned, Balance from AssignAdvance").Rows[0][0] };
        Claims();
        // The first claim is then approved while the employee has no advance row at all.
        site.Sql("delete from AssignAdvance");
        b = OpenClaims();
        b.Post(P + "GridView2$ctl02$chk_all", "on", P + "btnApprove", "Approve");
        site.Sql("insert into AssignAdvance (EmpID, AssignAdvance, AssignedDate, user_id) values (@p0, 1000, '2031-03-01', 2)", site.Eid("employee"));
        // After the advance is restored, the first grid row is now the 100 claim, so only it is
        // counted against the advance.
        b.Post(P + "GridView2$ctl02$chk_all", "on", P + "btnApprove", "Approve");
        DataRow second = site.Sql("select Sanctioned, Balance, TillDate from AssignAdvance").Rows[0];
        // A fresh, signed-out Browser is given the last page and response, so the posted form
        // carries no session.
        var gone = new Browser(site) { Html = b.Html, Response = b.Response };
        gone.Post();
        site.Sql("delete from AddExpenses; delete from AssignAdvance");
        Assert.Equal(new object[] { 2, 450m }, both);
        // Sanctioned 100 and Balance 1000 - 100 = 900 show that the earlier approval made without
        // an advance is not counted against the new one; TillDate reads back as the advance's
        // assigned date.
        Assert.Equal(new object[] { 100m, 900m, new DateTime(2031, 3, 1) }, second.ItemArray);
        // Replaying the form without a session must redirect to the login page.
        Assert.Equal("/index.aspx", gone.Location);
    }

    [Fact]
    public void J100_manager_views_expense_limits()
    {
        // The limit column holds text, so it is inserted as '1500'.
        site.Sql("insert into ExpenseMaster (Head, Grade, AreaType, limit, user_id) values ('J100 Lodging', 'G1', 'Metro', '1500', 2)");
        Browser b = As("director", "Admin/ApproveExpenses.aspx");
        b.Post(P + "btnShow", "Show Expense Limits");
        site.Sql("delete from ExpenseMaster where Head='J100 Lodging'");
        Assert.Contains("<td>J100 Lodging</td><td>G1</td><td>Metro</td><td>1500</td>", b.Html);
    }

    [Fact]
    public void J101_admin_adds_an_expense_head_once()
    {
        site.Sql("insert into ExpenseHead (ExpenseHead, user_id) values ('J101 Travel', 2)");
        Browser b = As("director", "Admin/EventMater.aspx");
        b.Post(P + "btnAddHeads", "x");
        // Typing an existing head posts back through the text box and must show the duplicate
        // message and disable the submit button.
        b.Post("__EVENTTARGET", P + "txtHead", P + "txtHead", "J101 Travel");
        Assert.Contains("This Expense Head is already exists.", b.Html);
        Assert.Matches("btnSubmitHead\"[^>]*disabled", b.Html);
        b.Post("__EVENTTARGET", P + "txtHead", P + "txtHead", "J101 Food");
        b.Post(P + "btnSubmitHead", "Submit");
        // Exactly one row may come out of a single submit, tagged with user_id 2.
        int count = site.Sql("select * from ExpenseHead where ExpenseHead='J101 Food' and user_id=2").Rows.Count;
        site.Sql("delete from ExpenseHead where ExpenseHead like 'J101%'");
        Assert.Contains("Expense Head inserted successfully", b.Html);
        Assert.Equal(1, count);
        // The signed-out replay of the last form must be sent to the login page.
        var gone = new Browser(site) { Html = b.Html, Response = b.Response };
        gone.Post();
        Assert.Equal("/index.aspx", gone.Location);
    }

    [Fact]
    public void J102_admin_sets_a_limit_per_head_grade_and_area()
    {
        // Seeds a head, a grade and an area type so that the three dropdowns posted below have
        // these values to choose.
        site.Sql("insert into ExpenseHead (ExpenseHead, user_id) values ('J102 Food', 2); insert into Grade_Designation (Grade, Designations, user_id) values ('J102 G', 'Director', 2); insert into AreaType_Cities (AreaType, Cities, user_id) values ('J102 Metro', 'Pune', 2)");
        Browser b = As("director", "Admin/EventMater.aspx");
        b.Post(P + "btnAssignLimit", "x");
        b.Post(P + "ddlExpense", "J102 Food", P + "ddlGrade", "J102 G", P + "ddlAreaType", "J102 Metro", P + "txtHeadLimit", "750", P + "btnSubmitLimit", "Submit");
        DataTable limit = site.Sql("select Grade, AreaType, limit from ExpenseMaster where Head='J102 Food' and user_id=2");
        site.Sql("delete from ExpenseMaster where Head='J102 Food'; delete from ExpenseHead where ExpenseHead='J102 Food'; delete from Grade_Designation where Grade='J102 G'; delete from AreaType_Cities where AreaType='J102 Metro'");
        Assert.Contains("Record inserted successfully", b.Html);
        // The limit is read back as text "750" next to the chosen grade and area type.
        Assert.Equal(new object[] { "J102 G", "J102 Metro", "750" }, limit.Rows[0].ItemArray);
    }

    [Fact]
    public void J103_admin_defines_a_grade_for_ticked_designations()
    {
        Browser b = As("director", "Admin/EventMater.aspx");
        b.Post(P + "btnAssignGeade", "x");
        // Collects each checkbox's posted name and value from the rendered designation list, so
        // the ticks below use the names the page actually rendered.
        var boxes = Regex.Matches(b.Html, "name=\"(" + Regex.Escape(P) + "cbDesignations\\$\\d+)\" value=\"(\\d+)\"");
        // Ticks the first two listed designations only.
        b.Post(P + "txtGrade", "J103 A", boxes[0].Groups[1].Value, boxes[0].Groups[2].Value, boxes[1].Groups[1].Value, boxes[1].Groups[2].Value, P + "btnSubmitGrade", "Submit");
        DataTable rows = site.Sql("select Designations from Grade_Designation where Grade='J103 A' and user_id=2 order by Designations");
        site.Sql("delete from Grade_Designation where Grade='J103 A'");
        Assert.Contains("Grade decided successfully", b.Html);
        // The test expects the first two listed designations to be Director and Project Manager,
        // stored one row each under the new grade.
        Assert.Equal(new object[] { "Director", "Project Manager" }, new[] { rows.Rows[0][0], rows.Rows[1][0] });
    }

    [Fact]
    public void J104_admin_defines_an_area_type_and_its_cities()
    {
        Browser b = As("director", "Admin/EventMater.aspx");
        b.Post(P + "btnAssignAreaType", "x");
        // The cities text is stored unchanged in one row, comma and space included.
        b.Post(P + "txtAreaType", "J104 Metro", P + "txtCities", "Mumbai, Delhi", P + "btnSubmitAreaType", "Submit");
        DataTable rows = site.Sql("select Cities from AreaType_Cities where AreaType='J104 Metro' and user_id=2");
        // Typing the area type that now exists posts back and must disable its submit button.
        b.Post("__EVENTTARGET", P + "txtAreaType", P + "txtAreaType", "J104 Metro");
        site.Sql("delete from AreaType_Cities where AreaType='J104 Metro'");
        Assert.Equal("Mumbai, Delhi", rows.Rows[0][0]);
        Assert.Matches("btnSubmitAreaType\"[^>]*disabled", b.Html);
    }

    [Fact]
    public void J105_admin_goes_to_assign_advance()
    {
        Browser b = As("director", "Admin/EventMater.aspx");
        // This button only redirects; the 302 and its Location are checked without following it.
        b.Post(P + "btnAssignAdvance", "x");
        Assert.Equal(302, b.Status);
        Assert.EndsWith("/Admin/AssignAdvance.aspx", b.Location);
    }

    [Fact]
    public void J106_J107_admin_assigns_an_advance_carrying_the_balance_and_views_them()
    {
        int eid = site.Eid("employee");
        // The only advance row for the employee has a Balance of 300 left over from an old advance
        // of 500.
        site.Sql("delete from AssignAdvance; insert into AssignAdvance (EmpID, AssignAdvance, AssignedDate, Balance, user_id) values (@p0, 500, '2020-01-01', 300, 2)", eid);
        Browser b = As("director", "Admin/AssignAdvance.aspx");
        // Assigning 1000 must carry the old balance forward into the new advance.
        b.Post(P + "ddlEName", eid.ToString(), P + "txtAdvanceAmount", "1000", P + "btnSubmitAdvance", "Assign");
        Assert.Contains("Previous Balance is 300 and forwarded in Advance.", b.Html);
        b.Post(P + "ddlEName", eid.ToString(), P + "btnShow", "Show Advances");
        string shown = b.Html;
        // With no employee selected, Show must answer with a prompt instead of a list.
        b.Post(P + "ddlEName", "-Select-", P + "btnShow", "Show Advances");
        DataTable rows = site.Sql("select AssignAdvance from AssignAdvance where AssignedDate > '2020-01-01'");
        site.Sql("delete from AssignAdvance");
        // The new advance is 1000 + 300 = 1300.
        Assert.Equal(1300m, rows.Rows[0][0]);
        Assert.Contains("<td>1300.00</td>", shown);
        Assert.Contains("<td>01-01-2020</td><td>500.00</td>", shown);
        Assert.Contains("Please select Employee from list", b.Html);
        // Assigning without an employee must not insert a row.
        b.Post(P + "ddlEName", "-Select-", P + "txtAdvanceAmount", "1000", P + "btnSubmitAdvance", "Assign");
        Assert.Contains("Record not inserted", b.Html);
        var gone = new Browser(site) { Html = b.Html, Response = b.Response };
        // The Show button posted from a signed-out browser must redirect to the login page.
        gone.Post(P + "btnShow", "Show Advances");
        Assert.EndsWith("/index.aspx", gone.Location);
    }

    /// <summary>
    /// Full month name and four-digit year in invariant culture, matching the page's month caption
    /// whatever the server culture is.
    /// </summary>
    static string MonthYear(DateTime d) => d.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void J108_J109_admin_views_an_employees_expenses_by_month()
    {
        // Seeds one row on the first of this month, one on the second of last month, and a third
        // last-month row under user_id 108 that must never show for this Director.
        DateTime now = DateTime.Now, last = now.AddMonths(-1);
        site.Sql("insert into Work_progress (progress_desc, add_date, Empid, User_id, daily_expenses_cost, daily_expenses_description, daily_travel_cost, daily_mtrl_cost, TotalExpenses) values ('J108', @p1, @p0, 2, 100, 'J108 lunch', 50, 0, 150), ('J108', @p2, @p0, 2, 30, 'J108 tea', 20, 10, 60), ('J108', @p2, @p0, 108, 1, 'J108 theirs', 1, 1, 3)",
            site.Eid("employee"), new DateTime(now.Year, now.Month, 1), new DateTime(last.Year, last.Month, 2));
        Browser b = As("director", "ShowExpenses.aspx");
        Assert.Contains(MonthYear(now), b.Html);
        // A second Director with user_id 108 is created and opens the same page in its own
        // session, so that its load runs between this Director's page loads.
        site.Sql("insert into EmployeeMaster (User_id, EName, EUname, EPwd, Designation, working_status) values (108, 'J108 Dir', 'j108', 'pw', 'Director', 1)");
        var other = new Browser(site);
        other.Login("j108", "pw");
        other.Get("ShowExpenses.aspx");
        b.Post("__EVENTTARGET", P + "ddlEName", P + "ddlEName", site.Eid("employee").ToString());
        string employee = b.Html;
        // Previous moves to last month, which must show only that month's own row.
        b.Post(P + "btnPreEmp", "Previous");
        string previous = b.Html;
        b.Post(P + "btnNxtEmp", "Next");
        // Stepping Next twice from last month runs past the current month, which must show the
        // end-of-record message and disable Next.
        b.Post(P + "btnNxtEmp", "Next");
        site.Sql("delete from Work_progress where progress_desc='J108'");
        Assert.Contains("J108 lunch", employee);
        Assert.Contains("J108 tea", employee);
        Assert.Contains(MonthYear(last), previous);
        Assert.Contains("J108 tea", previous);
        Assert.DoesNotContain("J108 lunch", previous);
        Assert.DoesNotContain("J108 theirs", previous);
        Assert.DoesNotContain("No Records Found.", previous);
        Assert.Contains("You have reached at end of the record.", b.Html);
        Assert.Matches("btnNxtEmp\"[^>]*disabled", b.Html);
    }

    [Fact]
    public void J110_admin_opens_meeting_attachments()
    {
        string eid = site.Eid("employee").ToString();
        // A substage id that the seed data does not otherwise use ties the progress row to the
        // minutes below.
        site.Sql("insert into Work_progress (progress_desc, substage_id, User_id, Empid) values ('J110', 9110, 2, @p0)", eid);
        // max(work_progress_id) links the minutes to the progress row inserted just before.
        site.Sql("insert into Mom_Details (MomTitle, attachment, sub_stage_id, report_id) select 'J110 kickoff', 'Reports/j110.pdf', 9110, max(work_progress_id) from Work_progress");
        Browser b = As("director", "ShowExpenses.aspx");
        string json = b.Call("ShowExpenses.aspx", "show_attachments", "{\"user_id\":\"2\",\"UploadedEID\":\"" + eid + "\"}");
        // An uploader id of 0, and further down a browser without a session, must both return no
        // attachment.
        string none = b.Call("ShowExpenses.aspx", "show_attachments", "{\"user_id\":\"2\",\"UploadedEID\":\"0\"}");
        string anonymous = new Browser(site).Call("ShowExpenses.aspx", "show_attachments", "{\"user_id\":\"2\",\"UploadedEID\":\"" + eid + "\"}");
        site.Sql("delete from Mom_Details where MomTitle='J110 kickoff'; delete from Work_progress where progress_desc='J110'");
        Assert.Contains("Reports/j110.pdf", json);
        Assert.Contains("J110 kickoff", json);
        Assert.DoesNotContain("j110.pdf", none + anonymous);
    }

    /// <summary>Attendance months are of last year (the page's year list runs back from this year).</summary>
    static readonly int Year = DateTime.Now.Year - 1;

    [Fact]
    public void J111_J112_Director_opens_the_monthly_register_and_goes_back()
    {
        // Moves forward from the first of May to its first Monday; day(n) then counts from that
        // Monday, so day(6), day(13) and day(20) are Sundays.
        DateTime monday = new DateTime(Year, 5, 1);
        while (monday.DayOfWeek != DayOfWeek.Monday) monday = monday.AddDays(1);
        Func<int, DateTime> day = n => monday.AddDays(n);
        int director = site.Eid("director"), employee = site.Eid("employee");
        // A progress row at 10:00 on day 0 marks the employee present ("P") on that day.
        site.Sql("insert into Work_progress (progress_desc, add_date, Empid, User_id) values ('J111', @p0, @p1, 2)", day(0).AddHours(10), employee);
        // The holiday on day 1 must show "H" for both the director and the employee.
        site.Sql("insert into HolidayMaster (FromDate, ToDate, [Type], user_id) values (@p0, @p0, 'Single', 2)", day(1));
        site.Sql("insert into AvailLeaves (ECode, FromDate, ToDate, Approve, [Type], Purpose, user_id) values (@p0, @p1, @p2, 'Approve', 'Multiple', 'J111', 2), (@p3, @p4, @p5, 'Approve', 'Multiple', 'J111', 2)",
            director.ToString(), day(2), day(3), employee.ToString(), day(7), day(9));
        // These leaves cross month edges: the director's runs from late April into the first and
        // from the thirty-first into June, and the employee's covers the thirtieth and
        // thirty-first.
        site.Sql("insert into AvailLeaves (ECode, FromDate, ToDate, Approve, [Type], Purpose, user_id) values (@p0, @p1, @p2, 'Approve', 'Multiple', 'J111', 2), (@p0, @p3, @p4, 'Approve', 'Multiple', 'J111', 2), (@p5, @p6, @p3, 'Approve', 'Multiple', 'J111', 2)",
            director.ToString(), new DateTime(Year, 4, 29), new DateTime(Year, 5, 1), new DateTime(Year, 5, 31), new DateTime(Year, 6, 2), employee.ToString(), new DateTime(Year, 5, 30));
        // This leave ends on day(20), a Sunday, which must still be marked as a leave.
        site.Sql("insert into AvailLeaves (ECode, FromDate, ToDate, Approve, [Type], Purpose, user_id) values (@p0, @p1, @p2, 'Approve', 'Multiple', 'J111', 2)", employee.ToString(), day(18), day(20));
        Browser b = As("director", "html/AttendanceRegister.aspx");
        b.Post(P + "ddlMonth", "5", P + "ddlYear", Year.ToString(), P + "btnShow", "Monthly Register");
        // The monthly register is shown on a separate page reached through a redirect.
        Assert.EndsWith("/html/AttendanceMaster.aspx", b.Location);
        b.Follow();
        string report = b.Html;
        // The register is built into a table whose name ends in the Director's id, with one row
        // per EID and a column per two-digit day.
        DataTable rows = site.Sql("select * from TestMonthly" + director);
        b.Post(P + "Button4", "Back");
        site.Sql("delete from Work_progress where progress_desc='J111'; delete from HolidayMaster where FromDate=@p0; delete from AvailLeaves where Purpose='J111'", day(1));
        // Reads the cell for day(n), using its day of the month in two digits as the column name.
        Func<int, int, string> cell = (eid, n) => rows.Select("EID='" + eid + "'")[0][day(n).Day.ToString("00")].ToString();
        Assert.Contains("DataSet1", report);
        Assert.Equal(34, rows.Columns.Count);
        // Employee: present, holiday, blank, three leave days, blank, then Sunday as "S".
        Assert.Equal(new[] { "P", "H", "", "L", "L", "L", "", "S" }, new[] { 0, 1, 2, 7, 8, 9, 10, 13 }.Select(n => cell(employee, n)));
        Assert.Equal(new[] { "", "H", "L", "L", "", "S" }, new[] { 0, 1, 2, 3, 4, 6 }.Select(n => cell(director, n)));
        // Leaves crossing month edges fill only the days inside May: the director's first and
        // thirty-first, and the employee's thirtieth and thirty-first.
        Assert.Equal(new[] { "L", "L", "L", "L" }, new[] { "01", "31" }.Select(n => rows.Select("EID='" + director + "'")[0][n].ToString()).Concat(new[] { "30", "31" }.Select(n => rows.Select("EID='" + employee + "'")[0][n].ToString())));
        // The director's June leave ends on the second, which must not mark the second of May.
        Assert.NotEqual("L", rows.Select("EID='" + director + "'")[0]["02"].ToString());
        Assert.Equal(new[] { "L", "" }, new[] { 20, 21 }.Select(n => cell(employee, n)));   // a leave to Sunday, then Monday
        Assert.EndsWith("/html/AttendanceRegister.aspx", b.Location);
        // After Back, opening the report page directly must no longer render the report.
        b.Get("html/AttendanceMaster.aspx");
        Assert.DoesNotContain("DataSet1", b.Html);
        Browser other = As("employee", "html/AttendanceRegister.aspx");   // two users open their registers at once
        b.Get("html/AttendanceRegister.aspx");
        other.Post(P + "ddlMonth", "6", P + "ddlYear", Year.ToString(), P + "btnShow", "Monthly Register");
        b.Post(P + "ddlMonth", "5", P + "ddlYear", Year.ToString(), P + "btnShow", "Monthly Register");
        // Both sessions follow their redirects in parallel, so each report must render its own
        // register without the other one's run breaking it.
        System.Threading.Tasks.Task.WaitAll(System.Threading.Tasks.Task.Run(() => other.Follow()), System.Threading.Tasks.Task.Run(() => b.Follow()));
        Assert.All(new[] { b, other }, x => Assert.Contains("DataSet1", x.Html));
    }

    Browser Register(int month)
    {
        Browser b = As("director", "html/AttendanceRegister.aspx");
        // Shows the on-page grid rather than the redirecting monthly register.
        b.Post(P + "ddlMonth", month.ToString(), P + "ddlYear", Year.ToString(), P + "btn_show_reoprt_attandance", "Show");
        return b;
    }

    [Fact]
    public void J113_Director_views_the_attendance_grid_with_week_offs()
    {
        Browser b = Register(6);
        // Showing a month writes one Attendence_modify row per active employee of user_id 2; its
        // day columns are named "1" to "31" without padding.
        DataTable rows = site.Sql("select * from Attendence_modify where [Month]=6 and [Year]=@p0 and user_id=2", Year);
        b.Post(P + "btn_next", "Next");
        Browser may = Register(6);
        may.Post(P + "btn_previus", "Previous");
        DateTime maySunday = new DateTime(Year, 5, 1);
        while (maySunday.DayOfWeek != DayOfWeek.Sunday) maySunday = maySunday.AddDays(1);
        Browser february = Register(2);
        // Switching from February to April must redraw the grid with a thirtieth column.
        february.Post(P + "ddlMonth", "4", P + "btn_show_reoprt_attandance", "Show");
        site.Sql("delete from Attendence_modify where [Year]=@p0", Year);
        Assert.Contains("<th scope=\"col\">30</th>", february.Html);
        // Label ids use two-digit days, and the first Sunday of May must be drawn as a red "S".
        Assert.Matches("lbl" + maySunday.Day.ToString("00") + "_\\d\" style=\"color:Red;\">S<", may.Html);
        Assert.Equal(site.Sql("select EID from EmployeeMaster where user_id=2 and working_status=1").Rows.Count, rows.Rows.Count);
        // Day of the first June Sunday: if June starts on a Sunday, 1 + (7 - 0) % 7 = 1; if it
        // starts on a Monday, 1 + 6 = 7.
        int sunday = 1 + ((7 - (int)new DateTime(Year, 6, 1).DayOfWeek) % 7);
        foreach (DataRow row in rows.Rows) Assert.Equal("S", row[sunday.ToString()]);
        // Next from June must show July of the same year.
        Assert.Contains("July - " + Year, b.Html);
        Assert.Matches("<span id=\"[^\"]*lbl\\d\\d_\\d\" style=\"color:Red;\">S</span>", b.Html);
    }

    [Fact]
    public void J114_Director_exports_attendance_to_Excel()
    {
        Browser b = Register(8);
        // Exports the August grid just built by Register(8).
        b.Post(P + "ddlMonth", "8", P + "ddlYear", Year.ToString(), P + "btnexport", "Export to Excel");
        site.Sql("delete from Attendence_modify where [Year]=@p0", Year);
        // The export is sent as an Excel download named after the month number.
        Assert.Equal("application/ms-excel", b.Response.Content.Headers.ContentType.MediaType);
        Assert.Contains("filename=AttendanceRegister-8.xls", b.Response.Content.Headers.ContentDisposition.ToString());
        Assert.Contains("August - " + Year, b.Html);
        Assert.Contains("Demo Employee", b.Html);
        // February: the director's half day and two leaves are counted (a half day more is red), the employee's are not his
        int director = site.Eid("director"), employee = site.Eid("employee");
        DateTime monday = new DateTime(Year, 2, 1);
        while (monday.DayOfWeek != DayOfWeek.Monday) monday = monday.AddDays(1);
        // The director is present on the first Monday of February, with a half-day leave that day
        // and single leaves on the next two days.
        site.Sql("insert into Work_progress (progress_desc, add_date, Empid, User_id) values ('J114', @p0, @p1, 2)", monday.AddHours(10), director);
        site.Sql("insert into AvailLeaves (ECode, FromDate, ToDate, Approve, [Type], Purpose, user_id) values (@p0, @p1, @p1, 'Approve', 'Half', 'J114', 2), (@p0, @p2, @p2, 'Approve', 'Single', 'J114', 2), (@p0, @p3, @p3, 'Approve', 'Single', 'J114', 2)",
            director.ToString(), monday, monday.AddDays(1), monday.AddDays(2));
        b = Register(2);
        // Day columns are then overwritten by hand: the fifth gets "HF" for the director and the
        // fourth gets "HF" for the employee.
        site.Sql("update Attendence_modify set [5]='HF' where Emp_id=@p0 and [Year]=@p2; update Attendence_modify set [4]='HF' where Emp_id=@p1 and [Year]=@p2", director, employee, Year);
        b.Post(P + "ddlMonth", "2", P + "ddlYear", Year.ToString(), P + "btnexport", "Export to Excel");
        site.Sql("delete from Attendence_modify where [Year]=@p0; delete from Work_progress where progress_desc='J114'; delete from AvailLeaves where Purpose='J114'", Year);
        // Only the director's extra half day counts past his allowance and is drawn red; the
        // employee's stays uncoloured.
        Assert.Matches("lbl05_\\d\" style=\"color:Red;\">HF<", b.Html);
        Assert.DoesNotMatch("lbl04_\\d\" style=\"color:Red;\">HF<", b.Html);
    }

    [Fact]
    public void J115_attendance_page_methods()
    {
        // A year far from the other tests keeps this January row apart; its day-4 column holds
        // "L".
        site.Sql("insert into Attendence_modify (Emp_id, [Month], [Year], user_id, [4]) values (@p0, 1, 2001, 2, 'L')", site.Eid("employee"));
        Browser b = As("director", "html/AttendanceRegister.aspx");
        string name = b.Call("html/AttendanceRegister.aspx", "find_month_name", "{\"MonthNo\":\"7\"}");
        string list = b.Call("html/AttendanceRegister.aspx", "bind_Attendance_list", "{\"MonthNo\":\"1\",\"YearNo\":\"2001\",\"user_id\":\"2\"}");
        string signedOut = new Browser(site).Call("html/AttendanceRegister.aspx", "bind_Attendance_list", "{\"MonthNo\":\"1\",\"YearNo\":\"2001\",\"user_id\":\"2\"}");
        site.Sql("delete from Attendence_modify where [Year]=2001");
        // ASP.NET page methods wrap their result in a "d" property.
        Assert.Equal("{\"d\":\"July\"}", name);
        Assert.Contains("EName\\u003eDemo Employee\\u003c/EName", list);
        // The XML element for column "4" is encoded as _x0034_ because an XML name cannot start
        // with a digit.
        Assert.Contains("_x0034_\\u003eL\\u003c/_x0034_", list);
        // A call without a session must not return the employees' attendance.
        Assert.DoesNotContain("Demo Employee", signedOut);
    }
}
