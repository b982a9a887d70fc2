<%@ Page Language="C#" Inherits="Welririx.Incident.IncidentViewer" %>
<%-- One incident (IncidentViewerApplet): the header, the tabs, previous / next through the lookup's results, Save. --%>
<!DOCTYPE html>
<html>
<head><title>Incident</title></head>
<body>
  <form id="IncidentType" runat="server">
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="prevButton" runat="server" Text="Previous" ClickRuleId="InfoPreviousRule" />
      <wx:Button ID="nextButton" runat="server" Text="Next" ClickRuleId="InfoNextRule" />
      <wx:Button ID="btnSave" runat="server" Text="Save" ClickRuleId="UpdateRule" />
      <wx:Button ID="btnAction" runat="server" Text="New">
        <wx:MenuCommand ID="mcAddNewWO" runat="server" CommandId="ActionCmdAddNewWO" DisplayText="Work order" ServerRule="OnAddWorkOrder" />
        <wx:MenuCommand ID="mcAddNewCase" runat="server" CommandId="ActionCmdAddNewCase" DisplayText="Case" ServerRule="OnAddCase" />
        <wx:MenuCommand ID="mcAddNewRequest" runat="server" CommandId="ActionCmdAddNewServReq" DisplayText="Service request" ServerRule="OnAddServiceRequest" />
      </wx:Button>
    </wx:NavigationBar>
    <wx:GroupBox ID="gbIncidentViewer" runat="server" Text="Incident">
      <wx:EditBox ID="ebIncidentNo" runat="server" Caption="Number" Bind="Incident.IncidentKey" ReadOnly="true" />
      <wx:EditBox ID="ebIncidentType" runat="server" Caption="Type" Bind="Incident.IncidentType.IncidentCode" ReadOnly="true" />
      <wx:EditBox ID="ebIncTypeDesc" runat="server" Bind="Incident.IncidentType.Description" ReadOnly="true" />
      <wx:EditBox ID="ebIncidentProblem" runat="server" Caption="Problem" Bind="Incident.Problem.Code" ReadOnly="true" />
      <wx:EditBox ID="ebIncProbDesc" runat="server" Bind="Incident.Problem.Description" ReadOnly="true" />
      <wx:EditBox ID="ebIncidentDate" runat="server" Caption="Date" Bind="Incident.IncidentDateTime" ReadOnly="true" />
      <wx:EditBox ID="ebStatus" runat="server" Caption="Status" Bind="Incident.Status.Code" ReadOnly="true" />
      <wx:TabPane ID="tpnIncidentInfo" runat="server" TabRuleId="SwapTabPaneRule">
        <wx:TabPage ID="tpgInformation" runat="server" Caption="Information" />
        <wx:TabPage ID="tpgSummary" runat="server" Caption="Summary" />
        <wx:TabPage ID="tpgLocation" runat="server" Caption="Location" />
        <wx:TabPage ID="tpgAssets" runat="server" Caption="Assets" />
        <wx:TabPage ID="tpgPersons" runat="server" Caption="Persons" />
        <wx:TabPage ID="tpgVehicleDetails" runat="server" Caption="Vehicles" />
        <wx:TabPage ID="tpgTasks" runat="server" Caption="Tasks" />
        <wx:TabPage ID="tpgRelated" runat="server" Caption="Related" TabRuleId="SwapTab_Associations" />
        <wx:TabPage ID="tpgComments" runat="server" Caption="Comments" />
        <wx:TabPage ID="tpgAttachments" runat="server" Caption="Attachments" />
      </wx:TabPane>
    </wx:GroupBox>
  </form>
</body>
</html>
