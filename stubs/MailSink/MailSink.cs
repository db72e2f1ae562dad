// Stand-in for the mail servers the site sends through (which can't be reached from here): an SMTP server on
// 127.0.0.1 that accepts every message and writes it to a folder as <time>-<n>.eml, headed by X-Sender and X-Receiver
// lines as in a pickup folder. Given a PKCS#12 certificate it also offers STARTTLS, for senders with EnableSsl.
// Run under Mono: mono MailSink.exe <port> <folder> [<certificate.pfx>]
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

/// <summary>
/// Accepts SMTP sessions on the loopback port given first, one thread per connection. Each DATA
/// body goes to the folder given second, written under a .tmp name and renamed to .eml once
/// complete. Unlike a real mail server, it checks no addresses and relays nothing. A third
/// argument, a PKCS#12 file with an empty password, turns on STARTTLS.
/// </summary>
static class MailSink
{
    static string folder;
    static X509Certificate2 certificate;
    static int count;

    static void Main(string[] args)
    {
        folder = Path.GetFullPath(args[1]);
        Directory.CreateDirectory(folder);
        certificate = args.Length > 2 ? new X509Certificate2(args[2], "") : null;
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("MailSink on 127.0.0.1:" + args[0] + ", mail to " + folder);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)).Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                Converse(client.GetStream());
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }
    }

    static void Converse(Stream stream)
    {
        Encoding bytes = Encoding.GetEncoding("iso-8859-1");
        StreamReader reader = new StreamReader(stream, bytes);
        StreamWriter writer = new StreamWriter(stream, bytes) { NewLine = "\r\n", AutoFlush = true };
        bool secure = false;
        StringBuilder envelope = new StringBuilder();
        writer.WriteLine("220 localhost MailSink");
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            string command = line.ToUpperInvariant();
            if (command.StartsWith("EHLO"))
            {
                writer.WriteLine(certificate != null && !secure ? "250-localhost\r\n250 STARTTLS" : "250 localhost");
            }
            else if (command.StartsWith("STARTTLS") && certificate != null && !secure)
            {
                writer.WriteLine("220 Ready to start TLS");
                SslStream tls = new SslStream(stream);
                tls.AuthenticateAsServer(certificate, false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, false);
                reader = new StreamReader(tls, bytes);
                writer = new StreamWriter(tls, bytes) { NewLine = "\r\n", AutoFlush = true };
                secure = true;
            }
            else if (command.StartsWith("MAIL FROM:"))
            {
                envelope.Clear().Append("X-Sender: ").Append(Address(line)).Append("\r\n");
                writer.WriteLine("250 OK");
            }
            else if (command.StartsWith("RCPT TO:"))
            {
                envelope.Append("X-Receiver: ").Append(Address(line)).Append("\r\n");
                writer.WriteLine("250 OK");
            }
            else if (command == "DATA")
            {
                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                Save(envelope.ToString(), reader, bytes);
                writer.WriteLine("250 OK");
            }
            else if (command == "QUIT")
            {
                writer.WriteLine("221 Bye");
                return;
            }
            else if (command.StartsWith("HELO") || command == "RSET" || command == "NOOP")
            {
                writer.WriteLine("250 OK");
            }
            else
            {
                // AUTH is not offered in the EHLO reply and falls here with 502, like any other
                // unlisted command.
                writer.WriteLine("502 Command not implemented");
            }
        }
    }

    static string Address(string line)
    {
        return line.Substring(line.IndexOf(':') + 1).Trim().Trim('<', '>');
    }

    /// <summary>Writes the message up to the line holding one dot, undoing the dot-stuffing; the file appears whole.</summary>
    static void Save(string envelope, StreamReader reader, Encoding bytes)
    {
        string name = Path.Combine(folder, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Interlocked.Increment(ref count));
        using (StreamWriter file = new StreamWriter(name + ".tmp", false, bytes) { NewLine = "\r\n" })
        {
            file.Write(envelope);
            string line;
            while ((line = reader.ReadLine()) != null && line != ".")
            {
                file.WriteLine(line.StartsWith(".") ? line.Substring(1) : line);
            }
        }
        File.Move(name + ".tmp", name + ".eml");
    }
}
