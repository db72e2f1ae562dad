/*
 * Builds HTML e-mail bodies for in-app notifications and customer service mails, each as one
 * string of inline-styled table markup. Each builder first looks up the sender by user id and
 * employee id through the shared GetParameterizedData helper, then appends labelled lines only for
 * arguments that are not empty. Most builders return the HTML string. The visit-companion builder
 * returns an ArrayList with the HTML first and a comma-separated list of recipient addresses
 * second. No state is shared between calls, because every builder is static and builds its own
 * message from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Net.Mail;

public class Common_mail_messages
{
    Convert_date_format convertdate = new Convert_date_format();

    public Common_mail_messages()
    {

    }

    /// <summary>
    /// Runs a parameterized SELECT and returns the rows as a new DataTable. SqlDataAdapter.Fill
    /// opens the connection if it is closed and restores its state afterward, so callers never open
    /// it. Each SqlParameter built from a value infers its SQL type from it, so an int user id is
    /// sent as an int and a string id as nvarchar.
    /// </summary>
    private static DataTable GetParameterizedData(string query, params SqlParameter[] parameters)
    {
        SqlDataAdapter adapter = new SqlDataAdapter(query, dbconnect.getConnection());
        adapter.SelectCommand.Parameters.AddRange(parameters);
        DataTable table = new DataTable();
        adapter.Fill(table);
        return table;
    }

    /// <summary>
    /// Returns a generic notification body with Subject, plus Sender, Customer, Content and Date
    /// lines shown only when they have a value. The sender's display name comes from the database
    /// rather than from the arguments.
    /// </summary>
    public static string Message_admin_to_members1(int userid,string Sender,string Subject,string Customer,string content,string date,string reason = "",string v = "",string projectid = "")
    {
        string senderName = "";
        string SenderSalutation = "";
        string senderFullName = "";
        // Only trailing commas are removed, so a caller-built list such as "Alpha,Beta," is shown
        // as "Alpha,Beta".
        string new_customer = Customer.TrimEnd(',');
        string query = "select EName,Salutation from employeemaster where user_id=@user_id and EID=@EID";
        // A null Sender is sent as an empty string, so the query still runs and matches no
        // employee.
        DataTable dt = GetParameterizedData(query, new SqlParameter("@user_id", userid), new SqlParameter("@EID", Sender ?? ""));
        // When no employee matches, senderFullName stays empty and the Sender line below is
        // skipped.
        if (dt.Rows.Count > 0)
        {
            senderName = dt.Rows[0]["EName"].ToString();
            SenderSalutation = dt.Rows[0]["Salutation"].ToString();
            // The salutation and name are joined with one space, giving for example "Mr. Kumar".
            senderFullName = SenderSalutation + " " +senderName;
        }
        string msg = "<html><head> <title></title></head><body><table width='600' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Verdana, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000;'>";
        msg += "<tr><td style='padding:0px 20px; '><br />";
        msg += "<strong style='color:#026ab1;'>Hello,</strong><br /><br />";
        msg += "There is a new alert/notification in Seagull-Sales Software <span> Regarding following :</span><br/><br/>";
        msg = msg + "<b>Subject:-  </b>" + Subject + "<br/><br/>";
        if(senderFullName !="")
        {
        msg = msg + "<b>Sender:-   </b>" + senderFullName + "<br/><br/>";
        }
        // The test is on the raw Customer argument, while the trimmed copy is what gets printed.
        if (Customer != "")
        { 
        msg = msg + "<b>Customer:-   </b>" + new_customer + "<br/><br/>";
        }
        if (content != "")
        {
        msg = msg + "<b>Content:-   </b>" + content + "<br/><br/>";
        }
        if (date != "")
        {
        msg = msg + "<b>Date:-   </b>" + date + "<br/><br/>";
        }

        msg += "Please Sign In</a> to Seagull-Sales Software and go to <b style='color:Red;'>“Notifications ”</b> to see the same.<br /><br />";
        
        msg +="</td></tr></table></body></html>";
        return msg;
    }

    /// <summary>
    /// Builds a follow-up notification like Message_admin_to_members1, but the Content section is
    /// an indented block of person, document number, document date and employee lines, with the
    /// follow-up date shown after it.
    /// </summary>
    public static string Quotation_Message_admin_to_members1(int userid, string Sender, string Subject, string Customer, string Personame,
                                                             string Quotationno, string Quotationdate,string employeename,string date)
    {
        string senderName = "";
        string SenderSalutation = "";
        string senderFullName = "";
        string new_customer = Customer.TrimEnd(',');
        string query = "select EName,Salutation from employeemaster where user_id=@user_id and EID=@EID";
        DataTable dt = GetParameterizedData(query, new SqlParameter("@user_id", userid), new SqlParameter("@EID", Sender ?? ""));
        if (dt.Rows.Count > 0)
        {
            senderName = dt.Rows[0]["EName"].ToString();
            SenderSalutation = dt.Rows[0]["Salutation"].ToString();
            senderFullName = SenderSalutation + " " + senderName;
        }
        string msg = "<html><head> <title></title></head><body><table width='600' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Verdana, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000;'>";
        msg += "<tr><td style='padding:0px 20px; '><br />";
        msg += "<strong style='color:#026ab1;'>Hello,</strong><br /><br />";
        msg += "There is a new alert/notification in Seagull-Sales Software <span> Regarding following :</span><br/><br/>";
        msg = msg + "<b>Subject:-  </b>" + Subject + "<br/><br/>";
        if (senderFullName != "")
        {
            msg = msg + "<b>Sender:-   </b>" + senderFullName + "<br/><br/>";
        }
        if (Customer != "")
        {
            msg = msg + "<b>Customer:-   </b>" + new_customer + "<br/><br/>";
        }
        // The Content label is always written, even when every line inside the indented block
        // below is empty.
        msg += "<b>Content :-   </b>";
        msg += "<p style='margin-left:10px;'>";
        if (Personame != "")
        {
            msg = msg + "Person Name :-   " + Personame + "<br/>";
        }
        if (Quotationno != "")
        {
            msg = msg + "Quotation No. :-  " + Quotationno + "<br/>";
        }
        if (Quotationdate != "")
        {
            // The label depends on an exact, case-sensitive match on Subject, including the
            // trailing period. "Quotation Follow Up." gives "Quotation Date", "Enquiry Follow Up."
            // gives "Enquiry Date", and any other subject gives "Date".
            if (Subject == "Quotation Follow Up.")
            {
                msg = msg + "Quotation Date :-  " + Quotationdate + "<br/>";
            }
            else if (Subject == "Enquiry Follow Up.")
            {
                msg = msg + "Enquiry Date :-   " + Quotationdate + "<br/>";
            }
            else
            {
                msg = msg + "Date :-   " + Quotationdate + "<br/>";
            }
        }
        if (employeename != "")
        {
            msg = msg + "By Employee :-   " + employeename + "<br/><br/>";
        }
        msg += "</p>";
        if (date != "")
        {
            msg = msg + "<b>Date Of Follow Up :-   </b>" + date + "<br/><br/>";
        }

        msg += "Please Sign In</a> to Seagull-Sales Software and go to <b style='color:Red;'>“Notifications ”</b> to see the same.<br /><br />";

        msg += "</td></tr></table></body></html>";
        return msg;
    }

    /// <summary>
    /// Builds a table of tour plans for which other employees were asked to join a visit, and
    /// gathers the e-mail addresses of those employees. Element 0 of the returned list is the HTML
    /// and element 1 is the address list, which ends with a comma when it is not empty.
    /// </summary>
    public static ArrayList Message_comment_for_need_other_employee_to_accompany_you_visit(int userid, string _senderEID, string Subject, string TPIDS)
    {
        ArrayList arrList = new ArrayList();
        string senderName = "";
        string SenderSalutation = "";
        string senderFullName = "";
        string query = "select EName,Salutation from employeemaster where user_id=@user_id and EID=@EID";
        DataTable dt = GetParameterizedData(query, new SqlParameter("@user_id", userid), new SqlParameter("@EID", _senderEID ?? ""));
        if (dt.Rows.Count > 0)
        {
            senderName = dt.Rows[0]["EName"].ToString();
            SenderSalutation = dt.Rows[0]["Salutation"].ToString();
            senderFullName = SenderSalutation + " " + senderName;
        }
        string Oldtpid = "";
        string emplyoName = "";
        string TPCName = "";
        string EmpComment = "";
        string TPDate = "";
        string ToMailAddresses = "";
        // This table is 900 wide with a border, and its header cells span all four columns of the
        // visit table below.
        string msg = "<html><head> <title></title></head><body><table width='900' border='1' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Verdana, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000;'>";
        msg += "<tr><td style='padding:0px 20px; ' colspan='4' ><br />";
        msg += "<strong style='color:#026ab1;'>Hello,</strong><br /><br />";
        msg += "There is a new alert/notification in Seagull-Sales Software <span> Regarding following :</span><br/><br/>";
        msg = msg + "<b>Subject:-  </b>" + Subject + "<br/><br/>";
        if (senderFullName != "")
        {
            msg = msg + "<b>Sender:-   </b>" + senderFullName + "<br/><br/>";
        }
        msg += "</td></tr>";
        // Splits the id list on commas and drops empty pieces, then strips spaces and single
        // quotes from each id. For example, "12, '15'," becomes the ids 12 and 15, bound as @TPID0
        // and @TPID1.
        string[] tpidList = (TPIDS ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        List<SqlParameter> tpidParameters = new List<SqlParameter>();
        string tpidNames = "";
        for (int i = 0; i < tpidList.Length; i++)
        {
            string parameterName = "@TPID" + i;
            tpidNames += (i > 0 ? "," : "") + parameterName;
            tpidParameters.Add(new SqlParameter(parameterName, tpidList[i].Trim(' ', '\'')));
        }
        // With no ids, the SQL becomes "in(NULL)", which matches no row, so the visit table gets
        // no header and no rows.
        if (tpidNames == "")
        {
            tpidNames = "NULL";
        }
         // The row set is one row per employee per tour plan, joined to the plan and to that
         // employee's name and address. The TP_Date column is formatted by the database function
         // ufsFormat, not in C#.
         dt = GetParameterizedData("select oe.TPID,oe.EID,ISNULL(em.Salutation,'')+' '+em.EName as EName,tp.TP_CName,tp.emp_comment,(SELECT [dbo].[ufsFormat] (TP_Date, 'dd Mmm yyyy')) as TP_Date,em.EEmail from other_emp_for_visit oe inner join TourPlanMaster tp on oe.TPID=tp.TPID inner join EmployeeMaster em on em.EID=oe.EID  where oe.TPID in(" + tpidNames + ")", tpidParameters.ToArray());
         // The column header row is written only when at least one visit row came back.
         if (dt.Rows.Count > 0)
         {
             msg += "<tr><td style='padding:0px 20px;width:80; '>Date</td><td style='padding:0px 20px; '>Customer Name</td><td style='padding:0px 20px; '>Employees</td><td style='padding:0px 20px; '>Comment</td> </tr>";
             // Consecutive rows that share a TPID are merged into one table row whose Employees
             // cell lists every name. The pending row is written out only when the TPID changes,
             // and once more after the loop.
             foreach (DataRow dr in dt.Rows)
             {
                 string EmailAddress = "";
                 // The first row starts the pending group with its date, customer, comment and
                 // first employee name.
                 if (Oldtpid == "")
                 {
                     Oldtpid = dr["TPID"].ToString();
                     emplyoName = emplyoName + dr["EName"].ToString() + ", ";
                     TPCName = dr["TP_CName"].ToString();
                     EmpComment = dr["emp_comment"].ToString();
                     TPDate = dr["TP_Date"].ToString();
                     EmailAddress = dr["EEmail"].ToString();
                     if (EmailAddress != "")
                         ToMailAddresses = ToMailAddresses + EmailAddress + ",";
                 }
                 else if (Oldtpid == dr["TPID"].ToString())
                 {
                     // A further employee on the same plan only adds a name and, if it is not
                     // already in the list, an address. The date, customer and comment keep the
                     // values from the group's first row.
                     emplyoName = emplyoName + dr["EName"].ToString() + ", ";
                     EmailAddress = dr["EEmail"].ToString();
                     if (EmailAddress != "" && !ToMailAddresses.Contains(EmailAddress))
                         ToMailAddresses = ToMailAddresses + EmailAddress + ",";
                 }
                 else
                 {
                     // A new TPID writes out the finished group, then starts a new one. For
                     // example, the rows 7/A, 7/B, 9/C give the table rows "A, B, " and "C, ".
                     msg += "<tr><td style='padding:0px 20px; '>" + TPDate + "</td><td style='padding:0px 20px; '>" + TPCName + "</td><td style='padding:0px 20px; '>" + emplyoName + "</td><td style='padding:0px 20px; '>" + EmpComment + "</td> </tr>";
                     Oldtpid = dr["TPID"].ToString();
                     emplyoName = dr["EName"].ToString() + ", ";
                     TPCName = dr["TP_CName"].ToString();
                     EmpComment = dr["emp_comment"].ToString();
                     TPDate = dr["TP_Date"].ToString();
                     EmailAddress = dr["EEmail"].ToString();
                     if (EmailAddress != "" && !ToMailAddresses.Contains(EmailAddress))
                         ToMailAddresses = ToMailAddresses + EmailAddress + ",";
                 }

             }
             // Writes out the last group, which the loop itself never writes.
             msg += "<tr><td style='padding:0px 20px; '>" + TPDate + "</td><td style='padding:0px 20px; '>" + TPCName + "</td><td style='padding:0px 20px; '>" + emplyoName + "</td><td style='padding:0px 20px; '>" + EmpComment + "</td> </tr>";

         }
        msg +="<tr><td style='padding:0px 20px; ' colspan='4' ><br/><br/></td></tr></table></body></html>";
        // The order matters, because callers read the HTML at index 0 and the recipient list at
        // index 1.
        arrList.Add(msg);
        arrList.Add(ToMailAddresses);
        return arrList;
    }


    /// <summary>
    /// Same layout as Message_admin_to_members1, except that content is rendered as a "Click here"
    /// link for an invoice sheet instead of as text.
    /// </summary>
    public static string Message_admin_to_members1_url(int userid, string Sender, string Subject, string Customer, string content, string date)
    {
        string senderName = "";
        string SenderSalutation = "";
        string senderFullName = "";
        string new_customer = Customer.TrimEnd(',');
        string query = "select EName,Salutation from employeemaster where user_id=@user_id and EID=@EID";
        DataTable dt = GetParameterizedData(query, new SqlParameter("@user_id", userid), new SqlParameter("@EID", Sender ?? ""));
        if (dt.Rows.Count > 0)
        {
            senderName = dt.Rows[0]["EName"].ToString();
            SenderSalutation = dt.Rows[0]["Salutation"].ToString();
            senderFullName = SenderSalutation + " " + senderName;
        }
        string msg = "<html><head> <title></title></head><body><table width='600' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Verdana, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000;'>";
        msg += "<tr><td style='padding:0px 20px; '><br />";
        msg += "<strong style='color:#026ab1;'>Hello,</strong><br /><br />";
        msg += "There is a new alert/notification in Seagull-Sales Software <span> Regarding following :</span><br/><br/>";
        msg = msg + "<b>Subject:-  </b>" + Subject + "<br/><br/>";
        if (senderFullName != "")
        {
            msg = msg + "<b>Sender:-   </b>" + senderFullName + "<br/><br/>";
        }
        if (Customer != "")
        {
            msg = msg + "<b>Customer:-   </b>" + new_customer + "<br/><br/>";
        }
        if (content != "")
        {
            // content is placed as-is inside the single-quoted href attribute, so it must already
            // be a complete URL.
            msg = msg + "<b>Excel Sheet Link (For Invoice) :- </b> <a href='" + content + "'>Click here</a> <br/><br/>";
        }
        if (date != "")
        {
            msg = msg + "<b>Date:-   </b>" + date + "<br/><br/>";
        }

        msg += "Please Sign In</a> to Seagull-Sales Software and go to <b style='color:Red;'>“Notifications ”</b> to see the same.<br /><br />";

        msg += "</td></tr></table></body></html>";
        return msg;
    }

    /// <summary>
    /// Builds a customer-facing mail whose body text is chosen by subject, followed by the sender's
    /// signature and the company footer. Company details are looked up by the string user_id, and
    /// the sender is looked up by the int userid together with Sender.
    /// </summary>
    public static string Message_attended_to_customer(int userid, string Sender, string subject, string complaintid, string complaintdate,
        string productname, string modelname, string sparename, string natureofcomplaint, string solutionsprovided, string nextdate, string remark,string user_id)
    {
        string companyname = "";
        string companyaddress = "";
        string companywebsite = "";
        string companymobile = "";
        // With a null user_id, an empty string is sent, no company row matches, and the footer
        // fields stay empty.
        string query = "select Company_name,company_address,companyweb_site,company_mobile from tb_admin_user where user_id=@user_id ";
        DataTable dt = GetParameterizedData(query, new SqlParameter("@user_id", user_id ?? ""));
        if (dt.Rows.Count > 0)
        {
            companyname = dt.Rows[0]["Company_name"].ToString();
            companyaddress = dt.Rows[0]["company_address"].ToString();
            companywebsite = dt.Rows[0]["companyweb_site"].ToString();
            companymobile = dt.Rows[0]["company_mobile"].ToString();
        }
        string senderName = "";
        string SenderSalutation = "";
        string SenderMail = "";
        string SenderMobile = "";
        string SenderDesig = "";
        string SenderFullname = "";
        // This lookup also fetches the designation, mobile and e-mail for the signature block.
        string query1 = "select EName,Salutation,EDesignation,mobile,EEmail from employeemaster where user_id=@user_id and EID=@EID";
        DataTable dt1 = GetParameterizedData(query1, new SqlParameter("@user_id", userid), new SqlParameter("@EID", Sender ?? ""));
        if (dt1.Rows.Count > 0)
        {
            senderName = dt1.Rows[0]["EName"].ToString();
            SenderSalutation = dt1.Rows[0]["Salutation"].ToString();
            SenderDesig = dt1.Rows[0]["EDesignation"].ToString();
            SenderMobile = dt1.Rows[0]["mobile"].ToString();
            SenderMail = dt1.Rows[0]["EEmail"].ToString();
            SenderFullname = SenderSalutation + " " + senderName;
   
        }
        string msg = "<html><head> <title></title></head><body><table width='650' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Calibri, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000;'>";
        msg += "<tr><td style='padding:0px 20px; '><br />";
        msg += "<strong style='color:#026ab1;'>Dear Sir,</strong><br /><br />";
        // Only four exact subject strings add body text, and only "Servicing Complaint Attended"
        // lists the complaint details. Any other subject leaves just the greeting, the signature
        // and the footer.
        if (subject == "Servicing Complaint Attended")
        {
            msg += "We have attended your service call. This is for your information. Kindly get back to us if any further clarification /service issue.<br/><br/>";
            if (complaintid != "")
            {
                msg = msg + "<strong style='color:#026ab1;'>Complaint Reference No:</strong> " + complaintid + "<br/>";
            }
            if (complaintdate != "")
            {
                msg = msg + "<strong style='color:#026ab1;'>Complaint Date:</strong> " + complaintdate + "<br/>";
            }
            if (productname != "")
            {
                msg = msg + "<strong style='color:#026ab1;'>Product Name:</strong> " + productname + "<br/>";
            }
            if (modelname != "")
            {
                msg = msg + "<strong style='color:#026ab1;'>Model Name:</strong> " + modelname + "<br/>";
            }
            if (natureofcomplaint != "")
            {
                msg = msg + "<strong style='color:#026ab1;'>Complaint:</strong> " + natureofcomplaint + "<br/>";
            }
            if (solutionsprovided != "")
            {
                msg = msg + "<strong style='color:#026ab1;'>Solution Provided:</strong> " + solutionsprovided + "<br/>";
            }

        }
        else if (subject == "AMC Call Attended")
        {
            msg += "We have attended the AMC call. This is for your information. Kindly get back to us if any further clarification /service issue.<br/><br/>";
        }
        else if (subject == "Commissioning Mail")
        {
            msg += "We have done the installation/commissioning of our newly supplied equipment. We found the machine is working in good conditions.<br/><br/>";
            msg += "Also we have given the complete training about its working principles to the concern operators/users.<br/><br/>";
            msg += "If any further support/training required, please do not hesitate to get back to us.<br/><br/>";
        }
        else if (subject == "AMC Call Appointment Request")
        {
            msg += "We would like to visit within a couple of days to attend the preventive maintenance service call. Kindly give us an appointment.<br/><br/>";
        }

        // The signature is always appended, so a sender who is not found gives empty Mob and Email
        // lines.
        msg = msg + "<b><br/>Warm Regards<br/>" + SenderFullname + "<br/>" + SenderDesig + " <br/>Mob:- " + SenderMobile + " <br/> </b> Email:-" + SenderMail + "<br/></p>";
        msg = msg + "<p style='font-family:Calibri'><b>" + companyname + "</b><br/>" + companyaddress + "<br/><b>T</b> " + companymobile + "{<br/><b><br/>" + companywebsite + "<br/><br/></p>";

        msg += "</td></tr></table></body></html>";
        return msg;
    }

    /// <summary>
    /// Builds the notification for a newly added lead, enquiry or quotation follow-up, with the
    /// follow-up text and the next follow-up date.
    /// </summary>
    public static string Lead_Enquiry_Quotation_Followup_added_Message(int userid, string Sender_EID, string Subject, string Customer, string Personame, 
                                                                  string Enq_Quotation_no_order, string Enq_Quotationdate_order, 
                                                                  string Next_followup_date, string Followup_message)
    {
        string Sender_Name = "";
        string Sender_Fullname = "";
        string Sender_Salutation = "";
        string new_customer = Customer.TrimEnd(',');
        string query = "select EName,Salutation from employeemaster where user_id=@user_id and EID=@EID";
        DataTable dt = GetParameterizedData(query, new SqlParameter("@user_id", userid), new SqlParameter("@EID", Sender_EID ?? ""));
        if (dt.Rows.Count > 0)
        {
            Sender_Name = dt.Rows[0]["EName"].ToString();
            Sender_Salutation = dt.Rows[0]["Salutation"].ToString();
            Sender_Fullname = Sender_Salutation + " " + Sender_Name;
        }
        string msg = "<html><head> <title></title></head><body><table width='600' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Verdana, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000;'>";
        msg += "<tr><td style='padding:0px 20px; '><br />";
        msg += "<strong style='color:#026ab1;'>Hello,</strong><br /><br />";
        msg += "There is a new alert/notification in Seagull-Sales Software <span> Regarding following :</span><br/><br/>";
        msg = msg + "<b>Subject:-  </b>" + Subject + "<br/><br/>";
        if (Customer != "")
        {
            msg = msg + "<b>Customer:-   </b>" + new_customer + "<br/><br/>";
        }
        msg += "<b>Content :-   </b>";
        msg += "<p style='margin-left:10px;'>";
        if (Personame != "")
        {
            msg = msg + "Person Name :-   " + Personame + "<br/>";
        }
        // The number and date arguments are printed verbatim with no label, so the caller must
        // pass text that already carries its own label.
        if (Enq_Quotation_no_order != "")
        {
            msg = msg + Enq_Quotation_no_order + "<br/>";
        }
        if (Enq_Quotationdate_order != "")
        {
            msg = msg + Enq_Quotationdate_order + "<br/>";
        }
        // Unlike the other builders, this line is written even when the sender lookup found
        // nothing, and then shows an empty name.
        msg = msg + "By Employee :-   " + Sender_Fullname + "<br/><br/>";
        msg += "</p>";
        // The follow-up message is always shown, even when it is empty, while the next follow-up
        // date is shown only when it is set.
        msg = msg + "<b>Follow Up Message:-   </b>" + Followup_message + "<br/><br/>";
        if (Next_followup_date != "")
        {
            msg = msg + "<b>Next Follow Up Date:-   </b>" + Next_followup_date + "<br/><br/>";
        }
        msg += "Please Sign In</a> to Seagull-Sales Software and go to <b style='color:Red;'>“Notifications ”</b> to see the same.<br /><br />";
        msg += "</td></tr></table></body></html>";
        return msg;
    }




    /// <summary>
    /// Builds a notification like Message_admin_to_members1 and adds a second table that lists the
    /// product and model of every item on the invoice whose id is ID.
    /// </summary>
    public static string Message_admin_to_employee_freeservice(int userid, string Sender, string Subject, string Customer, string content, string date, string ID)
    {
        string senderName = "";
        string SenderSalutation = "";
        string senderFullName = "";
        string new_customer = Customer.TrimEnd(',');
        string query = "select EName,Salutation from employeemaster where user_id=@user_id and EID=@EID";
        DataTable dt = GetParameterizedData(query, new SqlParameter("@user_id", userid), new SqlParameter("@EID", Sender ?? ""));
        if (dt.Rows.Count > 0)
        {
            senderName = dt.Rows[0]["EName"].ToString();
            SenderSalutation = dt.Rows[0]["Salutation"].ToString();
            senderFullName = SenderSalutation + " " + senderName;
        }
        string productname = "";
        string modelname = "";
        string msg = "<html><head> <title></title></head><body><table width='600' bordercolor='#999999' align='center' cellpadding='0' cellspacing='0' style='border-collapse:collapse; border:1px solid #333; font-family: Verdana, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;color: #000;'>";
        msg += "<tr><td style='padding:0px 20px; '><br />";
        msg += "<strong style='color:#026ab1;'>Hello,</strong><br /><br />";
        msg += "There is a new alert/notification in Seagull-Sales Software <span> Regarding following :</span><br/><br/>";
        msg = msg + "<b>Subject:-  </b>" + Subject + "<br/><br/>";
        if (senderFullName != "")
        {
            msg = msg + "<b>Sender:-   </b>" + senderFullName + "<br/><br/>";
        }
        if (Customer != "")
        {
            msg = msg + "<b>Customer:-   </b>" + new_customer + "<br/><br/>";
        }
        if (content != "")
        {
            msg = msg + "<b>Content:-   </b>" + content + "<br/><br/>";
        }
        if (date != "")
        {
            msg = msg + "<b>Date:-   </b>" + date + "<br/><br/>";
        }

        msg += "</td><tr>";
        msg += "<tr><td style='padding:0px 20px; '><br />";
        // The header row of the item table is written even when the invoice has no items.
        msg += "<table align='left' cellspacing=2 cellpadding=2 border=1 style='background - color:White;font-family: Verdana, Geneva, sans-serif;font-size: 13px; line-height:18px; text-decoration:none;' width='98%'> <tr> <td> <b>Product Name</b> </td> <td> <b>Model Name</b> </td> </tr>";
        // Each invoice item is joined to ProductMaster, so an invoice with three items gives three
        // product rows, and an item with no product match is dropped by the inner join.
        string query1 = "select pm.Product_Name, pm.[Model Name] as model from invoice_mul_items im inner join ProductMaster pm on im.PID = pm.PID where im.invoice_id = @invoice_id";
        DataTable dt1 = GetParameterizedData(query1, new SqlParameter("@invoice_id", ID ?? ""));
        if (dt1.Rows.Count > 0)
        {
            foreach (DataRow dr in dt1.Rows)
            {
                productname = dr["Product_Name"].ToString();
                modelname = dr["model"].ToString();
                msg = msg + "<tr> <td> " + productname + " </td> <td>" + modelname + " </td> </tr>";
            }
        }
        msg += "</table>";
        msg += "</td><tr>";
        msg += "<tr><td style='padding:0px 20px; '><br />";
        msg += " Please Sign In</a> to Seagull-Sales Software and go to <b style='color:Red;'>“Notifications ”</b> to see the same.<br /><br />";

        msg += "</td></tr></table></body></html>";
        return msg;
    }
}
