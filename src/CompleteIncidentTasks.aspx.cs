/*
 * Declares the server controls of the incident task completion form, the page that
 * CompleteIncidentTaskApplet names in its PageUrl and opens as a modal window. The page holds no
 * logic of its own. Defaulting the completion date and employee, saving the completion and closing
 * the window are all done in the applet.
 */
#region constructors and destructors
namespace Welririx.Incident
{
	using System;
	
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.UI.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;
	using Welririx.UI.Web.Controls;
	using Welririx.Inspection;
	using Welririx.AssetManagement;
	using Welririx.Permit;
	using Welririx.Core.Business;
	using Welririx.Core.Base;
	using Welririx.Process;
	using Welririx.Core.Data;
	using Welririx.Core.AccessControl;
	
	

	#region public class CompleteIncidentTasks
	/// <summary>
	/// Program generated Web Form.
	/// </summary>
	public class CompleteIncidentTasks : Welririx.UI.Web.Controls.Page
	{
		#region public members
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebCompletedDate;
		protected Welririx.UI.Web.Controls.EditBox ebCompletedBy;
		protected Welririx.UI.Web.Controls.Label lblComments;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		/// <summary>
		/// Navigation bar for the form, with the three buttons declared below it.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button Button1;
		protected Welririx.UI.Web.Controls.Button Button2;
		protected Welririx.UI.Web.Controls.Button Button3;
		#endregion public members
		#region Web page events
		/// <summary>
		/// Left empty, because nothing is done on load by the page itself; the applet's InitialLoad
		/// sets the defaults.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion Web page events

	}
	#endregion public class CompleteIncidentTasks

}
#endregion constructors and destructors
