/*
 * Turns a user's or employee's region assignments into lists of place names read from the
 * database. Areawise returns names wrapped in single quotes and joined by commas, as in
 * 'Goa','Kerala'. Emarea returns plain area names joined by commas. Both call the database through
 * dbconnect or the two private helpers, and GetDataByLists binds each comma-separated id list as
 * separate parameters. Areawise also leaves its working values in instance fields, so after a call
 * an instance shows the ids and state names of its latest lookup.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Data;
using ADODB;

/// <summary>
/// The adapter, table and builder fields are replaced each time they are used, so they carry
/// nothing between calls beyond the last values written.
/// </summary>
public class Area
{
    
    /// <summary>
    /// These four fields hold comma-separated id lists copied from the stored procedure's last row.
    /// They are written and read only when the procedure returns rows, so a call that returns none
    /// leaves earlier values in place unread.
    /// </summary>
    private string areaid="";
    private string stateid="";
    private string Districtid="";
    private string cityid="";

    private string state3;
    private string statesinarea;
    private string statesinareaAdmin;
    /// <summary>
    /// Only the Type "A" path of Areawise sets this field. It holds the pieces of the last state
    /// list split on commas; the pieces are not trimmed here, only when they are quoted.
    /// </summary>
    public string[] state;
    public string[] PrevStates;
    public string[] state1;
    SqlDataAdapter adt;
    DataTable dt;
    StringBuilder _DistrictName;
    StringBuilder _state_name;

    private static DataTable GetDataByEmployee(string query, string EID)
    {
        SqlDataAdapter adapter = new SqlDataAdapter(query, dbconnect.getConnection());
        adapter.SelectCommand.Parameters.AddWithValue("@EID", (object)EID ?? DBNull.Value);
        DataTable table = new DataTable();
        adapter.Fill(table);
        return table;
    }

    private static DataTable GetDataByLists(string query, string EID, params string[] lists)
    {
        SqlDataAdapter adapter = new SqlDataAdapter(query, dbconnect.getConnection());
        adapter.SelectCommand.Parameters.AddWithValue("@EID", (object)EID ?? DBNull.Value);
        // The names are held as object[] so the array can go straight to string.Format's params
        // argument.
        object[] names = new object[lists.Length];
        for (int l = 0; l < lists.Length; l++)
        {
            StringBuilder inList = new StringBuilder();
            int n = 0;
            // A null list is handled like an empty string. Items are trimmed and blanks are
            // skipped, so "3,,7," gives only two parameters.
            foreach (string item in (lists[l] ?? "").Split(','))
            {
                string value = item.Trim();
                if (value.Length == 0)
                    continue;
                // The list index is part of each name, so two lists in one query never produce the
                // same parameter name.
                string name = "@p" + l + "_" + n++;
                if (inList.Length > 0)
                    inList.Append(',');
                inList.Append(name);
                adapter.SelectCommand.Parameters.AddWithValue(name, value);
            }
            names[l] = inList.Length > 0 ? inList.ToString() : "NULL";
        }
        // string.Format puts each parameter-name list into the {0}, {1}... slots in order, so the
        // query text must not hold any other braces. For example, lists "3, 7,,9" and "12" become
        // "@p0_0,@p0_1,@p0_2" and "@p1_0"; an empty list becomes NULL, which matches no row.
        adapter.SelectCommand.CommandText = string.Format(query, names);
        DataTable table = new DataTable();
        adapter.Fill(table);
        return table;
    }

    /// <summary>
    /// Returns quoted place names for Type "E", "VA" or "A", and "" for any other Type or when the
    /// lookups find nothing. Each name is wrapped in single quotes exactly as stored; quotes inside
    /// a name are not changed.
    /// </summary>
    public string Areawise(string EID, int Userid, string Type)
    {
        string quotedName = "";
        string ls_districtid="";
        string smSSID = "";
        string smSID = "";
        string AreaList="";
        string regionnames = "";
        string ss_id = "";
        string essid = "";
        // Employee types take their ids from the stored procedure's assignment row.
        if (Type == "E" || Type == "VA")
        {
            adt = new SqlDataAdapter("sp_select_empoyee_assign_list_ids", dbconnect.getConnection());
            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = Userid;
            adt.SelectCommand.Parameters.Add("@EID", SqlDbType.BigInt).Value = EID;
            adt.SelectCommand.Parameters.Add("@mainRegion", SqlDbType.VarChar).Value = "I";
            dt = new DataTable();
            adt.Fill(dt); // Fill the dataset.
            if (dt.Rows.Count > 0)
            {
                // Each row overwrites the four fields, so only the last row's ids are used below.
                foreach (DataRow dtr in dt.Rows)
                {
                    areaid = dtr["areaid"].ToString();
                    stateid = dtr["stateid"].ToString();
                    Districtid = dtr["Districtid"].ToString();
                    cityid = dtr["cityid"].ToString();
                }

                // The first non-empty level wins: cities, then districts, then states. The other
                // levels are ignored even when they hold ids.
                if (cityid != "")
                {
                    DataTable dtCity = GetDataByLists("select CityName from Cities where CityId in({0})", null, cityid);
                    StringBuilder _city = new StringBuilder();
                    foreach (DataRow dtr in dtCity.Rows)
                    {
                        string city = dtr["CityName"].ToString();
                        // A city name that contains commas becomes several entries. For example,
                        // "Pune, Nashik" adds 'Pune','Nashik', to the list. District and state
                        // names are quoted whole and are not trimmed.
                        if (city.Contains(','))
                        {
                            string[] cityParts = city.Split(',');
                            for (int i = 0; i < cityParts.Length; i++)
                            {

                                _city.Append("'" + cityParts[i].Trim() + "',");
                            }
                        }
                        else
                        {
                            _city.Append("'" + city + "',");
                        }
                    }
                    // TrimEnd drops the final comma. When no names are found, the result is "".
                    ls_districtid = _city.ToString();
                    ls_districtid = ls_districtid.TrimEnd(',');
                }
                else if (Districtid != "")
                {
                    DataTable dtDistID = GetDataByLists("select DistrictName from Districts where DistrictId  in({0})", null, Districtid);
                    _DistrictName = new StringBuilder();
                    foreach (DataRow dtr in dtDistID.Rows)
                    {
                        quotedName = "'" + dtr["DistrictName"].ToString() + "',";
                        _DistrictName.Append(quotedName);
                    }
                    ls_districtid = _DistrictName.ToString();
                    ls_districtid = ls_districtid.TrimEnd(',');
                }
                else if (stateid != "")
                {
                    DataTable dtstate = GetDataByLists("select StateName from States where  StateId  in({0})", null, stateid);
                    _state_name = new StringBuilder();
                    foreach (DataRow dtr in dtstate.Rows)
                    {
                        quotedName = "'" + dtr["StateName"].ToString() + "',";
                        _state_name.Append(quotedName);
                    }
                    ls_districtid = _state_name.ToString();
                    ls_districtid = ls_districtid.TrimEnd(',');

                }
            }

        }
        else if (Type == "A")
        {
            // This reads the areas of every employee under the user, not only EID's areas. An area
            // held by several employees repeats in the list, and IN treats the repeats as one.
            DataTable dtaind = dbconnect.getData("select am.AID  from AreaMaster am inner join  Select_multiple_regions_for_emp sme on am.AID=sme.AID where sme.User_id=" + Userid + "");
            if (dtaind.Rows.Count > 0)
            {
                foreach (DataRow dtr in dtaind.Rows)
                {
                    AreaList = AreaList + dtr["AID"].ToString() + ',';
                }
            }
            // With no matching rows this is empty, and the list helper then puts NULL into
            // "in ({0})", so the queries below find nothing.
            regionnames = AreaList.TrimEnd(',');

            // Reads the sub-subregion ids that this employee holds within those areas.
            DataTable dte = GetDataByLists("select SSID from Select_multiple_regions_for_emp where AID in ({0}) and Emp_id=@EID and User_id=" + Userid + "", EID, regionnames);

            if (dte.Rows.Count > 0)
            {
                foreach (DataRow dtr in dte.Rows)
                {
                    // Stored SSID values are joined with no separator added. TrimEnd then removes
                    // every trailing comma.
                    essid = essid + dtr["SSID"].ToString();
                }

                // If rows exist but every SSID is empty, neither branch runs. The result stays "",
                // and ss_id stays "", so the block after this one is skipped too.
                if (essid != "")
                {
                    ss_id = essid.TrimEnd(',');
                    DataTable dtss = GetDataByLists("select sstate from SSubregion where SSID in ({0}) and user_id = '" + Userid + "' and AID in ({1})", null, ss_id, regionnames);
                    if (dtss.Rows.Count > 0)
                    {
                        string smSSID1 = "";
                        foreach (DataRow dr in dtss.Rows)
                        {
                            // A comma is added only when a value lacks one. For example, rows
                            // "Goa," and "Kerala, Assam" give "Goa,Kerala, Assam", which splits
                            // into three names.
                            smSSID = dr["sstate"].ToString();
                            if (smSSID.EndsWith(","))
                                smSSID1 += smSSID;
                            else
                                smSSID1 += smSSID + ',';
                        }
                        statesinarea = smSSID1.TrimEnd(',');

                        state = statesinarea.Split(',');

                        foreach (string s in state)
                        {
                            // Each piece is trimmed, then quoted. Split keeps empty pieces, so
                            // "Goa,,Kerala" yields 'Goa','','Kerala'.
                            ls_districtid = ls_districtid + "'" + s.Trim() + "'" + ',';
                        }
                        ls_districtid = ls_districtid.TrimEnd(',');
                    }
                }
                else
                {
                    // This runs when the employee has no sub-subregion rows in these areas, so the
                    // subregion level is tried instead.
                    DataTable dtcoo = GetDataByLists("select SID from Select_multiple_regions_for_emp where AID in ({0}) and Emp_id=@EID and User_id=" + Userid + "", EID, regionnames);

                    if (dtcoo.Rows.Count > 0)
                    {
                        foreach (DataRow dtr in dtcoo.Rows)
                        {
                            // SID values are joined as stored. TrimStart below removes only
                            // leading commas; trailing commas leave blank items, which
                            // GetDataByLists skips.
                            smSID = smSID + dtr["SID"].ToString();
                        }
                        if (smSID != "")
                        {
                            smSSID = smSID.TrimStart(',');

                            DataTable dtSs = GetDataByLists("select state from Subregion where SID in ({0}) and user_id = '" + Userid + "' and AID in ({1})", null, smSSID, regionnames);

                            if (dtSs.Rows.Count > 0)
                            {
                                string smSID1 = "";
                                foreach (DataRow dr in dtSs.Rows)
                                {
                                    smSSID = dr["state"].ToString();
                                    if (smSSID.EndsWith(","))
                                        smSID1 += smSSID;
                                    else
                                        smSID1 += smSSID + ',';
                                }
                                statesinarea = smSID1.TrimEnd(',');
                                state = statesinarea.Split(',');

                                foreach (string s in state)
                                {
                                    ls_districtid = ls_districtid + "'" + s.Trim() + "'" + ',';
                                }
                                ls_districtid = ls_districtid.TrimEnd(',');
                            }
                            else
                            {
                                // The subregions listed no states, so the states stored on the
                                // areas themselves are used.
                                DataTable dt11 = GetDataByLists("select State from AreaMaster where AID in ({0}) and user_id = '" + Userid + "'", null, regionnames);
                                if (dt11.Rows.Count > 0)
                                {
                                    string smSID1 = "";
                                    foreach (DataRow dr in dt11.Rows)
                                    {
                                        smSSID = dr["State"].ToString();
                                        if (smSSID.EndsWith(","))
                                            smSID1 += smSSID;
                                        else
                                            smSID1 += smSSID + ',';
                                    }
                                    statesinarea = smSID1.TrimEnd(',');
                                    state = statesinarea.Split(',');

                                    foreach (string s in state)
                                    {
                                        ls_districtid = ls_districtid + "'" + s.Trim() + "'" + ',';
                                    }
                                    ls_districtid = ls_districtid.TrimEnd(',');
                                }
                            }
                        }
                        else
                        {
                            // All SID values were empty, so the code goes straight to the area
                            // states.
                            DataTable dt11 = GetDataByLists("select State from AreaMaster where AID in ({0}) and user_id = '" + Userid + "'", null, regionnames);
                            if (dt11.Rows.Count > 0)
                            {
                                string smSID1 = "";
                                foreach (DataRow dr in dt11.Rows)
                                {
                                    smSSID = dr["State"].ToString();
                                    if (smSSID.EndsWith(","))
                                        smSID1 += smSSID;
                                    else
                                        smSID1 += smSSID + ',';
                                }
                                statesinarea = smSID1.TrimEnd(',');
                                state = statesinarea.Split(',');

                                foreach (string s in state)
                                {
                                    ls_districtid = ls_districtid + "'" + s.Trim() + "'" + ',';
                                }
                                ls_districtid = ls_districtid.TrimEnd(',');
                            }
                        }
                    }
                    else
                    {
                        // The employee has no subregion rows either, so the area states are used.
                        DataTable dt11 = GetDataByLists("select State from AreaMaster where AID in ({0}) and user_id = '" + Userid + "'", null, regionnames);

                        if (dt11.Rows.Count > 0)
                        {
                            string smSID1 = "";
                            foreach (DataRow dr in dt11.Rows)
                            {
                                smSSID = dr["State"].ToString();
                                if (smSSID.EndsWith(","))
                                    smSID1 += smSSID;
                                else
                                    smSID1 += smSSID + ',';
                            }
                            statesinarea = smSID1.TrimEnd(',');
                            state = statesinarea.Split(',');

                            foreach (string s in state)
                            {
                                ls_districtid = ls_districtid + "'" + s.Trim() + "'" + ',';
                            }
                            ls_districtid = ls_districtid.TrimEnd(',');
                        }
                    }
                }
            }

            // This block runs only when sub-subregions were found. It reads the subregions of those
            // sub-subregions and appends to the list already built, so one state name can appear
            // more than once in the result.
            if (ss_id != "")
            {
                // smSID is still empty at this point. The earlier SID lookup runs only when no
                // sub-subregion rows exist, and in that case this block is not reached.
                DataTable dtcoo = GetDataByLists("select SID from Select_multiple_regions_for_emp where SSID in ({0}) and Emp_id=@EID and User_id=" + Userid + "", EID, ss_id);

                if (dtcoo.Rows.Count > 0)
                {
                    foreach (DataRow dtr in dtcoo.Rows)
                    {
                        smSID = smSID + dtr["SID"].ToString();
                    }
                    if (smSID != "")
                    {
                        smSSID = smSID.TrimStart(',');

                        DataTable dtSs = GetDataByLists("select state from Subregion where SID in ({0}) and user_id = '" + Userid + "' and AID in ({1})", null, smSSID, regionnames);

                        if (dtSs.Rows.Count > 0)
                        {
                            string smSID1 = "";
                            foreach (DataRow dr in dtSs.Rows)
                            {
                                smSSID = dr["state"].ToString();
                                if (smSSID.EndsWith(","))
                                    smSID1 += smSSID;
                                else
                                    smSID1 += smSSID + ',';
                            }
                            statesinarea = smSID1.TrimEnd(',');
                            state = statesinarea.Split(',');

                            foreach (string s in state)
                            {
                                ls_districtid = ls_districtid + "'" + s.Trim() + "'" + ',';
                            }
                            ls_districtid = ls_districtid.TrimEnd(',');
                        }
                        else
                        {
                            // When the subregions give no states, the states of the whole areas
                            // are added after the sub-subregion states already in the list.
                            DataTable dt11 = GetDataByLists("select State from AreaMaster where AID in ({0}) and user_id = '" + Userid + "'", null, regionnames);
                            if (dt11.Rows.Count > 0)
                            {
                                string smSID1 = "";
                                foreach (DataRow dr in dt11.Rows)
                                {
                                    smSSID = dr["State"].ToString();
                                    if (smSSID.EndsWith(","))
                                        smSID1 += smSSID;
                                    else
                                        smSID1 += smSSID + ',';
                                }
                                statesinarea = smSID1.TrimEnd(',');
                                state = statesinarea.Split(',');

                                foreach (string s in state)
                                {
                                    ls_districtid = ls_districtid + "'" + s.Trim() + "'" + ',';
                                }
                                ls_districtid = ls_districtid.TrimEnd(',');
                            }
                        }
                    }
                    else
                    {
                        // All the linked SID values were empty, so the area states are added.
                        DataTable dt11 = GetDataByLists("select State from AreaMaster where AID in ({0}) and user_id = '" + Userid + "'", null, regionnames);
                        if (dt11.Rows.Count > 0)
                        {
                            string smSID1 = "";
                            foreach (DataRow dr in dt11.Rows)
                            {
                                smSSID = dr["State"].ToString();
                                if (smSSID.EndsWith(","))
                                    smSID1 += smSSID;
                                else
                                    smSID1 += smSSID + ',';
                            }
                            statesinarea = smSID1.TrimEnd(',');
                            state = statesinarea.Split(',');

                            foreach (string s in state)
                            {
                                ls_districtid = ls_districtid + "'" + s.Trim() + "'" + ',';
                            }
                            ls_districtid = ls_districtid.TrimEnd(',');
                        }
                    }
                }
                else
                {
                    // No subregion is linked to these sub-subregions for this employee, so the
                    // area states are added.
                    DataTable dt11 = GetDataByLists("select State from AreaMaster where AID in ({0}) and user_id = '" + Userid + "'", null, regionnames);

                    if (dt11.Rows.Count > 0)
                    {
                        string smSID1 = "";
                        foreach (DataRow dr in dt11.Rows)
                        {
                            smSSID = dr["State"].ToString();
                            if (smSSID.EndsWith(","))
                                smSID1 += smSSID;
                            else
                                smSID1 += smSSID + ',';
                        }
                        statesinarea = smSID1.TrimEnd(',');
                        state = statesinarea.Split(',');

                        foreach (string s in state)
                        {
                            ls_districtid = ls_districtid + "'" + s.Trim() + "'" + ',';
                        }
                        ls_districtid = ls_districtid.TrimEnd(',');
                    }
                }
            }
        }
       

        // The result is "" for unknown types and whenever every lookup comes back empty.
        return ls_districtid;
    }

    //----------------------EMP Area Assinged----------------------//

    public string Emarea(string EID, int Userid, string Type)
    {
        string AreaList = ""; string areanames = "";
        if (Type == "E" || Type == "VA")
        {
            // With no distinct, an area appears once for each assignment row that matches it.
            DataTable dtaind = GetDataByEmployee("select am.AreaName  from AreaMaster am inner join  Select_multiple_regions_for_emp sme on am.AID=sme.AID where sme.Emp_id=@EID and sme.User_id=" + Userid + "", EID);
            if (dtaind.Rows.Count > 0)
            {
                foreach (DataRow dtr in dtaind.Rows)
                {
                    AreaList = AreaList + dtr["AreaName"].ToString() + ',';
                }
            }
            areanames = AreaList.TrimEnd(',');
        }
        else
        {
            // Distinct gives one entry per area name, even when several employees share the area.
            DataTable dtaind = dbconnect.getData("select distinct am.AreaName  from AreaMaster am inner join  Select_multiple_regions_for_emp sme on am.AID=sme.AID where sme.User_id=" + Userid + "");
            if (dtaind.Rows.Count > 0)
            {
                foreach (DataRow dtr in dtaind.Rows)
                {
                    AreaList = AreaList + dtr["AreaName"].ToString() + ',';
                }
            }
            areanames = AreaList.TrimEnd(',');
        }
        return areanames;
    }
}
