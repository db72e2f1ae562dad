<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Archives_graphs.aspx.cs" Inherits="html_Archives_graphs" MasterPageFile="~/html/MasterPage.master" %>
<%@ Register Assembly="System.Web.DataVisualization" Namespace="System.Web.UI.DataVisualization.Charting" TagPrefix="asp" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Archive graphs</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Archived project graphs</h3>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label2" runat="server" Text="Graph type:"></asp:Label>
            <asp:DropDownList ID="ddl_graph_type" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_graph_type_SelectedIndexChanged">
                <asp:ListItem>Pie chart</asp:ListItem>
                <asp:ListItem>Bar chart</asp:ListItem>
                <asp:ListItem>Line graph</asp:ListItem>
            </asp:DropDownList>
            <asp:Label ID="Label3" runat="server" Text="Project:"></asp:Label>
            <asp:DropDownList ID="ddl_projectclientwise" runat="server" AutoPostBack="true" AppendDataBoundItems="true"
                DataTextField="PName" DataValueField="PrID" OnSelectedIndexChanged="ddl_projectclientwise_SelectedIndexChanged">
            </asp:DropDownList>
            <asp:RequiredFieldValidator ID="RequiredFieldValidator9" runat="server" ControlToValidate="ddl_projectclientwise" InitialValue="-Select-" ErrorMessage="Select a project"></asp:RequiredFieldValidator>
            <br />
            <asp:Label ID="lbl_main_stage" runat="server" Text="Main stage:" Visible="false"></asp:Label>
            <asp:DropDownList ID="ddl_projectmain_stage" runat="server" AutoPostBack="true" AppendDataBoundItems="true" Visible="false"
                DataTextField="Mainstage_name" DataValueField="Mainstage_ID" OnSelectedIndexChanged="ddl_projectmain_stage_SelectedIndexChanged">
            </asp:DropDownList>
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="ddl_projectmain_stage" InitialValue="-Select-" ErrorMessage="Select a main stage"></asp:RequiredFieldValidator>
            <asp:Label ID="lbl_select_sub_stage" runat="server" Text="Sub stage:" Visible="false"></asp:Label>
            <asp:DropDownList ID="ddl_sub_stages_list" runat="server" AutoPostBack="true" Visible="false"
                DataTextField="sub_stage_desc" DataValueField="substage_id" OnSelectedIndexChanged="ddl_sub_stages_list_SelectedIndexChanged">
            </asp:DropDownList>
            <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddl_sub_stages_list" InitialValue="-Select--" ErrorMessage="Select a sub stage"></asp:RequiredFieldValidator>
            <asp:Panel ID="pnl_showinfo" runat="server" Visible="false">
                <p>Project: <%: project_name %>
                | <asp:Label ID="lbl_emp_name" runat="server" Text="Project manager:"></asp:Label> <%: emp_name %>
                | <asp:Label ID="lbl_client_name" runat="server" Text="Client:"></asp:Label> <%: Client_name %></p>
                <div id="piechart_div" runat="server">
                    <asp:Chart ID="Chart_actual" runat="server" Width="350px" Height="300px">
                        <Series><asp:Series Name="Series1" ChartType="Pie" XValueMember="Mainstage_name" YValueMembers="per_days_percentages" LegendText="Planned %"></asp:Series></Series>
                        <ChartAreas><asp:ChartArea Name="ChartArea1"></asp:ChartArea></ChartAreas>
                    </asp:Chart>
                    <asp:Chart ID="Chart_work_progress" runat="server" Width="350px" Height="300px">
                        <Series><asp:Series Name="Series1" ChartType="Pie" XValueMember="Mainstage_name" YValueMembers="t_percenates" LegendText="Work done %"></asp:Series></Series>
                        <ChartAreas><asp:ChartArea Name="ChartArea1"></asp:ChartArea></ChartAreas>
                    </asp:Chart>
                </div>
                <asp:Panel ID="pnl_bar_graph" runat="server" Visible="false">
                    <asp:Chart ID="Chart_dispaly_per_curr_prog" runat="server" Width="600px" Height="300px">
                        <Series>
                            <asp:Series Name="Series1" ChartType="Column" XValueMember="Mainstage_name" YValueMembers="per_days_percentages" LegendText="Assigned %"></asp:Series>
                            <asp:Series Name="Series2" ChartType="Column" XValueMember="Mainstage_name" YValueMembers="mainstage_progress_percentages" LegendText="Work progress %"></asp:Series>
                        </Series>
                        <ChartAreas><asp:ChartArea Name="ChartArea1"></asp:ChartArea></ChartAreas>
                    </asp:Chart>
                </asp:Panel>
                <asp:Panel ID="pnl_line_graph" runat="server" Visible="false">
                    <asp:Chart ID="target_achievement" runat="server" Width="700px" Height="300px">
                        <ChartAreas><asp:ChartArea Name="ChartArea1"></asp:ChartArea></ChartAreas>
                    </asp:Chart>
                </asp:Panel>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
