<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TaskUpdate-Delete-approval.aspx.cs" Inherits="html_TaskUpdate_Delete_approval" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Task delete requests</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Tasks sent for deletion</h3>
    <asp:GridView ID="gv_palnningdeatils" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
        EmptyDataText="No Records Found."
        OnPageIndexChanging="gv_palnningdeatils_PageIndexChanging" OnRowDataBound="gv_palnningdeatils_RowDataBound"
        OnRowDeleting="gv_palnningdeatils_RowDeleting" OnRowUpdating="gv_palnningdeatils_RowUpdating">
        <Columns>
            <asp:TemplateField HeaderText="Sr. No.">
                <ItemTemplate><%# Eval("Row") %><asp:Label ID="lbl_subid" runat="server" Text='<%# Eval("subsubstage_id") %>' Visible="false"></asp:Label></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="PName" HeaderText="Project" />
            <asp:BoundField DataField="Mainstage_name" HeaderText="Main Stage" />
            <asp:BoundField DataField="sub_stage_desc" HeaderText="Sub Stage" />
            <asp:BoundField DataField="sub_sub_stage_desc" HeaderText="Task" />
            <asp:BoundField DataField="startdate_DATE" HeaderText="Start Date" />
            <asp:BoundField DataField="pdc1_DATE" HeaderText="Due Date" />
            <asp:BoundField DataField="total_days" HeaderText="Total days" />
            <asp:TemplateField HeaderText="Cost">
                <ItemTemplate><asp:Label ID="lbl_percost" runat="server" Text='<%# Eval("per_stage_cost") %>'></asp:Label></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="subsubstage_percentages" HeaderText="%" />
            <asp:TemplateField HeaderText="Action">
                <ItemTemplate>
                    <asp:LinkButton ID="lnk_delete" runat="server" CommandName="Delete" Text="Approve delete" OnClientClick="return confirm('Delete this task?');"></asp:LinkButton>
                    <asp:LinkButton ID="lnk_update" runat="server" CommandName="Update" Text="Reject"></asp:LinkButton>
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
