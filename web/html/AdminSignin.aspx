<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdminSignin.aspx.cs" Inherits="html_AdminSignin" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Project Monitoring - Admin sign in</title>
    <style>body { font-family: sans-serif; margin: 3em; } label { display: inline-block; width: 7em; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Admin sign in</h2>
        <p><label for="txtUser">User name</label><asp:TextBox ID="txtUser" runat="server" /></p>
        <p><label for="txtPass">Password</label><asp:TextBox ID="txtPass" runat="server" TextMode="Password" /></p>
        <p><asp:Button ID="btnSubmit" runat="server" Text="Login" OnClick="btnSubmit_Click" />
            <asp:Label ID="lblMatch" runat="server" ForeColor="Red" /></p>
    </form>
</body>
</html>
