<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CreateAdmin.aspx.cs" Inherits="html_CreateAdmin" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Project Monitoring - Request a trial account</title>
    <style>body { font-family: sans-serif; margin: 3em; } td:first-child { width: 12em; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Request a demo/trial account</h2>
        <table>
            <tr><td>Company name</td><td><asp:TextBox ID="txt_comp_name" runat="server" /></td></tr>
            <tr><td>Company address</td><td><asp:TextBox ID="txt_comp_add" runat="server" TextMode="MultiLine" /></td></tr>
            <tr><td>Mobile no.</td><td><asp:TextBox ID="txt_mobile_no" runat="server" /></td></tr>
            <tr><td>Company email id</td><td><asp:TextBox ID="txt_company_email" runat="server" AutoPostBack="true" OnTextChanged="txt_company_email_TextChanged" />
                <asp:Label ID="lbl_email_check" runat="server" ForeColor="Red" /></td></tr>
            <tr><td>Company website</td><td><asp:TextBox ID="txt_company_website" runat="server" /></td></tr>
            <tr><td>Your name</td><td><asp:TextBox ID="txt_your_name" runat="server" /></td></tr>
            <tr><td>Your position</td><td><asp:TextBox ID="txt_your_postion" runat="server" /></td></tr>
            <tr><td>City</td><td><asp:TextBox ID="txtcity" runat="server" /></td></tr>
            <tr><td>Country</td><td><asp:DropDownList ID="ddlcountry" runat="server">
                <asp:ListItem>India</asp:ListItem>
                <asp:ListItem>United States</asp:ListItem>
                <asp:ListItem>United Kingdom</asp:ListItem>
                <asp:ListItem>Germany</asp:ListItem>
                <asp:ListItem>Other</asp:ListItem>
            </asp:DropDownList></td></tr>
            <tr><td>No. of employees</td><td><asp:TextBox ID="txt_noof_emp" runat="server" /></td></tr>
        </table>
        <asp:HiddenField ID="hf_password" runat="server" />
        <asp:HiddenField ID="hf_che_email_exist" runat="server" />
        <p><asp:Button ID="btn_sunmit_user" runat="server" Text="Create Account" OnClick="btn_sunmit_user_Click" /></p>
        <p><asp:Label ID="lbl_msg" runat="server" ForeColor="Green" />
            <asp:Label ID="Label1" runat="server" Visible="false" Text="Thank you." /></p>
    </form>
</body>
</html>
