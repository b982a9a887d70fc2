/*
 * Backs a form for defining an incident type, holding handles to its edit boxes, group boxes,
 * comments box, label and menu command. Its only logic sets the header title when the page loads.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AgencyUtils;


namespace Welririx.Incident
{
	/// <summary>
	/// Summary description for CreateIncidentType.
	/// </summary>
	public class CreateIncidentType : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupBox gbCreateIncidentDefinition;
		protected Welririx.UI.Web.Controls.EditBox ebIncidentCode;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.Label Label1;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;
		protected System.Web.UI.HtmlControls.HtmlForm IncidentDefinition;
		protected Welririx.UI.Web.Controls.GroupBox gbCreateIncidentType;
        
		protected void Page_Load(object sender, System.EventArgs e)
		{
            // The title is assigned on every load, postbacks included, because there is no
            // IsPostBack check. HeaderTitle is a member of the Welririx Page base class.
            HeaderTitle = "Create Incident Type";
		}

		#region Web Form Designer generated code
		#endregion

	}
}
