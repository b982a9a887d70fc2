<%@ Page Language="C#" Inherits="Welririx.Incident.IncDetail" %>
<html><body>
<form id="IncidentDtlGrid" runat="server">
  <wx:RadioButtonArray ID="rbDetail" runat="server" Caption="Detail page" Items="1=Create a page;2=Edit the page;3=Pick an existing page;4=Remove the page" />
  <wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="btnNext" runat="server" Text="Next" ClickRuleId="OnNext" />
  </wx:NavigationBar>
</form>
</body></html>
