<%@ Page Language="C#" Inherits="Welririx.UI.Web.Framework.StartPage" %>
<%-- Stand-in of the suite's web framework: starts a top-level applet (Start.aspx?applet=<moniker>) and goes to its first page. --%>
<!DOCTYPE html>
<html>
<head><title>Starting</title></head>
<body>
  <form id="StartForm" runat="server"></form>
</body>
</html>
