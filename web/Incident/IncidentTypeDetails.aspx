<%@ Page Language="C#" Inherits="Welririx.Incident.IncidentTypeDetails" %>
<html><body>
<form id="Form1" runat="server">
  <wx:GroupBox ID="Groupbox2" runat="server" Text="Detail type">
    <wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="IncidentDetailType.Description" />
    <wx:CheckBox ID="cbAlwaysShow" runat="server" Caption="Always shown" Bind="IncidentDetailType.AlwaysShown"
                 CheckedRuleId="OnSelectAlwaysShow" UncheckedRuleId="OnDeSelectAlwaysShow" />
    <wx:EditBox ID="ebConditionFormula" runat="server" Caption="Condition formula"
                Bind="IncidentDetailType.AddOnConditionFormula.HandlerDisplayName" PopupRuleId="OnDetailConditionFormulaPopup" />
    <wx:EditBox ID="ClassName" runat="server" Caption="Detail page" Bind="IncidentDetailType.ClassName" ReadOnly="true" PopupRuleId="OnPage" />
    <wx:EditBox ID="ebEffectiveDate" runat="server" Caption="Effective" Bind="IncidentDetailType.EffectiveDate" />
    <wx:EditBox ID="ebExpireDate" runat="server" Caption="Expires" Bind="IncidentDetailType.ExpireDate" />
  </wx:GroupBox>
  <wx:NavigationBar ID="nbDetail" runat="server">
    <wx:Button ID="btnSave" runat="server" Text="Save" ClickRuleId="OnSaveDetailType" />
  </wx:NavigationBar>
</form>
</body></html>
