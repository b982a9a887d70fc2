<%@ Page Language="C#" Inherits="Welririx.Incident.IncidentTypeViewer" %>
<%-- The incident-type viewer (IncidentTypeViewerApplet): one type, its tabs, save / close and previous / next over the list it was opened from. --%>
<!DOCTYPE html>
<html>
<head><title>Incident type</title></head>
<body>
  <form id="IncidentType" runat="server">
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="button1" runat="server" Text="Save" ClickRuleId="UpdateRule" />
      <wx:Button ID="button2" runat="server" Text="Close" ClickRuleId="CloseViewerRule" />
      <wx:Button ID="btnPrevious" runat="server" Text="Previous" ClickRuleId="InfoPreviousRule" />
      <wx:Button ID="btnNext" runat="server" Text="Next" ClickRuleId="InfoNextRule" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbCreateIncidentTypes" runat="server" Text="Incident type">
      <wx:EditBox ID="ebIncidentCode" runat="server" Caption="Code" Bind="IncidentType.IncidentCode" Required="true" />
      <wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="IncidentType.Description" />
    </wx:GroupBox>
    <wx:TabPane ID="tpnIncidentInfo" runat="server" TabRuleId="SwapTabPaneRule">
      <wx:TabPage ID="tpgInformation" runat="server" Caption="Information" />
      <wx:TabPage ID="tpgComments" runat="server" Caption="Comments" />
      <wx:TabPage ID="tpgTasks" runat="server" Caption="Tasks" />
      <wx:TabPage ID="tpgEvents" runat="server" Caption="Event types" />
      <wx:TabPage ID="tpgWorkFlowItems" runat="server" Caption="Workflow" />
      <wx:TabPage ID="tpgDetails" runat="server" Caption="Detail types" />
    </wx:TabPane>
  </form>
</body>
</html>
