<%@ Page Language="C#" Inherits="Welririx.Incident.IncidentTaskInfoviewer" %>
<%-- A task of an incident (IncidentTaskInfoApplet): its code (from the task search), description, due time, comments. --%>
<!DOCTYPE html>
<html>
<head><title>Incident task</title></head>
<body>
  <form id="IncidentTask" runat="server">
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" ClickRuleId="OnSave" />
      <wx:Button ID="btnClose" runat="server" Text="Close" ClickRuleId="OnClose" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbIncidentTaskInfo" runat="server" Text="Task">
      <wx:EditBox ID="ebTaskCode" runat="server" Caption="Task code" Bind="IncidentTaskInfo.TaskCode" Required="true" PopupRuleId="OnSelectTaskCode" />
      <wx:EditBox ID="ebDueDays" runat="server" Caption="Due in days" Bind="IncidentTaskInfo.StandardCompletionDays" />
      <wx:EditBox ID="ebDueHours" runat="server" Caption="hours" Bind="IncidentTaskInfo.StandardCompletionHours" />
      <wx:EditBox ID="ebDueMinutes" runat="server" Caption="minutes" Bind="IncidentTaskInfo.StandardCompletionMinutes" />
      <wx:Label ID="Label1" runat="server" Text="Description" />
      <wx:EditBox ID="ebDescription" runat="server" Bind="IncidentTaskInfo.TaskDescription" />
      <wx:Label ID="lblComments" runat="server" Text="Comments" />
      <wx:HTMLComments ID="HTMLComments1" runat="server" Bind="IncidentTaskInfo.Comments" />
    </wx:GroupBox>
  </form>
</body>
</html>
