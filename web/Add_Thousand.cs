/*
 * Puts commas into a numeric string: the last three digits before any decimal point form one
 * group, and each pair of digits to their left gets its own comma, so 1234567 becomes 12,34,567.
 * Commas go in from right to left, so each Insert leaves the positions still to be used unchanged.
 */
using System;
using System.Data.SqlClient;


public class Add_Thousand
{
    public static string add_thousand(string summary)
    {
        if (summary == "")
        {
            return summary;
        }

        // With a decimal point, the offset of 6 assumes three integer digits, the point and
        // exactly two decimals; strings of up to 6 characters come back unchanged.
        if (summary.Contains("."))
        {

            

            int i;
            int ccount;
            int j;



            i = summary.Length;
            ccount = 1;


            if (i < 6)
            {

                return summary;
            }
            else if (i == 6)
            {
                return summary;
            }

            // The loop ends only through a break: i starts at 1 or more and falls by 2, so it
            // always reaches 2 or 1. For 1234567.89, i goes 10, 4 (giving 1234,567.89), 2 (giving
            // 12,34,567.89).
            for (j = i; j >= i; i -= 2, j--)
            {
                if (ccount == 1)
                {
                    i -= 6;
                }


                if (i == 2)
                {
                    summary = summary.Insert(i, ",");
                    break;
                }
                if (i == 1)
                {
                    summary = summary.Insert(i, ",");
                    break;
                }


                summary = summary.Insert(i, ",");

                ccount = 0;

            }


            return summary;
        }


        else
        {

            int i;
            int ccount;
            int j;



            i = summary.Length;
            ccount = 1;


            if (i < 3)
            {

                return summary;
            }
            else if (i == 3)
            {
                return summary;
            }

            // Same walk with offset 3; 1234 gives i = 1 and 1,234.
            for (j = i; j >= i; i -= 2, j--)
            {
                if (ccount == 1)
                {
                    i -= 3;
                }

                if (i == 2)
                {
                    summary = summary.Insert(i, ",");
                    break;
                }
                if (i == 1)
                {
                    summary = summary.Insert(i, ",");
                    break;
                }

                summary = summary.Insert(i, ",");

                ccount = 0;

            }


            return summary;
        }
    }
}
