/*
 * Declares the controls of an incident event details popup: an incident event group box with edit
 * boxes for the event code, event type and description, a separate agency group box, and a
 * navigation bar. The class contains no behavior, and the page itself neither fills nor saves
 * these fields.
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
	using Welririx.UI.Web.Framework; 
	

	using Welririx.Core.Business;
	using Welririx.Core.Base;
	using Welririx.Core.Data;
	using Welririx.Core.AccessControl;
	using System.Data.OleDb;

	/// <summary>
	/// Program generated Web Form.
	/// </summary>
    public class IncidentEventDetailsPopup : Welririx.UI.Web.Controls.Page 
	{
		#region public members
		protected System.Web.UI.HtmlControls.HtmlForm EventDtlsPopup;
		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;
		protected Welririx.UI.Web.Controls.GroupBox gbIncidentEvent;
		protected Welririx.UI.Web.Controls.EditBox ebEventCode;
		protected Welririx.UI.Web.Controls.EditBox ebEventType;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		/// <summary>
		/// The agency group box is declared with no edit boxes of its own in this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox gbAgency;
		#endregion public members
		#region Web page events
		/// <summary>
		/// Left empty; nothing is done when the page loads.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion Web page events

	}

}
#endregion constructors and destructors
