/*
 * Holds server-side handles to a second incident-entry form made of groups of edit boxes, a check
 * box, four grids with their column fields, and a comments box. ASP.NET assigns each protected
 * field from the markup control whose ID matches its name, so the names here must stay in step
 * with the markup. Page_Load adds no logic, and this class contains no code that fills the grids
 * or reads the edit boxes.
 */
#region Using directives
using System;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AgencyUtils;
#endregion


namespace Welririx.Incident
{
    /// <summary>
    /// Summary description for CreateIncidentPage2.	
    /// </summary>
    public class CreateIncidentPage2 : Welririx.UI.Web.Controls.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm CreateIncident2;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        /// <summary>
        /// Button1 has no click handler in this class, so nothing here reacts when it is pressed.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button Button1;

        //Incident Header
        protected Welririx.UI.Web.Controls.GroupBox gbCreateIncident2;
        /// <summary>
        /// These edit boxes sit under the header group comment, but that comment is only a label.
        /// Which GroupBox actually contains a control is decided in the markup.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebWeather;
        protected Welririx.UI.Web.Controls.EditBox ebLight;
        protected Welririx.UI.Web.Controls.EditBox ebTemp;
        protected Welririx.UI.Web.Controls.EditBox ebTempCode;
        protected Welririx.UI.Web.Controls.EditBox ebSurfCond;
        protected Welririx.UI.Web.Controls.EditBox ebSurfChar;

        //Incident Detail
        protected Welririx.UI.Web.Controls.GroupBox gbIncDetails;
        protected Welririx.UI.Web.Controls.EditBox ebTrafLane;
        protected Welririx.UI.Web.Controls.EditBox ebLaneClosure;
        protected Welririx.UI.Web.Controls.EditBox ebTimeClosed;
        protected Welririx.UI.Web.Controls.EditBox ebTimeOpened;
        protected Welririx.UI.Web.Controls.EditBox ebVehCount;
        protected Welririx.UI.Web.Controls.EditBox ebPersonCount;
        protected Welririx.UI.Web.Controls.EditBox ebInjCount;
        protected Welririx.UI.Web.Controls.EditBox ebFatCount;
        protected Welririx.UI.Web.Controls.CheckBox cbAssetFailure;

        //Events
        protected Welririx.UI.Web.Controls.Grid gEventsGrid;
        /// <summary>
        /// Column fields are declared after the grid they are commented under. As with the group
        /// boxes, a column's membership in a grid is set in the markup, not by the order of these
        /// declarations.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gdEventKey;
        protected Welririx.UI.Web.Controls.GridColumn gcEvent;
        protected Welririx.UI.Web.Controls.GridColumn gcEventType;
        protected Welririx.UI.Web.Controls.GridColumn gcDescription;

        //Assets
        protected Welririx.UI.Web.Controls.Grid gAssetsGrid;
        protected Welririx.UI.Web.Controls.GridColumn gcIncAssetKey;
        protected Welririx.UI.Web.Controls.GridColumn gcAssetType;
        protected Welririx.UI.Web.Controls.GridColumn gcAssetID;
        protected Welririx.UI.Web.Controls.GridColumn gcDesc;
        protected Welririx.UI.Web.Controls.GridColumn gcInvolve;
        protected Welririx.UI.Web.Controls.GridColumn gcSentTo;
        protected Welririx.UI.Web.Controls.GridColumn gcSentLoc;
        protected Welririx.UI.Web.Controls.GridColumn gcReplBy;
        protected Welririx.UI.Web.Controls.GridColumn gcReplDesc;
        protected Welririx.UI.Web.Controls.GridColumn gcReplLoc;

        //Persons
        protected Welririx.UI.Web.Controls.Grid gPersonsGrid;
        protected Welririx.UI.Web.Controls.GridColumn gcPersonsKey;
        protected Welririx.UI.Web.Controls.GridColumn gcPersonId;
        protected Welririx.UI.Web.Controls.GridColumn gcEmpID;
        protected Welririx.UI.Web.Controls.GridColumn gcVIN;
        protected Welririx.UI.Web.Controls.GridColumn gcName;
        protected Welririx.UI.Web.Controls.GridColumn gcDOB;
        protected Welririx.UI.Web.Controls.GridColumn gcGender;
        protected Welririx.UI.Web.Controls.GridColumn gcSeat;
        protected Welririx.UI.Web.Controls.GridColumn gcStatus;
        protected Welririx.UI.Web.Controls.GridColumn gcInjury;
        protected Welririx.UI.Web.Controls.GridColumn gcLicType;
        protected Welririx.UI.Web.Controls.GridColumn gcLicNumber;
        protected Welririx.UI.Web.Controls.GridColumn gcLicState;
        protected Welririx.UI.Web.Controls.GridColumn gcExp;
        /// <summary>
        /// gIncNumber is a GridColumn, not a Grid, even though its prefix matches the grid fields
        /// rather than the gc column fields.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gIncNumber;

        //Vehicles
        protected Welririx.UI.Web.Controls.Grid gVehiclesGrid;
        protected Welririx.UI.Web.Controls.GridColumn gcVehiclesKey;
        protected Welririx.UI.Web.Controls.GridColumn gcVINNo;
        protected Welririx.UI.Web.Controls.GridColumn gcOccupants;
        protected Welririx.UI.Web.Controls.GridColumn gcRegType;
        protected Welririx.UI.Web.Controls.GridColumn gcRegNum;
        protected Welririx.UI.Web.Controls.GridColumn gcRegExp;
        protected Welririx.UI.Web.Controls.GridColumn gcRegState;
        
        //Comments
        protected Welririx.UI.Web.Controls.GroupBox gbComments;
        /// <summary>
        /// The field shares its name with its type. Inside this class the simple name HTMLComments
        /// means this control instance, while the type needs its full name, as written in the
        /// declaration.
        /// </summary>
        protected Welririx.UI.Web.Controls.HTMLComments HTMLComments;
        /// <summary>
        /// gbAgency is declared after the comments group and has no control fields of its own
        /// listed with it here.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox gbAgency;

		/// <summary>
		/// Page_Load is empty, so the controls keep whatever values the markup and view state give
		/// them.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{

		}

            #region Web Form Designer generated code
            #endregion

    }
}
