/*
 * Runs the daily work pages of tenant 3 end to end and checks their effect in the database through
 * `Site.Sql`. The constructor seeds the shared rows once for the whole test class. These are an
 * employee who manages one client's project and is assigned to it, and two holiday rules. Each
 * test adds fresh stages with `Stage`, and earlier progress rows with `Work`, so tests do not see
 * each other's stages. Page methods are reached through `Call`, which reuses one logged-in browser
 * per test instance and strips the `{"d":...}` wrapper. Form behaviour is driven by posting the
 * same fields a browser would, for example through `PickStage` and `OldPage`.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using Xunit;

/// <summary>
/// J77-J92, J141-J142: the daily work entry html/FillDetails.aspx (page methods and postbacks), the change requests on
/// html/Send_request.aspx, the older Employee/ progress and request pages, and Test_Data.aspx. The data live in their
/// own tenant (user_id 3), with one employee whose login is also his e-mail (the old page looks him up by EEmailid).
/// </summary>
[Collection("site")]
public class DailyWorkTests
{
    const string Login = "dw@example.com", Fill = "html/FillDetails.aspx";
    /// <summary>
    /// Guards the one-time seeding below, so constructors running at the same time cannot both
    /// insert the employee.
    /// </summary>
    static readonly object once = new object();
    /// <summary>
    /// Set by the first constructor run and then shared by every test instance; a nonzero `eid` is
    /// the marker that seeding is done.
    /// </summary>
    static int eid, cid, prid;
    readonly Site site;

    public DailyWorkTests(Site site)
    {
        this.site = site;
        lock (once)
        {
            // xUnit builds a new instance for every test, so without this return each test would
            // insert another employee under the same login.
            if (eid != 0) return;
            // The same parameter fills both `EUname` and `EEmailid`, so the login string is also
            // the employee's e-mail.
            eid = site.Id("insert into EmployeeMaster (User_id, EName, EUname, EPwd, Designation, EEmailid, working_status) values (3, 'DW Worker', @p0, 'dw123', 'Engineer', @p0, 1)", Login);
            cid = site.Id("insert into ClientMaster (CName, CAddr, Mobile_no, Emailid, stateCountry, user_id) values ('DW Client', 'DW Street', '12345', 'dw-client@example.com', 'DW State', 3)");
            // The seeded employee is also the project manager, and the project is open
            // (`project_status` 1).
            prid = site.Id("insert into Project_master (PName, c_id, projectmanager_id, user_id, project_status) values ('DW Project', @p0, @p1, 3, 1)", cid, eid);
            site.Sql("insert into Sub_stage_employee_info (emp_id, user_id, prid) values (@p0, 3, @p1)", eid, prid);
            // With the next insert, every Sunday and the Saturdays of weeks 2 and 4 become days
            // off; J77 expects these days marked "S" in the month's attendance row.
            site.Sql("insert into tb_holiday_setting ([day], week_no, user_id) values ('Sunday', 'All Week', 3)");
            site.Sql("insert into tb_holiday_setting ([day], week_no, user_id) values ('Saturday', '2,4', 3)");
        }
    }


    /// <summary>A main stage with one sub-stage due in pdcDays days, and its tasks (each due in its own number of days).</summary>
    int[] Stage(int pdcDays, params int[] taskDays)
    {
        // Each call makes a new main stage managed by the seeded employee, so every test works on
        // stages no other test touches.
        int main = site.Id("insert into ProjectMain_stages (Mainstage_name, user_id, prid, mainstage_manager_id) values ('DW Main', 3, @p0, @p1)", prid, eid);
        // The sub-stage starts ten days ago and is due `pdcDays` from today, so a negative value
        // gives a stage already past its planned date. Its cost is 5000, the budget that J84 and
        // J89 test against. `allow_s_s_stage` is 1 only when tasks are given, and
        // `check_allow_task_or_not` reports that flag.
        int sub = site.Id("insert into Project_Sub_stages (cid, Prid, Mainstage_ID, sub_stage_desc, start_date, PDC_date, per_stage_cost, EMPid, User_id, allow_s_s_stage) " +
            "values (@p0, @p1, @p2, 'DW Stage', dateadd(day, -10, convert(date, getdate())), dateadd(day, @p3, convert(date, getdate())), 5000, @p4, 3, @p5)", cid, prid, main, pdcDays, eid, taskDays.Length > 0 ? 1 : 0);
        var ids = new[] { main, sub }.ToList();
        // Every task starts five days ago and is due its own number of days from today; for
        // example, `Stage(3, 1, 8)` gives tasks due tomorrow and in eight days.
        foreach (int days in taskDays)
            ids.Add(site.Id("insert into Project_sub_sub_stage (Prid, Mainstage_ID, substage_id, sub_sub_stage_desc, start_date, PDC_date, EMPid, User_id) " +
                "values (@p0, @p1, @p2, 'DW Task', dateadd(day, -5, convert(date, getdate())), dateadd(day, @p3, convert(date, getdate())), @p4, 3)", prid, main, sub, days, eid));
        // Returns the main stage id at index 0, the sub-stage id at index 1, then the task ids in
        // the order their day counts were given.
        return ids.ToArray();
    }

    /// <summary>
    /// Inserts a progress row for the seeded employee. A `task` of 0 makes it a sub-stage-level
    /// entry, and `daysAgo` moves `add_date` back; tests use this to create entries that are no
    /// longer from today.
    /// </summary>
    void Work(int[] s, int percent, int task = 0, int daysAgo = 0) =>
        site.Sql("insert into Work_progress (progress_desc, progress_percentages, substage_id, subsubstage_id, Mainstage_ID, Prid, Empid, User_id, add_date) " +
            "values ('earlier', @p0, @p1, @p2, @p3, @p4, @p5, 3, dateadd(day, -@p6, getdate()))", percent, s[1], task, s[0], prid, eid, daysAgo);

    Browser Open(string url = Fill)
    {
        var b = new Browser(site);
        b.Login(Login, "dw123");
        b.Get(url);
        // Passing the HTML as the message means a failing status shows the page the server
        // returned.
        Assert.True(b.Status == 200, b.Html);
        return b;
    }

    /// <summary>
    /// Created on the first `Call` and kept for the rest of the test, so all page methods in one
    /// test run in one logged-in session.
    /// </summary>
    Browser caller;
    /// <summary>
    /// The regex keeps everything between `{"d":` and the last brace, so string results come back
    /// still in JSON quotes. For example, a remaining percentage arrives as `"85"` with its quotes.
    /// </summary>
    string Call(string method, string json) => Regex.Match((caller = caller ?? Open()).Call(Fill, method, json), "^\\{\"d\":(.*)\\}$").Groups[1].Value;

    /// <summary>The postback a browser makes when a stage is picked: the lists the script filled, the hidden fields it set.</summary>
    static void PickStage(Browser b, int[] s, string task = "") =>
        b.Post("ctl00$ContentPlaceHolder1$ddl_client", cid.ToString(), "ctl00$ContentPlaceHolder1$ddl_projectclientwise", prid.ToString(),
            "ctl00$ContentPlaceHolder1$ddl_projectmain_stage", s[0].ToString(), "ctl00$ContentPlaceHolder1$ddl_sub_stages_list", s[1].ToString(),
            "ctl00$ContentPlaceHolder1$ddl_subsubstage", task, "ctl00$ContentPlaceHolder1$hf_main_stage_id", s[0].ToString(),
            "ctl00$ContentPlaceHolder1$hf_sub_stage_id", s[1].ToString(), "ctl00$ContentPlaceHolder1$hf_sub_sub_stage_id", task,
            "__EVENTTARGET", "ctl00$ContentPlaceHolder1$ddl_sub_stages_list");

    /// <summary>
    /// Captures the text up to the next tag inside the element with the given server id,
    /// HTML-decoded; it yields an empty string when no such element exists.
    /// </summary>
    static string Text(Browser b, string id) => WebUtilityDecode(Regex.Match(b.Html, "id=\"ctl00_ContentPlaceHolder1_" + id + "\"[^>]*>([^<]*)<").Groups[1].Value);
    static string WebUtilityDecode(string s) => System.Net.WebUtility.HtmlDecode(s);
    /// <summary>
    /// Only matches inputs whose `value` attribute comes before their `id`; otherwise it returns an
    /// empty string.
    /// </summary>
    static string Value(Browser b, string id) => WebUtilityDecode(Regex.Match(b.Html, "<input[^>]*value=\"([^\"]*)\"[^>]*id=\"ctl00_ContentPlaceHolder1_" + id + "\"").Groups[1].Value);

    [Fact]
    public void J77_opening_the_page_sets_up_the_months_attendance_once()
    {
        // Removing the employee's attendance rows first makes the page itself responsible for
        // creating this month's row.
        site.Sql("delete from Attendence_modify where Emp_id=@p0", eid);
        Browser b = Open();
        Assert.Equal("DW Worker", Text(b, "lblName"));
        Assert.Matches("<option value=\"" + cid + "\">DW Client</option>", b.Html);
        Assert.StartsWith("<!DOCTYPE", b.Html);
        // A second visit must not add another row; the count of 1 below checks both visits
        // together.
        Open();
        DataTable row = site.Sql("select * from Attendence_modify where Emp_id=@p0 and Month=@p1 and Year=@p2 and user_id=3", eid, DateTime.Today.Month, DateTime.Today.Year);
        Assert.Equal(1, row.Rows.Count);
        site.Sql("delete from Attendence_modify where Emp_id=@p0", eid);
        // The Show entries postback must also create the row again after it was deleted.
        b.Post("ctl00$ContentPlaceHolder1$Button1", "Show entries");
        Assert.Equal(1, site.Sql("select * from Attendence_modify where Emp_id=@p0", eid).Rows.Count);
        var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        // Every month has at least four Saturdays, so indexes 1 and 3 (the second and fourth
        // Saturday) always exist and match the '2,4' holiday rule.
        var saturdays = Enumerable.Range(0, DateTime.DaysInMonth(first.Year, first.Month)).Select(i => first.AddDays(i)).Where(d => d.DayOfWeek == DayOfWeek.Saturday).ToList();
        for (DateTime d = first; d.Month == first.Month; d = d.AddDays(1))
        {
            bool off = d.DayOfWeek == DayOfWeek.Sunday || d == saturdays[1] || d == saturdays[3];
            // Each day of the month is a column named by its number; off days hold "S" and working
            // days are empty.
            Assert.Equal(off ? "S" : "", row.Rows[0][d.Day.ToString()].ToString());
        }
    }

    [Fact]
    public void J78_drill_down_from_client_to_task()
    {
        int[] s = Stage(3, 1, 8);
        // The same request from a browser that never logged in returns an empty list, while the
        // logged-in caller below gets the project.
        Assert.Equal("{\"d\":[]}", new Browser(site).Call(Fill, "Bind_project_name_list", "{\"user_id\":\"3\",\"CID\":\"" + cid + "\",\"EID\":\"" + eid + "\"}"));
        Assert.Contains("{\"Prid\":" + prid + ",\"PName\":\"DW Project\"", Call("Bind_project_name_list", "{\"user_id\":\"3\",\"CID\":\"" + cid + "\",\"EID\":\"" + eid + "\"}"));
        Assert.Contains("{\"Mainstage_ID\":" + s[0] + ",\"Mainstage_name\":\"DW Main\"}", Call("Bind_project_wise_Activity", "{\"user_id\":\"3\",\"project_id\":\"" + prid + "\"}"));
        string today = DateTime.Today.ToString("dd-MM-yyyy");
        // Dates come back as dd-MM-yyyy; from `Stage(3, ...)` the start is ten days ago and the
        // planned date three days ahead.
        Assert.Equal("[{\"substage_id\":" + s[1] + ",\"sub_stage_desc\":\"DW Stage\",\"start_date\":\"" + DateTime.Today.AddDays(-10).ToString("dd-MM-yyyy") + "\",\"PDC_date\":\"" + DateTime.Today.AddDays(3).ToString("dd-MM-yyyy") + "\"}]",
            Call("Bind_Mainstages_wise_sub_stages_list", "{\"user_id\":\"3\",\"project_id\":\"" + prid + "\",\"Mainstage_ID\":\"" + s[0] + "\"}"));
        Assert.Equal("\"1\"", Call("check_allow_task_or_not", "{\"substageid\":\"" + s[1] + "\"}"));
        string tasks = Call("Bind_substage_wise_sub_sub_stages_list", "{\"user_id\":\"3\",\"substage_id\":\"" + s[1] + "\",\"plan_non_plan\":\"0\",\"EMPid\":\"" + eid + "\"}");
        // The task ids are read from the `substage_id` key of each item, and they must come back
        // in insertion order.
        Assert.Equal(new[] { s[2], s[3] }, Regex.Matches(tasks, "\"substage_id\":(\\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)));
        // The client's e-mail, mobile, address and state are joined by commas into one string.
        Assert.Equal("\"dw-client@example.com,12345,DW Street,DW State\"", Call("Bind_custdata_list", "{\"user_id\":\"3\",\"CID\":\"" + cid + "\"}"));
    }

    [Fact]
    public void J79_remaining_percentage_and_deadline_warnings()
    {
        int[] soon = Stage(3, 1, 8), late = Stage(-2);
        Work(soon, 30, soon[2]);
        string ids = "\"user_id\":\"3\",\"substage_id\":\"" + soon[1] + "\",\"Mainstage_ID\":\"" + soon[0] + "\"";
        // The expected numbers fit a sub-stage percentage averaged over its tasks. One task at 30
        // and one at 0 gives 15 done, so 85 remains; the task itself has 100 − 30 = 70 left.
        Assert.Equal("\"85\"", Call("show_Remaining_percentages", "{" + ids + "}"));
        Assert.Equal("\"70\"", Call("show_Remain_ing_percen_tages_subsub_stage", "{" + ids + ",\"subsubstage_id\":\"" + soon[2] + "\"}"));
        // The stage is due in three days and the first task tomorrow. For the task due in eight
        // days, the next check returns an empty string, so no warning is given for it.
        Assert.StartsWith("\"3 days remaining", Call("check_completion_date_over_or_not", "{" + ids + "}"));
        Assert.StartsWith("\"1 days remaining", Call("check_sub_sub_stage_completion_date_over_or_not", "{" + ids + ",\"subsubstage_id\":\"" + soon[2] + "\"}"));
        Assert.Equal("\"\"", Call("check_sub_sub_stage_completion_date_over_or_not", "{" + ids + ",\"subsubstage_id\":\"" + soon[3] + "\"}"));
        Assert.Equal("\"Planned completion date over.\"", Call("check_completion_date_over_or_not", "{\"user_id\":\"3\",\"substage_id\":\"" + late[1] + "\",\"Mainstage_ID\":\"" + late[0] + "\"}"));
        Assert.Equal("\"" + DateTime.Today.AddDays(-5).ToString("dd-MM-yyyy") + "," + DateTime.Today.AddDays(1).ToString("dd-MM-yyyy") + "\"",
            Call("Bind_sub_sub_stage_start_end_date", "{\"user_id\":\"3\",\"substage_id\":\"" + soon[1] + "\",\"subsubstage_id\":\"" + soon[2] + "\"}"));
        // 30 already recorded plus 70 reaches exactly 100 and is accepted with an empty reply; 71
        // would pass 100 and is refused.
        Assert.Equal("\"\"", Call("Enter_Percentage_sub_sub_stage", "{\"user_id\":\"3\",\"substage_id\":\"" + soon[1] + "\",\"subsubstage_id\":\"" + soon[2] + "\",\"percentages\":70}"));
        Assert.Contains("greater than 100%", Call("Enter_Percentage_sub_sub_stage", "{\"user_id\":\"3\",\"substage_id\":\"" + soon[1] + "\",\"subsubstage_id\":\"" + soon[2] + "\",\"percentages\":71}"));

        Browser b = Open();
        PickStage(b, late);
        // No work is recorded on the late stage, so 100% remains. Its planned date (two days ago)
        // and the overdue message appear after the stage is picked, together with the link to ask
        // for a new date.
        Assert.Equal("[ Remaining = 100% ]", Text(b, "lbl_Remaining_percentages"));
        Assert.Equal(DateTime.Today.AddDays(-2).ToString("dd-MM-yyyy"), Value(b, "txt_pdcdate"));
        Assert.Equal("Planned completion date over.", Text(b, "lbl_date_completion_msg"));
        Assert.Contains("id=\"ctl00_ContentPlaceHolder1_send_request_for_date_change\"", b.Html);
    }

    [Fact]
    public void J80_end_time_and_the_days_total()
    {
        // Adds the minutes to a 12-hour start time and answers in 24-hour form: 9:00 AM + 90 gives
        // 10:30, and 12:20 PM + 45 gives 13:05.
        Assert.Equal("\"10:30\"", Call("find_endtimepicker", "{\"start_time\":\"9:00 AM\",\"Minutes\":\"90\"}"));
        Assert.Equal("\"13:05\"", Call("find_endtimepicker", "{\"start_time\":\"12:20 PM\",\"Minutes\":\"45\"}"));
        // Other tests also add today's rows for this employee, so the check compares against a
        // baseline rather than a fixed total.
        int before = Minutes(Call("bind_total_work_time_for_day", "{\"empid\":\"" + eid + "\",\"user_id\":\"3\"}"));
        site.Sql("insert into Work_progress (Empid, User_id, add_date, Total_time) values (@p0, 3, getdate(), '01:30')", eid);
        site.Sql("insert into Work_progress (Empid, User_id, add_date, Total_time) values (@p0, 3, getdate(), '00:45')", eid);
        // The two rows add 1:30 + 0:45 = 135 minutes to the day's total.
        Assert.Equal(before + 135, Minutes(Call("bind_total_work_time_for_day", "{\"empid\":\"" + eid + "\",\"user_id\":\"3\"}")));
    }

    /// <summary>
    /// Parses a quoted "hh:mm" reply, skipping the opening quote; for example, `"02:15"` becomes 2
    /// × 60 + 15 = 135. It needs two-digit hours.
    /// </summary>
    static int Minutes(string hhmm) => int.Parse(hhmm.Substring(1, 2)) * 60 + int.Parse(hhmm.Substring(4, 2));

    /// <summary>
    /// Builds the JSON body of `Add_work_details`. The cost is 100 plus 40 travel, and the times
    /// are 9:00 AM to 10:15. A non-empty `mom` adds a minutes-of-meeting title; `task` empty books
    /// the work on the sub-stage.
    /// </summary>
    string Entry(int[] s, string percent, string task = "", string mom = "") =>
        "{\"user_id\":\"3\",\"substage_id\":\"" + s[1] + "\",\"Mainstage_ID\":\"" + s[0] + "\",\"subsubstage_id\":\"" + task + "\",\"project_id\":\"" + prid +
        "\",\"client_id\":\"" + cid + "\",\"work_details\":\"Laid cables\",\"percentages\":\"" + percent + "\",\"Cost_val\":\"100\",\"ExpensesDesc\":\"cable\"," +
        "\"travel_expenses\":\"40\",\"travel_desc\":\"bus\",\"mtrl_txt\":\"\",\"mtrl_txtdesc\":\"\",\"empid\":\"" + eid + "\",\"_mom_Title\":\"" + mom +
        "\",\"_Brief_discussion\":\"\",\"_action\":\"\",\"path\":\"\",\"start_time\":\"9:00 AM\",\"end_time\":\"10:15\",\"dateover_or_not\":\"0\",\"remark\":\"ok\",\"otherExpenses\":\"\",\"otherExpensesDesc\":\"\"}";

    [Fact]
    public void J81_saving_an_entry_records_it_and_updates_progress()
    {
        int[] s = Stage(5), other = Stage(5, 5, 5);
        // `see_report` is set here so the assertion below can show that saving an entry resets it
        // to 0.
        site.Sql("update ProjectMain_stages set see_report=1 where Mainstage_ID=@p0", s[0]);
        // Clears today's attendance cell so the assertion below can see the save mark the employee
        // present.
        site.Sql("update Attendence_modify set [" + DateTime.Today.Day + "]=NULL where Emp_id=@p0", eid);
        Open();
        // The cost "1OO" (letters O) is not a number, and the reply is empty instead of "m". The
        // lookups below take the first row of the stage as the saved one, so this call must add no
        // row.
        Assert.Equal("\"\"", Call("Add_work_details", Entry(s, "25").Replace("\"100\"", "\"1OO\"")));
        Assert.Equal("\"m\"", Call("Add_work_details", Entry(s, "25", "", "Site visit")));
        Assert.Equal("\"m\"", Call("Add_work_details", Entry(other, "60", other[2].ToString())));
        DataRow w = site.Sql("select * from Work_progress where substage_id=@p0", s[1]).Rows[0];
        // `TotalExpenses` is 100 + 40 = 140, and 9:00 AM to 10:15 gives a `Total_time` of 01:15.
        Assert.Equal(new object[] { "Laid cables", 25m, 100L, 40L, 140L, "01:15", "9:00 AM", "10:15", eid },
            new[] { w["progress_desc"], w["progress_percentages"], w["daily_expenses_cost"], w["daily_travel_cost"], w["TotalExpenses"], w["Total_time"], w["start_time"], w["end_time"], w["Empid"] });
        Assert.Equal("Site visit", site.Sql("select MomTitle from Mom_Details where report_id=@p0", w["work_progress_id"]).Rows[0][0]);
        // The entry on `other` had no title, so no minutes row may be linked to it.
        Assert.Equal(0, site.Sql("select count(*) from Mom_Details m inner join Work_progress w on m.report_id=w.work_progress_id where w.substage_id=@p0", other[1]).Rows[0][0]);
        Assert.Equal("0", site.Sql("select see_report from ProjectMain_stages where Mainstage_ID=@p0", s[0]).Rows[0][0].ToString());
        Assert.Equal("p", site.Sql("select [" + DateTime.Today.Day + "] from Attendence_modify where Emp_id=@p0", eid).Rows[0][0]);
        Assert.Equal("25", site.Sql("select per_centages from Alert_Percentages where sub_stage_id=@p0", s[1]).Rows[0][0].ToString());
        // The stage has no tasks, so the main stage takes the entry's 25 directly.
        Assert.Equal(25m, site.Sql("select mainstage_progress_percentages from ProjectMain_stages where Mainstage_ID=@p0", s[0]).Rows[0][0]);
        Assert.Equal("60", site.Sql("select subsubstage_percentages from Project_sub_sub_stage where subsubstage_id=@p0", other[2]).Rows[0][0].ToString());
        // The task now holds 60, and with its sibling task at 0 the main stage becomes (60 + 0) /
        // 2 = 30.
        Assert.Equal(30m, site.Sql("select mainstage_progress_percentages from ProjectMain_stages where Mainstage_ID=@p0", other[0]).Rows[0][0]);
    }

    [Fact]
    public void J82_saving_with_an_attachment_by_postback()
    {
        int[] s = Stage(5);
        Browser b = Open();
        PickStage(b, s);
        // The file is posted in the same form as the entry fields, so the save stores the entry
        // and its minutes with the attachment together.
        b.PostFile("ctl00$ContentPlaceHolder1$fileupload", "dw-minutes.txt", Encoding.UTF8.GetBytes("minutes of the site meeting"),
            "ctl00$ContentPlaceHolder1$txt_sub_stages_progress", "Met the client", "ctl00$ContentPlaceHolder1$txt_cost", "75",
            "ctl00$ContentPlaceHolder1$txt_sub_expenses", "lunch", "ctl00$ContentPlaceHolder1$txt_mom_Title", "Review",
            "ctl00$ContentPlaceHolder1$btn_submittimesheet", "Save with attachment");
        Assert.Equal("Work details submited successfully..!!", Text(b, "lbl_message"));
        // The file keeps its posted name and lands in the site's Reports folder; the minutes row
        // stores it as a `~/Reports/` path.
        Assert.Equal("minutes of the site meeting", File.ReadAllText(Path.Combine(site.Web, "Reports", "dw-minutes.txt")));
        DataRow w = site.Sql("select * from Work_progress where substage_id=@p0", s[1]).Rows[0];
        Assert.Equal(new object[] { "Met the client", 75L, "lunch", eid }, new[] { w["progress_desc"], w["daily_expenses_cost"], w["daily_expenses_description"], w["Empid"] });
        Assert.Equal("~/Reports/dw-minutes.txt", site.Sql("select attachment from Mom_Details where report_id=@p0", w["work_progress_id"]).Rows[0][0]);
        // The new entry is listed on the page returned by the save.
        Assert.Contains(">Met the client<", b.Html);
        // A `.html` file is refused with a message, and nothing is written to disk.
        b.PostFile("ctl00$ContentPlaceHolder1$fileupload", "dw-minutes.html", Encoding.UTF8.GetBytes("minutes"), "ctl00$ContentPlaceHolder1$btn_submittimesheet", "Save with attachment");
        Assert.StartsWith("Please attach a document or image file", Text(b, "lbl_message"));
        Assert.False(File.Exists(Path.Combine(site.Web, "Reports", "dw-minutes.html")));
    }

    [Fact]
    public void J83_entries_are_listed_edited_and_deleted_today_only()
    {
        int[] s = Stage(5, 5);
        // One entry dated three days ago and two from today, all on the same task.
        Work(s, 10, s[2], 3);
        Work(s, 20, s[2]);
        Work(s, 30, s[2]);
        Browser b = Open();
        PickStage(b, s);
        b.Post("ctl00$ContentPlaceHolder1$Button1", "Show entries");
        // Picks out the grid rows that start with a work progress id label, so header and pager
        // rows are not counted.
        string[] rows = Regex.Matches(b.Html, "<tr[^>]*>\\s*<td><span[^>]*lbl_workprogress_id[^>]*>(\\d+)</span>.*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value).ToArray();
        Assert.Equal(3, rows.Length);
        // Only today's two rows have an edit link; the row from three days ago, listed last, does
        // not.
        Assert.Equal(new[] { true, true, false }, rows.Select(r => r.Contains("lnkEdit")));
        // Grid rows are named from `ctl02` for the first data row, so `ctl03` is the second row;
        // the edit postback comes first and the update posts the row's edit boxes.
        b.Post("__EVENTTARGET", "ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl03$lnkEdit");
        b.Post("ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl03$txt_Work_progress", "Rechecked", "ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl03$txt_progress_time", "25",
            "__EVENTTARGET", "ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl03$lnkUpdate");
        Assert.Equal("25", site.Sql("select progress_percentages from Work_progress where substage_id=@p0 and progress_desc='Rechecked'", s[1]).Rows[0][0].ToString());
        // Deleting the first row leaves two. The task total of 35 fits the task percentage being
        // the sum of its remaining entries: 10 from three days ago plus the edited 25.
        b.Post("__EVENTTARGET", "ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl02$lnkDelete");
        Assert.Equal(2, site.Sql("select * from Work_progress where substage_id=@p0", s[1]).Rows.Count);
        Assert.Equal("35", site.Sql("select subsubstage_percentages from Project_sub_sub_stage where subsubstage_id=@p0", s[2]).Rows[0][0].ToString());
    }

    [Fact]
    public void J84_an_expense_over_the_stage_budget_is_flagged()
    {
        Browser b = Open();
        PickStage(b, Stage(5));
        b.Post("ctl00$ContentPlaceHolder1$txt_cost", "5001", "__EVENTTARGET", "ctl00$ContentPlaceHolder1$txt_cost");
        // 5001 is one over the sub-stage's cost of 5000, which triggers the message.
        Assert.Equal("You have entered Cost greater then assigned sub stage cost. ", Text(b, "lbl_show_cost_msg"));
        // Exactly the budget clears the message, so the limit itself is allowed.
        b.Post("ctl00$ContentPlaceHolder1$txt_cost", "5000", "__EVENTTARGET", "ctl00$ContentPlaceHolder1$txt_cost");
        Assert.Equal("", Text(b, "lbl_show_cost_msg"));
    }

    [Fact]
    public void J85_J86_date_change_requests_for_a_stage_and_a_task()
    {
        int[] s = Stage(-2, 1);
        // The request row below must carry this manager id, read from the main stage, rather than
        // the employee's.
        site.Sql("update ProjectMain_stages set mainstage_manager_id=77 where Mainstage_ID=@p0", s[0]);
        Browser b = Open();
        PickStage(b, s);
        // The link answers with a redirect that carries the main stage in `m_s` and the sub-stage
        // in `ss`.
        b.Post("__EVENTTARGET", "ctl00$ContentPlaceHolder1$send_request_for_date_change");
        Assert.Equal(302, b.Status);
        Assert.EndsWith("/html/Send_request.aspx?m_s=" + s[0] + "&ss=" + s[1], b.Location);
        b.Follow();
        // The request form shows the stage's current planned date (two days ago) as the existing
        // completion date.
        Assert.Equal(DateTime.Today.AddDays(-2).ToString("dd-MM-yyyy"), Value(b, "txt_existing_comp_date"));
        b.Post("ctl00$ContentPlaceHolder1$txt_proposed_completiondate", "30-12-2030", "ctl00$ContentPlaceHolder1$txt_reason_desc", "rain",
            "ctl00$ContentPlaceHolder1$btn_send_request", "Send request");
        Assert.Contains("Request Sent successfully", b.Html);
        DataRow r = site.Sql("select * from request_data_for_date where sub_stage_id=@p0", s[1]).Rows[0];
        // The request is stored with status 0, today's date as the request date, and both dates as
        // dd-MM-yyyy strings.
        Assert.Equal(new object[] { DateTime.Today.AddDays(-2).ToString("dd-MM-yyyy"), "30-12-2030", s[0], 77, 3, 0, eid, "rain", DateTime.Today.ToString("dd-MM-yyyy") },
            new[] { r["exist_comp_date"], r["proposed_comp_date"], r["main_stage_id"], r["manager_id"], r["user_id"], r["status"], r["sub_stage_emp_id"], r["reason"], r["request_date"] });

        // A fresh session with the task also picked; the redirect then adds `SSS`, and the
        // existing date is the task's own (tomorrow).
        PickStage(b = Open(), s, s[2].ToString());
        b.Post("__EVENTTARGET", "ctl00$ContentPlaceHolder1$lnk_date_approval");
        Assert.EndsWith("/html/Send_request.aspx?m_s=" + s[0] + "&ss=" + s[1] + "&SSS=" + s[2], b.Location);
        b.Follow();
        Assert.Equal(DateTime.Today.AddDays(1).ToString("dd-MM-yyyy"), Value(b, "txt_existing_comp_date"));
        b.Post("ctl00$ContentPlaceHolder1$txt_proposed_completiondate", "31-12-2030", "ctl00$ContentPlaceHolder1$txt_reason_desc", "parts late",
            "ctl00$ContentPlaceHolder1$btn_send_request", "Send request");
        // Task requests go to their own table, which records the task id in
        // `sub_sub_stage_emp_id`.
        r = site.Sql("select * from request_data_for_date_sub_sub_stage where sub_stage_id=@p0", s[1]).Rows[0];
        Assert.Equal(new object[] { "31-12-2030", 77, eid, s[2], "parts late" }, new[] { r["proposed_comp_date"], r["manager_id"], r["sub_stage_emp_id"], r["sub_sub_stage_emp_id"], r["reason"] });
    }

    [Fact]
    public void J87_J88_percentage_change_request_and_the_bounce_without_keys()
    {
        int[] s = Stage(5, 5);
        // A sub-stage-level entry of 100% on a stage with one task, before asking to change a
        // percentage.
        Work(s, 100);
        Browser b = Open();
        PickStage(b, s, s[2].ToString());
        // The task id travels in `hf_task_id`, and the redirect passes the sub-stage as `sub` and
        // the task as `Task`.
        b.Post("ctl00$ContentPlaceHolder1$hf_task_id", s[2].ToString(), "__EVENTTARGET", "ctl00$ContentPlaceHolder1$lnk_request_for_percentages");
        Assert.EndsWith("/html/Send_request.aspx?sub=" + s[1] + "&Task=" + s[2], b.Location);
        b.Follow();
        b.Post("ctl00$ContentPlaceHolder1$txt_percentages", "80", "ctl00$ContentPlaceHolder1$txt_reason_forpercentages", "overstated",
            "ctl00$ContentPlaceHolder1$btn_send_request_percentages", "Send request");
        Assert.Equal("Your request sent successfully.", Text(b, "lbl_msg_percentages"));
        DataRow r = site.Sql("select * from request_for_percentages_change where sub_stage_id=@p0", s[1]).Rows[0];
        // `task_id` comes back as a long, and the request starts with status 0.
        Assert.Equal(new object[] { 80, (long)s[2], 3, "overstated", 0 }, new[] { r["total_per"], r["task_id"], r["user_id"], r["reason_for_delay"], r["status"] });

        // Without a `sub` key, or with only `m_s`, the request page sends the user back to the old
        // progress page instead of showing a form.
        foreach (string query in new[] { "", "?m_s=" + s[0] })
        {
            b.Get("html/Send_request.aspx" + query);
            Assert.Equal(302, b.Status);
            Assert.EndsWith("/Employee/Dailyprogress_details.aspx", b.Location);
        }
    }

    /// <summary>The old page fills its lists by postbacks: client, project, activity, stage.</summary>
    Browser OldPage(int[] s)
    {
        Browser b = Open("Employee/Dailyprogress_details.aspx");
        // Each list is posted as its own postback and in this order, because each selection fills
        // the next list.
        foreach (var pick in new[] { Tuple.Create("ddl_client", cid), Tuple.Create("ddl_projectclientwise", prid), Tuple.Create("ddl_projectmain_stage", s[0]), Tuple.Create("ddl_sub_stages_list", s[1]) })
            b.Post("ctl00$ContentPlaceHolder1$" + pick.Item1, pick.Item2.ToString(), "__EVENTTARGET", "ctl00$ContentPlaceHolder1$" + pick.Item1);
        return b;
    }

    [Fact]
    public void J89_J90_old_page_records_progress_with_live_checks()
    {
        int[] s = Stage(5), late = Stage(-1);
        Browser b = OldPage(s);
        Assert.Equal(DateTime.Today.AddDays(5).ToString("dd-MM-yyyy"), Value(b, "txt_pdcdate"));
        // A second user opens the same page in between; the row saved next must still carry this
        // employee's ids and tenant 3.
        var other = new Browser(site);
        other.Login("director", "director123");
        other.Get("Employee/Dailyprogress_details.aspx");
        b.Post("ctl00$ContentPlaceHolder1$txt_sub_stages_progress", "Poured base", "ctl00$ContentPlaceHolder1$txt_percentages", "40",
            "ctl00$ContentPlaceHolder1$txt_cost", "300", "ctl00$ContentPlaceHolder1$txt_sub_expenses", "cement", "ctl00$ContentPlaceHolder1$btn_submittimesheet", "Save");
        Assert.Contains("Data inserted successfully", b.Html);
        DataRow w = site.Sql("select * from Work_progress where substage_id=@p0", s[1]).Rows[0];
        Assert.Equal(new object[] { "Poured base", 40m, s[0], prid, cid, eid, 3, 300L, "cement" },
            new[] { w["progress_desc"], w["progress_percentages"], w["Mainstage_ID"], w["Prid"], w["cid"], w["Empid"], w["User_id"], w["daily_expenses_cost"], w["daily_expenses_description"] });
        // 40 is already recorded on the stage, so 61 would make 101 and triggers the over-100%
        // message.
        b.Post("ctl00$ContentPlaceHolder1$txt_percentages", "61", "__EVENTTARGET", "ctl00$ContentPlaceHolder1$txt_percentages");
        Assert.Equal("You have entered percentages greater than 100%.", Text(b, "lbl_cost_msg"));
        b.Post("ctl00$ContentPlaceHolder1$txt_cost", "5001", "__EVENTTARGET", "ctl00$ContentPlaceHolder1$txt_cost");
        Assert.Equal("You have entered Cost greater then assigned sub stage cost. ", Text(b, "lbl_show_cost_msg"));

        b = OldPage(late);
        Assert.Equal("Planned completion date over.", Text(b, "lbl_message"));
        // On a stage past its planned date the page shows the overdue message and disables the
        // percentage box.
        Assert.Matches("<input[^>]*disabled=\"disabled\"[^>]*id=\"ctl00_ContentPlaceHolder1_txt_percentages\"", b.Html);
    }

    [Fact]
    public void J91_old_page_edits_and_deletes_todays_entries()
    {
        int[] s = Stage(5);
        // One entry from two days ago and one from today, so only today's can be edited or
        // deleted.
        Work(s, 10, 0, 2);
        Work(s, 20);
        Browser b = OldPage(s);
        b.Post("ctl00$ContentPlaceHolder1$Button1", "Show entries");
        // Only today's row gets an edit link, and it is the first grid row (`ctl02`).
        Assert.Single(Regex.Matches(b.Html, "id=\"[^\"]*_lnkEdit_"));
        b.Post("__EVENTTARGET", "ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl02$lnkEdit");
        b.Post("ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl02$txt_Work_progress", "Fixed", "ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl02$txt_progress_time", "22",
            "ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl02$txt_expenses_cost", "5", "__EVENTTARGET", "ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl02$lnkUpdate");
        Assert.Equal("22", site.Sql("select progress_percentages from Work_progress where substage_id=@p0 and progress_desc='Fixed'", s[1]).Rows[0][0].ToString());
        // After deleting today's edited row, only the older 10% entry is left.
        b.Post("__EVENTTARGET", "ctl00$ContentPlaceHolder1$gv_dailytimesheet$ctl02$lnkDelete");
        Assert.Equal("10", site.Sql("select progress_percentages from Work_progress where substage_id=@p0", s[1]).Rows[0][0].ToString());
    }

    [Fact]
    public void J92_old_pages_send_date_and_percentage_requests()
    {
        int[] s = Stage(-3);
        Browser b = OldPage(s);
        b.Post("__EVENTTARGET", "ctl00$ContentPlaceHolder1$send_request_for_date_change");
        // The old page's date request goes to the Employee copy of Send_request, with the same
        // `m_s` and `ss` keys.
        Assert.EndsWith("/Employee/Send_request.aspx?m_s=" + s[0] + "&ss=" + s[1], b.Location);
        b.Follow();
        b.Post("ctl00$ContentPlaceHolder1$txt_proposed_completiondate", "15-01-2031", "ctl00$ContentPlaceHolder1$txt_reason_desc", "flood",
            "ctl00$ContentPlaceHolder1$btn_send_request", "Send request");
        DataRow r = site.Sql("select * from request_data_for_date where sub_stage_id=@p0", s[1]).Rows[0];
        Assert.Equal(new object[] { DateTime.Today.AddDays(-3).ToString("dd-MM-yyyy"), "15-01-2031", "flood", 3, eid }, new[] { r["exist_comp_date"], r["proposed_comp_date"], r["reason"], r["user_id"], r["sub_stage_emp_id"] });

        // The percentage request is opened with only the `sub` key, since this stage has no task.
        b.Get("Employee/Send_request.aspx?sub=" + s[1]);
        b.Post("ctl00$ContentPlaceHolder1$txt_percentages", "90", "ctl00$ContentPlaceHolder1$txt_reason_forpercentages", "done more",
            "ctl00$ContentPlaceHolder1$btn_send_request_percentages", "Send request");
        Assert.Equal("Your request sent successfully.", Text(b, "lbl_msg_percentages"));
        Assert.Equal(90, site.Sql("select total_per from request_for_percentages_change where sub_stage_id=@p0", s[1]).Rows[0][0]);
        b.Get("Employee/Send_request.aspx");
        // With no keys at all the page redirects back to the old progress page.
        Assert.EndsWith("/Employee/Dailyprogress_details.aspx", b.Location);
    }

    [Fact]
    public void J141_J142_utility_recalculates_task_and_main_stage_percentages()
    {
        int[] s = Stage(5, 5, 5);
        // Two entries on the first task and one on the second give task totals of 40 + 20 = 60 and
        // 30.
        Work(s, 40, s[2]);
        Work(s, 20, s[2]);
        Work(s, 30, s[3]);
        var b = new Browser(site);
        // The utility page is used without logging in.
        b.Get("Test_Data.aspx");
        b.Post("Button2", "Recalculate all task percentages");
        Assert.Equal(new[] { "60", "30" }, new[] { s[2], s[3] }.Select(t => site.Sql("select subsubstage_percentages from Project_sub_sub_stage where subsubstage_id=@p0", t).Rows[0][0].ToString()));
        b.Post("TextBox1", prid.ToString(), "Button1", "Recalculate main stage percentages");
        // The main stage becomes the average of its task percentages: (60 + 30) / 2 = 45.
        Assert.Equal(45m, site.Sql("select mainstage_progress_percentages from ProjectMain_stages where Mainstage_ID=@p0", s[0]).Rows[0][0]);
    }
}
