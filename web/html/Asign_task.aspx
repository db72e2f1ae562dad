<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Asign_task.aspx.cs" Inherits="html_Asign_task" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Uploaded tasks for approval</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Uploaded tasks waiting for approval</h3>
    <asp:Label ID="msg" runat="server"></asp:Label>
    <asp:GridView ID="gv_palnningdeatils" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField>
                <HeaderTemplate><asp:CheckBox ID="selectAll" runat="server" AutoPostBack="true" OnCheckedChanged="selectAll_CheckedChanged" /></HeaderTemplate>
                <ItemTemplate>
                    <asp:CheckBox ID="chk_approve" runat="server" />
                    <asp:Label ID="lbl_subid" runat="server" Text='<%# Eval("subsubstageid") %>' Visible="false"></asp:Label>
                </ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="EName" HeaderText="Employee" />
            <asp:BoundField DataField="PName" HeaderText="Project" />
            <asp:BoundField DataField="subsubstagedesc" HeaderText="Task" />
            <asp:BoundField DataField="startdate" HeaderText="Start Date" />
            <asp:BoundField DataField="pdcdate" HeaderText="Due Date" />
            <asp:BoundField DataField="totaldays" HeaderText="Total days" />
            <asp:BoundField DataField="dayshrs" HeaderText="Days/hrs" />
        </Columns>
    </asp:GridView>
    <div id="div_approve_not_approve" runat="server">
        <asp:Button ID="btn_approve" runat="server" Text="Approve" OnClick="btn_approve_Click" />
        <asp:Button ID="btn_not_approved" runat="server" Text="Not approve" OnClick="btn_not_approved_Click" />
    </div>
</asp:Content>
