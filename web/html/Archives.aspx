<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Archives.aspx.cs" Inherits="html_Archives" MasterPageFile="~/html/MasterPage.master" %>
<%@ Register Assembly="System.Web.DataVisualization" Namespace="System.Web.UI.DataVisualization.Charting" TagPrefix="asp" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Archives</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Archived projects</h3>
    <asp:UpdatePanel ID="update_fillreoprt" runat="server">
        <ContentTemplate>
            Project:
            <asp:DropDownList ID="ddl_projectclientwise" runat="server" AutoPostBack="true" AppendDataBoundItems="true"
                DataTextField="PName" DataValueField="PrID" OnSelectedIndexChanged="ddl_projectclientwise_SelectedIndexChanged">
            </asp:DropDownList>
            <asp:UpdateProgress ID="UpdateProgress2" runat="server" AssociatedUpdatePanelID="update_fillreoprt">
                <ProgressTemplate>Loading...</ProgressTemplate>
            </asp:UpdateProgress>
            <asp:Panel ID="pnl_showinfo" runat="server" Visible="false">
                <asp:Panel ID="pnlInfo" runat="server">
                    <p>Project: <asp:Label ID="lbl_project_name" runat="server"></asp:Label>
                    | <asp:Label ID="lbl_emp_name" runat="server" Text="Project manager:"></asp:Label> <asp:Label ID="lbl_employee_name" runat="server"></asp:Label>
                    | <asp:Label ID="lbl_client_name" runat="server" Text="Client:"></asp:Label> <asp:Label ID="lbl_select_client_name" runat="server"></asp:Label></p>
                </asp:Panel>
                <asp:Panel ID="pnl_total_per_graph" runat="server">
                    <asp:Label ID="lbl_total_progress" runat="server"></asp:Label> <asp:Label ID="Label1" runat="server"></asp:Label>
                    <asp:Chart ID="Chart2" runat="server" Width="300px" Height="250px">
                        <Series><asp:Series Name="Series1" ChartType="Column" YValueMembers="total" LegendText="Total %"></asp:Series></Series>
                        <ChartAreas><asp:ChartArea Name="ChartArea1"></asp:ChartArea></ChartAreas>
                    </asp:Chart>
                </asp:Panel>
                <asp:Panel ID="pnl_main_stage_wise_graph" runat="server" Visible="false">
                    <asp:Label ID="lbl_total_competion" runat="server" Text="Main stage completion"></asp:Label>
                    <asp:Chart ID="Main_stage_wise" runat="server" Width="300px" Height="250px">
                        <Series><asp:Series Name="Series1" ChartType="Column" XValueMember="Mainstage_name" YValueMembers="per_hundred" LegendText="Completion %"></asp:Series></Series>
                        <ChartAreas><asp:ChartArea Name="ChartArea1"></asp:ChartArea></ChartAreas>
                    </asp:Chart>
                </asp:Panel>
                <asp:Panel ID="bind_mainstage" runat="server">
                    <asp:GridView ID="gv_bindmainstages" runat="server" AutoGenerateColumns="false" DataKeyNames="Mainstage_ID"
                        OnSelectedIndexChanging="gv_bindmainstages_SelectedIndexChanging" OnRowCommand="gv_bindmainstages_RowCommand">
                        <Columns>
                            <asp:BoundField DataField="Row" HeaderText="Sr. No." />
                            <asp:TemplateField HeaderText="Main Stage">
                                <ItemTemplate><asp:LinkButton ID="lnk_mainstage" runat="server" CommandName="Select" CommandArgument='<%# Container.DataItemIndex %>' Text='<%# Eval("Mainstage_name") %>'></asp:LinkButton></ItemTemplate>
                            </asp:TemplateField>
                            <asp:BoundField DataField="mainstage_percentage" HeaderText="Assigned %" />
                            <asp:BoundField DataField="mainstage_cost" HeaderText="Cost" />
                            <asp:BoundField DataField="per_days_percentages" HeaderText="Planned %" />
                            <asp:BoundField DataField="main_progress_hundred" HeaderText="Work %" />
                            <asp:BoundField DataField="Extanded_days" HeaderText="Extended days" />
                        </Columns>
                    </asp:GridView>
                </asp:Panel>
                <asp:Chart ID="target_achievement" runat="server" Width="600px" Height="300px">
                    <ChartAreas><asp:ChartArea Name="ChartArea1"></asp:ChartArea></ChartAreas>
                </asp:Chart>
                <asp:Button ID="btn_more_graph" runat="server" Text="More graphs" />
                <div id="substages"><%= sbody %></div>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
