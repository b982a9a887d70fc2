<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in of the suite's detail-page designer (CreateDetailPageWizard, PageEditorApplet): a page's name, title and text. --%>
<!DOCTYPE html>
<html>
<head><title>Detail page</title></head>
<body>
  <form id="DetailPageForm" runat="server">
    <wx:EditBox ID="ebName" runat="server" Caption="Page name" />
    <wx:EditBox ID="ebTitle" runat="server" Caption="Title" Bind="AgencyPage.Title" Required="true" />
    <wx:HTMLComments ID="hcContent" runat="server" Caption="Text" Bind="AgencyPage.Content" />
    <wx:Button ID="btnSave" runat="server" Text="Save" ClickRuleId="OnSavePage" />
  </form>
</body>
</html>
