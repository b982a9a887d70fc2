/*
 * Code-behind for an info viewer page that declares two buttons, a menu command, a form, a group
 * box, two edit boxes, a navigation bar and a tab pane with six tab page fields; its load handler
 * is empty.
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
	/// Summary description for IncidentTypeViewer.
	/// </summary>
	public class IncidentTypeViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.Button button1;

		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;
		protected System.Web.UI.HtmlControls.HtmlForm IncidentType;

		protected Welririx.UI.Web.Controls.GroupBox gbCreateIncidentTypes;
		protected Welririx.UI.Web.Controls.EditBox ebIncidentCode;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		/// <summary>
		/// The tab pane and each tab page are separate fields; each is bound only if the markup has
		/// a control with the same ID.
		/// </summary>
		protected Welririx.UI.Web.Controls.TabPane tpnIncidentInfo;
		protected Welririx.UI.Web.Controls.TabPage tpgInformation;
		protected Welririx.UI.Web.Controls.TabPage tpgComments;
		protected Welririx.UI.Web.Controls.TabPage tpgTasks;
		protected Welririx.UI.Web.Controls.TabPage tpgEvents;
		protected Welririx.UI.Web.Controls.TabPage tpgWorkFlowItems;
		protected Welririx.UI.Web.Controls.TabPage tpgDetails;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
