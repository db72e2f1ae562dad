<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ApproveExpenses.aspx.cs" Inherits="Admin_ApproveExpenses" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Approve Expenses</h3>
<asp:Label ID="lblInsertApprove" runat="server" ForeColor="Green" />
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="No pending expenses">
<Columns>
<asp:TemplateField HeaderText="Employee">
<ItemTemplate><asp:LinkButton ID="lnkEName" runat="server" Text='<%# Eval("EName") %>' OnClick="lnkEName_Click" />
<asp:Label ID="lblEID" runat="server" Text='<%# Eval("EmpID") %>' Visible="false" /></ItemTemplate>
</asp:TemplateField>
</Columns>
</asp:GridView>
<asp:Button ID="btnShow" runat="server" Text="Show Expense Limits" OnClick="btnShow_Click" />
<asp:Panel ID="Panel4" runat="server" Visible="false">
<asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateField HeaderText="No"><ItemTemplate><asp:Label ID="lblRowid" runat="server" Text='<%# Eval("Rowid") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Approve"><ItemTemplate><asp:CheckBox ID="chk_all" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="SubmittedDate" HeaderText="Date" />
<asp:BoundField DataField="TA" HeaderText="TA" />
<asp:BoundField DataField="TANarration" HeaderText="TA Narration" />
<asp:BoundField DataField="DA" HeaderText="DA" />
<asp:BoundField DataField="Lodging" HeaderText="Lodging" />
<asp:BoundField DataField="Others" HeaderText="Others" />
<asp:BoundField DataField="OtherNarration" HeaderText="Other Narration" />
<asp:TemplateField HeaderText="Total"><ItemTemplate><asp:Label ID="lblTotal" runat="server" Text='<%# Eval("Total") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<asp:Label ID="lblremaining" runat="server" ForeColor="Red" />
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
</asp:Panel>
<asp:Panel ID="Panel2" runat="server" Visible="false">
<h4>Expense limits</h4>
<asp:GridView ID="GridView3" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundField DataField="Head" HeaderText="Head" />
<asp:BoundField DataField="Grade" HeaderText="Grade" />
<asp:BoundField DataField="AreaType" HeaderText="Area Type" />
<asp:BoundField DataField="limit" HeaderText="Limit" />
</Columns>
</asp:GridView>
</asp:Panel>
</asp:Content>
