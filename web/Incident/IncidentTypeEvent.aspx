<%@ Page Language="C#" Inherits="Welririx.Incident.IncidentTypeEvent" %>
<html><body>
<form id="IncidentTask" runat="server">
  <wx:GroupBox ID="gbCreateIncidentEvent" runat="server" Text="Event type">
    <wx:EditBox ID="ebEventCode" runat="server" Caption="Code" Bind="IncidentEventType.EventCode" Required="true" />
    <wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="IncidentEventType.Description" />
    <wx:EditBox ID="ebExpireDate" runat="server" Caption="Expires" Bind="IncidentEventType.ExpireDate" />
    <wx:EditBox ID="ebDetail" runat="server" Caption="Detail page" Bind="IncidentEventType.ClassName" ReadOnly="true" PopupRuleId="OnDetailPagePopup" />
    <wx:HTMLComments ID="HTMLComments1" runat="server" Caption="Comments" Bind="IncidentEventType.Comments" />
  </wx:GroupBox>
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnSave" runat="server" Text="Save" ClickRuleId="CreateEventTypeSaveRule" />
    <wx:Button ID="btnClose" runat="server" Text="Close" ClickRuleId="EventCloseRule" />
  </wx:NavigationBar>
</form>
</body></html>
