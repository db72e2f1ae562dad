<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AttendanceRegister.aspx.cs" Inherits="html_AttendanceRegister" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Attendance Register</h3>
<asp:HiddenField ID="hfpageload" runat="server" />
<asp:HiddenField ID="hf_year" runat="server" />
<asp:HiddenField ID="hf_month_no" runat="server" />
<asp:HiddenField ID="hf_user_id" runat="server" />
<p>Month <asp:DropDownList ID="ddlMonth" runat="server">
<asp:ListItem>-Select Month-</asp:ListItem>
<asp:ListItem Value="1">January</asp:ListItem><asp:ListItem Value="2">February</asp:ListItem><asp:ListItem Value="3">March</asp:ListItem>
<asp:ListItem Value="4">April</asp:ListItem><asp:ListItem Value="5">May</asp:ListItem><asp:ListItem Value="6">June</asp:ListItem>
<asp:ListItem Value="7">July</asp:ListItem><asp:ListItem Value="8">August</asp:ListItem><asp:ListItem Value="9">September</asp:ListItem>
<asp:ListItem Value="10">October</asp:ListItem><asp:ListItem Value="11">November</asp:ListItem><asp:ListItem Value="12">December</asp:ListItem>
</asp:DropDownList>
Year <asp:DropDownList ID="ddlYear" runat="server" />
<asp:Button ID="btn_show_reoprt_attandance" runat="server" Text="Show" OnClick="btn_show_reoprt_attandance_Click" />
<asp:Button ID="btnShow" runat="server" Text="Monthly Register" OnClick="btnShow_Click" />
<asp:Button ID="btnexport" runat="server" Text="Export to Excel" OnClick="btnexport_Click" Visible="false" /></p>
<p><asp:Button ID="btn_previus" runat="server" Text="Previous" OnClick="btn_previus_Click" />
<asp:Button ID="btn_next" runat="server" Text="Next" OnClick="btn_next_Click" />
<input type="button" value="Quick list" onclick="quickList()" /> <b id="quickMonth"></b></p>
<div id="quickTable"></div>
<asp:GridView ID="gv_show_attandance_reoprt_31days" runat="server" AutoGenerateColumns="false"
    OnRowDataBound="gv_show_attandance_reoprt_RowDataBound" OnRowCreated="gv_show_attandance_reoprt_31days_RowCreated">
<Columns>
<asp:TemplateField HeaderText="Employee"><ItemTemplate><%# Eval("EName") %><asp:Label ID="llb_row_id31" runat="server" Text='<%# Eval("Emp_id") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="1"><ItemTemplate><asp:Label ID="lbl01" runat="server" Text='<%# Eval("1") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="2"><ItemTemplate><asp:Label ID="lbl02" runat="server" Text='<%# Eval("2") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="3"><ItemTemplate><asp:Label ID="lbl03" runat="server" Text='<%# Eval("3") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="4"><ItemTemplate><asp:Label ID="lbl04" runat="server" Text='<%# Eval("4") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="5"><ItemTemplate><asp:Label ID="lbl05" runat="server" Text='<%# Eval("5") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="6"><ItemTemplate><asp:Label ID="lbl06" runat="server" Text='<%# Eval("6") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="7"><ItemTemplate><asp:Label ID="lbl07" runat="server" Text='<%# Eval("7") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="8"><ItemTemplate><asp:Label ID="lbl08" runat="server" Text='<%# Eval("8") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="9"><ItemTemplate><asp:Label ID="lbl09" runat="server" Text='<%# Eval("9") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="10"><ItemTemplate><asp:Label ID="lbl10" runat="server" Text='<%# Eval("10") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="11"><ItemTemplate><asp:Label ID="lbl11" runat="server" Text='<%# Eval("11") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="12"><ItemTemplate><asp:Label ID="lbl12" runat="server" Text='<%# Eval("12") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="13"><ItemTemplate><asp:Label ID="lbl13" runat="server" Text='<%# Eval("13") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="14"><ItemTemplate><asp:Label ID="lbl14" runat="server" Text='<%# Eval("14") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="15"><ItemTemplate><asp:Label ID="lbl15" runat="server" Text='<%# Eval("15") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="16"><ItemTemplate><asp:Label ID="lbl16" runat="server" Text='<%# Eval("16") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="17"><ItemTemplate><asp:Label ID="lbl17" runat="server" Text='<%# Eval("17") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="18"><ItemTemplate><asp:Label ID="lbl18" runat="server" Text='<%# Eval("18") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="19"><ItemTemplate><asp:Label ID="lbl19" runat="server" Text='<%# Eval("19") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="20"><ItemTemplate><asp:Label ID="lbl20" runat="server" Text='<%# Eval("20") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="21"><ItemTemplate><asp:Label ID="lbl21" runat="server" Text='<%# Eval("21") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="22"><ItemTemplate><asp:Label ID="lbl22" runat="server" Text='<%# Eval("22") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="23"><ItemTemplate><asp:Label ID="lbl23" runat="server" Text='<%# Eval("23") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="24"><ItemTemplate><asp:Label ID="lbl24" runat="server" Text='<%# Eval("24") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="25"><ItemTemplate><asp:Label ID="lbl25" runat="server" Text='<%# Eval("25") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="26"><ItemTemplate><asp:Label ID="lbl26" runat="server" Text='<%# Eval("26") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="27"><ItemTemplate><asp:Label ID="lbl27" runat="server" Text='<%# Eval("27") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="28"><ItemTemplate><asp:Label ID="lbl28" runat="server" Text='<%# Eval("28") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="29"><ItemTemplate><asp:Label ID="lbl29" runat="server" Text='<%# Eval("29") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="30"><ItemTemplate><asp:Label ID="lbl30" runat="server" Text='<%# Eval("30") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="31"><ItemTemplate><asp:Label ID="lbl31" runat="server" Text='<%# Eval("31") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<script type="text/javascript">
function callPage(method, args, done) {
    var x = new XMLHttpRequest();
    x.open('POST', 'AttendanceRegister.aspx/' + method, true);
    x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    x.onload = function () { done(JSON.parse(x.responseText).d); };
    x.send(JSON.stringify(args));
}
function quickList() {
    var month = document.getElementById('<%= hf_month_no.ClientID %>').value, year = document.getElementById('<%= hf_year.ClientID %>').value;
    callPage('find_month_name', { MonthNo: month }, function (name) { document.getElementById('quickMonth').textContent = name + ' ' + year; });
    callPage('bind_Attendance_list', { MonthNo: month, YearNo: year, user_id: document.getElementById('<%= hf_user_id.ClientID %>').value }, function (xml) {
        var rows = new DOMParser().parseFromString(xml, 'text/xml').getElementsByTagName('AttendanceList'), html = '<table border="1">';
        for (var i = 0; i < rows.length; i++) {
            html += '<tr>';
            for (var c = rows[i].firstElementChild; c; c = c.nextElementSibling)
                html += '<td>' + c.nodeName.replace(/_x([0-9A-F]{4})_/g, function (m, h) { return String.fromCharCode(parseInt(h, 16)); }) + ': ' + c.textContent + '</td>';
            html += '</tr>';
        }
        document.getElementById('quickTable').innerHTML = rows.length ? html + '</table>' : 'No records';
    });
}
</script>
</asp:Content>
