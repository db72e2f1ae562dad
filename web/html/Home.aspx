<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Home.aspx.cs" Inherits="html_Home" MasterPageFile="~/html/MasterPage.master" %>
<%-- Client master (class html_Home). Served once, here at html/Home.aspx,
     where the login sends Directors; the project page's exit button points here too. --%>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <title>Client Master</title>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Client Master</h2>
    <asp:UpdatePanel ID="upMessages" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblInsert" runat="server" ForeColor="Green" />
            <asp:Label ID="lblTest" runat="server" ForeColor="Red" />
            <asp:Timer ID="insert_time" runat="server" Interval="5000" OnTick="insert_time_Tick" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <table>
        <tr><td>Client code</td><td><asp:TextBox ID="txtCCode" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>Client name</td><td><asp:TextBox ID="txtCName" runat="server" /></td></tr>
        <tr><td>Address</td><td><asp:TextBox ID="txtCAddress" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><td>City</td><td><asp:TextBox ID="txtCity" runat="server" /></td></tr>
        <tr><td>Pin</td><td><asp:TextBox ID="txtPin" runat="server" /></td></tr>
        <tr><td>State</td><td><asp:TextBox ID="txtState" runat="server" /></td></tr>
        <tr><td>Country</td><td><asp:TextBox ID="txtCountry" runat="server" /></td></tr>
        <tr><td>Kind attention</td><td><asp:TextBox ID="txtCAttention" runat="server" /></td></tr>
        <tr><td>Mobile no</td><td><asp:TextBox ID="txt_mobileno" runat="server" /></td></tr>
        <tr><td>Email id</td><td><asp:TextBox ID="txt_emailid" runat="server" /></td></tr>
    </table>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnShowAll" runat="server" Text="Show All" OnClick="btnShowAll_Click" />
    <asp:Button ID="btnAssign" runat="server" Text="Projects" OnClick="btnAssign_Click" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
        OnRowEditing="EditCustomer" OnRowCancelingEdit="CancelEdit" OnRowUpdating="UpdateCustomer"
        OnPageIndexChanging="GridView1_PageIndexChanging">
        <Columns>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><asp:Label ID="lblCCode" runat="server" Text='<%# Eval("CCode") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Name">
                <ItemTemplate><%# Eval("CName") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtCName" runat="server" Text='<%# Eval("CName") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Address">
                <ItemTemplate><%# Eval("CAddr") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtCAddr" runat="server" Text='<%# Eval("CAddr") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Kind attention">
                <ItemTemplate><%# Eval("CAttention") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtCAttention" runat="server" Text='<%# Eval("CAttention") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="City, Pin">
                <ItemTemplate><%# Eval("citypincode") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtcitypincode" runat="server" Text='<%# Eval("citypincode") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="State, Country">
                <ItemTemplate><%# Eval("stateCountry") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtstateCountry" runat="server" Text='<%# Eval("stateCountry") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <%-- Mobile and email show in the edit row only: the list the delete returns has no such columns. --%>
            <asp:TemplateField HeaderText="Mobile / Email">
                <EditItemTemplate>
                    <asp:TextBox ID="txt_mobileno" runat="server" Text='<%# Eval("Mobile_no") %>' />
                    <asp:TextBox ID="txt_emailid" runat="server" Text='<%# Eval("Emailid") %>' />
                </EditItemTemplate>
            </asp:TemplateField>
            <asp:CommandField ShowEditButton="true" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lnkRemove" runat="server" Text="Delete" CommandArgument='<%# Eval("CCode") %>'
                        OnClientClick="return confirm('Delete this client?');" OnClick="DeleteCustomer" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
