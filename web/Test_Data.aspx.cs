/*
 * Offers two maintenance buttons. The first passes the text typed in TextBox1 to
 * find_main_stage_percentages and then clears the box. The second recomputes every sub-sub-stage's
 * percentage as the sum of its Work_progress progress_percentages, issuing one UPDATE per row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public partial class Test_Data : System.Web.UI.Page
{
    CalculateprojectPercentages cp = new CalculateprojectPercentages();
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        cp.find_main_stage_percentages(TextBox1.Text);
        TextBox1.Text = "";
    }
protected void Button2_Click(object sender, EventArgs e)
    {
        try
        {
            DataTable dtproject = dbconnect.getData("select subsubstage_id from Project_sub_sub_stage");
            if (dtproject.Rows.Count > 0)
            {
                string subsubid = "";
                foreach (DataRow dr1 in dtproject.Rows)
                {
                    subsubid = dr1["subsubstage_id"].ToString();
                    // A sub-sub-stage with no Work_progress rows gets a NULL percentage, because
                    // SUM over no rows yields NULL rather than 0.
                    dbconnect.ExecuteNonQuery("update Project_sub_sub_stage set subsubstage_percentages=(select sum(progress_percentages) from Work_progress where subsubstage_id=" + subsubid+ ") where subsubstage_id=" + subsubid);
                }
            }


        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        





    }
}
