<%@ Page Language="C#" Inherits="Welririx.Incident.CreateIncidentType" %>
<%-- A new incident type of the console (CreateIncidentRule): code, description, expiry and comments. --%>
<!DOCTYPE html>
<html>
<head><title>Create incident type</title></head>
<body>
  <form id="IncidentDefinition" runat="server">
    <wx:GroupBox ID="gbCreateIncidentDefinition" runat="server" Text="Incident type">
      <wx:GroupBox ID="gbCreateIncidentType" runat="server" Text="Definition">
        <wx:EditBox ID="ebIncidentCode" runat="server" Caption="Code" Bind="IncidentType.IncidentCode" Required="true" />
        <wx:Label ID="Label1" runat="server" Text="(no '.' or '_': the tree's node ids use them)" />
        <wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="IncidentType.Description" />
        <wx:EditBox ID="ebExpireDate" runat="server" Caption="Expires" Bind="IncidentType.ExpireDate" />
      </wx:GroupBox>
      <wx:GroupBox ID="GroupBox2" runat="server" Text="Comments">
        <wx:HTMLComments ID="HTMLComments1" runat="server" Bind="IncidentType.Comments" />
      </wx:GroupBox>
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:MenuCommand ID="menuCommand1" runat="server" DisplayText="Save" ServerRule="CreateIncidentSaveRule" />
      <wx:Button ID="btnClose" runat="server" Text="Close" ClickRuleId="CreateIncidentCloseRule" />
    </wx:NavigationBar>
  </form>
</body>
</html>
