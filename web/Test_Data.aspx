<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Test_Data.aspx.cs" Inherits="Test_Data" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Test data</title></head>
<body>
<form id="form1" runat="server">
<p>Project id <asp:TextBox ID="TextBox1" runat="server" />
<asp:Button ID="Button1" runat="server" Text="Recalculate main stage percentages" OnClick="Button1_Click" /></p>
<p><asp:Button ID="Button2" runat="server" Text="Recalculate all task percentages" OnClick="Button2_Click" /></p>
</form>
</body>
</html>
