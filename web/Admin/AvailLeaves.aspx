<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AvailLeaves.aspx.cs" Inherits="Admin_AvailLeaves" MasterPageFile="~/html/MasterPage.master" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="cc1" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Leaves</h3>
<asp:Button ID="btn_add_leave" runat="server" Text="Apply for Leave" OnClick="btn_add_leave_Click" />
<asp:Button ID="btn_back_date_reoprt" runat="server" Text="Back Date Report" OnClick="btn_back_date_reoprt_Click" />
<asp:Button ID="btn_show_leaves" runat="server" Text="Show Leaves" OnClick="btn_show_leaves_Click" Visible="false" />
<asp:Panel ID="Panel1" runat="server">
<asp:Panel ID="pnlTime" runat="server">
<p><asp:RadioButton ID="rbHalf" runat="server" GroupName="LeaveType" Text="Half Day" AutoPostBack="true" OnCheckedChanged="rbHalf_CheckedChanged" />
<asp:RadioButton ID="rbSingle" runat="server" GroupName="LeaveType" Text="Single Day" AutoPostBack="true" OnCheckedChanged="rbSingle_CheckedChanged" />
<asp:RadioButton ID="rbMultiple" runat="server" GroupName="LeaveType" Text="Multiple Days" AutoPostBack="true" OnCheckedChanged="rbMultiple_CheckedChanged" /></p>
<asp:Panel ID="pnlHalf" runat="server" Visible="false">
<asp:Label ID="Label1" runat="server" Text="Date" /> <asp:TextBox ID="txtDate" runat="server" />
<cc1:CalendarExtender ID="txtDate_CalendarExtender" runat="server" TargetControlID="txtDate" Format="yyyy-MM-dd" />
<asp:Label ID="Label2" runat="server" Text="Session" />
<asp:DropDownList ID="ddl_amPM_list" runat="server"><asp:ListItem>AM</asp:ListItem><asp:ListItem>PM</asp:ListItem></asp:DropDownList>
<asp:Label ID="Label3" runat="server" Text="Purpose" /> <asp:TextBox ID="txtPurpose" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlSingle" runat="server" Visible="false">
<asp:Label ID="Label46" runat="server" Text="Date" /> <asp:TextBox ID="txtDate1" runat="server" />
<cc1:CalendarExtender ID="txtDate1_CalendarExtender" runat="server" TargetControlID="txtDate1" Format="yyyy-MM-dd" />
<asp:Label ID="Label41" runat="server" Text="Purpose" /> <asp:TextBox ID="txtPurpose1" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlMultiple" runat="server" Visible="false">
<asp:Label ID="Label5" runat="server" Text="From" /> <asp:TextBox ID="txtFrom" runat="server" />
<cc1:CalendarExtender ID="txtFrom_CalendarExtender" runat="server" TargetControlID="txtFrom" Format="yyyy-MM-dd" />
<asp:Label ID="Label47" runat="server" Text="To" /> <asp:TextBox ID="txtTo" runat="server" />
<cc1:CalendarExtender ID="txtToDate_CalendarExtender" runat="server" TargetControlID="txtTo" Format="yyyy-MM-dd" />
<asp:Label ID="Label6" runat="server" Text="Purpose" /> <asp:TextBox ID="txtPurpose2" runat="server" />
</asp:Panel>
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" Visible="false" />
</asp:Panel>
<asp:Label ID="lblInsert" runat="server" ForeColor="Green" />
<asp:Panel ID="pnlPartial" runat="server">
<p>Employee <asp:DropDownList ID="ddlEName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEName_SelectedIndexChanged" />
Code <asp:TextBox ID="txtECode" runat="server" />
From <asp:TextBox ID="txtFrom_date" runat="server" />
<cc1:CalendarExtender ID="txtFrom_date_CalendarExtender" runat="server" TargetControlID="txtFrom_date" Format="yyyy-MM-dd" />
To <asp:TextBox ID="txtTo_date" runat="server" />
<cc1:CalendarExtender ID="txtTo_date_CalendarExtender" runat="server" TargetControlID="txtTo_date" Format="yyyy-MM-dd" />
<asp:Button ID="btnShowLeave" runat="server" Text="Show" OnClick="btnShowLeave_Click" /></p>
<asp:Label ID="lbl_show_masg" runat="server" ForeColor="Red" />
<asp:Panel ID="Panel3" runat="server">
<asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundField DataField="ECode" HeaderText="Code" />
<asp:BoundField DataField="FromDate" HeaderText="From" />
<asp:BoundField DataField="ToDate" HeaderText="To" />
<asp:BoundField DataField="Dayscount" HeaderText="Days" />
</Columns>
</asp:GridView>
</asp:Panel>
</asp:Panel>
<asp:Panel ID="pnl_back_date_report" runat="server">
<p>Report date <asp:TextBox ID="txt_report_date" runat="server" />
<cc1:CalendarExtender ID="txt_report_date_CalendarExtender" runat="server" TargetControlID="txt_report_date" Format="yyyy-MM-dd" />
Work done <asp:TextBox ID="txt_report_desc" runat="server" TextMode="MultiLine" />
<asp:Button ID="btn_submit_report" runat="server" Text="Submit Report" OnClick="btn_submit_report_Click" /></p>
<asp:Label ID="lbl_msg_report" runat="server" ForeColor="Green" />
</asp:Panel>
<asp:Panel ID="Panel2" runat="server">
<h4>My leaves</h4>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundField DataField="Purpose" HeaderText="Purpose" />
<asp:BoundField DataField="Type" HeaderText="Type" />
<asp:BoundField DataField="fromdatevar" HeaderText="From" />
<asp:BoundField DataField="Todatevar" HeaderText="To" />
<asp:BoundField DataField="Approve" HeaderText="Status" />
</Columns>
</asp:GridView>
</asp:Panel>
</asp:Panel>
</asp:Content>
