/*
 * Handles a registration form that either creates a new admin account or updates an existing one,
 * then mails the applicant and a fixed admin mailbox. Page_Load picks the mode: when the ID query
 * value equals the session's User_id, it loads that record and relabels the submit button
 * "Update", and the click handler later branches on that label. Creating first counts rows with
 * the same company email, then inserts with a generated password, reads back the highest user_id
 * and starts a thread that sends the mails. Both branches share the page's single SqlConnection
 * and the cmd field, opening and closing it around each command.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading;

public partial class html_CreateAdmin : System.Web.UI.Page
{
    /// <summary>
    /// Built once per page instance, so each request gets its own connection object, which stays
    /// closed except around each command. If the named connection string is missing, the indexer
    /// returns null and the page fails while it is being constructed.
    /// </summary>
    SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
    SqlCommand cmd;
    SqlDataAdapter adt;
    SqlDataReader dr;
    int emailcheck;

    /// <summary>
    /// Page fields do not survive between requests, so Page_Load sets this again on every request,
    /// postbacks included, for the Update branch to pass to the stored procedure.
    /// </summary>
    string user_id = "";
    /// <summary>
    /// Holds the most recently started mail thread. It is never joined, so the response returns
    /// without waiting for SMTP.
    /// </summary>
    Thread th1;
    protected void Page_Load(object sender, EventArgs e)
    {
        // The form is filled only on the first GET. On postbacks the controls keep their posted
        // values.
        if (!IsPostBack)
        {
            // The placeholder goes in at index 0, ahead of whatever items the markup defines.
            ddlcountry.Items.Insert(0, new ListItem("-Select Country-"));
            // Edit mode needs a non-null ID that matches the session's User_id exactly, so only
            // the signed-in user's own record is loaded.
            if (Request.QueryString["ID"] != null && Request.QueryString["ID"] == Convert.ToString(Session["User_id"]))
            {
                user_id = Request.QueryString["ID"];
                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter("select_newuser_data", con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@user_id", SqlDbType.VarChar).Value = user_id;
                da.Fill(dt);
                // With no matching row the form stays empty and the button text is left unchanged.
                if (dt.Rows.Count > 0)
                {
                    txt_comp_add.Text = dt.Rows[0]["company_address"].ToString();
                    txt_mobile_no.Text = dt.Rows[0]["company_mobile"].ToString();
                    txt_company_email.Text = dt.Rows[0]["Company_email_id"].ToString();
                    txt_comp_name.Text = dt.Rows[0]["Company_name"].ToString();
                    txt_company_website.Text = dt.Rows[0]["companyweb_site"].ToString();
                    txt_your_name.Text = dt.Rows[0]["your_name"].ToString();
                    txt_your_postion.Text = dt.Rows[0]["your_postion"].ToString();
                    txtcity.Text = dt.Rows[0]["city"].ToString();
                    ddlcountry.SelectedItem.Text = dt.Rows[0]["country"].ToString();
                    txt_noof_emp.Text = dt.Rows[0]["no_emp"].ToString();
                    // The stored password is kept in a hidden field so the Update branch can put
                    // it into the mail, since updating never generates a new password.
                    hf_password.Value = dt.Rows[0]["password"].ToString();
                    // This label is the mode flag: btn_sunmit_user_Click chooses update or create
                    // by comparing the button text with "Update".
                    btn_sunmit_user.Text = "Update";
                }
            }
        }
        // Repeated outside the IsPostBack block because the user_id field is reset on every
        // request, and the Update click arrives as a postback.
        if (Request.QueryString["ID"] != null && Request.QueryString["ID"] == Convert.ToString(Session["User_id"]))
        {
            user_id = Request.QueryString["ID"];
        }
    }

    protected void btn_sunmit_user_Click(object sender, EventArgs e)
    {
        try
        {
            if (btn_sunmit_user.Text == "Update")
            {
                string User_Name = txt_company_email.Text;
                string Company_name = txt_comp_name.Text;
                string Company_email_id = txt_company_email.Text;
                string company_address = txt_comp_add.Text;
                string companyweb_site = txt_company_website.Text;
                string company_mobile = txt_mobile_no.Text;
                string your_name = txt_your_name.Text;
                string your_postion = txt_your_postion.Text;
                // Convert.ToInt32 throws on empty or non-numeric text such as "" or "12a". The
                // outer catch only logs the error, so nothing is saved and no message is shown.
                int no_emp = Convert.ToInt32(txt_noof_emp.Text);

                cmd = new SqlCommand("update_admin_user", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Company_name", SqlDbType.VarChar).Value = Company_name;
                cmd.Parameters.Add("@Company_email_id", SqlDbType.VarChar).Value = Company_email_id;
                cmd.Parameters.Add("@company_address", SqlDbType.VarChar).Value = company_address;
                cmd.Parameters.Add("@company_mobile", SqlDbType.VarChar).Value = company_mobile;
                cmd.Parameters.Add("@companyweb_site", SqlDbType.VarChar).Value = companyweb_site;
                cmd.Parameters.Add("@no_emp", SqlDbType.Int).Value = no_emp;
                cmd.Parameters.Add("@your_name", SqlDbType.VarChar).Value = your_name;
                cmd.Parameters.Add("@your_postion", SqlDbType.VarChar,150).Value = your_postion;
                cmd.Parameters.Add("@city", SqlDbType.VarChar).Value =txtcity.Text;
                cmd.Parameters.Add("@country", SqlDbType.VarChar).Value = ddlcountry.SelectedItem.Text;
                // This value comes from Page_Load's check on this same postback, so an empty
                // string means that ID/session match did not hold.
                cmd.Parameters.Add("@user_id", SqlDbType.VarChar).Value = user_id;

                int res = 0;
                cmd.Connection.Open();
                res = cmd.ExecuteNonQuery();
                // ExecuteNonQuery reports the affected row count. Only a count above zero clears
                // the form and sends mail; otherwise the connection is just closed and the entered
                // values stay.
                if (res > 0)
                {
                    // The locals were read from the controls before this point, so clearing the
                    // form does not change what the mail thread receives.
                    clearall();
                    cmd.Connection.Close();

                    // Resetting the label returns the page to create mode for the next submit.
                    btn_sunmit_user.Text = "Create Account";
                    lbl_msg.Text = "Your updated request sent to approvel. Your user name & password is sent to your registered email id after approvel.";
                    Label1.Visible = true;

                    // The lambda reads hf_password.Value when the thread runs. clearall does not
                    // touch that hidden field, so it still holds the stored password. For an
                    // update, the company email serves as both the recipient and the user name.
                    th1 = new Thread(() => emailsend_user(Company_email_id, your_name, hf_password.Value, Company_email_id, user_id));
                    th1.Start();
                }
                else
                {
                    cmd.Connection.Close();
                }

            }
            else //-------------For Admin User--------------
            {
                // Its finally closes the connection whether the count, the insert or the mail
                // setup fails; Close on an already closed SqlConnection does nothing.
                try
                {
                    string User_Name = txt_company_email.Text;
                    string Company_name = txt_comp_name.Text;
                    string Company_email_id = txt_company_email.Text;
                    string company_address = txt_comp_add.Text;
                    string companyweb_site = txt_company_website.Text;
                    string company_mobile = txt_mobile_no.Text;
                    string your_name = txt_your_name.Text;
                    string your_postion = txt_your_postion.Text;
                    int no_emp = Convert.ToInt32(txt_noof_emp.Text);

                    // This is the same duplicate check as check_emailid_exist, run again at submit
                    // time so it holds even if the email changed after the last text-change check.
                    cmd = new SqlCommand("select count(*) from tb_admin_user where Company_email_id=@Company_email_id", con);
                    cmd.Parameters.Add("@Company_email_id", SqlDbType.VarChar, 150).Value = txt_company_email.Text;
                    cmd.Connection.Open();
                    int num = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Connection.Close();
                    // Any existing row with this email stops the insert. The flag and message
                    // mirror check_emailid_exist.
                    if (num > 0)
                    {
                        hf_che_email_exist.Value = "1";
                        lbl_email_check.Visible = true;
                        lbl_email_check.Text = "This Email ID already exists.Please enter another ID.";
                    }
                    else
                    {
                        hf_che_email_exist.Value = "0";
                        lbl_email_check.Text = "";

                        // The password is generated before the insert so the same value is both
                        // stored and mailed.
                        string password = GeneratePassword();

                        cmd = new SqlCommand("sp_Insert_admin_user", con);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@User_Name", SqlDbType.VarChar,500).Value = User_Name;
                        cmd.Parameters.Add("@Company_name", SqlDbType.VarChar,500).Value = Company_name;
                        cmd.Parameters.Add("@Company_email_id", SqlDbType.VarChar,150).Value = Company_email_id;
                        cmd.Parameters.Add("@company_address", SqlDbType.VarChar,500).Value = company_address;
                        cmd.Parameters.Add("@company_mobile", SqlDbType.VarChar).Value = company_mobile;
                        cmd.Parameters.Add("@password", SqlDbType.VarChar, 15).Value = password;
                        cmd.Parameters.Add("@companyweb_site", SqlDbType.VarChar,150).Value = companyweb_site;
                        cmd.Parameters.Add("@no_emp", SqlDbType.Int).Value = no_emp;
                        cmd.Parameters.Add("@your_name", SqlDbType.VarChar,150).Value = your_name;
                        cmd.Parameters.Add("@your_postion", SqlDbType.VarChar,150).Value = your_postion;
                        cmd.Parameters.Add("@country", SqlDbType.VarChar,50).Value = ddlcountry.SelectedItem.Text;
                        cmd.Parameters.Add("@city", SqlDbType.VarChar,50).Value = txtcity.Text; 
                        // Registration time comes from the web server's local clock, not the
                        // database's.
                        cmd.Parameters.Add("@reg_date", SqlDbType.DateTime).Value = System.DateTime.Now;

                        int res = 0;
                        cmd.Connection.Open();
                        res = cmd.ExecuteNonQuery();
                        // Only a positive row count clears the form, shows the success message and
                        // sends mail. Otherwise the page shows no message.
                        if (res > 0)
                        {
                            clearall();
                            lbl_msg.Text = "Your account is created successfully. Your user name & password is sent to your registered email after approvel.";
                            cmd.Connection.Close();

                            // This local shadows the user_id field. The highest user_id in
                            // tb_admin_user is taken as the id of the row just inserted, and it
                            // goes into the approval link.
                            string user_id = dbconnect.ExecScal("select MAX(user_id) as user_id from tb_admin_user ");
                            // User_Name holds the same text as the company email, so the mailed
                            // username is the address the user typed.
                            th1 = new Thread(() => emailsend_user(Company_email_id, your_name, password, User_Name, user_id));
                            th1.Start();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.write(ex);
                }
                finally
                {
                    cmd.Connection.Close();
                }
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    private static string GeneratePassword()
    {
        const string chars = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789#@!";
        byte[] data = new byte[12];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(data);
        }
        StringBuilder sb = new StringBuilder();
        foreach (byte b in data)
        {
            sb.Append(chars[b % chars.Length]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Empties the visible form fields after a successful save. The hidden fields and the button
    /// label are left for the caller to set.
    /// </summary>
    private void clearall()
    {
        txt_comp_add.Text = "";
        txt_comp_name.Text = "";
        txt_company_email.Text = "";
        txt_company_website.Text = "";
        txt_mobile_no.Text = "";
        txt_noof_emp.Text = "";
        txt_your_name.Text = "";
        txt_your_postion.Text = "";
        txtcity.Text = "";
        // ClearSelection deselects every item, so the list renders with its first item, the
        // placeholder, selected.
        ddlcountry.ClearSelection();
    }
    /// <summary>
    /// Runs on the background thread started by the click handler. It first sends the applicant the
    /// under-review notice, then builds a second mail addressed to the fixed admin mailbox with the
    /// username, password and an approval link carrying user_id. emailid is used only for that
    /// first notice. Errors in the first send are caught inside it, so the second mail is still
    /// attempted. Everything else is logged here, because an unhandled exception on a worker thread
    /// would end the process.
    /// </summary>
    public void emailsend_user(string emailid, string name, string password,string user_name, string user_id)
    {
        try
        {
            send_email_without_user_name_password(emailid, name);
            SmtpClient SmtpServer = new SmtpClient();

            string str = "<table width='600' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Verdana, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000; background-color:#ffffcc;'>";
            str = str + "<tr><td></td></tr>";
            str = str + "<tr><td style='padding:0px 20px; border-top:1px solid #999;'>";
            str = str + "<strong style='color:#026ab1;'>Dear " + name + ",</strong><br /><br />";
            str = str + "We thank you for your interest in <b>Seagull-Projects</b>.Your request for demo/trial is received and approved.<br/>";
            str = str + "<br/>Please go to <a href='http://projects.example/' target='_blank' title='Activate' ><b style='margin-left:0px;'>projects.example</b> </a> to login with following Username & password –  <br/><br/>";
            str = str + "<b>Username :</b>" + user_name + " <br/>";
            str = str + "<b>Password :</b>" + password + "<br/><br/>";
            str = str + "You can create your employees’ User IDs & passwords and use this software for one month free trial.<br/>";
            str = str + "<br/>After the trial period,if you find this useful, you can send us request for its purchase.<br/><br /> ";
            str = str + " <a href='http://admin.projects.example/admin/UserInformation.aspx?Projectuser=" + user_id + "'>Approve</a><br/><br/><br/><br/><span style='color:#333333; font-family:Arial, Helvetica,sans-serif; font-size:12px'><b>With Regards,</b><br/> <b> Projects Team : <b>  ";
            str = str + "</td></tr><tr><td style='border-top:5px solid #ade10f'>&nbsp;</td></tr></table>";
            MailMessage mail = new MailMessage();
            mail.From = new MailAddress("noreply@projects.example");
            mail.To.Add("admin@projects.example");
            mail.IsBodyHtml = true;
            mail.Subject = "Your request for demo/trial - Project Monitor.";
            mail.Body = str;
            mail.BodyEncoding = Encoding.GetEncoding("utf-8");
            // The plain-text part strips every tag with a non-greedy match, so "<b>Username
            // :</b>x" becomes "Username :x". Entities such as &nbsp; stay as written.
            AlternateView plainView = AlternateView.CreateAlternateViewFromString(Regex.Replace(str, @"<(.|\n)*?>", string.Empty), null, "text/plain");
            AlternateView htmlView = AlternateView.CreateAlternateViewFromString(str, null, "text/html");
            mail.AlternateViews.Add(plainView);
            mail.AlternateViews.Add(htmlView);
            SmtpServer = new SmtpClient();
            // The SMTP password comes from appSettings under a key equal to the sender address.
            // SmtpClient's parameterless constructor takes host and port from the application's
            // mail configuration.
            NetworkCredential NetworkCred = new NetworkCredential("noreply@projects.example", ConfigurationManager.AppSettings["noreply@projects.example"]);

            SmtpServer.Credentials = NetworkCred;

            SmtpServer.EnableSsl = false;

            SmtpServer.Send(mail);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Sends the applicant a notice, without credentials, that the request is under review, and
    /// blind-copies the admin mailbox. Failures are logged and swallowed, so emailsend_user goes on
    /// to build its own mail either way.
    /// </summary>
    public void send_email_without_user_name_password(string emailid, string name)
    {
        try
        {
            StringBuilder str = new StringBuilder();
            str.Append("<table width='600' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Verdana, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000; background-color:#ffffcc;'>");
            str.Append("<tr><td></td></tr>");
            str.Append("<tr><td style='padding:0px 20px; border-top:1px solid #999;'>");
            str.Append("<strong style='color:#026ab1;'>Dear " + name + ",</strong><br /><br />");
            str.Append("We thank you for your interest in <b>Seagull-Projects</b>.Your request for demo/trial is received and is under review.<br/>");
            str.Append("<br/>We will verify your details and, if approved, will send username and password for demo/trial shortly to your email id.<br/><br /> ");
            str.Append("<br/><br/><br/><br/><span style='color:#333333; font-family:Arial, Helvetica,sans-serif; font-size:12px'><b>With Regards,</b><br/> <b> Projects Team : <b>  ");
            str.Append("</td></tr><tr><td style='border-top:5px solid #ade10f'>&nbsp;</td></tr></table>");
            MailMessage mail = new MailMessage();
            mail.From = new MailAddress("noreply@projects.example");
            // To.Add throws on a malformed address, and that exception lands in the catch below,
            // so no notice is sent.
            mail.To.Add(emailid);
            mail.Bcc.Add("admin@projects.example");
            mail.IsBodyHtml = true;
            mail.Subject = "Your request for demo/trial - Seagull-Projects.";
            mail.Body = str.ToString();
            mail.BodyEncoding = Encoding.GetEncoding("utf-8");
            AlternateView plainView = AlternateView.CreateAlternateViewFromString(Regex.Replace(str.ToString(), @"<(.|\n)*?>", string.Empty), null, "text/plain");
            AlternateView htmlView = AlternateView.CreateAlternateViewFromString(str.ToString(), null, "text/html");
            mail.AlternateViews.Add(plainView);
            mail.AlternateViews.Add(htmlView);
            SmtpClient SmtpServer = new SmtpClient();
            NetworkCredential NetworkCred = new NetworkCredential("noreply@projects.example", ConfigurationManager.AppSettings["noreply@projects.example"]);
            SmtpServer.Credentials = NetworkCred;
            SmtpServer.EnableSsl = false;

            SmtpServer.Send(mail);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Runs on the postback that follows a change in the email box and refreshes the duplicate
    /// warning. On error it logs, and the warning keeps its previous state.
    /// </summary>
    protected void txt_company_email_TextChanged(object sender, EventArgs e)
    {
        try
        {
            check_emailid_exist();
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Counts rows in tb_admin_user with the typed company email. It sets hf_che_email_exist to "1"
    /// with a warning when any row exists, or to "0" with the label cleared when none does. An
    /// empty box is queried as an empty string like any other value.
    /// </summary>
    public void check_emailid_exist()
    {
        try
        {
            SqlCommand checkCmd = new SqlCommand("select count(*) from tb_admin_user where Company_email_id=@Company_email_id", con);
            checkCmd.Parameters.Add("@Company_email_id", SqlDbType.VarChar, 150).Value = txt_company_email.Text;
            int num;
            con.Open();
            // The inner finally closes the shared connection even if the query throws. Without it,
            // the next Open on con would fail because the connection would still be open.
            try
            {
                num = Convert.ToInt32(checkCmd.ExecuteScalar());
            }
            finally
            {
                con.Close();
            }
            if (num > 0)
            {
                hf_che_email_exist.Value = "1";
                lbl_email_check.Visible = true;
                lbl_email_check.Text = "This Email ID already exists.Please enter another ID.";
            }
            else
            {
                hf_che_email_exist.Value = "0";
                lbl_email_check.Text = "";
            }
        }
        catch (Exception ex)
        { 
        ErrorLog.write(ex); 
        }
    }
}
