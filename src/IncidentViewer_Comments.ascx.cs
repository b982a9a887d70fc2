/*
 * Exposes a group box and an HTML comments control as protected fields bound by ID; the class adds
 * no logic.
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
	public class IncidentViewer_Comments : System.Web.UI.UserControl 
	{
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1p;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
