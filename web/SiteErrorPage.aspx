<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SiteErrorPage.aspx.cs" Inherits="SiteErrorPage" %>
<!DOCTYPE html>
<html>
<head><title>Project Monitoring - Error</title></head>
<body style="font-family: sans-serif; margin: 3em;">
    <h2>Sorry, something went wrong.</h2>
    <p>The page could not be shown. <a href="index.aspx">Back to the login page</a></p>
</body>
</html>
