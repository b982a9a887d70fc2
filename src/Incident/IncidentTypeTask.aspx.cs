/*
 * Code-behind for an info viewer page declaring a navigation bar, two group boxes, three edit
 * boxes, an HTML comments control, a label, a menu command and a form; the load handler is empty.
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
	/// Summary description for IncidentTypeTask.
	/// </summary>
	public class IncidentTypeTask : Welririx.UI.Web.Controls.InfoViewerPage
	{
		#region controls
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupBox gbCreateIncidentTask;
		protected Welririx.UI.Web.Controls.EditBox ebTaskCode;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.Label Label1;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		/// <summary>
		/// Shares the field name IncidentTask with the form on the incident event page.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm IncidentTask;
		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
