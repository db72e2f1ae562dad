// Stand-in for the COM library CDO (Collaboration Data Objects), which has no build for Linux:
// the message is handed on to System.Net.Mail, so it goes where the site's mail settings send it.
using System;
using System.Configuration;
using System.Net;
using System.Net.Configuration;
using System.Net.Mail;

namespace CDO
{
    public enum CdoSendUsing { cdoSendUsingPickup = 1, cdoSendUsingPort = 2 }

    public enum CdoProtocolsAuthentication { cdoAnonymous = 0, cdoBasic = 1 }

    public class Configuration
    {
        public ADODB.Fields Fields { get; } = new ADODB.Fields();
    }

    public class Message
    {
        const string Schema = "http://schemas.microsoft.com/cdo/configuration/";

        public Configuration Configuration { get; } = new Configuration();
        public string From { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string Subject { get; set; }
        public string HTMLBody { get; set; }

        /// <summary>
        /// Sends with the basic login saved in Configuration.Fields, through the SMTP server and port saved there, or
        /// through the host and port of the site's mail settings when they name one (the mail stand-in on this machine).
        /// </summary>
        public void Send()
        {
            MailMessage mail = new MailMessage { From = new MailAddress(From), Subject = Subject, Body = HTMLBody, IsBodyHtml = true };
            mail.To.Add(To);
            if (!string.IsNullOrEmpty(CC)) mail.CC.Add(CC);
            if (!string.IsNullOrEmpty(BCC)) mail.Bcc.Add(BCC);
            SmtpClient smtp = new SmtpClient();
            object host = Saved("smtpserver"), port = Saved("smtpserverport");
            if (host != null) smtp.Host = host.ToString();
            if (port != null) smtp.Port = Convert.ToInt32(port);
            if (Equals(Saved("smtpauthenticate"), CdoProtocolsAuthentication.cdoBasic))
            {
                smtp.Credentials = new NetworkCredential(Convert.ToString(Saved("sendusername")), Convert.ToString(Saved("sendpassword")));
            }
            SmtpSection settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            if (settings != null && !string.IsNullOrEmpty(settings.Network.Host))
            {
                smtp.Host = settings.Network.Host;
                smtp.Port = settings.Network.Port;
            }
            smtp.Send(mail);
        }

        object Saved(string name)
        {
            return Configuration.Fields[Schema + name].UnderlyingValue;
        }
    }

    public class MessageClass : Message
    {
    }
}
