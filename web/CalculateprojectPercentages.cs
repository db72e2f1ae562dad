using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Recalculates the progress of a project's main stages and stores it in
/// ProjectMain_stages.mainstage_progress_percentages, which the archive pages read. Written from
/// its callers (html/FillDetails.aspx after a work entry, Test_Data.aspx) and from the read-only
/// method of the same name in html/ProjectPlanningsheet.aspx, whose rule it follows: a sub-stage's
/// progress is the sum of its work entries, divided by its number of tasks when it has tasks; a main
/// stage's progress is the average over its sub-stages. Main stages without sub-stages are left as
/// they are.
/// </summary>
public class CalculateprojectPercentages
{
    public CalculateprojectPercentages()
    {
    }

    public void find_main_stage_percentages(string prid)
    {
        try
        {
            DataTable main_stages = Select("select Mainstage_ID from ProjectMain_stages where prid=@id", Convert.ToInt64(prid));
            foreach (DataRow main_stage in main_stages.Rows)
            {
                long main_stage_id = Convert.ToInt64(main_stage["Mainstage_ID"]);
                DataTable sub_stages = Select("select substage_id from Project_Sub_stages where Mainstage_ID=@id", main_stage_id);
                if (sub_stages.Rows.Count == 0)
                {
                    continue;
                }

                decimal total = 0;
                foreach (DataRow sub_stage in sub_stages.Rows)
                {
                    long sub_stage_id = Convert.ToInt64(sub_stage["substage_id"]);
                    DataTable sum = Select("select SUM(progress_percentages) from Work_progress where substage_id=@id", sub_stage_id);
                    if (sum.Rows[0][0] == DBNull.Value)
                    {
                        continue;
                    }
                    decimal sub_stage_per = Convert.ToDecimal(sum.Rows[0][0]);
                    int tasks = Convert.ToInt32(Select("select COUNT(subsubstage_id) from Project_sub_sub_stage where substage_id=@id", sub_stage_id).Rows[0][0]);
                    if (tasks > 0)
                    {
                        sub_stage_per = sub_stage_per / tasks;
                    }
                    total = total + sub_stage_per;
                }

                SqlCommand cmd = new SqlCommand("update ProjectMain_stages set mainstage_progress_percentages=@per where Mainstage_ID=@id", dbconnect.getConnection());
                cmd.Parameters.Add("@per", SqlDbType.Decimal).Value = Math.Round(total / sub_stages.Rows.Count, 2);
                cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = main_stage_id;
                cmd.Connection.Open();
                try
                {
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Connection.Close();
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.write(ex);
        }
    }

    private DataTable Select(string query, long id)
    {
        SqlDataAdapter adp = new SqlDataAdapter(query, dbconnect.getConnection());
        adp.SelectCommand.Parameters.Add("@id", SqlDbType.BigInt).Value = id;
        DataTable dt = new DataTable();
        adp.Fill(dt);
        return dt;
    }
}
