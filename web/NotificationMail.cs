/*
 * Sends one HTML email with a plain-text alternative on behalf of an account. Notification_Mail
 * reads the SMTP host and port and the sending employee's login through two stored procedures,
 * then sends over SSL with those credentials. If either lookup returns no row, it starts
 * common_send_mail on a new thread, which sends from a fixed sender using configured SMTP settings
 * and caps the recipient count. Both methods change the MailMessage passed to the constructor and
 * clear its To list after sending. Both log exceptions through ErrorLog.write instead of throwing,
 * so callers are not told of failures.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Threading;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
public class NotificationMail
{
    DataTable dt;
    private Thread th1;

    private string emailTo;
    private string emailCc;
    private string emailSubject;
    private string emailMessage;

    private string _EID;

    private string _user_id;
    int totalcnt;
    private MailMessage _mail;

    /// <summary>
    /// Stores the inputs for later sending; eTo is a comma list of addresses and eCc is added to CC
    /// as given, or "" for none. Attch_mail is kept by reference and used as the message that is
    /// sent.
    /// </summary>
    public NotificationMail(string eTo, string eSub, string eMsg, string eCc, string eid, MailMessage Attch_mail, string user_id)
    {
        emailTo = eTo;
        emailCc = eCc;
        emailSubject = eSub;
        emailMessage = eMsg;
        _EID = eid;
        _mail = Attch_mail;
        _user_id = user_id;
    }

    public void Notification_Mail()
    {
        try
        {
            string hostname = "";
            string fromadd = "";
            string ports = "";
            string pwd = "";
            DataTable dt1 = new DataTable();
            SqlDataAdapter da1 = new SqlDataAdapter("select_host_details", dbconnect.getConnection());
            da1.SelectCommand.CommandType = CommandType.StoredProcedure;
            // The BigInt parameter receives the string id; a non-numeric id makes execution fail,
            // and the exception lands in the catch.
            da1.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = _user_id;            
            da1.Fill(dt1);
            if (dt1.Rows.Count > 0)
            {
                hostname = dt1.Rows[0]["Hostname"].ToString();
                ports = dt1.Rows[0]["PortNo"].ToString();

                DataTable dt2 = new DataTable();
                SqlDataAdapter da2 = new SqlDataAdapter("select_emp_email_id_pwd_details", dbconnect.getConnection());
                da2.SelectCommand.CommandType = CommandType.StoredProcedure;
                da2.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = _user_id;
                da2.SelectCommand.Parameters.Add("@EID", SqlDbType.BigInt).Value = _EID;
                da2.Fill(dt2);
                if (dt2.Rows.Count > 0)
                {
                    fromadd = dt2.Rows[0]["MailID"].ToString();
                    pwd = dt2.Rows[0]["Pwd"].ToString();

                    // Every change below goes onto the caller's object.
                    MailMessage mail = _mail;
                    mail.From = new MailAddress(fromadd);

                    // Empty items from a trailing or doubled comma are skipped; "a@x,,b@x," adds
                    // two recipients.
                    foreach (var address in emailTo.Split(','))
                    {
                        if (address != null && address != "")
                        {
                            mail.To.Add(address);
                        }
                    }
                    // With no CC, the monitoring address goes to CC only for account "53" when
                    // there are no To recipients; in every other case it is added as a blind copy.
                    if (emailCc == "")
                    {
                        int toscount = mail.To.Count();
                        if (_user_id == "53" && toscount == 0)
                        {
                            mail.CC.Add("monitor@notify.example");
                        }
                        else
                        {
                            mail.Bcc.Add("monitor@notify.example");
                        }
                    }
                    else
                    {
                        mail.CC.Add(emailCc);
                        mail.Bcc.Add("monitor@notify.example");
                    }
                    mail.IsBodyHtml = true;
                    mail.Subject = emailSubject;
                    mail.Body = emailMessage;
                    mail.BodyEncoding = Encoding.GetEncoding("utf-8");

                    //Creating text mail version
                    AlternateView txt = AlternateView.CreateAlternateViewFromString(Regex.Replace(emailMessage, @"<(.|\n)*?>", string.Empty), null, "text/plain");

                    //Creating html mail version
                    AlternateView html = AlternateView.CreateAlternateViewFromString(emailMessage, null, "text/html");

                    //Adding alternate view into the message
                    mail.AlternateViews.Add(txt);
                    mail.AlternateViews.Add(html);

                    // Convert.ToInt32 throws on an empty or non-numeric PortNo, which is caught
                    // and logged without sending.
                    SmtpClient smtp = new SmtpClient(hostname, Convert.ToInt32(ports));
                    System.Net.NetworkCredential credentialss = new System.Net.NetworkCredential(fromadd, pwd);
                    smtp.Credentials = credentialss;
                    smtp.EnableSsl = true;


                    smtp.Send(mail);
                    // Only To is cleared; the caller's message keeps its From, CC, Bcc and
                    // alternate views.
                    mail.To.Clear();
                }
                else
                {
                    // No sender account for this EID: the fallback runs on its own thread, so this
                    // method returns before that send finishes, and its errors are logged there.
                    this.th1 = new Thread(() => common_send_mail());
                    th1.Start();
                }
            }
            else
            {
                this.th1 = new Thread(() => common_send_mail());
                th1.Start();
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Fallback send from the fixed sender. It counts CC and Bcc first, then adds To addresses only
    /// while the running count is at most 20, and sends only when the final count is at most 20, so
    /// a list over that limit is not sent at all.
    /// </summary>
    public void common_send_mail()
    {
        try
        {
            MailMessage mail = _mail;
            mail.From = new MailAddress("sender@mailhost.example");


            mail.IsBodyHtml = true;
            mail.Subject = emailSubject;
            mail.Body = emailMessage;
            mail.BodyEncoding = Encoding.GetEncoding("utf-8");
            // Lazily removes each tag from < to the next >, across line breaks, for the text view;
            // "<p>Hi</p>" becomes "Hi".
            AlternateView txt = AlternateView.CreateAlternateViewFromString(Regex.Replace(emailMessage, @"<(.|\n)*?>", string.Empty), null, "text/plain");
            AlternateView html = AlternateView.CreateAlternateViewFromString(emailMessage, null, "text/html");

            mail.AlternateViews.Add(txt);
            mail.AlternateViews.Add(html);

            if (emailCc == "")
            {
                int toscount = mail.To.Count();
                if (_user_id != "53" || toscount != 0)
                {
                    mail.Bcc.Add("monitor@notify.example");
                }
            }
            else
            {
                mail.CC.Add(emailCc);
                if (_user_id != "53")
                {
                    mail.Bcc.Add("monitor@notify.example");
                }
            }
            // totalcnt is an instance field that is never reset, so a second call on the same
            // instance starts from the earlier total.
            totalcnt += mail.CC.Count();
            totalcnt += mail.Bcc.Count();
            foreach (var address in emailTo.Split(','))
            {
                if (address != null && address != "")
                {
                    // Each added address increases totalcnt by one. For example, starting at 1,
                    // three recipients give 2, 3 and then 4.
                    if (totalcnt <= 20)
                    {
                        mail.To.Add(address);
                    }
                    totalcnt++;
                }
            }

            // The password is read from appSettings under a key equal to the sender address.
            System.Net.NetworkCredential credentialss = new System.Net.NetworkCredential("sender@mailhost.example", ConfigurationManager.AppSettings["sender@mailhost.example"]);
            // With no host or port given, SmtpClient takes them from the application's mail
            // settings configuration.
            SmtpClient smtp = new SmtpClient();
            smtp.Credentials = credentialss;
            smtp.EnableSsl = false;
            if (totalcnt <= 20)
            {
                // Waits 10 seconds per counted recipient after sending; a total of 4 sleeps 40000
                // ms, holding the calling thread.
                int miliseconds = totalcnt * 10000;
                smtp.Send(mail);
                mail.To.Clear();
                Thread.Sleep(miliseconds);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
}
