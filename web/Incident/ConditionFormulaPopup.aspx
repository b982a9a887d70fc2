<%@ Page Language="C#" Inherits="Welririx.Incident.ConditionFormulaPopup" %>
<html><body>
<form id="CondFrmlaPopup" runat="server">
  <wx:Grid ID="CalcGrid" runat="server" KeyColumn="intName" Caption="Condition formulas"
           AddRuleId="CodeNewCalculation" EditRuleId="EditCalculation" DeleteRuleId="OnDeleteCalculation">
    <wx:GridColumn ID="intName" runat="server" Visible="false" />
    <wx:GridColumn ID="dispName" runat="server" Caption="Formula" />
  </wx:Grid>
  <wx:NavigationBar ID="PageNavBar" runat="server">
    <wx:Button ID="btnSelect" runat="server" Text="Select" ClickRuleId="OnNavSelect" />
  </wx:NavigationBar>
</form>
</body></html>
