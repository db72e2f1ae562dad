<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BackDate_Reoprt_for_approval.aspx.cs" Inherits="html_BackDate_Reoprt_for_approval" MasterPageFile="~/html/MasterPage.master" %>
<%@ MasterType VirtualPath="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Back date reports for approval</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Back-dated progress reports waiting for approval</h3>
    <asp:Panel ID="pnl_date_request" runat="server">
        <asp:GridView ID="gv_show_request_data" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField HeaderText="Approve">
                    <ItemTemplate>
                        <asp:CheckBox ID="chk_approval_request" runat="server" />
                        <asp:Label ID="lbl_req_id" runat="server" Text='<%# Eval("work_progress_id") %>' Visible="false"></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="add_date" HeaderText="Report date" />
                <asp:BoundField DataField="EName" HeaderText="Employee" />
                <asp:BoundField DataField="PName" HeaderText="Project" />
                <asp:BoundField DataField="progress_desc" HeaderText="Progress" />
                <asp:BoundField DataField="progress_percentages" HeaderText="Work %" />
            </Columns>
        </asp:GridView>
        <asp:Button ID="btn_approval" runat="server" Text="Approve" OnClick="btn_approval_Click" />
    </asp:Panel>
</asp:Content>
