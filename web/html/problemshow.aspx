<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="problemshow.aspx.cs" Inherits="html_problemshow" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Task remarks</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Remarks on tasks</h3>
    <asp:GridView ID="gv_palnningdeatils" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
        OnPageIndexChanging="gv_palnningdeatils_PageIndexChanging" OnRowDataBound="gv_palnningdeatils_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Row" HeaderText="Sr. No." />
            <asp:BoundField DataField="PName" HeaderText="Project" />
            <asp:BoundField DataField="Mainstage_name" HeaderText="Main Stage" />
            <asp:BoundField DataField="sub_stage_desc" HeaderText="Sub Stage" />
            <asp:BoundField DataField="sub_sub_stage_desc" HeaderText="Task" />
            <asp:BoundField DataField="EName" HeaderText="Employee" />
            <asp:BoundField DataField="startdate_DATE" HeaderText="Start Date" />
            <asp:BoundField DataField="pdc1_DATE" HeaderText="Due Date" />
            <asp:TemplateField HeaderText="Cost">
                <ItemTemplate><asp:Label ID="lbl_percost" runat="server" Text='<%# Eval("per_stage_cost") %>'></asp:Label></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="subsubstage_percentages" HeaderText="%" />
            <asp:BoundField DataField="Remark" HeaderText="Remark" />
        </Columns>
    </asp:GridView>
</asp:Content>
