<%@ Control Language="C#" Inherits="Welririx.Incident.IncTypeViewer_Constraints" %>
<wx:Grid ID="IncidentTypeConstraintGrid" runat="server" KeyColumn="gcWorkFlowItemID" UpdateRuleId="UpdateIncidentConstraintOptions" Caption="Workflow constraints">
  <wx:GridColumn ID="gcWorkFlowItemID" runat="server" Visible="false" />
  <wx:GridColumn ID="gcWorkFlowItem" runat="server" Caption="Item" />
  <wx:GridColumn ID="gcCreateOption" runat="server" Caption="On create" />
  <wx:GridColumn ID="gcEditOption" runat="server" Caption="On edit" />
</wx:Grid>
