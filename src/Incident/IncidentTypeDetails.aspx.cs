/*
 * Code-behind for an info viewer page that declares a form, a navigation bar, a group box, a check
 * box and six edit boxes; its load handler is empty.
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
	/// Summary description for IncidentTypeDetails.
	/// </summary>
	public class IncidentTypeDetails : Welririx.UI.Web.Controls.InfoViewerPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.CheckBox cbAlwaysShow;
		/// <summary>
		/// Unlike its neighbours this field has no eb prefix, so the markup control it binds to
		/// must carry the ID ClassName exactly.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ClassName;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
