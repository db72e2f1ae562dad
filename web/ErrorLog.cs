using System;
using System.Linq;
using System.Web;
using System.IO;

/// <summary>
/// Appends exception details to errorlog.txt in the site root.
/// </summary>
public class ErrorLog
{
	/// <summary>
	/// The path comes from the application root, so it also works on threads that have no
	/// current HTTP request (the mail threads). FileMode.Append creates the file if it is missing.
	/// </summary>
	public static void write(Exception ex)
    {
        // Write error in errorlog.txt file

        string path = Path.Combine(HttpRuntime.AppDomainAppPath, "errorlog.txt");
        
        FileStream fs = new FileStream(path, FileMode.Append);

        StreamWriter sw = new StreamWriter(fs);

        sw.WriteLine("Date   :{0}", DateTime.Now.ToString("dd/MMM/yyyy HH:mm:ss"));
        sw.WriteLine("Message  :{0}", ex.Message);
        sw.WriteLine("Trace    :{0}", ex.StackTrace);

        // Walks the whole inner exception chain, so the root cause is logged after the outer
        // message.
        while (ex.InnerException != null)
        {
            ex = ex.InnerException;

            sw.WriteLine("------Inner Exception-----");

            sw.WriteLine("Message : {0}", ex.Message);
            sw.WriteLine("Trace   : {0}", ex.StackTrace);
        }

        sw.WriteLine("-------------------------");
        sw.WriteLine();

        sw.Close();
    }

}
