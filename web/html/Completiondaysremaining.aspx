<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Completiondaysremaining.aspx.cs" Inherits="html_Completiondaysremaining" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Completion alerts</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Sub stage completion alerts</h3>
    <asp:GridView ID="gv_Remainingdays_percentages_wise_alert" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:BoundField DataField="PName" HeaderText="Project" />
            <asp:BoundField DataField="Mainstage_name" HeaderText="Main Stage" />
            <asp:BoundField DataField="sub_stage_desc" HeaderText="Sub Stage" />
            <asp:BoundField DataField="EName" HeaderText="Employee" />
            <asp:BoundField DataField="start_date" HeaderText="Start Date" />
            <asp:BoundField DataField="PDC_date" HeaderText="Due Date" />
            <asp:BoundField DataField="per_centages" HeaderText="Completed %" />
        </Columns>
    </asp:GridView>
</asp:Content>
