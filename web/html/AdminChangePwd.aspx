<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdminChangePwd.aspx.cs" Inherits="html_AdminChangePwd" MasterPageFile="~/html/MasterPage.master" Title="Change admin password" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server" />
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Panel ID="Panel1" runat="server">
                <h2>Change admin password</h2>
                <table>
                    <tr><td><asp:Label ID="Label1" runat="server" Text="Old password" /></td>
                        <td><asp:TextBox ID="txtOldPwd" runat="server" TextMode="Password" />
                            <asp:RequiredFieldValidator ID="RequiredFieldValidator11" runat="server" ControlToValidate="txtOldPwd" ErrorMessage="*" ForeColor="Red" /></td></tr>
                    <tr><td><asp:Label ID="Label2" runat="server" Text="New password" /></td>
                        <td><asp:TextBox ID="txtNewPwd" runat="server" TextMode="Password" />
                            <asp:RequiredFieldValidator ID="RequiredFieldValidator12" runat="server" ControlToValidate="txtNewPwd" ErrorMessage="*" ForeColor="Red" /></td></tr>
                    <tr><td><asp:Label ID="Label3" runat="server" Text="Confirm new password" /></td>
                        <td><asp:TextBox ID="txtCNewPwd" runat="server" TextMode="Password" />
                            <asp:RequiredFieldValidator ID="RequiredFieldValidator13" runat="server" ControlToValidate="txtCNewPwd" ErrorMessage="*" ForeColor="Red" />
                            <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtCNewPwd" ControlToCompare="txtNewPwd" ErrorMessage="Passwords differ" ForeColor="Red" /></td></tr>
                </table>
                <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
                    <asp:Label ID="lblInsert" runat="server" ForeColor="Green" /></p>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
