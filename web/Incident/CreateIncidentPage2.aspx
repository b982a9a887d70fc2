<%@ Page Language="C#" Inherits="Welririx.Incident.CreateIncidentPage2" %>
<%-- Create an incident (CreateIncidentApplet), page 2: conditions, details, events, assets, persons, vehicles, comments,
     and the incident type's detail pages (gbAgency). --%>
<!DOCTYPE html>
<html>
<head><title>Create incident</title></head>
<body>
  <form id="CreateIncident2" runat="server">
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnPrevious" runat="server" Text="Previous" ClickRuleId="OnCreateIncidentPrevClick" />
      <wx:Button ID="Button1" runat="server" Text="Save" ClickRuleId="CreateIncidentSaveRule" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickRuleId="CloseRule" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbCreateIncident2" runat="server" Text="Conditions">
      <wx:EditBox ID="ebWeather" runat="server" Caption="Weather" Bind="Incident.WeatherCondition" />
      <wx:EditBox ID="ebLight" runat="server" Caption="Light" Bind="Incident.LightCondition" />
      <wx:EditBox ID="ebTemp" runat="server" Caption="Temperature" Bind="Incident.Temperature" />
      <wx:EditBox ID="ebTempCode" runat="server" Caption="Unit" Bind="Incident.TemperatureCode" />
      <wx:EditBox ID="ebSurfCond" runat="server" Caption="Surface condition" Bind="Incident.SurfaceCondition" />
      <wx:EditBox ID="ebSurfChar" runat="server" Caption="Surface character" Bind="Incident.SurfaceCharacter" />
    </wx:GroupBox>
    <wx:GroupBox ID="gbIncDetails" runat="server" Text="Details">
      <wx:EditBox ID="ebTrafLane" runat="server" Caption="Traffic lane" Bind="Incident.TrafficLane" />
      <wx:EditBox ID="ebLaneClosure" runat="server" Caption="Lane closure" Bind="Incident.LaneClosure" />
      <wx:EditBox ID="ebTimeClosed" runat="server" Caption="Closed" Bind="Incident.LaneCloseDate" />
      <wx:EditBox ID="ebTimeOpened" runat="server" Caption="Opened" Bind="Incident.LaneOpenDate" />
      <wx:EditBox ID="ebVehCount" runat="server" Caption="Vehicles" Bind="Incident.VehicleCount" />
      <wx:EditBox ID="ebPersonCount" runat="server" Caption="Persons" Bind="Incident.PersonCount" />
      <wx:EditBox ID="ebInjCount" runat="server" Caption="Injuries" Bind="Incident.InjuryCount" />
      <wx:EditBox ID="ebFatCount" runat="server" Caption="Fatalities" Bind="Incident.FatalityCount" />
      <wx:CheckBox ID="cbAssetFailure" runat="server" Caption="Asset failure" Bind="Incident.AssetFailure" />
    </wx:GroupBox>
    <wx:Grid ID="gEventsGrid" runat="server" Caption="Events" Bind="Incident.EventIncKey" KeyColumn="gdEventKey"
             AddRuleId="RuleAddEvent" EditRuleId="RuleEditEvent" DeleteRuleId="RuleDeleteEvent">
      <wx:GridColumn ID="gdEventKey" runat="server" Bind="IncidentEvent.IncidentEventKey" Visible="false" />
      <wx:GridColumn ID="gcEvent" runat="server" Bind="IncidentEvent.EventID" Caption="Event" />
      <wx:GridColumn ID="gcEventType" runat="server" Bind="IncidentEvent.EventType.EventCode" Caption="Event type" />
      <wx:GridColumn ID="gcDescription" runat="server" Bind="IncidentEvent.Description" Caption="Description" />
    </wx:Grid>
    <wx:Grid ID="gAssetsGrid" runat="server" Caption="Assets" Bind="Incident.IncidentsIncAsset" KeyColumn="gcIncAssetKey"
             AddRuleId="AddIncAsset" EditRuleId="UpdateIncAsset">
      <wx:GridColumn ID="gcIncAssetKey" runat="server" Bind="IncidentAsset.IncidentAssetKey" Visible="false" />
      <wx:GridColumn ID="gcAssetType" runat="server" Bind="IncidentAsset.AssetType.Code" Caption="Type" />
      <wx:GridColumn ID="gcAssetID" runat="server" Bind="IncidentAsset.Asset.AssetID" Caption="Asset" />
      <wx:GridColumn ID="gcDesc" runat="server" Bind="IncidentAsset.Asset.Description" Caption="Description" />
      <wx:GridColumn ID="gcInvolve" runat="server" Bind="IncidentAsset.Involvement" Caption="Involvement" />
      <wx:GridColumn ID="gcSentTo" runat="server" Bind="IncidentAsset.SentTo.AssetID" Caption="Sent to" />
      <wx:GridColumn ID="gcSentLoc" runat="server" Bind="IncidentAsset.SentLocation" Caption="Sent location" />
      <wx:GridColumn ID="gcReplBy" runat="server" Bind="IncidentAsset.ReplacedBy.AssetID" Caption="Replaced by" />
      <wx:GridColumn ID="gcReplDesc" runat="server" Bind="IncidentAsset.ReplacementDescription" Caption="Replacement" />
      <wx:GridColumn ID="gcReplLoc" runat="server" Bind="IncidentAsset.ReplacementLocation" Caption="Replacement location" />
    </wx:Grid>
    <wx:Grid ID="gPersonsGrid" runat="server" Caption="Persons" Bind="Incident.PersonIncKey" KeyColumn="gcPersonsKey"
             AddRuleId="AddIncPerson" EditRuleId="UpdateIncPerson">
      <wx:GridColumn ID="gcPersonsKey" runat="server" Bind="IncidentPersons.IncidentPersonsKey" Visible="false" />
      <wx:GridColumn ID="gcPersonId" runat="server" Bind="IncidentPersons.PersonID" Caption="Person" />
      <wx:GridColumn ID="gcEmpID" runat="server" Bind="IncidentPersons.EmployeeID" Caption="Employee" />
      <wx:GridColumn ID="gcVIN" runat="server" Bind="IncidentPersons.VINNumber" Caption="VIN" />
      <wx:GridColumn ID="gcName" runat="server" Bind="IncidentPersons.Name" Caption="Name" />
      <wx:GridColumn ID="gcDOB" runat="server" Bind="IncidentPersons.DateOfBirth" Caption="Born" />
      <wx:GridColumn ID="gcGender" runat="server" Bind="IncidentPersons.Gender" Caption="Gender" />
      <wx:GridColumn ID="gcSeat" runat="server" Bind="IncidentPersons.SeatPosition" Caption="Seat" />
      <wx:GridColumn ID="gcStatus" runat="server" Bind="IncidentPersons.Status" Caption="Status" />
      <wx:GridColumn ID="gcInjury" runat="server" Bind="IncidentPersons.InjuryType" Caption="Injury" />
      <wx:GridColumn ID="gcLicType" runat="server" Bind="IncidentPersons.LicenseType" Caption="Licence" />
      <wx:GridColumn ID="gcLicNumber" runat="server" Bind="IncidentPersons.LicenseNumber" Caption="Licence no." />
      <wx:GridColumn ID="gcLicState" runat="server" Bind="IncidentPersons.LicenseState" Caption="Licence state" />
      <wx:GridColumn ID="gcExp" runat="server" Bind="IncidentPersons.LicenseExpireDate" Caption="Expires" />
      <wx:GridColumn ID="gIncNumber" runat="server" Visible="false" />
    </wx:Grid>
    <wx:Grid ID="gVehiclesGrid" runat="server" Caption="Vehicles" Bind="Incident.VehiclesIncKey" KeyColumn="gcVehiclesKey" CanAdd="true" CanEdit="true">
      <wx:GridColumn ID="gcVehiclesKey" runat="server" Bind="IncidentVehicles.IncidentVehiclesKey" Visible="false" />
      <wx:GridColumn ID="gcVINNo" runat="server" Bind="IncidentVehicles.VINNumber.Code" Caption="VIN" />
      <wx:GridColumn ID="gcOccupants" runat="server" Bind="IncidentVehicles.Occupants" Caption="Occupants" />
      <wx:GridColumn ID="gcRegType" runat="server" Bind="IncidentVehicles.RegistrationType" Caption="Registration" />
      <wx:GridColumn ID="gcRegNum" runat="server" Bind="IncidentVehicles.RegistrationNumber" Caption="Number" />
      <wx:GridColumn ID="gcRegExp" runat="server" Bind="IncidentVehicles.RegistrationExpireDate" Caption="Expires" />
      <wx:GridColumn ID="gcRegState" runat="server" Bind="IncidentVehicles.RegistrationState" Caption="State" />
    </wx:Grid>
    <wx:GroupBox ID="gbComments" runat="server" Text="Comments">
      <wx:HTMLComments ID="HTMLComments" runat="server" Bind="Incident.Comments" />
    </wx:GroupBox>
    <wx:GroupBox ID="gbAgency" runat="server" Text="Detail pages" />
  </form>
</body>
</html>
