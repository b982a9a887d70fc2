<%@ Page Language="C#" Inherits="Welririx.UI.Web.Framework.HostPage" %>
<%-- Stand-in of the suite's web framework: shows a view whose page is a user control (.ascx), loaded as _ctl0. --%>
<!DOCTYPE html>
<html>
<head><title>Welririx</title></head>
<body>
  <form id="HostForm" runat="server">
    <wx:UserControlContainer ID="HostContainer" runat="server" />
  </form>
</body>
</html>
