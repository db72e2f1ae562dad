/*
 * Maintains principal records for the logged-in user: inserting or updating a principal with its
 * stage ids, listing principals in a grid with per-stage icons, loading one into the form for
 * editing, and deleting one. The text of the single submit button picks the mode. edit_Click fills
 * the form, stores the principal id in hf_edit and switches the text to "Update", and a successful
 * update switches it back. The user id comes from session on every request, and every query
 * filters on it. Stage ids live in Monitoring_Stages_id rows: insert writes a fixed default set
 * plus the checked boxes, update writes the checked boxes and prunes the rest, and RowDataBound
 * reads them back to show icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text;

public partial class html_PrincipalMaster : System.Web.UI.Page
{
    /// <summary>
    /// One connection object is reused for every command in btnSubmit_Click. It is closed before
    /// each change of ConnectionString and before each Open, because SqlConnection rejects both
    /// while it is open.
    /// </summary>
    private SqlConnection cn = new SqlConnection();
    /// <summary>
    /// This field is not kept across postbacks, so Page_Load reads it from session on every request
    /// before any handler runs.
    /// </summary>
    private int user_id;
    SqlDataAdapter adt;
    DataTable dt;
    /// <summary>
    /// Holds, as text, the id that the insert procedure returns. The stage inserts then pass it to
    /// an Int parameter.
    /// </summary>
    String PID = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["Admin"] == null || Session["User_id"] == null)//It is Check for Session TimeOut
        {
            // Redirect ends the request, so the session parsing below never runs without a
            // session.
            Response.Redirect("~/index.aspx");

        }
        if (!IsPostBack)
        {
            user_id = Int32.Parse(Session["User_id"].ToString());
        }

        // The panel is hidden on every request and only BindGrid2 shows it again, so the grid
        // appears only after Show, paging or a delete.
        Panel2.Visible = false;
        user_id = Int32.Parse(Session["User_id"].ToString());
    }
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            lbl_no_search.Text = "";
            // The button text is the mode switch: "Submit" inserts a new principal, and "Update"
            // rewrites the one whose id edit_Click put in hf_edit.
            if (btnSubmit.Text == "Submit")
            {
                cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
                SqlCommand cmd = new SqlCommand("sp_Principal_Mastrer_inasert", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Principal_Name", System.Data.SqlDbType.VarChar).Value = txtprinc.Text;
                cmd.Parameters.Add("@Princ_Address", System.Data.SqlDbType.VarChar).Value = txtAddress.Text;
                cmd.Parameters.Add("@Products", System.Data.SqlDbType.VarChar).Value = txtproduct.Text;
                cmd.Parameters.Add("@Payment_term", System.Data.SqlDbType.VarChar).Value = txtpterms.Text;
                cmd.Parameters.Add("@Delivery_period", System.Data.SqlDbType.VarChar).Value = txtdelivery.Text;
                cmd.Parameters.Add("@user_id", System.Data.SqlDbType.Int).Value =user_id;
                // The procedure hands back the new principal id through this output parameter,
                // which is read into PID after the call.
                cmd.Parameters.Add("@result", System.Data.SqlDbType.BigInt).Direction = System.Data.ParameterDirection.Output;
                try
                {
                    cn.Open();
                    cmd.ExecuteNonQuery();
                    // The id is read only after ExecuteNonQuery returns, and every stage insert
                    // below needs it, so they must follow this call.
                    PID = cmd.Parameters["@result"].Value.ToString();
                    cn.Close();
                    //by default
                    string stg = "";
                    // Every new principal gets these stage ids whether or not any box is checked.
                    // The delete in the update path repeats the same list so that these ids are
                    // never pruned. None of them has an icon in RowDataBound.
                    string stg_id = "1,2,3,4,5,6,7,8,9,11,12,13,19";
                    string[] stage_ids = stg_id.Split(',');
                    foreach (string s in stage_ids)
                    {
                        stg = s;
                        // Close comes first because the previous iteration leaves the connection
                        // open, and both setting ConnectionString and calling Open throw on an
                        // open SqlConnection.
                        cn.Close();
                        cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
                        SqlCommand cmd1 = new SqlCommand("sp_Principal_Mastrer_stages_inasert", cn);
                        cmd1.CommandType = CommandType.StoredProcedure;
                        cmd1.Parameters.Add("@Princ_id", System.Data.SqlDbType.Int).Value = PID;
                        cmd1.Parameters.Add("@stages_id", System.Data.SqlDbType.VarChar).Value = stg;
                        cmd1.Parameters.Add("@user_id", System.Data.SqlDbType.Int).Value = user_id;
                        // A failed stage insert is logged and ends the insert, which then shows
                        // its failure instead of the success text.
                        try
                        {
                            cn.Open();
                            cmd1.ExecuteNonQuery();

                        }
                        catch (Exception ee)
                        {
                            ErrorLog.write(ee);
                            throw;
                        }
                    }
                    //for checkbox

                    string stage = "";
                    string maincheck = "";
                    // Each checked box adds a further stage row through the same procedure, one
                    // call per box. A failure rethrows just as it does in the default loop.
                    foreach (ListItem listItem in CheckBoxList1.Items)
                    {
                        if (listItem.Selected)
                        {
                            stage = listItem.Value;
                            maincheck = maincheck + listItem.Value + ",";
                            cn.Close();
                            cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
                            SqlCommand cmd1 = new SqlCommand("sp_Principal_Mastrer_stages_inasert", cn);
                            cmd1.CommandType = CommandType.StoredProcedure;
                            cmd1.Parameters.Add("@Princ_id", System.Data.SqlDbType.Int).Value = PID;
                            cmd1.Parameters.Add("@stages_id", System.Data.SqlDbType.VarChar).Value = stage;
                            cmd1.Parameters.Add("@user_id", System.Data.SqlDbType.Int).Value = user_id;
                            try
                            {
                                cn.Open();
                                cmd1.ExecuteNonQuery();

                            }
                            catch (Exception ee)
                            {
                                ErrorLog.write(ee);
                                throw;
                            }
                        }
                    }
                    cn.Close();
                }
                catch (Exception ee)
                {
                    // Any failure in the master insert or in a stage insert ends here: it is
                    // logged, the connection is closed and the failure text is shown. The form
                    // stays filled because Clear is skipped.
                    ErrorLog.write(ee);
                    cn.Close();
                    lblInsert.Visible = true;
                    lblInsert.Text = "Record not inserted";
                    return;
                }
                lblInsert.Visible = true;
                lblInsert.Text = "Record inserted successfully";
                // Clear runs only on success, so after a failure the user can correct the values
                // and resubmit them.
                Clear();
            }
            else if (btnSubmit.Text == "Update")
            {
                try
                {
                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["Project_monitorConnectionString"].ConnectionString;
                    SqlCommand cmd = new SqlCommand("sp_Principal_Mastrer_update", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Principal_Name", System.Data.SqlDbType.VarChar).Value = txtprinc.Text;
                    cmd.Parameters.Add("@Princ_Address", System.Data.SqlDbType.VarChar).Value = txtAddress.Text;
                    cmd.Parameters.Add("@Products", System.Data.SqlDbType.VarChar).Value = txtproduct.Text;
                    cmd.Parameters.Add("@Payment_term", System.Data.SqlDbType.VarChar).Value = txtpterms.Text;
                    cmd.Parameters.Add("@Delivery_period", System.Data.SqlDbType.VarChar).Value = txtdelivery.Text;
                    cmd.Parameters.Add("@user_id", System.Data.SqlDbType.Int).Value = user_id;
                    // hf_edit carries the principal id chosen in edit_Click across the postback to
                    // this update.
                    cmd.Parameters.Add("@prince_id", System.Data.SqlDbType.Int).Value = hf_edit.Value;
                    try
                    {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                        cn.Close();

                        StringBuilder strStage = new StringBuilder();
                        // Collects the values of the checked boxes in list order. Each value gets
                        // a stage update call and is appended to strStage; for example, 10 and 14
                        // give "10,14," until the trailing comma is trimmed.
                        List<string> Listvalues = (from ListItem n in CheckBoxList1.Items where n.Selected select n.Value).ToList();

                        foreach (string Checkvalues in Listvalues)
                        {

                            cn.Close();
                            strStage.Append(Checkvalues + ",");
                            cmd = new SqlCommand("sp_Principal_Mastrer_stages_update", cn);
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@Princ_id", System.Data.SqlDbType.Int).Value = hf_edit.Value;
                            cmd.Parameters.Add("@stages_id", System.Data.SqlDbType.VarChar).Value = Checkvalues;
                            cmd.Parameters.Add("@user_id", System.Data.SqlDbType.Int).Value = user_id;

                            cn.Open();
                            cmd.ExecuteNonQuery();
                            cn.Close();
                        }

                        string str = strStage.ToString().TrimEnd(',');
                        int princId;
                        int stageId;
                        // The delete runs only when at least one box is checked and every piece
                        // parses as an integer. With nothing checked, the stored stages are left
                        // unchanged.
                        if (str != "" && Int32.TryParse(hf_edit.Value, out princId) && str.Split(',').All(v => Int32.TryParse(v, out stageId)))
                        {
                            // This removes every stage of this principal and user whose id is not
                            // among the checked values or the default ids every principal gets on
                            // insert. Example: with 10 and 14 checked, stage 24 is deleted.
                            str = "1,2,3,4,5,6,7,8,9,11,12,13,19," + str;
                            string deleteSql = "delete from Monitoring_Stages_id where Princ_id=" + princId + "" + " and stages_id not in(" + str + ")" + " and user_id=" + user_id + "";
                            dbconnect.ExecuteNonQuery(deleteSql);
                        }

                    }
                    catch (Exception ee)
                    {
                        // Failures in the master update or the stage calls show the failure text.
                        // The form and the "Update" mode are both kept for a retry.
                        ErrorLog.write(ee);
                        cn.Close();
                        lblInsert.Visible = true;
                        lblInsert.Text = "Record not updated";
                        return;
                    }
                    lblInsert.Visible = true;
                    lblInsert.Text = "Record updated successfully";
                    Clear();
                    // Returns the page to insert mode. hf_edit keeps the old id, but it is only
                    // read in update mode and the next edit overwrites it.
                    btnSubmit.Text = "Submit";
                    

                }
                catch (Exception ee)
                {
                    // This outer catch only logs, so a failure before the inner try, such as a
                    // missing connection string, shows no message to the user.
                    ErrorLog.write(ee);
                }
            }
        }
        catch (Exception exception)
        {
            ErrorLog.write(exception);
        }
    }

    /// <summary>
    /// Loads all principals of the current user into the grid. It shows the panel with a record
    /// count, or hides the panel and reports that none were found. The show button, paging and a
    /// delete each call it, and each call queries afresh.
    /// </summary>
    protected void BindGrid2()
    {
        try
        {
     
            DataTable dt1 = dbconnect.getData("select Prince_id,Principal_Name,Princ_Address,Products,Payment_term,Delivery_period from principal_Master where user_id=" + user_id + "");
            if (dt1.Rows.Count > 0)
            {
                Panel2.Visible = true;
                Gr_Principal_Master.DataSource = dt1;
                Gr_Principal_Master.DataBind();
                lbl_no_search.Text = dt1.Rows.Count + " records found!!";
            }
            else
            {
                Panel2.Visible = false;
                lbl_no_search.Text = " No records found!!";
            }
        }
        catch (Exception ee)
        {
            ErrorLog.write(ee);
        }
    }
    protected void Gr_Principal_Master_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // GridView paging needs the new index set and the data bound again. BindGrid2 also shows
        // Panel2 again, which Page_Load hid.
        Gr_Principal_Master.PageIndex = e.NewPageIndex;
        BindGrid2();
    }
    /// <summary>
    /// Runs once per bound row and queries that row's stored stage ids to set thirteen optional
    /// icons. Each icon matches one stage id; the ids in the default insert list have no icon.
    /// </summary>
    protected void Gr_Principal_Master_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // One flag per icon, set to 1 once its stage id appears, so that later
                // non-matching rows do not hide the icon again. Example: for ids 1, 10 and 5, ord
                // is hidden on 1, shown on 10 and stays shown on 5.
                int b = 0;
                int c = 0;
                int d = 0;
                int f = 0;
                int g = 0;
                int h = 0;
                int j = 0;
                int l = 0;
                int m = 0;
                int p = 0;
                int q = 0;
                int r = 0;
                int s = 0;

                Label lbl_prince = (Label)e.Row.FindControl("lblprince");
                Image c_form = (Image)e.Row.FindControl("lblprEC");
                Image drw = (Image)e.Row.FindControl("lblprdraw");
                Image commi = (Image)e.Row.FindControl("lblprcommiss");
                Image bw = (Image)e.Row.FindControl("lblprbaltow");
                Image man = (Image)e.Row.FindControl("lblprManu");
                Image cf = (Image)e.Row.FindControl("lblprCForm");
                Image cfnot = (Image)e.Row.FindControl("lblprCFormNot");
                Image ord = (Image)e.Row.FindControl("lblprOAPI");
                Image ins = (Image)e.Row.FindControl("lblprInstall");
                Image ubr = (Image)e.Row.FindControl("lblprIBR");
                Image oa = (Image)e.Row.FindControl("lblprOA");
                Image spk = (Image)e.Row.FindControl("lblprunitrecip");
                Image ssrv = (Image)e.Row.FindControl("lblprcommiActiv");

                int princId;
                // If the label does not hold an integer, the handler ends and all icons keep their
                // markup defaults. The same happens when the query returns no rows.
                if (!Int32.TryParse(lbl_prince.Text, out princId))
                    return;
                string statm = "select stages_id  from Monitoring_stages_id  where princ_id=" + princId + " and user_id=" + user_id + "";
                dt = dbconnect.getData(statm);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string stags = dr["stages_id"].ToString();
                        if (stags == "10")
                        {
                            ord.Visible = true;
                            b = 1;
                        }
                        else if (b == 0)
                        {
                            ord.Visible = false;
                        }
                        if (stags == "14")
                        {
                            bw.Visible = true;
                            c = 1;
                        }
                        else if (c == 0)
                        {
                            bw.Visible = false;
                        }

                        if (stags == "15")
                        {
                            spk.Visible = true;
                            d = 1;
                        }
                        else if (d == 0)
                        {
                            spk.Visible = false;
                        }

                        if (stags == "16")
                        {
                            ins.Visible = true;
                            f = 1;
                        }
                        else if (f == 0)
                        {
                            ins.Visible = false;
                        }
                        if (stags == "17")
                        {
                            cf.Visible = true;
                            g = 1;
                        }
                        else if (g == 0)
                        {
                            cf.Visible = false;
                        }
                        if (stags == "18")
                        {
                            cfnot.Visible = true;
                            h = 1;
                        }
                        else if (h == 0)
                        {
                            cfnot.Visible = false;
                        }

                        if (stags == "20")
                        {
                            man.Visible = true;
                            j = 1;
                        }
                        else if (j == 0)
                        {
                            man.Visible = false;
                        }
                        if (stags == "21")
                        {
                            commi.Visible = true;
                            l = 1;
                        }
                        else if (l == 0)
                        {
                            commi.Visible = false;
                        }
                        if (stags == "22")
                        {
                            ssrv.Visible = true;
                            m = 1;
                        }
                        else if (m == 0)
                        {
                            ssrv.Visible = false;
                        }


                        if (stags == "23")
                        {
                            c_form.Visible = true;
                            p = 1;
                        }
                        else if (p == 0)
                        {
                            c_form.Visible = false;
                        }
                        if (stags == "24")
                        {
                            drw.Visible = true;
                            q = 1;
                        }
                        else if (q == 0)
                        {
                            drw.Visible = false;
                        }
                        if (stags == "25")
                        {
                            ubr.Visible = true;
                            r = 1;
                        }
                        else if (r == 0)
                        {
                            ubr.Visible = false;
                        }
                        if (stags == "26")
                        {
                            oa.Visible = true;
                            s = 1;
                        }
                        else if (s == 0)
                        {
                            oa.Visible = false;
                        }
                    }
                }
              
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Shows the grid and clears any insert, update or delete message left from an earlier action.
    /// </summary>
    protected void btnshow_Click(object sender, EventArgs e)
    {
        try
        {
            BindGrid2();
            lblInsert.Text = "";
        }
        catch (Exception ee)
        {
            ErrorLog.write(ee);
        }
     
    }
    /// <summary>
    /// Empties the text boxes and the checkbox selections. hf_edit and the button text are left for
    /// the callers to manage.
    /// </summary>
    void Clear()
    {
        txtprinc.Text = "";
        txtAddress.Text = "";
        txtpterms.Text = "";
        txtdelivery.Text = "";
        txtproduct.Text = "";

        CheckBoxList1.ClearSelection();
    }

    /// <summary>
    /// Loads one principal into the form for editing. The link's CommandArgument holds the
    /// principal id, which is stored in hf_edit before parsing so the next Update click can target
    /// it.
    /// </summary>
    protected void edit_Click(object sender, EventArgs e)
    {
        try
        {

            LinkButton lnk = (LinkButton)sender;
            string id = lnk.CommandArgument;
            hf_edit.Value = id;
            int princeId;
            if (!Int32.TryParse(id, out princeId))
                return;
            // The query filters by user as well as by id. When no row matches, Rows[0] throws, the
            // catch logs it and the button keeps its current text.
            DataTable dt = dbconnect.getData(("select Prince_id,Principal_Name,Princ_Address,Products,Payment_term,Delivery_period from principal_Master where user_id=" + user_id + " and prince_id=" + princeId + ""));
            string prince_id = dt.Rows[0]["Prince_id"].ToString();
            string princ = dt.Rows[0]["Principal_Name"].ToString();
            string addr = dt.Rows[0]["Princ_Address"].ToString();
            string prder = dt.Rows[0]["Products"].ToString();
            string pterm = dt.Rows[0]["Payment_term"].ToString();
            string pdev = dt.Rows[0]["Delivery_period"].ToString();

            txtAddress.Text = addr;
            txtdelivery.Text = pdev;
            txtprinc.Text = princ;
            txtproduct.Text = prder;
            txtpterms.Text = pterm;

            DataTable dt1 = dbconnect.getData("select stages_id from Monitoring_stages_id where user_id=" + user_id + " and Princ_id ="+prince_id+"");
            // Clears ticks left from an earlier edit or insert before selecting the boxes that
            // match the stored stage ids.
            CheckBoxList1.ClearSelection();
            foreach (DataRow dr in dt1.Rows)
            {
                string stge = dr["stages_id"].ToString();
                for (int i = 0; i < CheckBoxList1.Items.Count; i++)
                {
                    if (stge.Contains(CheckBoxList1.Items[i].Value))
                    {
                        CheckBoxList1.Items[i].Selected = true;
                    }
                }
            }
            // Switches the next btnSubmit click into the update branch.
            btnSubmit.Text = "Update";
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Deletes a principal and its stages, but only when no row in Add_Customer_PO_Details refers
    /// to it. The id is read from the lblprince label of the row that holds the clicked link.
    /// </summary>
    protected void DeleteCustomer(object sender, EventArgs e)
    {
        try
        {
            LinkButton lnk = (LinkButton)sender;
            GridViewRow row = (GridViewRow)lnk.NamingContainer;
            Label lbl_prince = (Label)row.FindControl("lblprince");
            int princId;
            if (!Int32.TryParse(lbl_prince.Text, out princId))
                return;
            // A COUNT without GROUP BY returns exactly one row, so the check below compares the
            // text of that count with "0".
            DataTable dt = dbconnect.getData("select count (prince_id) from Add_Customer_PO_Details where prince_id=" + princId + "");
            if (dt.Rows.Count > 0)
            {
                string str = dt.Rows[0][0].ToString();
                if (str == "0")
                {

                    // Runs as one batch. The stage rows go first, guarded by exists so they are
                    // removed only when the principal belongs to this user; the master row for the
                    // same user goes second.
                    StringBuilder strMonitoringStage = new StringBuilder("delete from  Monitoring_stages_id where  Princ_id=" + princId + " and exists (select 1 from Principal_Master where prince_id=" + princId + " and user_id=" + user_id + ") ; delete  from Principal_Master  where prince_id=" + princId + " and user_id=" + user_id + " ");
                
                    dbconnect.ExecuteNonQuery(strMonitoringStage.ToString());

                    lblInsert.Visible = true;
                    lblInsert.Text = "Record deleted successfully";
                    // Rebinding refreshes the grid without the deleted row and updates the count.
                    BindGrid2();
                }
                else
                {
                    lblInsert.Text = "Data already Exist in Customer order";
                }

            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

    }
}
