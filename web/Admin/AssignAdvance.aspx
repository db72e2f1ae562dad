<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssignAdvance.aspx.cs" Inherits="Admin_AssignAdvance" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Assign Advance</h3>
<asp:SqlDataSource ID="sdsEmployees" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
    SelectCommand="select EID, EName from EmployeeMaster where user_id = @user_id order by EName">
    <SelectParameters><asp:SessionParameter Name="user_id" SessionField="User_id" /></SelectParameters>
</asp:SqlDataSource>
<p>Employee <asp:DropDownList ID="ddlEName" runat="server" DataSourceID="sdsEmployees" DataTextField="EName" DataValueField="EID" AppendDataBoundItems="true" />
Advance <asp:TextBox ID="txtAdvanceAmount" runat="server" />
<asp:Button ID="btnSubmitAdvance" runat="server" Text="Assign" OnClick="btnSubmitAdvance_Click" />
<asp:Button ID="btnShow" runat="server" Text="Show Advances" OnClick="btnShow_Click" /></p>
<asp:Label ID="lblInsert" runat="server" ForeColor="Green" /> <asp:Label ID="lblPrevBal" runat="server" />
<asp:Label ID="lblView" runat="server" ForeColor="Red" />
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundField DataField="AssignedDate" HeaderText="Assigned" />
<asp:BoundField DataField="AssignAdvance" HeaderText="Advance" />
<asp:BoundField DataField="TotalExpenses" HeaderText="Total Expenses" />
<asp:BoundField DataField="TillDate" HeaderText="Till" />
<asp:BoundField DataField="Sanctioned" HeaderText="Sanctioned" />
<asp:BoundField DataField="Balance" HeaderText="Balance" />
</Columns>
</asp:GridView>
</asp:Content>
