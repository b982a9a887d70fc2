<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentViewer_Info" %>
<wx:GroupBox ID="GroupBox1" runat="server" Text="Information">
  <wx:EditBox ID="ebSource" runat="server" Caption="Source" Bind="Incident.Source" />
  <wx:EditBox ID="ebName" runat="server" Caption="Name" Bind="Incident.Name" />
  <wx:EditBox ID="ebCreatedBy" runat="server" Caption="Created by" Bind="Incident.CreatedBy" ReadOnly="true" />
  <wx:EditBox ID="ebCreationDate" runat="server" Caption="Created on" Bind="Incident.CreationDate" ReadOnly="true" />
  <wx:EditBox ID="ebUpdatedBy" runat="server" Caption="Last updated by" Bind="Incident.LastModifiedBy" ReadOnly="true" />
  <wx:EditBox ID="ebLastUpdated" runat="server" Caption="Last updated on" Bind="Incident.LastModifiedDateTime" ReadOnly="true" />
  <wx:UserControlContainer ID="uccIncidentContact" runat="server" />
</wx:GroupBox>
