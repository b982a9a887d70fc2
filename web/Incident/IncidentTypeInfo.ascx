<%@ Control Language="C#" Inherits="IncidentApplet.IncidentTypeInfo" %>
<%-- The console's summary of the incident type clicked in the tree (CompList "IncidentType"), display only. --%>
<wx:GroupBox ID="GroupBox1" runat="server" Text="Incident type">
  <wx:EditBox ID="ebIncidentCode" runat="server" Caption="Code" Bind="IncidentType.IncidentCode" ReadOnly="true" />
  <wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="IncidentType.Description" ReadOnly="true" />
  <wx:EditBox ID="ebExpireDate" runat="server" Caption="Expires" Bind="IncidentType.ExpireDate" ReadOnly="true" />
</wx:GroupBox>
<wx:GroupBox ID="GroupBox3" runat="server" Text="Comments">
  <wx:HTMLComments ID="HTMLComments1" runat="server" Bind="IncidentType.Comments" ReadOnly="true" />
</wx:GroupBox>
