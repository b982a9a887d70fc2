<%@ Page Language="C#" Inherits="Welririx.Incident.CreatePersonEntry" %>
<%-- A person of an incident (PersonEntryApplet). The first button is the Save button (the viewer points it at
     PersonSaveRule2). --%>
<!DOCTYPE html>
<html>
<head><title>Incident person</title></head>
<body>
  <form id="IncidentTask" runat="server">
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnSave" runat="server" PredefinedType="Save" ClickRuleId="PersonSaveRule" />
      <wx:Button ID="btnClose" runat="server" Text="Close" ClickRuleId="OnPersonClose" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbCreatePerson" runat="server" Text="Person">
      <wx:EditBox ID="ebPersonName" runat="server" Caption="Name" Bind="IncidentPersons.Name" Required="true" />
      <wx:EditBox ID="ebPersonID" runat="server" Caption="Person id" Bind="IncidentPersons.PersonID" />
      <wx:EditBox ID="ebEmpID" runat="server" Caption="Employee" Bind="IncidentPersons.EmployeeID" />
      <wx:EditBox ID="ebDOB" runat="server" Caption="Born" Bind="IncidentPersons.DateOfBirth" />
      <wx:EditBox ID="ebGender" runat="server" Caption="Gender" Bind="IncidentPersons.Gender" />
      <wx:EditBox ID="ebStatus" runat="server" Caption="Status" Bind="IncidentPersons.Status" /><br />
      <wx:EditBox ID="ebVINNo" runat="server" Caption="Vehicle (VIN)" Bind="IncidentPersons.VINNumber" />
      <wx:EditBox ID="ebSeatPos" runat="server" Caption="Seat" Bind="IncidentPersons.SeatPosition" />
      <wx:EditBox ID="ebIns" runat="server" Caption="Insurance" Bind="IncidentPersons.Insurance" />
      <wx:EditBox ID="ebInjType" runat="server" Caption="Injury" Bind="IncidentPersons.InjuryType" /><br />
      <wx:EditBox ID="ebLicType" runat="server" Caption="Licence" Bind="IncidentPersons.LicenseType" />
      <wx:EditBox ID="ebLicNo" runat="server" Caption="Licence no." Bind="IncidentPersons.LicenseNumber" />
      <wx:EditBox ID="ebLicState" runat="server" Caption="Licence state" Bind="IncidentPersons.LicenseState" />
      <wx:EditBox ID="ebLicExp" runat="server" Caption="Licence expires" Bind="IncidentPersons.LicenseExpireDate" />
      <wx:UserControlContainer ID="uccContact" runat="server" />
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox2" runat="server" Text="Comments">
      <wx:HTMLComments ID="HTMLComments1" runat="server" Bind="IncidentPersons.Comments" />
    </wx:GroupBox>
  </form>
</body>
</html>
