/*
 * Sends one HTML email through CDO to an SMTP server on localhost. The sender, recipients, subject
 * and body are fixed when the object is built. SendMail first sets the CDO connection settings
 * (send by port, basic authentication, port 25, no SSL, 60-second timeout) and commits them. It
 * then fills in the message and sends it. Any exception is passed to ErrorLog.write instead of
 * reaching the caller.
 */
using System;
using System.Net.Mail;
using System.Configuration;
using CDO;
using ADODB;


public class EmailSend
    {
        string emailFrom;
        string emailFromPass;
        string emailTo;
        string emailBcc;
        string emailCc;
        string emailSubject;
        string emailMessage;


    /// <summary>
    /// Stores each argument as given. Nothing is checked here, so null or empty values reach
    /// SendMail unchanged.
    /// </summary>
    public EmailSend(string eFrom, string eFromPass, string eTo, string eBcc, string eCc, string eSub, string eMsg)
        {
            emailFrom = eFrom;
            emailFromPass = eFromPass;
            emailTo = eTo;
            emailBcc = eBcc;
            emailCc = eCc;
            emailSubject = eSub;
            emailMessage = eMsg;

        }

        public void SendMail()
        {
            try
            {
                SmtpClient emailClient = new SmtpClient();
                /*****Code to Send mail using CDO.NET in Visual C# ********/
                Message MyMail = new MessageClass();

                ADODB.Fields fields = MyMail.Configuration.Fields;
                fields[@"http://schemas.microsoft.com/cdo/configuration/sendusing"].Value = CdoSendUsing.cdoSendUsingPort;
                fields[@"http://schemas.microsoft.com/cdo/configuration/smtpserver"].Value = "localhost";
                fields[@"http://schemas.microsoft.com/cdo/configuration/smtpauthenticate"].Value = CdoProtocolsAuthentication.cdoBasic;
                fields[@"http://schemas.microsoft.com/cdo/configuration/sendusername"].Value = "SMTP_USERNAME";
                fields[@"http://schemas.microsoft.com/cdo/configuration/sendpassword"].Value = ConfigurationManager.AppSettings["SMTP_USERNAME"];
                fields[@"http://schemas.microsoft.com/cdo/configuration/smtpserverport"].Value = 25;
                fields[@"http://schemas.microsoft.com/cdo/configuration/smtpusessl"].Value = "False";
                fields[@"http://schemas.microsoft.com/cdo/configuration/smtpconnectiontimeout"].Value = 60;
                // Commits the field values above to the message's configuration so that Send uses
                // them.
                fields.Update();

                MyMail.From = emailFrom;
                MyMail.Subject = emailSubject;
                MyMail.To = emailTo;
                // CC and BCC are set only when they are neither null nor empty, while From and To
                // are assigned with no such check.
                if (emailCc != null && emailCc != "")
                {
                    MyMail.CC = emailCc;
                }

                if (emailBcc != null && emailBcc != "")
                {
                    MyMail.BCC = emailBcc;
                }
                MyMail.HTMLBody = emailMessage;
                MyMail.Send();
              
            }
            catch (Exception ex)
            {
                // Every failure ends here, so the caller cannot tell whether the message was sent.
                ErrorLog.write(ex);
            }
        }
    }
