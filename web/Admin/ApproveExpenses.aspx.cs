/*
 * Lets an admin approve expenses that employees have submitted, all scoped to the logged-in user
 * id. It lists employees with pending rows, shows the chosen employee's pending rows, marks the
 * ticked rows approved, then rolls the approved totals into that employee's latest advance record.
 * Fields reset on every request, so the chosen employee id lives in ViewState and Page_Load
 * restores it before any click handler runs.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;
using System.Data.OleDb;

public partial class Admin_ApproveExpenses : System.Web.UI.Page
{
    int Rowid;
    int EID;
    double FinalTotal;
    int user_id;
    protected void Page_Load(object sender, EventArgs e)
    {
        lblInsertApprove.Text = "";
        lblremaining.Text = "";
        // Both session keys are needed; without either, the redirect ends the request before
        // Int32.Parse can see a null.
        if(Session["Admin"]==null||Session["User_id"]==null)
        {
            Response.Redirect("~/index.aspx");
        }
        if (!IsPostBack)
        {
        user_id = Int32.Parse(Session["User_id"].ToString());

            DataTable dt;
            // Returns distinct name and id pairs for employees with rows sent (SentFlag=1) but not
            // yet approved; on an empty result the grid is left unbound.
            dt = dbconnect.getData("select distinct(e.EName),a.EmpID from EmployeeMaster e,AddExpenses a  where e.EID=a.EmpID and SentFlag=1 and ApproveExpenses=0 and e.user_id=" + user_id);

            if (dt.Rows.Count > 0)
            {
                GridView1.DataSource = dt;
                GridView1.DataBind();
            }
        }
        // Parsed again on every request because fields do not survive postbacks, while the parse
        // above runs only on first load.
        user_id = Int32.Parse(Session["User_id"].ToString());
        // Until an employee is clicked, EID stays 0.
        if (ViewState["EID"] != null)
            EID = (int)ViewState["EID"];

    }
    protected void lnkEName_Click(object sender, EventArgs e)
    {
        LinkButton link = (LinkButton)sender;
        GridViewRow row = (GridViewRow)link.NamingContainer;

        if (row != null)
        {
            int RowIndex = row.RowIndex;
            // The employee id comes from the hidden label in the clicked row, not from the row
            // index.
            EID = Convert.ToInt32(((Label)row.FindControl("lblEID")).Text);
            ViewState["EID"] = EID;
        
        }
        bindgrid(Rowid, EID);
        Panel4.Visible = true;
    }

    private void bindgrid(int Rowid, int EID)
    {
        try
        {
            DataTable dt;
            // Only pending rows are selected, so rows approved earlier drop out on rebinding;
            // style 105 formats the date as dd-mm-yyyy.
            dt = dbconnect.getData("select Rowid,(select CONVERT(CHAR(10),SubmittedDate,105)) as SubmittedDate,TA,DA,Lodging,Others,Total,TANarration,OtherNarration from AddExpenses where EmpID='" + EID + "' and SentFlag=1 and ApproveExpenses=0 and user_id=" + user_id);

            if (dt.Rows.Count > 0)
            {
                GridView2.DataSource = dt;
                GridView2.DataBind();
               
            }

            else
            {
                lblremaining.Text = "No records found";
            }
        }

        catch (Exception ex)
        {
            ErrorLog.write(ex);

        }
    }

    protected void btnApprove_Click(object sender, EventArgs e)
    {

        string Row = "";
        string Sanctioned, Total;
        int AdvanceID;
        DateTime TillDate;
        string TotalExpenses = "";
        string AssignAdvance,Sanctionedex;
        double Balance;
        double Fsanc = 0;
        try
        {
            // Summed before any update, so the figure covers every pending row, ticked or not.
            TotalExpenses = dbconnect.ExecScal("select sum(Total) from AddExpenses where EmpID='" + EID + "' and SentFlag=1 and ApproveExpenses=0 and user_id=" + user_id);

            foreach (GridViewRow row1 in GridView2.Rows)
            {
                CheckBox chk_all = (CheckBox)row1.Cells[1].FindControl("chk_all");
                if (chk_all.Checked)
                {
                    Row = ((Label)row1.FindControl("lblRowid")).Text;
                    // Row keeps the last approved id, and after the loop it tells whether anything
                    // was ticked at all.
                    dbconnect.ExecuteNonQuery("update AddExpenses set ApproveExpenses=1 where Rowid='" + Row.Replace("'", "''") + "' and user_id=" + user_id);
                    lblInsertApprove.Text = "Approved successfully";

                    Total = ((Label)row1.FindControl("lblTotal")).Text;

                    // A blank total is skipped; ticked totals of 150 and 250 give FinalTotal 400.
                    if(Total!="")
                    FinalTotal += Convert.ToDouble(Total);
                }
            }

            if (Row == "")
            {
                lblInsertApprove.Text = "Please select Expenses to Approve";
            }


            else
            {
                bindgrid(Rowid, EID);
                DataTable dt1;
                // Picks the advance with the latest AssignedDate for this employee.
                dt1 = dbconnect.getData("select AdvanceID,AssignAdvance from AssignAdvance where EmpID='" + EID + "' and AssignedDate=(select max(AssignedDate) from AssignAdvance where EmpID='" + EID + "' and user_id=" + user_id + ") and user_id=" + user_id);

                if (dt1.Rows.Count > 0)
                {
                    AdvanceID = (Convert.ToInt32(dt1.Rows[0][0].ToString()));
                    AssignAdvance = (dt1.Rows[0][1].ToString());


                    Sanctionedex = dbconnect.ExecScal("select Sanctioned from AssignAdvance where AdvanceID='" + AdvanceID + "' and user_id=" + user_id);
                    if (Sanctionedex != "")
                    {
                        Fsanc = Convert.ToDouble(Sanctionedex);
                    }
                    // Adding the earlier sanctioned amount makes Sanctioned cumulative: advance
                    // 1000, earlier 300, now 400 gives FinalTotal 700 and Balance 300.
                    FinalTotal += Fsanc;

                    Balance = Convert.ToDouble(AssignAdvance) - (FinalTotal);

                    // TillDate is the latest assigned date, written in the sortable "s" format.
                    TillDate = Convert.ToDateTime(dbconnect.ExecScal("select max(AssignedDate) from AssignAdvance where EmpID='" + EID + "' and user_id=" + user_id));

                    dbconnect.ExecuteNonQuery("update AssignAdvance set TotalExpenses='" + TotalExpenses + "',TillDate='" + TillDate.ToString("s") + "',Sanctioned='" + FinalTotal + "',Balance='" + Balance + "' where AdvanceID='" + AdvanceID + "' and user_id=" + user_id);
                    // Cleared so that no later use in the same request starts from this sum.
                    FinalTotal = 0;
                }
            }
           
        }

        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    protected void btnShow_Click(object sender, EventArgs e)
    {
        try
        {
            DataTable dt;
            // Shows the expense heads with their limits and hides the pending-rows panel in their
            // place.
            dt = dbconnect.getData("select Rowid,Head,Grade,AreaType,limit from ExpenseMaster where user_id=" + user_id);

            if (dt.Rows.Count > 0)
            {
                GridView3.DataSource = dt;
                GridView3.DataBind();
                Panel2.Visible = true;
                Panel4.Visible = false;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);

        }
    }
}
