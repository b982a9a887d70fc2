<%@ Control Language="C#" Inherits="Welririx.Incident.IncTypeViewer_Details" %>
<wx:Grid ID="gridIncidentDetails" runat="server" Bind="IncidentDetailTypeCollection" KeyColumn="gcKey"
         AddRuleId="AddDetailTypeToIncident" EditRuleId="UpdateDetailTypeOfIncident" DeleteRuleId="DeleteDetailTypeOfIncident" Caption="Detail types">
  <wx:GridColumn ID="gcKey" runat="server" Bind="IncidentDetailType.IncidentDetailTypeKey" Visible="false" />
  <wx:GridColumn ID="gridColumn1" runat="server" Bind="IncidentDetailType.Description" Caption="Description" />
  <wx:GridColumn ID="gridColumn2" runat="server" Bind="IncidentDetailType.ClassName" Caption="Detail page" />
  <wx:GridColumn ID="gridColumn3" runat="server" Bind="IncidentDetailType.AlwaysShown" Caption="Always shown" />
  <wx:GridColumn ID="gcCondition" runat="server" Bind="IncidentDetailType.AddOnConditionFormula.HandlerDisplayName" Caption="Condition formula" />
  <wx:GridColumn ID="gridColumn4" runat="server" Bind="IncidentDetailType.EffectiveDate" Caption="Effective" />
  <wx:GridColumn ID="gridColumn5" runat="server" Bind="IncidentDetailType.ExpireDate" Caption="Expires" />
</wx:Grid>
