<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentTaskSearch" %>
<%-- The task definitions of an incident's type (IncidentTaskSearchApplet); Select (or Open) returns the row. --%>
<wx:SearchGridLayout ID="SearchGridLayout1" runat="server">
  <wx:GroupBox ID="GroupBox1" runat="server" Text="Find tasks">
    <wx:EditBox ID="ebTaskCode" runat="server" Caption="Task code" Bind="IncidentTask.TaskCode" />
  </wx:GroupBox>
  <wx:Grid ID="gIncidentTask" runat="server" KeyColumn="gcTaskKey" SelectRuleId="OnSelect" OnDoubleClickRuleId="OnSelect">
    <wx:GridColumn ID="gcTaskKey" runat="server" Bind="IncidentTask.IncidentTaskKey" Visible="false" />
    <wx:GridColumn ID="gcTaskCode" runat="server" Bind="IncidentTask.TaskCode" Caption="Task" />
    <wx:GridColumn ID="gcDescription" runat="server" Bind="IncidentTask.TaskDescription" Caption="Description" />
  </wx:Grid>
</wx:SearchGridLayout>
