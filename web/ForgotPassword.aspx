<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ForgotPassword.aspx.cs" Inherits="ForgotPassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Project Monitoring - Forgot password</title>
    <style>body { font-family: sans-serif; margin: 3em; } label { display: inline-block; width: 7em; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Forgot password</h2>
        <p><label for="txtEmail">Email id</label><asp:TextBox ID="txtEmail" runat="server" /></p>
        <p><asp:Button ID="txtSubmit" runat="server" Text="Send password" OnClick="txtSubmit_Click" />
            <asp:Label ID="lbl_pass_msg" runat="server" /> <asp:Label ID="Label1" runat="server" ForeColor="Green" /></p>
        <p><a href="index.aspx">Back to login</a></p>
    </form>
</body>
</html>
