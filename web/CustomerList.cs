/*
 * Fills customer drop-down lists for a user, either from stored procedures or from queries
 * filtered by employee and area, and computes the next complaint code for a text box. Every public
 * method catches any exception and passes it to ErrorLog.write, so a failure leaves the control
 * partly filled and is not reported to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;

public class CustomerList
{
    /// <summary>
    /// These fields hold the last table and adapter used, and each method call overwrites them.
    /// </summary>
    DataTable dt;
    SqlDataAdapter adt;

    /// <summary>
    /// Unlike the static helper in Common_mail_messages, this one stores its adapter in the adt
    /// field.
    /// </summary>
    private DataTable GetParameterizedData(string query, params SqlParameter[] parameters)
    {
        adt = new SqlDataAdapter(query, dbconnect.getConnection());
        adt.SelectCommand.Parameters.AddRange(parameters);
        DataTable table = new DataTable();
        adt.Fill(table);
        return table;
    }

    /// <summary>
    /// A null value becomes DBNull. A string that is not a whole number makes the command fail when
    /// it runs, and the caller's catch then handles the error.
    /// </summary>
    private static SqlParameter BigIntParameter(string name, string value)
    {
        SqlParameter parameter = new SqlParameter(name, SqlDbType.BigInt);
        parameter.Value = (object)value ?? DBNull.Value;
        return parameter;
    }

    /// <summary>
    /// Lists the customers returned by the history stored procedure. Key customers are shown in
    /// green, and customers whose CID is not an int are shown in blue.
    /// </summary>
    public void Bind_CustomerList_for_admin(DropDownList ddl_customer,string user_id)
    {
       
        try
        {
            ddl_customer.Items.Clear();
            // The placeholder sits at index 0, so the real customers start at index 1.
            ddl_customer.Items.Insert(0, "-Select Customer-");
            adt = new SqlDataAdapter("sp_select_customer_name_list_history_drop_down", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            // The string user_id is sent as a bigint, so a value that is not a number fails at
            // Fill and the list keeps only the placeholder.
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            dt = new DataTable();
            adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Trailing spaces are trimmed from both the text and the value of each item.
                    string Customer_Name = dr["CrName"].ToString().TrimEnd(' ');
                    ListItem li = new ListItem(Customer_Name, dr["CID"].ToString().TrimEnd(' '));
                    if (dr["keycust"].ToString() == "Yes")
                    {
                        li.Attributes.Add("style", "Color:Green;");
                    }
                    int n;
                    // For example, a CID of "105" stays the default colour, while "C12" or a value
                    // beyond the int range is shown in blue.
                    bool isNumeric = int.TryParse(dr["CID"].ToString(), out n);
                    if (isNumeric == false)
                    {
                        li.Attributes.Add("Style", "Color:Blue;");
                    }
                    ddl_customer.Items.Add(li);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Like Bind_CustomerList_for_admin, but uses the name-and-city procedure, does no trimming,
    /// and marks only the CID "0" in blue.
    /// </summary>
    public void bind_customer_name_list_and_city(DropDownList ddlcust_name_cid_list, string user_id)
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
        if(dt.Rows.Count > 0)
            {
                foreach(DataRow dr in dt.Rows)
                {
                    ListItem li = new ListItem(dr["CrName"].ToString(), dr["CID"].ToString());
                    if (dr["keycust"].ToString() == "Yes")
                    {
                        li.Attributes.Add("style", "Color:Green;");
                    }
                    if (dr["CID"].ToString() == "0")
                    {
                        li.Attributes.Add("Style", "Color:Blue;");
                    }
                    ddlcust_name_cid_list.Items.Add(li);
                }
            }
    }
        catch(Exception ex)
        {
            ErrorLog.write(ex);
        }
    }




    /// <summary>
    /// Lists the customers an employee may pick. Without area rights this is every customer of the
    /// user. Otherwise it is the customers assigned to EID plus the unassigned customers in the
    /// employee's areas.
    /// </summary>
    public void bind_Employee_wise_customer_name_list_and_city(DropDownList ddlcust_name_cid_list, string user_id,string EID, string Type_val)
    {
        try
        {
            ddlcust_name_cid_list.Items.Clear();
            ddlcust_name_cid_list.Items.Insert(0, "-Select Customer-");
            string Areaid;
            Area ar = new Area();
            // Convert.ToInt32 throws on a user_id that is not a number, and the catch below then
            // leaves only the placeholder.
            Areaid = ar.Areawise(EID, Convert.ToInt32(user_id),Type_val);
            if (Areaid == "")
            {
                dt = GetParameterizedData(" SELECT distinct CrName+'-'+CrCity as CrName,c.CID,keycust from CustomerMaster c  where c.user_id=@user_id ", BigIntParameter("@user_id", user_id));
            }
            else
            {
                // Each area in the comma list becomes its own parameter. For example,
                // "'Pune','Goa'" binds @Area0=Pune and @Area1=Goa after the quotes are stripped.
                string[] areaList = Areaid.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                List<SqlParameter> areaParameters = new List<SqlParameter>();
                areaParameters.Add(BigIntParameter("@user_id", user_id));
                areaParameters.Add(BigIntParameter("@EID", EID));
                string areaNames = "";
                for (int i = 0; i < areaList.Length; i++)
                {
                    string parameterName = "@Area" + i;
                    areaNames += (i > 0 ? "," : "") + parameterName;
                    areaParameters.Add(new SqlParameter(parameterName, areaList[i].Trim(' ', '\'')));
                }
                // A list made only of commas gives "in(NULL)", so only the customers assigned to
                // EID are returned.
                if (areaNames == "")
                {
                    areaNames = "NULL";
                }
                // The first half lists customers assigned to EID. The second half lists customers
                // assigned to nobody whose state, district or city matches an area, excluding the
                // names Leave and Holiday. The two halves cannot overlap, so union all adds no
                // duplicates.
                dt = GetParameterizedData(" SELECT distinct CrName+'-'+CrCity as CrName,c.CID,keycust from CustomerMaster c inner join  Assign_Cust_to_emp ace on ace.CID=c.CID  where c.user_id=@user_id and ace.EID=@EID  union all  select  distinct CrName+'-'+CrCity as CrName,c.CID,keycust from CustomerMaster c left join Assign_Cust_to_emp ace on ace.CID=c.CID  where  c.user_id=@user_id and c.CId not in (select distinct CID from Assign_Cust_to_emp)  and CrName not like 'Leave' and CrName not like 'Holiday' and (CrState in(" + areaNames + ") or district in(" + areaNames + ")or crcity in(" + areaNames + ")) order by CrName", areaParameters.ToArray());
            }
            if (dt.Rows.Count > 0)
            {
                foreach(DataRow dr in dt.Rows)
                {
                    ListItem li = new ListItem(dr["CrName"].ToString(), dr["CID"].ToString());
                    if (dr["keycust"].ToString() == "Yes")
                    {
                        li.Attributes.Add("style", "Color:Green;");
                    }
                    if (dr["CID"].ToString() == "0")
                    {
                        li.Attributes.Add("Style", "Color:Blue;");
                    }
                    ddlcust_name_cid_list.Items.Add(li);
                }
            }
        }
        catch(Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Writes into txtcid the complaint code that follows the one on the highest comid for this
    /// user.
    /// </summary>
    public void bindmaxcomplaintcode(TextBox txtcid, string Custcode, string user_id)
    {
        try
        {
            // MAX over no rows gives NULL, which ToString turns into an empty string.
            DataTable dtMax = GetParameterizedData("select MAX(comid) as cccode from complaintform where user_id = @user_id", BigIntParameter("@user_id", user_id));
            string Macode = dtMax.Rows.Count > 0 ? dtMax.Rows[0][0].ToString() : "";
            // When the user has no complaints yet, numbering starts at C01.
            if(Macode =="")
            {
                Custcode = "C01";
                txtcid.Text = Custcode;
            }
            else
            {
                DataTable dtCode = GetParameterizedData("select Ccode from complaintform where comid=@comid and user_id=@user_id", new SqlParameter("@comid", Macode), BigIntParameter("@user_id", user_id));
                Custcode = dtCode.Rows.Count > 0 ? dtCode.Rows[0][0].ToString() : "";
                int counSTR = Custcode.Length;
                // Drops the first character, parses the rest and adds one. "C09" becomes "C10",
                // and "C123" becomes "C124" because "00" only sets a minimum of two digits.
                string digits = Custcode.Substring(1, counSTR - 1);
                int no = Convert.ToInt32(digits) + 1;
                Custcode = "C"+ no.ToString("00");
                txtcid.Text = Custcode;
            }
        }
        catch(Exception ex)
        {
            // An empty code or a code whose tail is not a number throws above, and txtcid then
            // keeps its previous text.
            ErrorLog.write(ex);
        }
    }


    SqlConnection cn = new SqlConnection();
}
