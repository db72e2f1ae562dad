/*
 * Lets the signed-in user pick one of their principals and then see that principal's active
 * customer purchase-order rows in Gr_PO_Details. Choosing a principal first reads which monitoring
 * stages are set for it and shows or hides the grid columns tied to those stages. Only then are
 * the rows bound, so the column layout fits the principal before data arrives. The principal list
 * is filled once, on first load. A static web method returns a principal's details as DataSet XML
 * when the caller's user id matches the session.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;

public partial class html_closed_principal_monitoringstages : System.Web.UI.Page
{

    /// <summary>
    /// Set on every request, postbacks included, because the selection handler and BindGrid2 read
    /// it and a field does not survive between requests.
    /// </summary>
    int user_id;
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                if (Session["Admin"] == null || Session["User_id"] == null)
                {
                    Response.Redirect("~/index.aspx");
                }
             
                user_id = int.Parse(Session["User_id"].ToString());
                BindPrincipal();

            }
          
               user_id = int.Parse(Session["User_id"].ToString());
        }
        catch(Exception exc)
        {
            ErrorLog.write(exc);
        }
    }
   
    /// <summary>
    /// Binds the active (Status=1) purchase-order rows of the user for the selected principal,
    /// joined to principal and client names, with showdate formatted by the database function
    /// ufsFormat. The label puts the row count in front of its text, so 3 rows give "3record
    /// found!!!!"; with no rows the grid is hidden.
    /// </summary>
    protected void BindGrid2()
    {
        try
        {
            DataTable dt2 = new DataTable();
            SqlDataAdapter sqlda = new SqlDataAdapter("select p.Principal_Name,c.CName as CrName,(SELECT [dbo].[ufsFormat] (ac.Date, 'dd Mmm yyyy')) as showdate ,ac.* from  Add_Customer_PO_Details ac inner join principal_Master p on p.Prince_id=ac.prince_id inner join ClientMaster c on c.CID=ac.Cust_id  where ac.user_id=" + user_id + " and Status=1 and p.Prince_id= @prince_id", dbconnect.getConnection());
            sqlda.SelectCommand.Parameters.AddWithValue("@prince_id", ddl_PrincipalName.SelectedValue);
            sqlda.Fill(dt2);
            if (dt2.Rows.Count > 0)
            {
                Gr_PO_Details.DataSource = dt2;
                Gr_PO_Details.DataBind();
                lbl_no_search.Text = dt2.Rows.Count + "record found!!!!";
                Gr_PO_Details.Visible = true;
                
                


            }
            else
            {
                lbl_no_search.Text = " No records found!!";
                Gr_PO_Details.Visible = false;
            }
        }
        catch (Exception exc)
        {
            ErrorLog.write(exc);
        }
    }


    /// <summary>
    /// Fills ddl_PrincipalName with the user's principals, prince_id as value and Principal_Name as
    /// text, after clearing it and putting "-Select-" at index 0.
    /// </summary>
    protected void BindPrincipal()
    {
        ddl_PrincipalName.Items.Insert(0, new ListItem("-Select-"));

        DataTable dt = dbconnect.getData("select prince_id,Principal_Name from Principal_Master where user_id=" +user_id);
        ddl_PrincipalName.Items.Clear();
        ddl_PrincipalName.Items.Insert(0, new ListItem("-Select-"));
        if (dt.Rows.Count > 0)
        {
           
            ddl_PrincipalName.DataSource = dt;
            ddl_PrincipalName.DataTextField = "Principal_Name";
            ddl_PrincipalName.DataValueField = "prince_id";
            ddl_PrincipalName.DataBind();

        }

    }

    /// <summary>
    /// Returns the result of the stored procedure sp_select_principal for one principal and user as
    /// XML, naming the table Principal_Master. The table is added to the DataSet only when it has
    /// rows, and a session mismatch also returns an empty DataSet's XML. There is no try/catch
    /// here, so a failing call or a non-numeric id raises to the caller instead of being logged.
    /// </summary>
    [WebMethod]
    public static string bind_principal_colunm(string user_id,string Prince_id)
    {
        DataSet ds = new DataSet();
        SqlDataAdapter da = new SqlDataAdapter();
        DataTable dt = new DataTable();
        // Only the signed-in user's own principals.
        if (HttpContext.Current.Session["User_id"] == null || HttpContext.Current.Session["User_id"].ToString() != user_id)
        {
            return ds.GetXml();
        }
        da = new SqlDataAdapter("sp_select_principal", dbconnect.getConnection());
        da.SelectCommand.CommandType = CommandType.StoredProcedure;
        da.SelectCommand.Parameters.Add("@Prince_id", SqlDbType.Int).Value = Prince_id;
        da.SelectCommand.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;
        dt.TableName = "Principal_Master";
        da.Fill(dt);
        if (dt.Rows.Count > 0)
        {
            ds.Tables.Add(dt);
        }
        return ds.GetXml();
    }

    /// <summary>
    /// Maps each configured stage id to one grid column: 10 to 21, 14 to 17, 15 to 25, 16 to 22, 17
    /// to 19, 18 to 20, 20 to 18, 21 to 15, 22 to 16, 23 to 14, 24 to 26, 25 to 23, 26 to 24. Other
    /// ids have no effect, and columns outside this map are never touched.
    /// </summary>
    protected void ddl_PrincipalName_seelcted(object sender, EventArgs e)
    {
        try
        {
            int PO_ID = 0;
            int DP_ID = 0;
            int PL_ID = 0;
            int PR_ID = 0;
            int MD_ID = 0;
            int MR_ID = 0;
            int SMS_ID = 0;
            int CC_ID = 0;
            int TK_ID = 0;
            int IS_ID = 0;
            int MS_ID = 0;
            int CP_ID = 0;
            int CS_ID = 0;
            string sql = "select stages_id  from Monitoring_stages_id  where princ_id=@princ_id and user_id=" + user_id;
            DataTable dt2 = new DataTable();
            SqlDataAdapter sqlda = new SqlDataAdapter(sql, dbconnect.getConnection());
            sqlda.SelectCommand.Parameters.AddWithValue("@princ_id", ddl_PrincipalName.SelectedValue);
            sqlda.Fill(dt2);
            // With no stage rows, the loop is skipped and every column keeps the visibility it
            // already had.
            if (dt2.Rows.Count > 0)
            {
                // Each row shows its own stage's column and hides every other mapped column whose
                // flag is still 0; a flag set to 1 keeps its column shown for the rest of the
                // loop. For rows "10" then "14", row one shows 21 and hides 17, then row two shows
                // 17, and 21 stays shown because PO_ID is 1. Mapped stages missing from all rows
                // end hidden.
                foreach (DataRow frw in dt2.Rows)
                {
                    string ID = frw["stages_id"].ToString();
                    if (ID == "10")
                    {
                        Gr_PO_Details.Columns[21].Visible = true;
                        PO_ID = 1;
                    }
                    else if (PO_ID == 0)
                    {
                        Gr_PO_Details.Columns[21].Visible = false;
                    }
                    if (ID == "14")
                    {
                        Gr_PO_Details.Columns[17].Visible = true;
                        DP_ID = 1;
                    }
                    else if (DP_ID == 0)
                    {
                        Gr_PO_Details.Columns[17].Visible = false;
                    }
                    if (ID == "15")
                    {
                        Gr_PO_Details.Columns[25].Visible = true;
                        PL_ID = 1;
                    }
                    else if (PL_ID == 0)
                    {
                        Gr_PO_Details.Columns[25].Visible = false;
                    }
                    if (ID == "16")
                    {
                        Gr_PO_Details.Columns[22].Visible = true;
                        PR_ID = 1;
                    }
                    else if (PR_ID == 0)
                    {
                        Gr_PO_Details.Columns[22].Visible = false;
                    }
                    if (ID == "17")
                    {
                        Gr_PO_Details.Columns[19].Visible = true;
                        MD_ID = 1;
                    }
                    else if (MD_ID == 0)
                    {
                        Gr_PO_Details.Columns[19].Visible = false;
                    }
                    if (ID == "18")
                    {
                        Gr_PO_Details.Columns[20].Visible = true;
                        MR_ID = 1;
                    }
                    else if (MR_ID == 0)
                    {
                        Gr_PO_Details.Columns[20].Visible = false;
                    }
                    if (ID == "20")
                    {
                        Gr_PO_Details.Columns[18].Visible = true;
                        SMS_ID = 1;
                    }
                    else if (SMS_ID == 0)
                    {
                        Gr_PO_Details.Columns[18].Visible = false;
                    }
                    if (ID == "21")
                    {
                        Gr_PO_Details.Columns[15].Visible = true;
                        CC_ID = 1;
                    }
                    else if (CC_ID == 0)
                    {
                        Gr_PO_Details.Columns[15].Visible = false;
                    }
                    if (ID == "22")
                    {
                        Gr_PO_Details.Columns[16].Visible = true;
                        TK_ID = 1;
                    }
                    else if (TK_ID == 0)
                    {
                        Gr_PO_Details.Columns[16].Visible = false;
                    }
                    if (ID == "23")
                    {
                        Gr_PO_Details.Columns[14].Visible = true;
                        IS_ID = 1;
                    }
                    else if (IS_ID == 0)
                    {
                        Gr_PO_Details.Columns[14].Visible = false;
                    }
                    if (ID == "24")
                    {
                        Gr_PO_Details.Columns[26].Visible = true;
                        MS_ID = 1;
                    }
                    else if (MS_ID == 0)
                    {
                        Gr_PO_Details.Columns[26].Visible = false;
                    }
                    if (ID == "25")
                    {
                        Gr_PO_Details.Columns[23].Visible = true;
                        CP_ID = 1;
                    }
                    else if (CP_ID == 0)
                    {
                        Gr_PO_Details.Columns[23].Visible = false;
                    }
                    if (ID == "26")
                    {
                        Gr_PO_Details.Columns[24].Visible = true;
                        CS_ID = 1;
                    }
                    else if (CS_ID == 0)
                    {
                        Gr_PO_Details.Columns[24].Visible = false;
                    }

                }
            }
            // The grid is bound after column visibility is settled, and also when no stages are
            // configured.
            BindGrid2();
        }
        catch (Exception exc)
        {
            ErrorLog.write(exc);
        }
    }
}
