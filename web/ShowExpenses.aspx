<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ShowExpenses.aspx.cs" Inherits="ShowExpenses" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Expenses</h3>
<asp:HiddenField ID="hf_user_id" runat="server" />
<asp:HiddenField ID="hf_year_no_enquiry" runat="server" />
<asp:HiddenField ID="hf_month_no_enquiry" runat="server" />
<asp:HiddenField ID="hf_from_date_enquiry" runat="server" />
<asp:HiddenField ID="hf_todate_enquiry" runat="server" />
<asp:HiddenField ID="hf_date_enquiry" runat="server" />
<asp:HiddenField ID="hf_enq_quo_records_count" runat="server" />
<asp:SqlDataSource ID="sdsEmployees" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
    SelectCommand="select EID, EName from EmployeeMaster where user_id = @user_id order by EName">
    <SelectParameters><asp:SessionParameter Name="user_id" SessionField="User_id" /></SelectParameters>
</asp:SqlDataSource>
<p>Employee <asp:DropDownList ID="ddlEName" runat="server" DataSourceID="sdsEmployees" DataTextField="EName" DataValueField="EID" AppendDataBoundItems="true"
    AutoPostBack="true" OnSelectedIndexChanged="ddlEName_SelectedIndexChanged"><asp:ListItem Value="0">-Select-</asp:ListItem></asp:DropDownList>
<input type="button" value="MoM attachments" onclick="showAttachments()" /></p>
<ul id="attachments"></ul>
<script type="text/javascript">
function showAttachments() {
    var body = JSON.stringify({ user_id: document.getElementById('<%= hf_user_id.ClientID %>').value,
        UploadedEID: document.getElementById('<%= ddlEName.ClientID %>').value });
    var x = new XMLHttpRequest();
    x.open('POST', 'ShowExpenses.aspx/show_attachments', true);
    x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    x.onload = function () {
        var xml = new DOMParser().parseFromString(JSON.parse(x.responseText).d, 'text/xml');
        var rows = xml.getElementsByTagName('QuotationAttach'), html = '';
        for (var i = 0; i < rows.length; i++) {
            var a = rows[i].getElementsByTagName('attachment')[0], t = rows[i].getElementsByTagName('MomTitle')[0];
            html += '<li><a href="' + (a ? a.textContent : '') + '">' + (t ? t.textContent : '') + '</a></li>';
        }
        document.getElementById('attachments').innerHTML = html || 'No attachments';
    };
    x.send(body);
}
</script>
<p><asp:Button ID="btnPreEmp" runat="server" Text="Previous" OnClick="btnPreEmp_Click" />
<asp:Label ID="lblCurrentmonth" runat="server" Font-Bold="true" />
<asp:Button ID="btnNxtEmp" runat="server" Text="Next" OnClick="btnNxtEmp_Click" />
<asp:TextBox ID="txtFrmEmp" runat="server" Visible="false" /><asp:TextBox ID="txtToEmp" runat="server" Visible="false" /></p>
<asp:Label ID="lbl_reoprt_end_records" runat="server" ForeColor="Red" />
<asp:Label ID="lblView" runat="server" ForeColor="Red" />
<asp:Panel ID="Panel4" runat="server">
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundField DataField="add_date" HeaderText="Date" />
<asp:BoundField DataField="ename" HeaderText="Employee" />
<asp:BoundField DataField="daily_expenses_cost" HeaderText="Expenses" />
<asp:BoundField DataField="daily_expenses_description" HeaderText="Description" />
<asp:BoundField DataField="daily_travel_cost" HeaderText="Travel" />
<asp:BoundField DataField="daily_travel_description" HeaderText="Travel Description" />
<asp:BoundField DataField="daily_mtrl_cost" HeaderText="Material" />
<asp:BoundField DataField="daily_mtrl_description" HeaderText="Material Description" />
<asp:BoundField DataField="TotalExpenses" HeaderText="Total" />
</Columns>
</asp:GridView>
</asp:Panel>
</asp:Content>
