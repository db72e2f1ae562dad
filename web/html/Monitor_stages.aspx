<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Monitor_stages.aspx.cs" Inherits="html_closed_principal_monitoringstages" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Monitoring stages</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Customer orders by monitoring stage</h2>
    Principal:
    <asp:DropDownList ID="ddl_PrincipalName" runat="server" AutoPostBack="true" AppendDataBoundItems="true" OnSelectedIndexChanged="ddl_PrincipalName_seelcted" />
    <asp:Label ID="lbl_no_search" runat="server" />
    <p id="stages"></p>
    <%-- Column 0 is the order, 1-13 the standard stages, 14-26 the principal's own stages (shown when configured). --%>
    <asp:GridView ID="Gr_PO_Details" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField HeaderText="Order">
                <ItemTemplate><%# Eval("PO_No") %>, <%# Eval("CrName") %>, <%# Eval("showdate") %> (<%# Eval("Principal_Name") %>)</ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField HeaderText="Stage 1" DataField="stage1" />
            <asp:BoundField HeaderText="Stage 2" DataField="stage2" />
            <asp:BoundField HeaderText="Stage 3" DataField="stage3" />
            <asp:BoundField HeaderText="Stage 4" DataField="stage4" />
            <asp:BoundField HeaderText="Stage 5" DataField="stage5" />
            <asp:BoundField HeaderText="Stage 6" DataField="stage6" />
            <asp:BoundField HeaderText="Stage 7" DataField="stage7" />
            <asp:BoundField HeaderText="Stage 8" DataField="stage8" />
            <asp:BoundField HeaderText="Stage 9" DataField="stage9" />
            <asp:BoundField HeaderText="Stage 11" DataField="stage11" />
            <asp:BoundField HeaderText="Stage 12" DataField="stage12" />
            <asp:BoundField HeaderText="Stage 13" DataField="stage13" />
            <asp:BoundField HeaderText="Stage 19" DataField="stage19" />
            <asp:BoundField HeaderText="EC" DataField="stage23" Visible="false" /><%-- 14 --%>
            <asp:BoundField HeaderText="Commissioning" DataField="stage21" Visible="false" /><%-- 15 --%>
            <asp:BoundField HeaderText="Commissioning activity" DataField="stage22" Visible="false" /><%-- 16 --%>
            <asp:BoundField HeaderText="Balance payment" DataField="stage14" Visible="false" /><%-- 17 --%>
            <asp:BoundField HeaderText="Manufacturing" DataField="stage20" Visible="false" /><%-- 18 --%>
            <asp:BoundField HeaderText="C Form received" DataField="stage17" Visible="false" /><%-- 19 --%>
            <asp:BoundField HeaderText="C Form not received" DataField="stage18" Visible="false" /><%-- 20 --%>
            <asp:BoundField HeaderText="OA / PI" DataField="stage10" Visible="false" /><%-- 21 --%>
            <asp:BoundField HeaderText="Installation" DataField="stage16" Visible="false" /><%-- 22 --%>
            <asp:BoundField HeaderText="IBR" DataField="stage25" Visible="false" /><%-- 23 --%>
            <asp:BoundField HeaderText="OA" DataField="stage26" Visible="false" /><%-- 24 --%>
            <asp:BoundField HeaderText="Unit receipt" DataField="stage15" Visible="false" /><%-- 25 --%>
            <asp:BoundField HeaderText="Drawing" DataField="stage24" Visible="false" /><%-- 26 --%>
        </Columns>
    </asp:GridView>
    <script type="text/javascript">
        // The stages configured for the chosen principal, from the page method bind_principal_colunm.
        window.addEventListener("load", function () {
            var ddl = document.getElementById("<%= ddl_PrincipalName.ClientID %>");
            if (!/^\d+$/.test(ddl.value)) return;
            var xhr = new XMLHttpRequest();
            xhr.open("POST", "Monitor_stages.aspx/bind_principal_colunm");
            xhr.setRequestHeader("Content-Type", "application/json; charset=utf-8");
            xhr.onload = function () {
                var xml = new DOMParser().parseFromString(JSON.parse(xhr.responseText).d, "text/xml");
                var ids = [].map.call(xml.getElementsByTagName("stages_id"), function (n) { return n.textContent; });
                document.getElementById("stages").textContent = "Stages configured: " + ids.join(", ");
            };
            xhr.send(JSON.stringify({ user_id: "<%= Session["User_id"] %>", Prince_id: ddl.value }));
        });
    </script>
</asp:Content>
