<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EventMater.aspx.cs" Inherits="Admin_EventMater" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Expense Master</h3>
<asp:Button ID="btnAddHeads" runat="server" Text="Add Expense Heads" OnClick="btnAddHeads_Click" />
<asp:Button ID="btnAssignLimit" runat="server" Text="Assign Limit" OnClick="btnAssignLimit_Click" />
<asp:Button ID="btnAssignGeade" runat="server" Text="Assign Grade" OnClick="btnAssignGeade_Click" />
<asp:Button ID="btnAssignAreaType" runat="server" Text="Assign Area Type" OnClick="btnAssignAreaType_Click" />
<asp:Button ID="btnAssignAdvance" runat="server" Text="Assign Advance" OnClick="btnAssignAdvance_Click" />
<asp:SqlDataSource ID="sdsHeads" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
    SelectCommand="select ExpenseHead from ExpenseHead where user_id = @user_id">
    <SelectParameters><asp:SessionParameter Name="user_id" SessionField="User_id" /></SelectParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="sdsGrades" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
    SelectCommand="select distinct Grade from Grade_Designation where user_id = @user_id">
    <SelectParameters><asp:SessionParameter Name="user_id" SessionField="User_id" /></SelectParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="sdsAreaTypes" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
    SelectCommand="select AreaType from AreaType_Cities where user_id = @user_id">
    <SelectParameters><asp:SessionParameter Name="user_id" SessionField="User_id" /></SelectParameters>
</asp:SqlDataSource>
<asp:Label ID="lblInsert" runat="server" ForeColor="Green" />
<asp:Panel ID="pnlAddHead" runat="server" Visible="false">
<p>Expense head <asp:TextBox ID="txtHead" runat="server" AutoPostBack="true" OnTextChanged="txtHead_TextChanged" />
<asp:Button ID="btnSubmitHead" runat="server" Text="Submit" OnClick="btnSubmitHead_Click" /></p>
<asp:Label ID="lblHead" runat="server" ForeColor="Red" />
</asp:Panel>
<asp:Panel ID="pnlAddLimit" runat="server" Visible="false">
<p>Head <asp:DropDownList ID="ddlExpense" runat="server" DataSourceID="sdsHeads" DataTextField="ExpenseHead" DataValueField="ExpenseHead" AppendDataBoundItems="true" />
Grade <asp:DropDownList ID="ddlGrade" runat="server" DataSourceID="sdsGrades" DataTextField="Grade" DataValueField="Grade" AppendDataBoundItems="true" />
Area type <asp:DropDownList ID="ddlAreaType" runat="server" DataSourceID="sdsAreaTypes" DataTextField="AreaType" DataValueField="AreaType" AppendDataBoundItems="true" />
Limit <asp:TextBox ID="txtHeadLimit" runat="server" />
<asp:Button ID="btnSubmitLimit" runat="server" Text="Submit" OnClick="btnSubmitLimit_Click" /></p>
<asp:Label ID="lblInsertLimit" runat="server" ForeColor="Green" />
</asp:Panel>
<asp:Panel ID="pnlGrades" runat="server" Visible="false">
<p>Grade <asp:TextBox ID="txtGrade" runat="server" AutoPostBack="true" OnTextChanged="txtGrade_TextChanged" />
<asp:Label ID="Label4" runat="server" ForeColor="Red" /></p>
<asp:CheckBoxList ID="cbDesignations" runat="server" RepeatColumns="4" />
<asp:Button ID="btnSubmitGrade" runat="server" Text="Submit" OnClick="btnSubmitGrade_Click" />
<asp:Label ID="lblInsertGrade" runat="server" ForeColor="Green" />
</asp:Panel>
<asp:Panel ID="pnlArraType" runat="server" Visible="false">
<p>Area type <asp:TextBox ID="txtAreaType" runat="server" AutoPostBack="true" OnTextChanged="txtAreaType_TextChanged" />
<asp:Label ID="Label9" runat="server" ForeColor="Red" />
Cities <asp:TextBox ID="txtCities" runat="server" TextMode="MultiLine" />
<asp:Button ID="btnSubmitAreaType" runat="server" Text="Submit" OnClick="btnSubmitAreaType_Click" /></p>
<asp:Label ID="lblInsertArraType" runat="server" ForeColor="Green" />
</asp:Panel>
</asp:Content>
