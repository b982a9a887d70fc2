<%@ Page Language="C#" Inherits="Welririx.Incident.CreateIncidentPage1" %>
<%@ Register TagPrefix="prop" Namespace="Welririx.Property" Assembly="Welririx.Framework" %>
<%-- Create an incident (CreateIncidentApplet), page 1: type, problem and location. --%>
<!DOCTYPE html>
<html>
<head><title>Create incident</title></head>
<body>
  <form id="CreateIncident" runat="server">
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnNext" runat="server" Text="Next" ClickRuleId="OnCreateIncidentNextClick" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickRuleId="CloseRule" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbIncident" runat="server" Text="Incident">
      <wx:EditBox ID="ebIncidentType" runat="server" Caption="Incident type" Bind="Incident.IncidentType.IncidentCode" Required="true"
                  PopupRuleId="OnIncidentTypePopup" ChangeRuleId="OnIncidentTypeChange" />
      <wx:Label ID="lbIncidentTypeDesc" runat="server" Bind="Incident.IncidentType.Description" /><br />
      <wx:EditBox ID="enIncProblem" runat="server" Caption="Problem" Bind="Incident.Problem.Code" PopupRuleId="OnProblemPopup" ChangeRuleId="ProblemChanged" />
      <wx:Label ID="lbIncidentProbDesc" runat="server" Bind="Incident.Problem.Description" /><br />
      <wx:EditBox ID="ebIncDate" runat="server" Caption="Date" Bind="Incident.IncidentDateTime" />
      <wx:EditBox ID="ebIncStatus" runat="server" Caption="Status" Bind="Incident.Status.Code" />
      <wx:EditBox ID="ebIncSource" runat="server" Caption="Source" Bind="Incident.Source" />
      <wx:EditBox ID="ebIncName" runat="server" Caption="Name" Bind="Incident.Name" />
      <wx:UserControlContainer ID="uccContact" runat="server" />
    </wx:GroupBox>
    <wx:GroupBox ID="gbLocation" runat="server" Text="Location">
      <prop:AddressControl ID="addrRequest" runat="server" Caption="Address" Bind="Incident.Address" /><br />
      <wx:EditBox ID="ebParcelID" runat="server" Caption="Parcel" Bind="Incident.ParcelKey.ParcelKey" ReadOnly="true" />
      <wx:EditBox ID="ebPropertyKey" runat="server" Caption="Property" Bind="Incident.PropertyKey.PropertyKey" ReadOnly="true" /><br />
      <wx:EditBox ID="ebGPSX" runat="server" Caption="X" Bind="Incident.XCoordinate" />
      <wx:EditBox ID="ebGPSY" runat="server" Caption="Y" Bind="Incident.YCoordinate" />
      <wx:EditBox ID="ebGPSZ" runat="server" Caption="Z" Bind="Incident.ZCoordinate" /><br />
      <wx:GridMapCoordinatorControl ID="mapLocation" runat="server" MapRuleId="SetLocationXY" Text="Set X/Y from the map" />
    </wx:GroupBox>
  </form>
</body>
</html>
