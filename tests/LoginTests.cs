/*
 * Checks sign-in on the index page and the session guards: the redirect each role gets, refusal of
 * a wrong password, the two-button prompt after sign-in, and redirection of signed-out visitors to
 * /index.aspx. Each test starts a fresh Browser against the shared site fixture and follows the
 * 302 responses by hand. The error page is the one page shown here that must load without a
 * session.
 */
using System.Data;
using Xunit;

/// <summary>J1-J4, J10, J15: the login on ~/index.aspx, the guards and the error page.</summary>
[Collection("site")]
public class LoginTests
{
    readonly Site site;
    public LoginTests(Site site) { this.site = site; }

    [Fact]
    public void J1_Director_login_goes_to_Home_with_the_session_set()
    {
        var b = new Browser(site);
        b.Login("director", "director123");
        Assert.Equal(302, b.Status);
        Assert.EndsWith("/html/Home.aspx", b.Location);
        b.Get("html/mainpage.aspx");
        Assert.Equal(200, b.Status);
        // The greeting must carry the EName stored for the director, which shows that the session
        // holds the signed-in employee.
        Assert.Contains("Welcome, " + site.Sql("select EName from EmployeeMaster where EUname=@p0", "director").Rows[0][0], b.Html);
    }

    [Fact]
    public void J2_employee_login_goes_to_mainpage()
    {
        var b = new Browser(site);
        b.Login("employee", "employee123");
        Assert.Equal(302, b.Status);
        Assert.EndsWith("/html/mainpage.aspx", b.Location);
        b.Follow();
        Assert.Equal(200, b.Status);
    }

    [Fact]
    public void J3_wrong_password_is_refused_without_a_session()
    {
        var b = new Browser(site);
        b.Login("employee", "wrong");
        Assert.Equal(200, b.Status);
        Assert.Contains("User Name and Password do not match", b.Html);
        b.Get("html/mainpage.aspx");
        // After the refusal there must be no session, so the guarded main page still redirects.
        Assert.Equal(302, b.Status);
    }

    [Fact]
    public void J4_second_step_prompt_goes_on_or_to_Monitorsoft()
    {
        var b = new Browser(site);
        b.Login("director", "director123");
        b.Get("index.aspx");
        string prompt = b.Html;
        // Answering No sends the user to an outside address that carries the user id as puid.
        b.Post("btnNo", "No", "hf_flag", "0");
        Assert.Equal("http://www.monitorsoft.example/projectmonitor.aspx?puid=2", b.Location);
        // The prompt HTML is restored so the Yes answer is posted from the same form as the No
        // answer.
        b.Html = prompt;
        b.Post("btnYes", "Yes", "hf_flag", "1");
        Assert.EndsWith("/html/Home.aspx", b.Location);
    }

    [Fact]
    public void J10_anonymous_user_is_sent_to_the_login()
    {
        var b = new Browser(site);
        b.Get("html/mainpage.aspx");
        Assert.Equal(302, b.Status);
        Assert.Equal("/index.aspx", b.Location);
        b.Get("html/AdminSignin.aspx");
        // Signing in through this other page must not open the guarded pages checked below.
        b.Post("txtUser", "director", "txtPass", "director123", "btnSubmit", "Login");
        foreach (string page in new[] { "html/Send_request.aspx?sub=1", "Employee/Send_request.aspx?sub=1", "Employee/Dailyprogress_details.aspx", "html/PrincipalMaster.aspx" })
        {
            b.Get(page);
            Assert.Equal("/index.aspx", b.Location);
        }
    }

    [Fact]
    public void J15_error_page_shows_without_a_session()
    {
        var b = new Browser(site);
        // The error page must render for a visitor without a session instead of redirecting.
        b.Get("SiteErrorPage.aspx");
        Assert.Equal(200, b.Status);
        Assert.Contains("Sorry", b.Html);
    }
}
