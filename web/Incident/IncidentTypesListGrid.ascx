<%@ Control Language="C#" Inherits="IncidentApplet.IncidentTypesListGrid" %>
<%-- The console's list of incident types (CompList "IncidentTypeColl"): all, a category's, or the search's. --%>
<wx:Grid ID="gIncidentTypes" runat="server" Bind="IncidentTypeColl" KeyColumn="gcIncidentTypeKey" DeleteRuleId="DeleteIncidentTypeRule" CanDelete="true" Caption="Incident types">
  <wx:GridColumn ID="gcIncidentTypeKey" runat="server" Bind="IncidentType.IncidentTypeKey" Visible="false" />
  <wx:GridColumn ID="gcIncidentType" runat="server" Bind="IncidentType.IncidentCode" Caption="Code" />
  <wx:GridColumn ID="gcIncidentDesc" runat="server" Bind="IncidentType.Description" Caption="Description" />
  <wx:GridColumn ID="gcIncidentGroup" runat="server" Bind="IncidentType.Category.CategoryName" Caption="Category" />
  <wx:GridColumn ID="gcExpirationDate" runat="server" Bind="IncidentType.ExpireDate" Caption="Expires" />
</wx:Grid>
