namespace Welririx.Incident
{
    public partial class LookupIncident
    {
        protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.Button Button1;
        protected Welririx.UI.Web.Controls.Button MapDrawerButton;
        protected Welririx.UI.Web.Controls.Button Button4;
        protected Welririx.UI.Web.Controls.Button Button5;
        protected Welririx.UI.Web.Controls.Button Button6;
        protected Welririx.UI.Web.Controls.Button Button7;
        protected Welririx.UI.Web.Controls.GridMapCoordinatorControl GridMapCoordinatorControl1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.EditBox ebIncidentKey;
        protected Welririx.UI.Web.Controls.EditBox ebStatus;
        protected Welririx.UI.Web.Controls.EditBox ebVIN;
        protected Welririx.UI.Web.Controls.EditBox ebIncidentType;
        protected Welririx.UI.Web.Controls.EditBox ebSource;
        protected Welririx.UI.Web.Controls.EditBox ebProblem;
        protected Welririx.UI.Web.Controls.AssetControl ebAsset;
        protected Welririx.UI.Web.Controls.Label lblAddress;
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
        protected Welririx.UI.Web.Controls.EditBox ebParcel;
        protected Welririx.UI.Web.Controls.EditBox ebProperty;
        protected Welririx.UI.Web.Controls.EditBox ebCreatedBy;
        protected Welririx.UI.Web.Controls.SearchRange srCreationDate;
        protected Welririx.UI.Web.Controls.EditBox ebFromCreationDate;
        protected Welririx.UI.Web.Controls.EditBox ebToCreationDate;
        protected Welririx.UI.Web.Controls.SearchRange srIncidentDate;
        protected Welririx.UI.Web.Controls.EditBox ebFromIncidentDate;
        protected Welririx.UI.Web.Controls.EditBox ebToIncidentDate;
        protected Welririx.UI.Web.Controls.Grid gdSearch;
        protected Welririx.UI.Web.Controls.GridColumn gcIncidentKey;
        protected Welririx.UI.Web.Controls.GridColumn gcIncidentType;
        protected Welririx.UI.Web.Controls.GridColumn gcIncidentDesc;
        protected Welririx.UI.Web.Controls.GridColumn gcProblem;
        protected Welririx.UI.Web.Controls.GridColumn gcProblemDesc;
        protected Welririx.UI.Web.Controls.GridColumn gcStatus;
        protected Welririx.UI.Web.Controls.GridColumn gcAddress;
    }
}
