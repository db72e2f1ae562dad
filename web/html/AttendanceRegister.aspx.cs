/*
 * Builds and shows a month-by-day attendance register for the employees of the user held in
 * Session["User_id"], through two data paths. The Show, next and previous handlers call
 * add_data_in_attendance_table_for_selected_month to seed week-off marks into Attendence_modify,
 * then bind that table with Atten_bind. The export handler instead rebuilds a per-session scratch
 * table day by day in bind_attandance_grid and binds it through bindreport and
 * bind_attandance_grid_data, which also record per-row HF and L counts for the cell-colouring
 * handler; export_reoprt_excel then writes the grid out as an .xls download. Page_Load must run
 * first on every request, because it sets user_id and the scratch table name that the handlers
 * use.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Globalization;
using System.Drawing;

public partial class html_AttendanceRegister : System.Web.UI.Page
{
    SqlConnection cn = new SqlConnection();
    
    /// <summary>
    /// The signed-in user's numeric id, parsed again from Session["User_id"] on every request; it
    /// limits EmployeeMaster, Attendence_modify and the stored procedures to that user's employees.
    /// </summary>
    int user_id;
    /// <summary>
    /// Set in Page_Load to "TestMonthly" followed by the integer in Session["EID"], so EID 7 gives
    /// TestMonthly7; bind_attandance_grid drops and recreates a table under that name on each
    /// export.
    /// </summary>
    string TestMonthly; // the signed-in employee's own report table, so two users' reports don't mix
    /// <summary>
    /// Holds one "RowID,halfDays,leaveDays" string per scratch-table row, for example "3,2,1".
    /// bind_attandance_grid_data fills it and gv_show_attandance_reoprt_RowDataBound reads it, so
    /// both must run in the same request, because page fields start empty on every request.
    /// </summary>
    ArrayList list_count_HL_L= new ArrayList();
    /// <summary>
    /// The distinct EIDs read in bind_attandance_grid. The employee at position 0 is the first one
    /// processed, and only that employee's pass adds the day columns to the scratch table.
    /// </summary>
    ArrayList arr = new ArrayList();

    /// <summary>
    /// Scratch fields shared by several methods. bind_attandance_grid reassigns dt, adt and cmd
    /// many times, so none of them holds a value a caller can rely on after another method has run.
    /// </summary>
    DataTable dt;
    SqlDataAdapter adt;
    SqlCommand cmd;
    /// <summary>
    /// Month and year strings carried between methods within one request: bind_attandance_grid and
    /// btnexport_Click set them, and export_reoprt_excel passes them to Atten_bind.
    /// </summary>
    string Month1, Year1;
    /// <summary>
    /// Counts how many times the weekday named in a 1st/2nd week-off setting has been seen for the
    /// current employee; it is reset to zero at the start of each employee's month.
    /// </summary>
    int week_count;


    /// <summary>
    /// Runs before every handler. On the first GET it fills the year list and seeds the hidden
    /// month and year fields; on every request it checks the session and recomputes user_id and
    /// TestMonthly, which the handlers rely on.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Response.Redirect with one argument ends the request, so the int.Parse below is
            // reached only when both session keys are present.
            if (Session["Admin"] == null || Session["User_id"] == null)
            {
                Response.Redirect("~/index.aspx");
            }

            user_id = int.Parse(Session["User_id"].ToString());

            // The placeholder sits at index 0. btn_show_reoprt_attandance_Click compares against
            // this exact text to detect that no year was chosen.
            ddlYear.Items.Insert(0, "-Select Year-");

            int prsntyr, h = 10;
            // i runs from 0 to 10, so the list holds the current year followed by the ten years
            // before it: eleven years in descending order.
            for (int i = 0; i <= h; i++)
            {

                DateTime myDate1 = DateTime.Now;
                prsntyr = myDate1.Year - i;
                ddlYear.Items.Add(new ListItem(prsntyr.ToString(), prsntyr.ToString()));
            }

            hfpageload.Value = "Yes";
            string month_no, year;
            DateTime myDate = DateTime.Now;
            month_no = Convert.ToString(myDate.Month);
            year = Convert.ToString(DateTime.Now.Year);
            // The hidden fields carry the displayed month and year across postbacks;
            // btn_next_Click, btn_previus_Click and the extra header row built in RowCreated all
            // read them. The month is stored without a leading zero, for example "3", which is the
            // form find_month expects.
            hf_year.Value = year;
            hf_month_no.Value = month_no;
        }
        // Repeated outside the IsPostBack block so that postbacks are also redirected once the
        // session has expired.
        if (Session["Admin"] == null || Session["User_id"] == null)
        {
            Response.Redirect("~/index.aspx");
        }
        user_id = int.Parse(Session["User_id"].ToString());
        // int.Parse requires Session["EID"] to hold an integer; a missing key makes ToString throw
        // before any handler runs.
        TestMonthly = "TestMonthly" + int.Parse(Session["EID"].ToString());
        // Exposed to client script, which passes it back to bind_Attendance_list; that web method
        // rejects any value that differs from the session's User_id.
        hf_user_id.Value = user_id.ToString();

    }

    /// <summary>
    /// Maps "1" to "12" to English month names by exact string match; any other input, including
    /// "01" or null, returns an empty string. The header row and btn_next_Click depend on the
    /// unpadded form kept in hf_month_no.
    /// </summary>
    public string find_month(string monthnumber)
    {
        string current_month = "";

        if (monthnumber == "1")
        {
            current_month = "January";
        }
        else if (monthnumber == "2")
        {
            current_month = "February";
        }
        else if (monthnumber == "3")
        {
            current_month = "March";
        }
        else if (monthnumber == "4")
        {
            current_month = "April";
        }
        else if (monthnumber == "5")
        {
            current_month = "May";
        }
        else if (monthnumber == "6")
        {
            current_month = "June";
        }
        else if (monthnumber == "7")
        {
            current_month = "July";
        }
        else if (monthnumber == "8")
        {
            current_month = "August";
        }
        else if (monthnumber == "9")
        {
            current_month = "September";
        }
        else if (monthnumber == "10")
        {
            current_month = "October";
        }
        else if (monthnumber == "11")
        {
            current_month = "November";
        }
        else if (monthnumber == "12")
        {
            current_month = "December";
        }
        return current_month;
    }
    /// <summary>
    /// Passes the chosen month and year to AttendanceMaster.aspx through the session keys Month1
    /// and Year1, because the redirect drops the posted form values. DropDownList.Text returns the
    /// selected value, so if nothing was chosen the placeholder text is stored as it is.
    /// </summary>
    protected void btnShow_Click(object sender, EventArgs e)
    {
        Session["Month1"] = ddlMonth.Text;
        Session["Year1"] = ddlYear.Text;
        Response.Redirect("~/html/AttendanceMaster.aspx");
    }
   
    /// <summary>
    /// Reads every row of the scratch table and counts, by column position, the cells equal to "HF"
    /// and "L" among the first month_count + 1 columns. It appends one "RowID,halfDays,leaveDays"
    /// entry per row to list_count_HL_L before binding the table to gr_show, so any RowDataBound
    /// handler that reads the list during binding sees complete counts.
    /// </summary>
    public void bind_attandance_grid_data(GridView gr_show, int month_count)
    {
        dt = dbconnect.getData("select * from " + TestMonthly);

        int half_days = 0, leave_days = 0,row_id=0;

        foreach (DataRow row in dt.Rows)
        {
            // The counters are reset for each row. row_id is read again from RowID on every column
            // pass, so it ends up holding this row's id.
            half_days = 0; leave_days = 0;
            // i indexes columns by position. In the scratch table the first three positions are
            // RowID, EID and EName, followed by the day columns "01" onward.
            for (int i = 0; i <= month_count; i++)
            {
                row_id = int.Parse(row["RowID"].ToString());

                if (row[i].ToString() == "HF")
                {
                    half_days++;
                }

                if (row[i].ToString() == "L")
                {
                    leave_days++;
                }
            }

            // Example: RowID 3 with two HF cells and one L cell yields "3,2,1".
            string row_counts = row_id + "," + half_days + "," + leave_days;
            list_count_HL_L.Add(row_counts);
        }

        // Binding happens only after the whole list has been built, so every row's entry exists
        // before the first row is bound.
        gr_show.DataSource = dt;
        gr_show.DataBind();
    }

    /// <summary>
    /// Colours the day cells of one data row red: S and H cells in every case, and L or HF cells
    /// once running counters pass a threshold. The counters start from the row's entry in
    /// list_count_HL_L and grow from left to right across lbl01 to lbl31, so a cell's colour
    /// depends on the marks before it in the same row.
    /// </summary>
    protected void gv_show_attandance_reoprt_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        int leaves = 0;
        // A negative RowIndex means a header, footer or pager row, which has no day labels to
        // colour.
        if (e.Row.RowIndex < 0)
        {
            return;
        }
        int half_day_count = 0, count11_lebel = 0;
        string check="";


        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string[] entry_parts;
            // llb_row_id31 holds this row's RowID, which is matched against the first field of
            // each list entry.
            Label row_id_label = (Label)e.Row.FindControl("llb_row_id31");
            // The loop stops at the first entry whose id matches. If none matches, check is left
            // holding the last entry; if the list is empty, check stays "", which parses to no
            // counts below.
            foreach (string entry in list_count_HL_L)
            {
                check = entry;
                
                entry_parts = entry.Split(',');

                string entry_row_id = "";
                foreach (string part in entry_parts)
                {
                    entry_row_id = part;
                    break;
                }
                if (entry_row_id == row_id_label.Text)
                {
                    break;
                }
                
            }

            string row_id_part = "";

            // Splits the matched entry by position: the first field is the id, the next goes to
            // half_day_count and the one after to count11_lebel. Example: "5,2,3" gives
            // half_day_count 2 and count11_lebel 3, so the row starts with three prior leave
            // marks.
            string[] counts = check.Split(',');
            foreach (string c in counts)
            {
                if (row_id_part == "")
                {
                    row_id_part = c;
                }
                else if (half_day_count == 0)
                {
                    half_day_count = Convert.ToInt32(c);
                }
                else
                {
                    count11_lebel = Convert.ToInt32(c);
                } 
            }

            // Day 1. An S or H cell is red. For an L cell, the running leave count turns the cell
            // red from the second L or HF in the row; an HF cell turns red once count11_lebel
            // exceeds 2.
            Label lbl0 = (Label)e.Row.FindControl("lbl01");
            if (lbl0.Text == "S" || lbl0.Text == "H")
            {
                lbl0.ForeColor = System.Drawing.Color.Red;
            }

            // An L adds one to leaves and two to count11_lebel, one before the test and one after,
            // so an L counts double toward the total that later HF cells are tested against.
            // Trace: with count11_lebel starting at 0, an L on day 1 leaves it at 2 and day 1
            // stays uncoloured; an HF on day 2 then makes leaves 2 and count11_lebel 3, so day 2
            // turns red.
            if (lbl0.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl0.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl0.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl0.ForeColor = System.Drawing.Color.Red;
                }
            }

            // Day 2 repeats the day 1 tests, starting from the counter values day 1 left behind.
            Label lbl1 = (Label)e.Row.FindControl("lbl02");
            if (lbl1.Text == "S" || lbl1.Text == "H")
            {
                lbl1.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl1.Text == "L")
            {


                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl1.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl1.Text == "HF")
            {
                count11_lebel++;
                leaves++;
                if (count11_lebel > 2)
                {
                    lbl1.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl2 = (Label)e.Row.FindControl("lbl03");
            if (lbl2.Text == "S" || lbl2.Text == "H")
            {
                lbl2.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl2.Text == "L")
            {
                count11_lebel++;
                leaves++;
                if (leaves > 1)
                {
                    lbl2.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl2.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 1)
                {
                    lbl2.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl3 = (Label)e.Row.FindControl("lbl04");
            if (lbl3.Text == "S" || lbl3.Text == "H")
            {
                lbl3.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl3.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl3.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl3.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl3.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl4 = (Label)e.Row.FindControl("lbl05");
            if (lbl4.Text == "S" || lbl4.Text == "H")
            {
                lbl4.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl4.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl4.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl4.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl4.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl5 = (Label)e.Row.FindControl("lbl06");
            if (lbl5.Text == "S" || lbl5.Text == "H")
            {
                lbl5.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl5.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl5.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl5.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl5.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl6 = (Label)e.Row.FindControl("lbl07");
            if (lbl6.Text == "S" || lbl6.Text == "H")
            {
                lbl6.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl6.Text == "L")
            {
                leaves++;
                count11_lebel++;


                if (leaves > 1)
                {
                    lbl6.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl6.Text == "HF")
            {
                count11_lebel++;
                leaves++;
                if (count11_lebel > 2)
                {
                    lbl6.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl7 = (Label)e.Row.FindControl("lbl08");
            if (lbl7.Text == "S" || lbl7.Text == "H")
            {
                lbl7.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl7.Text == "L")
            {
                leaves++;
                if (leaves > 1)
                {
                    lbl7.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl7.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 2)
                {
                    lbl7.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl8 = (Label)e.Row.FindControl("lbl09");
            if (lbl8.Text == "S" || lbl8.Text == "H")
            {
                lbl8.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl8.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl8.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl8.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl8.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl9 = (Label)e.Row.FindControl("lbl10");
            if (lbl9.Text == "S" || lbl9.Text == "H")
            {
                lbl9.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl9.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl9.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl9.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl9.ForeColor = System.Drawing.Color.Red;
                }

            }

            Label lbl10 = (Label)e.Row.FindControl("lbl11");
            if (lbl10.Text == "S" || lbl10.Text == "H")
            {
                lbl10.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl10.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl10.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }

            else if (lbl10.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl10.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl11 = (Label)e.Row.FindControl("lbl12");
            if (lbl11.Text == "S" || lbl11.Text == "H")
            {
                lbl11.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl11.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl11.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl11.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl11.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl12 = (Label)e.Row.FindControl("lbl13");
            if (lbl12.Text == "S" || lbl12.Text == "H")
            {
                lbl12.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl12.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl12.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl12.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl12.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl13 = (Label)e.Row.FindControl("lbl14");
            if (lbl13.Text == "S" || lbl13.Text == "H")
            {
                lbl13.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl13.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl13.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl13.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl13.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl14 = (Label)e.Row.FindControl("lbl15");
            if (lbl14.Text == "S" || lbl14.Text == "H")
            {
                lbl14.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl14.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl14.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl14.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl14.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl15 = (Label)e.Row.FindControl("lbl16");
            if (lbl15.Text == "S" || lbl15.Text == "H")
            {
                lbl15.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl15.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl15.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl15.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl15.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl16 = (Label)e.Row.FindControl("lbl17");
            if (lbl16.Text == "S" || lbl16.Text == "H")
            {
                lbl16.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl16.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl16.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl16.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 2)
                {
                    lbl16.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl17 = (Label)e.Row.FindControl("lbl18");
            if (lbl17.Text == "S" || lbl17.Text == "H")
            {
                lbl17.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl17.Text == "L")
            {
                count11_lebel++;
                leaves++;
                if (leaves > 1)
                {
                    lbl17.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl17.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 2)
                {
                    count11_lebel++;
                    lbl17.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl18 = (Label)e.Row.FindControl("lbl19");
            if (lbl18.Text == "S" || lbl18.Text == "H")
            {
                lbl18.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl18.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl18.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl18.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 2)
                {
                    count11_lebel++;
                    lbl18.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl19 = (Label)e.Row.FindControl("lbl20");
            if (lbl19.Text == "S" || lbl19.Text == "H")
            {
                lbl19.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl19.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl19.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl19.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl19.ForeColor = System.Drawing.Color.Red;
                }
            }
            Label lbl20 = (Label)e.Row.FindControl("lbl21");
            if (lbl20.Text == "S" || lbl20.Text == "H")
            {
                lbl20.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl20.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl20.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl20.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 1)
                {
                    lbl20.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl21 = (Label)e.Row.FindControl("lbl22");
            if (lbl21.Text == "S" || lbl21.Text == "H")
            {
                lbl21.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl21.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl21.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl21.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl21.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl22 = (Label)e.Row.FindControl("lbl23");
            if (lbl22.Text == "S" || lbl22.Text == "H")
            {
                lbl22.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl22.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl22.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl22.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl22.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl23 = (Label)e.Row.FindControl("lbl24");
            if (lbl23.Text == "S" || lbl23.Text == "H")
            {
                lbl23.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl23.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl23.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl23.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl23.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl24 = (Label)e.Row.FindControl("lbl25");
            if (lbl24.Text == "S" || lbl24.Text == "H")
            {
                lbl24.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl24.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl24.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl24.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl24.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl25 = (Label)e.Row.FindControl("lbl26");
            if (lbl25.Text == "S" || lbl25.Text == "H")
            {
                lbl25.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl25.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl25.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl25.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl25.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl26 = (Label)e.Row.FindControl("lbl27");
            if (lbl26.Text == "S" || lbl26.Text == "H")
            {
                lbl26.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl26.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl26.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl26.Text == "HF")
            {
                leaves++;
                if (count11_lebel > 2)
                {
                    count11_lebel++;
                    lbl26.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl27 = (Label)e.Row.FindControl("lbl28");
            if (lbl27.Text == "S" || lbl27.Text == "H")
            {
                lbl27.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl27.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl27.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl27.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl27.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl28 = (Label)e.Row.FindControl("lbl29");
            if (lbl28.Text == "S" || lbl28.Text == "H")
            {
                lbl28.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl28.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl28.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl28.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl28.ForeColor = System.Drawing.Color.Red;
                }
            }

            Label lbl29 = (Label)e.Row.FindControl("lbl30");
            if (lbl29.Text == "S" || lbl29.Text == "H")
            {
                lbl29.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl29.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl29.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl29.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl29.ForeColor = System.Drawing.Color.Red;
                }
            }

            // lbl31 is the last day label. The counters are locals of this call, so nothing
            // carries over to the next row.
            Label lbl30 = (Label)e.Row.FindControl("lbl31");
            if (lbl30.Text == "S" || lbl30.Text == "H")
            {
                lbl30.ForeColor = System.Drawing.Color.Red;
            }

            if (lbl30.Text == "L")
            {
                leaves++;
                count11_lebel++;
                if (leaves > 1)
                {
                    lbl30.ForeColor = System.Drawing.Color.Red;
                }
                count11_lebel++;
            }
            else if (lbl30.Text == "HF")
            {
                leaves++;
                count11_lebel++;
                if (count11_lebel > 2)
                {
                    lbl30.ForeColor = System.Drawing.Color.Red;
                }
            }
        }
    }
    /// <summary>
    /// Turns the month and year strings into the number of days in that month and hands it to
    /// bind_attandance_grid_data for the scratch-table grid. Example: month "2" becomes "02", and
    /// the string year-02-01 parses to a date whose DaysInMonth is 28 or 29. Any parse failure is
    /// logged by ErrorLog.write and the grid is left as it was.
    /// </summary>
    private void bindreport(string month1, string Year1)
    {
        try
        {
            // Month1 is kept on the page so that export_reoprt_excel can rebind the same month
            // later in the request.
            this.Month1 = month1;
            // Convert.ToInt32 followed by the "00" format pads single digits, so the string takes
            // the year-MM-01 shape.
            string mtn = Convert.ToInt32(this.Month1).ToString("00");
            string bindDate = Year1 + "-" + mtn + "-" + "01";
            DateTime d = Convert.ToDateTime(bindDate);
            int monthCount = DateTime.DaysInMonth(d.Year, d.Month);
            bind_attandance_grid_data(gv_show_attandance_reoprt_31days, monthCount);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
    /// <summary>
    /// Runs only when both lists hold a real choice. It stores the choice in the hidden fields so
    /// that next/previous and the header row continue from it, makes sure Attendence_modify has
    /// rows and week-off marks for the month, binds them, and reveals the export button.
    /// </summary>
    protected void btn_show_reoprt_attandance_Click(object sender, EventArgs e)
    {
        if (ddlYear.Text != "-Select Year-" && ddlMonth.Text != "-Select Month-")
        {
            hf_year.Value = ddlYear.Text;
            hf_month_no.Value = ddlMonth.SelectedValue;
            // Builds the first day of the chosen month;
            // add_data_in_attendance_table_for_selected_month treats this day-1 value as the month
            // to seed.
            DateTime from = new DateTime(Convert.ToInt32(hf_year.Value), Convert.ToInt32(ddlMonth.SelectedValue), 1);
            add_data_in_attendance_table_for_selected_month(from, ddlYear.Text);
            Atten_bind(ddlMonth.Text, ddlYear.Text);
            //show excel button 
            btnexport.Visible = true;
        }
    }

    /// <summary>
    /// Rebuilds the scratch table TestMonthly for one month: one row per employee of the user, one
    /// varchar column per day named "01", "02" and so on, and one code per cell. Each day is
    /// resolved in order. An attendance row gives P, or HF when there is an approved half-day
    /// leave; failing that, a holiday gives H or HH; failing that, a leave gives L or HF. Week-off
    /// settings may then write S, and whatever code remains is written last. The method ends by
    /// calling bindreport.
    /// </summary>
    public void bind_attandance_grid(string month, string year)
    {
        this.Month1 = month;
        this.Year1 = year;
        string X = "";
        string type = "";
        int k3 = 0;
        try
        {
            // Dropping the table first means each call starts from an empty table with only RowID,
            // EID and EName; the day columns are added later, as the first employee's days are
            // processed.
            dbconnect.ExecuteNonQuery("drop table if exists [dbo].[" + TestMonthly + "]");

            dbconnect.ExecuteNonQuery("create table [dbo].[" + TestMonthly + "]([RowID] [int] IDENTITY(1,1) NOT NULL,[EID] [varchar](max) NULL,[EName] [varchar](max) NULL)ON [PRIMARY]");

            // Copies the user's employees into the scratch table; the identity column assigns
            // RowID in insert order.
            dbconnect.ExecuteNonQuery("insert into " + TestMonthly + "(EID,EName) select EID,EName from EmployeeMaster where user_id=" + user_id);

            string e_id1_values = "select distinct(EID) from EmployeeMaster where user_id=" + user_id;

            // The reader is drained into arr and closed before any further command is issued.
            SqlDataReader dr = dbconnect.ExecuteReader(e_id1_values);

            //to get total column number
            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    arr.Add(dr.GetSqlValue(0));
                }
                dr.Close();

                // Each employee is processed over the whole month, and every update targets the
                // row whose EID matches item.
                foreach (var item in arr)
                {
                    int mtn = Convert.ToInt32(this.Month1);
                    string month_text = mtn.ToString("00");
                    // from_date is in day/month/year form and is parsed with ParseExact and the
                    // invariant culture, so the result does not depend on the server's date
                    // settings. Example: Month1 "3" gives "01/03/" followed by Year1.
                    string from_date = "01/" + month_text + "/" + Year1;
                    // week_count restarts for each employee, so nth-weekday week-offs are counted
                    // within that employee's month.
                    week_count = 0;
                    
                    DateTime startDate = DateTime.ParseExact(from_date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);


                    int noOfDaysInMonth = DateTime.DaysInMonth(startDate.Year, startDate.Month);

                    // i is both the day number and the column name. Branches below advance i and
                    // startDate together inside the loop when they fill several days at once.
                    for (int i = 1; i <= noOfDaysInMonth; i++)
                    {
                        // k3 holds the number of days the multi-day leave branch wrote. When it is
                        // non-zero, this pass moves i and startDate on by one more day and clears
                        // it.
                        if (k3 != 0 && k3 >= 1)
                        {
                            i = i + 1;
                            startDate = startDate.AddDays(1);
                            k3 = 0;
                        }

                        // to add coloumn with date
                        // to add column while reading the first data like colomn wise  data reading
                        // and to add date at the top of the colomn is added

                        if (arr.IndexOf(item) == 0)
                        {
                            // Only the first employee's pass adds columns, so later employees
                            // update columns that already exist. i.ToString("00") gives names such
                            // as "05".
                            dbconnect.ExecuteNonQuery("alter table " + TestMonthly + " add [" + i.ToString("00") + "] varchar(100)");
                        }

                       
                            // sp_select_attandance is asked about this employee on this date; any
                            // returned row counts as attended.
                            cmd = new SqlCommand("sp_select_attandance", dbconnect.getConnection());
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@from_date", SqlDbType.DateTime).Value = startDate.ToString("yyyy-MM-dd");
                            cmd.Parameters.Add("@user_id", SqlDbType.Int).Value = user_id;
                            cmd.Parameters.Add("@emp_id", SqlDbType.Int).Value = item.ToString();

                            adt = new SqlDataAdapter(cmd);
                            DataTable dt2 = new DataTable();
                            adt.Fill(dt2);
                            if (dt2.Rows.Count > 0)
                            {
                                // An approved half-day leave in AvailLeaves for the same date and
                                // employee code turns the present mark into HF. ExecScal returns
                                // the count as text here, so it is compared with the string "0".
                                string half_count_avail = dbconnect.ExecScal("select count(RowId) from AvailLeaves where FromDate='" + startDate.ToString("yyyyMMdd") + "' and ECode='" + item.ToString() + "' and Approve='Approve' and Type='Half'");
                                if (half_count_avail == "0")
                                {
                                    foreach (DataRow dr_d in dt2.Rows)
                                    {

                                        X = "P";
                                    }
                                }
                                else
                                {
                                    X = "HF";
                                }
                            }

                            else
                            {
                                //**********************************************holiday code main start**************************************************************
                                cmd = new SqlCommand("sp_select_holiday_check", dbconnect.getConnection());
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = startDate;
                                cmd.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                                adt = new SqlDataAdapter(cmd);
                                dt = new DataTable();
                                adt.Fill(dt);
                                // With no attendance row, a holiday for the user on this date
                                // takes precedence over leave: Single gives H and Half gives HH.
                                if (dt.Rows.Count > 0)
                                {
                                    type = dt.Rows[0]["Type"].ToString();
                                    if (type == "Single")
                                    {
                                        X = "H";
                                    }
                                    else if (type == "Half")
                                    {
                                        X = "HH";
                                    }
                                    else if (type == "Multiple")
                                    {
                                        // Multiple marks a range. The TimeSpan days between
                                        // fromdate and todate set how many consecutive columns,
                                        // starting at the current day, get H, and each write
                                        // advances i and startDate. Example: a range two days long
                                        // writes H into the current column and the next one.
                                        DateTime fromdate = Convert.ToDateTime(dt.Rows[0]["fromdate"].ToString());
                                        DateTime todate = Convert.ToDateTime(dt.Rows[0]["todate"].ToString());

                                        TimeSpan dtresult = todate - fromdate;
                                        int totaldays = dtresult.Days;
                                        for (int j1 = 0; j1 < totaldays; j1++)
                                        {
                                            X = "H";
                                            dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                            X = "";
                                            startDate = startDate.AddDays(1);
                                            i = i + 1;
                                            // Columns for the days reached inside this inner loop
                                            // are added here when the first employee is processed,
                                            // because the outer loop's column step is skipped for
                                            // those days.
                                            if (arr.IndexOf(item) == 0)
                                            {
                                                dbconnect.ExecuteNonQuery("alter table " + TestMonthly + " add [" + i.ToString("00") + "] varchar(100)");
                                            }
                                        }
                                        // type is cleared here, so the common write at the bottom
                                        // of the day loop still runs for this day, using X as the
                                        // checks in between leave it.
                                        type = "";
                                    }

                                }
                                //****************************************end********************************
                                else
                                {
                                    // A leave is looked up only when there is neither attendance
                                    // nor a holiday: Single gives L and Half gives HF.
                                    cmd = new SqlCommand("sp_select_leave_check", dbconnect.getConnection());
                                    cmd.CommandType = CommandType.StoredProcedure;
                                    cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = startDate;
                                    cmd.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                                    cmd.Parameters.Add("@emp_id", SqlDbType.Int).Value = item.ToString();
                                    adt = new SqlDataAdapter(cmd);
                                    dt = new DataTable();
                                    adt.Fill(dt);
                                    if (dt.Rows.Count > 0)
                                    {
                                        type = dt.Rows[0]["Type"].ToString();
                                        if (type == "Single")
                                        {
                                            X = "L";
                                        }
                                        else if (type == "Half")
                                        {
                                            X = "HF";
                                        }
                                        else if (type == "Multiple")
                                        {
                                            DateTime fromdate1 = Convert.ToDateTime(dt.Rows[0]["fromdate"].ToString());
                                            DateTime todate1 = Convert.ToDateTime(dt.Rows[0]["todate"].ToString());
                                            // SQL DATEDIFF counts the span from the current day to
                                            // the leave's end date, so a leave that began before
                                            // the current day is marked only from here on.
                                            string sql_query = dbconnect.ExecScal("SELECT DATEDIFF(day, '" + startDate.ToString("yyyyMMdd") + "', '" + todate1.ToString("yyyyMMdd") + "') as day");
                                            int totaldays = Convert.ToInt32(sql_query);
                                            // Writes L for totaldays + 1 consecutive days,
                                            // stopping once i passes the month's last day.
                                            // Example: on day 27 of a 30-day month, with a leave
                                            // ending three days into the next month, DATEDIFF
                                            // gives 6 and the loop could run 7 times, but L goes
                                            // into days 27 to 30 only and k3 ends at 4.
                                            for (int j1 = 0; j1 < totaldays + 1; j1++)
                                            {
                                                if (i > noOfDaysInMonth)
                                                {
                                                    break;
                                                }
                                                if (i != 32)
                                                {
                                                    // The four branches for months of 31, 30, 28 and 29
                                                    // days carry out the same steps.
                                                    if (noOfDaysInMonth == 31)
                                                    {
                                                        X = "L";
                                                        dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                                        X = "";
                                                        startDate = startDate.AddDays(1);
                                                        i = i + 1;
                                                        k3 = k3 + 1;

                                                    }
                                                    else if (noOfDaysInMonth == 30)
                                                    {
                                                        X = "L";
                                                        dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                                        X = "";
                                                        startDate = startDate.AddDays(1);
                                                        i = i + 1;
                                                        k3 = k3 + 1;
                                                    }
                                                    else if (noOfDaysInMonth == 28)
                                                    {
                                                        X = "L";
                                                        dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                                        X = "";
                                                        startDate = startDate.AddDays(1);
                                                        i = i + 1;
                                                        k3 = k3 + 1;
                                                    }
                                                    else if (noOfDaysInMonth == 29)
                                                    {

                                                        X = "L";
                                                        dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                                        X = "";
                                                        startDate = startDate.AddDays(1);
                                                        i = i + 1;
                                                        k3 = k3 + 1;
                                                    }
                                                }
                                            }
                                            // type "1" tells the common write at the bottom of the
                                            // loop to skip this day, because the leave days have
                                            // already been written.
                                            type = "1";
                                        }

                                    }
                                }
                            }


                        // DayOfWeek.ToString gives the English enum name, such as "Sunday", and
                        // that is what the week-off settings are compared against.
                        string day = startDate.DayOfWeek.ToString();

                        // week off add
                        adt = new SqlDataAdapter("sp_select_holiday_setting_list", dbconnect.getConnection());
                        adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                        adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                        dt = new DataTable();
                        adt.Fill(dt);
                        // sp_select_holiday_setting_list is run again for each day of each
                        // employee. A row whose first column names this weekday writes S into
                        // column i, advances startDate and sets type "22", so the common write is
                        // skipped.
                        if (dt.Rows.Count > 0)
                        {
                            foreach (DataRow dr1 in dt.Rows)
                            {
                                string week_off_day = dr1[0].ToString();
                                if (week_off_day == day)
                                {
                                    X = "S";
                                    type = "22";

                                    // to add a sunday in loop for perticuler day like sunday
                                    dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                    X = "";
                                    startDate = startDate.AddDays(1);

                                }
                                else if (week_off_day == day)
                                {
                                    type = "22";
                                    X = "S";
                                    // to add a monday in loop for perticuler day like sunday
                                    dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                    X = "";
                                    startDate = startDate.AddDays(1);
                                }
                                else if (week_off_day == day)
                                {
                                    type = "22";
                                    X = "S";

                                    // to add a Tuesday in loop for perticuler day like sunday
                                    dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                    X = "";
                                    startDate = startDate.AddDays(1);
                                }
                                else if (week_off_day == day)
                                {
                                    type = "22";
                                    X = "S";

                                    // to add a Wednesday in loop for perticuler day like sunday
                                    dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                    X = "";
                                    startDate = startDate.AddDays(1);
                                }
                                else if (week_off_day == day)
                                {
                                    type = "22";
                                    X = "S";

                                    // to add a Thursday in loop for perticuler day like sunday
                                    dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                    X = "";
                                    startDate = startDate.AddDays(1);
                                }
                                else if (week_off_day == day)
                                {
                                    type = "22";
                                    X = "S";

                                    // to add a Friday in loop for perticuler day like sunday
                                    dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                    X = "";
                                    startDate = startDate.AddDays(1);
                                }
                                else if (week_off_day == day)
                                {
                                    type = "22";
                                    X = "S";

                                    // to add a Saturday in loop for perticuler day like sunday
                                    dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                    X = "";
                                    startDate = startDate.AddDays(1);
                                }

                            }


                        }
                        // 1,2 sat

                        adt = new SqlDataAdapter("sp_select_holiday_setting_list_1st2nd", dbconnect.getConnection());
                        adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                        adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                        dt = new DataTable();
                        adt.Fill(dt);
                        // The 1st/2nd settings give a weekday name in column 0 and a list of week
                        // numbers in column 1. Each time the weekday matches, week_count rises,
                        // and the day becomes S when that number appears in the list. Example: for
                        // Saturday with "2,4", the first Saturday gives 1 and is not marked; the
                        // second gives 2 and is marked S.
                        if (dt.Rows.Count > 0)
                        {
                            foreach (DataRow dr1 in dt.Rows)
                            {
                                string WeekOFF_name = dr1[0].ToString();
                                string WeekOFF_name1 = dr1[1].ToString();
                                if (WeekOFF_name == day)
                                {
                                    week_count++;

                                    string week_no = Convert.ToString(week_count);
                                    // Contains is a substring test on the text of column 1, so a
                                    // number is found wherever it appears in that text.
                                    if (WeekOFF_name1.Contains(week_no))
                                    {
                                        X = "S";
                                        type = "22";

                                        // to add a sunday in loop for perticuler day like sunday
                                        dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                                        X = "";
                                        startDate = startDate.AddDays(1);
                                        //weeksOFF
                                        if (WeekOFF_name == "Saturday")
                                        {
                                            // Marking a Saturday this way also clears any pending
                                            // k3 day skip.
                                            k3 = 0;
                                        }
                                    }
                                }
                            }
                        }
                        // type "1" (multi-day leave) and type "22" (week-off) mean the day has
                        // already been written; both are reset so the next day starts clean.
                        if (type == "1")
                        {
                            type = "";
                        }
                        else if (type == "22")
                        {
                            type = "";
                        }
                        else if (type != "Multiple")
                        {
                            // to add a common reading of data
                            dbconnect.ExecuteNonQuery("update " + TestMonthly + " set [" + i.ToString("00") + "]='" + X + "' where EID='" + item.ToString() + "'");
                            // X is cleared after each write, so a day that none of the checks
                            // matched is written as an empty string.
                            X = "";
                            startDate = startDate.AddDays(1);

                        }

                    }

                }
            
        }

            //**********To call the perticular function 
            bindreport(month, year);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    /// <summary>
    /// Rebuilds the scratch table for the chosen month, then streams the grid as an Excel download.
    /// Convert.ToInt32 on ddlMonth.Text throws while the month placeholder is selected; the catch
    /// logs the exception and nothing is exported.
    /// </summary>
    protected void btnexport_Click(object sender, EventArgs e)
    {
        try
        {
            // Year1 is set here as well as inside bind_attandance_grid, and export_reoprt_excel
            // reads it later in this request.
            Year1 = ddlYear.Text;
            
            string mtn = Convert.ToInt32(ddlMonth.Text).ToString("00");



            string bindDate = Year1 + "-" + mtn + "-" + "01";
            DateTime d = Convert.ToDateTime(bindDate);
            int monthCount = DateTime.DaysInMonth(d.Year, d.Month);

            bind_attandance_grid(ddlMonth.Text, ddlYear.Text);
            export_reoprt_excel(gv_show_attandance_reoprt_31days);
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }
      /// <summary>
      /// Renders gv_all_grid to HTML and sends it as an attachment named AttendanceRegister- plus
      /// the month value plus .xls, with an Excel content type. Before rendering, it rebinds the
      /// grid through Atten_bind with Month1 and Year1, so those fields must already be set in this
      /// request. Inline styles are used so the colours travel with the rendered markup.
      /// </summary>
      public void export_reoprt_excel(GridView gv_all_grid)
        {
            try
            {
                // ClearContent discards anything already buffered, so the download contains only
                // the grid markup.
                Response.ClearContent();
                Response.Buffer = true;
            Response.AddHeader("content-disposition", string.Format("attachment; filename={0}", "AttendanceRegister-" + ddlMonth.Text + ".xls"));
                Response.ContentType = "application/ms-excel";

                System.IO.StringWriter stringWrite = new System.IO.StringWriter();
                System.Web.UI.HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);
                // Paging is switched off before Atten_bind rebinds, so the rebound grid renders
                // every row rather than one page.
                gv_all_grid.AllowPaging = false;

                Atten_bind(Month1, Year1);

                //Change the Header Row back to white color
                gv_all_grid.HeaderRow.Style.Add("background-color", "#FFFFFF");
                //Applying stlye to gridview header cells

                gv_all_grid.GridLines = GridLines.Both;


                // Each header cell gets an inline background colour so that it survives in the
                // exported file.
                for (int i = 0; i < gv_all_grid.HeaderRow.Cells.Count; i++)
                {
                    gv_all_grid.HeaderRow.Cells[i].Style.Add("background-color", "#df5015");
                }
                // j counts rows from 1, and odd-numbered rows (1, 3, 5 and so on) get a light
                // inline band, which gives alternating shading.
                int j = 1;


                foreach (GridViewRow gvrow in gv_all_grid.Rows)
                {

                    gvrow.BackColor = System.Drawing.Color.White;
                    if (j <= gv_all_grid.Rows.Count)
                    {
                        if (j % 2 != 0)
                        {
                            for (int k = 0; k < gvrow.Cells.Count; k++)
                            {
                                gvrow.Cells[k].Style.Add("background-color", "#EFF3FB");

                            }

                        }
                    }
                    j++;
                }
                // VerifyRenderingInServerForm is overridden below, which lets RenderControl run on
                // the grid outside the page's form rendering.
                gv_all_grid.RenderControl(htmlWrite);


                Response.Write(stringWrite.ToString());
                // Response.End stops the page here, so none of the page's own markup is appended
                // to the file.
                Response.End();


            }
            catch (Exception ex)
            {
                ErrorLog.write(ex);
            }

        }

    /// <summary>
    /// The base Page method throws when a server control renders outside a runat=server form; this
    /// empty override lets export_reoprt_excel render the grid on its own.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {

    }

    /// <summary>
    /// Moves the displayed month forward by one using the hidden fields, wrapping month 12 to 1 and
    /// adding one to the year; for example, month "12" becomes "1" and the year rises by one. It
    /// then seeds and binds that month the same way the Show button does.
    /// </summary>
    protected void btn_next_Click(object sender, EventArgs e)
    {
        int month_no = Convert.ToInt32(hf_month_no.Value);
        month_no++;
        if (month_no == 13)
        {
            month_no = 1;
            int year_no = Convert.ToInt32(hf_year.Value);
            year_no++;

            hf_year.Value = year_no.ToString();

        }
        hf_month_no.Value = month_no.ToString();

        string monthName = find_month(month_no.ToString());

        // The date text has the form day/month name/year, for example "01/January/" followed by
        // the year, and Convert.ToDateTime parses it with the server's current culture.
        DateTime fromdate = Convert.ToDateTime("01/" + monthName + "/" + hf_year.Value);

        add_data_in_attendance_table_for_selected_month(fromdate, hf_year.Value);

        Atten_bind(month_no.ToString(), hf_year.Value);
    }
    /// <summary>
    /// Moves the displayed month back by one, wrapping month 1 to 12 and lowering the year by one.
    /// The first-of-month date is built with the DateTime constructor, so no string parsing is
    /// involved.
    /// </summary>
    protected void btn_previus_Click(object sender, EventArgs e)
    {
        int month_no = Convert.ToInt32(hf_month_no.Value);
        month_no = month_no - 1;
        if (month_no == 0)
        {
            month_no = 12;
            int year_no = Convert.ToInt32(hf_year.Value);
            year_no--;

            hf_year.Value = year_no.ToString();
        }
        hf_month_no.Value = month_no.ToString();

        string mname = find_month(month_no.ToString());

        DateTime fromdate = new DateTime(Convert.ToInt32(hf_year.Value), month_no, 1);

        add_data_in_attendance_table_for_selected_month(fromdate, hf_year.Value);

        Atten_bind(month_no.ToString(), hf_year.Value);
    }


    /// <summary>
    /// Makes sure Attendence_modify holds one row per active employee for the given month, and
    /// marks week-off days in it with S through Attendence_update.Attendence_update1. Rows are
    /// inserted only when no row yet exists for that month, year and user, so the marks are written
    /// once per month and later calls leave existing data alone. When from is the last day of its
    /// month, the same check and seeding also run for the following month.
    /// </summary>
    public void add_data_in_attendance_table_for_selected_month(DateTime from, string currentYear)
    {
        string week_off1 = "";
        try
        {
            // Only employees with working_status 1 take part; when there are none, nothing is
            // inserted or marked.
            DataTable dt1 = dbconnect.getData("select EID from  EmployeeMaster where user_id=" + user_id + " and working_status=1");
            if (dt1.Rows.Count > 0)
            {
                // The handlers in this class pass the first day of a month, so date_complete is
                // normally "1".
                DateTime start_month = Convert.ToDateTime(from.ToString());
                string start_day = start_month.Day.ToString();
                string month_no = start_month.Month.ToString();
                string date_complete = start_day;
                foreach (DataRow dr1 in dt1.Rows)
                {
                    string e_id = dr1["EID"].ToString();
                    // Convert.ToInt16 limits EIDs to 16-bit values. Larger values throw
                    // OverflowException, which the outer catch logs, and the remaining work stops.
                    int emp_no = Convert.ToInt16(e_id);

                    // The count does not look at the employee, so only the first pass of this loop
                    // can find zero; once the inserts below have run, later passes see rows and
                    // skip the seeding.
                    string count_row_check = dbconnect.ExecScal("select Count(*)  from Attendence_modify where Month=" + start_month.Month + " and  Year=" + Convert.ToInt32(currentYear) + " and user_id=" + user_id + "");

                    if (count_row_check == "0")
                    {
                        DataTable dt = dbconnect.getData("select EID from  EmployeeMaster where user_id=" + user_id + " and working_status=1");
                        if (dt.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                e_id = dr["EID"].ToString();
                                // One row per active employee, holding the month, employee, year
                                // and user.
                                string query = "insert into Attendence_modify(Month,Emp_id,Year,user_id)" +
                               "Values('" + start_month.Month + "','" + e_id + "','" + Convert.ToInt32(currentYear) + "','" + user_id + "')";
                                dbconnect.ExecuteNonQuery(query);
                            }

                            // Add SaturDay first
                            adt = new SqlDataAdapter("sp_select_holiday_setting_list", dbconnect.getConnection());
                            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                            dt = new DataTable();
                            adt.Fill(dt);
                            // Each week-off setting row names a weekday in its "day" column, and
                            // that name is mapped to a DayOfWeek. An unrecognised name keeps the
                            // previous mapping, which is Sunday for the first row.
                            if (dt.Rows.Count > 0)
                            {
                                DayOfWeek dayName = DayOfWeek.Sunday;
                                foreach (DataRow dr in dt.Rows)
                                {
                                    string home_des = dr["day"].ToString();
                                    if (home_des == "Sunday")
                                    {
                                        dayName = DayOfWeek.Sunday;
                                    }
                                    else if (home_des == "Saturday")
                                    {
                                        dayName = DayOfWeek.Saturday;
                                    }
                                    else if (home_des == "Monday")
                                    {
                                        dayName = DayOfWeek.Monday;
                                    }
                                    else if (home_des == "Tuesday")
                                    {
                                        dayName = DayOfWeek.Tuesday;
                                    }
                                    else if (home_des == "Wednesday")
                                    {
                                        dayName = DayOfWeek.Wednesday;
                                    }
                                    else if (home_des == "Thursday")
                                    {
                                        dayName = DayOfWeek.Thursday;
                                    }
                                    else if (home_des == "Friday")
                                    {
                                        dayName = DayOfWeek.Friday;
                                    }
                                    week_off1 = "S";
                                    int year = from.Year;
                                    int month = from.Month;
                                    // GetDatesOfSundays returns every day number of that weekday
                                    // in the month, for example "7,14,21,28,". The trailing comma
                                    // is trimmed before splitting, so no empty date is passed on.
                                    string varable_sat = GetDatesOfSundays(year, month, dayName);
                                    varable_sat = varable_sat.TrimEnd(',');
                                    string[] mySaturday = varable_sat.Split(',');
                                    foreach (string Saturday in mySaturday)
                                    {
                                        // Each date is written as S for every active employee of
                                        // the user.
                                        Attendence_update n = new Attendence_update();
                                        foreach (DataRow dr_emp in dt1.Rows)
                                            n.Attendence_update1(month_no, Convert.ToInt16(dr_emp["EID"]), currentYear, week_off1, Saturday, user_id.ToString());
                                        // from moves forward one day per marked date, and the
                                        // blocks that follow read its Year and Month again.
                                        from = from.AddDays(1);
                                    }
                                }


                            }

                            // to add Saturday 2nd nad 4
                            adt = new SqlDataAdapter("sp_select_holiday_setting_list_1st2nd", dbconnect.getConnection());
                            adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                            adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                            dt = new DataTable();
                            adt.Fill(dt);
                            // Only whether any 1st/2nd setting exists matters here; the days
                            // marked are always the second and fourth Saturdays.
                            if (dt.Rows.Count > 0)
                            {
                                int year = from.Year;
                                int month = from.Month;
                                string Attendece1 = GetDatesOfSundays(year, month, DayOfWeek.Saturday);
                                string[] sentursday;
                                // This list keeps its trailing comma, so the split ends with an
                                // empty element. Because count starts at 1, positions 2 and 4 are
                                // the second and fourth Saturdays. Example: "6,13,20,27," marks 13
                                // and 27.
                                sentursday = Attendece1.Split(',');
                                {
                                    int count = 1;
                                    foreach (string wekoff in
                                    sentursday)
                                    {
                                        if (count == 2 || count == 4)
                                        {
                                            week_off1 = "S";

                                            Attendence_update n = new Attendence_update();
                                            foreach (DataRow dr_emp in dt1.Rows)
                                                n.Attendence_update1(month_no, Convert.ToInt16(dr_emp["EID"]), currentYear, week_off1, wekoff, user_id.ToString());
                                            from = from.AddDays(1);

                                        }
                                        count++;
                                    }

                                }


                            }

                        }
                    }                                 

                    week_off1 = "H";

                    // currentMonth becomes the last day of start_month's month (the first day,
                    // plus one month, minus one day), and start_day then holds that day number,
                    // for example "30".
                    DateTime currentMonth = new DateTime(start_month.Year, start_month.Month, 1);
                    currentMonth = currentMonth.AddMonths(1);
                    currentMonth = currentMonth.AddDays(-1);
                    start_day = currentMonth.Day.ToString();
                    currentMonth = new DateTime(start_month.Year, start_month.Month, 1);
                    currentMonth = currentMonth.AddMonths(1);
                    currentMonth = currentMonth.AddDays(-1);
                    string start_year = currentMonth.Year.ToString();
                    int start_year_int = Convert.ToInt16(start_year);

                    // Runs only when the day of from equals the month's last day, that is, when
                    // from is the last day of its month. With the first-of-month dates the
                    // handlers pass, this block does not run.
                    if (start_day == date_complete)// to get the next month all week off
                    {
                        // When the starting month is December, the next month's check uses the
                        // following year.
                        if (month_no == "12")
                        {
                            start_year_int = start_year_int + 1;
                        }

                        DateTime start_month_new = start_month;
                        // dateday is the day after from, which is the first day of the next month
                        // whenever this branch runs.
                        start_month_new = start_month_new.AddDays(1);
                        DateTime dateday = start_month_new;

                        // The same existence check as above, applied to the following month.
                        string count_row_check1 = dbconnect.ExecScal("select Count(*)  from Attendence_modify where Month=" + dateday.Month + " and  Year=" + start_year_int + " and user_id=" + user_id + "");
                      
                        if (count_row_check1 == "0")
                        {
                                DataTable dt = dbconnect.getData("select EID from  EmployeeMaster where user_id=" + user_id + " and working_status=1");
                                if (dt.Rows.Count > 0)
                                {
                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        e_id = dr["EID"].ToString();
                                        string query = "insert into Attendence_modify(Month,Emp_id,Year,user_id)Values('" + dateday.Month + "','" + e_id + "','" + start_year_int + "','" + user_id + "')";
                                        dbconnect.ExecuteNonQuery(query);
                                    }

                                    // Add SaturDay first
                                    adt = new SqlDataAdapter("sp_select_holiday_setting_list", dbconnect.getConnection());
                                    adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                                    adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                                    dt = new DataTable();
                                    adt.Fill(dt);
                                    if (dt.Rows.Count > 0)
                                    {
                                        DayOfWeek dayName = DayOfWeek.Sunday;
                                        foreach (DataRow dr in dt.Rows)
                                        {
                                            string home_des = dr["day"].ToString();
                                            if (home_des == "Sunday")
                                            {
                                                dayName = DayOfWeek.Sunday;
                                            }
                                            else if (home_des == "Saturday")
                                            {
                                                dayName = DayOfWeek.Saturday;
                                            }
                                            else if (home_des == "Monday")
                                            {
                                                dayName = DayOfWeek.Monday;
                                            }
                                            else if (home_des == "Tuesday")
                                            {
                                                dayName = DayOfWeek.Tuesday;
                                            }
                                            else if (home_des == "Wednesday")
                                            {
                                                dayName = DayOfWeek.Wednesday;
                                            }
                                            else if (home_des == "Thursday")
                                            {
                                                dayName = DayOfWeek.Thursday;
                                            }
                                            else if (home_des == "Friday")
                                            {
                                                dayName = DayOfWeek.Friday;
                                            }
                                            week_off1 = "S";
                                            int year = from.Year;
                                            int month = from.Month;
                                            string varable_sat = GetDatesOfSundays(year, month, dayName);
                                            varable_sat = varable_sat.TrimEnd(',');
                                            string[] mySaturday = varable_sat.Split(',');
                                            foreach (string Saturday in mySaturday)
                                            {
                                                Attendence_update n = new Attendence_update();
                                                foreach (DataRow dr_emp in dt1.Rows)
                                                    n.Attendence_update1(month_no, Convert.ToInt16(dr_emp["EID"]), currentYear, week_off1, Saturday, user_id.ToString());
                                                from = from.AddDays(1);
                                            }
                                        }


                                    }

                                    // to add Saturday 2nd nad 4
                                    adt = new SqlDataAdapter("sp_select_holiday_setting_list_1st2nd", dbconnect.getConnection());
                                    adt.SelectCommand.CommandType = CommandType.StoredProcedure;
                                    adt.SelectCommand.Parameters.Add("@user_id", SqlDbType.BigInt).Value = user_id;
                                    dt = new DataTable();
                                    adt.Fill(dt);
                                    if (dt.Rows.Count > 0)
                                    {
                                        int year = from.Year;
                                        int month = from.Month;
                                        string Attendece1 = GetDatesOfSundays(year, month, DayOfWeek.Saturday);
                                        string[] sentursday;
                                        sentursday = Attendece1.Split(',');
                                        {
                                            int count = 1;
                                            foreach (string wekoff in
                                            sentursday)
                                            {
                                                if (count == 2 || count == 4)
                                                {
                                                    week_off1 = "S";

                                                    Attendence_update n = new Attendence_update();
                                                    foreach (DataRow dr_emp in dt1.Rows)
                                                        n.Attendence_update1(month_no, Convert.ToInt16(dr_emp["EID"]), currentYear, week_off1, wekoff, user_id.ToString());
                                                    from = from.AddDays(1);

                                                }
                                                count++;
                                            }

                                        }


                                    }

                                }
                            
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
    /// Returns the day numbers on which dayName falls in the given month, as a comma-terminated
    /// list such as "2,9,16,23,30,". Every month has at least 28 days, so each weekday appears at
    /// least four times and the result is never empty.
    /// </summary>
    public string GetDatesOfSundays(int year, int month, DayOfWeek dayName)
    {

        string day = "";
        // The en-US culture uses the Gregorian calendar, so GetDaysInMonth agrees with
        // DateTime.DaysInMonth.
        CultureInfo UsCulture = new CultureInfo("en-US");

        for (int i = 1; i <= UsCulture.Calendar.GetDaysInMonth(year, month); i++)
        {
            if (new DateTime(year, month, i).DayOfWeek == dayName)
            {

                day = day + i.ToString() + ",";

            }

        }
        return day;
    }

    /// <summary>
    /// When the grid creates its header row, an extra header row showing the month name and year is
    /// inserted above it. Controls[0] is the table the GridView renders its rows into, so AddAt(0,
    /// ...) puts the title first. The text comes from the hidden fields, so it follows
    /// next/previous navigation; an unrecognised month value leaves only the separator and the
    /// year.
    /// </summary>
    protected void gv_show_attandance_reoprt_31days_RowCreated(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            GridView grid = (GridView)sender;

            GridViewRow gvHeaderRow = new GridViewRow(0, 0, DataControlRowType.Header, DataControlRowState.Insert);
            TableCell MonthYear = new TableCell();
            MonthYear.Text = "  " + find_month(hf_month_no.Value) + " - " + hf_year.Value;
            // A ColumnSpan of 1 keeps the title in the first column only.
            MonthYear.ColumnSpan = 1;
            MonthYear.BackColor = System.Drawing.Color.White;
            MonthYear.ForeColor = System.Drawing.Color.Black;
            MonthYear.Font.Bold = true;
            MonthYear.Font.Size = 15;
            gvHeaderRow.Cells.Add(MonthYear);


            gv_show_attandance_reoprt_31days.Controls[0].Controls.AddAt(0, gvHeaderRow);

        }
    }
    /// <summary>
    /// Binds gv_show_attandance_reoprt_31days to the Attendence_modify rows of active employees for
    /// the given month and year, joined to EmployeeMaster for the name. Month and Year must be
    /// numeric strings; otherwise Convert.ToInt32 throws and the catch logs the exception. When no
    /// rows match, the grid keeps its previous binding and column visibility.
    /// </summary>
    protected void Atten_bind(string Month, string Year)
    {
        try
        {
            DataTable dt = dbconnect.getData("select distinct e.EName,at.* from Attendence_modify at inner join  EmployeeMaster e on at.Emp_id=e.EID where Month= " + Convert.ToInt32(Month) + " and  Year=" + Convert.ToInt32(Year) + " and Working_Status=1  and at.user_id=" + user_id + "");
            if (dt.Rows.Count > 0)
            {
                int prsntyr_1 = Convert.ToInt32(Year);
                int mon = Convert.ToInt32(Month);
                // Finds the last day of the month as the first day, plus one month, minus one day.
                // For example, month 4 gives "30", which hides column index 31 and shows 29 and
                // 30.
                string days_in_month = (new DateTime(prsntyr_1, mon, 1).AddMonths(1).AddDays(-1)).Day.ToString();
               if (days_in_month == "31")
                {
                    gv_show_attandance_reoprt_31days.Columns[31].Visible = true;
                    gv_show_attandance_reoprt_31days.Columns[30].Visible = true;
                    gv_show_attandance_reoprt_31days.Columns[29].Visible = true;
                }
                else if (days_in_month == "30")
                {
                    gv_show_attandance_reoprt_31days.Columns[31].Visible = false;
                    gv_show_attandance_reoprt_31days.Columns[30].Visible = true;
                    gv_show_attandance_reoprt_31days.Columns[29].Visible = true;
                }
                else if (days_in_month == "29")
                {
                    gv_show_attandance_reoprt_31days.Columns[31].Visible = false;
                    gv_show_attandance_reoprt_31days.Columns[30].Visible = false;
                    gv_show_attandance_reoprt_31days.Columns[29].Visible = true;
                }
                else if (days_in_month == "28")
                {
                    gv_show_attandance_reoprt_31days.Columns[31].Visible = false;
                    gv_show_attandance_reoprt_31days.Columns[30].Visible = false;
                    gv_show_attandance_reoprt_31days.Columns[29].Visible = false;
                }

              
                gv_show_attandance_reoprt_31days.DataSource = dt;
                gv_show_attandance_reoprt_31days.DataBind();
            }

        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }

    }

/// <summary>
/// A static page method with the same month mapping as find_month, so client script can look up a
/// name without a postback; unknown values return an empty string. Because it is static, it cannot
/// reach page fields.
/// </summary>
[System.Web.Services.WebMethod]
    public static string find_month_name(string MonthNo)
    {
        string current_month = "";

        if (MonthNo == "1")
        {
            current_month = "January";
        }
        else if (MonthNo == "2")
        {
            current_month = "February";
        }
        else if (MonthNo == "3")
        {
            current_month = "March";
        }
        else if (MonthNo == "4")
        {
            current_month = "April";
        }
        else if (MonthNo == "5")
        {
            current_month = "May";
        }
        else if (MonthNo == "6")
        {
            current_month = "June";
        }
        else if (MonthNo == "7")
        {
            current_month = "July";
        }
        else if (MonthNo == "8")
        {
            current_month = "August";
        }
        else if (MonthNo == "9")
        {
            current_month = "September";
        }
        else if (MonthNo == "10")
        {
            current_month = "October";
        }
        else if (MonthNo == "11")
        {
            current_month = "November";
        }
        else if (MonthNo == "12")
        {
            current_month = "December";
        }
        return current_month;
    }


    /// <summary>
    /// A page method that returns the month's attendance rows as DataSet XML for client script.
    /// EnableSession lets it read HttpContext.Current.Session, and the user_id argument must equal
    /// the session's User_id; otherwise the XML of the empty DataSet is returned.
    /// </summary>
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static string bind_Attendance_list(string MonthNo, string YearNo, string user_id)
    {
        DataSet ds = new DataSet();
        SqlDataAdapter adt = new SqlDataAdapter();

        DataTable dt = new DataTable();
        try
        {
            if (user_id != Convert.ToString(HttpContext.Current.Session["User_id"])) return ds.GetXml();
            // MonthNo, YearNo and user_id go through Convert.ToInt32, so non-numeric input throws;
            // the catch logs the exception and the XML of whatever the DataSet holds is returned.
            dt = dbconnect.getData("select e.EName,at.* from Attendence_modify at inner join  EmployeeMaster e on at.Emp_id=e.EID where Month= " + Convert.ToInt32(MonthNo) + " and  Year=" + Convert.ToInt32(YearNo) + " and Working_Status=1  and at.user_id=" + Convert.ToInt32(user_id) + "");
            // The table name becomes the element name of each row in the XML.
            dt.TableName = "AttendanceList";
            // With no rows the table is not added, so the client receives an empty DataSet
            // document rather than an empty AttendanceList.
            if (dt.Rows.Count > 0)
            {
                ds.Tables.Add(dt);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
        return ds.GetXml();
    }
}
