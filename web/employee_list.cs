using System.Web.UI.WebControls;

/// <summary>
/// Fills an employee drop-down for the pages that pick one employee (ProjectMaster, AvailLeaves).
/// Written from its callers: they need EName shown and EID as the item value, which is what
/// employee.bind_Employee_list_eid_ddl already does, so the list is handed on to it.
/// </summary>
public class employee_list
{
    /// <summary>
    /// Replaces the items of the list with the employees of user_id (text EName, value EID).
    /// Failures are logged by employee and leave the list empty.
    /// </summary>
    public void show_employee_list(DropDownList ddl_employee_list, string user_id)
    {
        employee emp = new employee();
        emp.bind_Employee_list_eid_ddl(ddl_employee_list, user_id);
    }
}
