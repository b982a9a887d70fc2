<%@ Control Language="C#" Inherits="Welririx.Incident.IncidentViewer_Associations" %>
<%-- The viewer's Related tab (SwapTab_Associations): linked incidents; work orders, asset inspections, cases and
     service requests (each shown only with its module's licence). --%>
<wx:Grid ID="gdLinkedIncidents" runat="server" Caption="Linked incidents" KeyColumn="INCKEY"
         AddRuleId="OnLinkIncident" DeleteRuleId="RemoveLinkedIncident">
  <wx:GridColumn ID="INCKEY" runat="server" Bind="Incident.IncidentKey" Caption="Incident" />
  <wx:GridColumn ID="INCCODE" runat="server" Bind="Incident.IncidentType.IncidentCode" Caption="Type" />
  <wx:GridColumn ID="PROB" runat="server" Bind="Incident.Problem.Code" Caption="Problem" />
  <wx:GridColumn ID="INCDTTM" runat="server" Bind="Incident.IncidentDateTime" Caption="Date" />
  <wx:GridColumn ID="STAT" runat="server" Bind="Incident.Status.Code" Caption="Status" />
</wx:Grid>
<wx:Grid ID="gdWorkOrders" runat="server" Caption="Work orders" Bind="WorkOrder" KeyColumn="gcWorkOrderNumber"
         AddRuleId="OnAddExistingWorkOrder" DeleteRuleId="OnUnlinkWorkOrder">
  <wx:GridColumn ID="gcWorkOrderNumber" runat="server" Bind="WorkOrder.WorkOrderNumber" Caption="Work order" />
  <wx:GridColumn ID="gcActivity" runat="server" Bind="WorkOrder.Description" Caption="Activity" />
  <wx:GridColumn ID="gcMilestone" runat="server" Bind="WorkOrder.Status" Caption="Status" />
</wx:Grid>
<wx:Grid ID="gdAssetInsp" runat="server" Caption="Asset inspections" Bind="AssetInspection" KeyColumn="gridCommonInspKey"
         AddRuleId="OnAddExistingAssetInsp" DeleteRuleId="OnUnlinkAssetInsp" EditRuleId="OpenAssetInspInfoViewer">
  <wx:GridColumn ID="gridInspKey" runat="server" Bind="AssetInspection.InspectionNumber" Caption="Inspection" />
  <wx:GridColumn ID="gridInspType" runat="server" Bind="AssetInspection.Description" Caption="Description" />
  <wx:GridColumn ID="gridAssetType" runat="server" Bind="AssetInspection.Asset.AssetType.Code" Caption="Asset type" />
  <wx:GridColumn ID="gridAsset" runat="server" Bind="AssetInspection.Asset.AssetID" Caption="Asset" />
  <wx:GridColumn ID="gridScheduledTime" runat="server" Bind="AssetInspection.InspectionDate" Caption="Date" />
  <wx:GridColumn ID="gridAssetTypeValue" runat="server" Bind="AssetInspection.Asset.AssetType.AssetTypeKey" Visible="false" />
  <wx:GridColumn ID="gridCommonInspKey" runat="server" Bind="AssetInspection.CommonInspectionKey" Visible="false" />
</wx:Grid>
<wx:Grid ID="gdCases" runat="server" Caption="Code enforcement cases" Bind="Case" KeyColumn="gcolCaseKey"
         AddRuleId="OnAddAssociatedCase" DeleteRuleId="RemoveAssociatedCase">
  <wx:GridColumn ID="gcolCaseNo" runat="server" Bind="Case.CaseNumber" Caption="Case" />
  <wx:GridColumn ID="gcolCaseName" runat="server" Bind="Case.Description" Caption="Description" />
  <wx:GridColumn ID="gcolStatus" runat="server" Bind="Case.Status" Caption="Status" />
  <wx:GridColumn ID="gcolCaseKey" runat="server" Bind="Case.CaseKey" Visible="false" />
</wx:Grid>
<wx:Grid ID="gdServiceRequests" runat="server" Caption="Service requests" Bind="ServiceRequest" KeyColumn="gcServno"
         AddRuleId="OnAddExistingServiceRequest" DeleteRuleId="RemoveLinkedServiceRequest">
  <wx:GridColumn ID="gcServno" runat="server" Bind="ServiceRequest.ServiceRequestNumber" Caption="Request" />
  <wx:GridColumn ID="gcReqType" runat="server" Bind="ServiceRequest.Description" Caption="Description" />
</wx:Grid>
