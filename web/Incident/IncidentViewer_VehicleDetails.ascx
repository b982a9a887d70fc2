<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentViewer_VehicleDetails" %>
<wx:Grid ID="gVehicleDetails" runat="server" Bind="Incident.VehiclesIncKey" KeyColumn="gcKey" CanAdd="true" CanEdit="true" Caption="Vehicles">
  <wx:GridColumn ID="gcKey" runat="server" Bind="IncidentVehicles.IncidentVehiclesKey" Visible="false" />
  <wx:GridColumn ID="gcVIN" runat="server" Bind="IncidentVehicles.VINNumber.Code" Caption="VIN" />
  <wx:GridColumn ID="gcOccupants" runat="server" Bind="IncidentVehicles.Occupants" Caption="Occupants" />
  <wx:GridColumn ID="gcRegType" runat="server" Bind="IncidentVehicles.RegistrationType" Caption="Registration type" />
  <wx:GridColumn ID="gcRegNo" runat="server" Bind="IncidentVehicles.RegistrationNumber" Caption="Registration" />
  <wx:GridColumn ID="gcRegState" runat="server" Bind="IncidentVehicles.RegistrationState" Caption="State" />
  <wx:GridColumn ID="gcRegExpireDate" runat="server" Bind="IncidentVehicles.RegistrationExpireDate" Caption="Expires" />
  <wx:GridColumn ID="gcComments" runat="server" Bind="IncidentVehicles.Comments" Caption="Comments" />
</wx:Grid>
