using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.Incident
{
    /// <summary>
    /// <para>Applet to manipulate person information including Add or Update persons at an Incident.</para>
    /// </summary>
    public class PersonEntryApplet : ChildVisualApplet
    {
        string m_InstanceId = string.Empty;

        /// <summary>
        /// Id under which the single person business object is kept in CompList; every rule looks
        /// the person up by this id.
        /// </summary>
        const string bo_PersonEntry = "IncidentPersons";
        /// <summary>
        /// Name of the property read from the parent delegate in PersonSaveRule, which saves only
        /// when that collection exists.
        /// </summary>
        const string bo_PersonEntryCol = "IncidentPersonsCollection";
        const string m_csDefaultPage = "/CreatePersonEntry.aspx";
        /// <summary>
        /// Returns the default page to start navigation with
        /// <para>e.g. PageUrl = PagePath + m_csDefaultPage;</para>
        /// </summary>
        protected override string PageUrl
        {
            // For example, a PagePath of "/Incident" gives "/Incident/CreatePersonEntry.aspx".
            get { return PagePath + m_csDefaultPage; }
        }

        /// <summary>
        /// This is used to properly set up the defaults for Applet.
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;
            res = base.SetDefaultValues();

            if (res.IsSuccess)
            {
                // Clearing first drops whatever components a previous navigation left, so the list
                // starts with just the new empty person.
                res = CompList.Clear();
                if (res.IsSuccess)
                {
                    IIncidentPersons bo = (IIncidentPersons)NewComponent("Welririx.Incident.IncidentPersons");
                    CompList.Add(bo, bo_PersonEntry);
                }

            }

            return res;
        }


        #region Child Methods

        /// <summary>
        /// Closes the Person Entry Applet.
        /// </summary>
        /// <returns>The result of closing the view.</returns>
        public Result OnPersonClose()
        {
            return CloseView();
        }
        #endregion


        #region Overloaded InitView Methods


        /// <summary>
        /// Opens the Person Entry Applet in a window.
        /// </summary>
        /// <returns>The result of opening the window.</returns>
        public override Result InitView()
        {

            return OpenWindow(PageUrl, 300, 3761);
        }


        /// <summary>
        /// Opens the Person Entry Applet in a modal window.
        /// </summary>
        /// <param name="objKeys">The person to edit, if any.</param>
        /// <returns>The result of opening the window.</returns>
        public override Result InitView(object objKeys)
        {
            Result res = Result.Success;

            // Get the person object.
            
            // If person object is passed in use this
            // Else create a new person.

            IIncidentPersons bo = (IIncidentPersons)CompList.GetByID(bo_PersonEntry);

            // Anything other than an IIncidentPersons, null included, keeps the default person
            // from SetDefaultValues and still opens the window.
            if (objKeys is IIncidentPersons)
            {
                IIncidentPersons tmpBO = (IIncidentPersons)objKeys;

                // Save Incident key
                SaveStateValue("Incident", tmpBO.Incident.IncidentKey);

                // A key above 1 is reloaded from the database into the list's own object.
                // Otherwise the list's object is kept, and the passed person supplies only the
                // incident key.
                if (tmpBO.IncidentPersonsKey > 1)
                {
                    //Load Person Entity
                    bo.IncidentPersonsKey = tmpBO.IncidentPersonsKey;
                    res = bo.LoadByKey();

                    // If no row was found, or the passed person's incident key is below 2, the
                    // caller's object is used as it stands instead of the loaded one.
                    if (res.IsSuccess && (res.IsNoDataFound || tmpBO.Incident.IncidentKey < 2))
                    {
                        bo = tmpBO;
                    }
                }

                // The person is added again under the same id, which matters when bo was swapped
                // for the passed object.
                CompList.Add(bo, bo_PersonEntry);

            }
            else
            {
            }

            // A failed load skips opening the window, and the failing result is returned.
            if (res.IsSuccess)
                res += OpenModalWindow(PageUrl, 850, 511, "Add Person");

            return res;
        }



        public Result InitView(object oKey, string sInstanceId)
        {
            Result res = Result.Success;

            // The id is set before InitView(oKey) because InitialLoad uses it to choose the save
            // rule.
            m_InstanceId = sInstanceId;
            res = InitView(oKey);

            return res;

        }
        #endregion


        #region Navigation state methods.

        /// <summary>
        /// Clean memory variables off the Session.
        /// <para>This method will be called as part of InitView().</para>
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Once this is cleared, the incident key must be saved again, as InitView does when it
            // is given a person.
            ClearStateValue("Incident");
            ClearStateValue("SV_InstanceId");
        }

        /// <summary>
        /// Restores all variables from the Session.
        /// <para>This is always called as part of an initialview</para>
        /// </summary>
        /// <returns></returns>
        protected override Result RetrieveStateSettings()
        {
            Result res = Result.Success;
            res = base.RetrieveStateSettings();
            m_InstanceId = (string)GetStateValue("SV_InstanceId");
            return res;
        }

        /// <summary>
        /// Stores all vital variables to the Session
        /// <para>This is always called as part of an InitView.</para>
        /// </summary>
        protected override void SaveStateSettings()
        {
            base.SaveStateSettings();
            SaveStateValue("SV_InstanceId", m_InstanceId);
        }

        #endregion Navigation state methods.

        #region Navigation methods. 


        /// <summary>
        /// Applet initialization code goes here, to load values from the database 
        /// or set default values based on the navigation state etc based on the view page.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;

            // The save button is switched to PersonSaveRule2, which writes to the database, only
            // when the instance id names the incident viewer applet. Otherwise the page's own rule
            // stays.
            if (m_InstanceId != string.Empty && m_InstanceId.Contains("Welririx.Incident.IncidentViewerApplet"))
            {
                NavigationBar oNavigationBar = (NavigationBar)FindControl("NavigationBar1");
                if (oNavigationBar != null)
                {
                    // The first navigation bar item is taken to be the save button. Its predefined
                    // type is checked before its rule is changed.
                    Welririx.UI.Web.Controls.Button btnCreateSave = oNavigationBar.Items[0];
                    if (btnCreateSave.PredefinedType == Welririx.UI.Web.Controls.Button.PredefinedButtons.Save)
                        btnCreateSave.ClickRuleId = "PersonSaveRule2";
                }
            }


            return res;
        }

        /// <summary>
        /// Applet initialization code goes here, to load values from the database 
        /// or set default values based on the navigation state etc based on the view page.
        /// </summary>
        /// <param name="sType">The type of the initial load.</param>
        /// <returns></returns>
        protected override Result InitialLoad(string sType)
        {
            Result res = Result.Success;
            return res;
        }




        public Result UpdatePersonEntry()
        {

            Result res = Result.Success;
            IIncidentPersons bo;

            bo = (IIncidentPersons)CompList.GetByID(bo_PersonEntry);
            // The incident key must be in state as a boxed int. This plain cast fails when the
            // value is missing.
            bo.Incident.IncidentKey = (int)GetStateValue("Incident");


            // Commit and Rollback below must use this same transaction name.
            res += bo.GetProvider().BeginTransaction("UpdateIncident");
            if (res.IsSuccess)
            {
                res += bo.Update();

            }
            if (res.IsSuccess)
            {
                res += bo.GetProvider().Commit("UpdateIncident");
                // The modal window closes only after a successful commit. On failure it stays open
                // and shows a message.
                CloseModalView();
            }
            else
            {
                // The rollback result is added to res, so the caller sees both the original
                // failure and the rollback outcome.
                res += bo.GetProvider().Rollback("UpdateIncident");

                string msg = LoadLocalString("PersonUpdateFailed", "PersonUpdateFailed");
                OpenMessageBox(msg);

            }


            return res;
        }




        public Result CreatePersonSaveRule()
        {
            Result res = Result.Success;
            IIncidentPersons bo = (IIncidentPersons)CompList.GetByID(bo_PersonEntry);

            // When page validation fails, nothing is saved and Success is still returned.
            if (ValidatePageControls() == true)
            {
                // Saving a person from the parent
                object objIncidentKey = GetStateValue("Incident");

                // Add the incident key
                if (objIncidentKey != null)
                    bo.Incident.IncidentKey = Converter.CastToInt(GetStateValue("Incident"));

                res += bo.GetProvider().BeginTransaction("AddPerson");
                if (res.IsSuccess)
                {
                    res += bo.Add();
                }


                if (res.IsSuccess)
                {
                    res += bo.GetProvider().Commit("AddPerson");

                    res += CloseModalView(true, "nothing");

                }
                else
                {
                    res += bo.GetProvider().Rollback("AddPerson");

                    string msg = LoadLocalString("PersonCreationFailed", "PersonCreationFailed");
                    OpenMessageBox(msg);

                }

            }

            return res;
        }


        /// <summary>
        /// This rule saves everything to the session. 
        /// </summary>
        /// <returns></returns>
        public Result PersonSaveRule()
        {
            Result res = Result.Success;

            if (ValidatePageControls())
            {
                res = ValidateChildApplets();
                // Warnings count as failure here: the severity must be plain Success, not only
                // IsSuccess.
                if ((res.IsSuccess) && (res.Severity == ResultSeverity.Success))
                {
                    IIncidentPersonsCollection col = (IIncidentPersonsCollection)GetDelegateProperty(ParentDelegate, bo_PersonEntryCol);
                    IIncidentPersons bo = (IIncidentPersons)CompList.GetByID(bo_PersonEntry);


                    // The person is not saved here. It is handed back to the parent by closing the
                    // modal view with it.
                    if ((bo != null) && (col != null))
                    {
                        res += CloseModalView(bo);
                    }
                }
            }

            return res;

        }

        public Result RestartProcess()
        {
            Result res = Result.Success;

            //Reinitialize the applet
            res = SetDefaultValues();
            res = SetViewPage(PagePath + m_csDefaultPage);
            return res;

        }

        #endregion Navigation methods. 


        public Result UpdatePersonEntry(params object[] Keys)
        {
            Result res = Result.Success;

            if (res.IsSuccess)
            {
                res = SetViewPage(PagePath + m_csDefaultPage);
            }
            return res;

        }

        /// <summary>
        /// This rule can also be used in an edit scenario.
        /// </summary>
        /// <returns></returns>
        public Result PersonSaveRule2()
        {
            Result res = Result.Success;

            if (ValidatePageControls())
            {
                res = ValidateChildApplets();
                if ((res.IsSuccess) && (res.Severity == ResultSeverity.Success))
                {
                    IIncidentPersons bo = (IIncidentPersons)CompList.GetByID(bo_PersonEntry);

                    // This uses the same threshold as InitView: a key above 1 is an existing
                    // record and is updated, otherwise the person is inserted.
                    if (bo.IncidentPersonsKey > 1)
                    {
                        res = UpdatePersonEntry();
                    }
                    else
                    {
                        // CreatePersonSaveRule validates the page controls a second time before it
                        // adds the person.
                        res = CreatePersonSaveRule();
                    }
                } //if res.issuccess
            } // if PageControls

            return res;
        }
    } // PersonEntryApplet
}
