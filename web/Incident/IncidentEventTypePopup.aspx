<%@ Page Language="C#" Inherits="Welririx.Incident.IncidentEventTypePopup" %>
<%-- Pick an event type of the incident's type (IncidentEventTypePopupApplet). --%>
<!DOCTYPE html>
<html>
<head><title>Event types</title></head>
<body>
  <form id="EventDtlsPopup" runat="server">
    <wx:NavigationBar ID="PageNavBar" runat="server">
      <wx:Button ID="btnSelect" runat="server" Text="Select" ClickRuleId="DefaultSelectRule" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbIncidentEvent" runat="server" Text="Event types">
      <wx:SearchGridLayout ID="SearchGridLayout1" runat="server">
        <wx:EditBox ID="SearchEdit_ebEventType" runat="server" Caption="Code" Bind="IncidentEventType.EventCode" />
        <wx:EditBox ID="SearchEdit_ebDescription" runat="server" Caption="Description" Bind="IncidentEventType.Description" />
        <wx:Grid ID="sGrid" runat="server" KeyColumn="gcKey" OnDoubleClickRuleId="DefaultSelectRule">
          <wx:GridColumn ID="gcKey" runat="server" Bind="IncidentEventType.IncidentEventTypeKey" Visible="false" />
          <wx:GridColumn ID="gcEventTypeCode" runat="server" Bind="IncidentEventType.EventCode" Caption="Code" />
          <wx:GridColumn ID="gcDescription" runat="server" Bind="IncidentEventType.Description" Caption="Description" />
        </wx:Grid>
      </wx:SearchGridLayout>
    </wx:GroupBox>
  </form>
</body>
</html>
