<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DebtorsMaster.aspx.cs" Inherits="html_DebtorsMaster" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
<script type="text/javascript">
function fillClient(ddl) {
    var city = document.getElementById('<%= txtCrCity.ClientID %>');
    var mail = document.getElementById('<%= txtemailid.ClientID %>');
    var person = document.getElementById('<%= ddlpname.ClientID %>');
    city.value = ''; mail.value = ''; person.value = '';
    if (ddl.selectedIndex <= 0) return;
    var xhr = new XMLHttpRequest();
    xhr.open('POST', 'DebtorsMaster.aspx/Bind_custdata_list', true);
    xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    xhr.onload = function () {
        var parts = JSON.parse(xhr.responseText).d.split(',');
        if (parts.length < 3) return;
        mail.value = parts.pop();
        person.value = parts.pop();
        city.value = parts.join(',');
    };
    xhr.send(JSON.stringify({ user_id: document.getElementById('<%= hf_id.ClientID %>').value, CID: ddl.value }));
}
</script>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Debtors Master</h3>
<asp:HiddenField ID="hf_id" runat="server" />
<asp:Button ID="btnAddNew" runat="server" Text="Add New" OnClick="btnAddNew_Click" CausesValidation="false" />
<asp:Button ID="btnImport" runat="server" Text="Import" OnClick="btnImport_Click" CausesValidation="false" />
<asp:Button ID="btnShowOutside" runat="server" Text="Show Outside" OnClick="btnShowOutside_Click" CausesValidation="false" />
<asp:Panel ID="pnlAdd" runat="server">
<table>
<tr><td>Invoice No</td><td><asp:TextBox ID="txtInvoice_No" runat="server" /></td></tr>
<tr><td>Invoice Date</td><td><asp:TextBox ID="txtDate" runat="server" placeholder="yyyy-mm-dd" /></td></tr>
<tr><td>Client</td><td><asp:DropDownList ID="ddlCrName" runat="server" DataTextField="CName" DataValueField="CID" onchange="fillClient(this)" /></td></tr>
<tr><td>City</td><td><asp:TextBox ID="txtCrCity" runat="server" /></td></tr>
<tr><td>Contact person</td><td><asp:TextBox ID="ddlpname" runat="server" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox ID="txtemailid" runat="server" /></td></tr>
<tr><td>PO No</td><td><asp:TextBox ID="txtpono" runat="server" /></td></tr>
<tr><td>Amount</td><td><asp:TextBox ID="txtAmount" runat="server" /></td></tr>
<tr><td>Payment terms (date)</td><td><asp:TextBox ID="TextBox1" runat="server" placeholder="yyyy-mm-dd" /></td></tr>
<tr><td>Remarks</td><td><asp:TextBox ID="txtRemarks" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td>Assign to</td><td><asp:CheckBoxList ID="ddl_employee11" runat="server" DataSourceID="sdsEmployees" DataTextField="EName" DataValueField="ECode" /></td></tr>
</table>
<asp:SqlDataSource ID="sdsEmployees" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
    SelectCommand="select EName, ECode from EmployeeMaster where user_id = @user_id order by EName">
    <SelectParameters><asp:SessionParameter Name="user_id" SessionField="User_id" /></SelectParameters>
</asp:SqlDataSource>
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
<asp:Label ID="lblInsert" runat="server" Visible="false" ForeColor="Green" />
</asp:Panel>
<asp:Panel ID="pnlUpload" runat="server" Visible="false">
<p>Import from Excel is not available.</p>
<asp:Button ID="btnUploadFile" runat="server" Text="Upload" OnClick="btnUploadFile_Click" CausesValidation="false" />
<asp:Button ID="btn_cancel" runat="server" Text="Cancel" OnClick="btn_cancel_Click" CausesValidation="false" />
</asp:Panel>
</asp:Content>
