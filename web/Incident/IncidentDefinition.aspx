<%@ Page Language="C#" Inherits="Welririx.Incident.IncidentDefn" %>
<%-- The incident-type console (IncidentTypeBaseApplet): the category tree on the left, the info panel on the right. --%>
<!DOCTYPE html>
<html>
<head><title>Incident types</title></head>
<body>
  <form id="IncidentDefinition" runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" Text="Incident types">
      <wx:NavigationBar ID="NavigationBar1" runat="server">
        <wx:EditBox ID="ebIncidentCode" runat="server" Caption="Incident code" />
        <wx:Button ID="button1" runat="server" Text="Search" ClickRuleId="SearchForIncidentTypes" />
        <wx:Button ID="button2" runat="server" Text="New">
          <%-- a new category comes from the root's or a category's menu: SaveCategory reads the selected node as a category --%>
          <wx:MenuCommand ID="mcAddIncidentGroup" runat="server" DisplayText="Incident type (in the selected category)" ServerRule="CreateIncidentRule" />
        </wx:Button>
      </wx:NavigationBar>
      <wx:Splitter ID="Splitter1" runat="server">
        <wx:GroupBox ID="gbTree" runat="server" Text="Categories">
          <wx:Tree ID="Tree1" runat="server" RootNodeId="Root" RootNodeText="Incident types"
                   ExpandRuleId="ExpandTreeRule" ClickRuleId="OnClickNodeRefresh">
            <wx:MenuCommand ID="mcAddCategory" runat="server" DisplayText="Create a category" ServerRule="OnAddCategory" />
            <wx:MenuCommand ID="mcAddIncidentType" runat="server" DisplayText="Create an incident type" ServerRule="CreateIncidentRule" />
          </wx:Tree>
        </wx:GroupBox>
        <wx:GroupBox ID="gbInfoPanel" runat="server" Text="Information">
          <wx:MenuCommand ID="menuCommand1" runat="server" DisplayText="Refresh" ServerRule="OnClickNodeRefresh" />
          <wx:UserControlContainer ID="UserControlContainer1" runat="server" />
        </wx:GroupBox>
      </wx:Splitter>
    </wx:GroupBox>
  </form>
</body>
</html>
