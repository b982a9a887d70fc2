<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentViewer_Location" %>
<%@ Register TagPrefix="prop" Namespace="Welririx.Property" Assembly="Welririx.Framework" %>
<wx:GroupBox ID="gbLocation" runat="server" Text="Location">
  <prop:AddressControl ID="addrRequest" runat="server" Caption="Address" Bind="Incident.Address" /><br />
  <wx:EditBox ID="ebLocation" runat="server" Caption="Where" Bind="Incident.Location" /><br />
  <wx:EditBox ID="ebParcelID" runat="server" Caption="Parcel" Bind="Incident.ParcelKey.ParcelNumber" ReadOnly="true" />
  <wx:EditBox ID="ebPropertyKey" runat="server" Caption="Property" Bind="Incident.PropertyKey.PropertyNumber" ReadOnly="true" /><br />
  <wx:EditBox ID="ebGPSX" runat="server" Caption="X" Bind="Incident.XCoordinate" />
  <wx:EditBox ID="ebGPSY" runat="server" Caption="Y" Bind="Incident.YCoordinate" />
  <wx:EditBox ID="ebGPSZ" runat="server" Caption="Z" Bind="Incident.ZCoordinate" /><br />
  <wx:GridMapCoordinatorControl ID="mapLocation" runat="server" MapRuleId="SetLocationXY" Text="Set X/Y from the map" />
</wx:GroupBox>
