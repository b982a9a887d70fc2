<%@ Page Language="C#" Inherits="Welririx.UI.Web.Framework.SystemSearchPage" %>
<%-- Stand-in of the suite's web framework: the generic popup search (SystemPopupSearch). --%>
<!DOCTYPE html>
<html>
<head><title>Search</title></head>
<body>
  <form id="SystemSearchForm" runat="server">
    <asp:PlaceHolder ID="SearchHolder" runat="server" />
  </form>
</body>
</html>
