<%@ Control Language="C#" Inherits="Welririx.Incident.IncTypeViewer_Tasks" %>
<wx:Grid ID="TasksGrid1" runat="server" Bind="IncidentTaskCollection" KeyColumn="gdTaskKey"
         AddRuleId="AddIncTypeTask" EditRuleId="UpdateIncTypeTask" DeleteRuleId="DeleteIncTypeTask" Caption="Tasks">
  <wx:GridColumn ID="gdTaskKey" runat="server" Bind="IncidentTask.IncidentTaskKey" DisplayName="Col1" Visible="false" />
  <wx:GridColumn ID="gcTask" runat="server" Bind="IncidentTask.TaskCode" Caption="Task" />
  <wx:GridColumn ID="gcTaskDescription" runat="server" Bind="IncidentTask.TaskDescription" Caption="Description" />
  <wx:GridColumn ID="gcComments" runat="server" Bind="IncidentTask.Comments" Caption="Comments" />
</wx:Grid>
