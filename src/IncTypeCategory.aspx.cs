/*
 * Declares the controls of a page (three buttons, two edit boxes, a navigation bar, a group box
 * and a form) as protected fields. ASP.NET fills these fields from the markup controls with
 * matching IDs. The class adds no logic of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace Welririx.Incident
{
	public class IncTypeCategory : Welririx.UI.Web.Controls.Page
	{
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.EditBox EditBox1;
        protected Welririx.UI.Web.Controls.Button button3;
        protected System.Web.UI.HtmlControls.HtmlForm ActivityCategory;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

		protected Welririx.UI.Web.Controls.EditBox ebCatName;

	
		/// <summary>
		/// This handler is empty, so a page load does nothing beyond the base Page behaviour.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

	}
}
