<%@ Page Language="C#" Inherits="Welririx.Incident.IncidentTypeTask" %>
<html><body>
<form id="IncidentTask" runat="server">
  <wx:GroupBox ID="gbCreateIncidentTask" runat="server" Text="Task">
    <wx:EditBox ID="ebTaskCode" runat="server" Caption="Code" Bind="IncidentTask.TaskCode" Required="true" />
    <wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="IncidentTask.TaskDescription" />
    <wx:EditBox ID="ebExpireDate" runat="server" Caption="Expires" Bind="IncidentTask.ExpireDate" />
  </wx:GroupBox>
  <wx:GroupBox ID="GroupBox2" runat="server" Text="Comments">
    <wx:HTMLComments ID="HTMLComments1" runat="server" Bind="IncidentTask.Comments" />
  </wx:GroupBox>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnSave" runat="server" Text="Save" ClickRuleId="CreateTaskSaveRule" />
    <wx:Button ID="btnClose" runat="server" Text="Close" ClickRuleId="TaskCloseRule" />
  </wx:NavigationBar>
</form>
</body></html>
