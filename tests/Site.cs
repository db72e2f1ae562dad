using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

/// <summary>
/// Runs the site once for all tests: start.sh (built already, as this project references the site and the
/// stand-in) with the SQL Server stand-in on a fresh database, fastcgi-mono-server4 and nginx on free loopback
/// ports, from a temp copy of web/ whose web.config points at that stand-in and at its own mail stand-in, which
/// writes to the folder Mail.
/// </summary>
public class Site : IDisposable
{
    public readonly string Url, Db, Mail, Web;
    readonly Process host;

    public Site()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start.sh"))) root = Path.GetDirectoryName(root);
        int sql = FreePort(), http = FreePort(), mail = FreePort();
        Web = Path.Combine(Path.GetTempPath(), "pm-web-" + http);
        Mail = Web + "-mail";
        Directory.CreateDirectory(Mail);
        foreach (string dir in Directory.GetDirectories(Path.Combine(root, "web"), "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(dir.Replace(Path.Combine(root, "web"), Web));
        foreach (string file in Directory.GetFiles(Path.Combine(root, "web"), "*", SearchOption.AllDirectories))
            File.Copy(file, file.Replace(Path.Combine(root, "web"), Web));
        string config = Path.Combine(Web, "web.config");
        File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1,14330", "127.0.0.1," + sql).Replace("port=\"2525\"", "port=\"" + mail + "\""));
        Db = Regex.Match(File.ReadAllText(config), "connectionString=\"([^\"]*)\"").Groups[1].Value;
        var start = new ProcessStartInfo("bash", Path.Combine(root, "start.sh")) { UseShellExecute = false, RedirectStandardOutput = true };
        start.EnvironmentVariables["NO_BUILD"] = "1";
        start.EnvironmentVariables["WEB"] = Web;
        start.EnvironmentVariables["SQL_PORT"] = sql.ToString();
        start.EnvironmentVariables["HTTP_PORT"] = http.ToString();
        start.EnvironmentVariables["MAIL_PORT"] = mail.ToString();
        start.EnvironmentVariables["MAIL"] = Mail;
        start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
        host = Process.Start(start);
        string line;
        while ((line = host.StandardOutput.ReadLine()) != null && !line.StartsWith("Login:")) { }
        if (line == null) throw new Exception("start.sh stopped before the site was up");
        Url = "http://127.0.0.1:" + http + "/";
        for (int i = 0; i < 600 && !Answers(Url + "index.aspx"); i++) System.Threading.Thread.Sleep(100);
    }

    /// <summary>False while nginx or the FastCGI server behind it (502) is still starting.</summary>
    static bool Answers(string url)
    {
        try { using (var client = new HttpClient()) return client.GetAsync(url).Result.StatusCode != HttpStatusCode.BadGateway; }
        catch (AggregateException) { return false; }
    }

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Runs SQL on the stand-in, values passed as @p0, @p1...; returns the first result set.</summary>
    public DataTable Sql(string sql, params object[] values)
    {
        using (var cn = new SqlConnection(Db))
        {
            var command = new SqlCommand(sql, cn);
            for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
            var table = new DataTable();
            new SqlDataAdapter(command).Fill(table);
            return table;
        }
    }

    /// <summary>Waits for a mail to the address that holds the text; returns it with quoted-printable undone.</summary>
    /// <summary>Runs an INSERT and returns the new row's identity.</summary>
    public int Id(string sql, params object[] values) => Convert.ToInt32(Sql(sql + "; select SCOPE_IDENTITY()", values).Rows[0][0]);

    public int Eid(string login) => Convert.ToInt32(Sql("select EID from EmployeeMaster where EUname=@p0", login).Rows[0][0]);

    public string MailTo(string to, string holding)
    {
        for (int i = 0; i < 60; i++, Thread.Sleep(500))
            foreach (string file in Directory.GetFiles(Mail, "*.eml"))
            {
                string text = Regex.Replace(File.ReadAllText(file).Replace("=\r\n", ""), "=([0-9A-F]{2})", m => ((char)Convert.ToByte(m.Groups[1].Value, 16)).ToString());
                if (text.Contains("X-Receiver: " + to + "\r\n") && text.Contains(holding)) return text;
            }
        throw new Exception("no mail to " + to + " holding " + holding);
    }

    public void Dispose()
    {
        Process.Start("kill", "-TERM " + host.Id).WaitForExit();
        host.WaitForExit(30000);
        Directory.Delete(Web, true);
        Directory.Delete(Mail, true);
    }
}

/// <summary>One browser session on the site: cookies, the last page, and its form to post back.</summary>
public class Browser
{
    readonly HttpClient http;
    public HttpResponseMessage Response;
    public string Html = "";

    public Browser(Site site)
    {
        http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(site.Url), Timeout = TimeSpan.FromMinutes(3) };
    }

    public int Status => (int)Response.StatusCode;
    public string Location => Response.Headers.Location == null ? null : Response.Headers.Location.ToString();

    /// <summary>The html master's count of pending approvals and alerts.</summary>
    public int Badge => int.Parse(Regex.Match(Html, "id=\"badge\">(\\d+)<").Groups[1].Value);

    public string Get(string url) => Send(new HttpRequestMessage(HttpMethod.Get, url));

    /// <summary>GETs the redirect's target.</summary>
    public string Follow() => Get(new Uri(Response.RequestMessage.RequestUri, Location).ToString());

    /// <summary>Logs in on ~/index.aspx; the response is the login's redirect (or the page with its message).</summary>
    public string Login(string user, string password)
    {
        Get("index.aspx");
        return Post("txtUser", user, "txtPass", password, "btnSubmit", "Login");
    }

    /// <summary>
    /// Posts the last page's form back as a browser would: its fields (__VIEWSTATE, __EVENTVALIDATION and the
    /// rest) with the given name/value pairs over them. Name a button to click it, or set __EVENTTARGET.
    /// </summary>
    public string Post(params string[] pairs)
    {
        var fields = Fields(Html);
        for (int i = 0; i < pairs.Length; i += 2) fields[pairs[i]] = pairs[i + 1];
        string action = Attr(Regex.Match(Html, "<form[^>]*>").Value, "action");
        return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(Response.RequestMessage.RequestUri, action)) { Content = new FormUrlEncodedContent(fields) });
    }

    /// <summary>Posts the form back as multipart/form-data, as Post does, with a file in the named file input.</summary>
    public string PostFile(string input, string fileName, byte[] file, params string[] pairs)
    {
        var fields = Fields(Html);
        for (int i = 0; i < pairs.Length; i += 2) fields[pairs[i]] = pairs[i + 1];
        var form = new MultipartFormDataContent();
        foreach (var field in fields) { var part = new StringContent(field.Value); part.Headers.ContentType = null; form.Add(part, "\"" + field.Key + "\""); }
        form.Add(new ByteArrayContent(file), "\"" + input + "\"", "\"" + fileName + "\"");
        string action = Attr(Regex.Match(Html, "<form[^>]*>").Value, "action");
        return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(Response.RequestMessage.RequestUri, action)) { Content = form });
    }

    /// <summary>Calls a page method (POST JSON to page.aspx/Method) and returns the JSON answer.</summary>
    public string Call(string page, string method, string json) =>
        Send(new HttpRequestMessage(HttpMethod.Post, page + "/" + method) { Content = new StringContent(json, Encoding.UTF8, "application/json") });

    string Send(HttpRequestMessage request)
    {
        Response = http.SendAsync(request).Result;
        return Html = Response.Content.ReadAsStringAsync().Result;
    }

    static Dictionary<string, string> Fields(string html)
    {
        var fields = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
        {
            string type = Attr(input.Value, "type") ?? "text", name = Attr(input.Value, "name");
            if (name != null && !new[] { "submit", "button", "image" }.Contains(type) && (type != "checkbox" && type != "radio" || input.Value.Contains("checked")))
                fields[name] = Attr(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
        }
        foreach (Match select in Regex.Matches(html, "<select[^>]*>.*?</select>", RegexOptions.Singleline))
        {
            Match option = Regex.Match(select.Value, "<option[^>]*selected[^>]*>");
            if (!option.Success) option = Regex.Match(select.Value, "<option[^>]*>");
            fields[Attr(select.Value, "name")] = option.Success ? Attr(option.Value, "value") : "";
        }
        foreach (Match area in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            fields[area.Groups[1].Value] = WebUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'));
        return fields;
    }

    static string Attr(string tag, string name)
    {
        Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }
}
