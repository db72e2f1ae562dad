/*
 * Checks the director and employee pages for approvals, today's work, alerts, archives and the
 * project time sheet. Small builder methods insert a chain of rows straight into the database:
 * Project adds a client and a project managed by "employee"; Stage adds a main stage with its cost
 * row; SubStage, Task and Progress hang below it. Each test then logs in, opens an html/ page and
 * acts on it by posting fields or replaying grid-link postbacks. It checks page text, the approval
 * badge and table values. Row, Click, Tick and Choose find controls by visible row text, so tests
 * need not know generated control ids.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>J55-J76 and J19: approvals, today's work, alerts, archives and the time sheet (html/ pages of issue 8).</summary>
[Collection("site")]
public class ApprovalsReportsTests
{
    /// <summary>
    /// The naming-container prefix that ASP.NET gives controls placed in the master page's content
    /// placeholder.
    /// </summary>
    const string P = "ctl00$ContentPlaceHolder1$";
    readonly Site site;
    public ApprovalsReportsTests(Site site) { this.site = site; }

    /// <summary>
    /// Returns the first column of the first row. It throws if the query returns no rows, so a
    /// missing seed row fails at the query itself.
    /// </summary>
    object One(string sql, params object[] values) => site.Sql(sql, values).Rows[0][0];

    Browser Open(string login, string page)
    {
        var b = new Browser(site);
        // The seeded test accounts use the login name followed by "123" as the password, for
        // example director/director123.
        b.Login(login, login + "123");
        b.Get("html/" + page);
        // Requiring 200 makes a redirect to the login page fail here, instead of surfacing later
        // as missing text.
        Assert.Equal(200, b.Status);
        return b;
    }


    /// <summary>The grid row (tr) that holds the text.</summary>
    static string Row(Browser b, string text) =>
        Regex.Matches(b.Html, "<tr.*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value).First(tr => tr.Contains(text));

    /// <summary>Clicks the link (LinkButton or ButtonField) with this text in the row holding rowText.</summary>
    static void Click(Browser b, string rowText, string link)
    {
        // Reads the target and argument out of the HTML-encoded __doPostBack call of the anchor
        // whose text is the link. For a LinkButton the target is the button's full id; for a
        // ButtonField it is the grid's id, with an argument such as CommandName$rowIndex.
        Match m = Regex.Match(Row(b, rowText), "__doPostBack\\(&#39;([^&]*)&#39;,&#39;([^&]*)&#39;\\)\">" + link + "<");
        b.Post("__EVENTTARGET", m.Groups[1].Value, "__EVENTARGUMENT", m.Groups[2].Value);
        Assert.Equal(200, b.Status);
    }

    /// <summary>
    /// Returns the full posted name of the checkbox in that row whose name ends in box; callers
    /// post "on", which is what a ticked checkbox sends.
    /// </summary>
    static string Tick(Browser b, string rowText, string box) => Regex.Match(Row(b, rowText), "name=\"([^\"]*" + box + ")\"").Groups[1].Value;

    static void Choose(Browser b, string list, string value)
    {
        // Posts the new value with the list named as __EVENTTARGET, which is what an AutoPostBack
        // drop-down sends when its selection changes.
        b.Post(P + list, value, "__EVENTTARGET", P + list);
        Assert.Equal(200, b.Status);
    }

    int Project(string name, int status = 1, int planApproval = 0)
    {
        // The project needs its own client row first, because the project row references it
        // through c_id.
        int client = site.Id("insert into ClientMaster (CName, user_id) values (@p0, 2)", name + " client");
        // send_for_approval is 1 on every project, so it waits for the director unless
        // planApproval is 1. A status of 0 marks a closed project, as Archived uses.
        return site.Id("insert into Project_master (PName, PCode, c_id, projectmanager_id, user_id, send_for_approval, P_plan_approval, project_status) values (@p0, 'PC', @p1, @p2, 2, 1, @p3, @p4)",
            name, client, site.Eid("employee"), planApproval, status);
    }

    int Stage(int prid, string name, int planned, int progress)
    {
        int id = site.Id("insert into ProjectMain_stages (Mainstage_name, user_id, prid, per_days_percentages, mainstage_progress_percentages, Extanded_days) values (@p0, 2, @p1, @p2, @p3, 0)", name, prid, planned, progress);
        // Every main stage gets a matching mainstage_per_cost row with the same planned percentage
        // and a cost of 1000.
        site.Sql("insert into mainstage_per_cost (mainstage_percentage, mainstage_cost, mainstage_id, prid, user_id) values (@p0, 1000, @p1, @p2, 2)", planned, id, prid);
        return id;
    }

    /// <summary>
    /// Default dates run 2024-01-01 to 2024-01-04 with 3 total days; the charts in J75 draw from
    /// these dates.
    /// </summary>
    int SubStage(int prid, int stage, string name, string start = "2024-01-01", string pdc = "2024-01-04") =>
        site.Id("insert into Project_Sub_stages (Prid, Mainstage_ID, sub_stage_desc, start_date, PDC_date, total_days, per_stage_cost, EMPid, substage_percentages, User_id) values (@p0, @p1, @p2, @p3, @p4, 3, 5000, @p5, 50, 2)",
            prid, stage, name, start, pdc, site.Eid("employee"));

    /// <summary>A task of a new project, starting today unless a start is given.</summary>
    int Task(string name, string login = "employee", int cost = 150000, int delete = 0, string start = null)
    {
        // Each task gets its own project, stage and sub-stage, named after the task, so no two
        // tasks share a parent.
        int prid = Project(name + " project"), stage = Stage(prid, name + " stage", 100, 0), sub = SubStage(prid, stage, name + " sub");
        // A null start sets both start and PDC to today's date in yyyy-mm-dd form (style 23). @p4
        // is used twice, and a missing start is passed as DBNull because a C# null cannot be a
        // parameter value.
        return site.Id("insert into Project_sub_sub_stage (Prid, Mainstage_ID, substage_id, sub_sub_stage_desc, start_date, PDC_date, total_days, per_stage_cost, EMPid, subsubstage_percentages, User_id, status_delete, approved_sub_sub_stage) "
            + "values (@p0, @p1, @p2, @p3, isnull(@p4, convert(varchar, getdate(), 23)), isnull(@p4, convert(varchar, getdate(), 23)), 1, @p5, @p6, 10, 2, @p7, 0)",
            prid, stage, sub, name, (object)start ?? DBNull.Value, cost, site.Eid(login), delete);
    }

    /// <summary>
    /// Reports start with back_reoprt_approve_status 0, awaiting approval. A stage, sub-stage or
    /// task of 0 leaves the report tied only to its project, as J62 uses.
    /// </summary>
    int Progress(int prid, int stage, int sub, string text, int percent, string date, object remark = null, int task = 0) =>
        site.Id("insert into Work_progress (progress_desc, progress_percentages, substage_id, subsubstage_id, add_date, Mainstage_ID, Prid, Empid, User_id, remark, back_reoprt_approve_status) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 2, @p8, 0)",
            text, percent, sub, task, date, stage, prid, site.Eid("employee"), remark ?? DBNull.Value);

    [Fact]
    public void J55_Director_lists_plans_sent_for_approval()
    {
        // Two plans still wait for approval and one is already approved; only the waiting two may
        // be listed.
        Project("J55 first"); Project("J55 second"); Project("J55 approved", planApproval: 1);
        Browser b = Open("director", "ListofProjectForApproval.aspx");
        Assert.Contains("J55 first", b.Html);
        Assert.Contains("J55 second", b.Html);
        Assert.DoesNotContain("J55 approved", b.Html);
        // A new Browser holding the same page but none of the login's state shows that a postback
        // without a session goes to index.aspx.
        var gone = new Browser(site) { Html = b.Html, Response = b.Response };
        gone.Post();
        Assert.Equal("/index.aspx", gone.Location);
    }

    [Fact]
    public void J56_Director_opens_a_plans_sub_stages()
    {
        int prid = Project("J56 plan"), stage = Stage(prid, "J56 stage", 100, 0);
        SubStage(prid, stage, "J56 survey"); SubStage(prid, stage, "J56 drawing");
        Browser b = Open("director", "ListofProjectForApproval.aspx");
        Click(b, "J56 plan", "View plan");
        Assert.Contains("J56 survey", b.Html);
        Assert.Contains("J56 drawing", b.Html);
        // The opened plan carries the project id in a field value, which the approve and reject
        // buttons post back.
        Assert.Contains("value=\"" + prid + "\"", b.Html);
    }

    [Fact]
    public void J57_J19_Director_approves_a_plan_and_the_badge_drops_by_one()
    {
        int prid = Project("J57 plan"), stage = Stage(prid, "J57 stage", 100, 0);
        SubStage(prid, stage, "J57 sub");
        Browser b = Open("director", "ListofProjectForApproval.aspx");
        Click(b, "J57 plan", "View plan");
        // The badge count is read after opening the plan, so the single approval should lower it
        // by exactly one.
        int before = b.Badge;
        b.Post(P + "btn_approve", "Approve");
        Assert.Equal(before - 1, b.Badge);
        Assert.DoesNotContain("J57 plan", b.Html);
        // Approval sets the approved flag on the project, its main stage and its sub-stage.
        Assert.Equal(1, One("select P_plan_approval from Project_master where PrID=@p0", prid));
        Assert.Equal(1, One("select approved_sub_stage from ProjectMain_stages where prid=@p0", prid));
        Assert.Equal(1, One("select approved_sub_stage from Project_Sub_stages where Prid=@p0", prid));
    }

    [Fact]
    public void J58_Director_rejects_a_plan_with_a_suggestion()
    {
        int prid = Project("J58 plan"), stage = Stage(prid, "J58 stage", 100, 0);
        SubStage(prid, stage, "J58 sub");
        Browser b = Open("director", "ListofProjectForApproval.aspx");
        Click(b, "J58 plan", "View plan");
        b.Post(P + "btn_Not_approve", "Not approve", P + "txt_sueggtion", "Add a test stage");
        Assert.Contains("alert('Project plan not approved.!!')", b.Html);
        DataRow row = site.Sql("select pro_appro_sugge, send_for_approval from Project_master where PrID=@p0", prid).Rows[0];
        Assert.Equal("Add a test stage", row[0]);
        // Rejection stores the suggestion and sets send_for_approval back to 0, taking the plan
        // out of the director's queue.
        Assert.Equal(0, row[1]);
    }

    [Fact]
    public void J59_Director_reviews_delete_requests_with_grouped_costs()
    {
        // Costs are shown with Indian digit grouping: 150000 becomes 1,50,000 and 2500000 becomes
        // 25,00,000. The >…< in the checks forces a whole-cell match. The task without a delete
        // flag must not be listed.
        Task("J59 first", delete: 1, cost: 150000); Task("J59 second", delete: 1, cost: 2500000); Task("J59 kept");
        Browser b = Open("director", "TaskUpdate-Delete-approval.aspx");
        Assert.Contains(">1,50,000<", Row(b, "J59 first"));
        Assert.Contains(">25,00,000<", Row(b, "J59 second"));
        Assert.DoesNotContain("J59 kept", b.Html);
    }

    [Fact]
    public void J60_Director_approves_a_deletion()
    {
        int id = Task("J60 task", delete: 1);
        Browser b = Open("director", "TaskUpdate-Delete-approval.aspx");
        Click(b, "J60 task", "Approve delete");
        Assert.Contains("alert('Record deleted Successfully..')", b.Html);
        Assert.DoesNotContain("J60 task", b.Html);
        // Approving the deletion removes the task row itself, not just its flag.
        Assert.Equal(0, One("select count(*) from Project_sub_sub_stage where subsubstage_id=@p0", id));
    }

    [Fact]
    public void J61_Director_rejects_a_deletion()
    {
        int id = Task("J61 task", delete: 1);
        Browser b = Open("director", "TaskUpdate-Delete-approval.aspx");
        Click(b, "J61 task", "Reject");
        Assert.DoesNotContain("J61 task", b.Html);
        // Rejecting keeps the task and resets status_delete from 1 to 0.
        Assert.Equal(0, One("select status_delete from Project_sub_sub_stage where subsubstage_id=@p0", id));
    }

    [Fact]
    public void J62_J63_J19_Director_approves_ticked_back_date_reports_and_the_badge_drops_per_report()
    {
        int prid = Project("J62 project");
        int first = Progress(prid, 0, 0, "J62 first report", 10, "2024-01-02"), second = Progress(prid, 0, 0, "J62 second report", 20, "2024-01-03");
        Browser b = Open("director", "BackDate_Reoprt_for_approval.aspx");
        Assert.Contains("J62 second report", b.Html);
        int before = b.Badge;
        // Both ticks and the Approve button go in one post, so the badge must drop by two, one per
        // report.
        b.Post(Tick(b, "J62 first report", "chk_approval_request"), "on", Tick(b, "J62 second report", "chk_approval_request"), "on", P + "btn_approval", "Approve");
        Assert.Equal(before - 2, b.Badge);
        Assert.DoesNotContain("J62 first report", b.Html);
        Assert.Equal(2, One("select count(*) from Work_progress where work_progress_id in (@p0, @p1) and back_reoprt_approve_status=1", first, second));
    }

    int Upload(string name)
    {
        int task = Task(name);
        // Copies the task's own row into taskupload, marked as sent by a manager
        // (tasksendforapprove 1) but not yet decided (sendforapproval 0, taskapproved 0).
        site.Sql("insert into taskupload (subsubstageid, empid, substageid, cid, prid, mainstageid, subsubstagedesc, startdate, pdcdate, totaldays, tasksendforapprove, managerid, dayshrs, sendforapproval, taskapproved, user_id) "
            + "select subsubstage_id, EMPid, substage_id, cid, Prid, Mainstage_ID, sub_sub_stage_desc, start_date, PDC_date, total_days, 1, 1, 'days', 0, 0, 2 from Project_sub_sub_stage where subsubstage_id=@p0", task);
        return task;
    }

    [Fact]
    public void J64_Director_lists_uploaded_tasks()
    {
        Upload("J64 first"); Upload("J64 second");
        Browser b = Open("director", "Asign_task.aspx");
        // The page is already fetched, so the checks read that HTML. The rows are then set to 2,
        // the value a rejection leaves in J66.
        site.Sql("update taskupload set sendforapproval=2 where subsubstagedesc like 'J64%'");
        Assert.Contains("J64 first", b.Html);
        Assert.Contains("J64 second", b.Html);
    }

    [Fact]
    public void J65_Director_approves_all_uploaded_tasks()
    {
        int first = Upload("J65 first"), second = Upload("J65 second");
        Browser b = Open("director", "Asign_task.aspx");
        // Finds the header's select-all checkbox by name suffix and posts it as its own event
        // target, so the rows are ticked on the server before Approve.
        string all = Regex.Match(b.Html, "name=\"([^\"]*selectAll)\"").Groups[1].Value;
        b.Post(all, "on", "__EVENTTARGET", all);
        b.Post(P + "btn_approve", "Approve");
        Assert.DoesNotContain("J65 first", b.Html);
        Assert.Equal(2, One("select count(*) from taskupload where subsubstageid in (@p0, @p1) and sendforapproval=1 and taskapproved=4", first, second));
        // After approval the tasks' original rows no longer exist. Two rows with the same
        // descriptions are now approved and assigned to "employee", so approval replaces the rows
        // rather than updating them.
        Assert.Equal(0, One("select count(*) from Project_sub_sub_stage where subsubstage_id in (@p0, @p1)", first, second));
        Assert.Equal(2, One("select count(*) from Project_sub_sub_stage where sub_sub_stage_desc like 'J65%' and approved_sub_sub_stage=1 and EMPid=@p0", site.Eid("employee")));
    }

    [Fact]
    public void J66_Director_rejects_a_ticked_task()
    {
        int rejected = Upload("J66 rejected"), waiting = Upload("J66 waiting");
        Browser b = Open("director", "Asign_task.aspx");
        b.Post(Tick(b, "J66 rejected", "chk_approve"), "on", P + "btn_not_approved", "Not approve");
        site.Sql("update taskupload set sendforapproval=2 where subsubstageid=@p0", waiting);
        Assert.DoesNotContain("J66 rejected", b.Html);
        Assert.Contains("J66 waiting", b.Html);
        // The rejected upload gets sendforapproval 2, while the unticked one stays in the list.
        Assert.Equal(2, One("select sendforapproval from taskupload where subsubstageid=@p0", rejected));
    }

    [Fact]
    public void J67_each_role_sees_todays_tasks()
    {
        // Start dates and owners differ: the two employee tasks start today, the director's task
        // belongs to the director, and the 2020 task is not today's.
        Task("J67 mine", cost: 150000); Task("J67 also mine", cost: 250000); Task("J67 directors", "director"); Task("J67 old", start: "2020-01-01");
        // Two separate sessions show the same page by role: the director sees the director's task,
        // the employee does not.
        Browser director = Open("director", "currentwork.aspx"), employee = Open("employee", "currentwork.aspx");
        Assert.Contains("J67 directors", director.Html);
        Assert.DoesNotContain("J67 old", director.Html);
        Assert.DoesNotContain("J67 directors", employee.Html);
        Assert.Contains(">1,50,000<", Row(employee, "J67 mine"));
        Assert.Contains(">2,50,000<", Row(employee, "J67 also mine"));
    }

    [Fact]
    public void J68_employee_deletes_a_task_from_todays_list()
    {
        int id = Task("J68 gone"); Task("J68 directors", "director");
        Browser b = Open("employee", "currentwork.aspx");
        Click(b, "J68 gone", "Delete");
        // The Delete link removes the row outright; the director's task must still be missing from
        // the employee's refreshed list.
        Assert.Equal(0, One("select count(*) from Project_sub_sub_stage where subsubstage_id=@p0", id));
        Assert.DoesNotContain("J68 gone", b.Html);
        Assert.DoesNotContain("J68 directors", b.Html);
    }

    [Fact]
    public void J69_user_clears_a_tasks_delete_flag()
    {
        int id = Task("J69 task", delete: 1);
        Browser b = Open("director", "currentwork.aspx");
        Click(b, "J69 task", "Clear delete flag");
        // Clearing the flag resets status_delete to 0 on the same row.
        Assert.Equal(0, One("select status_delete from Project_sub_sub_stage where subsubstage_id=@p0", id));
    }

    [Fact]
    public void J70_Director_sees_remarks_on_tasks()
    {
        int remarked = Task("J70 remarked"), quiet = Task("J70 quiet");
        var task = site.Sql("select Prid, Mainstage_ID, substage_id from Project_sub_sub_stage where subsubstage_id=@p0", remarked).Rows[0];
        // Only the first task's report carries a remark; the second gets a null remark and must
        // not be listed at all.
        Progress((int)task[0], (int)task[1], (int)task[2], "J70 work", 10, "2024-01-02", "J70 needs cement", remarked);
        Progress((int)task[0], (int)task[1], (int)task[2], "J70 work", 10, "2024-01-02", null, quiet);
        Browser b = Open("director", "problemshow.aspx");
        Assert.Contains("J70 needs cement", Row(b, "J70 remarked"));
        Assert.DoesNotContain("J70 quiet", b.Html);
        // The employee's view of the same page must not show the remark.
        Assert.DoesNotContain("J70 needs cement", Open("employee", "problemshow.aspx").Html);
    }

    [Fact]
    public void J71_user_sees_completion_alerts_below_100_percent()
    {
        int prid = Project("J71 project"), stage = Stage(prid, "J71 stage", 100, 0);
        int half = SubStage(prid, stage, "J71 half done"), done = SubStage(prid, stage, "J71 all done");
        // One alert at 50 percent and one at 100; the page lists only the alert below 100.
        site.Sql("insert into Alert_Percentages (Prid, Mainstage_id, sub_stage_id, per_centages, view_status, user_id) values (@p0, @p1, @p2, 50, 0, 2), (@p0, @p1, @p3, 100, 0, 2)", prid, stage, half, done);
        Browser b = Open("employee", "Completiondaysremaining.aspx");
        Assert.Contains(">50<", Row(b, "J71 half done"));
        Assert.DoesNotContain("J71 all done", b.Html);
        var admin = new Browser(site);
        admin.Get("html/AdminSignin.aspx");
        // The director signs in through the AdminSignin page, and that session is turned away from
        // this page to index.aspx.
        admin.Post("txtUser", "director", "txtPass", "director123", "btnSubmit", "Login");
        admin.Get("html/Completiondaysremaining.aspx");
        Assert.EndsWith("/index.aspx", admin.Location);
    }

    /// <summary>A closed project with two main stages; the first has a sub-stage with two progress entries.</summary>
    int Archived(string name)
    {
        // The design stage is planned at 40 and done at 30; the build stage is planned at 60 and
        // done at 20.
        int prid = Project(name, status: 0), design = Stage(prid, name + " design", 40, 30);
        Stage(prid, name + " build", 60, 20);
        int sub = SubStage(prid, design, name + " drawings");
        // The two reports on the drawings sub-stage add up to 20 then 30, which J75's actual line
        // shows.
        Progress(prid, design, sub, name + " drew plan", 20, "2024-01-02");
        Progress(prid, design, sub, name + " checked plan", 10, "2024-01-03");
        return prid;
    }

    /// <summary>The page with a new archived project chosen in its project list.</summary>
    Browser Chosen(string name, string page)
    {
        int prid = Archived(name);
        Browser b = Open("director", page);
        Choose(b, "ddl_projectclientwise", prid.ToString());
        return b;
    }

    [Fact]
    public void J72_user_views_an_archived_projects_summary()
    {
        Project("J72 open");
        Browser b = Chosen("J72", "Archives.aspx");
        Assert.DoesNotContain("J72 open", b.Html);
        Assert.Contains("Total project work completion:", b.Html);
        // 25% equals the mean of the two stages' progress, (30 + 20) / 2.
        Assert.Contains(">25%<", b.Html);
        Assert.Contains("J72 client", b.Html);
        Assert.Contains((string)One("select EName from EmployeeMaster where EUname='employee'"), b.Html);
        Assert.Contains("<td>J72 build</td><td>50</td>", b.Html);
        // A postback after the session is gone goes to the login.
        var gone = new Browser(site) { Html = b.Html, Response = b.Response };
        gone.Post("__EVENTTARGET", P + "ddl_projectclientwise");
        Assert.Equal(302, gone.Status);
        Assert.EndsWith("index.aspx", gone.Location);
        // A main stage without a planned per-day percentage still draws both lines.
        int blank = Archived("J72 blank");
        // Only the design stage loses its planned per-day figure; the build row must then show its
        // own planned 60.
        site.Sql("update ProjectMain_stages set per_days_percentages = null where Mainstage_name = 'J72 blank design'");
        b = Open("director", "Archives.aspx");
        Choose(b, "ddl_projectclientwise", blank.ToString());
        Assert.Contains("<td>J72 blank build</td><td>60</td>", b.Html);
        Assert.Contains("Work Progress percentages", b.Html);
    }

    [Fact]
    public void J73_user_drills_into_an_archived_main_stage()
    {
        Browser b = Chosen("J73", "Archives.aspx");
        // The main stage's name is itself the link text in its row.
        Click(b, "J73 design", "J73 design");
        Assert.Contains("<td>J73 design</td><td>75</td>", b.Html);
        Assert.Contains("Sub Stage completion <b style='width:300px;color:Green;font-size:14px;'>30%", b.Html);
        Assert.Contains("J73 drew plan", b.Html);
        // The report dated 2024-01-03 is shown day first, as 03/01/2024.
        Assert.Contains("03/01/2024", b.Html);
    }

    [Fact]
    public void J74_user_switches_archived_project_charts()
    {
        int next = Archived("J74 next");
        Browser b = Chosen("J74", "Archives_graphs.aspx");
        // A pie chart is shown before any chart type is chosen.
        Assert.Contains("(Pie)", b.Html);
        Assert.Contains("<td>J74 design</td><td>75</td>", b.Html);
        Assert.Contains("J74 client", b.Html);
        // The second project is opened in a separate Browser. Its result is unused; the later
        // checks show b keeps its own names.
        Chosen("J74 other", "Archives_graphs.aspx");
        Choose(b, "ddl_graph_type", "Bar chart");
        Assert.DoesNotContain("(Pie)", b.Html);
        Assert.Matches("(?s)Work progress %[^<]*</caption>.*<td>J74 build</td><td>20</td>", b.Html);
        // Another user's project leaves this page's names alone; the next project keeps the bar chart filled.
        Assert.Contains("J74 client", b.Html);
        Assert.DoesNotContain("J74 other client", b.Html);
        // Choosing another project while the bar chart is selected must refill the bars for that
        // project.
        Choose(b, "ddl_projectclientwise", next.ToString());
        Assert.Matches("(?s)Work progress %[^<]*</caption>.*<td>J74 next build</td><td>20</td>", b.Html);
    }

    [Fact]
    public void J75_user_views_a_sub_stages_planned_and_actual_line()
    {
        Browser b = Chosen("J75", "Archives_graphs.aspx");
        int design = Convert.ToInt32(One("select Mainstage_ID from ProjectMain_stages where Mainstage_name='J75 design'"));
        // A second sub-stage of the design stage, dated 2024-02-01 to 2024-02-02, is added after
        // the page is opened.
        int review = SubStage(Convert.ToInt32(One("select prid from ProjectMain_stages where Mainstage_ID=@p0", design)), design, "J75 review", "2024-02-01", "2024-02-02");
        Choose(b, "ddl_graph_type", "Line graph");
        Choose(b, "ddl_projectmain_stage", design.ToString());
        Choose(b, "ddl_sub_stages_list", One("select substage_id from Project_Sub_stages where sub_stage_desc='J75 drawings'").ToString());
        // The planned line for the drawings sub-stage, 01-01 to 04-01, rises by 25 each day: 25 on
        // the first day and 100 on the fourth.
        Assert.Matches("(?s)<td>01-01-2024</td><td>25</td>.*<td>04-01-2024</td><td>100</td>", b.Html);
        // The actual line is cumulative: the reports of 20 and 10 give 20, then 30.
        Assert.Matches("(?s)Work Progress percentages.*<td>20</td>.*<td>30</td>", b.Html);
        // The planned line follows the chosen sub-stage, not the stage's first one.
        Choose(b, "ddl_sub_stages_list", review.ToString());
        // The review sub-stage's two days give 25, then 50, again 25 per day.
        Assert.Matches("(?s)<td>01-02-2024</td><td>25</td>.*<td>02-02-2024</td><td>50</td>", b.Html);
        Assert.DoesNotContain("01-01-2024", b.Html);
    }

    [Fact]
    public void J76_user_views_a_project_plan_with_its_progress()
    {
        Browser b = Chosen("J76", "New_TimeSheet.aspx");
        // Rows follow the plan's order: the main stage, its sub-stage, that sub-stage's reports by
        // date, then the next main stage.
        Assert.Matches("(?s)J76 design.*J76 drawings.*J76 drew plan.*J76 checked plan.*J76 build", b.Html);
        // Sub-stage start and PDC dates are shown day first, as 01/01/2024 and 04/01/2024.
        Assert.Contains("<td>01/01/2024</td><td>04/01/2024</td>", b.Html);
        // A postback without the session must send the user to index.aspx.
        var gone = new Browser(site) { Html = b.Html, Response = b.Response };
        gone.Post("__EVENTTARGET", P + "ddl_projectclientwise");
        Assert.EndsWith("/index.aspx", gone.Location);
    }
}
