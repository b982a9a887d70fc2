/*
 * Holds server-side handles to the controls of an incident-entry form. ASP.NET fills each
 * protected field from the markup control whose ID matches its name. Page_Load adds no logic, so
 * the page's behaviour comes from the markup and the Welririx Page base class.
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
    /// Summary description for CreateIncidentPage1.	
    /// </summary>
    public class CreateIncidentPage1 : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Each field name here must match a control ID in the markup, because a field renamed away
        /// from its control ID is no longer bound and stays null.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm CreateIncident;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.EditBox ebIncidentType;
        protected Welririx.UI.Web.Controls.Label lbIncidentTypeDesc;
        protected Welririx.UI.Web.Controls.EditBox enIncProblem;
        protected Welririx.UI.Web.Controls.Label lbIncidentProbDesc;
        protected Welririx.UI.Web.Controls.EditBox ebIncDate;
        protected Welririx.UI.Web.Controls.EditBox ebIncStatus;
        protected Welririx.UI.Web.Controls.EditBox ebIncSource;
        protected Welririx.UI.Web.Controls.EditBox ebIncName;
        protected Welririx.UI.Web.Controls.UserControlContainer uccContact;
        protected Welririx.UI.Web.Controls.GroupBox gbLocation;
        /// <summary>
        /// AddressControl is the one field whose type comes from Welririx.Property rather than
        /// Welririx.UI.Web.Controls.
        /// </summary>
        protected Welririx.Property.AddressControl addrRequest;
        protected Welririx.UI.Web.Controls.EditBox ebParcelID;
        protected Welririx.UI.Web.Controls.EditBox ebPropertyKey;
        protected Welririx.UI.Web.Controls.EditBox ebGPSX;
        protected Welririx.UI.Web.Controls.EditBox ebGPSY;
        protected Welririx.UI.Web.Controls.EditBox ebGPSZ;

		protected void Page_Load(object sender, System.EventArgs e)
		{

		}

            #region Web Form Designer generated code
            #endregion

    }
}
