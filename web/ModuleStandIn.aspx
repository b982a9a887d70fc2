<%@ Page Language="C#" Inherits="Welririx.UI.Web.Framework.ModuleStandInPage" %>
<%-- Stand-in of the suite's other modules: the one page of their applets (a lookup's rows, or a record's form). --%>
<!DOCTYPE html>
<html>
<head><title>Welririx</title></head>
<body>
  <form id="StandInForm" runat="server">
    <asp:PlaceHolder ID="StandInHolder" runat="server" />
  </form>
</body>
</html>
