/*
 * Declares the controls of the small popup page that LinkedIncidentApplet opens: a group box
 * holding the ebLinkTo edit box, and a navigation bar.
 */
using System;

namespace Welririx.Incident
{
	using Welririx.Core;
	using Welririx.Core.Web;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.Core.Security;
	using Welririx.Core.Business;

	/// <summary>
	/// Summary description for LinkIncidentPopUp.
	/// </summary>
	public class LinkIncidentPopup : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebLinkTo;

		protected void Page_Load(object sender, System.EventArgs e)
		{

		}


	}
}
