/*
 * Declares the grid and columns for a user control that lists the persons on an incident, with a
 * key column, identity, seat, status, injury and licence details. ASP.NET binds each field to the
 * markup control with the same ID, and Page_Load is empty.
 */
using System;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Incident
{
	/// <summary>
	///		Incident Viewer Persons.
	/// </summary>
	public class IncidentViewer_Persons : System.Web.UI.UserControl
	{
		protected Grid gPersonsGrid;
		protected GridColumn gcPersonsKey;
		protected GridColumn gcPersonID;
		protected GridColumn gcEmpID;
		protected GridColumn gcVIN;
		protected GridColumn gcName;
		protected GridColumn gcDOB;
		protected GridColumn gcGender;
		protected GridColumn gcSeat;
		protected GridColumn gcStatus;
		protected GridColumn gcInjury;
		protected GridColumn gcLicType;
		protected GridColumn gcLicNumber;
		protected GridColumn gcLicState;
		protected GridColumn gcExp;
		protected GridColumn gIncNumber;

		protected void Page_Load(object sender, System.EventArgs e)
		{

		}
	}
}
