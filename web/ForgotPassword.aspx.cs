/*
 * Handles password recovery. On submit it finds the account row whose company email matches the
 * typed address and reads its password and user name. If the password it found is not empty, it
 * mails both to that address as an HTML message with a plain-text alternative. The lookup stage
 * and the mail stage share only the local Password and UserName values. Errors in either stage go
 * to ErrorLog and are not shown, so the page's labels are the only feedback.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Net;
using System.Net.Mail;
using System.Data.SqlClient;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;

public partial class ForgotPassword : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }

    protected void txtSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            string email, Password, UserName;
            // Both start empty, so a failed or empty lookup leaves Password as "" and the mail
            // stage is skipped.
            Password = "";
            UserName = "";
            email = txtEmail.Text.Replace("'", "''");

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString);
            SmtpClient smtpClient = new SmtpClient();

            try
            {
                string usersql = "Select password,User_Name from tb_admin_user where Company_email_id='" + email + "'";
                SqlCommand oSqlpass = new SqlCommand(usersql, con);
                con.Open();
                SqlDataReader drpass;
                drpass = oSqlpass.ExecuteReader();
                // Only the first matching row is read, so when several accounts share an email the
                // others are ignored.
                if (drpass.Read())
                {
                    lbl_pass_msg.Text = "";
                    // A NULL password becomes "" through ToString. The send is then skipped, but
                    // the label has already been cleared, so the user sees no message.
                    Password = drpass["password"].ToString();
                    UserName = drpass["User_Name"].ToString();
                }
                else
                {
                    lbl_pass_msg.ForeColor = Color.Red;
                    lbl_pass_msg.Text = "Enter Valid email id.";
                }
                drpass.Close();

            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);

            }
            finally
            {
                // The connection is closed even when Open or ExecuteReader throws, before the mail
                // stage runs.
                con.Close();
            }


            if (Password != null && Password != "")
            {

                try
                {
                    // send Password to his email id.

                    string email_body;
                    email_body = "<span style='color:#990000; font-weight:bold'><h2>Project Monitoring Solutions</h2></span> ";
                    email_body = email_body + "<br>";
                    email_body = email_body + "<span style='color:#333333; font-family:Arial, Helvetica, sans-serif; font-size:12px'>Your Project Monitor credentials are :<br /></span>";
                    email_body = email_body + "<br>";
                    email_body = email_body + "<span style='color:#333333; font-family:Arial, Helvetica, sans-serif; font-size:12px'>User Name: &nbsp;" + UserName + "<br /></span>";
                    email_body = email_body + "<span style='color:#333333; font-family:Arial, Helvetica, sans-serif; font-size:12px'>Password: &nbsp;" + Password + "<br /></span>";
                    email_body = email_body + "<br>";
                    email_body = email_body + "<span style='color:#333333; font-family:Arial, Helvetica, sans-serif; font-size:12px'>We thank you for your interest in Project Monitor and hope you will be benefited immensely by its use.</span>";
                    email_body = email_body + "<br>";
                    email_body = email_body + "<br>";
                    email_body = email_body + "<span style='color:#333333; font-family:Arial, Helvetica, sans-serif; font-size:12px'>Thanks & Regards,</span>";
                    email_body = email_body + "<br>";
                    email_body = email_body + "<span style='color:#333333; font-family:Arial, Helvetica, sans-serif; font-size:12px'><h2>Team MonitorPortal.example</h2></span>";


                    MailMessage oMessage = new MailMessage();
                    oMessage.From = new MailAddress("noreply@monitorsoft.example");
                    // The recipient is the address as typed. A malformed address makes To.Add
                    // throw, which the catch at 116 logs.
                    oMessage.To.Add(txtEmail.Text);
                    oMessage.Bcc.Add ("admin@monitorportal.example");
                    oMessage.IsBodyHtml = true;
                    oMessage.Subject = "Your Project Monitor Password.";
                    oMessage.Body = email_body;
                    oMessage.BodyEncoding = System.Text.Encoding.GetEncoding("utf-8");

                    // The non-greedy pattern removes each tag, including tags that span line
                    // breaks, and keeps the text between them. For example, "<br>User Name:
                    // &nbsp;x<br />" becomes "User Name: &nbsp;x", with the entity left as it is.
                    AlternateView plainView = AlternateView.CreateAlternateViewFromString(Regex.Replace(email_body, @"<(.|\n)*?>", string.Empty), null, "text/plain");

                    AlternateView htmlView = AlternateView.CreateAlternateViewFromString(email_body, null, "text/html");

                    oMessage.AlternateViews.Add(plainView);
                    oMessage.AlternateViews.Add(htmlView);

                    // No host or port is set, so the parameterless SmtpClient takes them from the
                    // application's mail settings.
                    smtpClient = new SmtpClient();
                    // The password comes from the appSettings entry whose key is the sender
                    // address.
                    NetworkCredential basicCredential = new NetworkCredential("noreply@monitorsoft.example", ConfigurationManager.AppSettings["noreply@monitorsoft.example"]);                    
                    smtpClient.Credentials = basicCredential;
                    smtpClient.EnableSsl = false;
                    smtpClient.Send(oMessage);
                    // The success text is set only when Send returns without throwing.
                    Label1.Text = "Your password has been sent to your email id.";

                }
                catch (Exception ex)
                {
                    ErrorLog.write(ex);
                }

            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
}
