#region constructors and destructors
namespace Welririx.Incident
{
	#region using directives
	using System;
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
	using Welririx.AssetManagement;
	using Welririx.Inspection;
	using Welririx.Resources;
	using Welririx.Incident;
	using Welririx.Permit;
	using Welririx.Requests;
	using Welririx.Search;
	using Welririx.Sla;
	using Welririx.UI.Web;
	using Welririx.Core.AccessControl;
	using Welririx.LongTransaction;
	using Welririx.User;

	#endregion using directives
	#region public class AssetEntryApplet
	/// <summary>
	/// Summary description for AssetEntries.
	/// </summary>
	public class AssetEntryApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region private members
		private string m_InstanceId = string.Empty; 

		#endregion

		#region program generated constants
		/// <summary>
		/// Id under which the asset being edited is kept in CompList; every method here looks the
		/// asset up by this id.
		/// </summary>
		private const string bo_AssetEntry = "IncidentAsset";
		private const string bo_AssetEntryCol = "IncidentAssetCollection";
		/// <summary>
		/// Appended to PagePath; RestartProcess and UpdateAssetEntry(params) build the same path
		/// from the literal.
		/// </summary>
		private const string m_csDefaultPage = "/CreateAssetsEntry.aspx";
        #endregion program generated constants
        #region program generated properties
        protected override string PageUrl
        {
            get {  return base.PagePath + m_csDefaultPage;  }
        }
		#endregion program generated properties
		#region program generated applet initialization (InitView methods)
        /// <summary>
        /// Methont to Sets the default values before load
        /// </summary>
        /// <returns>Result</returns>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;

                res = base.SetDefaultValues();

                if (res.IsSuccess)
                {
                    // The list is cleared first so that, after a restart, it holds only the fresh
                    // blank asset under bo_AssetEntry.
                    res = CompList.Clear();

                    if (res.IsSuccess)
                    {
                        IIncidentAsset assetEntry = (IIncidentAsset)NewComponent("Welririx.Incident.IncidentAsset");
                        CompList.Add(assetEntry, bo_AssetEntry);
                    }
                }
            return res;
        }

		/// <summary>
		/// Closes the view.
		/// </summary>
		/// A Welririx result object.
		[AppletMethodAccess(AllowExecute=true)]
		public Result OnAssetClose()
		{	
			return  base.CloseView();
		}
		/// <summary>
		/// Opens the asset entry page.
		/// </summary>
		/// A Welririx result object.
		[AppletMethodAccess(AllowExecute=true)]
		public override Result InitView()
		{
			return base.OpenWindow(this.PageUrl, ApplicationState.DialogWidth, ApplicationState.DialogHeight);	
								 
		}

        /// <summary>
        /// Opens the asset entry page for the given incident asset.
        /// </summary>
        /// <param name="objKeys">The InitView method is called when no other InitView method is chosen which has the correct number of Key objects.  
		/// Your code can handle null-valued parameters.</param>
		/// A Welririx result object.
        [AppletMethodAccess(AllowExecute = true)]
        public override Result InitView(object objKeys)
        {
            Result res = Result.Success;

            //Get the incident asset that is to be copied for the new incident asset.
            IIncidentAsset copiedIncidentAsset = (IIncidentAsset)CompList.GetByID(bo_AssetEntry);

            // Only an IIncidentAsset key saves the "Incident" state value that the save methods
            // read; any other key leaves the blank asset from SetDefaultValues in place.
            if (objKeys is IIncidentAsset)
            {
                //Copy the incident key for the new asset.

                IIncidentAsset inAsset = (IIncidentAsset)objKeys;
                this.SaveStateValue("Incident", inAsset.Incident.IncidentKey);
                // Keys of 1 or below are treated as unsaved and are not looked up.
                if (inAsset.IncidentAssetKey > 1)
                {
                    //Check if the asset exists in the database. If so set it to that asset.
                    copiedIncidentAsset.IncidentAssetKey = inAsset.IncidentAssetKey;
                    res += copiedIncidentAsset.LoadByKey();
                    // When no stored record matches, the passed asset itself is used, so its
                    // unsaved fields reach the page.
                    if (res.IsSuccess && res.IsNoDataFound)
                    {
                        //If the asset does not exist, use the passed asset.
                        copiedIncidentAsset = inAsset;
                    }
                }

                // Whichever asset was chosen is stored under bo_AssetEntry for the page and the
                // save rules.
                CompList.Add(copiedIncidentAsset, bo_AssetEntry);
            }

            //Go to the create asset entry section with the asset details.
            if (res.IsSuccess)
            {
            // The window opens only when the lookup above did not fail.
            res += base.OpenModalWindow(this.PageUrl, CreateAssetEntriesRes.width, CreateAssetEntriesRes.height, CreateAssetEntriesRes.title);
            }

            return res;
        }

        /// <summary>
        /// Keeps the applet instance and opens the asset entry page.
        /// </summary>
        /// <param name="oKey">Used to get the menu settings</param>
        /// <param name="sInstanceId">Used to get the applet instance.</param>
        /// A Welririx result object.
        [AppletMethodAccess(AllowExecute = true)]
        public Result InitView(object oKey, string sInstanceId)
        {
            Result res = Result.Success;
            // Set before the InitView call so SaveStateSettings carries it to InitialLoad, where
            // it decides which rule the apply button runs.
            m_InstanceId = sInstanceId;
            res = this.InitView(oKey);

            return res;
        }
		#endregion program generated applet initialization (InitView methods)

		
		#region program generated state settings
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// "Incident" is saved by InitView(object) and read by the save methods.
			this.ClearStateValue("Incident");
            this.ClearStateValue("SV_InstanceId");
		}

        #region RetrieveStateStuff
        /// <summary>
        /// The function to retrieve the state values from the server state
        /// </summary>
        /// <returns></returns>
        protected override Result RetrieveStateSettings()
        {
            Result result = Result.Success;

            base.RetrieveStateSettings();

            m_InstanceId = (string)this.GetStateValue("SV_InstanceId");           
            return result;
        }
        #endregion RetrieveStateStuff
        #region SaveStateStuff
        /// <summary>
        /// Method to save the value into server.
		/// It will retain the Values untill tha applet is not disabled
        /// </summary>
        protected override void SaveStateSettings()
        {
            base.SaveStateSettings();

            this.SaveStateValue("SV_InstanceId", m_InstanceId);

        }
        #endregion SaveStateStuff
		#endregion program generated state settings

		#region program generated initial load

       /// <summary>
        /// Points the apply button at the combined save rule when the applet was opened from the incident viewer.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;

            // Only when the caller's instance id names the incident viewer applet is the apply
            // button switched to AssetSaveRule2, which updates or adds the asset itself; otherwise
            // the page's own rule stays.
            if (m_InstanceId != string.Empty && m_InstanceId.Contains("Welririx.Incident.IncidentViewerApplet"))
            {
                NavigationBar nav = (NavigationBar)FindControl("NavigationBar1");

                if (nav != null)
                {
                    // Only the first navigation bar item is checked, and it is changed only if it
                    // is the predefined Apply button.
                    Welririx.UI.Web.Controls.Button btn = nav.Items[0];

                    if (btn.PredefinedType == Welririx.UI.Web.Controls.Button.PredefinedButtons.Apply)
                    {
                        btn.ClickRuleId = "AssetSaveRule2";
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Does nothing for any type and returns Success.
        /// </summary>
        protected override Result InitialLoad(string sType)
        {
            Result res = Result.Success;

            return res;
        }

		#endregion program generated initial load
		
		#region program generated overrides
		#endregion program generated overrides

		#region custom
        /// <summary>
        /// The method to update the asset entry.
        /// </summary>
        public Result UpdateAssetEntry()
        {
            Result result = Result.Success;

            IIncidentAsset incidentAssetEntry = (IIncidentAsset)this.CompList.GetByID(bo_AssetEntry);
            // The cast needs the "Incident" state value that InitView(object) saved.
            incidentAssetEntry.Incident.IncidentKey = (int)GetStateValue("Incident");

            // Begin, Commit and Rollback must use the same transaction name, "UpdateAsset".
            result += incidentAssetEntry.GetProvider().BeginTransaction("UpdateAsset");

            if (result.IsSuccess)
            {
                result += incidentAssetEntry.Update();
            }

            if (result.IsSuccess)
            {
                // A failed commit shows AssetUpdateFailed and leaves the modal open, because the
                // view is closed only on success.
                result += incidentAssetEntry.GetProvider().Commit("UpdateAsset");
                string strMsg = result.IsSuccess ? "AssetUpdatedSuccessfully" : "AssetUpdateFailed";
                strMsg = LoadLocalString(strMsg);
                OpenMessageBox(strMsg);

                if (result.IsSuccess)
                    result += CloseModalView(true);

            }
            else
            {
                // Reached when the begin or the update failed; the rollback's own result is not
                // added to result.
                incidentAssetEntry.GetProvider().Rollback("UpdateAsset");

                string strMsg = "AssetUpdateFailed";
                strMsg = LoadLocalString(strMsg);
                OpenMessageBox(strMsg);
            }
           
            return result;
        }

        /// <summary>
        /// The method to create a new asset entry.
        /// </summary>
        public Result CreateAssetSaveRule()
        {
            Result result = Result.Success;

            IIncidentAsset incidentAssetEntry = (IIncidentAsset)this.CompList.GetByID(bo_AssetEntry);

            // When the page does not validate, nothing is saved and Success is returned.
            if (ValidatePageControls())
            {
                //Get the incident key Value
                object incidentKey = this.GetStateValue("Incident");

                // The incident key is set only when the state value exists; otherwise the asset
                // keeps the incident it already has.
                if (incidentKey != null)
                {
                    incidentAssetEntry.Incident.IncidentKey = Converter.CastToInt(GetStateValue("Incident"));
                }

                // Begin, Commit and Rollback must use the same transaction name, "AddAsset".
                result += incidentAssetEntry.GetProvider().BeginTransaction("AddAsset");

                if (result.IsSuccess)
                {
                    result += incidentAssetEntry.Add();
                }
                if (result.IsSuccess)
                {
                    result += incidentAssetEntry.GetProvider().Commit("AddAsset");

                    string strMsg = result.IsSuccess ? "AssetCreatedSuccessfully" : "AssetCreationFailed";
                    strMsg = LoadLocalString(strMsg);
                    OpenMessageBox(strMsg);

                    // The view is closed only when both the add and the commit succeeded.
                    if (result.IsSuccess)
                        result += CloseModalView(true, "nothing");
                }
                else
                {
                    incidentAssetEntry.GetProvider().Rollback("AddAsset");

                    string strMsg = "AssetCreationFailed";
                    strMsg = LoadLocalString(strMsg);
                    OpenMessageBox(strMsg);
                }
            }

            return result;
        }


        /// <summary>
        /// The method to validate the page and save the asset entry.
        /// </summary>
        public Result AssetSaveRule()
        {
            Result result = Result.Success;
            
            if (ValidatePageControls())
            {
                result = ValidateChildApplets();

                // Both checks are needed: a successful result with a non-Success severity, such as
                // a warning, also stops the save.
                if (result.IsSuccess && result.Severity == ResultSeverity.Success)
                {
                    // A separate component is used to probe whether the key is stored, so the
                    // edited copy is not overwritten by LoadByKey.
                    IIncidentAsset newIncidentAsset = (IIncidentAsset)NewComponent("Welririx.Incident.IncidentAsset");

                    //Load the component from the server again.
                    IIncidentAsset copiedIncidentAsset = (IIncidentAsset)CompList.GetByID(bo_AssetEntry);

                    if (copiedIncidentAsset.IncidentAssetKey > 1)
                    {
                        //Check if the asset exists in the database. If so set it to that asset.
                        newIncidentAsset.IncidentAssetKey = copiedIncidentAsset.IncidentAssetKey;
                        // The result is replaced here, not added to.
                        result = newIncidentAsset.LoadByKey();
                        // An update happens only when the stored record exists; this rule never
                        // adds a new asset.
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            //update the incident asset.
                            result += copiedIncidentAsset.Update();
                        }
                    }

                    //Load the asset desc.
                    if (copiedIncidentAsset != null)
                    {
                        // The linked Asset is reloaded so the caller gets its description; keys of
                        // 1 or below are skipped.
                        if (copiedIncidentAsset.Asset.AssetKey > 1)
                        {
                            result += (copiedIncidentAsset.Asset.LoadByKey());
                        }
                        // The asset itself is handed back to the caller as the modal's return
                        // value.
                        result += base.CloseModalView(copiedIncidentAsset);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The method to restart the process.
        /// </summary>
        public Result RestartProcess()
        {
            Result result = Result.Success;
            
            // The page is reloaded only after CompList has been reset to a blank asset.
            result = this.SetDefaultValues();
            
            if (result.IsSuccess)
                result = this.SetViewPage(this.PagePath + "/CreateAssetsEntry.aspx");
            
            return result;
        }

        /// <summary>
        /// The method to update the asset entry.
        /// </summary>
        public Result UpdateAssetEntry(params object[] Keys)
        {
            // The keys are ignored; this only shows the entry page again.
            Result result = Result.Success;
           
           if (result.IsSuccess)
            {
                result = this.SetViewPage(this.PagePath + "/CreateAssetsEntry.aspx");
            }
            
            return result;
        }

        /// <summary>
        /// Keys above 1 mean a stored asset and go to UpdateAssetEntry; others are added by
        /// CreateAssetSaveRule. Each shows its own message and closes the view.
        /// </summary>
        public Result AssetSaveRule2()
        {
            Result result = Result.Success;

            if (ValidatePageControls())
            {
                result = ValidateChildApplets();

                if (result.IsSuccess && result.Severity == ResultSeverity.Success)
                {
                    IIncidentAsset copiedIncidentAsset = (IIncidentAsset)CompList.GetByID(bo_AssetEntry);

                    if (copiedIncidentAsset.IncidentAssetKey > 1)
                    {
                        result = UpdateAssetEntry();
                    }
                    else
                    {
                        result = CreateAssetSaveRule();
                    }
                }
            }
            return result;
        }

		#endregion custom
	}
	#endregion public class AssetEntryApplet
}
#endregion constructors and destructors
