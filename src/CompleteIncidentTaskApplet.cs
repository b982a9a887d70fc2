namespace Welririx.Incident {
    #region using directives

    using System.Collections;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Welririx.UI.Web.Framework;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Base;
    using Welririx.UI.Web;
    using Welririx.Core.AccessControl;
    using Welririx.AssetManagement;
    using Welririx.Inspection;
    using Welririx.Resources;
    using Welririx.Incident;
    using Welririx.Permit;
    using Welririx.Search;
    using Welririx.Process;
    using Welririx.LongTransaction;
    using Welririx.Requests;
    using Welririx.Sla;
    using Welririx.Presentation;
    using Welririx.User;

    #endregion using directives

    /// <summary>
    /// Applet class.
    /// </summary>
    public class CompleteIncidentTaskApplet : ChildVisualApplet {

        #region private members

        private const string bo_IncidentTaskInfo = "IncidentTaskInfo";
        /// <summary>
        /// Task info keys passed to InitView(object), kept across requests as SV_TaskInfoKeys.
        /// </summary>
        ArrayList m_alTaskInfoKeys;
        #endregion private members

        #region constructors and destructors
        public CompleteIncidentTaskApplet() {
            // Starts empty, so without keys OnSave loads and completes nothing.
            m_alTaskInfoKeys = new ArrayList();
        }
        #endregion constructors and destructors

        #region program generated properties
        protected override string PageUrl {
            get { return PagePath + "/CompleteIncidentTasks.aspx"; }
        }
        #endregion program generated properties

        #region program generated applet initialization (InitView methods)
        #region program generated response to applet initialization

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            result = base.SetDefaultValues();

            if (result.IsSuccess) {
                result = CompList.Clear();

                if (result.IsSuccess) {
                    IIncidentTaskInfo incidentTaskInfo = (IIncidentTaskInfo)NewComponent("Welririx.Incident.IncidentTaskInfo");

                    if (incidentTaskInfo != null) {
                        // A null component is not added to the list.
                        CompList.Add(incidentTaskInfo, bo_IncidentTaskInfo);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the incident task completion page.
        /// </summary>
        /// A Welririx result object.
        [AppletMethodAccess(AllowExecute = true)]
        public override Result InitView() {
            Result result = Result.Success;
            result = OpenModalWindow(this.PageUrl, CompleteIncidentTasksRes.width, CompleteIncidentTasksRes.height, CompleteIncidentTasksRes.title);

            return result;
        }

        /// <summary>
        /// Keeps the incident task info keys and opens the incident task completion page.
        /// </summary>
        /// <param name="key">The InitView method is called when no other InitView method is chosen which has the correct number of Key objects.  Your code can handle null-valued parameters.</param>
        /// A Welririx result object.
        [AppletMethodAccess(AllowExecute = true)]
        public override Result InitView(object key) {
            Result result = Result.Success;
            // A key that is not an ArrayList is ignored, and the keys already held are kept.
            if (key is ArrayList) {
                m_alTaskInfoKeys = (ArrayList)key;
            }

            result = this.InitView();

            return result;
        }
        #endregion program generated response to applet initialization
        #endregion program generated applet initialization (InitView methods)

        #region program generated initial load
        /// <summary>
        /// Defaults the completion date and the completing employee.
        /// </summary>
        /// A Welririx result object.
        protected override Result InitialLoad() {
            Result result = Result.Success;

            result = base.InitialLoad();


            // Each initial load overwrites the date and the employee with today's date and the
            // current user.
            IIncidentTaskInfo taskInfo = (IIncidentTaskInfo)CompList.GetByID(bo_IncidentTaskInfo);
            // default completed date value to current date
            taskInfo.CompletedDate = ServerApplication.GetDateNow();
            // default completed by value to current user
            taskInfo.CompletedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
            return result;
        }
        #endregion program generated initial load
        #region program generated state settings
        protected override void CleanUpStateSettings() {
            base.CleanUpStateSettings();
            this.ClearStateValue("SV_TaskInfoKeys");
        }

        protected override Result RetrieveStateSettings() {
            Result result = Result.Success;
            result = base.RetrieveStateSettings();
            m_alTaskInfoKeys = (ArrayList)this.GetStateValue("SV_TaskInfoKeys");
            return result;
        }

        protected override void SaveStateSettings() {
            // A null list is not saved, so any list saved earlier stays in state.
            if (m_alTaskInfoKeys != null) {
                this.SaveStateValue("SV_TaskInfoKeys", m_alTaskInfoKeys);
            }

            base.SaveStateSettings();
        }
        #endregion program generated state settings

        #region program generated overrides
        #endregion program generated overrides

        #region custom
        /// <summary>
        /// The method is to complete the Incident Task.
        /// </summary>
        /// A Welririx result object.
        [AppletMethodAccess(AllowExecute = true)]
        public Result OnSave()
        {
            Result result = Result.Success;

            if (ValidatePageControls())
            {
                // This component carries only the page's completed-by and completed-date values;
                // the tasks to complete are loaded fresh below.
                IIncidentTaskInfo taskInfo = (IIncidentTaskInfo)CompList.GetByID(bo_IncidentTaskInfo);

                //Create the new incident task info objects that is to be edited.
                IIncidentTaskInfoCollection newIncidentTaskInfoColl = (IIncidentTaskInfoCollection)NewComponent("Welririx.Incident.IncidentTaskInfoCollection");
                // Each entry must be a boxed int for this loop to unbox it.
                foreach (int incidentTaskInfoKey in m_alTaskInfoKeys)
                {
                    IIncidentTaskInfo newTaskInfo = (IIncidentTaskInfo)NewComponent("Welririx.Incident.IncidentTaskInfo");
                    newTaskInfo.IncidentTaskInfoKey = incidentTaskInfoKey;
                    // Results accumulate, so one failed load blocks the completion below. A key
                    // with no stored record is skipped.
                    result += newTaskInfo.LoadByKey();

                    //Add the new incident task info object to the new incident task info collection.
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        result += newIncidentTaskInfoColl.Add(newTaskInfo);
                    }
                }

                // The completion runs only when every load succeeded, and its result replaces the
                // accumulated one.
                if (result.IsSuccess)
                {
                    //Complete all the incident task info objects.
                    result = newIncidentTaskInfoColl.CompleteIncidentTasks(taskInfo.CompletedBy.EmployeeID, taskInfo.CompletedDate);
                }

                // The view closes with true only after the tasks were completed.
                if (result.IsSuccess)
                {
                    //Close Applet if the incident info is completed succesfully.
                    result = CloseModalView(true);
                }
            }

            return result;
        }

        /// <summary>
        /// The method is to close the incident task completion applet.
        /// </summary>
        /// A Welririx result object.
        [AppletMethodAccess(AllowExecute = true)]
        public Result OnClose()
        {
            Result result = Result.Success;
            // Closing with false tells the caller that nothing was completed.
            result = CloseModalView(false);
            return result;
        }
        #endregion custom
    }
}
