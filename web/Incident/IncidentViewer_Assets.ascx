<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentViewer_Assets" %>
<wx:Grid ID="gAssetsGrid" runat="server" Bind="Incident.IncidentsIncAsset" KeyColumn="gcKey"
         AddRuleId="AddIncAsset" EditRuleId="UpdateIncAsset" DeleteRuleId="DeleteIncAsset" Caption="Assets">
  <wx:GridColumn ID="gcAssetType" runat="server" Bind="IncidentAsset.AssetType.Code" Caption="Type" />
  <wx:GridColumn ID="gcAssetID" runat="server" Bind="IncidentAsset.Asset.AssetID" Caption="Asset" />
  <wx:GridColumn ID="gcDesc" runat="server" Bind="IncidentAsset.Asset.Description" Caption="Description" />
  <wx:GridColumn ID="gcInvolve" runat="server" Bind="IncidentAsset.Involvement" Caption="Involvement" />
  <wx:GridColumn ID="gcSentTo" runat="server" Bind="IncidentAsset.SentTo.AssetID" Caption="Sent to" />
  <wx:GridColumn ID="gcSentAssetType" runat="server" Bind="IncidentAsset.SentTo.AssetType.Code" Caption="Type" />
  <wx:GridColumn ID="gcSentLoc" runat="server" Bind="IncidentAsset.SentLocation" Caption="Location" />
  <wx:GridColumn ID="gcReplBy" runat="server" Bind="IncidentAsset.ReplacedBy.AssetID" Caption="Replaced by" />
  <wx:GridColumn ID="gcReplacementAssetType" runat="server" Bind="IncidentAsset.ReplacedBy.AssetType.Code" Caption="Type" />
  <wx:GridColumn ID="gcReplDesc" runat="server" Bind="IncidentAsset.ReplacementDescription" Caption="Description" />
  <wx:GridColumn ID="gcReplLoc" runat="server" Bind="IncidentAsset.ReplacementLocation" Caption="Location" />
  <wx:GridColumn ID="gcKey" runat="server" Bind="IncidentAsset.IncidentAssetKey" Visible="false" />
</wx:Grid>
<wx:MapDrawer ID="mdAssets" runat="server" SelectRuleId="OnSelectFromMapDrawer" RemoveRuleId="OnRemoveFromMapDrawer" />
