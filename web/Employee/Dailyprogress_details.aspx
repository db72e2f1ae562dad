<%@ Page Title="Daily progress" Language="C#" MasterPageFile="~/html/MasterPage.master" AutoEventWireup="true" CodeBehind="Dailyprogress_details.aspx.cs" Inherits="html_Dailyprogress_details" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Daily progress</h3>
<%-- The code never fills the client list: it is bound here to the same client list html/FillDetails.aspx uses. --%>
<asp:ObjectDataSource ID="ods_clients" runat="server" TypeName="CommonClass" SelectMethod="client_info_datalis">
    <SelectParameters>
        <asp:SessionParameter Name="EID" SessionField="EID" Type="String" />
        <asp:SessionParameter Name="User_id" SessionField="User_id" Type="String" />
    </SelectParameters>
</asp:ObjectDataSource>
<table>
<tr><td>Client</td><td><asp:DropDownList ID="ddl_client" runat="server" DataSourceID="ods_clients" AppendDataBoundItems="true" DataTextField="CName" DataValueField="CID"
    AutoPostBack="true" OnSelectedIndexChanged="ddl_client_SelectedIndexChanged" /></td></tr>
<tr><td>Project</td><td><asp:DropDownList ID="ddl_projectclientwise" runat="server" AppendDataBoundItems="true" DataTextField="PName" DataValueField="PrID"
    AutoPostBack="true" OnSelectedIndexChanged="ddl_projectclientwise_SelectedIndexChanged" /></td></tr>
<tr><td>Activity</td><td><asp:DropDownList ID="ddl_projectmain_stage" runat="server" AppendDataBoundItems="true" DataTextField="Mainstage_name" DataValueField="Mainstage_ID"
    AutoPostBack="true" OnSelectedIndexChanged="ddl_projectmain_stage_SelectedIndexChanged" /></td></tr>
<tr><td>Stage</td><td><asp:DropDownList ID="ddl_sub_stages_list" runat="server" DataTextField="sub_stage_desc" DataValueField="substage_id"
    AutoPostBack="true" OnSelectedIndexChanged="ddl_sub_stages_list_SelectedIndexChanged" /></td></tr>
<tr><td>Start / completion date</td><td><asp:TextBox ID="txt_startdate" runat="server" ReadOnly="true" /> <asp:TextBox ID="txt_pdcdate" runat="server" ReadOnly="true" OnTextChanged="txt_pdcdate_TextChanged" />
    Stage % <asp:TextBox ID="txt_existpercentages" runat="server" ReadOnly="true" Columns="5" /></td></tr>
<tr><td></td><td><asp:Label ID="lbl_message" runat="server" ForeColor="Red" />
    <asp:LinkButton ID="send_request_for_date_change" runat="server" Visible="false" OnClick="send_request_for_date_change_Click">Request a completion date change</asp:LinkButton>
    <asp:LinkButton ID="lnk_request_for_percentages" runat="server" Visible="false" OnClick="lnk_request_for_percentages_Click">Request a percentage change</asp:LinkButton></td></tr>
<tr><td>Work done</td><td><asp:TextBox ID="txt_sub_stages_progress" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
<tr><td>Percentage</td><td><asp:TextBox ID="txt_percentages" runat="server" AutoPostBack="true" OnTextChanged="txt_percentages_TextChanged" Columns="5" /> <asp:Label ID="lbl_cost_msg" runat="server" ForeColor="Red" /></td></tr>
<tr><td>Expense</td><td><asp:TextBox ID="txt_cost" runat="server" AutoPostBack="true" OnTextChanged="txt_cost_TextChanged" /> for <asp:TextBox ID="txt_sub_expenses" runat="server" />
    <asp:Label ID="lbl_show_cost_msg" runat="server" ForeColor="Red" /></td></tr>
<tr><td></td><td><asp:Button ID="btn_submittimesheet" runat="server" Text="Save" OnClick="btn_submittimesheet_Click" />
    <asp:Button ID="Button1" runat="server" Text="Show entries" OnClick="Button1_Click" /></td></tr>
</table>
<asp:Panel ID="pnl_showgird" runat="server" Visible="false">
<asp:GridView ID="gv_dailytimesheet" runat="server" AutoGenerateColumns="false"
    OnRowEditing="gv_dailytimesheet_RowEditing" OnRowCancelingEdit="gv_dailytimesheet_RowCancelingEdit" OnRowUpdating="gv_dailytimesheet_RowUpdating"
    OnRowDeleting="gv_dailytimesheet_RowDeleting" OnRowDataBound="gv_dailytimesheet_RowDataBound">
<Columns>
<asp:TemplateField HeaderText="No.">
    <ItemTemplate><asp:Label ID="lbl_workprogress_id" runat="server" Text='<%# Eval("work_progress_id") %>' /></ItemTemplate>
    <EditItemTemplate><asp:Label ID="lbl_workprogress_id" runat="server" Text='<%# Eval("work_progress_id") %>' /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Date">
    <ItemTemplate><asp:Label ID="Label10" runat="server" Text='<%# Eval("add_date") %>' /></ItemTemplate>
    <EditItemTemplate><asp:Label ID="Label10" runat="server" Text='<%# Eval("add_date") %>' /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Work done">
    <ItemTemplate><%# HttpUtility.HtmlEncode(Convert.ToString(Eval("progress_desc"))) %></ItemTemplate>
    <EditItemTemplate><asp:TextBox ID="txt_Work_progress" runat="server" Text='<%# Eval("progress_desc") %>' /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="%">
    <ItemTemplate><%# Eval("progress_percentages") %></ItemTemplate>
    <EditItemTemplate><asp:TextBox ID="txt_progress_time" runat="server" Text='<%# Eval("progress_percentages") %>' Columns="5" /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Expense">
    <ItemTemplate><%# Eval("daily_expenses_cost") %> <%# HttpUtility.HtmlEncode(Convert.ToString(Eval("daily_expenses_description"))) %></ItemTemplate>
    <EditItemTemplate><asp:TextBox ID="txt_expenses_cost" runat="server" Text='<%# Eval("daily_expenses_cost") %>' Columns="6" />
        <asp:TextBox ID="txt_expenses_desc" runat="server" Text='<%# Eval("daily_expenses_description") %>' /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField>
    <ItemTemplate><asp:LinkButton ID="lnkEdit" runat="server" CommandName="Edit" Text="Edit" />
        <asp:LinkButton ID="lnkDelete" runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Delete this entry?');" /></ItemTemplate>
    <EditItemTemplate><asp:LinkButton ID="lnkUpdate" runat="server" CommandName="Update" Text="Update" />
        <asp:LinkButton ID="lnkCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
</asp:TemplateField>
</Columns>
</asp:GridView>
</asp:Panel>
</asp:Content>
