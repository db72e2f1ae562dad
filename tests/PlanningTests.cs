/*
 * Drives the project planning page and the planning sheet through a logged-in Browser and checks
 * both the rendered HTML and the database rows behind them. The constructor reads the tenant and
 * the director's and employee's EIDs. Project inserts a client and a project straight into the
 * database. Plan adds activities and stages through the page's methods via Call, and then inserts
 * a task directly. PlanningPanel and TaskPanel replay, in order, the button and drop-down
 * postbacks that open a panel, since each list is filled from the previous choice. Holiday rows
 * added by a test are removed before its asserts, so a failure does not leave them behind.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>J38-J54: project planning (html/ProjectPlanningM.aspx) and the planning sheet (html/ProjectPlanningsheet.aspx).</summary>
[Collection("site")]
public class PlanningTests
{
    /// <summary>
    /// P is the prefix ASP.NET puts on the form field names of controls inside the content
    /// placeholder, so a posted field is P plus the control id.
    /// </summary>
    const string Page = "html/ProjectPlanningM.aspx", P = "ctl00$ContentPlaceHolder1$";
    readonly Site site;
    /// <summary>
    /// EIDs of the seeded director and employee, and the User_id both are taken to share.
    /// </summary>
    readonly int tenant, director, employee;

    public PlanningTests(Site site)
    {
        this.site = site;
        // Both users come from one query; the tenant is read from the first row only, and
        // DataTable.Select then picks each user by login.
        DataTable users = site.Sql("select EUname, EID, User_id from EmployeeMaster where EUname in ('director', 'employee')");
        tenant = (int)users.Rows[0]["User_id"];
        director = (int)users.Select("EUname='director'")[0]["EID"];
        employee = (int)users.Select("EUname='employee'")[0]["EID"];
    }

    /// <summary>
    /// Convert rather than a cast, so the first cell of the first row becomes an int whatever
    /// numeric type the query returns.
    /// </summary>
    int Id(string sql, params object[] values) => Convert.ToInt32(site.Sql(sql, values).Rows[0][0]);

    /// <summary>A new client with one project, 6 Jan to 31 Mar 2025 (85 days), its team the director and the employee.</summary>
    (int cid, int prid) Project(string name, int approved = 1)
    {
        // The client's id is read back with max(CID), which is the new row only while no other
        // client is inserted in between.
        site.Sql("insert into ClientMaster (CName, user_id) values (@p0, @p1)", name + " Ltd", tenant);
        int cid = Id("select max(CID) from ClientMaster");
        // Project_team_id is a comma-terminated EID list, for example "3,4,". project_Time '85'
        // matches the inclusive day count from 6 Jan to 31 Mar, and approved is stored in
        // P_plan_approval.
        site.Sql("insert into Project_master (PName, PCode, c_id, user_id, projectmanager_id, pro_startdate, End_Date, project_Time, project_period, "
            + "project_status, P_plan_approval, Project_team, Project_team_id, End_user, currency) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, '85', 'Days', 1, @p7, "
            + "'Demo Director, Demo Employee', @p8, 'City', 'INR')", name, "P-" + name, cid, tenant, director, new DateTime(2025, 1, 6), new DateTime(2025, 3, 31),
            approved, director + "," + employee + ",");
        return (cid, Id("select max(PrID) from Project_master"));
    }

    /// <summary>
    /// Logs in with the user name plus "123" as password, matching the seeded accounts.
    /// </summary>
    Browser Login(string user)
    {
        var b = new Browser(site);
        b.Login(user, user + "123");
        return b;
    }

    /// <summary>Calls a page method as the page's script does; returns its answer ("d").</summary>
    static string Call(Browser b, string method, params object[] pairs)
    {
        // Builds JSON from alternating name and value arguments: ints are written bare and
        // anything else is quoted without escaping. For example ("prid", 5, "name", "A") gives
        // {"prid":5,"name":"A"}. An odd number of arguments throws, and values must not contain
        // quotes or backslashes.
        var json = new StringBuilder("{");
        for (int i = 0; i < pairs.Length; i += 2)
            json.Append(i == 0 ? "" : ",").Append('"').Append(pairs[i]).Append("\":").Append(pairs[i + 1] is int ? pairs[i + 1].ToString() : "\"" + pairs[i + 1] + "\"");
        b.Call(Page, method, json.Append('}').ToString());
        Assert.Equal(200, b.Status);
        return Regex.Unescape(Regex.Match(b.Html, "^\\{\"d\":\"?(.*?)\"?\\}$", RegexOptions.Singleline).Groups[1].Value);
    }

    /// <summary>
    /// An empty mainstageId submits a new activity and any other id updates that one. Cost and
    /// manager are fixed, and the project end date is sent month-first while start and end are
    /// passed as given.
    /// </summary>
    string Activity(Browser b, int prid, string name, string start, int days, string end, string mainstageId = "") =>
        Call(b, "AddNewActivity", "add_update", mainstageId == "" ? "Submit" : "Update", "prid", prid, "stage_Start_Date", start, "Activity_name", name,
            "User_id", tenant, "main_stage_Time_days", days, "_Main_Stage_Cost", "5000", "main_stage_manager", employee, "_main_stage_End_Date", end,
            "_project_end_date", "03/31/2025 00:00:00", "_mainstage_id", mainstageId);

    /// <summary>
    /// An empty substageId submits a new stage and any other id updates it. total_days is always
    /// sent as 3 whatever the dates, and team is a comma-separated EID list that becomes the
    /// stage's employees.
    /// </summary>
    string Stage(Browser b, int cid, int prid, int main, string name, string start, string end, string team, string substageId = "") =>
        Call(b, "Add_Update_stage_Deta_ils", "TypeButton", substageId == "" ? "Submit" : "Update", "User_id", tenant, "client_id", cid, "project_id", prid,
            "mainstage_id", main, "sub_stage", name, "start_date", start, "pdc_date", end, "total_days", 3, "Totalcost", "1000", "selected_empid", employee,
            "_allow_sub_stage", "true", "substage_id", substageId, "empIDs_with_comma", team);

    /// <summary>A project with two activities; the first with two stages (the first with one task), the second with one stage.</summary>
    (int cid, int prid, int[] mains, int[] stages) Plan(string name)
    {
        var (cid, prid) = Project(name);
        var b = Login("director");
        Activity(b, prid, "Design", "06/01/2025", 7, "13/01/2025");
        Activity(b, prid, "Build", "14/01/2025", 20, "04/02/2025");
        // Ordered by id, so mains[0] is Design and mains[1] is Build.
        int[] mains = site.Sql("select Mainstage_ID from ProjectMain_stages where prid=@p0 order by Mainstage_ID", prid).Rows.Cast<DataRow>().Select(r => (int)r[0]).ToArray();
        Stage(b, cid, prid, mains[0], "Survey", "06/01/2025", "08/01/2025", director + "," + employee);
        Stage(b, cid, prid, mains[0], "Drawings", "09/01/2025", "11/01/2025", employee.ToString());
        Stage(b, cid, prid, mains[1], "Piers", "14/01/2025", "16/01/2025", employee.ToString());
        // In insertion order stages holds Survey, Drawings and Piers; the first two belong to
        // Design and the third to Build.
        int[] stages = site.Sql("select substage_id from Project_Sub_stages where Prid=@p0 order by substage_id", prid).Rows.Cast<DataRow>().Select(r => (int)r[0]).ToArray();
        // The one task, Soil test, is inserted directly under Survey on 7 Jan with the same start
        // and PDC date and is assigned to the employee.
        site.Sql("insert into Project_sub_sub_stage (cid, Prid, Mainstage_ID, substage_id, sub_sub_stage_desc, start_date, PDC_date, total_days, per_stage_cost, EMPid, User_id) "
            + "values (@p0, @p1, @p2, @p3, 'Soil test', @p4, @p4, 1, 0, @p5, @p6)", cid, prid, mains[0], stages[0], new DateTime(2025, 1, 7), employee, tenant);
        return (cid, prid, mains, stages);
    }

    /// <summary>
    /// Value needs the value attribute to come before the id inside the input tag, and Text returns
    /// the text up to the first tag; both give "" when nothing matches.
    /// </summary>
    static string Value(Browser b, string id) => Regex.Match(b.Html, "<input[^>]*value=\"([^\"]*)\"[^>]*id=\"ctl00_ContentPlaceHolder1_" + id + "\"").Groups[1].Value;
    static string Text(Browser b, string id) => Regex.Match(b.Html, "id=\"ctl00_ContentPlaceHolder1_" + id + "\"[^>]*>([^<]*)").Groups[1].Value;
    /// <summary>
    /// Replays an auto-postback drop-down change by naming the list as __EVENTTARGET and posting
    /// its new value.
    /// </summary>
    static string Select(Browser b, string list, object value) => b.Post("__EVENTTARGET", P + list, P + list, value.ToString());

    /// <summary>The director's planning panel with the project chosen.</summary>
    Browser PlanningPanel(int cid, int prid)
    {
        // Order matters here: btn_addmainstages opens the planning panel, and the project list is
        // only filled once the client is chosen.
        var b = Login("director");
        b.Get(Page);
        b.Post(P + "btn_addmainstages", "x");
        Select(b, "DropDownList1", cid);
        Select(b, "DropDownList2", prid);
        return b;
    }

    /// <summary>The task panel with client, project, activity and stage chosen.</summary>
    Browser TaskPanel(string user, int cid, int prid, int main, int stage)
    {
        // Button3 opens the task panel, then client, project, activity and stage are chosen in
        // turn, each list depending on the choice before it.
        var b = Login(user);
        b.Get(Page);
        b.Post(P + "Button3", "x");
        Select(b, "ddl_client", cid);
        Select(b, "ddl_projectclientwise", prid);
        Select(b, "ddl_projectmain_stage", main);
        Select(b, "ddlsubstage", stage);
        return b;
    }

    [Fact]
    public void J38_page_opens_by_role()
    {
        var (cid, prid) = Project("J38");
        // The employee's only link to the project, a row with stage id 0. The employee's client
        // list is expected to include J38 Ltd below.
        site.Sql("insert into Sub_stage_employee_info (Sub_stage_id, emp_id, user_id, prid) values (0, @p0, @p1, @p2)", employee, tenant, prid);
        var b = Login("director");
        b.Get(Page);
        b.Post(P + "Button3", "x");
        // btn_addmainstages appears only for the director and Button4 only for the employee.
        Assert.Contains("btn_addmainstages", b.Html);
        Assert.DoesNotContain("Button4", b.Html);
        Assert.Contains("<option value=\"" + cid + "\">J38 Ltd</option>", b.Html);
        Assert.Contains(">Demo Employee</option>", b.Html);
        var e = Login("employee");
        e.Get(Page);
        e.Post(P + "Button3", "x");
        Assert.Contains("Button4", e.Html);
        Assert.DoesNotContain("btn_addmainstages", e.Html);
        Assert.Contains("chk_no_stage", e.Html);
        Assert.Contains("<option value=\"" + cid + "\">J38 Ltd</option>", e.Html);
    }

    [Fact]
    public void J39_director_picks_client_and_project()
    {
        var (cid, prid) = Project("J39");
        var b = PlanningPanel(cid, prid);
        Assert.Equal("P-J39", Value(b, "txt_projno"));
        Assert.Equal("06-01-2025", Value(b, "txtstart"));
        Assert.Equal("31-03-2025", Value(b, "txtend"));
        Assert.Equal("Demo Director, Demo Employee", Value(b, "txt_projteam"));
        Assert.Contains("name=\"" + P + "hf_prid\" value=\"" + prid + "\"", b.Html);
        // The copy-from-existing-project button must not be disabled once a project is chosen.
        Assert.DoesNotContain("disabled", Regex.Match(b.Html, "<input[^>]*Existingpro[^>]*>").Value);
    }

    [Fact]
    public void J40_director_adds_and_edits_an_activity()
    {
        var (cid, prid) = Project("J40");
        var b = Login("director");
        // The start day counts as day one, so Mon 6 Jan plus seven days would end on 12 Jan, which
        // is a Sunday.
        Assert.Equal("13/01/2025", Call(b, "ActivityEnd_date", "start_date", "06/01/2025", "days", "7", "User_id", tenant));   // skips Sunday 12 Jan
        // week_no "2,4" makes the second and fourth Saturdays of each month weekly offs.
        site.Sql("insert into tb_holiday_setting ([day], week_no, user_id) values ('Saturday', '2,4', @p0)", tenant);
        string secondSaturday = Call(b, "ActivityEnd_date", "start_date", "06/01/2025", "days", "7", "User_id", tenant);
        site.Sql("delete from tb_holiday_setting where [day]='Saturday'");
        Assert.Equal("14/01/2025", secondSaturday);   // also skips Saturday 11 Jan, the month's second
        DateTime thursday = new DateTime(DateTime.Today.Year, 3, 1);   // holidays of this year count
        while (thursday.DayOfWeek != DayOfWeek.Thursday) thursday = thursday.AddDays(1);
        // A two-day holiday on the Friday and Saturday after the first Thursday of March.
        site.Sql("insert into HolidayMaster (FromDate, ToDate, [Type], user_id) values (@p0, @p1, 'Multiple', @p2)", thursday.AddDays(1), thursday.AddDays(2), tenant);
        // Four days from that Thursday: Thursday counts, Friday to Sunday are skipped, then Monday
        // to Wednesday make four, ending six days later.
        string afterHoliday = Call(b, "ActivityEnd_date", "start_date", thursday.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), "days", "4", "User_id", tenant);
        // Every Saturday becomes a weekly off as well, overlapping the holiday; the expected end
        // date does not change.
        site.Sql("insert into tb_holiday_setting ([day], week_no, user_id) values ('Saturday', 'All Week', @p0)", tenant);
        string twoWeeklyOffs = Call(b, "ActivityEnd_date", "start_date", thursday.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), "days", "4", "User_id", tenant);
        site.Sql("delete from tb_holiday_setting where [day]='Saturday'");
        site.Sql("delete from HolidayMaster");
        Assert.Equal(thursday.AddDays(6).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), afterHoliday);   // Friday and Saturday off, then Sunday
        Assert.Equal(thursday.AddDays(6).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), twoWeeklyOffs);   // Friday off; Saturday and Sunday are weekly offs
        Assert.Equal("Record inserted successfully.", Activity(b, prid, "Design", "06/01/2025", 7, "13/01/2025"));
        int main = Id("select Mainstage_ID from ProjectMain_stages where prid=@p0", prid);
        // Adding the activity also writes a mainstage_per_cost row, here holding 7.
        Assert.Equal(7, Id("select mainstage_percentage from mainstage_per_cost where mainstage_id=@p0", main));
        // Passing the new Mainstage_ID switches the call to Update, and dashed dates are accepted
        // too.
        Assert.Equal("Record updated successfully.", Activity(b, prid, "Design and survey", "06-01-2025", 7, "13-01-2025", main.ToString()));
        Assert.Equal("Design and survey", site.Sql("select Mainstage_name from ProjectMain_stages where Mainstage_ID=@p0", main).Rows[0][0]);
        // 60 days from 1 Mar runs past the project end of 31 Mar, so the activity is refused.
        Assert.Equal("New Activity cannot add, please extend project end date.", Activity(b, prid, "Late", "01/03/2025", 60, "05/05/2025"));
        // Returns the manager set by Activity, which is always the employee.
        Assert.Equal(employee.ToString(), Call(b, "SelectedManagerID", "mainstage_id", main));
    }

    [Fact]
    public void J41_director_deletes_an_activity()
    {
        var plan = Plan("J41");
        var b = Login("director");
        Assert.Equal("Yes", Call(b, "deleteActivity", "Mainstage_ID", plan.mains[1]));
        Assert.Equal(0, Id("select count(*) from ProjectMain_stages where Mainstage_ID=@p0", plan.mains[1]));
        Assert.Equal(0, Id("select count(*) from mainstage_per_cost where mainstage_id=@p0", plan.mains[1]));
    }

    [Fact]
    public void J42_director_adds_and_edits_a_stage_with_its_team()
    {
        var (cid, prid) = Project("J42");
        var b = Login("director");
        Activity(b, prid, "Design", "06/01/2025", 7, "13/01/2025");
        int main = Id("select Mainstage_ID from ProjectMain_stages where prid=@p0", prid);
        // Stage end dates follow the same count: 9 Jan plus four days, start day included, with
        // Sunday 12 Jan skipped, gives 13 Jan.
        Assert.Equal("13/01/2025", Call(b, "StageEnd_Date", "start_date", "09/01/2025", "days", "4", "user_id", tenant));
        DateTime thursday = new DateTime(DateTime.Today.Year, 3, 1);   // holidays of this year count
        while (thursday.DayOfWeek != DayOfWeek.Thursday) thursday = thursday.AddDays(1);
        site.Sql("insert into HolidayMaster (FromDate, ToDate, [Type], user_id) values (@p0, @p1, 'Multiple', @p2)", thursday.AddDays(1), thursday.AddDays(2), tenant);
        site.Sql("insert into tb_holiday_setting ([day], week_no, user_id) values ('Saturday', 'All Week', @p0)", tenant);
        string twoWeeklyOffs = Call(b, "StageEnd_Date", "start_date", thursday.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), "days", "4", "user_id", tenant);
        site.Sql("delete from tb_holiday_setting where [day]='Saturday'");
        site.Sql("delete from HolidayMaster");
        Assert.Equal(thursday.AddDays(6).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), twoWeeklyOffs);   // Friday off; Saturday and Sunday are weekly offs
        // The page method returns an XML list of the project's team, which here includes the
        // employee.
        Assert.Contains("<EName>Demo Employee</EName>", Call(b, "bind_Employee_Name_checkbox_list", "User_id", tenant, "prid", prid));
        // Empty start and PDC dates are rejected without saving.
        Assert.Equal("Data not submited.", Stage(b, cid, prid, main, "Survey", "", "", employee.ToString()));   // no dates given
        // A team of two gives two Sub_stage_employee_info rows, and the new stage is marked as
        // sent for approval.
        Assert.Equal("yes", Stage(b, cid, prid, main, "Survey", "06/01/2025", "08/01/2025", director + "," + employee));
        int stage = Id("select substage_id from Project_Sub_stages where Prid=@p0", prid);
        Assert.Equal(1, Id("select send_for_approval from Project_Sub_stages where substage_id=@p0", stage));
        Assert.Equal(2, Regex.Matches(Call(b, "bind_selected_Employee_Name_list", "Sub_stage_id", stage), "<emp_id>").Count);
        // Updating with only the employee replaces the team, so one row is left for the stage.
        Stage(b, cid, prid, main, "Site survey", "06-01-2025", "08-01-2025", employee.ToString(), stage.ToString());
        Assert.Equal("Site survey", site.Sql("select sub_stage_desc from Project_Sub_stages where substage_id=@p0", stage).Rows[0][0]);
        Assert.Equal(employee, Id("select emp_id from Sub_stage_employee_info where Sub_stage_id=@p0", stage));
        Assert.Equal(1, Id("select count(*) from Sub_stage_employee_info where Sub_stage_id=@p0", stage));
    }

    [Fact]
    public void J43_director_deletes_a_stage()
    {
        var plan = Plan("J43");
        var b = Login("director");
        // Piers is removed through the page method first; the grid's delete link then removes one
        // more, leaving one of the three stages.
        Assert.Equal("Yes", Call(b, "delete_stage", "Stage_ID", plan.stages[2]));
        b = PlanningPanel(plan.cid, plan.prid);
        // Takes the postback target of the first delete link from the grid's script, in which
        // quotes are HTML-encoded as &#39;.
        b.Post("__EVENTTARGET", Regex.Match(b.Html, "__doPostBack\\(&#39;([^&]*lnk_Delete_Button)&#39;").Groups[1].Value);
        Assert.Contains("alert('Recored Deleted Successfully..')", b.Html);
        Assert.Equal(1, Id("select count(*) from Project_Sub_stages where Prid=@p0", plan.prid));
    }

    [Fact]
    public void J44_director_edits_a_stage_in_the_stage_grid()
    {
        var plan = Plan("J44");
        var b = PlanningPanel(plan.cid, plan.prid);
        // Stage numbers are rendered as the activity number and a letter, so Drawings is 1.B and
        // Piers 2.A.
        Assert.Contains(">1.B</span>", b.Html);
        Assert.Contains(">2.A</span>", b.Html);
        // Opens the first grid row for editing; its field name prefix is then read from the edit
        // text box.
        b.Post("__EVENTTARGET", Regex.Match(b.Html, "__doPostBack\\(&#39;([^&]*lnk_edit_stage)&#39;").Groups[1].Value);
        string row = Regex.Match(b.Html, "name=\"([^\"]*)txt_sub_desc1\"").Groups[1].Value;
        // New description and five days; the PDC date is recomputed from the stage's start.
        b.Post("__EVENTTARGET", row + "lnk_update_stage", row + "txt_sub_desc1", "Site survey", row + "txt_totaldays1", "5");
        DataRow stage = site.Sql("select sub_stage_desc, PDC_date from Project_Sub_stages where substage_id=@p0", plan.stages[0]).Rows[0];
        Assert.Equal("Site survey", stage[0]);
        Assert.Equal(new DateTime(2025, 1, 10), stage[1]);   // 6 Jan + 5 days, the start day counted
        Assert.DoesNotContain("txt_sub_desc1", b.Html);
    }

    [Fact]
    public void J45_user_views_the_plan_tree()
    {
        var plan = Plan("J45");
        site.Sql("update Project_Sub_stages set sub_stage_desc='Drawings & details' where substage_id=@p0", plan.stages[1]);
        // The tree comes back as HTML from a page method, numbered activity, stage and task rows.
        string tree = Call(Login("employee"), "bindallactivity_stage_task", "User_id", tenant, "prid", plan.prid);
        Assert.Contains("id='plannningSheet'", tree);
        foreach (string row in new[] { ">1<", ">Design<", ">1.A <", ">Survey<", ">1.A.1 <", ">Soil test<", ">1.B <", ">2<", ">2.A <", ">Piers<" })
            Assert.Contains(row, tree);
        // The ampersand set above must arrive HTML-encoded.
        Assert.Contains(">Drawings &amp; details<", tree);
    }

    [Fact]
    public void J46_director_copies_the_plan_of_another_project()
    {
        var from = Plan("J46from");
        var (cid, prid) = Project("J46to");
        // The target project is moved under the source client so both projects are listed for that
        // client.
        site.Sql("update Project_master set c_id=@p0 where PrID=@p1", from.cid, prid);
        var b = PlanningPanel(from.cid, prid);
        // Existingpro shows the list of projects to copy from; Addprojplan copies the chosen plan
        // into the project picked in the panel.
        b.Post(P + "Existingpro", "x");
        Select(b, "DropDownList3", from.prid);
        b.Post(P + "Addprojplan", "x");
        // Both activities, their two cost rows and all three stages are copied into the new
        // project.
        Assert.Equal(new[] { "Design", "Build" }, site.Sql("select Mainstage_name from ProjectMain_stages where prid=@p0 order by Mainstage_ID", prid).Rows.Cast<DataRow>().Select(r => r[0]));
        Assert.Equal(2, Id("select count(*) from mainstage_per_cost where prid=@p0", prid));
        Assert.Equal(3, Id("select count(*) from Project_Sub_stages where Prid=@p0", prid));
    }

    [Fact]
    public void J47_director_extends_the_project_end_date()
    {
        var (cid, prid) = Project("J47");
        // 6 Jan to 30 Apr counting both ends is 26 + 28 + 31 + 30 = 115 days, stored in
        // project_Time.
        Assert.Equal("Project end date extended successfully.", Call(Login("director"), "update_project_end_date", "PRID", prid, "end_date", "30-04-2025", "start_date", "06-01-2025"));
        DataRow project = site.Sql("select End_Date, project_Time from Project_master where PrID=@p0", prid).Rows[0];
        Assert.Equal(new DateTime(2025, 4, 30), project[0]);
        Assert.Equal("115", project[1]);
    }

    [Fact]
    public void J48_user_adds_a_task_by_hand()
    {
        var plan = Plan("J48");
        var b = TaskPanel("director", plan.cid, plan.prid, plan.mains[0], plan.stages[1]);
        // The start date defaults to the chosen stage's start, Drawings on 9 Jan.
        Assert.Equal("09/01/2025", Value(b, "txtstartDate"));
        site.Sql("insert into HolidayMaster (FromDate, ToDate, [Type], user_id) values (@p0, @p1, 'Multiple', @p2)", new DateTime(2025, 1, 9), new DateTime(2025, 1, 10), tenant);
        site.Sql("insert into tb_holiday_setting ([day], week_no, user_id) values ('Saturday', 'All Week', @p0)", tenant);
        // Changing the day count posts back and recalculates the PDC date while the holiday rows
        // exist.
        b.Post("__EVENTTARGET", P + "txt_total_days", P + "txt_total_days", "1");
        site.Sql("delete from tb_holiday_setting where [day]='Saturday'");
        site.Sql("delete from HolidayMaster");
        Assert.Equal("11/01/2025", Value(b, "txt_pdcdate"));   // the holiday's Thursday and Friday, on no weekly off, add two days
        // The holiday rows are gone, so two days from 9 Jan counting the start day ends on 10 Jan.
        b.Post("__EVENTTARGET", P + "txt_total_days", P + "txt_total_days", "2", P + "txt_substagedetails", "Sections");
        Assert.Equal("10/01/2025", Value(b, "txt_pdcdate"));
        // The first save names no employee and is refused; the second posts the employee's EID as
        // item 1 of ddl_employee.
        b.Post(P + "btninsert_stages", "Save task", P + "txt__time_Minutes", "30");
        Assert.Equal("Please select employee.", Text(b, "lbl_message"));
        b.Post(P + "btninsert_stages", "Save task", P + "txt__time_Minutes", "30", P + "ddl_employee$1", employee.ToString());
        Assert.Equal("Data submited successfully.", Text(b, "lbl_message"));
        int task = Id("select subsubstage_id from Project_sub_sub_stage where sub_sub_stage_desc='Sections' and Prid=@p0", plan.prid);
        Assert.Equal(new DateTime(2025, 1, 10), site.Sql("select PDC_date from Project_sub_sub_stage where subsubstage_id=@p0", task).Rows[0][0]);
        // The task's assignee is stored in task_employee_info with the task id in its Sub_stage_id
        // column.
        Assert.Equal(employee, Id("select emp_id from task_employee_info where Sub_stage_id=@p0", task));
        Assert.Contains("Sections", Regex.Match(b.Html, "gv_palnningdeatils.*?</table>", RegexOptions.Singleline).Value);
    }

    [Fact]
    public void J49_user_imports_tasks_from_an_Excel_sheet()
    {
        var plan = Plan("J49");
        var b = TaskPanel("director", plan.cid, plan.prid, plan.mains[0], plan.stages[1]);
        // Switches the task panel to Excel upload mode.
        b.Post("__EVENTTARGET", P + "rb_upload_ExcelSheet", P + "upload", "rb_upload_ExcelSheet");
        // Dates in the sheet are month-first, so 01/09/2025 is 9 Jan. The third row has no task
        // name and no dates and is expected to be counted as deleted.
        byte[] sheet = Sheet(new[] { "No.", "Task", "Minutes", "Start", "End" }, new object[] { 1, "Dig trench", 45, "01/09/2025", "01/10/2025" },
            new object[] { 2, "Lay pipe", 90, "01/10/2025", "01/11/2025" }, new object[] { 3, "", 10, "", "" });
        b.PostFile(P + "FileUpload1", "tasks.xlsx", sheet, P + "btninsert_stages", "Save task", P + "ddl_employee$0", director.ToString());
        Assert.Contains("<b>2</b> number(s) of rows successfully uploaded.", b.Html);
        Assert.Contains("<b>1</b> number(s) of rows deleted", b.Html);
        DataTable tasks = site.Sql("select sub_sub_stage_desc, total_time, start_date from Project_sub_sub_stage where substage_id=@p0 order by subsubstage_id", plan.stages[1]);
        Assert.Equal(new object[] { "Dig trench", "45", new DateTime(2025, 1, 9) }, tasks.Rows[0].ItemArray);
        Assert.Equal("Lay pipe", tasks.Rows[1][0]);
        // The import's temporary table is emptied once the rows are saved.
        Assert.Equal(0, Id("select count(*) from Task_list_upload_temp"));
        // A .csv file is refused by extension and is not kept in the TaskUploads folder.
        b.PostFile(P + "FileUpload1", "tasks.csv", Encoding.ASCII.GetBytes("No.,Task,Minutes\n1,Dig trench,45\n"), P + "btninsert_stages", "Save task", P + "ddl_employee$0", director.ToString());
        Assert.Equal("Please upload an Excel sheet (.xls, .xlsx).", Text(b, "lbl_message"));
        Assert.False(File.Exists(Path.Combine(site.Web, "TaskUploads", "tasks.csv")));
        b.PostFile(P + "FileUpload1", "broken.xlsx", Encoding.ASCII.GetBytes("not a workbook"), P + "btninsert_stages", "Save task", P + "ddl_employee$0", director.ToString());
        Assert.Equal("Data not submited.", Text(b, "lbl_message"));
        // The second row gives its minutes as the string "1.5"; only the first row is expected to
        // be saved.
        sheet = Sheet(new[] { "No.", "Task", "Minutes", "Start", "End" }, new object[] { 1, "Level", 30, "01/11/2025", "01/11/2025" },
            new object[] { 2, "Backfill", "1.5", "01/11/2025", "01/12/2025" });
        b.PostFile(P + "FileUpload1", "more.xlsx", sheet, P + "btninsert_stages", "Save task", P + "ddl_employee$0", director.ToString());
        Assert.Contains("Data not submited. Only the first <b>1</b> number(s) of rows were uploaded.", b.Html);
        Assert.Equal(0, Id("select count(*) from Task_list_upload_temp"));
        // 25/01/2025 cannot be read month-first, so the sheet is refused.
        sheet = Sheet(new[] { "No.", "Task", "Minutes", "Start", "End" }, new object[] { 1, "Compact", 20, "25/01/2025", "25/01/2025" });   // day first
        b.PostFile(P + "FileUpload1", "more.xlsx", sheet, P + "btninsert_stages", "Save task", P + "ddl_employee$0", director.ToString());
        Assert.Equal("Data not submited.", Text(b, "lbl_message"));
    }

    /// <summary>A minimal .xlsx: one sheet of inline strings and numbers.</summary>
    static byte[] Sheet(params object[][] rows)
    {
        // A cell reference is a column letter from 'A' plus the index and the row number from 1,
        // so only 26 columns are possible. Strings become inline strings and everything else a
        // number value, with no XML escaping.
        var cells = string.Concat(rows.Select((row, r) => "<row r=\"" + (r + 1) + "\">" + string.Concat(row.Select((v, c) => v is string
            ? "<c r=\"" + (char)('A' + c) + (r + 1) + "\" t=\"inlineStr\"><is><t>" + v + "</t></is></c>"
            : "<c r=\"" + (char)('A' + c) + (r + 1) + "\"><v>" + v + "</v></c>")) + "</row>"));
        const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships", pkg = "http://schemas.openxmlformats.org/package/2006/";
        var parts = new[] {
            new[] { "[Content_Types].xml", "<Types xmlns=\"" + pkg + "content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>" },
            new[] { "_rels/.rels", "<Relationships xmlns=\"" + pkg + "relationships\"><Relationship Id=\"rId1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>" },
            new[] { "xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"" + rel + "\"><sheets><sheet name=\"Tasks\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>" },
            new[] { "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + pkg + "relationships\"><Relationship Id=\"rId1\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>" },
            new[] { "xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + cells + "</sheetData></worksheet>" } };
        // The package holds only the five parts needed for one readable worksheet.
        var file = new MemoryStream();
        // Disposing the archive writes the zip directory and closes the stream;
        // MemoryStream.ToArray still works on a closed stream.
        using (var zip = new ZipArchive(file, ZipArchiveMode.Create))
            foreach (var part in parts)
                using (var writer = new StreamWriter(zip.CreateEntry(part[0]).Open()))
                    writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + part[1]);
        return file.ToArray();
    }

    [Fact]
    public void J50_user_edits_a_task_in_the_task_grid()
    {
        var plan = Plan("J50");
        var b = TaskPanel("director", plan.cid, plan.prid, plan.mains[0], plan.stages[0]);
        // The grid's Edit command on row 0 opens Soil test for editing, and the Update command
        // then posts the new values from that row's fields.
        b.Post("__EVENTTARGET", P + "gv_palnningdeatils", "__EVENTARGUMENT", "Edit$0");
        string row = Regex.Match(b.Html, "name=\"([^\"]*)txt_sub_desc\"").Groups[1].Value;
        b.Post("__EVENTTARGET", P + "gv_palnningdeatils", "__EVENTARGUMENT", "Update$0", row + "txt_sub_desc", "Soil and water test", row + "txt_percost", "250",
            row + "chk_employee_list$0", director.ToString());
        DataRow task = site.Sql("select sub_sub_stage_desc, per_stage_cost, subsubstage_id from Project_sub_sub_stage where substage_id=@p0", plan.stages[0]).Rows[0];
        Assert.Equal("Soil and water test", task[0]);
        // per_stage_cost reads back as a decimal.
        Assert.Equal(250m, task[1]);
        Assert.Equal(director, Id("select emp_id from task_employee_info where Sub_stage_id=@p0", task[2]));
    }

    [Fact]
    public void J51_user_asks_to_delete_a_task()
    {
        var plan = Plan("J51");
        var b = TaskPanel("director", plan.cid, plan.prid, plan.mains[0], plan.stages[0]);
        // Deleting from the grid only marks the task with status_delete 1 until an admin approves
        // it.
        b.Post("__EVENTTARGET", P + "gv_palnningdeatils", "__EVENTARGUMENT", "Delete$0");
        Assert.Contains("alert('After admin approval this will be permanently deleted..')", b.Html);
        Assert.Equal(1, Id("select status_delete from Project_sub_sub_stage where substage_id=@p0", plan.stages[0]));
    }

    [Fact]
    public void J52_director_sends_the_plan_for_approval()
    {
        var plan = Plan("J52");
        var b = Login("director");
        b.Get(Page);
        b.Post(P + "Button3", "x");
        Select(b, "ddl_client", plan.cid);
        Select(b, "ddl_projectclientwise", plan.prid);
        // Sends the chosen project's plan for approval, setting send_for_approval on the project.
        b.Post(P + "btn_send_project_for_approval", "x");
        Assert.Contains("alert('Project plan sent successfully for approval..')", b.Html);
        Assert.Equal(1, Id("select send_for_approval from Project_master where PrID=@p0", plan.prid));
    }

    [Fact]
    public void J53_user_opens_the_planning_sheet()
    {
        var (cid, prid) = Project("J53");
        var b = Login("director");
        b.Get(Page);
        // btn_projectPlan shows the project list; choosing a project redirects to the planning
        // sheet with its PrID.
        b.Post(P + "btn_projectPlan", "x");
        Assert.Contains(">J53</option>", b.Html);
        Select(b, "ddl_projectName", prid);
        Assert.Equal(302, b.Status);
        Assert.EndsWith("/html/ProjectPlanningsheet.aspx?PrID=" + prid, b.Location);
    }

    [Fact]
    public void J54_user_reads_the_planning_sheet()
    {
        var plan = Plan("J54");
        // The Soil test task is recorded as 100% done, so its row is expected to have exactly one
        // green cell.
        site.Sql("insert into Work_progress (subsubstage_id, substage_id, progress_percentages) values (@p0, @p1, 100)",
            Id("select subsubstage_id from Project_sub_sub_stage where substage_id=@p0", plan.stages[0]), plan.stages[0]);
        var b = Login("director");
        b.Get("html/ProjectPlanningsheet.aspx?PrID=" + plan.prid);
        Assert.Equal("P-J54", Value(b, "txt_projno"));
        Assert.Equal("J54 Ltd", Value(b, "txt_client"));
        Assert.Equal("Demo Director", Value(b, "txt_projhead"));
        Assert.Contains("<b>January 2025</b>", b.Html);
        // The header row has seven fixed columns plus one per day: 26 + 28 + 31 = 85 days from 6
        // Jan to 31 Mar.
        Assert.Equal(85, Regex.Matches(Regex.Match(b.Html, "<b>Sr.No.</b>.*?</tr>", RegexOptions.Singleline).Value, "<td").Count - 7);
        foreach (string row in new[] { "> 1.A</td>", "> 1.A.1</td>", "> 1.B</td>", "> 2.A</td>" })
            Assert.Contains(row, b.Html);
        Assert.Equal(1, Regex.Matches(Regex.Match(b.Html, "> 1.A.1</td>.*?</tr>", RegexOptions.Singleline).Value, "#009933").Count);   // the 7 Jan task, done
        // A postback with no fields, checking that the sheet is built again and not only on first
        // load.
        b.Post();
        Assert.Contains("> 1.A.1</td>", b.Html);   // a postback builds the sheet again
    }
}
