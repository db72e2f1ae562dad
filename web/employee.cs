/*
 * Reads employee and department data through stored procedures and either binds it to Web Forms
 * list controls or joins the first result column into a comma-separated string. Each method
 * creates a new SqlDataAdapter on dbconnect.getConnection(), fills a new DataTable and keeps both
 * in the shared adt and dt fields. Overlapping calls on one instance therefore overwrite each
 * other's adapter and table. Every method except Fill_DepartmentNames catches any exception and
 * passes it to ErrorLog.write, so callers see a cleared control or an empty string rather than an
 * error.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Security.Cryptography;
using System.Web.UI.WebControls;

public class employee
{
    /// <summary>
    /// Replaced by every call, so it holds only the result of the most recent query.
    /// </summary>
    DataTable dt;
    SqlDataAdapter adt;

    SqlConnection cn = new SqlConnection();

   /// <summary>
   /// Clears the list before querying, so an empty result or a logged error leaves it with no
   /// items. Each item shows EName and carries ECode as its value.
   /// </summary>
   public void bind_Employee_list1(CheckBoxList ddl_employee_list, string user_id)
    {
        try
        {
            ddl_employee_list.Items.Clear();

            adt = new SqlDataAdapter("sp_select_emplyee_name_list",dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            // user_id arrives as a string but goes to a BigInt parameter. A value that can't
            // convert throws when the command runs, and the catch only logs it.
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;



            dt = new DataTable();
            adt.Fill(dt);

            // DataBind runs only when rows came back; with none, the list stays cleared.
            if (dt.Rows.Count > 0)
            {
                

                ddl_employee_list.DataSource = dt;
                ddl_employee_list.DataTextField = "EName";
                ddl_employee_list.DataValueField = "ECode";
                ddl_employee_list.DataBind();

                
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }






    /// <summary>
    /// Runs the same procedure as bind_Employee_list1, but items carry EID instead of ECode as
    /// their value.
    /// </summary>
    public void bind_Employee_list_eid(CheckBoxList ddl_employee_list, string user_id)
    {
        try
        {
            ddl_employee_list.Items.Clear();

            adt = new SqlDataAdapter("sp_select_emplyee_name_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;



            dt = new DataTable();
            adt.Fill(dt);

            if (dt.Rows.Count > 0)
            {


                ddl_employee_list.DataSource = dt;
                ddl_employee_list.DataTextField = "EName";
                ddl_employee_list.DataValueField = "EID";
                ddl_employee_list.DataBind();


            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }





    /// <summary>
    /// DropDownList form of bind_Employee_list_eid, with the same procedure and fields.
    /// </summary>
    public void bind_Employee_list_eid_ddl(DropDownList ddl_employee_list, string user_id)
    {
        try
        {
            ddl_employee_list.Items.Clear();

            adt = new SqlDataAdapter("sp_select_emplyee_name_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;



            dt = new DataTable();
            adt.Fill(dt);


            if (dt.Rows.Count > 0)
            {


                ddl_employee_list.DataSource = dt;
                ddl_employee_list.DataTextField = "EName";
                ddl_employee_list.DataValueField = "EID";
                ddl_employee_list.DataBind();


            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

    }




    /// <summary>
    /// Same binding as bind_Employee_list_eid, but rows come from the service variant of the
    /// name-list procedure.
    /// </summary>
    public void bind_Employee_list_eid_service(CheckBoxList ddl_employee_list, string user_id)
    {
        try
        {
            ddl_employee_list.Items.Clear();

            adt = new SqlDataAdapter("sp_select_emplyee_name_list_service", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;



            dt = new DataTable();
            adt.Fill(dt);

            if (dt.Rows.Count > 0)
            {

                ddl_employee_list.DataSource = dt;
                ddl_employee_list.DataTextField = "EName";
                ddl_employee_list.DataValueField = "EID";
                ddl_employee_list.DataBind();

              
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }


    }




    /// <summary>
    /// Binds EName and EID from its own procedure, then checks every item.
    /// </summary>
    public void bind_Employee_list_emp_id_service(CheckBoxList ddl_employee_list, string user_id)
    {
        try
        {
            ddl_employee_list.Items.Clear();

            adt = new SqlDataAdapter("sp_select_emplyee_name_list_empid_service", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;



            dt = new DataTable();
            adt.Fill(dt);

            if (dt.Rows.Count > 0)
            {
                

                ddl_employee_list.DataSource = dt;
                ddl_employee_list.DataTextField = "EName";
                ddl_employee_list.DataValueField = "EID";
                ddl_employee_list.DataBind();


                // Marks all returned employees as chosen, so the caller gets a fully checked list
                // that the user can narrow down.
                foreach (ListItem item in ddl_employee_list.Items)
                {
                    item.Selected = true;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }







    



    /// <summary>
    /// Joins the first column of every returned row with commas, so rows 5 and 9 give "5,9". An
    /// empty result or a logged error returns "".
    /// </summary>
    public string find_admin_list_eid(string user_id )
    {
        string eid_list = "";
        string eid = "";
        try
        {



            adt = new SqlDataAdapter("spfind_admineids", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            // This procedure takes @userid, not the @user_id that the other procedures use.
            adt.SelectCommand.Parameters.Add("@userid", SqlDbType.BigInt).Value = user_id;




            dt = new DataTable();
            adt.Fill(dt);

            if (dt.Rows.Count > 0)
            {

                foreach (DataRow item in dt.Rows)
                {
                    eid_list += item[0].ToString() + ",";
                }
            }

            // The loop adds a comma after every value, and TrimEnd removes the last one.
            eid = eid_list.TrimEnd(',');
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

        return eid;
    }


    /// <summary>
    /// Chooses the procedure by an exact, case-sensitive match on subject. Lead, Enquiry and
    /// Quotation share one procedure, while Order and Payment each have their own. The chosen
    /// procedure receives user_id and rowid and returns EIDs joined by commas.
    /// </summary>
    public string find_Assigned_Employee_list_eid(string user_id,string rowid, string subject)
    {
        string eid_list = "";
        string eid = "";
        try
        {

            if (subject == "Customer")
            {
               adt = new SqlDataAdapter("select_Assigned_EID_Customers_premium", dbconnect.getConnection());
            }
            else if (subject == "Complaint")
            {
                adt = new SqlDataAdapter("select_Assigned_EID_complaint", dbconnect.getConnection());
            }
            else if (subject == "Productadd")
            {
                adt = new SqlDataAdapter("select_Assigned_EID_product", dbconnect.getConnection());
            }
            else if (subject == "FailureResions")
            {
                adt = new SqlDataAdapter("select_Assigned_EID_failurereasons", dbconnect.getConnection());
            }


            else if (subject == "Lead")
            {
                adt = new SqlDataAdapter("select_Assigned_EID_Lead_premium", dbconnect.getConnection());
            }
            else if (subject == "Enquiry")
            {
                adt = new SqlDataAdapter("select_Assigned_EID_Lead_premium", dbconnect.getConnection());
            }
            else if (subject == "Quotation")
            {
                adt = new SqlDataAdapter("select_Assigned_EID_Lead_premium", dbconnect.getConnection());
            }
            else if (subject == "Order")
            {
                adt = new SqlDataAdapter("select_Assigned_EID_order_premium", dbconnect.getConnection());
            }
            else if (subject == "Payment")
            {
                adt = new SqlDataAdapter("select_Assigned_EID_payment_premium", dbconnect.getConnection());
            }
            





            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            // Convert.ToInt32 throws on a non-numeric rowid or one outside the int range, and the
            // catch makes the method return "". A null rowid converts to 0.
            adt.SelectCommand.Parameters.Add("@rowid", SqlDbType.BigInt).Value = Convert.ToInt32(rowid);




            dt = new DataTable();
            adt.Fill(dt);

            // With no rows, eid_list stays "" and the method returns "".
            if (dt.Rows.Count > 0)
            {

                foreach (DataRow item in dt.Rows)
                {
                    eid_list += item[0].ToString() + ",";
                }
            }


            eid = eid_list.TrimEnd(',');
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

        return eid;
    }



    /// <summary>
    /// Same pattern as find_Assigned_Employee_list_eid, but it returns email addresses. Here Order
    /// shares the lead procedure with Lead, Enquiry and Quotation, while only Customer, Complaint,
    /// Productadd, FailureResions and Payment have their own.
    /// </summary>
    public string find_Assigned_Employee_list_emails(string user_id, string rowid,string subject)
    {
        string email_list = "";
        string emails = "";
        try
        {

            if (subject == "Customer")
            {
                adt = new SqlDataAdapter("select_Assigned_emails_employee", dbconnect.getConnection());
            }
            else if (subject == "Complaint")
            {
                adt = new SqlDataAdapter("select_Assigned_emails_complaint", dbconnect.getConnection());
            }
            else if (subject == "Productadd")
            {
                adt = new SqlDataAdapter("select_Assigned_emails_product", dbconnect.getConnection());
            }
            else if (subject == "FailureResions")
            {
                adt = new SqlDataAdapter("select_Assigned_emails_failurereasons", dbconnect.getConnection());
            }
            else if (subject == "Lead")
            {
                adt = new SqlDataAdapter("select_Assigned_emails_lead", dbconnect.getConnection());
            }
            else if (subject == "Enquiry")
            {
                adt = new SqlDataAdapter("select_Assigned_emails_lead", dbconnect.getConnection());
            }
            else if (subject == "Quotation")
            {
                adt = new SqlDataAdapter("select_Assigned_emails_lead", dbconnect.getConnection());
            }
            else if (subject == "Order")
            {
                adt = new SqlDataAdapter("select_Assigned_emails_lead", dbconnect.getConnection());
            }
            else if (subject == "Payment")
            {
                adt = new SqlDataAdapter("select_Assigned_emails_payment", dbconnect.getConnection());
            }

            





            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@rowid", SqlDbType.BigInt).Value = Convert.ToInt32(rowid);




            dt = new DataTable();
            adt.Fill(dt);

            if (dt.Rows.Count > 0)
            {

                foreach (DataRow item in dt.Rows)
                {
                    email_list += item[0].ToString() + ",";
                }
            }


            // Trims only the trailing comma. Any value that holds a comma itself stays in the list
            // and can't be told apart from the separators.
            emails = email_list.TrimEnd(',');
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

        return emails;
    }








    /// <summary>
    /// Takes user_id as an int and has no try block, so database errors reach the caller. It
    /// returns the same control it was given, after binding.
    /// </summary>
    public DropDownList Fill_DepartmentNames(DropDownList cmbDepartment, int user_id)
    {
        cmbDepartment.Items.Clear();
        adt = new SqlDataAdapter("Sp_select_DepartmentName", dbconnect.getConnection());

        adt.SelectCommand.CommandType = CommandType.StoredProcedure;
        adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
        dt = new DataTable();
        adt.Fill(dt);

        if (dt.Rows.Count > 0)
        {
            // The "-Select-" prompt goes in at index 0 with DeptId left unset. It is added only
            // when departments exist, so an empty result leaves the list with no items at all.
            DataRow dr = dt.NewRow();
            dr["DeptName"] = "-Select-";
            dt.Rows.InsertAt(dr, 0);

            cmbDepartment.DataSource = dt;
            cmbDepartment.DataTextField = "DeptName";
            cmbDepartment.DataValueField = "DeptId";
            cmbDepartment.DataBind();

            
        }
        return cmbDepartment;
    }








}
