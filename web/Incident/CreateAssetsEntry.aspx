<%@ Page Language="C#" Inherits="Welririx.Incident.CreateAssetsEntry" %>
<%-- An asset of an incident (AssetEntryApplet): the asset, what happened to it, where it was sent, what replaced it.
     The first button is the Apply button (the viewer points it at AssetSaveRule2). --%>
<!DOCTYPE html>
<html>
<head><title>Incident asset</title></head>
<body>
  <form id="IncidentAsset" runat="server">
    <wx:NavigationBar ID="NavigationBar1" runat="server">
      <wx:Button ID="btnApply" runat="server" PredefinedType="Apply" ClickRuleId="AssetSaveRule" />
      <wx:Button ID="btnClose" runat="server" Text="Close" ClickRuleId="OnAssetClose" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbAsset" runat="server" Text="Asset">
      <wx:AssetControl ID="AssetControl1" runat="server" Caption="Asset" Bind="IncidentAsset.Asset" TypeBind="IncidentAsset.AssetType" />
      <wx:EditBox ID="ebInvolvement" runat="server" Caption="Involvement" Bind="IncidentAsset.Involvement" />
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox2" runat="server" Text="Sent to">
      <wx:AssetControl ID="AssetControl2" runat="server" Caption="Asset" Bind="IncidentAsset.SentTo" />
      <wx:EditBox ID="ebSentLoc" runat="server" Caption="Location" Bind="IncidentAsset.SentLocation" />
    </wx:GroupBox>
    <wx:GroupBox ID="GroupBox1" runat="server" Text="Replaced by">
      <wx:AssetControl ID="AssetControl3" runat="server" Caption="Asset" Bind="IncidentAsset.ReplacedBy" />
      <wx:EditBox ID="ebReplDesc" runat="server" Caption="Description" Bind="IncidentAsset.ReplacementDescription" />
      <wx:EditBox ID="EditBox1" runat="server" Caption="Location" Bind="IncidentAsset.ReplacementLocation" />
    </wx:GroupBox>
  </form>
</body>
</html>
