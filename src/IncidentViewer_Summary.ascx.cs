/*
 * Exposes two group boxes, fourteen edit boxes, a check box, and a grid with four columns as
 * protected fields that ASP.NET binds to the user control's markup by ID. Page_Load is empty, so
 * no value is read, set or bound from this class.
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
	public class IncidentViewer_Summary : System.Web.UI.UserControl 
	{
		protected Welririx.UI.Web.Controls.GroupBox gbConditions;
		protected Welririx.UI.Web.Controls.EditBox ebWeatherCond;
		protected Welririx.UI.Web.Controls.EditBox ebLightCond;
		protected Welririx.UI.Web.Controls.EditBox ebTemperature;
		protected Welririx.UI.Web.Controls.EditBox ebTempCode;
		protected Welririx.UI.Web.Controls.EditBox ebSurfaceCond;
		protected Welririx.UI.Web.Controls.EditBox ebSurfaceCharacter;
		protected Welririx.UI.Web.Controls.GroupBox gbIndicentDetails;
		protected Welririx.UI.Web.Controls.EditBox ebTrafficLane;
		protected Welririx.UI.Web.Controls.EditBox ebLaneClosure;
		protected Welririx.UI.Web.Controls.EditBox ebLaneCloseDate;
		protected Welririx.UI.Web.Controls.EditBox ebLaneOpenDate;
		/// <summary>
		/// This is the only check box among the fields; all other single-value inputs are edit
		/// boxes.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox chbAssetFailure;
		protected Welririx.UI.Web.Controls.EditBox ebVehicleCount;
		protected Welririx.UI.Web.Controls.EditBox ebPersonCount;
		protected Welririx.UI.Web.Controls.EditBox ebInjuryCount;
		protected Welririx.UI.Web.Controls.EditBox ebFatalityCount;
		/// <summary>
		/// The grid and the four column fields after it are bound by ID like the rest; nothing here
		/// fills its rows.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gEvents;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcEventId;
		protected Welririx.UI.Web.Controls.GridColumn gcEventType;
		protected Welririx.UI.Web.Controls.GridColumn gcEventDesc;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
