<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ListofProjectForApproval.aspx.cs" Inherits="html_ListofProjectForApproval" MasterPageFile="~/html/MasterPage.master" %>
<%@ MasterType VirtualPath="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Project plans for approval</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Project plans sent for approval</h3>
    <asp:Panel ID="pnl_show_project_plan_approval" runat="server">
        <asp:GridView ID="gv_show_approvel_project_plan_list" runat="server" AutoGenerateColumns="false"
            OnRowCommand="gv_show_approvel_project_plan_list_RowCommand">
            <Columns>
                <asp:BoundField DataField="Row" HeaderText="Sr. No." />
                <asp:TemplateField HeaderText="Project Id">
                    <ItemTemplate><asp:Label ID="lbl_prid_plan" runat="server" Text='<%# Eval("PrID") %>'></asp:Label></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="PCode" HeaderText="Project Code" />
                <asp:BoundField DataField="PName" HeaderText="Project Name" />
                <asp:ButtonField CommandName="Close" Text="View plan" />
            </Columns>
        </asp:GridView>
    </asp:Panel>
    <asp:HiddenField ID="HiddenField_project_id_for_approval" runat="server" />
    <asp:Panel ID="pnl_allproject_plan" runat="server">
        <h4>Sub stages of the plan</h4>
        <asp:GridView ID="gv_show_all_project_plan" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnPageIndexChanging="gv_show_all_project_plan_PageIndexChanging">
            <Columns>
                <asp:BoundField DataField="Mainstage_name" HeaderText="Main Stage" />
                <asp:BoundField DataField="sub_stage_desc" HeaderText="Sub Stage" />
                <asp:BoundField DataField="EName" HeaderText="Employee" />
                <asp:BoundField DataField="start_date" HeaderText="Start Date" />
                <asp:BoundField DataField="PDC_date" HeaderText="Due Date" />
                <asp:BoundField DataField="total_days" HeaderText="Total days" />
                <asp:BoundField DataField="per_stage_cost" HeaderText="Cost" />
            </Columns>
        </asp:GridView>
        <p>Suggestion: <asp:TextBox ID="txt_sueggtion" runat="server" TextMode="MultiLine" Rows="3" Columns="50"></asp:TextBox></p>
        <asp:Button ID="btn_approve" runat="server" Text="Approve" OnClick="btn_approve_Click" />
        <asp:Button ID="btn_Not_approve" runat="server" Text="Not approve" OnClick="btn_Not_approve_Click" />
    </asp:Panel>
</asp:Content>
