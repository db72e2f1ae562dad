/*
 * Loads region, state, district and city lists from stored procedures into ASP.NET list controls.
 * Each method clears its control, fills a DataTable and binds chosen columns as text and value.
 * The state, district and city methods each take the parent level's ID, so their results nest from
 * region down to city. The adapter and table fields are replaced on every call and hold only the
 * last query's data. Exceptions are logged and not rethrown.
 */
using System;
using System.Data;
using System.Web;
using System.Linq;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public class New_Area_master_domestic
{
    private SqlDataAdapter adt;
    private DataTable dt;

	/// <summary>
	/// Item values are AreaID. The "-Select-" item is added before binding. DataBind clears
	/// existing items unless the control's AppendDataBoundItems is true, so when rows come back,
	/// that setting decides whether the placeholder stays. With no rows, it is the only item.
	/// </summary>
	public void bind_area_aegion_Name(DropDownList ddl_area_name, string domistic_international)
    {
        try
        {
            ddl_area_name.Items.Clear();
            ddl_area_name.Items.Insert(0, "-Select-");
            adt = new SqlDataAdapter("sp_select_region_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@mainRegion", SqlDbType.VarChar).Value = domistic_international;
            dt = new DataTable(); adt.Fill(dt);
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
    /// This is the same query, but item values are AreaName rather than AreaID, and no placeholder
    /// is added.
    /// </summary>
    public void bind_area_aegion_Name_update(DropDownList ddl_area_name, string domistic_international)
    {
        try
        {
            ddl_area_name.Items.Clear();
            adt = new SqlDataAdapter("sp_select_region_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@mainRegion", SqlDbType.VarChar).Value = domistic_international;
            dt = new DataTable(); adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_area_name.DataTextField = "AreaName";
                ddl_area_name.DataValueField = "AreaName";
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
    /// This binds the same region rows to a checkbox list, so several AreaID values can be selected
    /// together.
    /// </summary>
    public void bind_area_aegion_Name_checkbox_list(CheckBoxList chk_list_region, string domistic_international)
    {
        try
        {
            chk_list_region.Items.Clear();
            adt = new SqlDataAdapter("sp_select_region_list", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@mainRegion", SqlDbType.VarChar).Value = domistic_international;
            dt = new DataTable(); adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                chk_list_region.DataTextField = "AreaName";
                chk_list_region.DataValueField = "AreaID";
                chk_list_region.DataSource = dt;
                chk_list_region.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// The string IDs are sent as BigInt parameters. A non-numeric value fails when Fill converts
    /// it, and the error is logged.
    /// </summary>
    public void bind_domistic_states_Name(DropDownList ddl_states_names, string user_id, string Region_ID)
    {
        try
        {
            ddl_states_names.Items.Clear();
            ddl_states_names.Items.Insert(0, "- Select -");
            adt = new SqlDataAdapter("sp_select_domestics_states", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@RID", SqlDbType.BigInt).Value = Region_ID;
            dt = new DataTable(); adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_states_names.DataTextField = "code_state_name";
                ddl_states_names.DataValueField = "StateId";
                ddl_states_names.DataSource = dt;
                ddl_states_names.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    public void bind_disrticts_Name_in_states(DropDownList ddl_districts_names, string user_id, string state_ID)
    {
        try
        {
            ddl_districts_names.Items.Clear();
            ddl_districts_names.Items.Insert(0, "- Select -");
            adt = new SqlDataAdapter("sp_select_districts_in_states", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@state_id", SqlDbType.BigInt).Value = state_ID;
            dt = new DataTable(); adt.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ddl_districts_names.DataTextField = "dissrict_name";
                ddl_districts_names.DataValueField = "DistrictId";
                ddl_districts_names.DataSource = dt;
                ddl_districts_names.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    public void bind_cities_Name_in_disrticts(DropDownList ddl_cities_names, string user_id, string disrict_id)
    {
        try
        {
            ddl_cities_names.Items.Clear();
            ddl_cities_names.Items.Insert(0, "- Select -");
            adt = new SqlDataAdapter("sp_select_cities_in_districts", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
            adt.SelectCommand.Parameters.Add("@DistrictId", SqlDbType.BigInt).Value = disrict_id;
            dt = new DataTable(); adt.Fill(dt);
            // A new table is built because one CityName may list several comma-separated names.
            // Each name becomes its own row with the source CityId, so CityId 7 with "North,
            // South" yields "North" and "South", both with 7.
            DataTable dtable = new DataTable();
            dtable.Columns.Add("CityId");
            dtable.Columns.Add("CityName");
            if (dt.Rows.Count > 0)
            {
                // j is the index of the row just added, which always equals the row count before
                // that Add.
                int j = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    string city_id = dr["CityId"].ToString();
                    string city_names = dr["CityName"].ToString();
                    if (city_names.Contains(","))
                    {
                        string[] strarray = city_names.Split(',');
                        for (int i = 0; i < strarray.Length; i++)
                        {
                            // Trimming removes the space after each comma. An empty segment, as in
                            // "A,,B", still adds a blank row.
                            strarray[i] = strarray[i].Trim();
                            dtable.Rows.Add();
                            dtable.Rows[j]["CityName"] = strarray[i];
                            dtable.Rows[j]["CityId"] = city_id;
                            j++;
                        }
                    }
                    else
                    {
                        dtable.Rows.Add();
                        dtable.Rows[j]["CityName"] = city_names;
                        dtable.Rows[j]["CityId"] = city_id;
                        j++;
                    }
                }
                // No DataValueField is set, so each item's value is its city name, and CityId
                // never reaches the control.
                ddl_cities_names.DataTextField = "CityName";
                ddl_cities_names.DataSource = dtable;
                ddl_cities_names.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
}
