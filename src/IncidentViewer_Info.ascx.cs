/*
 * Exposes a group box, six edit boxes and a user control container as protected fields bound to
 * the markup by ID. Page_Load is empty, so the fields are never filled from this class.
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
	public class IncidentViewer_Info : System.Web.UI.UserControl 
	{
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebSource;
		protected Welririx.UI.Web.Controls.EditBox ebName;
		protected Welririx.UI.Web.Controls.EditBox ebCreatedBy;
		protected Welririx.UI.Web.Controls.EditBox ebCreationDate;
		protected Welririx.UI.Web.Controls.EditBox ebUpdatedBy;
		protected Welririx.UI.Web.Controls.EditBox ebLastUpdated;
		protected Welririx.UI.Web.Controls.UserControlContainer uccIncidentContact;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
