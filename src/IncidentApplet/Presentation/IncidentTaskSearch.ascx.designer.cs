namespace Welririx.Incident
{
	public partial class IncidentTaskSearch
	{
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebTaskCode;
		protected Welririx.UI.Web.Controls.Grid gIncidentTask;
		protected Welririx.UI.Web.Controls.GridColumn gcTaskKey;
		protected Welririx.UI.Web.Controls.GridColumn gcTaskCode;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
	}
}
