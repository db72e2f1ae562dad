/*
 * Looks up notification recipients in the employee tables for one account (user_id): admin emails,
 * the admins an employee reports to, and the employees or service employees assigned to a city.
 * Results come back as comma-joined strings of emails or EIDs. Every query goes through getData
 * with values wrapped by param, and inList expands a comma list of row ids into one parameter per
 * item for an IN clause. checkalledadmin and checkreportedadmin append to the shared A_emailid
 * field, which is not reset between calls, so their results on one instance accumulate; the other
 * methods build local strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
public class Assignedadmin
{
    DataTable dt;
    /// <summary>
    /// Shared accumulator of email addresses, each followed by a comma while building;
    /// checkalledadmin and checkreportedadmin both append to it and return it trimmed.
    /// </summary>
    private string A_emailid = "";

    /// <summary>
    /// Wraps a value as a named parameter, turning null into DBNull.Value so it is sent as SQL
    /// NULL; an equality test against NULL matches no rows, so a null id gives an empty result.
    /// </summary>
    private static SqlParameter param(string name, object value)
    {
        return new SqlParameter(name, value ?? DBNull.Value);
    }

    /// <summary>
    /// Runs a parameterized SELECT and returns all rows in a new DataTable; the query text must
    /// name every parameter passed in.
    /// </summary>
    private static DataTable getData(string query, params SqlParameter[] parameters)
    {
        DataTable table = new DataTable();
        SqlDataAdapter da = new SqlDataAdapter(query, dbconnect.getConnection());
        da.SelectCommand.Parameters.AddRange(parameters);
        da.Fill(table);
        return table;
    }

    private static string inList(string ids, List<SqlParameter> parameters)
    {
        string[] parts = ids.Split(',');
        string[] names = new string[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            names[i] = "@rowid" + i;
            parameters.Add(new SqlParameter(names[i], parts[i].Trim()));
        }
        return string.Join(",", names);
    }

    public string checkalledadmin(string user_id)
    {
        // Admins (Type 'A') of the account who also have an AdminSignin row matching their
        // username; distinct drops addresses repeated by the join.
        DataTable coming_requests_all_admin = getData("select distinct EEmail from employeemaster e inner join AdminSignin am on am.Username=e.EUname where e.user_id=@user_id and e.Type = 'A'  ", param("@user_id", user_id));
        if (coming_requests_all_admin.Rows.Count > 0)
        {
            foreach (DataRow ps in coming_requests_all_admin.Rows)
            {
                // Blank addresses are skipped so no empty item lands between commas.
                if (ps["EEmail"].ToString() != "")
                {
                    A_emailid = A_emailid + ps["EEmail"].ToString() + ",";
                }
            }
        }
        // Returns the whole field, so a second call on the same instance also returns the
        // addresses gathered by the first.
        return A_emailid.TrimEnd(',');
    }

    /// <summary>
    /// Finds the admins a non-admin employee reports to. ESentTo holds a comma list of Rowid
    /// values; when it is set, their admin emails are appended, otherwise the method falls back to
    /// every admin of the account unless the employee is an admin.
    /// </summary>
    public string checkreportedadmin(string user_id, string EID)
    {
        string reported_admin = "";
        // Type != 'A' excludes admins, so for an admin EID this returns no rows and the else
        // branch runs. Only the first row is read.
        DataTable report_admin = getData("select EEmail,EName,ESentTo from employeemaster where user_id=@user_id and EID =@EID and Type != 'A' ", param("@user_id", user_id), param("@EID", EID));
        if (report_admin.Rows.Count > 0)
        {
            string esndto = report_admin.Rows[0]["ESentTo"].ToString();
            // Trims the trailing comma so inList gets no empty last item; "3,9," becomes "3,9".
            reported_admin = esndto.TrimEnd(',');

        }
        if (reported_admin != "")
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(param("@user_id", user_id));
            string rowids = inList(reported_admin, parameters);
            // Only the placeholder names are joined into the SQL text; the row id values travel as
            // parameters. The AdminSignin join keeps only entries with a matching login.
            DataTable report_vs_admin = getData("select distinct EEmail from employeemaster e inner join AdminSignin am on am.Username=e.EUname where e.user_id=@user_id and Rowid  in (" + rowids + ")  ", parameters.ToArray());
            if (report_vs_admin.Rows.Count > 0)
            {
                foreach (DataRow rva in report_vs_admin.Rows)
                {
                    if (rva["EEmail"].ToString() != "")
                    {
                        A_emailid = A_emailid + rva["EEmail"].ToString() + ",";
                    }
                }
            }
        }
        else
        {
            string employeeType = "";
            DataTable EmailDt = getData("select distinct EEmail, Type from employeemaster where user_id=@user_id  and EID = @EID   ", param("@user_id", user_id), param("@EID", EID));
            if (EmailDt.Rows.Count > 0)
            {
                employeeType = EmailDt.Rows[0]["Type"].ToString();
            }
            // An empty employeeType, from no matching row, also passes. Worked case: an admin EID
            // gets no row from the first query, then Type "A" here, so nothing is appended and the
            // method returns only what A_emailid already held.
            if (employeeType != "A")
            {
                // Unlike checkalledadmin, this fallback has no AdminSignin join, so admins without
                // a login row are included.
                DataTable coming_requests_all_admin = getData("select distinct EEmail from employeemaster where user_id=@user_id  and Type = 'A'  ", param("@user_id", user_id));
                if (coming_requests_all_admin.Rows.Count > 0)
                {
                    foreach (DataRow ps in coming_requests_all_admin.Rows)
                    {
                        if (ps["EEmail"].ToString() != "")
                        {
                            A_emailid = A_emailid + ps["EEmail"].ToString() + ",";
                        }
                    }
                }
            }
        }
        return A_emailid.TrimEnd(',');
    }


    /// <summary>
    /// Returns the non-empty emails of employees whose assigned areas include the named city, each
    /// followed by a comma, e.g. "a@x,b@x,"; an unknown city or a blank CityId gives "".
    /// </summary>
    public string checkemployeefromcites(string cityname, int userid)
    {
        string cityid = "";
        string employeemail = "";
        DataTable cityChk = getData("select CityId from Cities where CityName = @cityname and User_Id = @userid ", param("@cityname", cityname), param("@userid", userid));
        if (cityChk.Rows.Count > 0)
        {
            // Only the first Cities row is used if several rows share the name.
            cityid = cityChk.Rows[0]["CityId"].ToString();
            if (cityid != "")
            {
                // CityId is matched as a whole item of the stored comma list, so id 1 does not
                // match 10 or 21. The WHERE clause on ea makes the left join act as an inner join.
                DataTable employeeChk = getData("select em.EName,em.EID, em.EEmail from EmployeeMaster em left join Employee_assign_areas ea on em.EID = ea.EID where ',' + ea.CityId + ',' like '%,' + @cityid + ',%'  and em.user_id = @userid ", param("@cityid", cityid), param("@userid", userid));
                if (employeeChk.Rows.Count > 0)
                {
                    foreach (DataRow row in employeeChk.Rows)
                    {
                        string empmail = row["EEmail"].ToString();
                        // An address is skipped when it already appears anywhere in the
                        // accumulated string, which removes repeats from employees with several
                        // matching area rows.
                        if (empmail != "" && !employeemail.Contains(empmail))
                        {
                            employeemail = employeemail + empmail + ",";
                        }
                    }
                }
            }
        }
        return employeemail;
    }

    /// <summary>
    /// Same city lookup and matching as checkemployeefromcites, but returns EIDs without
    /// deduplication: an employee with two matching area rows appears twice. EIDs 4 and 7 give
    /// "4,7," with the trailing comma kept.
    /// </summary>
    public string checkemployeeidsfromcites(string cityname, int userid)
    {
        string cityid = "";
        string employeeids = "";
        string employeemail = "";
        DataTable cityChk = getData("select CityId from Cities where CityName = @cityname and User_Id = @userid ", param("@cityname", cityname), param("@userid", userid));
        if (cityChk.Rows.Count > 0)
        {
            cityid = cityChk.Rows[0]["CityId"].ToString();
            if (cityid != "")
            {
                DataTable employeeChk = getData("select em.EName,em.EID, em.EEmail from EmployeeMaster em left join Employee_assign_areas ea on em.EID = ea.EID where ',' + ea.CityId + ',' like '%,' + @cityid + ',%'  and em.user_id = @userid ", param("@cityid", cityid), param("@userid", userid));
                if (employeeChk.Rows.Count > 0)
                {
                    foreach (DataRow row in employeeChk.Rows)
                    {
                        string empmail = row["EEmail"].ToString();
                        employeemail = employeemail + empmail + ",";

                        string empid = row["EID"].ToString();
                        employeeids = employeeids + empid + ",";
                    }
                }
            }
        }
        return employeeids;
    }

    /// <summary>
    /// Like checkemployeeidsfromcites, limited to employees whose service_Access is 'ServiceEMP';
    /// returns their EIDs with a trailing comma.
    /// </summary>
    public string checkserviceemployeeidsfromcites(string cityname, int userid)
    {
        string cityid = "";
        string employeeids = "";
        DataTable cityChk = getData("select CityId from Cities where CityName = @cityname and User_Id = @userid ", param("@cityname", cityname), param("@userid", userid));
        if (cityChk.Rows.Count > 0)
        {
            cityid = cityChk.Rows[0]["CityId"].ToString();
            if (cityid != "")
            {
                DataTable employeeChk = getData("select em.EName,em.EID from EmployeeMaster em left join Employee_assign_areas ea on em.EID = ea.EID where ',' + ea.CityId + ',' like '%,' + @cityid + ',%'  and service_Access = 'ServiceEMP' and em.user_id = @userid ", param("@cityid", cityid), param("@userid", userid));
                if (employeeChk.Rows.Count > 0)
                {
                    foreach (DataRow row in employeeChk.Rows)
                    {

                        string empid = row["EID"].ToString();
                        employeeids = employeeids + empid + ",";
                    }
                }
            }
        }
        return employeeids;
    }

    /// <summary>
    /// Email counterpart of checkserviceemployeeidsfromcites, skipping addresses already present in
    /// the result the same way checkemployeefromcites does.
    /// </summary>
    public string checkserviceemployeeemailfromcites(string cityname, int userid)
    {
        string cityid = "";
        string employeemail = "";
        DataTable cityChk = getData("select CityId from Cities where CityName = @cityname and User_Id = @userid ", param("@cityname", cityname), param("@userid", userid));
        if (cityChk.Rows.Count > 0)
        {
            cityid = cityChk.Rows[0]["CityId"].ToString();
            if (cityid != "")
            {
                DataTable employeeChk = getData("select em.EName,em.EID, em.EEmail from EmployeeMaster em left join Employee_assign_areas ea on em.EID = ea.EID where  em.service_Access = 'ServiceEMP' and ',' + ea.CityId + ',' like '%,' + @cityid + ',%'  and em.user_id = @userid ", param("@cityid", cityid), param("@userid", userid));
                if (employeeChk.Rows.Count > 0)
                {
                    foreach (DataRow row in employeeChk.Rows)
                    {
                        string empmail = row["EEmail"].ToString();
                        if (empmail != "" && !employeemail.Contains(empmail))
                        {
                            employeemail = employeemail + empmail + ",";
                        }

                    }
                }
            }
        }
        return employeemail;
    }

    /// <summary>
    /// Returns the EIDs, not emails, of the admins an employee reports to, following the same
    /// ESentTo path as checkreportedadmin. It builds a local string, so it neither reads nor
    /// changes A_emailid.
    /// </summary>
    public string check_reported_admin_ids(string user_id, string EID)
    {
        string reported_admin = "";
        string reports_ids = "";
        DataTable report_admin = getData("select ESentTo from employeemaster where user_id=@user_id and EID =@EID and Type != 'A' ", param("@user_id", user_id), param("@EID", EID));
        if (report_admin.Rows.Count > 0)
        {
            string esndto = report_admin.Rows[0]["ESentTo"].ToString();
            reported_admin = esndto.TrimEnd(',');

        }
        if (reported_admin != "")
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(param("@user_id", user_id));
            string rowids = inList(reported_admin, parameters);
            DataTable report_vs_admin = getData("select e.EID from employeemaster e inner join AdminSignin am on am.Username=e.EUname where e.user_id=@user_id and Rowid  in (" + rowids + ")  ", parameters.ToArray());
            if (report_vs_admin.Rows.Count > 0)
            {
                foreach (DataRow rva in report_vs_admin.Rows)
                {
                    reports_ids = reports_ids + rva["EID"].ToString() + ",";
                }
            }
        }
        else
        {
            // Fallback when ESentTo is empty or the employee is an admin or missing: every Type
            // 'A' EID of the account, with no type check on the employee and no AdminSignin join.
            DataTable admin_ids = getData("select EID from employeemaster where user_id=@user_id  and Type = 'A'  ", param("@user_id", user_id));
            if (admin_ids.Rows.Count > 0)
            {
                foreach (DataRow rva in admin_ids.Rows)
                {
                    reports_ids = reports_ids + rva["EID"].ToString() + ",";
                }
            }
        }
        // EIDs 5 and 8 give "5,8"; with no rows the result is "".
        return reports_ids.TrimEnd(',');
    }
}
