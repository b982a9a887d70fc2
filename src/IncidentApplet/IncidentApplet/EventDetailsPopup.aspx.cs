/*
 * Backs a popup page that shows a grid with three declared column fields and a navigation bar.
 * ASP.NET binds each field to the markup control with the same ID, and Page_Load is empty, so any
 * grid content comes from outside this class.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
	/// <summary>
	/// Summary description for EventDetailsPopup.
	/// </summary>
	public class EventDetailsPopup : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm EventDtlsPopup;
		protected Welririx.UI.Web.Controls.Grid EventDetailGrid;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn dispName;
		protected Welririx.UI.Web.Controls.GridColumn gcClassName;
		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		#endregion
	}
}
