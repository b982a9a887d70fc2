/*
 * Code-behind for an ASP.NET page that shows one incident, declaring controls for its header edit
 * boxes, a tab pane of incident sections, previous/next navigation and menu commands for adding
 * related items. Its only logic sets the header title on load, so any further behavior comes from
 * the InfoViewerPage base class.
 */
using System;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
    public class IncidentViewer : InfoViewerPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm IncidentType;

        /// <summary>
        /// ASP.NET binds each protected field to the markup control with the same ID, so renaming a
        /// field without its markup leaves it null.
        /// </summary>
        protected GroupBox gbIncidentViewer;
        protected EditBox ebIncidentNo;
        protected EditBox ebIncidentType;
        protected EditBox ebIncTypeDesc;
        protected EditBox ebIncidentProblem;
        protected EditBox ebIncProbDesc;
        protected EditBox ebIncidentDate;
        protected EditBox ebStatus;
        protected TabPane tpnIncidentInfo;
        protected TabPage tpgInformation;
        protected TabPage tpgSummary;
        protected TabPage tpgLocation;
        protected TabPage tpgAssets;
        protected TabPage tpgPersons;
        protected TabPage tpgVehicleDetails;
        protected TabPage tpgTasks;
        protected TabPage tpgRelated;
        protected TabPage tpgComments;
        protected TabPage tpgAttachments;
        protected NavigationBar NavigationBar1;
        protected Button nextButton;
        protected Button prevButton;
        protected Button btnAction;
        /// <summary>
        /// These menu commands get no handlers in this class.
        /// </summary>
        protected MenuCommand mcAddNewWO;
        protected MenuCommand mcAddNewCase;
        protected MenuCommand mcAddNewRequest;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The title is a fixed text, the same whichever incident is displayed.
            HeaderTitle = "Incident InfoViewer";
        }
    }
}
