<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProjectPlanningsheet.aspx.cs" Inherits="html_ProjectPlanningsheet" MasterPageFile="~/html/MasterPage.master" Title="Planning sheet" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <style>
        .sheet label { display: inline-block; width: 8em; }
        #sheet .Class_stages, #sheet .aaaabb { display: table-row; }
    </style>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HiddenField ID="hf_project_selected" runat="server" />
    <div class="sheet">
        <p><label>Project code</label><asp:TextBox ID="txt_projno" runat="server" ReadOnly="true" />
            <label>Client</label><asp:TextBox ID="txt_client" runat="server" ReadOnly="true" />
            <label>Project</label><asp:TextBox ID="txt_Porojname" runat="server" ReadOnly="true" /></p>
        <p><label>Start date</label><asp:TextBox ID="txt_startdate" runat="server" ReadOnly="true" />
            <label>End date</label><asp:TextBox ID="txt_enddate" runat="server" ReadOnly="true" />
            <label>End user</label><asp:TextBox ID="txt_enduser" runat="server" ReadOnly="true" /></p>
        <p><label>Project head</label><asp:TextBox ID="txt_projhead" runat="server" ReadOnly="true" />
            <label>Team</label><asp:TextBox ID="txt_Projteam" runat="server" ReadOnly="true" Width="30em" /></p>
        <p><a href="ProjectPlanningM.aspx">Back to project planning</a></p>
    </div>
    <div style="overflow: auto;">
        <table id="sheet" cellspacing="0" border="1" style="border-collapse: collapse; font-size: 12px;">
            <%= show_html %>
        </table>
    </div>
</asp:Content>
