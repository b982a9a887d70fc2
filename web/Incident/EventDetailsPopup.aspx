<%@ Page Language="C#" Inherits="Welririx.Incident.EventDetailsPopup" %>
<html><body>
<form id="EventDtlsPopup" runat="server">
  <wx:Grid ID="EventDetailGrid" runat="server" KeyColumn="gcKey" OnDoubleClickRuleId="OnGridSelect" Caption="Event types">
    <wx:GridColumn ID="gcKey" runat="server" Bind="IncidentEventType.IncidentEventTypeKey" Visible="false" />
    <wx:GridColumn ID="dispName" runat="server" Bind="IncidentEventType.Description" Caption="Description" />
    <wx:GridColumn ID="gcClassName" runat="server" Bind="IncidentEventType.ClassName" Caption="Detail page" />
  </wx:Grid>
  <wx:NavigationBar ID="PageNavBar" runat="server">
    <wx:Button ID="btnSelect" runat="server" Text="Select" ClickRuleId="OnEventSelect" />
  </wx:NavigationBar>
</form>
</body></html>
