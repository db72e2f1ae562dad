/*
 * Rewrites a date string whose day and month order is unknown as month-first text in the pattern
 * "MM/dd/yyyy hh:mm:ss tt". It uses a value of 13 or more to tell which part is the day. The one
 * method looks for '.', '-' or '/' and splits on that separator. It stores the result in the
 * public newDate field and also returns it. When the parts can't tell day from month, the input
 * comes back unchanged, and parse failures are logged rather than thrown.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.OleDb;

public class Convert_date_format
{
	public Convert_date_format()
	{
		
	}
    DateTime dtOld;
    /// <summary>
    /// Each call sets these to the parts it read. On the '/' path, year is read only in branches
    /// that build a date, so otherwise it keeps an earlier call's value.
    /// </summary>
    public int quantity, year, month, day;
    /// <summary>
    /// Reset to "" at the start of each call, so input with no '.', '-' or '/' returns "".
    /// </summary>
    public string newDate;
    /// <summary>
    /// Each separator character in the string reruns the whole conversion, and the last pass
    /// decides the result. With a single separator type, every pass gives the same answer.
    /// </summary>
    public string Convert_date_format_excel(string e_date1)
    {
        try
        {
                newDate = "";
                foreach (char c in e_date1)
                {
                    if (c == '.')
                    {
                        // More than 11 characters is read as a date plus a time. Without a space,
                        // the [1] split below throws and control goes to the catch.
                        if (e_date1.Length > 11)
                        {
                            string convertDate = e_date1.Split(' ')[0];
                            string convertDateTime = e_date1.Split(' ')[1];
                            year = Convert.ToInt32(convertDate.Split('.')[2]);
                            day = Convert.ToInt32(convertDate.Split('.')[0]);
                            month = Convert.ToInt32(convertDate.Split('.')[1]);
                            // A middle part of 13 or more cannot be a month, so the parts are
                            // swapped: "05.13.2020 10:00" builds 13 May 2020, 10:00.
                            if (month >= 13)
                            {
                                year = Convert.ToInt32(convertDate.Split('.')[2]);
                                // The text after the date part, such as " 10:00", is parsed alone
                                // as today's date at that time. Only its TimeOfDay is kept and
                                // added to the built date.
                                dtOld = new DateTime(year, day, month).Add(DateTime.Parse(e_date1.Substring(convertDate.Length)).TimeOfDay);
                                // In the format, '/' becomes the current culture's date separator,
                                // so replacing '.' restores slashes on cultures that use dots.
                                newDate = dtOld.ToString("MM/dd/yyyy hh:mm:ss tt").Replace('.', '/');
                            }
                            else
                            {
                                // The timed form converts only when the middle part is 13 or more.
                                // For example, "25.03.2020 10:00" is returned as given.
                                newDate = e_date1;
                            }
                        }
                        else
                        {
                            // In the short form, anything after a first space is dropped, so the
                            // result's time is 12:00:00 AM.
                            string convertDate = e_date1.Split(' ')[0];
                            year = Convert.ToInt32(convertDate.Split('.')[2]);
                            day = Convert.ToInt32(convertDate.Split('.')[0]);
                            month = Convert.ToInt32(convertDate.Split('.')[1]);
                            if (month >= 13)
                            {
                                dtOld = new DateTime(year, day, month);
                                newDate = dtOld.ToString("MM/dd/yyyy hh:mm:ss tt").Replace('.', '/');
                            }
                            else if (day >= 13)
                            {
                                // A first part of 13 or more must be the day, so "25.03.2020"
                                // becomes "03/25/2020 12:00:00 AM".
                                month = Convert.ToInt32(convertDate.Split('.')[1]);
                                year = Convert.ToInt32(convertDate.Split('.')[2]);
                                dtOld = new DateTime(year, month, day);
                                newDate = dtOld.ToString("MM/dd/yyyy hh:mm:ss tt").Replace('.', '/');
                            }
                            else
                            {
                                // Both parts are 12 or less, as in "05.03.2020", so the order is
                                // ambiguous and the input is kept.
                                newDate = e_date1;
                            }
                        }
                    }
                    else if (c == '-')
                    {
                        if (e_date1.Length > 11)
                        {
                            string convertDate = e_date1.Split(' ')[0];
                            string convertDateTime = e_date1.Split(' ')[1];
                            year = Convert.ToInt32(convertDate.Split('-')[2]);
                            day = Convert.ToInt32(convertDate.Split('-')[0]);
                            month = Convert.ToInt32(convertDate.Split('-')[1]);
                            if (month >= 13)
                            {
                                year = Convert.ToInt32(convertDate.Split('-')[2]);
                                dtOld = new DateTime(year, day, month).Add(DateTime.Parse(e_date1.Substring(convertDate.Length)).TimeOfDay);
                                newDate = dtOld.ToString("MM/dd/yyyy hh:mm:ss tt").Replace('-', '/');
                            }
                            else
                            {
                                // A year-first timed value such as "2020-03-25 10:00" lands here,
                                // because its middle part is below 13.
                                newDate = e_date1;
                            }
                        }
                        else
                        {
                            string convertDate = e_date1.Split(' ')[0];
                            year = Convert.ToInt32(convertDate.Split('-')[2]);
                            day = Convert.ToInt32(convertDate.Split('-')[0]);
                            month = Convert.ToInt32(convertDate.Split('-')[1]);
                            // This test must come before the 13-or-more checks. Otherwise "2020"
                            // would pass as a day and the DateTime constructor would throw.
                            if (convertDate.Split('-')[0].Length == 4)
                            {
                                // Year first: "2020-03-25" has year 2020 in day and day 25 in year.
                                dtOld = new DateTime(day, month, year);
                                newDate = dtOld.ToString("MM/dd/yyyy hh:mm:ss tt").Replace('-', '/');
                            }
                            else if (month >= 13)
                            {
                                dtOld = new DateTime(year, day, month);
                                newDate = dtOld.ToString("MM/dd/yyyy hh:mm:ss tt").Replace('-', '/');
                            }
                            else if (day >= 13)
                            {
                                month = Convert.ToInt32(convertDate.Split('-')[1]);
                                year = Convert.ToInt32(convertDate.Split('-')[2]);
                                dtOld = new DateTime(year, month, day);
                                newDate = dtOld.ToString("MM/dd/yyyy hh:mm:ss tt").Replace('-', '/');
                            }
                            else
                            {
                                newDate = e_date1;
                            }
                        }
                    }
                    else if (c == '/')
                    {
                        if (e_date1.Length > 11)
                        {
                            string convertDate = e_date1.Split(' ')[0];
                            string convertDateTime = e_date1.Split(' ')[1];
                            day = Convert.ToInt32(convertDate.Split('/')[0]);
                            month = Convert.ToInt32(convertDate.Split('/')[1]);
                            if (month >= 13)
                            {
                                year = Convert.ToInt32(convertDate.Split('/')[2]);
                                dtOld = new DateTime(year, day, month).Add(DateTime.Parse(e_date1.Substring(convertDate.Length)).TimeOfDay);
                                newDate = dtOld.ToString("MM/dd/yyyy hh:mm:ss tt").Replace('/', '/');
                            }
                            else
                            {
                                newDate = e_date1;
                            }
                        }
                        else
                        {
                            string convertDate = e_date1.Split(' ')[0];
                            day = Convert.ToInt32(convertDate.Split('/')[0]);
                            month = Convert.ToInt32(convertDate.Split('/')[1]);
                            if (month >= 13)
                            {
                                year = Convert.ToInt32(convertDate.Split('/')[2]);
                                dtOld = new DateTime(year, day, month);
                                newDate = dtOld.ToString("MM/dd/yyyy hh:mm:ss tt").Replace('/', '/');
                            }
                            else if (day >= 13)
                            {
                                month = Convert.ToInt32(convertDate.Split('/')[1]);
                                year = Convert.ToInt32(convertDate.Split('/')[2]);
                                // For "13/05/2020", day is 13 and month is 5, giving "05/13/2020
                                // 12:00:00 AM".
                                dtOld = new DateTime(year, month, day);
                                newDate = dtOld.ToString("MM/dd/yyyy hh:mm:ss tt").Replace('/', '/');
                            }
                            else
                            {
                                newDate = e_date1;
                            }
                        }
                    }
                }
        }
        catch (Exception e)
        {
            // A non-numeric part, too few parts or an impossible date ends here. The error is
            // logged and newDate is returned as it stood.
            ErrorLog.write(e);
        }
        return newDate;
    }
}
