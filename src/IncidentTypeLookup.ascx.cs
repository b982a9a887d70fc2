/*
 * Declares the controls of a user control: a navigation bar, five buttons, a search grid layout,
 * three edit boxes and the grid gIncType with its three columns. Page_Load is empty, so the
 * control adds no behavior of its own. It sits in namespace IncidentApplet, not Welririx.Incident
 * like the other classes.
 */
namespace IncidentApplet 
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.Core.Business;
	using Welririx.Core.Permission;
	using Welririx.Core.Data;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;

	public class IncidentTypeLookup : System.Web.UI.UserControl
	{
		#region "Control Defs"
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button Button1;
		protected Welririx.UI.Web.Controls.Button Button3;
		protected Welririx.UI.Web.Controls.Button Button4;
		protected Welririx.UI.Web.Controls.Button Button5;
		protected Welririx.UI.Web.Controls.Button Button6;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		protected Welririx.UI.Web.Controls.EditBox ebIncCode;
		protected Welririx.UI.Web.Controls.EditBox ebIncCategory;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		/// <summary>
		/// Columns gcIncCode, gcDescription and gcCategory are declared as separate fields next to
		/// this grid.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gIncType;
		protected Welririx.UI.Web.Controls.GridColumn gcIncCode;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcCategory;
		#endregion
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
