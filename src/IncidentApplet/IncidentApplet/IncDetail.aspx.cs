/*
 * Backs an incident detail page with a radio-button array, two buttons and a navigation bar. No
 * click handlers or load logic live in this class, so its controls are bound only by matching
 * markup IDs.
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
	/// Summary description for IncDetail.
	/// </summary>
	public class IncDetail : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm IncidentDtlGrid;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button btnNext;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.RadioButtonArray rbDetail;


		protected void Page_Load(object sender, System.EventArgs e)
		{
		
		}

		#region Web Form Designer generated code
		#endregion

	}
}
