/*
 * Code-behind for a user control rather than a page, declaring two group boxes, three edit boxes
 * and an HTML comments control; its load handler is empty.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.HtmlObjects;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Implementation;
using System.Web.UI;

namespace IncidentApplet
{
	/// <summary>
	/// Summary description for IncidentTypeInfo.
	/// </summary>
	public class IncidentTypeInfo : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebIncidentCode;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		

		/// <summary>
		/// Handles the user control's own load rather than the host page's, and does nothing.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
