<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentViewer_Tasks" %>
<wx:Grid ID="gIncidentTasks" runat="server" Bind="Incident.IncidentTasks" KeyColumn="gcTaskInfoKey"
         AddRuleId="OnAddTaskInfoToIncident" EditRuleId="OnUpdateIncidentTaskInfo" DeleteRuleId="OnDeleteIncidentTaskInfo" Caption="Tasks">
  <wx:GridColumn ID="gcTaskInfoKey" runat="server" Bind="IncidentTaskInfo.IncidentTaskInfoKey" Visible="false" />
  <wx:GridColumn ID="gcTaskCode" runat="server" Bind="IncidentTaskInfo.TaskCode" Caption="Task" />
  <wx:GridColumn ID="gcTaskDescription" runat="server" Bind="IncidentTaskInfo.TaskDescription" Caption="Description" />
  <wx:GridColumn ID="gcCompletedDate" runat="server" Bind="IncidentTaskInfo.CompletedDate" Caption="Completed" />
  <wx:GridColumn ID="gcCompletedBy" runat="server" Bind="IncidentTaskInfo.CompletedBy.EmployeeID" Caption="By" />
</wx:Grid>
<wx:Label ID="lblCompleteSelectedTasks" runat="server" Text="Complete the selected tasks:" />
<wx:Button ID="btnCompleteSelectedTasks" runat="server" Text="Complete selected" ClickRuleId="CompleteIncidentTasks" />
<wx:Label ID="lblCompleteAllTasks" runat="server" Text="Complete every task:" />
<wx:Button ID="btnCompleteAllTasks" runat="server" Text="Complete all" ClickRuleId="CompleteAllIncidentTasks" />
