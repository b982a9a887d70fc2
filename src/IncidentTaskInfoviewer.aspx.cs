/*
 * Declares the server-side controls of the task-info viewer page: a group box of edit boxes for
 * the task code, due days, hours and minutes and a description, with labels, a comments control
 * and a navigation bar. IncidentTaskInfoApplet opens this page as a modal window and sets an error
 * on ebTaskCode by its ID.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.Core.Business;

namespace Welririx.Incident
{
	/// <summary>
	/// Summary description for IncidentTaskInfoviewer.
	/// </summary>
	public class IncidentTaskInfoviewer : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm IncidentTask;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupBox gbIncidentTaskInfo;
		protected Welririx.UI.Web.Controls.EditBox ebTaskCode;
		protected Welririx.UI.Web.Controls.EditBox ebDueDays;
		protected Welririx.UI.Web.Controls.EditBox ebDueHours;
		protected Welririx.UI.Web.Controls.EditBox ebDueMinutes;
		protected Welririx.UI.Web.Controls.Label Label1;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.Label lblComments;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;

		/// <summary>
		/// Empty. Loading and saving the record are handled by the applet, not the page.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{

		}

	}
}
