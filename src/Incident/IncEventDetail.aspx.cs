/*
 * Code-behind for a page that declares its form, navigation bar, two buttons and a radio button
 * array as protected fields; its load handler is empty.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;



namespace Welririx.Incident
{
	/// <summary>
	/// Summary description for IncEventDetail.
	/// </summary>
	public class IncEventDetail : Welririx.UI.Web.Controls.Page
	{

		protected System.Web.UI.HtmlControls.HtmlForm IncidentEventDetail;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button btnNext;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.RadioButtonArray rbDetail;

		/// <summary>
		/// Empty, so a page load runs no code here.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
}
}
