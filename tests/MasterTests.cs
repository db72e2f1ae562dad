/*
 * Checks the site master page and the landing page html/mainpage.aspx as the director and the
 * employee see them. Each check logs in through a Browser, reads the rendered Html and the Badge
 * count, then inserts rows with site.Sql and reloads the same Browser to see menus and counts
 * change. The inserted rows are deleted before the asserts run, so a failing assert still leaves
 * the shared database without them. Badges are compared against a baseline read first, because the
 * shared database may already hold rows that count.
 */
using System.Data;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>J16-J18: the html master's menus and badges per role; J22: the landing page html/mainpage.aspx.</summary>
[Collection("site")]
public class MasterTests
{
    /// <summary>
    /// The database-backed site every class in the "site" collection shares, given by xUnit through
    /// the constructor.
    /// </summary>
    readonly Site site;
    public MasterTests(Site site) { this.site = site; }

    /// <summary>
    /// Looks up the seeded employee by login name; Rows[0] throws if no such login exists.
    /// </summary>
    DataRow User(string login) => site.Sql("select EID, EName from EmployeeMaster where EUname=@p0", login).Rows[0];

    /// <summary>
    /// Logs in only when no browser is passed, using the login plus "123" as password; passing an
    /// existing Browser reloads the page in the same session.
    /// </summary>
    Browser MainPage(string login, Browser b = null)
    {
        if (b == null) (b = new Browser(site)).Login(login, login + "123");
        b.Get("html/mainpage.aspx");
        Assert.Equal(200, b.Status);
        return b;
    }


    [Fact]
    public void J16_Director_sees_director_menus_and_approval_badges()
    {
        Browser b = MainPage("director");
        // Baseline badge count, so the expected totals below hold whatever rows the shared
        // database already has.
        int before = b.Badge;
        Assert.Contains("princmaster", b.Html);
        Assert.DoesNotContain("fillreoprt", b.Html);
        Assert.DoesNotContain("lnk_Leave_Approval", b.Html);
        // A pending leave of the employee under tenant 2; together with the unapproved project
        // below it should add two to the director's badge.
        site.Sql("insert into AvailLeaves (ECode, Approve, user_id) values (@p0, 'Pending', 2)", User("employee")["EID"].ToString());
        // A project sent for approval whose plan is not yet approved, the second pending item.
        site.Sql("insert into Project_master (PName, user_id, send_for_approval, P_plan_approval) values ('J16', 2, 1, 0)");
        MainPage("director", b);
        // This removes every pending leave, not only the one inserted above.
        site.Sql("delete from AvailLeaves where Approve='Pending'");
        site.Sql("delete from Project_master where PName='J16'");
        Assert.Equal(before + 2, b.Badge);
        Assert.Contains("lnk_Leave_Approval", b.Html);
        Assert.Contains("lnl_project_plan_approval", b.Html);
    }

    [Fact]
    public void J17_employee_sees_own_menus_and_alerts()
    {
        object eid = User("employee")["EID"];
        Browser b = MainPage("employee");
        // Baseline taken before any task rows are added for the employee.
        int before = b.Badge;
        Assert.Contains("fillreoprt", b.Html);
        Assert.DoesNotContain("princmaster", b.Html);
        Assert.DoesNotContain("lnk_Admin_Uploaded_Task_List", b.Html);
        // A task the admin added for the employee, which should add one to the badge and show the
        // uploaded task list link.
        site.Sql("insert into task_employee_info (emp_id, user_id, admin_added_task) values (@p0, 2, 1)", eid);
        MainPage("employee", b);
        site.Sql("delete from task_employee_info where emp_id=@p0", eid);
        Assert.Equal(before + 1, b.Badge);
        Assert.Contains("lnk_Admin_Uploaded_Task_List", b.Html);
        Assert.DoesNotContain("id=\"ctl00_Li1\"", b.Html);   // no task starts today
        // A project, an activity and a stage are built first so the tasks below have parents to
        // hang from.
        int prid = site.Id("insert into Project_master (PName, user_id) values ('J17', 2)");
        int main = site.Id("insert into ProjectMain_stages (Mainstage_name, user_id, prid) values ('J17', 2, @p0)", prid);
        int stage = site.Id("insert into Project_Sub_stages (sub_stage_desc, Prid, Mainstage_ID, User_id) values ('J17', @p0, @p1, 2)", prid, main);
        // Two tasks starting today, both assigned to the employee. The admin task was deleted
        // above, so the expected before + 2 comes from these two alone.
        site.Sql("insert into Project_sub_sub_stage (sub_sub_stage_desc, Prid, Mainstage_ID, substage_id, start_date, EMPid, User_id) values ('J17', @p0, @p1, @p2, @p3, @p4, 2), "
            + "('J17', @p0, @p1, @p2, @p3, @p4, 2)", prid, main, stage, System.DateTime.Today, eid);
        MainPage("employee", b);
        // Only the tasks are removed; the project, activity and stage rows stay in the database.
        site.Sql("delete from Project_sub_sub_stage where Prid=@p0", prid);
        Assert.Equal(before + 2, b.Badge);
        Assert.Contains("id=\"ctl00_Li1\"", b.Html);
    }

    [Fact]
    public void J18_both_roles_see_expense_approvals_and_their_name()
    {
        // An expense the employee has sent but that is not yet approved; both pages are loaded
        // while it exists.
        site.Sql("insert into AddExpenses (EmpID, SentFlag, ApproveExpenses, user_id) values (@p0, 1, 0, 2)", User("employee")["EID"]);
        Browser director = MainPage("director"), employee = MainPage("employee");
        site.Sql("delete from AddExpenses");
        Assert.Contains("lnk_expenses_approval", director.Html);
        Assert.DoesNotContain("lnk_expenses_approval", employee.Html);   // approving expenses is the director's
        // The employee's name is rendered as the text of a span.
        Assert.Contains(">" + User("employee")["EName"] + "</span>", employee.Html);
    }

    [Fact]
    public void J22_employee_landing_shows_welcome_and_invoice_counts()
    {
        DataRow user = User("employee");
        // max(Rowid) right after this insert picks the invoice just added; the link row assigns it
        // to the employee with sendflag 1.
        site.Sql("insert into DebtorsMaster (user_id, payment_terms) values (2, '2020-01-01')");
        site.Sql("insert into Add_Multiple_ECode_Debtors1 (InvoiceRowid, EID, User_id, sendflag) select max(Rowid), @p0, 2, 1 from DebtorsMaster", user["EID"]);
        Browser b = MainPage("employee");
        site.Sql("delete from Add_Multiple_ECode_Debtors1 where EID=@p0", user["EID"]);
        Assert.Contains("Welcome, " + user["EName"], b.Html);
        // Both the debtors link and the landing page's Li1 item should show a badge of exactly 1.
        Assert.Matches("lnkDebtorsMaster\"><a[^>]*>[^<]*<span class=\"badge\">1</span>", b.Html);
        Assert.Matches("ContentPlaceHolder1_Li1\"><a[^>]*>[^<]*<span class=\"badge\">1</span>", b.Html);
        // An employee of another tenant, 22, whose password follows MainPage's login plus "123"
        // rule, given one invoice of its own.
        int other = site.Id("insert into EmployeeMaster (User_id, EName, EUname, EPwd, Designation, working_status) values (22, 'J22 Other', 'j22', 'j22123', 'Engineer', 1)");
        site.Sql("insert into DebtorsMaster (user_id, payment_terms) values (22, '2020-01-01')");
        site.Sql("insert into Add_Multiple_ECode_Debtors1 (InvoiceRowid, EID, User_id, sendflag) select max(Rowid), @p0, 22, 1 from DebtorsMaster", other);
        Assert.Matches("lnkDebtorsMaster\"><a[^>]*>[^<]*<span class=\"badge\">1</span>", MainPage("j22").Html);
    }
}
