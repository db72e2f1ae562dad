public partial class html_Archives_graphs
{
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.DropDownList ddl_projectclientwise;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.DropDownList ddl_graph_type;
    protected global::System.Web.UI.WebControls.Label lbl_main_stage;
    protected global::System.Web.UI.WebControls.DropDownList ddl_projectmain_stage;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    protected global::System.Web.UI.WebControls.Label lbl_select_sub_stage;
    protected global::System.Web.UI.WebControls.DropDownList ddl_sub_stages_list;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator9;
    protected global::System.Web.UI.WebControls.Label lbl_client_name;
    protected global::System.Web.UI.WebControls.Label lbl_emp_name;
    protected global::System.Web.UI.WebControls.Panel pnl_showinfo;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart_actual;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart_work_progress;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl piechart_div;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart_dispaly_per_curr_prog;
    protected global::System.Web.UI.WebControls.Panel pnl_bar_graph;
    protected global::System.Web.UI.DataVisualization.Charting.Chart target_achievement;
    protected global::System.Web.UI.WebControls.Panel pnl_line_graph;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
}
