public partial class html_Archives
{
    protected global::System.Web.UI.UpdateProgress UpdateProgress2;
    protected global::System.Web.UI.WebControls.DropDownList ddl_projectclientwise;
    protected global::System.Web.UI.WebControls.Label lbl_project_name;
    protected global::System.Web.UI.WebControls.Label lbl_client_name;
    protected global::System.Web.UI.WebControls.Label lbl_select_client_name;
    protected global::System.Web.UI.WebControls.Label lbl_emp_name;
    protected global::System.Web.UI.WebControls.Label lbl_employee_name;
    protected global::System.Web.UI.WebControls.Panel pnl_showinfo;
    protected global::System.Web.UI.WebControls.Label lbl_total_progress;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.GridView gv_bindmainstages;
    protected global::System.Web.UI.WebControls.Label lbl_total_competion;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart2;
    protected global::System.Web.UI.WebControls.Panel pnl_total_per_graph;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Main_stage_wise;
    protected global::System.Web.UI.WebControls.Panel pnl_main_stage_wise_graph;
    protected global::System.Web.UI.DataVisualization.Charting.Chart target_achievement;
    protected global::System.Web.UI.WebControls.Button btn_more_graph;
    protected global::System.Web.UI.WebControls.Panel bind_mainstage;
    protected global::System.Web.UI.WebControls.Panel pnlInfo;
    protected global::System.Web.UI.UpdatePanel update_fillreoprt;
}
