<%@ Page Language="C#" Inherits="Welririx.Incident.IncidentEventDetailsPopup" %>
<%-- An incident's event (IncidentEventPopupApplet): its type (picked from the incident type's event types, or typed),
     id and description, and the event type's detail page (gbAgency). --%>
<!DOCTYPE html>
<html>
<head><title>Incident event</title></head>
<body>
  <form id="EventDtlsPopup" runat="server">
    <wx:NavigationBar ID="PageNavBar" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" ClickRuleId="OnEventSave" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbIncidentEvent" runat="server" Text="Event">
      <wx:EditBox ID="ebEventType" runat="server" Caption="Event type" Bind="IncidentEvent.EventType.EventCode" Required="true"
                  PopupRuleId="RuleEventCodePopup" ChangeRuleId="RuleEventCodeChanged" />
      <wx:Label ID="lbEventTypeDesc" runat="server" Bind="IncidentEvent.EventType.Description" /><br />
      <wx:EditBox ID="ebEventCode" runat="server" Caption="Event" Bind="IncidentEvent.EventID" />
      <wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="IncidentEvent.Description" />
    </wx:GroupBox>
    <wx:GroupBox ID="gbAgency" runat="server" Text="Event details" />
  </form>
</body>
</html>
