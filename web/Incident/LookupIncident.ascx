<%@ Control Language="C#" Inherits="Welririx.Incident.LookupIncident" %>
<%-- Look up incidents (LookupIncidentApplet): criteria, then the list; a key zooms to the incident viewer. In the
     popup form the applet adds an OK button (SelectRecord) and double click selects instead of zooming. --%>
<wx:NavigationBar ID="NavigationBar1" runat="server" />
<wx:SearchGridLayout ID="SearchGridLayout1" runat="server">
  <wx:TabPane ID="gdSearchTabPane" runat="server">
    <wx:TabPage ID="Criteria" runat="server" Caption="Criteria">
      <wx:GroupBox ID="GroupBox1" runat="server" Text="Find incidents">
        <wx:EditBox ID="ebIncidentKey" runat="server" Caption="Incident" Bind="Incident.IncidentKey" />
        <wx:EditBox ID="ebStatus" runat="server" Caption="Status" Bind="Incident.Status.Code" />
        <wx:EditBox ID="ebIncidentType" runat="server" Caption="Incident type" Bind="Incident.IncidentType.IncidentCode" />
        <wx:EditBox ID="ebProblem" runat="server" Caption="Problem" Bind="Incident.Problem.Code" />
        <wx:EditBox ID="ebSource" runat="server" Caption="Source" Bind="Incident.Source" />
        <wx:EditBox ID="ebVIN" runat="server" Caption="VIN" />
        <wx:AssetControl ID="ebAsset" runat="server" Caption="Asset" Bind="IncidentAsset.Asset" />
        <wx:Label ID="lblAddress" runat="server" Text="Address" />
        <wx:UserControlContainer ID="UserControlContainer1" runat="server">
          <wx:EditBox ID="ebHouseNumber" runat="server" Caption="House number" Bind="Incident.Address.HouseNumber" />
          <wx:EditBox ID="ebStreet" runat="server" Caption="Street" Bind="Incident.Address.StreetName" />
        </wx:UserControlContainer>
        <wx:EditBox ID="ebParcel" runat="server" Caption="Parcel" Bind="Incident.ParcelKey.ParcelNumber" />
        <wx:EditBox ID="ebProperty" runat="server" Caption="Property" Bind="Incident.PropertyKey.PropertyNumber" />
        <wx:EditBox ID="ebCreatedBy" runat="server" Caption="Created by" Bind="Incident.CreatedBy" PopupRuleId="EmployeePopup" />
        <wx:SearchRange ID="srCreationDate" runat="server" Caption="Created from / to" Bind="Incident.CreationDate">
          <wx:EditBox ID="ebFromCreationDate" runat="server" Type="Date" />
          <wx:EditBox ID="ebToCreationDate" runat="server" Type="Date" />
        </wx:SearchRange>
        <wx:SearchRange ID="srIncidentDate" runat="server" Caption="Incident date from / to" Bind="Incident.IncidentDateTime">
          <wx:EditBox ID="ebFromIncidentDate" runat="server" Type="Date" />
          <wx:EditBox ID="ebToIncidentDate" runat="server" Type="Date" />
        </wx:SearchRange>
      </wx:GroupBox>
    </wx:TabPage>
    <wx:TabPage ID="List" runat="server" Caption="List">
      <wx:Grid ID="gdSearch" runat="server" KeyColumn="gcIncidentKey">
        <wx:GridColumn ID="gcIncidentKey" runat="server" Bind="Incident.IncidentKey" Caption="Incident" Zoom="Welririx.Incident.IncidentViewerApplet" />
        <wx:GridColumn ID="gcIncidentType" runat="server" Bind="Incident.IncidentType.IncidentCode" Caption="Type" />
        <wx:GridColumn ID="gcIncidentDesc" runat="server" Bind="Incident.IncidentType.Description" Caption="Description" />
        <wx:GridColumn ID="gcProblem" runat="server" Bind="Incident.Problem.Code" Caption="Problem" />
        <wx:GridColumn ID="gcProblemDesc" runat="server" Bind="Incident.Problem.Description" Caption="Problem description" />
        <wx:GridColumn ID="gcStatus" runat="server" Bind="Incident.Status.Code" Caption="Status" />
        <wx:GridColumn ID="gcHouseNumber" runat="server" Bind="Incident.Address.HouseNumber" Caption="No." />
        <wx:GridColumn ID="gcAddress" runat="server" Bind="Incident.Address.StreetName" Caption="Street" />
      </wx:Grid>
    </wx:TabPage>
  </wx:TabPane>
</wx:SearchGridLayout>
