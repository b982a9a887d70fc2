/*
 * Code-behind for the page the detail popup applet opens as a modal window; it declares the form,
 * a grid, five grid column fields and a navigation bar.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.Incident 
{
	/// <summary>
	/// Summary description for IncidentDetailsPopup.
	/// </summary>
	public class IncidentDetailsPopup : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm IncidentDtlsPopup;
		/// <summary>
		/// The popup applet fills this grid by the ID DetailTypeGrid and reads the selected row's
		/// class name and key back from it.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid DetailTypeGrid;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn dispName;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gcClassName;
		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
