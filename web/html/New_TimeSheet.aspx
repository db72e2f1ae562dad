<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="New_TimeSheet.aspx.cs" Inherits="html_New_TimeSheet" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Project time sheet</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Project plan with progress</h3>
    Project:
    <asp:DropDownList ID="ddl_projectclientwise" runat="server" AutoPostBack="true" AppendDataBoundItems="true"
        DataTextField="PName" DataValueField="PrID" OnSelectedIndexChanged="ddl_projectclientwise_SelectedIndexChanged">
    </asp:DropDownList>
    <div id="timesheet"><%= sbody %></div>
</asp:Content>
