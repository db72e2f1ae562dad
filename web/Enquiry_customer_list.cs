/*
 * Fills ASP.NET list controls, a text box and a few return values for customer, enquiry,
 * quotation, employee, product and region screens. Most methods share one pattern: optionally
 * clear the control and insert a placeholder, build a SqlDataAdapter on a connection from
 * dbconnect.getConnection, pass the caller's user_id and filters as typed parameters, fill a fresh
 * DataTable into the shared dt field, and bind only when rows came back. Exceptions are mostly
 * logged through ErrorLog.write and swallowed, so a failed lookup leaves the control holding
 * whatever it had after clearing. The adt and dt fields are overwritten by each query.
 * add_followup_tourplan instead runs a tour plan procedure with ExecuteNonQuery on the cn field.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Most methods take the target control plus filter values and write straight into it. Selected
/// values chain between methods: a CID from the customer list goes into
/// bind_customer_person_name_list, a group name into bind_product_name_list_group_name_wise, and a
/// StateId into bind_District_list.
/// </summary>
public class Enquiry_customer_list
{
    /// <summary>
    /// Used only by add_followup_tourplan, which sets its connection string from configuration on
    /// each call before opening it. The binding methods take their connections from
    /// dbconnect.getConnection instead.
    /// </summary>
    SqlConnection cn = new SqlConnection();
    /// <summary>
    /// Holds the last result table. Each query method assigns a new DataTable here before filling,
    /// so a table handed out earlier is not refilled, but the field itself reflects only the most
    /// recent query.
    /// </summary>
    DataTable dt;
    /// <summary>
    /// Holds the last adapter built. Every query replaces it, so one instance must not serve
    /// overlapping calls from several threads or requests.
    /// </summary>
    SqlDataAdapter adt;

    /// <summary>
    /// Returns the employee's assigned product names as one single-quoted, comma-separated string
    /// in the shape of a SQL IN list. For example, rows A and B give 'A','B', and no rows give an
    /// empty string. There is no try/catch, so database errors reach the caller.
    /// </summary>
    public string bind_employee_assign_product_list(string user_id, string eid)
    {
        adt = new SqlDataAdapter("sp_employee_assign_product_list", dbconnect.getConnection());
        adt.SelectCommand.CommandType = CommandType.StoredProcedure;
        // user_id and eid arrive as strings, but the parameters are BigInt. SqlClient converts
        // them when the command runs, so a non-numeric string fails at Fill rather than here.
        adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
        adt.SelectCommand.Parameters.Add("@eid", SqlDbType.BigInt).Value = eid;
        dt = new DataTable();
        // Fill opens a closed connection itself and closes it again afterwards. A connection that
        // is already open is left open.
        adt.Fill(dt);
        string product_names = "";
        string res = "";
        foreach (DataRow dr in dt.Rows)
        {
            // Each name is wrapped in single quotes and followed by a comma.
            product_names = product_names + "'" + dr["Product_Name"].ToString() + "',";
        }
        // Every entry ends in a quote before its comma, so TrimEnd strips only the separator after
        // the last entry.
        res = product_names.TrimEnd(',');
        return res;
    }
    /// <summary>
    /// Resets the customer drop-down to a placeholder, then binds customer names (CrName) with
    /// their CID as the item value.
    /// </summary>
    public void bind_customerMaster_name_list(DropDownList ddlcust_name_cid_list, string user_id)
    {
        try
        {
            ddlcust_name_cid_list.Items.Clear();
            // The placeholder sits at index 0 before binding. ListControl.DataBind clears existing
            // items unless AppendDataBoundItems is true on the control, so the placeholder
            // survives a successful bind only with that setting. It always remains when no rows
            // return, because DataBind is then skipped.
            ddlcust_name_cid_list.Items.Insert(0, "-Select Customer-");
            adt = new SqlDataAdapter("sp_select_customer_name_cid_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            // Binding is skipped on an empty result, so the control keeps just the placeholder
            // instead of being bound to an empty table.
            if (dt.Rows.Count > 0)
            {
                ddlcust_name_cid_list.DataTextField = "CrName";
                ddlcust_name_cid_list.DataValueField = "CID";
                ddlcust_name_cid_list.DataSource = dt;
                ddlcust_name_cid_list.DataBind();
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed. The caller sees only a short or empty list, never
            // an exception.
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds the employee's assigned products to the drop-down. When the employee has none
    /// assigned, it falls back to the user's full product list. Items show Product_Name and carry
    /// PID as the value.
    /// </summary>
    public void bind_employee_assing_product_name_list(DropDownList ddl_prodct_name, string user_id, string eid)
    {
        try
        {
            // The control is not cleared first. Old items are removed only by DataBind itself
            // (unless AppendDataBoundItems is set), and they stay untouched when both queries
            // return nothing.
            adt = new SqlDataAdapter("sp_employee_assign_product_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@eid", SqlDbType.BigInt).Value = eid;
            dt = new DataTable();
            adt.Fill(dt);
            // Zero assigned rows is what triggers the fallback. An exception in the first query
            // skips the fallback entirely and goes straight to the catch.
            if (dt.Rows.Count > 0)
            {
                ddl_prodct_name.DataTextField = "Product_Name";
                ddl_prodct_name.DataValueField = "PID";
                ddl_prodct_name.DataSource = dt;
                ddl_prodct_name.DataBind();
            }
            else
            {
                // The fallback query filters by user_id only, so it lists products regardless of
                // the employee's assignment.
                adt = new SqlDataAdapter("sp_select_product_name_list", dbconnect.getConnection());
                adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                dt = new DataTable();
                adt.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    ddl_prodct_name.DataTextField = "Product_Name";
                    ddl_prodct_name.DataValueField = "PID";
                    ddl_prodct_name.DataSource = dt;
                    ddl_prodct_name.DataBind();
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Same two-step lookup as bind_employee_assing_product_name_list, bound to a CheckBoxList so
    /// several products can be ticked. Values are PID, so checked items yield product ids.
    /// </summary>
    public void bind_employee_assing_product_name_list_checkbox(CheckBoxList chk_product_name_list, string user_id, string eid)
    {
        try
        {
            adt = new SqlDataAdapter("sp_employee_assign_product_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@eid", SqlDbType.BigInt).Value = eid;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                chk_product_name_list.DataTextField = "Product_Name";
                chk_product_name_list.DataValueField = "PID";
                chk_product_name_list.DataSource = dt;
                chk_product_name_list.DataBind();
            }
            else
            {
                // Falls back to all of the user's products when nothing is assigned to the
                // employee. Like the drop-down version, the list is not cleared first.
                adt = new SqlDataAdapter("sp_select_product_name_list", dbconnect.getConnection());
                adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                dt = new DataTable();
                adt.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    chk_product_name_list.DataTextField = "Product_Name";
                    chk_product_name_list.DataValueField = "PID";
                    chk_product_name_list.DataSource = dt;
                    chk_product_name_list.DataBind();
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds the employee's product group names. Text and value are both p_group_name, so the
    /// selected value is the group name itself, which is the product_group_name filter that
    /// bind_product_name_list_group_name_wise takes.
    /// </summary>
    public void bind_product_group_name_list(DropDownList ddl_product_group_name_list, string user_id, string eid)
    {
        try
        {
            adt = new SqlDataAdapter("sp_select_prodct_group_employee_wise", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@eid", SqlDbType.BigInt).Value = eid;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_product_group_name_list.DataTextField = "p_group_name";
                ddl_product_group_name_list.DataValueField = "p_group_name";
                ddl_product_group_name_list.DataSource = dt;
                ddl_product_group_name_list.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Uses the same procedure, placeholder and binding as bind_customerMaster_name_list. The two
    /// are independent copies, so a change made to one has to be repeated in the other if they
    /// should stay alike.
    /// </summary>
    public void bind_customerMaster_name_list_leads(DropDownList ddlcust_name_cid_list, string user_id)
    {
        try
        {
            ddlcust_name_cid_list.Items.Clear();
            ddlcust_name_cid_list.Items.Insert(0, "-Select Customer-");
            adt = new SqlDataAdapter("sp_select_customer_name_cid_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddlcust_name_cid_list.DataTextField = "CrName";
                ddlcust_name_cid_list.DataValueField = "CID";
                ddlcust_name_cid_list.DataSource = dt;
                ddlcust_name_cid_list.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Differs from bind_customerMaster_name_list only in the procedure. It binds the same CrName
    /// text and CID value, so only what that procedure puts into CrName is visible.
    /// </summary>
    public void bind_customerMaster_name_list_and_city(DropDownList ddlcust_name_cid_list, string user_id)
    {
        try
        {
            ddlcust_name_cid_list.Items.Clear();
            ddlcust_name_cid_list.Items.Insert(0, "-Select Customer-");
            adt = new SqlDataAdapter("sp_select_customer_name_cid_city_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddlcust_name_cid_list.DataTextField = "CrName";
                ddlcust_name_cid_list.DataValueField = "CID";
                ddlcust_name_cid_list.DataSource = dt;
                ddlcust_name_cid_list.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Binds the contact persons of one customer. cust_CID is the CID value picked in a customer
    /// list, and each item's value is the person row's Rowid rather than a name.
    /// </summary>
    public void bind_customer_person_name_list(DropDownList ddl_cust_person_name_list, string user_id, string cust_CID)
    {
        try
        {
            ddl_cust_person_name_list.Items.Clear();
            ddl_cust_person_name_list.Items.Insert(0, "-Select-");
            adt = new SqlDataAdapter("sp_select_customer_person_name_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@CID", SqlDbType.BigInt).Value = cust_CID;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_cust_person_name_list.DataTextField = "CrPName";
                ddl_cust_person_name_list.DataValueField = "Rowid";
                ddl_cust_person_name_list.DataSource = dt;
                ddl_cust_person_name_list.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds customer names from the enquiry/quotation procedure. Only DataTextField is set, so
    /// each item's value equals its CName text. That name is what
    /// bind_person_list_enquiry_quotation and bind_ddl_enquiry_quotation_list_customer_wise take as
    /// their filter.
    /// </summary>
    public void bind_enquiry_quotation_customer_list(DropDownList ddlcust_name, string user_id)
    {
        try
        {
            ddlcust_name.Items.Clear();
            ddlcust_name.Items.Insert(0, "-Select Customer-");

            adt = new SqlDataAdapter("sp_select_enquiry_quotation_cust_name", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddlcust_name.DataTextField = "CName";
                ddlcust_name.DataSource = dt;
                ddlcust_name.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    public void bind_person_list_enquiry_quotation(DropDownList ddl_person, string user_id, string customer_name)
    {
        try
        {
            ddl_person.Items.Clear();
            ddl_person.Items.Insert(0, "-Select Person-");

            adt = new SqlDataAdapter("sp_select_enquiry_quotation_person_name", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@CName", SqlDbType.VarChar).Value = customer_name;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_person.DataSource = dt;
                ddl_person.DataTextField = "PName";
                // An empty DataValueField makes each item's value fall back to its PName text.
                ddl_person.DataValueField = "";
                ddl_person.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
            // Unlike the other binders, this one rethrows after logging, so the calling page must
            // handle the failure itself.
            throw;
        }
    }

    /// <summary>
    /// Lists enquiry/quotation entries for one customer name. The placeholder is inserted before
    /// Fill, so it is present even if the query fails.
    /// </summary>
    public void bind_ddl_enquiry_quotation_list_customer_wise(DropDownList ddl_enquiry_quotation, string cust_name,string user_id)
    {
        try
        {
            ddl_enquiry_quotation.Items.Clear();
            adt = new SqlDataAdapter("sp_select_enq_quot_list_cust_name_wise", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@Cname", SqlDbType.VarChar).Value = cust_name;
            ddl_enquiry_quotation.Items.Insert(0, "-Select-");
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                // No text or value field is named here, so the columns shown come from
                // DataTextField and DataValueField set on the control elsewhere, such as in page
                // markup.
                ddl_enquiry_quotation.DataSource = dt;
                ddl_enquiry_quotation.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    public void bind_tour_plan_city_cust_enq_quo_list(DropDownList ddl_tour_plan_customer, string user_id, string city)
    {
        try
        {
            ddl_tour_plan_customer.Items.Clear();
            adt = new SqlDataAdapter("sp_select_city_wise_enq_cust_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@district", SqlDbType.VarChar).Value = city;
            ddl_tour_plan_customer.Items.Insert(0, "-Select-");
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_tour_plan_customer.DataSource = dt;
                ddl_tour_plan_customer.DataTextField = "CName";
                ddl_tour_plan_customer.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
       
    }


    /// <summary>
    /// Binds employees with ECode as the value. add_followup_tourplan takes such an ECode and looks
    /// up the EID itself, whereas the EID_Wise variants bind EID directly.
    /// </summary>
    public void bind_Employee_list(DropDownList ddl_employee_list, string user_id)
    {
        try
        {
            ddl_employee_list.Items.Clear();
            adt = new SqlDataAdapter("sp_select_emplyee_name_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            ddl_employee_list.Items.Insert(0, "-Select Employee-");
            dt = new DataTable();
            adt.Fill(dt);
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
    /// Same shape as bind_Employee_list but with a different procedure. Values are still ECode.
    /// </summary>
    public void bind_Employee_list_without_admin_names(DropDownList ddl_employee_list, string user_id)
    {
        try
        {
            ddl_employee_list.Items.Clear();
            adt = new SqlDataAdapter("sp_select_emp_list_without_admin_names", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            ddl_employee_list.Items.Insert(0, "-Select Employee-");
            dt = new DataTable();
            adt.Fill(dt);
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
    /// Binds an employee list valued by EID. region_status is an int sent through a BigInt
    /// parameter and forwarded to the procedure unchanged.
    /// </summary>
    public void bind_Employee_list_EID_Wise_without_admin(DropDownList ddl_employee_list, string user_id,int region_status)
    {
        try
        {
            ddl_employee_list.Items.Clear();
            adt = new SqlDataAdapter("sp_select_emplyee_name_list_without_admin", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@region_status", SqlDbType.BigInt).Value = region_status;
            
            ddl_employee_list.Items.Insert(0, "-Select Employee-");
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
    /// CheckBoxList counterpart of bind_Employee_list_EID_Wise_without_admin, with the same
    /// procedure and parameters. It neither clears the list nor adds a placeholder, so when the
    /// query returns nothing, earlier items stay.
    /// </summary>
    public void bind_Employee_list_EID_Wise_without_admin_international(CheckBoxList chk_employee_list, string user_id, int region_status)
    {
        try
        {
            adt = new SqlDataAdapter("sp_select_emplyee_name_list_without_admin", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@region_status", SqlDbType.BigInt).Value = region_status;

            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                chk_employee_list.DataSource = dt;
                chk_employee_list.DataTextField = "EName";
                chk_employee_list.DataValueField = "EID";
                chk_employee_list.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds an EID-valued employee list from the report procedure, with the placeholder inserted
    /// before the fill.
    /// </summary>
    public void bind_Employee_list_EID_Wise(DropDownList ddl_employee_list, string user_id)
    {
        try
        {
            ddl_employee_list.Items.Clear();
            adt = new SqlDataAdapter("sp_select_emplyee_name_list_show_report", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            ddl_employee_list.Items.Insert(0, "-Select Employee-");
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
    /// CheckBoxList counterpart of bind_Employee_list_EID_Wise. It does no clearing, so an empty
    /// result leaves the previous checkboxes in place.
    /// </summary>
    public void bind_Employee_list_EID_Wise_checkbox_list(CheckBoxList chk_employee_list, string user_id)
    {
        try
        {
            adt = new SqlDataAdapter("sp_select_emplyee_name_list_show_report", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                chk_employee_list.DataSource = dt;
                chk_employee_list.DataTextField = "EName";
                chk_employee_list.DataValueField = "EID";
                chk_employee_list.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Shows one product's description in a text box, read from the Pdescri column.
    /// </summary>
    public void bind_product_description(TextBox txt_product_desc, string user_id,string pid)
    {
        try
        {
            // Cleared up front so that an unknown PID, an empty result or a failure leaves the box
            // blank instead of showing the previous product's text.
            txt_product_desc.Text = "";
            adt = new SqlDataAdapter("sp_select_product_description", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@PID", SqlDbType.BigInt).Value = pid;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                // Only the first row is read; any further rows for the same PID are ignored.
                txt_product_desc.Text = dt.Rows[0]["Pdescri"].ToString();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    public void bind_product_name_list_group_name_wise(DropDownList ddl_product_name, string user_id, string product_group_name,string eid)
    {
        try
        {
            ddl_product_name.Items.Clear();
            adt = new SqlDataAdapter("sp_select_prodcut_name_group_wise", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@product_group_name", SqlDbType.VarChar).Value = product_group_name;
            adt.SelectCommand.Parameters.Add("@eid", SqlDbType.VarChar).Value = eid;
            ddl_product_name.Items.Insert(0, "-Select-");
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_product_name.DataSource = dt;
                ddl_product_name.DataTextField = "Product_Name";
                ddl_product_name.DataValueField = "PID";
                ddl_product_name.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Lists model names (mname) for a product name, each valued by its PID, behind a placeholder.
    /// </summary>
    public void bind_product_model_list_product__name_wise(DropDownList ddl_product_model_name, string user_id, string product_name)
    {
        try
        {
            ddl_product_model_name.Items.Clear();
            adt = new SqlDataAdapter("sp_select_prodcut_model_Product_name_wise", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@product_name", SqlDbType.VarChar).Value = product_name;
            ddl_product_model_name.Items.Insert(0, "-Select-");
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_product_model_name.DataSource = dt;
                ddl_product_model_name.DataTextField = "mname";
                ddl_product_model_name.DataValueField = "PID";
                ddl_product_model_name.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds customer types by text only, so item values equal the Type text.
    /// </summary>
    public void bind_customer_type_name_list(DropDownList ddl_customer_type_name, string user_id)
    {
        try
        {
            ddl_customer_type_name.Items.Clear();
            adt = new SqlDataAdapter("sp_select_customer_type_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            ddl_customer_type_name.Items.Insert(0, "-Select-");
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_customer_type_name.DataSource = dt;
                ddl_customer_type_name.DataTextField = "Type";
                ddl_customer_type_name.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds customer activities by text only, so item values equal the Activity text.
    /// </summary>
    public void bind_customer_activity_name_list(DropDownList ddl_customer_activity_name, string user_id)
    {
        try
        {
            ddl_customer_activity_name.Items.Clear();
            adt = new SqlDataAdapter("sp_select_customer_Activity_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            ddl_customer_activity_name.Items.Insert(0, "-Select-");
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_customer_activity_name.DataSource = dt;
                ddl_customer_activity_name.DataTextField = "Activity";
                ddl_customer_activity_name.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Builds a sorted drop-down of state names for an employee in three steps. It reads the
    /// employee's region ids, resolves them to StateName rows with a parameterized IN query, then
    /// splits, tidies and sorts the names and prepends a placeholder.
    /// </summary>
    public void bind_employee_wise_state_list(DropDownList ddl_Emp_state_name_list, string user_id, string empid)
    {
        try
        {
            ddl_Emp_state_name_list.Items.Clear();
            adt = new SqlDataAdapter("sp_select_multiple_region_id_employee", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@eid", SqlDbType.BigInt).Value = empid;
            dt = new DataTable();
            adt.Fill(dt);
            // Each row's first column is appended with a comma. A cell that already holds several
            // comma-separated ids is therefore expanded by the later Split exactly like separate
            // rows.
            string state_id_list = "";
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    state_id_list = state_id_list + dr[0].ToString() + ",";
                }
            }
            // Trace: rows '3,5' and '7' give '3,5,7,', then '3,5,7', then items 3, 5 and 7. With
            // no rows the string is empty and Split returns one empty item, so the next query
            // still runs with a single empty-string parameter.
            string state_ids = state_id_list.TrimEnd(',');
            string[] state_id_items = state_ids.Split(',');
            // The adapter is created with empty text so that parameters can be added before the IN
            // clause is known. CommandType stays Text.
            adt = new SqlDataAdapter("", dbconnect.getConnection());
            string parameter_names = "";
            for (int j = 0; j < state_id_items.Length; j++)
            {
                // Adds one named parameter per id, so the ids never become part of the SQL text.
                // For three ids the clause reads in (@id0,@id1,@id2).
                parameter_names = parameter_names + "@id" + j + ",";
                adt.SelectCommand.Parameters.Add("@id" + j, SqlDbType.VarChar).Value = state_id_items[j];
            }
            string id_parameters = parameter_names.TrimEnd(',');
            adt.SelectCommand.CommandText = "select StateName from States where StateId in (" + id_parameters + ")";
            dt = new DataTable();
            adt.Fill(dt);
            string state_name_list = "", state_name = "";
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    state_name = dr[0].ToString();
                    // Trailing commas on a name are dropped so they do not produce empty entries
                    // after the join below.
                    state_name = state_name.TrimEnd(',');
                    state_name_list = state_name_list + state_name + ",";
                }
            }
            // Names are joined and then split on commas again, so a name with an inner comma
            // becomes two items. Each piece is trimmed of spaces and has its single quotes
            // removed.
            if (state_name_list != "")
            {
                string state_names = state_name_list.TrimEnd(',');
                string[] state_name_items = state_names.Split(',');

                for (int j = 0; j < state_name_items.Length; j++)
                {
                    // Items were cleared at the start, so inserting at j appends the names in
                    // query order.
                    ddl_Emp_state_name_list.Items.Insert(j, state_name_items[j].TrimEnd(' ').TrimStart(' ').Replace("'",""));
                }

                //Here start of sorting algorithm
                var listOfItems = new List<ListItem>();
                foreach (ListItem item in ddl_Emp_state_name_list.Items)
                {
                    listOfItems.Add(item);
                }
                // OrderBy on Text uses the default culture-sensitive string comparison and is
                // stable. Clearing the control and re-adding the sorted items reorders it.
                var sortedItems = listOfItems.OrderBy(a => a.Text).ToList();

                ddl_Emp_state_name_list.Items.Clear();
                foreach (ListItem item in sortedItems)
                {
                    ddl_Emp_state_name_list.Items.Add(item);
                }
                //Here end of sorting algorithm
            }
            // The placeholder is inserted after sorting so it stays at index 0. It is added even
            // when no states were found or the region lookup returned nothing.
            ddl_Emp_state_name_list.Items.Insert(0, "-Select-");
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds customer state names by text only, so item values equal CrState.
    /// </summary>
    public void bind_customer_states_name_list(DropDownList ddl_customer_state_name, string user_id)
    {
        try
        {
            ddl_customer_state_name.Items.Clear();
            adt = new SqlDataAdapter("sp_select_states_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            ddl_customer_state_name.Items.Insert(0, "-Select-");
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_customer_state_name.DataSource = dt;
                ddl_customer_state_name.DataTextField = "CrState";
                ddl_customer_state_name.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Fills the city list in one of two ways. A Type_admin_emp of exactly "A" uses a procedure
    /// covering all of the user's cities. Any other value limits cities to the employee's areas
    /// returned by Area.Areawise.
    /// </summary>
    public void bind_customer_city_name_list(DropDownList ddl_customer_city_name, string user_id, string empid, string Type_admin_emp)
    {
        try
        {
            if (Type_admin_emp == "A")
            {
                ddl_customer_city_name.Items.Clear();
                adt = new SqlDataAdapter("sp_select_city_list", dbconnect.getConnection());
                adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                ddl_customer_city_name.Items.Insert(0, "-Select-");
                dt = new DataTable();
                adt.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    ddl_customer_city_name.DataSource = dt;
                    ddl_customer_city_name.DataTextField = "CrCity";
                    ddl_customer_city_name.DataBind();
                }
            }
            else
            {
                string area_names = "";
                Area ar = new Area();
                // Areawise's result is spliced four times into IN (...) lists, so it must already
                // be comma-separated SQL literals such as 'X','Y'. An empty result yields in ()
                // and a SQL error, which is logged, leaving only the placeholder. Convert.ToInt32
                // throws on a non-numeric user_id, with the same outcome.
                area_names = ar.Areawise(empid,Convert.ToInt32(user_id), "E");
                ddl_customer_city_name.Items.Clear();
                ddl_customer_city_name.Items.Insert(0, "-Select-");
                // The first SELECT takes customer cities, skipping rows whose CrName is Leave or
                // Holiday. The second adds non-empty enquiry districts under the alias CrCity. A
                // row matches if its city or its state is in the area list. UNION drops duplicates
                // across both sources, and ORDER BY CrCity sorts the merged set.
                adt = new SqlDataAdapter("SELECT distinct(CrCity) as CrCity from CustomerMaster  where user_id=@user_id and CrName not like 'Leave' and CrName not like 'Holiday' and (CrCity in(" + area_names + ") or CrState in(" + area_names + "))" +
                "  union  select distinct district as CrCity from EnquiryMaster where user_id=@user_id  and district!='' and (district in(" + area_names + ") or CrState in(" + area_names + "))" +
                "   order by CrCity", dbconnect.getConnection());
                // Only user_id is a parameter; the area list is part of the SQL text itself.
                adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                dt = new DataTable();
                adt.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    ddl_customer_city_name.DataSource = dt;
                    ddl_customer_city_name.DataTextField = "CrCity";
                    ddl_customer_city_name.DataBind();
                }
            }
            
        }
        catch (Exception ex1)
        {
            ErrorLog.write(ex1);
        }
    }

    public void bind_arae_region_name_list(DropDownList ddl_areaname_list, string user_id)
    {
        try
        {
            ddl_areaname_list.Items.Clear();
            adt = new SqlDataAdapter("sp_select_areaname_list_search", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@MainRegion", SqlDbType.VarChar).Value = 'I';
            ddl_areaname_list.Items.Insert(0, "-Select-");
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_areaname_list.DataSource = dt;
                ddl_areaname_list.DataTextField = "AreaName";
                ddl_areaname_list.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Maps a month number string to its English name by exact match on "1" through "12". For
    /// example, "10" gives October, while "01", " 3" or "13" give an empty string.
    /// </summary>
    public string find_month(string monthnumber)
    {
        string monthname = "";
       if(monthnumber=="1")
        {
        monthname = "January";
        }
       else  if(monthnumber=="2")
       {
       monthname = "February";
       }
       else  if(monthnumber=="3")
       {
       monthname = "March";
       }
       else  if(monthnumber=="4")
       {
       monthname = "April";
       }
       else  if(monthnumber=="5")
       {
       monthname = "May";
       }
       else  if(monthnumber=="6")
       {
       monthname = "June";
       }
       else  if(monthnumber=="7")
       {
       monthname = "July";
       }
       else  if(monthnumber=="8")
       {
       monthname = "August";
       }
       else  if(monthnumber=="9")
       {
       monthname = "September";
       }
       else  if(monthnumber=="10")
       {
       monthname = "October";
       }
       else  if(monthnumber=="11")
       {
       monthname = "November";
       }
       else  if(monthnumber=="12")
       {
       monthname = "December";
        }
        // An empty string is the only signal of unmatched input; no exception is thrown.
        return monthname;
    }

    /// <summary>
    /// Binds all states with no user filter, using StateId as the value. That id is what
    /// bind_District_list expects as stateid.
    /// </summary>
    public void bind_states_list(DropDownList ddl_state_names)
    {
        try
        {
            ddl_state_names.Items.Clear();
            ddl_state_names.Items.Insert(0, "-Select-");
            adt = new SqlDataAdapter("sp_select_state_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_state_names.DataTextField = "StateName";
                ddl_state_names.DataValueField = "StateId";
                ddl_state_names.DataSource = dt;
                ddl_state_names.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Binds state names from the procedure for this user, by name only, so each value is the
    /// StateName text.
    /// </summary>
    public void _bind_states_name_list_update(DropDownList ddl_state_names, string user_id)
    {
        try
        {
            ddl_state_names.Items.Clear();
            ddl_state_names.Items.Insert(0, "-Select-");
            adt = new SqlDataAdapter("sp_select_All_city_wise_states_name", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_state_names.DataTextField = "StateName";
                ddl_state_names.DataSource = dt;
                ddl_state_names.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds district names for this user, by name only, so each value equals DistrictName.
    /// </summary>
    public void _bind_district_name_list_update(DropDownList ddl_district_names, string user_id)
    {
        try
        {
            ddl_district_names.Items.Clear();
            ddl_district_names.Items.Insert(0, "-Select-");
            adt = new SqlDataAdapter("sp_select_All_city_wise_district_name", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_district_names.DataTextField = "DistrictName";
                ddl_district_names.DataSource = dt;
                ddl_district_names.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds the user's cities with CityName as text and CityId as value, behind a placeholder.
    /// </summary>
    public void _bind_cities_name_list_update(DropDownList ddl_state_names,string user_id)
    {
        try
        {
           ddl_state_names.Items.Clear();
            ddl_state_names.Items.Insert(0, "-Select-");
            adt = new SqlDataAdapter("sp_select_All_city_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
           adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_state_names.DataTextField = "CityName";
                ddl_state_names.DataValueField = "CityId";
                ddl_state_names.DataSource = dt;
                ddl_state_names.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    public void bind_area_aegion_Name(DropDownList ddl_area_name, string domistic_international)
    {
        try
        {
            ddl_area_name.Items.Clear();
            ddl_area_name.Items.Insert(0, "-Select-");
            adt = new SqlDataAdapter("sp_select_region_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@mainRegion", SqlDbType.VarChar).Value = domistic_international;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_area_name.DataTextField = "AreaName";
                ddl_area_name.DataValueField = "AreaID";
                ddl_area_name.DataSource = dt;
                ddl_area_name.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    
    /// <summary>
    /// Returns the employee details table for quotations instead of binding it. Both ints go into
    /// BigInt parameters, and errors propagate to the caller because there is no try/catch.
    /// </summary>
    public DataTable bind_quotation_emp_details(int user_id,int EID)
    {
        adt = new SqlDataAdapter("sp_select_Quotation_emp_details", dbconnect.getConnection());
        adt.SelectCommand.CommandType = CommandType.StoredProcedure;
        adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
        adt.SelectCommand.Parameters.Add("@EID", SqlDbType.BigInt).Value = EID;
        dt = new DataTable();
        adt.Fill(dt);
        // The returned table is the same object held in dt. A later call on this instance assigns
        // a new table to dt and leaves this one intact.
        return dt;
    }


    /// <summary>
    /// Like bind_arae_region_name_list but with a different procedure and AreaID as the value, so
    /// selections yield ids instead of names.
    /// </summary>
    public void bind_arae_region_name_list1(DropDownList ddl_areaname_list, string user_id)
    {
        try
        {
            ddl_areaname_list.Items.Clear();
            adt = new SqlDataAdapter("sp_select_areaname_list_search1", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@MainRegion", SqlDbType.VarChar).Value = 'I';
            ddl_areaname_list.Items.Insert(0, "-Select-");
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_areaname_list.DataSource = dt;
                ddl_areaname_list.DataTextField = "AreaName";
                ddl_areaname_list.DataValueField = "AreaID";
                ddl_areaname_list.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Same as bind_states_list with a different procedure; values are StateId.
    /// </summary>
    public void bind_states_list1(DropDownList ddl_state_names)
    {
        try
        {
            ddl_state_names.Items.Clear();
            ddl_state_names.Items.Insert(0, "-Select-");
            adt = new SqlDataAdapter("sp_select_state_list1", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_state_names.DataTextField = "StateName";
                ddl_state_names.DataValueField = "StateId";
                ddl_state_names.DataSource = dt;
                ddl_state_names.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds region names with AID values. There is no clearing and no placeholder, so an empty
    /// result or a failure leaves the list exactly as it was.
    /// </summary>
    public void bind_area_name_listint(DropDownList ddlMix, string user_id)
    {
        try
        {
            adt = new SqlDataAdapter("sp_select_area_name_list_in", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddlMix.DataTextField = "RegionName";
                ddlMix.DataValueField = "AID";
                ddlMix.DataSource = dt;
                ddlMix.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Binds the continent list from AreaName/AreaID rows; the procedure takes no parameters.
    /// </summary>
    public void bind_continent_list(DropDownList ddl_continent_names)
    {
        try
        {
            ddl_continent_names.Items.Clear();
            ddl_continent_names.Items.Insert(0, "-Select-");
            adt = new SqlDataAdapter("sp_select_internationalcontinent_name_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_continent_names.DataTextField = "AreaName";
                ddl_continent_names.DataValueField = "AreaID";
                ddl_continent_names.DataSource = dt;
                ddl_continent_names.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Binds country names valued by CountryID. Like bind_area_name_listint, it neither clears the
    /// list nor adds a placeholder.
    /// </summary>
    public void bind_Country_Name_list(DropDownList ddlMix, string user_id)
    {
        try
        {
            adt = new SqlDataAdapter("sp_select_country_name_list_in", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddlMix.DataTextField = "CountryName";
                ddlMix.DataValueField = "CountryID";
                ddlMix.DataSource = dt;
                ddlMix.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Binds the districts of one state. stateid is the StateId value from bind_states_list or
    /// bind_states_list1, sent as Int.
    /// </summary>
    public void bind_District_list(DropDownList ddl_district_names,int stateid)
    {
        try
        {
            ddl_district_names.Items.Clear();
            ddl_district_names.Items.Insert(0, "-Select-");
            adt = new SqlDataAdapter("sp_select_District_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@stateid", SqlDbType.Int).Value = stateid;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_district_names.DataTextField = "DistrictName";
                ddl_district_names.DataValueField = "DistrictId";
                ddl_district_names.DataSource = dt;
                ddl_district_names.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Lists customers with RegionStatus 1, showing NameAndCity with CID as value. Leave and
    /// Holiday rows are skipped, and the list is sorted by NameAndCity.
    /// </summary>
    public void bind_international_customer_list(DropDownList ddlCrName,int user_id)
    {
        try
        {
            ddlCrName.Items.Clear();
            // The placeholder is a ListItem with no value, so its value falls back to its text.
            ddlCrName.Items.Insert(0,new ListItem("-Select-"));

            // The query goes through dbconnect.getData as plain text. user_id is an int, so only
            // its decimal digits are concatenated into the WHERE clause.
            dt = dbconnect.getData("SELECT [CID], [NameAndCity] FROM [CustomerMaster] WHERE ([user_id] = " + user_id + ") and CrName not like 'Leave' and CrName not like 'Holiday'  and RegionStatus =1 order by [NameAndCity]");
            if (dt.Rows.Count > 0)
            {
                ddlCrName.DataSource = dt;
                ddlCrName.DataTextField = "NameAndCity";
                ddlCrName.DataValueField = "CID";
                ddlCrName.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// CheckBoxList version of bind_Employee_list with the same procedure and ECode values. The
    /// list is cleared first, but no placeholder is added.
    /// </summary>
    public void bind_Employee_list1(CheckBoxList ddl_employee_list, string user_id)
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
    /// Inserts a tour plan follow-up for an enquiry or quotation through SpTourPlanMaster,
    /// resolving the employee's EID from the ECode first. Errors are logged and swallowed, so the
    /// caller cannot tell whether the row was written.
    /// </summary>
    public void add_followup_tourplan(string date, string CrName, string cust_id, string CrPName, string PDesign, string VisitPurpose,string enq_quot_id,string enq_quotationno,string ecode,string person_id,string customer_city,int user_id)
    {
        try
        {
            // cn is configured on every call from the named connection string, so the field
            // carries nothing between calls except that string.
            cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
            // EID is fetched by user_id and ECode. Doubling single quotes keeps an apostrophe in
            // the code from ending the SQL literal, and a null ecode becomes an empty string.
            string EID = dbconnect.ExecScal("select EID from EmployeeMaster where user_id=" + user_id + " and ECode='" + (ecode ?? "").Replace("'", "''") + "'");
            // Convert.ToDateTime parses with the current culture and throws on bad input before
            // the connection is opened.
            string objective = "Enquiry / Quotation"; DateTime myDate = Convert.ToDateTime(date);
            // @TP_Date receives the raw input, while @editdate gets the reformatted MM/dd/yyyy
            // text, so the two can differ in format for the same day.
            string editdate = myDate.ToString("MM/dd/yyyy");
            int tp_flag = 2;
            SqlCommand cmd = new SqlCommand("SpTourPlanMaster", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@TP_Date", SqlDbType.VarChar).Value = date;
            cmd.Parameters.Add("@TP_Place", SqlDbType.VarChar).Value = customer_city;
            cmd.Parameters.Add("@TP_CName", SqlDbType.VarChar).Value = CrName;
            cmd.Parameters.Add("@TP_CPname", SqlDbType.VarChar).Value = CrPName;
            cmd.Parameters.Add("@TP_CPDesig", SqlDbType.VarChar).Value = PDesign;
            cmd.Parameters.Add("@TP_Purpose", SqlDbType.VarChar).Value = VisitPurpose;
            cmd.Parameters.Add("@objective", SqlDbType.VarChar).Value = objective;
            cmd.Parameters.Add("@flag", SqlDbType.Int).Value = tp_flag;
            // EID is the string returned by the lookup. It is converted to Int only when the
            // command executes, so a failed conversion surfaces at ExecuteNonQuery and is caught.
            cmd.Parameters.Add("@EID", SqlDbType.Int).Value = EID;
            cmd.Parameters.Add("@CID", SqlDbType.Int).Value = cust_id;
            cmd.Parameters.Add("@editdate", SqlDbType.VarChar).Value = editdate;
            cmd.Parameters.Add("@status", SqlDbType.VarChar).Value = "Working";
            cmd.Parameters.Add("@reference", SqlDbType.VarChar).Value = enq_quotationno;
            // Only an exact "Enquiry" in enq_quotationno gives followupcount 2; any other
            // reference gives 3. The string values are converted to BigInt at execution.
            if (enq_quotationno == "Enquiry")
            {
                cmd.Parameters.Add("@followupcount", SqlDbType.BigInt).Value = "2";
            }
            else
            {
                cmd.Parameters.Add("@followupcount", SqlDbType.BigInt).Value = "3";
            }
            cmd.Parameters.Add("@person_id", SqlDbType.BigInt).Value = person_id;
            cmd.Parameters.Add("@report_id", SqlDbType.BigInt).Value = 0;
            cmd.Parameters.Add("@enq_quot_id", SqlDbType.BigInt).Value = enq_quot_id;
            cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;
            // The connection is opened just for this one command and closed right after. The
            // finally block closes it again on every path, and Close on a connection that is
            // already closed or was never opened does nothing.
            cn.Open();
            cmd.ExecuteNonQuery();
            cn.Close();
        }
        catch (Exception Ex)
        {
            ErrorLog.write(Ex);
        }
        finally
        {
            cn.Close();
        }
    }
}
