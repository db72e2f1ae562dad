<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProjectMaster.aspx.cs" Inherits="html_ProjectMaster" MasterPageFile="~/html/MasterPage.master" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Project Master</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Project Master</h2>
    <%-- The team lists (form and grid edit row) are filled from the tenant's employees. --%>
    <asp:SqlDataSource ID="sdsEmployees" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
        SelectCommand="sp_select_emplyee_name_list" SelectCommandType="StoredProcedure">
        <SelectParameters><asp:SessionParameter Name="user_id" SessionField="User_id" Type="Int64" /></SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="sdsPNames" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
        SelectCommand="select PName from PName_codes where user_id=@user_id order by PName">
        <SelectParameters><asp:SessionParameter Name="user_id" SessionField="User_id" Type="Int32" /></SelectParameters>
    </asp:SqlDataSource>
    <asp:Label ID="lblInsert" runat="server" ForeColor="Green" />
    <asp:Label ID="lblmsg" runat="server" ForeColor="Red" />
    <asp:HyperLink ID="lnl_go_projet_plan" runat="server" NavigateUrl="~/html/ProjectPlanningM.aspx" Visible="false" Text="Go to project planning" />
    <table>
        <tr><td>Project code</td><td><asp:TextBox ID="txtPCode" runat="server" ReadOnly="true" />
            <asp:DropDownList ID="ddlPDetails" runat="server" AutoPostBack="true" AppendDataBoundItems="true"
                DataSourceID="sdsPNames" DataTextField="PName" DataValueField="PName" OnSelectedIndexChanged="ddlPDetails_SelectedIndexChanged">
                <asp:ListItem Text="-Select-" Value="" />
            </asp:DropDownList></td></tr>
        <tr><td>Client</td><td><asp:DropDownList ID="ddlCName" runat="server" AppendDataBoundItems="true" DataTextField="CName" DataValueField="CID"
            AutoPostBack="true" OnSelectedIndexChanged="ddlCName_SelectedIndexChanged" /></td></tr>
        <tr><td>Project name</td><td><asp:TextBox ID="txtPName" runat="server" /></td></tr>
        <tr><td>End user</td><td><asp:TextBox ID="txtenduser" runat="server" /></td></tr>
        <tr><td>Description</td><td><asp:TextBox ID="txt_projectdesc" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><td>Project cost</td><td><asp:TextBox ID="txt_projectcost" runat="server" /></td></tr>
        <tr><td>Supply cost</td><td><asp:TextBox ID="txtSupplyCost" runat="server" /></td></tr>
        <tr><td>Currency</td><td><asp:RadioButtonList ID="rb_currency" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Text="INR" /><asp:ListItem Text="USD" /><asp:ListItem Text="EUR" /></asp:RadioButtonList></td></tr>
        <tr><td>Payment</td><td>
            <asp:RadioButton ID="rbPartial" runat="server" GroupName="payment" Text="Partial" AutoPostBack="true" OnCheckedChanged="rbPartial_CheckedChanged" />
            <asp:RadioButton ID="rbFull" runat="server" GroupName="payment" Text="Full" Checked="true" AutoPostBack="true" OnCheckedChanged="rbFull_CheckedChanged" /></td></tr>
        <tr><td>Start date</td><td><asp:TextBox ID="txt_time" runat="server" AutoPostBack="true" OnTextChanged="txt_time_TextChanged" />
            <ajaxToolkit:CalendarExtender ID="ceStart" runat="server" TargetControlID="txt_time" Format="yyyy-MM-dd" /></td></tr>
        <tr><td>End date</td><td><asp:TextBox ID="EndDate" runat="server" AutoPostBack="true" OnTextChanged="EndDate_TextChanged" />
            <ajaxToolkit:CalendarExtender ID="ceEnd" runat="server" TargetControlID="EndDate" Format="yyyy-MM-dd" /></td></tr>
        <tr><td>Days</td><td><asp:TextBox ID="txt_completion_time" runat="server" /></td></tr>
        <tr><td>Project head</td><td><asp:DropDownList ID="ddl_selectProjectManager" runat="server" /></td></tr>
        <tr><td>Team</td><td><asp:CheckBoxList ID="ddl_employee11" runat="server" DataSourceID="sdsEmployees" DataTextField="EName" DataValueField="EID" /></td></tr>
    </table>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnShowAll" runat="server" Text="Show All" OnClick="btnShowAll_Click" />
    <asp:Button ID="btnAddAssign" runat="server" Text="Add Assignment" OnClick="btnAddAssign_Click" />
    <asp:Button ID="btnCloseAssign" runat="server" Text="Individual WIP" OnClick="btnCloseAssign_Click" />
    <asp:Button ID="btnExit" runat="server" Text="Exit" OnClick="btnExit_Click" />
    <asp:GridView ID="gv_Project_details" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" DataKeyNames="PrID"
        OnRowEditing="gv_Project_details_RowEditing1" OnRowUpdating="gv_Project_details_RowUpdating1"
        OnRowCancelingEdit="gv_Project_details_RowCancelingEdit1" OnRowDeleting="gv_Project_details_RowDeleting"
        OnRowCommand="gv_Project_details_RowCommand" OnPageIndexChanging="gv_Project_details_PageIndexChanging"
        OnRowDataBound="gv_Project_details_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><asp:Label ID="lbl_prid" runat="server" Text='<%# Eval("PrID") %>' Visible="false" /><%# Eval("PCode") %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Project">
                <ItemTemplate><%# Eval("PName") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txt_pname" runat="server" Text='<%# Eval("PName") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Team">
                <ItemTemplate><%# Eval("Project_team") %></ItemTemplate>
                <EditItemTemplate><asp:CheckBoxList ID="chkprojectteam" runat="server" ClientIDMode="AutoID" DataSourceID="sdsEmployees" DataTextField="EName" DataValueField="EID" /></EditItemTemplate>
            </asp:TemplateField>
            <asp:BoundField HeaderText="Client" DataField="CName" ReadOnly="true" />
            <asp:TemplateField HeaderText="End user">
                <ItemTemplate><%# Eval("End_user") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txt_enduser" runat="server" Text='<%# Eval("End_user") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Description">
                <ItemTemplate><%# Eval("project_desc") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txt_project_desc" runat="server" Text='<%# Eval("project_desc") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Cost">
                <ItemTemplate><asp:Label ID="lbl_project_cost" runat="server" Text='<%# Eval("project_cost") %>' /> <%# Eval("currency") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txt_project_cost" runat="server" Text='<%# Eval("project_cost") %>' />
                    <asp:Label ID="lbl_project_cost" runat="server" Text='<%# Eval("project_cost") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Start">
                <ItemTemplate><%# Eval("pro_startdate", "{0:dd MMM yyyy}") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txt_pro_start_date" runat="server" Text='<%# Eval("pro_startdate", "{0:yyyy-MM-dd}") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="End">
                <ItemTemplate><%# Eval("End_Date", "{0:dd MMM yyyy}") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txt_pro_end_date" runat="server" Text='<%# Eval("End_Date", "{0:yyyy-MM-dd}") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Days">
                <ItemTemplate><%# Eval("project_Time") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txt_time" runat="server" Text='<%# Eval("project_Time") %>' ReadOnly="true" /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Plan">
                <ItemTemplate><%# Convert.ToString(Eval("P_plan_approval")) == "1" ? "approved" : "not approved" %></ItemTemplate>
            </asp:TemplateField>
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
            <asp:ButtonField CommandName="Close" Text="Close" />
            <asp:ButtonField CommandName="Approve" Text="Approve plan" />
        </Columns>
    </asp:GridView>
</asp:Content>
