/*
 * Code-behind for a page that declares a navigation bar, two buttons, a tree, a user control
 * container, a splitter, three group boxes, an edit box, six menu commands and a form as protected
 * fields; its load handler is empty.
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
	/// Summary description for IncidentDefn.
	/// </summary>
	public class IncidentDefn : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// ASP.NET binds each protected field to the markup control whose ID matches the field
		/// name, so a field whose name matches no control ID stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Tree Tree1;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddIncidentGroup;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddIncidentType;
		protected Welririx.UI.Web.Controls.EditBox ebIncidentCode;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddIncidentCategory;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddCategory;
		protected Welririx.UI.Web.Controls.MenuCommand mcSaveCategory;
		protected Welririx.UI.Web.Controls.Splitter Splitter1;
		protected Welririx.UI.Web.Controls.GroupBox gbTree;
		protected Welririx.UI.Web.Controls.GroupBox gbInfoPanel;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		protected System.Web.UI.HtmlControls.HtmlForm IncidentDefinition;
		

		/// <summary>
		/// Empty; nothing runs here when the page loads.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
