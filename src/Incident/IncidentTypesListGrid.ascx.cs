/*
 * Code-behind for a user control that declares a grid and five grid column fields as protected
 * fields; its load handler is empty.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using System.Web.UI;

namespace IncidentApplet
{
	/// <summary>
	/// Summary description for IncidentTypesListGrid.
	/// </summary>
	public class IncidentTypesListGrid : System.Web.UI.UserControl
	{
		/// <summary>
		/// Column fields are bound by ID like the grid itself, so a column missing from the markup
		/// leaves its field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gIncidentTypes;
		protected Welririx.UI.Web.Controls.GridColumn gcIncidentTypeKey;
		protected Welririx.UI.Web.Controls.GridColumn gcIncidentType;
		protected Welririx.UI.Web.Controls.GridColumn gcIncidentDesc;
		protected Welririx.UI.Web.Controls.GridColumn gcIncidentGroup;
		protected Welririx.UI.Web.Controls.GridColumn gcExpirationDate;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

	}
}
