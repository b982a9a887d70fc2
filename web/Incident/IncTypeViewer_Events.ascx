<%@ Control Language="C#" Inherits="Welririx.Incident.IncTypeViewer_Events" %>
<wx:Grid ID="EventsGrid1" runat="server" Bind="IncidentEventTypeCollection" KeyColumn="gdEventTypeKey"
         AddRuleId="AddIncTypeEvent" EditRuleId="UpdateIncTypeEvent" DeleteRuleId="DeleteIncTypeEvent" Caption="Event types">
  <wx:GridColumn ID="gdEventTypeKey" runat="server" Bind="IncidentEventType.IncidentEventTypeKey" DisplayName="Col1" Visible="false" />
  <wx:GridColumn ID="gcEvent" runat="server" Bind="IncidentEventType.EventCode" Caption="Event" />
  <wx:GridColumn ID="gcEventDescription" runat="server" Bind="IncidentEventType.Description" Caption="Description" />
  <wx:GridColumn ID="gcDetail" runat="server" Bind="IncidentEventType.ClassName" Caption="Detail page" />
</wx:Grid>
