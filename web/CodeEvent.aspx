<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in of the suite's event maintenance (CodeEventApplet): a condition formula's name and expression. --%>
<!DOCTYPE html>
<html>
<head><title>Condition formula</title></head>
<body>
  <form id="CodeEventForm" runat="server">
    <wx:EditBox ID="ebName" runat="server" Caption="Name" Bind="EventHandler.HandlerDisplayName" Required="true" />
    <wx:EditBox ID="ebExpression" runat="server" Caption="Expression (e.g. Comments &lt;&gt; '')" Bind="EventHandler.Expression" Required="true" />
    <wx:Button ID="btnSave" runat="server" Text="Save" ClickRuleId="OnSaveEvent" />
  </form>
</body>
</html>
