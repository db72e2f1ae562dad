<%@ Page Title="Send request" Language="C#" MasterPageFile="~/html/MasterPage.master" AutoEventWireup="true" CodeBehind="Send_request.aspx.cs" Inherits="html_Send_requset" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3><asp:Label ID="lbl_heading" runat="server" /></h3>
<div id="div_date_channge" runat="server">
<table>
<tr><td>Existing completion date</td><td><asp:TextBox ID="txt_existing_comp_date" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Proposed completion date (dd-mm-yyyy)</td><td><asp:TextBox ID="txt_proposed_completiondate" runat="server" /></td></tr>
<tr><td>Reason</td><td><asp:TextBox ID="txt_reason_desc" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /></td></tr>
<tr><td></td><td><asp:Button ID="btn_send_request" runat="server" Text="Send request" OnClick="btn_send_request_Click" /></td></tr>
</table>
</div>
<div id="div_percentages" runat="server">
<table>
<tr><td>Total percentage</td><td><asp:TextBox ID="txt_percentages" runat="server" /></td></tr>
<tr><td>Reason</td><td><asp:TextBox ID="txt_reason_forpercentages" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /></td></tr>
<tr><td></td><td><asp:Button ID="btn_send_request_percentages" runat="server" Text="Send request" OnClick="btn_send_request_percentages_Click" /></td></tr>
</table>
<asp:Label ID="lbl_msg_percentages" runat="server" />
</div>
</asp:Content>
