<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AttendanceMaster.aspx.cs" Inherits="Admin_AttendanceMaster" MasterPageFile="~/html/MasterPage.master" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:Button ID="Button4" runat="server" Text="Back" OnClick="Button4_Click" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
    SelectCommand="select * from TestMonthly" />
<asp:Panel ID="Panel2" runat="server" Visible="false">
<h4>Attendance register: <asp:Label ID="lblMsg1" runat="server" /></h4>
<rsweb:ReportViewer ID="ReportViewer2" runat="server">
<LocalReport ReportPath="html/AttendanceRegister28.rdlc"><DataSources><rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="DataSet1" /></DataSources></LocalReport>
</rsweb:ReportViewer>
</asp:Panel>
<asp:Panel ID="Panel4" runat="server" Visible="false">
<h4>Attendance register: <asp:Label ID="lblMsg2" runat="server" /></h4>
<rsweb:ReportViewer ID="ReportViewer3" runat="server">
<LocalReport ReportPath="html/AttendanceRegister29.rdlc"><DataSources><rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="DataSet1" /></DataSources></LocalReport>
</rsweb:ReportViewer>
</asp:Panel>
<asp:Panel ID="Panel3" runat="server" Visible="false">
<h4>Attendance register: <asp:Label ID="lblMsg3" runat="server" /></h4>
<rsweb:ReportViewer ID="ReportViewer1" runat="server">
<LocalReport ReportPath="html/AttendanceRegister30.rdlc"><DataSources><rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="DataSet1" /></DataSources></LocalReport>
</rsweb:ReportViewer>
</asp:Panel>
<asp:Panel ID="Panel5" runat="server" Visible="false">
<h4>Attendance register: <asp:Label ID="lblMsg4" runat="server" /></h4>
<rsweb:ReportViewer ID="ReportViewer4" runat="server">
<LocalReport ReportPath="html/AttendanceRegister31.rdlc"><DataSources><rsweb:ReportDataSource DataSourceId="SqlDataSource1" Name="DataSet1" /></DataSources></LocalReport>
</rsweb:ReportViewer>
</asp:Panel>
</asp:Content>
