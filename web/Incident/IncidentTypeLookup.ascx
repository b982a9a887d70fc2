<%@ Control Language="C#" Inherits="IncidentApplet.IncidentTypeLookup" %>
<%-- Look up an incident type (IncidentTypeLookupApplet): the applet adds the Select button; the code box is the one it
     fills with the code typed on the caller's page (SearchEdit_ebIncCode). --%>
<wx:NavigationBar ID="NavigationBar1" runat="server" />
<wx:SearchGridLayout ID="SearchGridLayout1" runat="server">
  <wx:EditBox ID="SearchEdit_ebIncCode" runat="server" Caption="Code" Bind="IncidentType.IncidentCode" />
  <wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="IncidentType.Description" />
  <wx:EditBox ID="ebIncCategory" runat="server" Caption="Category" Bind="IncidentType.Category.CategoryName" />
  <wx:Grid ID="gIncType" runat="server" KeyColumn="gcIncCode" OnDoubleClickRuleId="OnSelect">
    <wx:GridColumn ID="gcIncCode" runat="server" Bind="IncidentType.IncidentCode" Caption="Code" />
    <wx:GridColumn ID="gcDescription" runat="server" Bind="IncidentType.Description" Caption="Description" />
    <wx:GridColumn ID="gcCategory" runat="server" Bind="IncidentType.Category.CategoryName" Caption="Category" />
  </wx:Grid>
</wx:SearchGridLayout>
