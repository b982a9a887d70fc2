/*
 * Declares the grid for a user control that lists vehicle details on an incident, with a key
 * column, VIN, occupants, registration values and comments. ASP.NET ties each field to the markup
 * control with the same ID, and Page_Load does nothing.
 */
using System;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
	/// <summary>
	///		Incident Viewer Vehicle Details.
	/// </summary>
	public class IncidentViewer_VehicleDetails : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gVehicleDetails;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcVIN;
		protected Welririx.UI.Web.Controls.GridColumn gcOccupants;
		protected Welririx.UI.Web.Controls.GridColumn gcRegType;
		protected Welririx.UI.Web.Controls.GridColumn gcRegNo;
		protected Welririx.UI.Web.Controls.GridColumn gcRegState;
		protected Welririx.UI.Web.Controls.GridColumn gcRegExpireDate;
		protected Welririx.UI.Web.Controls.GridColumn gcComments;

		protected void Page_Load(object sender, System.EventArgs e)
		{

		}

	}
}
