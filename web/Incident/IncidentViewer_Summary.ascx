<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentViewer_Summary" %>
<wx:GroupBox ID="gbConditions" runat="server" Text="Conditions">
  <wx:EditBox ID="ebWeatherCond" runat="server" Caption="Weather" Bind="Incident.WeatherCondition" />
  <wx:EditBox ID="ebLightCond" runat="server" Caption="Light" Bind="Incident.LightCondition" />
  <wx:EditBox ID="ebTemperature" runat="server" Caption="Temperature" Bind="Incident.Temperature" />
  <wx:EditBox ID="ebTempCode" runat="server" Caption="Unit" Bind="Incident.TemperatureCode" />
  <wx:EditBox ID="ebSurfaceCond" runat="server" Caption="Surface" Bind="Incident.SurfaceCondition" />
  <wx:EditBox ID="ebSurfaceCharacter" runat="server" Caption="Surface character" Bind="Incident.SurfaceCharacter" />
</wx:GroupBox>
<wx:GroupBox ID="gbIndicentDetails" runat="server" Text="Details">
  <wx:EditBox ID="ebTrafficLane" runat="server" Caption="Traffic lane" Bind="Incident.TrafficLane" />
  <wx:EditBox ID="ebLaneClosure" runat="server" Caption="Lane closure" Bind="Incident.LaneClosure" />
  <wx:EditBox ID="ebLaneCloseDate" runat="server" Caption="Lane closed" Bind="Incident.LaneCloseDate" />
  <wx:EditBox ID="ebLaneOpenDate" runat="server" Caption="Lane opened" Bind="Incident.LaneOpenDate" />
  <wx:CheckBox ID="chbAssetFailure" runat="server" Caption="Asset failure" Bind="Incident.AssetFailure" />
  <wx:EditBox ID="ebVehicleCount" runat="server" Caption="Vehicles" Bind="Incident.VehicleCount" />
  <wx:EditBox ID="ebPersonCount" runat="server" Caption="Persons" Bind="Incident.PersonCount" />
  <wx:EditBox ID="ebInjuryCount" runat="server" Caption="Injuries" Bind="Incident.InjuryCount" />
  <wx:EditBox ID="ebFatalityCount" runat="server" Caption="Fatalities" Bind="Incident.FatalityCount" />
</wx:GroupBox>
<wx:Grid ID="gEvents" runat="server" Bind="Incident.EventIncKey" KeyColumn="gcKey" CanAdd="true" CanEdit="true"
         OnDoubleClickRuleId="RuleEditEvent" Caption="Events">
  <wx:GridColumn ID="gcKey" runat="server" Bind="IncidentEvent.IncidentEventKey" Visible="false" />
  <wx:GridColumn ID="gcEventId" runat="server" Bind="IncidentEvent.EventID" Caption="Event ID" />
  <wx:GridColumn ID="gcEventType" runat="server" Bind="IncidentEvent.EventType.EventCode" Caption="Event type" />
  <wx:GridColumn ID="gcEventDesc" runat="server" Bind="IncidentEvent.Description" Caption="Description" />
</wx:Grid>
<wx:Button ID="btnAddEvent" runat="server" Text="Add an event..." ClickRuleId="RuleAddEvent" />
