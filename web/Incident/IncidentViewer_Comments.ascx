<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentViewer_Comments" %>
<wx:GroupBox ID="GroupBox1p" runat="server" Text="Comments">
  <wx:HTMLComments ID="HTMLComments" runat="server" Bind="Incident.Comments" />
</wx:GroupBox>
