<%@ Control Language="C#" Inherits="Welririx.Incident.IncTypeViewer_Info" %>
<wx:GroupBox ID="GroupBox1" runat="server" Text="Information">
  <wx:EditBox ID="ebExpireDate" runat="server" Caption="Expires" Bind="IncidentType.ExpireDate" />
</wx:GroupBox>
