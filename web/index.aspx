<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="index.aspx.cs" Inherits="html_AdminLogin" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Project Monitoring - Login</title>
    <style>body { font-family: sans-serif; margin: 3em; } label { display: inline-block; width: 7em; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Project Monitoring</h2>
        <p><label for="txtUser">User name</label><asp:TextBox ID="txtUser" runat="server" /></p>
        <p><label for="txtPass">Password</label><asp:TextBox ID="txtPass" runat="server" TextMode="Password" /></p>
        <p><asp:Button ID="btnSubmit" runat="server" Text="Login" OnClick="btnSubmit_Click" />
            <asp:Label ID="lblMatch" runat="server" ForeColor="Red" /></p>
        <p><a href="ForgotPassword.aspx">Forgot password?</a></p>
        <asp:HiddenField ID="hf_user_id" runat="server" />
        <asp:HiddenField ID="hf_eid" runat="server" />
        <asp:HiddenField ID="hf_flag" runat="server" />
        <p>Go on to Project Monitoring?
            <asp:Button ID="btnYes" runat="server" Text="Yes" OnClick="btnYes_Click" OnClientClick="document.getElementById('hf_flag').value='1';" />
            <asp:Button ID="btnNo" runat="server" Text="No, to Monitorsoft" OnClick="btnYes_Click" OnClientClick="document.getElementById('hf_flag').value='0';" /></p>
    </form>
</body>
</html>
