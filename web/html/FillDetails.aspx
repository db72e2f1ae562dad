<%@ Page Title="Daily work" Language="C#" MasterPageFile="~/html/MasterPage.master" AutoEventWireup="true" CodeBehind="FillDetails.aspx.cs" Inherits="html_FillDetails" EnableEventValidation="false" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Assembly="MKB.TimePicker" Namespace="MKB.TimePicker" TagPrefix="MKB" %>
<%@ Register Assembly="ProjectMonitor" Namespace="ProjectMonitor.Controls" TagPrefix="pm" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
<script type="text/javascript">
// The lists below the client are filled from the page methods of this page (POST JSON to FillDetails.aspx/<name>).
var ids = {
    client: '<%= ddl_client.ClientID %>', cust: '<%= ddlcustnm.ClientID %>', project: '<%= ddl_projectclientwise.ClientID %>',
    main: '<%= ddl_projectmain_stage.ClientID %>', sub: '<%= ddl_sub_stages_list.ClientID %>', task: '<%= ddl_subsubstage.ClientID %>',
    eid: '<%= hf_EID.ClientID %>', user: '<%= hf_user_id.ClientID %>', hmain: '<%= hf_main_stage_id.ClientID %>',
    hsub: '<%= hf_sub_stage_id.ClientID %>', hsubsub: '<%= hf_sub_sub_stage_id.ClientID %>', htask: '<%= hf_task_id.ClientID %>',
    remaining: '<%= lbl_Remaining_percentages.ClientID %>', start: '<%= txt_startdate.ClientID %>', pdc: '<%= txt_pdcdate.ClientID %>',
    progress: '<%= txt_sub_stages_progress.ClientID %>', cost: '<%= txt_cost.ClientID %>', costdesc: '<%= txt_sub_expenses.ClientID %>',
    travel: '<%= txt_travel.ClientID %>', mtrl: '<%= txt_mtrl.ClientID %>', other: '<%= txt_other.ClientID %>',
    mom: '<%= txt_mom_Title.ClientID %>', brief: '<%= txt_Brief_discussion.ClientID %>', action: '<%= txt_action.ClientID %>',
    timesel: '<%= TimeSelector_start_time.ClientID %>', show: '<%= Button1.ClientID %>'
};
function el(k) { return document.getElementById(ids[k] || k); }
function val(k) { return el(k).value; }
function pm(name, args, done) {
    var x = new XMLHttpRequest();
    x.open('POST', 'FillDetails.aspx/' + name, true);
    x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    x.onload = function () { if (x.status == 200) done(JSON.parse(x.responseText).d); };
    x.send(JSON.stringify(args));
}
function fill(k, rows, v, t, keep) {
    var s = el(k);
    s.options.length = 1;
    for (var i = 0; i < rows.length; i++) s.options.add(new Option(rows[i][t], rows[i][v]));
    s.value = keep || s.options[0].value;
}
function clientChanged(keep) {
    fill('main', [], '', ''); fill('sub', [], '', ''); fill('task', [], '', '');
    pm('Bind_project_name_list', { user_id: val('user'), CID: val('client'), EID: val('eid') }, function (d) {
        fill('project', d, 'Prid', 'PName', keep && keep.project);
        if (keep) projectChanged(keep);
    });
}
function custChanged() {
    pm('Bind_custdata_list', { user_id: val('user'), CID: val('cust') }, function (d) { el('custdata').innerHTML = d.replace(/</g, '&lt;'); });
}
function projectChanged(keep) {
    fill('sub', [], '', ''); fill('task', [], '', '');
    pm('Bind_project_wise_Activity', { user_id: val('user'), project_id: val('project') }, function (d) {
        fill('main', d, 'Mainstage_ID', 'Mainstage_name', keep && keep.main);
        if (keep) mainChanged(keep);
    });
}
function mainChanged(keep) {
    el('hmain').value = val('main');
    fill('task', [], '', '');
    pm('Bind_Mainstages_wise_sub_stages_list', { user_id: val('user'), project_id: val('project'), Mainstage_ID: val('main') }, function (d) {
        fill('sub', d, 'substage_id', 'sub_stage_desc', keep && keep.sub);
        if (keep && keep.sub) stageShown(keep);
    });
}
// A stage pick posts back (the server shows its dates, remaining % and warnings); the hidden fields carry it.
function subChanged() {
    el('hsub').value = val('sub'); el('hsubsub').value = ''; el('htask').value = '';
}
function stageShown(keep) {
    var a = { user_id: val('user'), substage_id: val('hsub'), Mainstage_ID: val('hmain') };
    pm('check_completion_date_over_or_not', a, function (d) { el('date_msg').innerHTML = d; el('dateover').value = d == 'Planned completion date over.' ? '1' : '0'; });
    pm('check_allow_task_or_not', { substageid: val('hsub') }, function (d) {
        el('task_row').style.display = d == '1' ? '' : 'none';
        if (d != '1') return;
        pm('Bind_substage_wise_sub_sub_stages_list', { user_id: val('user'), substage_id: val('hsub'), plan_non_plan: '0', EMPid: val('eid') }, function (t) {
            fill('task', t, 'substage_id', 'sub_stage_desc', keep && keep.task);
        });
    });
    pm('bind_total_work_time_for_day', { empid: val('eid'), user_id: val('user') }, function (d) { el('total_time').innerHTML = d; });
}
function taskChanged() {
    var t = val('task');
    el('hsubsub').value = el('task').selectedIndex > 0 ? t : ''; el('htask').value = el('hsubsub').value;
    var a = { user_id: val('user'), substage_id: val('hsub'), Mainstage_ID: val('hmain'), subsubstage_id: val('hsubsub') };
    if (a.subsubstage_id == '') { stageShown(); return; }
    pm('show_Remain_ing_percen_tages_subsub_stage', a, function (d) { el('remaining').innerHTML = '[ Remaining = ' + d + '% ]'; });
    pm('Bind_sub_sub_stage_start_end_date', { user_id: a.user_id, substage_id: a.substage_id, subsubstage_id: a.subsubstage_id }, function (d) {
        var p = d.split(','); el('start').value = p[0] || ''; el('pdc').value = p[1] || '';
    });
    pm('check_sub_sub_stage_completion_date_over_or_not', a, function (d) { el('date_msg').innerHTML = d; el('dateover').value = d == 'Planned completion date over.' ? '1' : '0'; });
}
function percentChanged() {
    var p = parseInt(el('percentages').value, 10);
    if (isNaN(p)) { el('percent_msg').innerHTML = ''; return; }
    var done = function (d) { el('percent_msg').innerHTML = d; };
    if (val('hsubsub') != '') pm('Enter_Percentage_sub_sub_stage', { user_id: val('user'), substage_id: val('hsub'), subsubstage_id: val('hsubsub'), percentages: p }, done);
    else pm('Enter_Percen_tagesub_sta_ge', { user_id: val('user'), substage_id: val('hsub'), percentages: p }, done);
}
function startTime() {
    var t = ids.timesel;
    return val(t + '_Hour') + ':' + val(t + '_Minute') + ' ' + val(t + '_AmPm');
}
function minutesChanged() {
    pm('find_endtimepicker', { start_time: startTime(), Minutes: el('minutes').value || '0' }, function (d) { el('end_time').value = d; });
}
function saveWork() {
    var a = {
        user_id: val('user'), substage_id: val('hsub'), Mainstage_ID: val('hmain'), subsubstage_id: val('hsubsub'),
        project_id: val('project'), client_id: val('client'), work_details: val('progress'), percentages: el('percentages').value,
        Cost_val: val('cost'), ExpensesDesc: val('costdesc'), travel_expenses: val('travel'), travel_desc: el('travel_desc').value,
        mtrl_txt: val('mtrl'), mtrl_txtdesc: el('mtrl_desc').value, empid: val('eid'), _mom_Title: val('mom'),
        _Brief_discussion: val('brief'), _action: val('action'), path: '', start_time: startTime(), end_time: el('end_time').value,
        dateover_or_not: el('dateover').value, remark: el('remark').value, otherExpenses: val('other'), otherExpensesDesc: el('other_desc').value
    };
    if (a.substage_id == '' || a.end_time == '') { alert('Select a stage and enter the minutes worked.'); return; }
    pm('Add_work_details', a, function (d) { if (d == 'm') { alert('Work details saved.'); el('show').click(); } else alert('Work details not saved.'); });
}
// After a postback the client-filled lists hold only the picked values: fill them again, keeping the picks.
window.onload = function () {
    var keep = { project: val('project'), main: val('main'), sub: val('sub'), task: val('task') };
    if (el('client').selectedIndex > 0) clientChanged(keep);
};
</script>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Daily work entry</h3>
<p>Employee: <asp:Label ID="lblName" runat="server" /> &nbsp; Date: <asp:TextBox ID="txtdate" runat="server" ReadOnly="true" /></p>
<asp:HiddenField ID="hf_EID" runat="server" />
<asp:HiddenField ID="hf_user_id" runat="server" />
<asp:HiddenField ID="hf_main_stage_id" runat="server" />
<asp:HiddenField ID="hf_sub_stage_id" runat="server" />
<asp:HiddenField ID="hf_sub_sub_stage_id" runat="server" />
<asp:HiddenField ID="hf_task_id" runat="server" />
<asp:HiddenField ID="hf_value" runat="server" />
<input type="hidden" id="dateover" value="0" />
<table>
<tr><td>Client</td><td><asp:DropDownList ID="ddl_client" runat="server" AppendDataBoundItems="true" DataTextField="CName" DataValueField="CID" onchange="clientChanged()" /></td></tr>
<tr><td>Customer met</td><td><asp:DropDownList ID="ddlcustnm" runat="server" AppendDataBoundItems="true" DataTextField="CName" DataValueField="CID" onchange="custChanged()" /> <span id="custdata"></span></td></tr>
<tr><td>Project</td><td><pm:ClientFilledDropDownList ID="ddl_projectclientwise" runat="server" onchange="projectChanged()" /></td></tr>
<tr><td>Activity</td><td><pm:ClientFilledDropDownList ID="ddl_projectmain_stage" runat="server" onchange="mainChanged()" /></td></tr>
<tr><td>Stage</td><td><pm:ClientFilledDropDownList ID="ddl_sub_stages_list" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_item_name_SelectedIndexChanged" onchange="subChanged()" />
    <asp:Label ID="lbl_Remaining_percentages" runat="server" /></td></tr>
<tr id="task_row" style="display:none"><td>Task</td><td><pm:ClientFilledDropDownList ID="ddl_subsubstage" runat="server" onchange="taskChanged()"><asp:ListItem Value="">-Select-</asp:ListItem></pm:ClientFilledDropDownList></td></tr>
<tr><td>Start / completion date</td><td><asp:TextBox ID="txt_startdate" runat="server" ReadOnly="true" /> <asp:TextBox ID="txt_pdcdate" runat="server" ReadOnly="true" OnTextChanged="txt_pdcdate_TextChanged" />
    <span id="date_msg"></span></td></tr>
<tr><td></td><td><asp:Label ID="lbl_message" runat="server" ForeColor="Red" />
    <asp:LinkButton ID="send_request_for_date_change" runat="server" Visible="false" OnClick="send_request_for_date_change_Click">Request a completion date change</asp:LinkButton>
    <asp:LinkButton ID="lnk_request_for_percentages" runat="server" Visible="false" OnClick="lnk_request_for_percentages_Click">Request a percentage change</asp:LinkButton></td></tr>
<tr><td>Work done</td><td><asp:TextBox ID="txt_sub_stages_progress" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
<tr><td>Percentage</td><td><input type="text" id="percentages" size="5" onchange="percentChanged()" /> <span id="percent_msg" style="color:red"></span></td></tr>
<tr><td>Start time</td><td><MKB:TimeSelector ID="TimeSelector_start_time" runat="server" /> Minutes <input type="text" id="minutes" size="5" onchange="minutesChanged()" />
    End <input type="text" id="end_time" size="6" readonly="readonly" /> Today's total: <span id="total_time"></span></td></tr>
<tr><td>Expense</td><td><asp:TextBox ID="txt_cost" runat="server" AutoPostBack="true" OnTextChanged="txt_cost_TextChanged" /> for <asp:TextBox ID="txt_sub_expenses" runat="server" />
    <asp:Label ID="lbl_show_cost_msg" runat="server" ForeColor="Red" /> <asp:Label ID="lbl_cost_msg" runat="server" ForeColor="Red" /></td></tr>
<tr><td>Travel</td><td><asp:TextBox ID="txt_travel" runat="server" /> for <input type="text" id="travel_desc" /></td></tr>
<tr><td>Material</td><td><asp:TextBox ID="txt_mtrl" runat="server" /> for <input type="text" id="mtrl_desc" /> Item <asp:DropDownList ID="ddl_itemlist" runat="server" AppendDataBoundItems="true" DataTextField="item_name" DataValueField="item_id" /></td></tr>
<tr><td>Other</td><td><asp:TextBox ID="txt_other" runat="server" /> for <input type="text" id="other_desc" /></td></tr>
<tr><td>Remark</td><td><input type="text" id="remark" size="50" /></td></tr>
<tr><td>Minutes of meeting</td><td>Title <asp:TextBox ID="txt_mom_Title" runat="server" /> Discussion <asp:TextBox ID="txt_Brief_discussion" runat="server" /> Next action <asp:TextBox ID="txt_action" runat="server" /></td></tr>
<tr><td>Attachment</td><td><asp:FileUpload ID="fileupload" runat="server" /></td></tr>
<tr><td></td><td><input type="button" value="Save" onclick="saveWork()" />
    <asp:Button ID="btn_submittimesheet" runat="server" Text="Save with attachment" OnClick="btn_submittimesheet_Click" />
    <asp:Button ID="Button1" runat="server" Text="Show entries" OnClick="Button1_Click" /></td></tr>
</table>
<asp:Panel ID="pnl_showgird" runat="server" Visible="false">
<asp:GridView ID="gv_dailytimesheet" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
    OnRowEditing="gv_dailytimesheet_RowEditing" OnRowCancelingEdit="gv_dailytimesheet_RowCancelingEdit" OnRowUpdating="gv_dailytimesheet_RowUpdating"
    OnRowDeleting="gv_dailytimesheet_RowDeleting" OnRowDataBound="gv_dailytimesheet_RowDataBound" OnPageIndexChanging="gv_dailytimesheet_PageIndexChanging">
<Columns>
<asp:TemplateField HeaderText="No.">
    <ItemTemplate><asp:Label ID="lbl_workprogress_id" runat="server" Text='<%# Eval("work_progress_id") %>' /></ItemTemplate>
    <EditItemTemplate><asp:Label ID="lbl_workprogress_id" runat="server" Text='<%# Eval("work_progress_id") %>' /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Date">
    <ItemTemplate><asp:Label ID="Label10" runat="server" Text='<%# Eval("add_date") %>' /></ItemTemplate>
    <EditItemTemplate><asp:Label ID="Label10" runat="server" Text='<%# Eval("add_date") %>' /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Work done">
    <ItemTemplate><%# HttpUtility.HtmlEncode(Convert.ToString(Eval("progress_desc"))) %></ItemTemplate>
    <EditItemTemplate><asp:TextBox ID="txt_Work_progress" runat="server" Text='<%# Eval("progress_desc") %>' /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="%">
    <ItemTemplate><%# Eval("progress_percentages") %></ItemTemplate>
    <EditItemTemplate><asp:TextBox ID="txt_progress_time" runat="server" Text='<%# Eval("progress_percentages") %>' Columns="5" /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Expense">
    <ItemTemplate><%# Eval("daily_expenses_cost") %> <%# HttpUtility.HtmlEncode(Convert.ToString(Eval("daily_expenses_description"))) %></ItemTemplate>
    <EditItemTemplate><asp:TextBox ID="txt_expenses_cost" runat="server" Text='<%# Eval("daily_expenses_cost") %>' Columns="6" />
        <asp:TextBox ID="txt_expenses_desc" runat="server" Text='<%# Eval("daily_expenses_description") %>' /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField>
    <ItemTemplate><asp:LinkButton ID="lnkEdit" runat="server" CommandName="Edit" Text="Edit" />
        <asp:LinkButton ID="lnkDelete" runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Delete this entry?');" /></ItemTemplate>
    <EditItemTemplate><asp:LinkButton ID="lnkUpdate" runat="server" CommandName="Update" Text="Update" />
        <asp:LinkButton ID="lnkCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
</asp:TemplateField>
</Columns>
</asp:GridView>
</asp:Panel>
<asp:Button ID="btn_popup_target" runat="server" Style="display:none" />
<asp:Panel ID="pnl_popup" runat="server" Style="position:fixed; top:30%; left:30%; background:#fff; border:1px solid #888; padding:10px;">
    <asp:Label ID="lbl_date_completion_msg" runat="server" />
    <asp:Label ID="lbl_msg_for_percentages" runat="server" />
    <p><asp:LinkButton ID="lnk_date_approval" runat="server" OnClick="send_request_for_date_change_Click">Send request for date extension</asp:LinkButton>
    <asp:LinkButton ID="lnk_per_approval" runat="server" OnClick="lnk_request_for_percentages_Click">Send request for percentage change</asp:LinkButton>
    <input type="button" id="btn_popup_close" runat="server" value="Close" /></p>
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="popup_for_date_approval" runat="server" TargetControlID="btn_popup_target" PopupControlID="pnl_popup" CancelControlID="btn_popup_close" />
</asp:Content>
