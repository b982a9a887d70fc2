<%@ Page Language="C#" Inherits="Welririx.Incident.IncTypeCategory" %>
<%-- A category of the incident-type console (OnAddCategory / OnUpdateCategory): its name under its parent. --%>
<!DOCTYPE html>
<html>
<head><title>Incident code category</title></head>
<body>
  <form id="ActivityCategory" runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" Text="Category">
      <wx:EditBox ID="ebCatName" runat="server" Caption="Name" Bind="IncidentCategory.CategoryName" />
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="button1" runat="server" Text="Save" ClickRuleId="OnSaveCategory" />
      <wx:Button ID="button2" runat="server" Text="Cancel" ClickRuleId="CreateIncidentCloseRule" />
    </wx:NavigationBar>
  </form>
</body>
</html>
