<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentViewer_Persons" %>
<wx:Grid ID="gPersonsGrid" runat="server" Bind="Incident.PersonIncKey" KeyColumn="gcPersonsKey"
         AddRuleId="AddIncPerson" EditRuleId="UpdateIncPerson" Caption="Persons">
  <wx:GridColumn ID="gcPersonsKey" runat="server" Bind="IncidentPersons.IncidentPersonsKey" Visible="false" />
  <wx:GridColumn ID="gcPersonID" runat="server" Bind="IncidentPersons.PersonID" Caption="Person ID" />
  <wx:GridColumn ID="gcEmpID" runat="server" Bind="IncidentPersons.EmployeeID" Caption="Employee" />
  <wx:GridColumn ID="gcVIN" runat="server" Bind="IncidentPersons.VINNumber" Caption="VIN" />
  <wx:GridColumn ID="gcName" runat="server" Bind="IncidentPersons.Name" Caption="Name" />
  <wx:GridColumn ID="gcDOB" runat="server" Bind="IncidentPersons.DateOfBirth" Caption="Born" />
  <wx:GridColumn ID="gcGender" runat="server" Bind="IncidentPersons.Gender" Caption="Gender" />
  <wx:GridColumn ID="gcSeat" runat="server" Bind="IncidentPersons.SeatPosition" Caption="Seat" />
  <wx:GridColumn ID="gcStatus" runat="server" Bind="IncidentPersons.Status" Caption="Status" />
  <wx:GridColumn ID="gcInjury" runat="server" Bind="IncidentPersons.InjuryType" Caption="Injury" />
  <wx:GridColumn ID="gcLicType" runat="server" Bind="IncidentPersons.LicenseType" Caption="Licence type" />
  <wx:GridColumn ID="gcLicNumber" runat="server" Bind="IncidentPersons.LicenseNumber" Caption="Licence" />
  <wx:GridColumn ID="gcLicState" runat="server" Bind="IncidentPersons.LicenseState" Caption="State" />
  <wx:GridColumn ID="gcExp" runat="server" Bind="IncidentPersons.LicenseExpireDate" Caption="Expires" />
  <wx:GridColumn ID="gIncNumber" runat="server" Bind="IncidentPersons.Incident.IncidentKey" Visible="false" />
</wx:Grid>
