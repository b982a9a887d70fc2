<%@ Page Language="C#" Inherits="Welririx.Incident.LinkIncidentPopup" %>
<%-- Link incidents (LinkedIncidentApplet): the incident to link, picked through the incident lookup ("..."). --%>
<!DOCTYPE html>
<html>
<head><title>Link incidents</title></head>
<body>
  <form id="LinkIncidentPopup" runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" Text="Link incidents">
      <wx:EditBox ID="ebLinkTo" runat="server" Caption="Incident to link" PopupRuleId="OpenIncidentLookup" />
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnLink" runat="server" Text="Link" ClickRuleId="OnLinkIncident" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickRuleId="ClosePopupNoAction" />
    </wx:NavigationBar>
  </form>
</body>
</html>
