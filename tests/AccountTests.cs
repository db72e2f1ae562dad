/*
 * Drives the site's older account pages end to end through a Browser on the shared "site" fixture.
 * Each test seeds rows with site.Sql, opens a page with Get and submits fields with Post as
 * name/value pairs. It then checks the redirect target in Location, the returned HTML, the stored
 * rows, and mail looked up with site.MailTo. Seeded names are unique to each test (j5admin,
 * j8user, j14owner), so tests sharing one database match only their own rows.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>J5-J9, J12-J14: the older logins, forgotten and changed passwords, the trial sign-up.</summary>
[Collection("site")]
public class AccountTests
{
    /// <summary>
    /// The ASP.NET naming-container prefix of controls inside the master page's content
    /// placeholder. The password-change pages need it on every posted field name, while the sign-in
    /// and trial pages post bare names.
    /// </summary>
    const string P = "ctl00$ContentPlaceHolder1$";
    readonly Site site;
    /// <summary>
    /// xUnit passes in the Site of the "site" collection, so every class in that collection works
    /// against the same running site and database.
    /// </summary>
    public AccountTests(Site site) { this.site = site; }


    [Fact]
    public void J5_AdminSignin_login_sends_admins_to_clients_and_employees_to_the_timesheet()
    {
        var b = new Browser(site);
        // The sign-in page is kept so each later attempt can be posted from this same form.
        string form = b.Get("html/AdminSignin.aspx");
        b.Post("txtUser", "director", "txtPass", "director123", "btnSubmit", "Login");
        Assert.Equal("/html/Home.aspx", b.Location);
        // Putting the saved sign-in page back makes the next Post submit from that form rather
        // than from the Home page the first login reached.
        b.Html = form;
        b.Post("txtUser", "employee", "txtPass", "employee123", "btnSubmit", "Login");
        Assert.EndsWith("/Employee/FillTimesheetDaily.aspx", b.Location);
        b.Html = form;
        // A valid user name with another user's password must fail, which shows the check pairs
        // the two values rather than testing each alone.
        b.Post("txtUser", "director", "txtPass", "employee123", "btnSubmit", "Login");
        Assert.Contains("User Name and Password do not match", b.Html);
        // This login exists only as an AdminSignin row with user_id 2, and it must still reach
        // Home.
        site.Sql("insert into AdminSignin (Rowid, Username, Password, user_id) values (5005, 'j5admin', 'admin5', 2)");
        b.Html = form;
        b.Post("txtUser", "j5admin", "txtPass", "admin5", "btnSubmit", "Login");
        Assert.Equal("/html/Home.aspx", b.Location);
    }

    [Fact]
    public void J6_employee_signs_in_on_the_old_page()
    {
        var b = new Browser(site);
        b.Get("Employee/EmpSignin.aspx");
        b.Post("txtUser", "employee", "txtPass", "wrong", "btnSubmit", "Sign in");
        Assert.Contains("User Name and Password do not match", b.Html);
        // The second attempt is posted from the error page the failed attempt returned.
        b.Post("txtUser", "employee", "txtPass", "employee123", "btnSubmit", "Sign in");
        Assert.Equal("/Employee/FillTimesheetDaily.aspx", b.Location);
    }

    [Fact]
    public void J7_forgotten_password_is_mailed()
    {
        // The stored credentials are read first, so the mail is compared with the real values
        // rather than a hard-coded password.
        DataRow user = site.Sql("select User_Name, password from tb_admin_user where Company_email_id=@p0", "director@example.com").Rows[0];
        var b = new Browser(site);
        b.Get("ForgotPassword.aspx");
        b.Post("txtEmail", "nobody@example.com", "txtSubmit", "Send password");
        Assert.Contains("Enter Valid email id.", b.Html);
        b.Post("txtEmail", "director@example.com", "txtSubmit", "Send password");
        Assert.Contains("Your password has been sent to your email id.", b.Html);
        // The trailing "<" in each expected fragment ends the value at the next tag, so a stored
        // value that merely begins with the expected text cannot pass.
        string mail = site.MailTo("director@example.com", "Password: &nbsp;" + user["password"] + "<");
        Assert.Contains("User Name: &nbsp;" + user["User_Name"] + "<", mail);
    }

    [Fact]
    public void J8_user_changes_password_in_EmployeeMaster_and_tb_admin_user()
    {
        site.Sql("insert into EmployeeMaster (User_id, EName, EUname, EPwd, Designation, working_status) values (2, 'J8 User', @p0, 'old8', 'Engineer', 1)", "j8user");
        // The same user and password go into both tables, so the test can show that a change
        // updates both.
        site.Sql("insert into tb_admin_user (User_Name, password) values (@p0, 'old8')", "j8user");
        var b = new Browser(site);
        b.Login("j8user", "old8");
        b.Get("html/ChangePwd.aspx");
        // A wrong old password ("old9" against "old8") must leave both tables unchanged and show
        // the mismatch message.
        b.Post(P + "txtOldPwd", "old9", P + "txtNewPwd", "new8", P + "txtCNewPwd", "new8", P + "btnSave", "Save");
        Assert.Contains("Old Password do not match.", b.Html);
        b.Post(P + "txtOldPwd", "old8", P + "txtNewPwd", "new8", P + "txtCNewPwd", "new8", P + "btnSave", "Save");
        Assert.Contains("Password updated successfully.", b.Html);
        Assert.Equal("new8", site.Sql("select EPwd from EmployeeMaster where EUname=@p0", "j8user").Rows[0][0]);
        Assert.Equal("new8", site.Sql("select password from tb_admin_user where User_Name=@p0", "j8user").Rows[0][0]);
        // A fresh Browser holds none of the first session, so this login proves the new password
        // works on its own.
        var again = new Browser(site);
        again.Login("j8user", "new8");
        Assert.EndsWith("/html/mainpage.aspx", again.Location);
    }

    [Fact]
    public void J9_AdminSignin_user_changes_password()
    {
        site.Sql("insert into EmployeeMaster (User_id, EName, EUname, EPwd, Designation, working_status) values (2, 'J9 Admin', @p0, 'old9', 'Engineer', 1)", "j9admin");
        // The AdminSignin row mirrors an EmployeeMaster row, and both must carry the new password
        // after the change.
        site.Sql("insert into AdminSignin (Rowid, Username, Password, user_id) values (90, @p0, 'old9', 2)", "j9admin");
        var b = new Browser(site);
        b.Login("j9admin", "old9");
        b.Get("html/AdminChangePwd.aspx");
        b.Post(P + "txtOldPwd", "old8", P + "txtNewPwd", "new9", P + "txtCNewPwd", "new9", P + "btnSave", "Save");
        Assert.Contains("Password do not match", b.Html);
        b.Post(P + "txtOldPwd", "old9", P + "txtNewPwd", "new9", P + "txtCNewPwd", "new9", P + "btnSave", "Save");
        Assert.Contains("Password updated successfully", b.Html);
        Assert.Equal("new9", site.Sql("select Password from AdminSignin where Username=@p0", "j9admin").Rows[0][0]);
        Assert.Equal("new9", site.Sql("select EPwd from EmployeeMaster where EUname=@p0", "j9admin").Rows[0][0]);
    }

    [Fact]
    public void J12_company_requests_a_trial_account()
    {
        var b = new Browser(site);
        b.Get("html/CreateAdmin.aspx");
        b.Post("txt_comp_name", "J12 Company", "txt_comp_add", "12 Road", "txt_mobile_no", "1212", "txt_company_email", "j12@trial.example",
            "txt_company_website", "j12.example", "txt_your_name", "Jay", "txt_your_postion", "Owner", "txtcity", "Pune",
            "ddlcountry", "India", "txt_noof_emp", "12", "btn_sunmit_user", "Create Account");
        Assert.Contains("Your account is created successfully.", b.Html);
        DataRow row = site.Sql("select * from tb_admin_user where Company_email_id=@p0", "j12@trial.example").Rows[0];
        Assert.Equal("j12@trial.example", row["User_Name"]);
        Assert.Equal("J12 Company|India|12", row["Company_name"] + "|" + row["country"] + "|" + row["no_emp"]);
        // The generated password is exactly 12 characters from this set; the class leaves out 0
        // and 1.
        Assert.Matches("^[a-zA-Z2-9#@!]{12}$", row["password"].ToString());
        Assert.Contains("Dear Jay,", site.MailTo("j12@trial.example", "is under review"));
        // The second mail goes to the admin address. The quote after the user id ends the id
        // inside the link, so an id of 12 cannot match 123.
        Assert.Contains("<b>Password :</b>" + row["password"] + "<", site.MailTo("admin@projects.example", "Projectuser=" + row["user_id"] + "'"));
    }

    [Fact]
    public void J13_duplicate_company_email_is_flagged_while_typing()
    {
        var b = new Browser(site);
        b.Get("html/CreateAdmin.aspx");
        // Naming the e-mail box as __EVENTTARGET imitates the postback its text change raises,
        // without pressing the submit button.
        b.Post("txt_company_email", "director@example.com", "__EVENTTARGET", "txt_company_email");
        Assert.Contains("This Email ID already exists.", b.Html);
        Assert.Contains("name=\"hf_che_email_exist\" value=\"1\"", b.Html);
        // Posting a new, unused address from the flagged page must clear both the message and the
        // hidden flag.
        b.Post("txt_company_email", "j13@trial.example", "__EVENTTARGET", "txt_company_email");
        Assert.DoesNotContain("already exists", b.Html);
        Assert.Contains("name=\"hf_che_email_exist\" value=\"0\"", b.Html);
    }

    [Fact]
    public void J14_pending_trial_request_is_edited()
    {
        // A pending request is seeded with a known password, so the admin mail can later be
        // checked for that unchanged value.
        site.Sql("insert into tb_admin_user (User_Name, password, Company_name, Company_email_id, company_address, company_mobile, companyweb_site, no_emp, your_name, your_postion, city, country)" +
            " values (@p0, 'J14secret', 'J14 Company', @p0, '14 Road', '1414', 'j14.example', 14, 'Jo', 'Owner', 'Pune', 'Germany')", "j14@trial.example");
        object id = site.Sql("select user_id from tb_admin_user where Company_email_id=@p0", "j14@trial.example").Rows[0][0];
        // Without a login, the edit page must not show the stored request's details.
        Assert.DoesNotContain("J14 Company", new Browser(site).Get("html/CreateAdmin.aspx?ID=" + id));
        // An EmployeeMaster row whose User_id is the request's id links this login to the request.
        site.Sql("insert into EmployeeMaster (User_id, EName, EUname, EPwd, Designation, working_status) values (@p0, 'Jo', 'j14owner', 'j14pwd', 'Director', 1)", id);
        var b = new Browser(site);
        b.Login("j14owner", "j14pwd");
        b.Get("html/CreateAdmin.aspx?ID=" + id);
        Assert.Contains("value=\"J14 Company\"", b.Html);
        // Only the name and staff count are changed. The following check shows that the address
        // and country keep their stored values.
        b.Post("txt_comp_name", "J14 Renamed", "txt_noof_emp", "15", "btn_sunmit_user", "Update");
        Assert.Contains("Your updated request sent to approvel.", b.Html);
        DataRow row = site.Sql("select * from tb_admin_user where user_id=@p0", id).Rows[0];
        Assert.Equal("J14 Renamed|15|Germany|14 Road", row["Company_name"] + "|" + row["no_emp"] + "|" + row["country"] + "|" + row["company_address"]);
        Assert.Contains("Dear Jo,", site.MailTo("j14@trial.example", "is under review"));
        Assert.Contains("<b>Password :</b>J14secret<", site.MailTo("admin@projects.example", "Projectuser=" + id + "'"));
    }
}
