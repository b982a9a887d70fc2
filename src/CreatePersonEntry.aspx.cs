/*
 * Declares the server-side controls of a person-entry page: one group box of edit boxes for
 * identity, vehicle, status, injury and licence values, a user-control container, a comments
 * control and a navigation bar. ASP.NET ties each field to the markup control with the same ID.
 * Page_Load is empty, so the page adds no behaviour of its own.
 */
using System;

namespace Welririx.Incident
{
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.Core;
	using Welririx.Core.Security;
	using Welririx.Core.Business;

	/// <summary>
	/// Summary description for CreatePersonEntry.
	/// </summary>
	public class CreatePersonEntry : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm IncidentTask;
		protected Welririx.UI.Web.Controls.GroupBox gbCreatePerson;
		protected Welririx.UI.Web.Controls.EditBox ebEmpID;
		protected Welririx.UI.Web.Controls.EditBox ebPersonID;
		protected Welririx.UI.Web.Controls.EditBox ebVINNo;
		protected Welririx.UI.Web.Controls.EditBox ebPersonName;
		protected Welririx.UI.Web.Controls.EditBox ebDOB;
		protected Welririx.UI.Web.Controls.EditBox ebGender;
		protected Welririx.UI.Web.Controls.EditBox ebIns;
		protected Welririx.UI.Web.Controls.EditBox ebStatus;
		protected Welririx.UI.Web.Controls.EditBox ebSeatPos;
		protected Welririx.UI.Web.Controls.EditBox ebInjType;
		protected Welririx.UI.Web.Controls.EditBox ebLicType;
		protected Welririx.UI.Web.Controls.EditBox ebLicNo;
		protected Welririx.UI.Web.Controls.EditBox ebLicState;
		protected Welririx.UI.Web.Controls.EditBox ebLicExp;
		/// <summary>
		/// Hosts a user control inside the page, so its fields come from whatever control the
		/// container loads rather than from edit boxes on this page.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccContact;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		/// <summary>
		/// Nothing runs here on load. Filling and reading these controls happens outside this
		/// class.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
