<%@ Page Language="C#" Inherits="Welririx.Incident.CompleteIncidentTasks" %>
<%-- Completes the incident tasks the viewer passes (CompleteIncidentTaskApplet): when and by whom. --%>
<!DOCTYPE html>
<html>
<head><title>Complete incident tasks</title></head>
<body>
  <form id="Form1" runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" Text="Complete the tasks">
      <wx:EditBox ID="ebCompletedDate" runat="server" Caption="Completed on" Bind="IncidentTaskInfo.CompletedDate" Required="true" />
      <wx:EditBox ID="ebCompletedBy" runat="server" Caption="Completed by (employee ID)" Bind="IncidentTaskInfo.CompletedBy.EmployeeID" Required="true" />
      <wx:Label ID="lblComments" runat="server" Text="Comments" />
      <wx:HTMLComments ID="HTMLComments1" runat="server" Bind="IncidentTaskInfo.Comments" />
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="Button1" runat="server" Text="Complete" ClickRuleId="OnSave" />
      <wx:Button ID="Button2" runat="server" Text="Cancel" ClickRuleId="OnClose" />
    </wx:NavigationBar>
  </form>
</body>
</html>
