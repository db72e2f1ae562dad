<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="mainpage.aspx.cs" Inherits="Admin_mainpage" MasterPageFile="~/html/MasterPage.master" Title="Home" %>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2><asp:Label ID="lblName" runat="server" /></h2>
    <ul>
        <li id="lnkDebtorsMaster" runat="server" Visible="false"><a href="DebtorsMaster.aspx">Invoices to add <span class="badge"><%= count_invoice %></span></a></li>
        <li id="Li1" runat="server" Visible="false"><a href="ShowPending.aspx?showdue=Showduedate">Due dates <span class="badge"><%= count_date %></span></a></li>
    </ul>
</asp:Content>
