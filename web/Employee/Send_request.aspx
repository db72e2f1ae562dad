<%@ Page Title="Send request" Language="C#" MasterPageFile="~/html/MasterPage.master" AutoEventWireup="true" CodeBehind="Send_request.aspx.cs" Inherits="html_Send_request" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Panel ID="pnl_date_request" runat="server" Visible="false">
<h3>Request for change completion date</h3>
<table>
<tr><td><asp:Label ID="lbl_Completion_date" runat="server" Text="Existing completion date" /></td><td><asp:TextBox ID="txt_existing_comp_date" runat="server" ReadOnly="true" /></td></tr>
<tr><td><asp:Label ID="Label1" runat="server" Text="Proposed completion date" /></td><td><asp:TextBox ID="txt_proposed_completiondate" runat="server" />
    <ajaxToolkit:CalendarExtender ID="ce_proposed_completiondate" runat="server" TargetControlID="txt_proposed_completiondate" Format="dd-MM-yyyy" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator10" runat="server" ControlToValidate="txt_proposed_completiondate" ValidationGroup="date" ErrorMessage="Enter the proposed date" /></td></tr>
<tr><td><asp:Label ID="lbl_reason" runat="server" Text="Reason" /></td><td><asp:TextBox ID="txt_reason_desc" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /></td></tr>
<tr><td></td><td><asp:Button ID="btn_send_request" runat="server" Text="Send request" ValidationGroup="date" OnClick="btn_send_request_Click" /></td></tr>
</table>
</asp:Panel>
<asp:Panel ID="pnl_request_for_percentages" runat="server" Visible="false">
<h3>Request for change percentages</h3>
<table>
<tr><td><asp:Label ID="Label2" runat="server" Text="Total percentage" /></td><td><asp:TextBox ID="txt_percentages" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txt_percentages" ValidationGroup="per" ErrorMessage="Enter the percentage" /></td></tr>
<tr><td><asp:Label ID="Label4" runat="server" Text="Reason" /></td><td><asp:TextBox ID="txt_reason_forpercentages" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /></td></tr>
<tr><td></td><td><asp:Button ID="btn_send_request_percentages" runat="server" Text="Send request" ValidationGroup="per" OnClick="btn_send_request_percentages_Click" /></td></tr>
</table>
<asp:Label ID="lbl_msg_percentages" runat="server" />
</asp:Panel>
</asp:Content>
