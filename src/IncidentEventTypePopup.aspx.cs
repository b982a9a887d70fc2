/*
 * Code-behind for the event type search popup page, holding the controls bound from its markup and
 * an empty Page_Load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.Core.Permission;
using Welririx.Core.Data;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
	public class IncidentEventTypePopup : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm EventDtlsPopup;
		protected GroupBox gbIncidentEvent;
		protected EditBox SearchEdit_ebEventType;
		protected EditBox SearchEdit_ebDescription;
		/// <summary>
		/// IncidentEventTypePopupApplet.DefaultSelectRule reads the selection from the control
		/// whose ID contains "sGrid".
		/// </summary>
		protected Grid sGrid;
		protected GridColumn gcKey;
		protected GridColumn gcEventTypeCode;
		protected GridColumn gcDescription;
		protected NavigationBar PageNavBar;

		protected void Page_Load(object sender, System.EventArgs e)
		{

		}

	}
}
