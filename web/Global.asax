<%@ Application Language="C#" %>
<script runat="server">
    // Mono 6.8's Page.ProcessRequest now and then fails to reset the thread abort that ends a response
    // (Response.Redirect, Response.End) once the page has run, under load: "Unable to reset abort because
    // no abort was requested". The page's own response stands then, not an error page.
    void Application_Error(object sender, EventArgs e)
    {
        if (Server.GetLastError() is System.Threading.ThreadStateException) Server.ClearError();
    }
</script>
