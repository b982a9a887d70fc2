<%@ Control Language="C#" Inherits="Welririx.Incident.IncTypeViewer_Comments" %>
<wx:GroupBox ID="GroupBox1" runat="server" Text="Comments">
  <wx:HTMLComments ID="HTMLComments1" runat="server" Bind="IncidentType.Comments" />
</wx:GroupBox>
