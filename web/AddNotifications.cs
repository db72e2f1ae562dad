/*
 * Turns one change to a record into one stored procedure call for each listed employee id. Each of
 * the four notification methods splits a comma-separated id list and picks a procedure from an
 * exact subject string. It then runs that procedure once per id, with the same record, user and
 * flag values each time. The add, edit and delete methods pass six parameters to
 * SpAddnotification_* procedures, while notificationclear passes only the user and employee id to
 * SpUpdatenotification_* procedures. Four add subjects also run a debtor procedure for each id
 * after the notification call. Every procedure call opens, closes and disposes the shared
 * connection, so the connection string is read from configuration again before each call.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Sends and clears per-employee notifications through stored procedures. Every database call
/// shares the one connection field cn, so an instance must not run two calls at once. Every method
/// logs database failures through ErrorLog instead of throwing them, so a caller cannot tell from
/// the call whether anything was written.
/// </summary>
public class AddNotifications {
    /// <summary>
    /// Shared by every branch and opened once per procedure call. After each Dispose the next
    /// branch sets ConnectionString again before use, because a disposed SqlConnection no longer
    /// holds its connection string.
    /// </summary>
    SqlConnection cn = new SqlConnection();

    /// <summary>
    /// Does no setup. The cn field is built by its initializer with no connection string, and each
    /// method assigns that string just before opening, so an instance can be created before
    /// configuration is read.
    /// </summary>
    public AddNotifications() {
    }
    /*************************Notification add********************************/
    public void notificationadd(int rowid, int user_id, int status, string empids, string ecode, int sendflag, string subject) {

        // empids is a comma-separated list such as "4, 9,12". It is split outside the try, so a
        // null list throws to the caller, while an empty string gives one empty entry. Duplicate
        // ids are not removed, so a repeated id is sent once per occurrence.
        string[] id = empids.Split(',');

        // This try surrounds the whole loop and catches only what escapes the per-call tries, such
        // as a missing configuration entry. Once it fires, no later id is processed. The method
        // still returns normally, because the catch at its end only logs.
        try {
            // Runs once per entry of the split list. For empids "4, 9" and subject "Product", the
            // list is {"4", " 9"}. Trimming gives "4" and "9", and SpAddnotification_product then
            // runs twice: first with @EID 4, then with @EID 9. Every other parameter is the same
            // on both runs.
            for (int i = 0; i < id.Length; i++) {

                // Trimming lets a list like "4, 9" work. The trimmed string is then passed as-is
                // into an Int parameter.
                id[i] = id[i].Trim();
                // The subject is compared again for every id, with ordinal, case-sensitive
                // equality, and the first match wins. A subject that matches no branch makes each
                // pass do nothing. No procedure runs and nothing is logged, so the caller gets no
                // sign that the subject was unknown.
                if (subject == "Product") {
                    // Set on every pass because the previous pass disposed cn in its finally
                    // block. A missing connection string entry throws here into the outer catch,
                    // which ends the loop for every remaining id.
                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Each branch of this chain builds the same six parameters. Branches differ
                    // only in the procedure name, and four of them also run a debtor call. A new
                    // subject therefore needs a new branch with its own procedure name and the
                    // same parameter set.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_product", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // rowid, user_id and status come straight from the caller and are identical
                    // for every id in the list. Only @EID changes from one pass to the next.
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    // The string id is converted to int only when the command runs. A blank or
                    // non-numeric entry, such as the empty entry after a trailing comma in "4,9,",
                    // therefore fails inside the inner try. It is logged, and the loop moves on to
                    // the next id.
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    // ecode and sendflag are passed through unchanged. The add, edit and delete
                    // paths all reuse the caller's sendflag for the notification procedure. Only
                    // the debtor calls below replace it with a fixed value.
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    // Each employee gets its own open, execute and close. A failure for one id is
                    // logged and does not stop the others.
                    try {
                        // The open sits inside the try, so a connection failure such as an
                        // unreachable server is logged for this id only. The loop then moves on
                        // and tries the next id with a fresh open.
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        // Logging here swallows the failure. The finally still closes and disposes
                        // cn, and control returns to the loop, so one bad id costs one log entry
                        // and does not end the batch.
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        // Disposing here is what forces the connection string to be set again at
                        // the top of the next branch or pass.
                        cn.Dispose();
                    }
                }
                else if (subject == "Employee") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Apart from the procedure name, this branch matches the Product branch. The
                    // same procedure is reached from notificationedit through the subject
                    // "Employeedit".
                    SqlCommand cmd = new SqlCommand("SpAddnotification_employee", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "Customer") {
                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // This branch's notifications are cleared through notificationclear with the
                    // subjects Customerclear_a, Customerclear_u and Customerclear_d, each of which
                    // maps to its own update procedure.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_customer", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "Complaint") {
                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Complaint notifications are added here. In notificationclear,
                    // Complaintclear_a, Complaintclear_c and Complaintclear_d map to the plain,
                    // close and delete procedures.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_complaint", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "FailureResions") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // The subject must be passed exactly as "FailureResions". The procedure name
                    // and the clear subjects (Failurereasonsclear_a, _u, _d) use other spellings,
                    // so each string has to be copied as written.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_failurereasons", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "AMC") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // The subject "AMC" selects the amccustomer procedure. The matching clear
                    // subjects are AMCCustomerclear_a, AMCCustomerclear_u and AMCCustomerclear_d.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_amccustomer", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "FillComplaintReport") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // "FillComplaintReport" maps to the fillreport procedure. Its notification is
                    // cleared with the subject FillComplaintReportclear_a, which runs
                    // SpUpdatenotification_fillreport.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_fillreport", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "FillAMCReport") {
                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Report notifications for AMC use their own procedure, separate from the AMC
                    // customer branch. They are cleared through FillAMCReportclear_a.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_amcreport", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "FillCommissioningReport") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // The commissioning report branch runs only the notification procedure. Unlike
                    // the Commissioning branch, it makes no debtor call. Its clear subject is
                    // Commissioningreportclear_a.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_Commissionreport", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }

                else if (subject == "FillFreeserviceReport") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // The free service report branch likewise has no debtor step, unlike
                    // Freeservice. Its notification is cleared with Freeservicereportclear_a.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_Freeservicereport", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }


                else if (subject == "Freeservice") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Runs two procedures per id, in a fixed order. For empids "4,9" the calls
                    // are: notification for 4, debtor for 4, notification for 9, debtor for 9. cn
                    // is opened and disposed four times in all.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_freeservice", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }

                    // Runs in its own try after the notification call. The debtor entry is still
                    // attempted when the notification procedure failed, and a debtor failure does
                    // not undo the notification.
                    try {
                        // This must be set again because the finally just above disposed cn, which
                        // emptied its connection string. Without this line the open below would
                        // fail and be logged for every id.
                        cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                        // Uses the same rowid as the notification, passed here as the invoice row
                        // id.
                        SqlCommand cmd1 = new SqlCommand("Sp_Add_Multiple_Ecode_Debtors", cn);
                        cmd1.CommandType = CommandType.StoredProcedure;
                        // The debtor procedure takes rowid as @InvoiceRowid and user_id as
                        // @User_id. Those names and capitals differ from the notification call's
                        // @Rowid and @userid, so the two parameter sets cannot be swapped.
                        cmd1.Parameters.Add("@InvoiceRowid", SqlDbType.Int).Value = rowid;
                        cmd1.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                        cmd1.Parameters.Add("@ECode", SqlDbType.VarChar).Value = ecode;
                        cmd1.Parameters.Add("@User_id", SqlDbType.Int).Value = user_id;
                        // Always 1 here, whatever sendflag the caller passed. The commissioning
                        // branches send 2 to this same procedure instead.
                        cmd1.Parameters.Add("@sendflag", SqlDbType.Int).Value = 1;
                        // Opened in the same try as the command's construction. A failure at any
                        // step of the debtor call, from reading configuration to execution, is
                        // logged for this id alone.
                        cn.Open();
                        cmd1.ExecuteNonQuery();
                        // Closing an already closed SqlConnection has no effect, so the second
                        // Close in finally does nothing after a successful run.
                        cn.Close();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "UpdateFreeservice") {
                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // The update form of free service runs the notification update procedure
                    // first, then the debtor update procedure below. It follows the same two-call
                    // order per id as the add form.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_freeservice_update", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }

                    // As in the add case, the debtor update is attempted even when the
                    // notification update above failed.
                    try {
                        cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                        // The update variant of the debtor procedure takes exactly the same five
                        // parameters as the add variant.
                        SqlCommand cmd1 = new SqlCommand("Sp_Add_Multiple_Ecode_Debtors_update", cn);
                        cmd1.CommandType = CommandType.StoredProcedure;
                        cmd1.Parameters.Add("@InvoiceRowid", SqlDbType.Int).Value = rowid;
                        cmd1.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                        cmd1.Parameters.Add("@ECode", SqlDbType.VarChar).Value = ecode;
                        cmd1.Parameters.Add("@User_id", SqlDbType.Int).Value = user_id;
                        // Fixed at 1, as in the Freeservice branch. The free service add and
                        // update paths therefore send the same flag to their debtor procedures,
                        // whatever the caller's sendflag is.
                        cmd1.Parameters.Add("@sendflag", SqlDbType.Int).Value = 1;
                        cn.Open();
                        cmd1.ExecuteNonQuery();
                        cn.Close();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    } finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }

                else if (subject == "Commissioning") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Same two-step shape as Freeservice: the notification is sent first, then a
                    // debtor call runs for the same id. It is cleared later with
                    // Commissioningclear_a.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_Commissioning", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }

                    // A separate try, so the debtor call below is attempted for this id even when
                    // the commissioning notification failed and was logged. The outcome of one
                    // call does not affect the other.
                    try {
                        cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                        // Same debtor procedure as the Freeservice branch. The only input that
                        // differs is sendflag, which is 2 here and 1 there.
                        SqlCommand cmd1 = new SqlCommand("Sp_Add_Multiple_Ecode_Debtors", cn);
                        cmd1.CommandType = CommandType.StoredProcedure;
                        cmd1.Parameters.Add("@InvoiceRowid", SqlDbType.Int).Value = rowid;
                        cmd1.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                        cmd1.Parameters.Add("@ECode", SqlDbType.VarChar).Value = ecode;
                        cmd1.Parameters.Add("@User_id", SqlDbType.Int).Value = user_id;
                        // Fixed at 2 regardless of the caller's sendflag.
                        cmd1.Parameters.Add("@sendflag", SqlDbType.Int).Value = 2;
                        cn.Open();
                        cmd1.ExecuteNonQuery();
                        cn.Close();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "UpdateCommissioning") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // The commissioning update repeats the Commissioning pattern with the _update
                    // procedures for both the notification and the debtor entry.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_commissioning_update", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }

                    try {
                        cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                        SqlCommand cmd1 = new SqlCommand("Sp_Add_Multiple_Ecode_Debtors_update", cn);
                        cmd1.CommandType = CommandType.StoredProcedure;
                        cmd1.Parameters.Add("@InvoiceRowid", SqlDbType.Int).Value = rowid;
                        cmd1.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                        cmd1.Parameters.Add("@ECode", SqlDbType.VarChar).Value = ecode;
                        cmd1.Parameters.Add("@User_id", SqlDbType.Int).Value = user_id;
                        // Fixed at 2, matching the Commissioning add branch. This keeps
                        // commissioning debtor updates apart from free service ones, which send 1.
                        cmd1.Parameters.Add("@sendflag", SqlDbType.Int).Value = 2;
                        cn.Open();
                        cmd1.ExecuteNonQuery();
                        cn.Close();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "Leadupdate") {
                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // "Leadupdate" and the edit subject "Leadedit" both run SpAddnotification_Lead
                    // with identical parameters. The notification is cleared with the subject
                    // "Leadclear".
                    SqlCommand cmd = new SqlCommand("SpAddnotification_Lead", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "Enquiryupdate") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Enquiry notifications are cleared with "Enquiryclear", which runs the
                    // enquiry update procedure.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_enquiry", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "Quotationupdate") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Quotation notifications are cleared with "Quotationclear".
                    SqlCommand cmd = new SqlCommand("SpAddnotification_quotation", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "Orderupdate") {
                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Order notifications are cleared with "Orderclear".
                    SqlCommand cmd = new SqlCommand("SpAddnotification_order", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "Paymentupdate") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Payment is the last branch, and its clear subjects start lower case:
                    // paymentclear_a, paymentclear_u and paymentclear_d.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_payment", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
            }
        } catch (Exception ex) {
            // Ends the whole method. Ids before the failure have already been processed and are
            // not rolled back, ids after it are skipped, and the caller sees a normal return.
            ErrorLog.write(ex);
        }
    }
    /*************************Notification Edit********************************/
    public void notificationedit(int rowid, int user_id, int status, string empids, string ecode, int sendflag, string subject) {

        // A null empids throws to the caller here, before the try. An empty string yields one
        // empty id, which fails when executed and is logged.
        string[] id = empids.Split(',');

        // Follows the add method's loop and error rules, but recognises only three subjects. Any
        // other subject, including the add method's own subject names, does nothing for every id.
        try {
            for (int i = 0; i < id.Length; i++) {

                id[i] = id[i].Trim();
                // Uses the same procedure as the Product subject in notificationadd. Only the
                // status and sendflag passed by the caller differ between the add and edit paths.
                if (subject == "Productedit") {
                    // Calls the same procedure as the add path's "Product" subject. For the same
                    // record and id, a different result can only come from the caller's status and
                    // sendflag values.
                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    SqlCommand cmd = new SqlCommand("SpAddnotification_product", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;

                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "Employeedit") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // The subject is spelled "Employeedit", with a single e before "dit". A caller
                    // passing "Employeeedit" matches no branch, and nothing runs.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_employee", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                else if (subject == "Leadedit") {

                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Runs the same Lead procedure as notificationadd's "Leadupdate" subject.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_Lead", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;
                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
            }

        } catch (Exception ex) {
            // As in notificationadd, this catch stops the loop at the first failure outside the
            // inner try. It logs the error and returns.
            ErrorLog.write(ex);
        }
    }
    /*************************Notification Delete********************************/
    public void notificationDelete(int rowid, int user_id, int status, string empids, string ecode, int sendflag, string subject) {

        // Same list rules as notificationadd: null throws to the caller, and empty or non-numeric
        // entries are logged at execution.
        string[] id = empids.Split(',');

        // Loops over the ids in the same way as the other methods. Only "Productdelete" is
        // recognised, so every other subject leaves each pass empty.
        try {
            for (int i = 0; i < id.Length; i++) {

                id[i] = id[i].Trim();

                if (subject == "Productdelete") {
                    cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                    // Deletion also goes through the add procedure, SpAddnotification_product. The
                    // three product methods differ only in which status and sendflag the caller
                    // passes.
                    SqlCommand cmd = new SqlCommand("SpAddnotification_product", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Rowid", SqlDbType.Int).Value = rowid;
                    cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                    cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
                    cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];
                    cmd.Parameters.Add("@Ecode", SqlDbType.VarChar).Value = ecode;
                    cmd.Parameters.Add("@sendflag", SqlDbType.Int).Value = sendflag;

                    try {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                    } catch (Exception ex) {
                        ErrorLog.write(ex);
                    }
                    finally {
                        cn.Close();
                        cn.Dispose();
                    }
                }
            }

        } catch (Exception ex) {
            // Catches failures outside the inner try, logs them, and ends the method for the
            // remaining ids.
            ErrorLog.write(ex);
        }
    }

    /*************************Notification Clear********************************/
    public void notificationclear(int user_id, string empids, string subject) {

        // Split before the try, so a null empids throws to the caller.
        string[] id = empids.Split(',');
        // The connection string is assigned inside this try. A missing configuration entry is
        // therefore caught here on the first pass, and no id is cleared.
        try {
            for (int i = 0; i < id.Length; i++) {

                // Trimming allows lists like "3, 5". For user_id 7 and subject "Orderclear",
                // SpUpdatenotification_order_update then runs twice: with @userid 7 and @EID 3,
                // then with @userid 7 and @EID 5.
                id[i] = id[i].Trim();

                // Set on every pass because the finally block below disposes cn at the end of each
                // pass.
                cn.ConnectionString = ConfigurationManager.ConnectionStrings["garrevex_membConnectionString"].ConnectionString;
                // Starts with no command text and no connection. If subject matches no branch it
                // stays that way, ExecuteNonQuery throws, and the error is logged once per
                // employee id.
                SqlCommand cmd = new SqlCommand();
                // Subjects must match exactly, including case. The payment ones start lower case,
                // as in "paymentclear_a", and the two customer complaint ones start with "cust_".
                if (subject == "Productclear_a") {
                    // Each branch only replaces cmd with one bound to cn and the chosen procedure.
                    // The parameters and execution are shared after the chain, so every branch
                    // behaves the same apart from the procedure name.
                    cmd = new SqlCommand("SpUpdatenotification_product", cn);
                }
                else if (subject == "Productclear_u") {
                    cmd = new SqlCommand("SpUpdatenotification_product_update", cn);
                }
                else if (subject == "Productclear_d") {
                    cmd = new SqlCommand("SpUpdatenotification_product_delete", cn);
                }
                else if (subject == "Customerclear_a") {
                    cmd = new SqlCommand("SpUpdatenotification_customer", cn);
                }
                else if (subject == "Customerclear_u") {
                    cmd = new SqlCommand("SpUpdatenotification_customer_update", cn);
                }
                else if (subject == "Customerclear_d") {
                    cmd = new SqlCommand("SpUpdatenotification_customer_delete", cn);
                }
                else if (subject == "Complaintclear_a") {
                    cmd = new SqlCommand("SpUpdatenotification_complaint", cn);
                }
                else if (subject == "Complaintclear_c") {
                    cmd = new SqlCommand("SpUpdatenotification_complaint_close", cn);
                }
                else if (subject == "Complaintclear_d") {
                    cmd = new SqlCommand("SpUpdatenotification_complaint_delete", cn);
                }
                else if (subject == "cust_Complaintclear_d") {
                    // This subject selects SpUpdatenotification_cust_complaint_add. Callers must
                    // pass this exact subject string to reach that procedure.
                    cmd = new SqlCommand("SpUpdatenotification_cust_complaint_add", cn);
                }
                else if (subject == "Failurereasonsclear_a") {
                    cmd = new SqlCommand("SpUpdatenotification_failurereasons", cn);
                }
                else if (subject == "Failurereasonsclear_u") {
                    cmd = new SqlCommand("SpUpdatenotification_failurereasons_update", cn);
                }
                else if (subject == "Failurereasonsclear_d") {
                    cmd = new SqlCommand("SpUpdatenotification_failurereasons_delete", cn);
                }
                else if (subject == "FillComplaintReportclear_a") {
                    cmd = new SqlCommand("SpUpdatenotification_fillreport", cn);
                }
                else if (subject == "FillAMCReportclear_a") {
                    cmd = new SqlCommand("SpUpdatenotification_amcreport", cn);
                }
                else if (subject == "Employeeclear_u") {
                    // Only the update form of employee notifications has a clear subject here,
                    // Employeeclear_u.
                    cmd = new SqlCommand("SpUpdatenotification_employee_update", cn);
                }
                else if (subject == "AMCCustomerclear_a") {
                    cmd = new SqlCommand("SpUpdatenotification_AMC_a", cn);
                }
                else if (subject == "AMCCustomerclear_u") {
                    cmd = new SqlCommand("SpUpdatenotification_AMC_u", cn);
                }
                else if (subject == "AMCCustomerclear_d") {
                    cmd = new SqlCommand("SpUpdatenotification_AMC_d", cn);
                }
                else if (subject == "Freeserviceclear_a") {
                    // Free service and commissioning notifications each have only an _a clear
                    // subject, and none exists for their update forms.
                    cmd = new SqlCommand("SpUpdatenotification_Service_a", cn);
                }
                else if (subject == "Freeservicereportclear_a") {
                    cmd = new SqlCommand("SpUpdatenotification_Servicereport_a", cn);
                }
                else if (subject == "Commissioningclear_a") {
                    cmd = new SqlCommand("SpUpdatenotification_commissioning_a", cn);
                }
                else if (subject == "Commissioningreportclear_a") {
                    cmd = new SqlCommand("SpUpdatenotification_Commissionreport_a", cn);
                }

                else if (subject == "Leadclear") {
                    cmd = new SqlCommand("SpUpdatenotification_Lead_update", cn);
                }
                else if (subject == "Enquiryclear") {
                    cmd = new SqlCommand("SpUpdatenotification_enquiry_update", cn);
                }
                else if (subject == "Quotationclear") {
                    cmd = new SqlCommand("SpUpdatenotification_quotation_update", cn);
                }
                else if (subject == "Orderclear") {
                    cmd = new SqlCommand("SpUpdatenotification_order_update", cn);
                }

                else if (subject == "paymentclear_a") {
                    cmd = new SqlCommand("SpUpdatenotification_payment_add", cn);
                }
                else if (subject == "paymentclear_u") {
                    cmd = new SqlCommand("SpUpdatenotification_payment_update", cn);
                }
                else if (subject == "paymentclear_d") {
                    cmd = new SqlCommand("SpUpdatenotification_payment_delete", cn);
                }


                else if (subject == "cust_Complaintclear_e") {
                    // The second customer complaint subject ends in _e and runs the reassigned
                    // procedure. It is the last branch; any subject after it in the chain falls
                    // through to the empty command.
                    cmd = new SqlCommand("SpUpdatenotification_complaint_reassigned", cn);
                }

                // Set after the branch so that every clear procedure receives the same two inputs,
                // @userid and @EID.
                cmd.CommandType = CommandType.StoredProcedure;
                // Only @userid and @EID are sent. Any clear procedure chosen above must accept
                // exactly these two inputs, because no rowid, status, ecode or sendflag is passed.
                cmd.Parameters.Add("@userid", SqlDbType.Int).Value = user_id;
                // As in the add path, the string id is converted at execution. A blank or
                // non-numeric entry is logged and the loop continues.
                cmd.Parameters.Add("@EID", SqlDbType.Int).Value = id[i];

                try {
                    // cn is opened even when no branch matched. In that case the command built at
                    // the top still has no connection, so the execute below throws, and that
                    // failure is logged for this id.
                    cn.Open();
                    cmd.ExecuteNonQuery();
                } catch (Exception ex) {
                    ErrorLog.write(ex);
                }
                finally {
                    // Runs after every pass, whether or not the procedure succeeded. This leaves
                    // cn closed and without a connection string before the next pass reassigns it.
                    cn.Close();
                    // Disposal clears the connection string, which is why it is set again at the
                    // top of each pass.
                    cn.Dispose();
                }

            }
        } catch (Exception ex) {
            // Reached only by failures outside the inner try, such as a missing connection string
            // entry. The remaining ids are then not processed.
            ErrorLog.write(ex);
        }
    }

}
