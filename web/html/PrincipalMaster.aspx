<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrincipalMaster.aspx.cs" Inherits="html_PrincipalMaster" MasterPageFile="~/html/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Principal Master</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Principal Master</h2>
    <asp:Label ID="lblInsert" runat="server" ForeColor="Green" />
    <asp:HiddenField ID="hf_edit" runat="server" />
    <table>
        <tr><td>Principal name</td><td><asp:TextBox ID="txtprinc" runat="server" /></td></tr>
        <tr><td>Address</td><td><asp:TextBox ID="txtAddress" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><td>Products</td><td><asp:TextBox ID="txtproduct" runat="server" /></td></tr>
        <tr><td>Payment terms</td><td><asp:TextBox ID="txtpterms" runat="server" /></td></tr>
        <tr><td>Delivery period</td><td><asp:TextBox ID="txtdelivery" runat="server" /></td></tr>
    </table>
    <p>Monitoring stages (besides the standard ones every principal gets):</p>
    <asp:CheckBoxList ID="CheckBoxList1" runat="server" RepeatColumns="4">
        <asp:ListItem Value="10" Text="OA / PI" />
        <asp:ListItem Value="14" Text="Balance payment" />
        <asp:ListItem Value="15" Text="Unit receipt" />
        <asp:ListItem Value="16" Text="Installation" />
        <asp:ListItem Value="17" Text="C Form received" />
        <asp:ListItem Value="18" Text="C Form not received" />
        <asp:ListItem Value="20" Text="Manufacturing" />
        <asp:ListItem Value="21" Text="Commissioning" />
        <asp:ListItem Value="22" Text="Commissioning activity" />
        <asp:ListItem Value="23" Text="EC" />
        <asp:ListItem Value="24" Text="Drawing" />
        <asp:ListItem Value="25" Text="IBR" />
        <asp:ListItem Value="26" Text="OA" />
    </asp:CheckBoxList>
    <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    <asp:Button ID="btnshow" runat="server" Text="Show" OnClick="btnshow_Click" />
    <asp:Label ID="lbl_no_search" runat="server" />
    <asp:Panel ID="Panel2" runat="server">
        <asp:GridView ID="Gr_Principal_Master" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnPageIndexChanging="Gr_Principal_Master_PageIndexChanging" OnRowDataBound="Gr_Principal_Master_RowDataBound">
            <Columns>
                <asp:TemplateField HeaderText="Id">
                    <ItemTemplate><asp:Label ID="lblprince" runat="server" Text='<%# Eval("Prince_id") %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField HeaderText="Principal" DataField="Principal_Name" />
                <asp:BoundField HeaderText="Address" DataField="Princ_Address" />
                <asp:BoundField HeaderText="Products" DataField="Products" />
                <asp:BoundField HeaderText="Payment terms" DataField="Payment_term" />
                <asp:BoundField HeaderText="Delivery period" DataField="Delivery_period" />
                <asp:TemplateField HeaderText="Stages">
                    <ItemTemplate>
                        <asp:Image ID="lblprOAPI" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='57' height='18'><rect width='57' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>OA / PI</text></svg>" AlternateText="OA / PI" ToolTip="OA / PI" Visible="false" />
                        <asp:Image ID="lblprbaltow" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='113' height='18'><rect width='113' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>Balance payment</text></svg>" AlternateText="Balance payment" ToolTip="Balance payment" Visible="false" />
                        <asp:Image ID="lblprunitrecip" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='92' height='18'><rect width='92' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>Unit receipt</text></svg>" AlternateText="Unit receipt" ToolTip="Unit receipt" Visible="false" />
                        <asp:Image ID="lblprInstall" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='92' height='18'><rect width='92' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>Installation</text></svg>" AlternateText="Installation" ToolTip="Installation" Visible="false" />
                        <asp:Image ID="lblprCForm" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='113' height='18'><rect width='113' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>C Form received</text></svg>" AlternateText="C Form received" ToolTip="C Form received" Visible="false" />
                        <asp:Image ID="lblprCFormNot" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='141' height='18'><rect width='141' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>C Form not received</text></svg>" AlternateText="C Form not received" ToolTip="C Form not received" Visible="false" />
                        <asp:Image ID="lblprManu" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='99' height='18'><rect width='99' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>Manufacturing</text></svg>" AlternateText="Manufacturing" ToolTip="Manufacturing" Visible="false" />
                        <asp:Image ID="lblprcommiss" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='99' height='18'><rect width='99' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>Commissioning</text></svg>" AlternateText="Commissioning" ToolTip="Commissioning" Visible="false" />
                        <asp:Image ID="lblprcommiActiv" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='162' height='18'><rect width='162' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>Commissioning activity</text></svg>" AlternateText="Commissioning activity" ToolTip="Commissioning activity" Visible="false" />
                        <asp:Image ID="lblprEC" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='22' height='18'><rect width='22' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>EC</text></svg>" AlternateText="EC" ToolTip="EC" Visible="false" />
                        <asp:Image ID="lblprdraw" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='57' height='18'><rect width='57' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>Drawing</text></svg>" AlternateText="Drawing" ToolTip="Drawing" Visible="false" />
                        <asp:Image ID="lblprIBR" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='29' height='18'><rect width='29' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>IBR</text></svg>" AlternateText="IBR" ToolTip="IBR" Visible="false" />
                        <asp:Image ID="lblprOA" runat="server" ImageUrl="data:image/svg+xml;utf8,<svg xmlns='http://www.w3.org/2000/svg' width='22' height='18'><rect width='22' height='18' rx='4' fill='%232a2'/><text x='4' y='13' font-size='12' fill='white'>OA</text></svg>" AlternateText="OA" ToolTip="OA" Visible="false" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CommandArgument='<%# Eval("Prince_id") %>' OnClick="edit_Click" />
                        <asp:LinkButton ID="lnkDelete" runat="server" Text="Delete" OnClientClick="return confirm('Delete this principal?');" OnClick="DeleteCustomer" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </asp:Panel>
</asp:Content>
