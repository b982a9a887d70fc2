/*
 * Exposes a group box and four edit boxes as protected fields bound by ID; the empty Page_Load
 * sets no values.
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
	public class IncidentViewer_Location : System.Web.UI.UserControl 
	{
		protected Welririx.UI.Web.Controls.GroupBox gbLocation;
		protected Welririx.UI.Web.Controls.EditBox ebParcelID;
		protected Welririx.UI.Web.Controls.EditBox ebPropertyKey;
		protected Welririx.UI.Web.Controls.EditBox ebGPSX;
		protected Welririx.UI.Web.Controls.EditBox ebGPSY;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
