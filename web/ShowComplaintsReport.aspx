<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ShowComplaintsReport.aspx.cs" Inherits="ShowComplaintsReport" MasterPageFile="~/ServiceMaster.master" EnableEventValidation="false" %>
<%-- Event validation is off: Mono's RadioButton validates a radio group that the browser did not post (none checked) and refuses the postback. --%>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
<script type="text/javascript">
function callPage(method, args, done) {
    var xhr = new XMLHttpRequest();
    xhr.open('POST', 'ShowComplaintsReport.aspx/' + method, true);
    xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    xhr.onload = function () { done(new DOMParser().parseFromString(JSON.parse(xhr.responseText).d || '<r/>', 'text/xml')); };
    xhr.send(JSON.stringify(args));
}
function text(node, name) { var n = node.getElementsByTagName(name)[0]; return n ? n.textContent : ''; }
function showPopup(id) {
    var uid = document.getElementById('<%= hf_user_id.ClientID %>').value;
    document.getElementById('<%= hf_quotatio_enquiry_lead_id.ClientID %>').value = id;
    callPage('find_person_mobile_no', { CID: id, user_id: uid }, function (x) {
        document.getElementById('<%= lbl_customer_name_val.ClientID %>').textContent = text(x, 'customernm');
    });
    callPage('bindcomplaintdetails', { enq_quot_id: id, userid: uid }, function (x) {
        var map = { '<%= txt_vendorcode.ClientID %>': 'vendorcode', '<%= TextBox1.ClientID %>': 'industrytype', '<%= txt_dept.ClientID %>': 'department',
            '<%= txt_designation.ClientID %>': 'designation', '<%= txt_timein.ClientID %>': 'timein', '<%= txt_timeout.ClientID %>': 'timeout',
            '<%= txt_visit.ClientID %>': 'visittype', '<%= txt_remark.ClientID %>': 'remark' };
        for (var k in map) document.getElementById(k).value = text(x, map[k]);
    });
    callPage('bindmachinedetails', { enq_quot_id: id, userid: uid }, function (x) {
        var rows = x.getElementsByTagName('Machindetails'), html = '';
        for (var i = 0; i < rows.length; i++)
            html += '<tr><td>' + ['SrNo', 'MachineName', 'MachFault', 'ElectFaulr', 'Working', 'MChrs'].map(function (c) { return text(rows[i], c); }).join('</td><td>') + '</td></tr>';
        document.getElementById('machines').innerHTML = html;
    });
    document.getElementById('<%= Panel1.ClientID %>').style.display = 'block';
    return false;
}
</script>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3><asp:Label ID="Label23" runat="server" Text="Service Reports" /></h3>
<asp:HiddenField ID="hf_load_postback_eq_quot_check" runat="server" />
<asp:HiddenField ID="hf_serch_value" runat="server" />
<asp:HiddenField ID="hf_user_id" runat="server" />
<asp:HiddenField ID="hf_from_date" runat="server" />
<asp:HiddenField ID="hf_todate" runat="server" />
<asp:HiddenField ID="hf_date" runat="server" />
<asp:HiddenField ID="hf_month_no" runat="server" />
<asp:HiddenField ID="hf_year_no" runat="server" />
<asp:HiddenField ID="hf_total_row_count" runat="server" />
<asp:HiddenField ID="hf_selecttype" runat="server" />
<asp:HiddenField ID="hf_complaint" runat="server" />
<asp:HiddenField ID="hf_commissioning" runat="server" />
<asp:HiddenField ID="hf_amc" runat="server" />
<asp:Panel ID="pln_show_Enq_Quo_reoprt" runat="server">
<asp:RadioButton ID="rb_Complaint_report" runat="server" GroupName="report" Text="Complaint" Checked="true" AutoPostBack="true" OnCheckedChanged="rb_Complaint_CheckedChanged" />
<asp:RadioButton ID="rb_commissioning_reoprt" runat="server" GroupName="report" Text="Commissioning" AutoPostBack="true" OnCheckedChanged="rb_commissioning_CheckedChanged" />
<asp:RadioButton ID="rb_AMC_report" runat="server" GroupName="report" Text="AMC" AutoPostBack="true" OnCheckedChanged="rb_AMC_CheckedChanged" />
<asp:RadioButton ID="rb_warranty_service" runat="server" GroupName="report" Text="Warranty Service" AutoPostBack="true" OnCheckedChanged="rb_warranty_service_CheckedChanged" />
<asp:CustomValidator ID="CustomValidator1111" runat="server" ValidationGroup="search" />
<br />
Search by: <asp:DropDownList ID="ddl_search_value" runat="server">
<asp:ListItem Value="0" Text="-Select-" /><asp:ListItem Value="1" Text="Customer" /><asp:ListItem Value="2" Text="Complaint" />
<asp:ListItem Value="3" Text="Model" /><asp:ListItem Value="4" Text="Product" /><asp:ListItem Value="5" Text="Employee" />
</asp:DropDownList>
<asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddl_search_value" InitialValue="0" ValidationGroup="search" />
<asp:DropDownList ID="ddl_customer_name_list" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_customer_name_list_SelectedIndexChanged" />
<asp:DropDownList ID="ddl_Complaint" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_Complaint_SelectedIndexChanged" />
<asp:DropDownList ID="ddlproduct_name" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlproduct_name_SelectedIndexChanged" />
<asp:DropDownList ID="ddl_model_name" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_model_name_SelectedIndexChanged" />
<asp:DropDownList ID="ddl_employee_wise_search" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_employee_wise_search_SelectedIndexChanged" />
<br />
<asp:TextBox ID="txt_from_date_search" runat="server" AutoPostBack="true" OnTextChanged="txt_from_date_search_TextChanged" />
<ajaxToolkit:TextBoxWatermarkExtender ID="TextBoxWatermarkExtender2" runat="server" TargetControlID="txt_from_date_search" WatermarkText="From date" />
<ajaxToolkit:CalendarExtender ID="CalendarExtender8" runat="server" TargetControlID="txt_from_date_search" Format="dd/MM/yyyy" />
<asp:TextBox ID="txt_to_date_search" runat="server" AutoPostBack="true" OnTextChanged="txt_to_date_search_TextChanged" />
<ajaxToolkit:TextBoxWatermarkExtender ID="TextBoxWatermarkExtender1" runat="server" TargetControlID="txt_to_date_search" WatermarkText="To Date" />
<ajaxToolkit:CalendarExtender ID="CalendarExtender9" runat="server" TargetControlID="txt_to_date_search" Format="dd/MM/yyyy" />
<asp:Panel ID="Panel2" runat="server">
<div id="div_lead_previ_next" runat="server">
<asp:Button ID="btn_Previous_week" runat="server" Text="Previous" OnClick="btn_Previous_week_Click" />
<asp:Label ID="lbl_month_name_year" runat="server" />
<asp:Button ID="btnNextWeek" runat="server" Text="Next" OnClick="btnNextWeek_Click" />
<asp:Button ID="btn_exp1" runat="server" Text="Export to Excel" OnClick="btn_exp1_Click" />
</div>
</asp:Panel>
<asp:Label ID="lbl_msg_for_end" runat="server" ForeColor="Red" />
<asp:Label ID="lbl_message" runat="server" />
<div id="grd_div" runat="server">
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
    OnPageIndexChanging="GridView1_PageIndexChanging" OnRowDataBound="GridView1_RowDataBound">
<Columns>
<asp:TemplateField HeaderText="Report No"><ItemTemplate><%# Eval("fillid") %><asp:HiddenField ID="hf_visittype" runat="server" Value='<%# Eval("visittype") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="complaintnm" HeaderText="Complaint" />
<asp:BoundField DataField="customernm" HeaderText="Customer" />
<asp:TemplateField HeaderText="Date"><ItemTemplate><asp:Label ID="lbl_registereddate" runat="server" Text='<%# Eval("registerdate") %>' /><asp:Label ID="lbl_attendeddate" runat="server" Text='<%# Eval("attenddate") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="EName" HeaderText="Employee" />
<asp:BoundField DataField="pname" HeaderText="Product" />
<asp:BoundField DataField="modelnm" HeaderText="Model" />
<asp:BoundField DataField="warranty" HeaderText="Warranty" />
<asp:BoundField DataField="siteproblem" HeaderText="Site problem" />
<asp:BoundField DataField="sitecondition" HeaderText="Site condition" />
<asp:BoundField DataField="solution" HeaderText="Solution" />
<asp:BoundField DataField="charges" HeaderText="Charges" />
<asp:BoundField DataField="quantity" HeaderText="Quantity" />
<asp:BoundField DataField="collectletter" HeaderText="Letter" />
<asp:BoundField DataField="days" HeaderText="Days" />
<asp:BoundField DataField="invoice" HeaderText="Invoice" />
<asp:TemplateField HeaderText="Letter file"><ItemTemplate><asp:HyperLink ID="hyper_filelink" runat="server" NavigateUrl='<%# Eval("uploadpath") %>' Text="View" Target="_blank" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Details"><ItemTemplate><a href="#" onclick='return showPopup(<%# Eval("fillid") %>)'>Details</a></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</div>
</asp:Panel>
<asp:Button ID="btn_popup21" runat="server" Style="display:none" />
<asp:Panel ID="Panel1" runat="server" Style="display:none; border:1px solid #333; padding:10px">
<asp:Label ID="Label71" runat="server" Text="Customer:" /> <asp:Label ID="lbl_customer_name_val" runat="server" />
<asp:Label ID="lbl_enq_quotation_no_date_heading" runat="server" />
<asp:HiddenField ID="hf_quotatio_enquiry_lead_id" runat="server" />
<asp:HiddenField ID="HiddenField1" runat="server" />
<asp:Panel ID="pnlCrDetails" runat="server">
<table>
<tr><td><asp:Label ID="Label1" runat="server" Text="Vendor code" /></td><td><asp:TextBox ID="txt_vendorcode" runat="server" ReadOnly="true" /></td>
<td><asp:Label ID="Label3" runat="server" Text="Industry type" /></td><td><asp:TextBox ID="TextBox1" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="Department" /></td><td><asp:TextBox ID="txt_dept" runat="server" ReadOnly="true" /></td>
<td><asp:Label ID="Label4" runat="server" Text="Designation" /></td><td><asp:TextBox ID="txt_designation" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Label ID="Label5" runat="server" Text="Time in" /></td><td><asp:TextBox ID="txt_timein" runat="server" ReadOnly="true" /></td>
<td><asp:Label ID="Label6" runat="server" Text="Time out" /></td><td><asp:TextBox ID="txt_timeout" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Label ID="Label7" runat="server" Text="Visit type" /></td><td><asp:TextBox ID="txt_visit" runat="server" ReadOnly="true" /></td>
<td><asp:Label ID="Label8" runat="server" Text="Remark" /></td><td><asp:TextBox ID="txt_remark" runat="server" ReadOnly="true" /></td></tr>
</table>
<table border="1"><thead><tr><th>Sr No</th><th>Machine</th><th>Mechanical fault</th><th>Electrical fault</th><th>Working</th><th>Hrs</th></tr></thead><tbody id="machines"></tbody></table>
</asp:Panel>
<asp:Label ID="lbl_followup_msg" runat="server" />
<div id="follwup_update_submit" runat="server"><input type="button" value="Close" onclick="this.parentNode.parentNode.style.display='none'" /></div>
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="model_popup_show_cust_person_info" runat="server" TargetControlID="btn_popup21" PopupControlID="Panel1" />
</asp:Content>
