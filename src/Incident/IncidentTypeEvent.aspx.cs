/*
 * Code-behind for an info viewer page declaring a label, a menu command, a form, a group box, four
 * edit boxes and a navigation bar; the load handler is empty.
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
	/// Summary description for IncidentTypeEvent.
	/// </summary>
	public class IncidentTypeEvent : Welririx.UI.Web.Controls.InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.Label Label1;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;
		/// <summary>
		/// The form field is named IncidentTask, the same name the task page uses for its form.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm IncidentTask;
		protected Welririx.UI.Web.Controls.GroupBox gbCreateIncidentEvent;
		protected Welririx.UI.Web.Controls.EditBox ebEventCode;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebDetail;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		/// <summary>
		/// Empty, so a load runs no code here.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
