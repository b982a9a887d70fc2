<%@ Page Language="C#" Inherits="Welririx.Incident.IncidentDetailsPopup" %>
<html><body>
<form id="IncidentDtlsPopup" runat="server">
  <wx:Grid ID="DetailTypeGrid" runat="server" KeyColumn="gcKey" OnDoubleClickRuleId="OnGridSelect" Caption="Detail types">
    <wx:GridColumn ID="gcKey" runat="server" Bind="IncidentDetailType.IncidentDetailTypeKey" Visible="false" />
    <wx:GridColumn ID="dispName" runat="server" Bind="IncidentDetailType.Description" Caption="Description" />
    <wx:GridColumn ID="gridColumn1" runat="server" Bind="IncidentDetailType.AddOnConditionFormula.HandlerDisplayName" Caption="Condition formula" />
    <wx:GridColumn ID="gcClassName" runat="server" Bind="IncidentDetailType.ClassName" Caption="Detail page" />
  </wx:Grid>
  <wx:NavigationBar ID="PageNavBar" runat="server">
    <wx:Button ID="btnSelect" runat="server" Text="Select" ClickRuleId="OnSelect" />
  </wx:NavigationBar>
</form>
</body></html>
