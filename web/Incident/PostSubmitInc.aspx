<%@ Page Language="C#" Inherits="Welririx.Incident.PostSubmitInc" %>
<%-- Create an incident (CreateIncidentApplet): the summary after saving, and what to do next. --%>
<!DOCTYPE html>
<html>
<head><title>Incident created</title></head>
<body>
  <form id="PostSubmitInc" runat="server">
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnOpen" runat="server" Text="Open the incident" ClickRuleId="OpenInfoviewer" />
      <wx:Button ID="btnRestart" runat="server" Text="Create another incident" ClickRuleId="RestartProcess" />
      <wx:Button ID="btnRestartSameType" runat="server" Text="Create another incident of this type" ClickRuleId="RestartProcesswithSameIncType" />
      <wx:Button ID="btnClose" runat="server" Text="Close" ClickRuleId="CloseRule" />
    </wx:NavigationBar>
    <wx:GroupBox ID="GroupBox1" runat="server" Text="Incident created">
      <wx:TextTemplate ID="TextTemplate2" runat="server"><wx:Label ID="label2" runat="server" Text="Incident number" />
        <wx:Label ID="lbIncidentNo" runat="server" Bind="Incident.IncidentKey" /></wx:TextTemplate>
      <wx:SubProcessBox ID="SummarySubProcessBox" runat="server" />
      <wx:TextTemplate ID="Texttemplate3" runat="server"><wx:Label ID="label3" runat="server" Text="Open the incident to add its tasks and attachments." />
        <wx:Label ID="Label4" runat="server" /></wx:TextTemplate>
      <wx:TextTemplate ID="TextTemplate1" runat="server"><wx:Label ID="label1" runat="server" />
        <wx:Label ID="lbIncwithNewTypeMessage" runat="server" Text="Or create another incident, of any type or of this one." /></wx:TextTemplate>
    </wx:GroupBox>
  </form>
</body>
</html>
