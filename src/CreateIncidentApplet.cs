/*
 * Drives a multi-page incident creation wizard. The InitView overloads seed the incident component
 * held in CompList (from an address, X/Y coordinates or a service request), record the current
 * page in state and show the first page, most of them in a modal window. InitialLoad branches on
 * that page: the first page applies the Location workflow rule, the second adds agency detail
 * extension pages and applies the workflow rules to grids and group boxes, and the post-submit
 * page shows a summary. Child applets for assets, persons and events hand back components that are
 * added to the incident's in-memory collections with temporary keys, and those key counters are
 * kept in state between requests. CreateIncidentSaveRule validates, enforces the "Required"
 * workflow options, adds the incident in a transaction, links any service request and moves to the
 * post-submit page. Workflow option strings come from an IncidentConstraint per incident type and
 * item, falling back to the IncWorkFlowConfig defaults.
 */
#pragma warning disable 1591, 0108, 0114

namespace Welririx.Incident
{
	using System;
	using System.Data;
	using System.Collections;
	using System.Reflection;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using System.Linq;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.Property;
	using Welririx.Property.PropertyUtilities;
	using Welririx.CRM;
	using Welririx.UI.Web.Events;
	using Welririx.AssetManagement;
	using Welririx.UI.Web.Controls;
	using Welririx.Web.Search;
	using System.Web.Compilation;
	using System.Web.UI.WebControls.WebParts;
	using System.Web.UI.HtmlControls;
	using Welririx.Common.Module.ClientBus;
	using Welririx.Core.Security;

	/// <summary>
	/// Creates a new incident.
	/// </summary>
	public class CreateIncidentApplet : IncidentTypeBaseApplet
	{

		#region "Constants"

		/// <summary>
		/// Point to the server's CreateIncident page, which will create its own GUI.
		/// </summary>
		const string m_csDefaultPage = "CreateIncidentPage1.aspx";
        /// <summary>
        /// Second wizard page; InitialLoad matches CurrentPage against it with Contains, and
        /// CheckDetailPages passes it when extension controls are added.
        /// </summary>
        const string m_csSecondPage = "CreateIncidentPage2.aspx";

		/// <summary>
		/// Always resolves to the first page under PagePath; the second page and the post-submit
		/// page are built with UrlCombine where they are shown.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
                return PagePath + "/" + m_csDefaultPage;
            }
		}

		/// <summary>
		/// Component list identifiers.
		/// </summary>
		protected const string bo_IncEvent = "IncidentEvent";
		/// <summary>
		/// Each single-component ID is paired with a collection ID; SetDefaultValues registers all
		/// eight under these names, and the grid and child-applet handlers reach them through
		/// CompList.GetByID.
		/// </summary>
		protected const string bo_IncEventCol = "IncidentEventCollection";
		protected const string bo_IncAsset = "IncidentAsset";
		protected const string bo_IncAssetCol = "IncidentAssetCollection";
		protected const string bo_IncPerson = "IncidentPerson";
		protected const string bo_IncPersonCol = "IncidentPersonCollection";
		protected const string bo_IncVehicle = "IncidentVehicles";
		protected const string bo_IncVehicleCol = "IncidentVehiclesCollection";

		/// <summary>
		/// Reads the incident's PersonIncKey collection through the generic GetProperty call; this
		/// is the same collection that OnAddPersonClosed adds to and UpdateIncPerson searches.
		/// </summary>
		public Object IncidentPersonsCollection
		{
			get
			{
				IComponent incComp = CompList.GetByID(bo_Inc);
				return incComp.GetProperty("Incident.PersonIncKey");
			}
		}

		/// <summary>
		/// Exposes the incident's IncidentsIncAsset collection, which OnAddAssetClosed and the two
		/// map drawer handlers change.
		/// </summary>
		public Object IncidentAssetCollection
		{
			get
			{
				IComponent incComp = CompList.GetByID(bo_Inc);
				return incComp.GetProperty("Incident.IncidentsIncAsset");
			}
		}

		#endregion

		#region "Methods that move to phase"
        /// <summary>
        /// Records the first page as CurrentPage so that the next InitialLoad takes the first-page
        /// branch, then shows the page in place rather than in a modal window; UseCloseModalView is
        /// not set on this path.
        /// </summary>
        public override Result InitView()
		{			
			this.SaveStateValue("CurrentPage", m_csDefaultPage);
            
			return SetViewPage(PageUrl);
		}

		/// <summary>
		/// Initializes the incident creation applet using an service request
		/// </summary>
		/// <param name="serviceRequest"></param>
		/// <returns></returns>
		public Welririx.Core.Result InitView(IServiceRequest serviceRequest)
		{
			Result hr = Result.Success;

			// A null service request returns Success without opening anything; otherwise all the
			// work is done by the int overload, using the request's number.
			if (serviceRequest != null)
			{
				hr += InitView(serviceRequest.ServiceRequestNumber);
			}
			return hr;
		}

        /// <summary>
        /// Initializes the incident creation applet using an address
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
		public Welririx.Core.Result InitView(IAddress address)
		{
			IIncident incNew;
            Welririx.Core.Result hr = Welririx.Core.Result.Success;
			// Only an address key above 1 is copied onto the incident's address, so a key of 0 or
			// 1 leaves the incident's address as it was; the modal window opens in either case.
			if ( address != null && address.AddressKey > 1)
			{
				incNew = (IIncident)CompList.GetByID(bo_Inc);
				if(incNew != null)
				{
					incNew.Address.AddressKey = address.AddressKey;
				}
			}

			this.SaveStateValue("CurrentPage", m_csDefaultPage);

            string strCaption = "";
            strCaption = LoadLocalString("CreateIncident");

            // Tells CloseRule to close the modal window instead of running the default close; each
            // overload that opens the window sets it.
            this.SaveStateValue("UseCloseModalView", true);
            hr += OpenModalWindow(this.PageUrl, 850, 636,  strCaption);

			return hr;
		}

		/// <summary>
		/// This allows ability to open incident create applet with X and Y
		/// </summary>
		/// <param name="xCoordinate"></param>
		/// <param name="yCoordinate"></param>
		/// <returns></returns>
		public Welririx.Core.Result InitView(double xCoordinate, double yCoordinate)
		{
			Result hr = Result.Success;

			// SetLocationXY writes the coordinates onto the incident and returns Success, so the
			// modal window opens unless the Result it returns reports failure.
			hr += SetLocationXY(xCoordinate, yCoordinate);

            if (hr.IsSuccess)
			{
				this.SaveStateValue("CurrentPage", m_csDefaultPage);

                string strCaption = "";
                strCaption = LoadLocalString("CreateIncident");

                this.SaveStateValue("UseCloseModalView", true);
                hr += OpenModalWindow(this.PageUrl, 850, 636,  strCaption);
            }
			return hr;
		}
		public Welririx.Core.Result InitView(int serviceRequest)
		{
			Result hr = Result.Success;
			// The number is kept in state because CreateIncidentSaveRule reads it after the insert
			// to link the new incident to this service request.
			this.SaveStateValue("CurrentPage", m_csDefaultPage);
			this.SaveStateValue("ServiceRequestNumber", serviceRequest);
			
			// The request is loaded by its number and its address, location and comments are
			// copied onto the incident; the modal window opens whatever the load returned.
			IServiceRequest ser = (IServiceRequest)NewComponent("Welririx.CRM.ServiceRequest", CurrentUser);
			if (ser != null)
			{
				ser.ServiceRequestNumber = serviceRequest;
				ser.LoadByKey();
                hr += PopulateIncidentFromSR(ser);				
			}
			string strCaption = "";
			strCaption = LoadLocalString("CreateIncident");

            this.SaveStateValue("UseCloseModalView", true);
 			hr += OpenModalWindow(this.PageUrl, 850, 636,  strCaption);

			return hr;
		}

		#endregion 

		#region "Page Load method"
		//#1
		protected override Result InitialLoad()
		{
			Welririx.Core.Result hr = Welririx.Core.Result.Success;

			// CurrentPage is written by every path that shows a page, so it picks the branch here;
			// the post-submit page is matched exactly, the two wizard pages by Contains.
			string sCurrentPage = (string)this.GetStateValue("CurrentPage");

			if (sCurrentPage == "PostSubmitInc.aspx")
			{
				//update summary information.
				string sTemp = "";
				hr = GetSummaryString(out sTemp);
				if (hr.IsSuccess)
				{
					// The summary box is filled only when the summary string was built without
					// error; otherwise it keeps its default content.
					SubProcessBox spb = (SubProcessBox)FindControl("SummarySubProcessBox");
					spb.Inner = sTemp;
				}
				 
			}
            else if (sCurrentPage.Contains(m_csSecondPage))
            {
                // The agency extension pages are added before the workflow rules run, and all five
                // workflow items are applied on this page.
                hr += CheckDetailPages();
                // Check WorkFlow Items.
                hr += CheckWorkFlowItems_OnLoad();
            }
			else if (sCurrentPage.Contains(m_csDefaultPage))
			{
                IIncident oInc;
                oInc = (IIncident)CompList.GetByID(bo_Inc);
                // The Location rule is applied only once the incident type has a key above 1, so
                // the location group box keeps its default access until a type has been chosen.
                if (oInc.IncidentType.IncidentTypeKey > 1)
                {
				// Populate Workflow values.
                hr += CheckWorkFlowItem("Location");
                }
			}

			return hr;
		}

		//#2
		protected override void CleanUpStateSettings()
		{
			// Clears every state key this class writes, including the SV_ values written by
			// SaveStateSettings, after the base cleanup has run.
			base.CleanUpStateSettings();

			this.ClearStateValue("CurrentPage");
			this.ClearStateValue("CurrentMode");
			this.ClearStateValue("IncidentTypeCode");
			this.ClearStateValue("IncidentTypeKey");
			this.ClearStateValue("PopupSession");
            this.ClearStateValue("UseCloseModalView");
			this.ClearStateValue("ServiceRequestNumber");

			this.ClearStateValue("SV_IncidentAssetKey");
			this.ClearStateValue("SV_IncidentPersonKey");
			this.ClearStateValue("SV_IncidentEventKey");
			this.ClearStateValue("SV_LastLocationConstraint");
		}

		//#3
		protected override Result SetDefaultValues()
		{
			Result hr = Result.Success;

			// The base defaults come first; only if they succeed are the blank event, asset,
			// person and vehicle components and their collections registered in CompList.
			hr = base.SetDefaultValues();
			if (hr.IsSuccess)
			{
				IIncidentEvent incEvent = (IIncidentEvent)NewComponent("Welririx.Incident.IncidentEvent");
				CompList.Add(incEvent, bo_IncEvent);
				IIncidentEventCollection incEvents = (IIncidentEventCollection)NewComponent("Welririx.Incident.IncidentEventCollection");
				CompList.Add(incEvents, bo_IncEventCol);
				
				IIncidentAsset incAsset = (IIncidentAsset)NewComponent("Welririx.Incident.IncidentAsset");
				// The single asset, person and vehicle components are flagged to process their
				// collections recursively; the collection components are registered without that
				// flag.
				incAsset.ProcessCollectionsRecursively = true;
				CompList.Add(incAsset, bo_IncAsset);
				IIncidentAssetCollection incAssets = (IIncidentAssetCollection)NewComponent("Welririx.Incident.IncidentAssetCollection");
				CompList.Add(incAssets, bo_IncAssetCol);

				IIncidentPersons incPerson = (IIncidentPersons)NewComponent("Welririx.Incident.IncidentPersons");
				incPerson.ProcessCollectionsRecursively = true;
				CompList.Add(incPerson, bo_IncPerson);
				IIncidentPersonsCollection incPersons = (IIncidentPersonsCollection)NewComponent("Welririx.Incident.IncidentPersonsCollection");
				CompList.Add(incPersons, bo_IncPersonCol);

				IIncidentVehicles incVehicle = (IIncidentVehicles)NewComponent("Welririx.Incident.IncidentVehicles");
				incVehicle.ProcessCollectionsRecursively = true;
				CompList.Add(incVehicle, bo_IncVehicle);
				IIncidentVehiclesCollection incVehicles = (IIncidentVehiclesCollection)NewComponent("Welririx.Incident.IncidentVehiclesCollection");
				CompList.Add(incVehicles, bo_IncVehicleCol);
			}
			return hr;
		}
		#endregion

		#region "Save State"
		/// <summary>
		/// State values which need to be remembered. ///
		/// </summary>
		protected int m_IncidentAssetKey = 2;
		/// <summary>
		/// Temporary keys for rows added in memory before the incident is saved; each starts at 2
		/// and is post-incremented, so the first added person gets 2, the second 3.
		/// m_LastLocationConstraint holds the Location option last applied, which the incident type
		/// handlers compare to decide whether to show the first page again.
		/// </summary>
		protected int m_IncidentPersonKey = 2;
		protected int m_CurrentIncidentEventKey = 2;
		protected string m_LastLocationConstraint = "CreateLocationAvailable";

		/// <summary>
		/// At certain points in the execution sequence, save these values to ensure they don't get prematurely removed. 
		/// </summary>
		protected override void SaveStateSettings()
		{
			// The counters and the last Location option are written under the SV_ keys so that
			// they survive between requests; RetrieveStateSettings reads them back under the same
			// keys.
			base.SaveStateSettings();

			this.SaveStateValue("SV_IncidentAssetKey", m_IncidentAssetKey);
			this.SaveStateValue("SV_IncidentPersonKey", m_IncidentPersonKey);
			this.SaveStateValue("SV_IncidentEventKey", m_CurrentIncidentEventKey);
			this.SaveStateValue("SV_LastLocationConstraint", m_LastLocationConstraint);
		}

		/// <summary>
		/// As the the applet is reloaded, it is necessary to retrieve current values
		/// </summary>
		/// <returns></returns>
		protected override Result RetrieveStateSettings()
		{
			// The values are unboxed with direct casts, so the SV_ keys must hold values of these
			// types, as written by SaveStateSettings.
			m_IncidentAssetKey = (int)this.GetStateValue("SV_IncidentAssetKey");
			m_IncidentPersonKey = (int)this.GetStateValue("SV_IncidentPersonKey");
			m_CurrentIncidentEventKey = (int)this.GetStateValue("SV_IncidentEventKey");
			m_LastLocationConstraint = (string)this.GetStateValue("SV_LastLocationConstraint");
			return base.RetrieveStateSettings();
		}
		#endregion
		 
		#region "Rule Section"
		public Result CloseRule()
		{
			// The state value is checked for null before the cast because it is set only by the
			// InitView overloads that open a modal window; when it is missing or false the default
			// close rule runs.
			if( this.GetStateValue("UseCloseModalView") != null)
			{
				if ( (bool)this.GetStateValue("UseCloseModalView") )
				{
                	return CloseModalView();
            	}
			}
            return DefaultCloseRule();
		}

		/// <summary>
		/// Brings people to the next logical page in the applet
		/// </summary>
		/// <returns></returns>
		public Result FinishRule()
		{
			return DefaultFinishRule();
		}
		
		/// <summary>
		/// Cancels an incident creation attempt
		/// </summary>
		/// <returns></returns>
		public Result CancelRule()
		{
			return DefaultCancelRule();
		}

		 /// <summary>
		/// New page.
		/// </summary>
		public void OnCreateIncidentNextClick()
		{
			Result hr = Result.Success;

			// The page only changes when the page controls validate; FromChildApplets pulls the
			// child applet values into the components before the second page is shown.
			if ( ValidatePageControls() )
			{ 
				// CurrentPage is updated before the view changes so that the next InitialLoad runs
				// the second-page branch with its detail pages and workflow checks.
				FromChildApplets();

				//the second page..

				this.SaveStateValue("CurrentPage", m_csSecondPage);

                SetViewPage(Welririx.Core.Utilities.UrlCombine(PagePath, m_csSecondPage));   
			}
		}
		#endregion

		#region "Incident Type Section"
		public Result OnIncidentTypePopup()
		{
			Result hr = Result.Success;
			// The current text of the incident type box is passed to the lookup applet as its
			// starting value; the selection comes back through BackFromIncidentTypePopup.
			string sCurrentIncidentTypeCode = (string)GetControlValueContaining("ebIncidentType");
			hr = CallChildApplet("Welririx.Incident.IncidentTypeLookupApplet",
				new Welririx.UI.Web.Events.EventDelegate(BackFromIncidentTypePopup), 
				sCurrentIncidentTypeCode);

			return hr;
		}

		/// <summary>
		/// Indicates them moving out of the Incident Type Textbox
		/// </summary>
		/// <returns></returns>
		public Result OnIncidentTypeChange()
		{
			Result hr = Result.Success;
			IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
			// The type is loaded from whatever is bound to the incident's IncidentType; nothing
			// else happens unless the load succeeds, finds data and yields a key above 1.
			hr += theInc.IncidentType.Load();
			if ((hr.IsSuccess) && (!hr.IsNoDataFound))
			{  
                if (theInc.IncidentType.IncidentTypeKey > 1)
             {
				//WorkFlow Set Ups
				IncWorkFlowConfig MyConfig = new IncWorkFlowConfig();
				hr += MyConfig.Load(ServerApplication.SysConfig.ApplicationPath);
				
				string WorkFlowOption;
				hr += GetWorkFlowItemString("Location", MyConfig, out WorkFlowOption);
				// The first page is shown again only when the Location option differs from the
				// last one applied; e.g. last "CreateLocationAvailable" and new
				// "CreateLocationDisplayOnly" shows it again, and the first-page InitialLoad
				// branch then calls CheckWorkFlowItem("Location"), which records the new option.
				if (WorkFlowOption != m_LastLocationConstraint)
				{
					hr += this.SetViewPage(Welririx.Core.Utilities.UrlCombine(PagePath, m_csDefaultPage));
				}
             }
			}
			return hr; 
		}
		#endregion

        #region "Problem Section"
        public Result OnProblemPopup()
        {
            Result hr = Result.Success;
            // Opens the system popup search; the chosen row comes back through
            // OnProblemPopupClosed.
            hr += SystemPopupSearch(OnProblemPopupClosed);

            return hr;
        }


        public Result OnProblemPopupClosed(params object[] parameters)
        {
            Result hr = Result.Success;
            if (parameters != null && parameters.Length > 0)
            {
                // Only a GridState result with at least one selected row is used, and only its
                // first selected row; any other result leaves the problem unchanged.
                if (parameters[0] is GridState)
                {
                    GridState gridState = (GridState)parameters[0];

                    if (gridState.SelectedRows.Count > 0)
                    {
                        // The Code column of the first selected row is copied onto the incident's
                        // problem and the problem is loaded; an empty code leaves the problem
                        // untouched.
                        string newText = gridState.SelectedRows[0].Cells.GetByInternalColumnID("Code").Value.ToString();

                        IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
                        if (newText.Length > 0)
                        {
                            theInc.Problem.Code = newText;
                            hr += theInc.Problem.Load();
                        }
                    }
                }

            }
            return hr;
        }

        public Result ProblemChanged()
        {
            Result hr = Result.Success;
            string txtProblem;

            // The text is read only to test whether it is empty; it is not copied here, and
            // Problem.Load runs on whatever the incident's Problem component already holds.
            txtProblem = (String)GetControlValueContaining("enIncProblem");
            IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
            if (txtProblem.Length > 0)
            {
                hr += theInc.Problem.Load();
            }
            return hr;
        }

        #endregion

		#region "New Incident Type Section"
		public Result BackFromIncidentTypePopup(params object[] info)
		{
			Result hr = Result.Success;
			if (info != null && info.Length > 0)
			{
				if (info[0] is GridState)
				{
					GridState gridState = info[0] as GridState;
					// The selected key is taken as the incident type code; it is written to the
					// type box, and the first selected row's Description goes to the description
					// label.
					if(gridState.SelectedKey != null)
                    {
 						string selected = gridState.SelectedKey.ToString();
						this.SetControlValueContaining("ebIncidentType", selected);
						this.SetControlValueContaining("lbIncidentTypeDesc", gridState.SelectedRows[0].Cells.GetByInternalColumnID("Description").Value);
					
						IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
						
						theInc.IncidentType.IncidentCode = selected;
						// Unlike OnIncidentTypeChange, the workflow comparison below runs without
						// checking the type key or whether the load found data.
						hr += theInc.IncidentType.Load();

						//WorkFlow Set Ups
				IncWorkFlowConfig MyConfig = new IncWorkFlowConfig();
				hr += MyConfig.Load(ServerApplication.SysConfig.ApplicationPath);
				
				string WorkFlowOption;
				hr += GetWorkFlowItemString("Location", MyConfig, out WorkFlowOption);
				// Same comparison as in OnIncidentTypeChange: the first page is shown again only
				// if the Location option for the new type differs from the one last applied.
				if (WorkFlowOption != m_LastLocationConstraint)
				{
					hr += this.SetViewPage(Welririx.Core.Utilities.UrlCombine(PagePath, m_csDefaultPage));
                }
						
					}
				}
			}
			return hr;
		}
		#endregion

		#region "Create Incident Save Rule"
        /// <summary>
        /// Returns to the first page without changing the incident; its components stay in
        /// CompList, so values already entered remain.
        /// </summary>
        public void OnCreateIncidentPrevClick()
        {
            Result hr = Result.Success;

            IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
                
            string strNextPage = m_csDefaultPage;
            this.SaveStateValue("CurrentPage", strNextPage);

            SetViewPage(Welririx.Core.Utilities.UrlCombine(PagePath, strNextPage));
        }

		 /// <summary>
		/// Save at the second page.. 
		/// </summary>
		/// <returns></returns>
		public Result CreateIncidentSaveRule()
		{
			Result hr = Result.Success;
            
            // Saving needs valid page controls and child applets whose Result is both successful
            // and of Success severity, so a result that is successful but of another severity also
            // stops the save.
            if ( ValidatePageControls() )
            {
                 hr = ValidateChildApplets();
                // FromChildApplets copies child applet values into the components before the
                // workflow check, so required assets, persons, vehicles and location are checked
                // against the latest values.
                if ( hr.IsSuccess && hr.Severity == ResultSeverity.Success)
                {

                FromChildApplets();

                //Check WorkFlow Items before save..
                bool valid;
				// valid comes back false when any "Required" workflow item is empty; a message box
				// has then already listed every missing item, and nothing is written.
				hr += CheckWorkFlowItems_OnSave(out valid);

                IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
                if (theInc != null)
                {
                    if (valid && hr.IsSuccess)
                    {
						// Begin, commit and rollback all use the name "CreateInc", so they refer
						// to the same transaction on the incident's provider.
						hr += theInc.GetProvider().BeginTransaction("CreateInc");
						
						if (hr.IsSuccess)
						{
							// Recursive processing is switched on before Add so that the Add can
							// process the incident's collections.
							theInc.ProcessCollectionsRecursively = true;
							hr += theInc.Add();
							if (hr.IsSuccess)
							{
                               // If the commit fails the transaction is rolled back, and the
                               // failure stays in hr, which keeps the page from moving to the
                               // summary.
                               hr += theInc.GetProvider().Commit("CreateInc"); 
                               if (hr.HasFailed)
                                   hr += theInc.GetProvider().Rollback("CreateInc");

                                // The service request link is added after the commit, so it is not
                                // part of the CreateInc transaction; it needs a number above 1 in
                                // state and uses the IncidentKey held by the incident after Add.
                                object oSRNum = this.GetStateValue("ServiceRequestNumber");
                                if (oSRNum != null)
                                {
                                    int intSrNum = Welririx.Core.Converter.CastToInt(oSRNum);
                                    if (intSrNum > 1)
                                    {
                                        IIncidentServiceRequest oIncSR = (IIncidentServiceRequest)NewComponent("Welririx.CRM.IncidentServiceRequest", CurrentUser);
                                        if (oIncSR != null)
                                        {
   
                                            oIncSR.ServiceRequest.ServiceRequestNumber = intSrNum;
                                            oIncSR.Incident.IncidentKey = theInc.IncidentKey;


                                            hr += oIncSR.Add();
                                        }
                                    }
                                }

								// Only a fully successful save moves to PostSubmitInc.aspx, where
								// InitialLoad builds the summary text.
								if (hr.IsSuccess)
								{
                                    this.SaveStateValue("CurrentPage", "PostSubmitInc.aspx");

                                    hr += SetViewPage(Welririx.Core.Utilities.UrlCombine(PagePath, "PostSubmitInc.aspx"));
								}
							}
							else
							{
								// When Add fails, a localized message is shown and the transaction
								// is rolled back; CurrentPage stays on the second page.
								string strCaption = LoadLocalString("IncidentCreationFailed");
								OpenMessageBox(strCaption);
								hr += theInc.GetProvider().Rollback("CreateInc");
							}
						}
                    }            
                }
				
			}
            }

            return hr;
		}

		private Result GetSummaryString(out string sTemp)
		{
			Result hr = Result.Success;
			sTemp = "";
			// The localized text is used as a String.Format pattern filled in order with the type
			// code, status code, "code - description" problem text and address text, so its
			// placeholders 0 to 3 map to those four values.
			string strBase = LoadLocalString("PostSubmitInformation");

			string sIncType = "";
			string sProb = "";
			string sAdd = "";
			string sStatus = "";

			IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);

			if (theInc != null)
			{
				// hr is assigned rather than accumulated at each call, so the check below sees
				// only the result of the last call that ran.
				hr = theInc.Load();
				sStatus = theInc.Status.Code;
				// The address is loaded and formatted only when its key is above 1; otherwise the
				// address part of the summary is an empty string.
				if (theInc.Address.AddressKey > 1)
				{
					hr = theInc.Address.LoadByKey();
					hr = theInc.Address.AsString(ref sAdd);			
				}
				sIncType = theInc.IncidentType.IncidentCode;
				sProb = theInc.Problem.Code + " - " + theInc.Problem.Description;
				if (hr.IsSuccess && hr.IsSuccess)
				{
					// e.g. type code "A", status "B", problem "C" with description "D" and no
					// address give the pattern's slots "A", "B", "C - D" and "".
					sTemp = String.Format(strBase, sIncType, sStatus, sProb, sAdd);
				}
			}

			return hr;
		}

		private string GetControlName(string sName)
		{
			string sFindThisGrid = "";			
			// Scans the keys of VContext.ControlValues and returns the first one, in enumeration
			// order, that ends with sName, or an empty string if none does;
			// ReloadEventEntryCollection uses it to find the full key of the events grid.
			IDictionaryEnumerator idetemp = VContext.ControlValues.GetEnumerator();
			if (idetemp != null)
			{
				while  (idetemp.MoveNext())
				{
					if (idetemp.Key.ToString().EndsWith(sName))
					{
						sFindThisGrid = idetemp.Key.ToString();
						break;
					}
				}
			}
			return sFindThisGrid;
		}

        private Result CheckDetailPages()
        {
            Result hr = Result.Success;

            IIncident incNew;
            incNew = (IIncident)CompList.GetByID(bo_Inc);

            ArrayList detls = new ArrayList();
            AgencyPageExtensionColl coll = null;
            bool foundExt = false;
            bool always = false;
            ArrayList alCustomPages = new ArrayList();
            // Each detail type of the incident type is shown when AlwaysShown contains "Y";
            // otherwise a condition handler with a key above 1 is invoked with the incident, and
            // only a bool true result shows it. A null or non-bool result leaves it hidden.
            if (incNew.IncidentType.IncidentTypesDtlFK.Count > 0)
            {
                foreach (IIncidentDetailType det in incNew.IncidentType.IncidentTypesDtlFK)
                {
                    always = false;

                    object bResult = null;  

                    // Because Contains is used, any AlwaysShown value containing "Y" counts as
                    // always shown.
                    if (det.AlwaysShown.Contains("Y"))
                    {
                        always = true;
                    }
                    else if (det.AddOnConditionFormula.HandlerKey > 1)
                    {
                        // The handler writes its answer into bResult through the ref argument; hr
                        // accumulates the invoke result and decides, with the type test, whether
                        // the answer is used.
                        hr += ServerApplication.InvokeSpecificEvent(det.AddOnConditionFormula.HandlerKey, CurrentUser, ref bResult, new object[] { incNew });

                        if (hr.IsSuccess
                            && bResult != null && bResult.GetType() == typeof(bool))
                        {
                            always = (bool)bResult;
                        }
                    }

 
                    if (always)
                    {
                        // Dates equal to the null default are ignored; otherwise only the date
                        // parts are compared, so a detail whose EffectiveDate is tomorrow is
                        // skipped, while one whose ExpireDate is today is still shown.
                        if (det.EffectiveDate != Welririx.Core.Business.NullDefault.DateTimeDefault)
                            {
                                DateTime DtEffective = det.EffectiveDate;

                                if (DtEffective.Date > ServerApplication.GetDateNow().Date)
                                {

                                continue;
                                }

                            }

                            if (det.ExpireDate != Welririx.Core.Business.NullDefault.DateTimeDefault)
                            {
                                DateTime dtExpire = det.ExpireDate;

                                if (dtExpire.Date < ServerApplication.GetDateNow().Date)
                                {

                                continue;
                                }
                            }

                        // Only a shown detail with a non-empty ClassName adds a page; such names
                        // are collected and turned into extension pages below.
                        if (det.ClassName != "")
                        {
                            alCustomPages.Add(det.ClassName);
                            foundExt = true;
                        }
                    }
                }


                if (foundExt)
                {
                    // The extension collection is built from all the collected class names at
                    // once; each extension gets the incident as its ParentComponent before it is
                    // added to the gbAgency group box of the second page.
                    hr = ServerApplication.GetPageExtensionCollection(alCustomPages, out coll);
                    if (coll != null)
                    {
                        foreach (AgencyPageExtension ext in coll)
                        {
                            ext.ParentComponent = incNew;
                        }
                        // Extensions are added to the page only when the collection holds at least
                        // one; hr is assigned, so this result replaces the ones accumulated in the
                        // loop above.
                        if (coll.List.Count > 0)
                        {
                            GroupBox gbAgency = (GroupBox)FindControl("gbAgency");
                            hr = ServerControlUtils.AddPageExtensionCollection(coll, m_csSecondPage, gbAgency);

                        }
                    }
                }
            }
            return hr;
        }

		public Result RestartProcesswithSameIncType() 
		{
			Result hr = Result.Success;
			// Child applets are cancelled first; only if that succeeds is the incident replaced.
			IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
			hr = CancelChildApplets();
			if (hr.IsSuccess)
			{
				// Want to keep the incident type for the 2nd go around
				string sIncTypeCd = theInc.IncidentType.IncidentCode;
				// The type code is read before the old incident is removed, then a fresh incident
				// with AutoLoad off is registered under the same ID and its type is reloaded from
				// that code.
				CompList.Remove(theInc,bo_Inc);
				theInc = (IIncident)NewComponent("Welririx.Incident.Incident");
				theInc.AutoLoad = false;
				CompList.Add(theInc, bo_Inc);
  
                theInc.IncidentType.IncidentCode = sIncTypeCd;
                hr += theInc.IncidentType.Load();

				
				theInc.ProcessCollectionsRecursively = true;

				// The first page is shown only when the page controls validate, and CurrentPage is
				// updated only when showing it succeeded.
				if (this.ValidatePageControls())
				{
                    hr = this.SetViewPage(Welririx.Core.Utilities.UrlCombine(PagePath, m_csDefaultPage));
					if(hr.IsSuccess)
					{
						this.SaveStateValue("CurrentPage", m_csDefaultPage);
					}
				}
			}
			return hr;
		}



        public Result RestartProcess()
        {
            Result hr = Result.Success;

            // SetDefaultValues registers the sub-component set again, then the child applets are
            // cancelled, then InitView shows the first page in place; each step runs only if the
            // one before succeeded.
            hr = SetDefaultValues();
            if (hr.IsSuccess)
            {
                hr = CancelChildApplets();
                if (hr.IsSuccess)
                {
                    hr = InitView();   
                }
            }

            return hr;
        }
		#endregion
		
		#region "Open Apps"
		/// <summary>
		/// Open The Incvue Applet with selected incident
		/// </summary>
		/// <returns></returns>
		public Result OpenInfoviewer()
		{
			Result hr = Result.Success;
			// Without an incident this returns Success and opens nothing; otherwise the viewer
			// gets the incident key and no close callback.
			IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
			if (theInc == null)
			{
				return hr;
			}
            hr = CallChildApplet("Welririx.Incident.IncidentViewerApplet", null, theInc.IncidentKey);
			return hr;
		}
		#endregion 

        #region "WorkFlow Section"
				
        // This method verifies the following.. Assets, Locations, Vehicle Details, and Persons.
        private Result CheckWorkFlowItems_OnSave( out bool valid)
        {
            Result hr = Result.Success;

            // valid starts true and is set false by any "Required" option whose data is empty;
            // each failure appends its localized text and a blank line, so all failures appear in
            // one message box.
            valid = true;

            string WorkFlowOption;
            string ErrorMessage ="";

			IncWorkFlowConfig MyConfig = new IncWorkFlowConfig();
			IIncident incNew;
			incNew = (IIncident)CompList.GetByID(bo_Inc);

			hr += MyConfig.Load(ServerApplication.SysConfig.ApplicationPath);
			
			//Asset
			hr += GetWorkFlowItemString("Assets", MyConfig, out WorkFlowOption);
			// e.g. Assets set to "CreateAssetRequired" with an empty asset collection and Location
			// set to "CreateLocationRequired" with address key 1 give two messages and valid
			// false.
			if (WorkFlowOption == "CreateAssetRequired")
			{
				if (incNew.IncidentsIncAsset.Count == 0)
				{
					ErrorMessage = ErrorMessage + LoadLocalString("AssetRequired");
					ErrorMessage = ErrorMessage + "\n\n";
					valid = false;
				}			
			}

			//Persons
			hr += GetWorkFlowItemString("Persons", MyConfig, out WorkFlowOption);
			if (WorkFlowOption == "CreatePersonsRequired")
			{
				if (incNew.PersonIncKey.Count == 0)
				{
					ErrorMessage = ErrorMessage + LoadLocalString("PersonsRequired");
					ErrorMessage = ErrorMessage + "\n\n";
					valid = false;
				}	
			}

			//Vehicle Details
			hr += GetWorkFlowItemString("VehicleDetails", MyConfig, out WorkFlowOption);
			if (WorkFlowOption == "CreateVehicleDetailRequired")
			{
				if (incNew.VehiclesIncKey.Count == 0)
				{
					ErrorMessage = ErrorMessage + LoadLocalString("VehicleDetailRequired");
					ErrorMessage = ErrorMessage + "\n\n";
					valid = false;
				}	
			}

			///Locations
			hr += GetWorkFlowItemString("Location", MyConfig, out WorkFlowOption);
			if (WorkFlowOption == "CreateLocationRequired")
			{
				if (incNew.Address.AddressKey < 2)
				{
					ErrorMessage = ErrorMessage + LoadLocalString("LocationRequired");
					ErrorMessage = ErrorMessage + "\n\n";
					valid = false;
				}	
			}
			
			// The message box is opened only when at least one required item failed; hr still
			// carries the config and constraint load results.
			if(!valid)
			{
				hr += OpenMessageBox(ErrorMessage);
			}
            return hr;
        }


		// This will be main method to verify the workflow items for the user.
		// Stop out their access when flagged.
		private Result CheckWorkFlowItems_OnLoad()
		{
            Result hr = Result.Success;

			// The config is loaded once and shared by all five items; if the load fails none of
			// the item rules are applied.
			IncWorkFlowConfig MyConfig = new IncWorkFlowConfig();
			hr += MyConfig.Load(ServerApplication.SysConfig.ApplicationPath);

			if(hr.IsSuccess)
			{
				hr += CheckWorkFlowItem("Assets", MyConfig);			
				hr += CheckWorkFlowItem("Persons", MyConfig);
				hr += CheckWorkFlowItem("Location", MyConfig);
				hr += CheckWorkFlowItem("VehicleDetails", MyConfig);
				hr += CheckWorkFlowItem("Comments", MyConfig);
			}
			return hr;
		}


		private Result CheckWorkFlowItem(string WorkFlowItem)
		{
			// Loads the config on each call; the first-page branch of InitialLoad uses it for the
			// Location item only.
			Result hr = Result.Success;
			IncWorkFlowConfig MyConfig = new IncWorkFlowConfig();
			hr += MyConfig.Load(ServerApplication.SysConfig.ApplicationPath);

			hr += CheckWorkFlowItem(WorkFlowItem, MyConfig);
			return hr;
		}

        private Result CheckWorkFlowItem(string WorkFlowItem, IncWorkFlowConfig myConfig)
        {
			Result hr = Result.Success;

			// Only these five item names are acted on; any other name returns Success without
			// loading a constraint or changing a control.
			if ((WorkFlowItem == "Assets") || (WorkFlowItem == "Persons") ||(WorkFlowItem == "Location")
				|| (WorkFlowItem == "VehicleDetails")|| (WorkFlowItem == "Comments"))
			{
				string WorkFlowOption;
				hr += GetWorkFlowItemString(WorkFlowItem, myConfig, out WorkFlowOption);
 
				switch (WorkFlowItem)
				{
					case "Assets":
						hr += CheckWorkFlowItem_Assets(WorkFlowOption);
						break;
					case "Persons":
						hr += CheckWorkFlowItem_Person(WorkFlowOption);
						break;
					case "Location":
						hr += CheckWorkFlowItem_Location(WorkFlowOption);
						// The Location option just applied is recorded so that SaveStateSettings
						// keeps it and the incident type handlers can compare a newly chosen type
						// against it.
						m_LastLocationConstraint = WorkFlowOption;
						break;
					case "VehicleDetails":
						hr += CheckWorkFlowItem_VehicleDetails(WorkFlowOption);
						break;
					case "Comments":
						hr += CheckWorkFlowItem_Comments(WorkFlowOption);
						break;
				}
			}
			return hr;
		}
      
		//Title=Assets
		private Result CheckWorkFlowItem_Assets(string WorkFlowOption)
		{
			Result hr = Result.Success;

			
			// "NotPresent" disables and hides the assets grid, "DisplayOnly" disables it but keeps
			// it visible; any other option, or a page without the grid, leaves it unchanged.
			if ((WorkFlowOption == "CreateAssetNotPresent") ||  (WorkFlowOption == "CreateAssetDisplayOnly"))
			{
				Welririx.UI.Web.Controls.Grid gAssetsGrid = (Welririx.UI.Web.Controls.Grid)FindControl("gAssetsGrid");
				if(gAssetsGrid != null)
				{ 
					gAssetsGrid.Enabled = false;
                	gAssetsGrid.Visible = (WorkFlowOption == "CreateAssetDisplayOnly");
				}
			}
			return hr;
		}
       
		//Title=Persons
		private Result CheckWorkFlowItem_Person(string WorkFlowOption)
		{
			Result hr = Result.Success;
			// The grid is looked up before the option is tested; "NotPresent" disables and hides
			// it, "DisplayOnly" only disables it, and other options leave it as it is.
			Welririx.UI.Web.Controls.Grid gPersonsGrid = (Welririx.UI.Web.Controls.Grid)FindControl("gPersonsGrid");
			
			if ((WorkFlowOption == "CreatePersonsNotPresent"))
			{
				if(gPersonsGrid != null)
				{ 
					gPersonsGrid.Enabled = false;
                	gPersonsGrid.Visible = false;
				}
			}
			else if ((WorkFlowOption == "CreatePersonsDisplayOnly"))
            {
				if(gPersonsGrid != null)
				{ 
					gPersonsGrid.Enabled = false;
				}
            }
            return hr;
		}

		//Title=Location
		private Result CheckWorkFlowItem_Location(string WorkFlowOption)
		{
			Result hr = Result.Success;
			// The location group box is restricted through its access IDs rather than Enabled or
			// Visible: "DisplayOnly" sets the write access ID and "NotPresent" sets the read
			// access ID.
			Welririx.UI.Web.Controls.GroupBox gbLocation = (Welririx.UI.Web.Controls.GroupBox)FindControl("gbLocation");

			if (gbLocation != null)
			{
				if (WorkFlowOption == "CreateLocationDisplayOnly") 
				{
					gbLocation.WriteAccessID = 1;
				}
				else if (WorkFlowOption == "CreateLocationNotPresent")
				{
					gbLocation.ReadAccessID = 1;
				}
			}
			return hr;
		}

		//Title=VehicleDetails
		private Result CheckWorkFlowItem_VehicleDetails(string WorkFlowOption)
		{
			Result hr = Result.Success;
			// Same pattern as persons: "NotPresent" disables and hides the vehicles grid,
			// "DisplayOnly" only disables it.
			Welririx.UI.Web.Controls.Grid gVehiclesGrid= (Welririx.UI.Web.Controls.Grid)FindControl("gVehiclesGrid");
			if (WorkFlowOption == "CreateVehicleDetailNotPresent")
			{
				if(gVehiclesGrid != null)
				{ 
					gVehiclesGrid.Enabled = false;
                	gVehiclesGrid.Visible = false;
				}
			}
			else if (WorkFlowOption == "CreateVehicleDetailDisplayOnly")
			{
				if(gVehiclesGrid != null)
				{ 
					gVehiclesGrid.Enabled = false;
				}
			}
			return hr;
		}
       
		//Title=Comments
		private Result CheckWorkFlowItem_Comments(string WorkFlowOption)
		{
			Result hr = Result.Success;

			// Both options are handled the same way: the comments editor is disabled and not
			// editable while disabled, and its group box is disabled, not maximized and shown
			// without a header.
			if ((WorkFlowOption == "CreateCommentsNotPresent") ||  (WorkFlowOption == "CreateCommentsDisplayOnly"))
			{
				Welririx.UI.Web.Controls.HTMLComments HTMLComments = (Welririx.UI.Web.Controls.HTMLComments)FindControl("HTMLComments");
				if(HTMLComments != null)
				{ 
					HTMLComments.Enabled = false;
                	HTMLComments.DisabledCanEdit = false;
				}
				Welririx.UI.Web.Controls.GroupBox gbComments = (Welririx.UI.Web.Controls.GroupBox)FindControl("gbComments");
				if(gbComments != null)
				{ 
					gbComments.Enabled = false;
					gbComments.StartMaximized = false;
					gbComments.HasHeader = false;
				}
			}

			return hr;
		}
       
		private Result GetWorkFlowItemString(string WorkFlowItem, IncWorkFlowConfig MyConfig, out string WorkFlowOption)
		{
			Result hr = Result.Success;
			WorkFlowOption = "";
			
			IIncident incNew;
			incNew = (IIncident)CompList.GetByID(bo_Inc);

			// The constraint is keyed by the incident's current type key and the item name; when
			// its LoadByID succeeds and finds data, its CreateOption is the option.
			IIncidentConstraint tmpIncInfo = (IIncidentConstraint)NewComponent("Welririx.Incident.IncidentConstraint");
			(tmpIncInfo.IncidentType).IncidentTypeKey = incNew.IncidentType.IncidentTypeKey;
			tmpIncInfo.WorkFlowItem = WorkFlowItem;

			hr += tmpIncInfo.LoadByID();

			// When the load fails or finds no row, the option falls back to the config's create
			// default, but hr still carries the load result to the caller.
			if ((hr.IsSuccess) && !(hr.IsNoDataFound))
			{
				WorkFlowOption = tmpIncInfo.CreateOption;
			}
			else
			{
				WorkFlowOption = GetDefaultString(MyConfig, WorkFlowItem, true);
			}
			return hr;
		}

        public string GetDefaultString(IncWorkFlowConfig MyConfig, string WFItem, bool Create)
        {
            Result hr = Result.Success;

            int i = 0;
            string WorkFlowOption = "";
            // Walks the config items from index 0 and stops at the first whose ID equals WFItem;
            // Create picks DefaultCreate, otherwise DefaultEdit. The break ends the loop on that
            // match even if the default converts to an empty string.
            while (WorkFlowOption == "")
            {
             IncWorkFlowItem tmpWorkFlowItem;
                tmpWorkFlowItem = (IncWorkFlowItem)MyConfig.Items[i];
                if (tmpWorkFlowItem.ID == WFItem)
                {
                    if (Create)
                    {
                        WorkFlowOption = tmpWorkFlowItem.DefaultCreate.ToString();
                    }
                    else
                    {
                        WorkFlowOption = tmpWorkFlowItem.DefaultEdit.ToString();
                    }
                    break;
                }
                i++;
            }
            return WorkFlowOption;
        }
        #endregion
		
		#region "Populate Incident"
		////////////////////////////////////
		/// Populate the passed in Incident from the passed SR
		///
		/// Inputs: oSR - Service Request
		/// Returns: Success
		///
		public Result PopulateIncidentFromSR(IServiceRequest oSR)
		{
			Result hr = Result.Success;
			IIncident oInc;

			oInc = (IIncident)CompList.GetByID(bo_Inc);
			
			if (oInc != null)
			{
				// Only values present on the request are copied: an address key above 1, non-empty
				// location and non-empty comments; anything else keeps the incident's current
				// value, and nothing is copied without an incident.
				if (oSR.Address.AddressKey > 1)
				{
					oInc.Address.AddressKey =  oSR.Address.AddressKey;
				}
				
				if (oSR.Location.Length > 0)
				{
					oInc.Location =oSR.Location;
				}
				if (oSR.Comments.Length > 0)
				{
					oInc.Comments = oSR.Comments;	
				}
			}
			return hr;
		}
		#endregion

		#region Assets
		/// <summary>
        /// Calls the generic asset entry applet to add a new incident asset
        /// </summary>
        /// <returns></returns>
		public Result AddIncAsset()
		{
			Result hr = Result.Success;

			IIncident ai = (IIncident)CompList.GetByID(bo_Inc);
			// A fresh asset component is linked to the incident's current key and handed to the
			// entry applet; the registered bo_IncAsset component is not used here, and the result
			// is added in OnAddAssetClosed.
			IIncidentAsset incAsset = (IIncidentAsset)NewComponent("Welririx.Incident.IncidentAsset");
			incAsset.Incident.IncidentKey = ai.IncidentKey;
            
			hr = CallChildApplet("Welririx.Incident.AssetEntryApplet", 
				new Welririx.UI.Web.Events.EventDelegate(this.OnAddAssetClosed),
				incAsset);

			return hr;
		}

        /// <summary>
        /// Updates the selected incident asset if it exsits in the database
        /// </summary>
        /// <param name="Keys">Asset Key</param>
        /// <returns></returns>
		public Result UpdateIncAsset(params object[] Keys)
		{
			Result hr = Result.Success;

			if (Keys != null && Keys.Length > 0)
			{
				// The existing row is found in the incident's in-memory asset collection by the
				// first key only, and the applet is opened only if FindByKey succeeds; its close
				// callback only refreshes the grid.
				IIncidentAsset incAsset = (IIncidentAsset)ServerApplication.NewComponent("Welririx.Incident.IncidentAsset", null, CurrentUser);
				IIncident ai = (IIncident)CompList.GetByID(bo_Inc);
				IComponent Comp;
				hr = ai.IncidentsIncAsset.FindByKey(Keys[0], out Comp);
				if(hr.IsSuccess)
				{
					hr = this.CallChildApplet("Welririx.Incident.AssetEntryApplet", 
						new Welririx.UI.Web.Events.EventDelegate(this.OnUpdateAssetClosed),
						Comp);
				}
			}
			return hr;
		}
		#endregion

		#region "Persons"
        /// <summary>
        /// Calls the generic person entry applet to add a new incident person
        /// </summary>
        /// <returns></returns>
		public Result AddIncPerson()
		{
			Result hr = Result.Success;

			IIncident ai = (IIncident)CompList.GetByID(bo_Inc);
			// Unlike AddIncAsset, this reuses the person component registered under bo_IncPerson,
			// setting its incident key before handing it to the entry applet.
			IIncidentPersons incPerson = (IIncidentPersons)CompList.GetByID(bo_IncPerson);
			incPerson.Incident.IncidentKey = ai.IncidentKey;

			hr = CallChildApplet("Welririx.Incident.PersonEntryApplet", 
				new Welririx.UI.Web.Events.EventDelegate(this.OnAddPersonClosed),
				incPerson);

			return hr;
		}
        /// <summary>
        /// Updates the selected incident person if it exsits in the database
        /// </summary>
        /// <param name="Keys">Incident Person Key</param>
        /// <returns></returns>
		public Result UpdateIncPerson(params object[] Keys)
		{
			Result hr = Result.Success;

			if (Keys != null && Keys.Length > 0)
			{
				IIncident ai = (IIncident)CompList.GetByID(bo_Inc);
				IComponent Comp;
				// The row is found in PersonIncKey by the first key; the entry applet opens only
				// if FindByKey succeeds, and its close callback only refreshes the persons grid.
				hr += ai.PersonIncKey.FindByKey(Keys[0], out Comp);
				if(hr.IsSuccess)
				{
					hr = this.CallChildApplet("Welririx.Incident.PersonEntryApplet", 
						new Welririx.UI.Web.Events.EventDelegate(this.OnUpdatePersonClosed),
						Comp);
				}
			}
			return hr;
		}
		#endregion

		/// <summary>
		/// Reload the incident Event Collection
		/// </summary>
		/// <param name="Val"></param>
		/// <returns></returns>
		public Result ReloadEventCollection(params object[] Val)
		{
			Result hr = Result.Success;
			// Ignores its arguments so it can serve as an EventDelegate callback, and returns the
			// result of ReloadEventEntryCollection.
			hr = ReloadEventEntryCollection();

			return hr;
		}

		/// <summary>
		/// Call-back when asset applet has been closed
		/// </summary>
		/// <param name="Val"></param>
		/// <returns></returns>
		public Result OnAddAssetClosed(params object[] Val)
		{
			Result hr = Result.Success;
			
			// Only an IIncidentAsset as the first value is added; any other return value only
			// refreshes the grid.
			if(Val.Length > 0 && Val[0] is IIncidentAsset)
			{
                IIncidentAsset newInfo = Val[0] as IIncidentAsset;
				// Post-increment hands out the current counter, e.g. the first added asset gets 2
				// and the counter becomes 3, so rows stay distinct until the save assigns real
				// keys.
				newInfo.IncidentAssetKey = m_IncidentAssetKey++;
				
                IIncident ai =(IIncident)CompList.GetByID(bo_Inc);
				hr += ai.IncidentsIncAsset.Add(newInfo);
			}
			// The grid is refreshed in every case so that it shows the collection as it now
			// stands.
			hr += RefreshAssetGrid();

			return hr;
		}

		/// <summary>
		/// Call-back when the update asset applet has been closed
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result OnUpdateAssetClosed(params object[] val)
		{
			Result hr = Result.Success;
			hr += RefreshAssetGrid();
            return hr;
		}

		/// <summary>
		/// Call-back event when incident person applet has been closed
		/// </summary>
		/// <param name="Val"></param>
		/// <returns></returns>
		public Result OnAddPersonClosed(params object[] Val)
		{
			Result hr = Result.Success;

			// Only an IIncidentPersons as the first value is added, with the next temporary key;
			// e.g. with the counter at 2 it gets 2 and the counter becomes 3.
			if(Val.Length > 0 && Val[0] is IIncidentPersons)
			{
				IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
				IIncidentPersons incPersons = (IIncidentPersons)Val[0];
				incPersons.IncidentPersonsKey = m_IncidentPersonKey++;
				hr += theInc.PersonIncKey.Add(incPersons);
			}
			// The persons grid is refreshed through its GridState whenever one is found on the
			// page, whether or not a person was added.
			GridState gsPersons = (GridState)GetControlValueContaining("gPersonsGrid");
			if(gsPersons != null)
			{
				hr += gsPersons.Refresh(true);
			}				
			return hr;
		}

		/// <summary>
		/// Call-Back when incident person applet has been closed for an update
		/// </summary>
		/// <param name="Val"></param>
		/// <returns></returns>
		public Result OnUpdatePersonClosed(params object[] Val)
		{
			Result hr = Result.Success;
			// The edit happens in the child applet, so closing only refreshes the persons grid.
			GridState gsPersons = (GridState)GetControlValueContaining("gPersonsGrid");
			if(gsPersons != null)
			{
				hr += gsPersons.Refresh(true);
			}
            return hr;
		}
		#region "Events"

        /// <summary>
        /// Reload the incident event collection if and incidentKey is avalible in state.  This needs to be run if an inc event
        /// object is added via it's own window
        /// </summary>
        /// <returns></returns>
		public Result ReloadEventEntryCollection()
		{
			Result hr = Result.Success;

			// Each step runs only if the previous one succeeded: clear the registered event
			// collection, reload it for the incident key in state, then refresh the grid.
			IIncidentEventCollection incEvents = (IIncidentEventCollection)CompList.GetByID(bo_IncEventCol);
			if (incEvents != null)
			{
				hr = incEvents.Clear();
				if (hr.IsSuccess)
				{
					// The direct int cast needs an int stored under "IncidentKey" in state.
					incEvents.Incident = (int)this.GetStateValue("IncidentKey");
					hr = incEvents.Load();
					if (hr.IsSuccess)
					{
					  	// The grid's full control key is found by its "gEventsGrid" suffix, and
					  	// the refresh is skipped when that key holds no GridState.
					  	string fullControl = GetControlName("gEventsGrid"); 
						GridState gsEvents = this.GetControlValue(fullControl) as GridState;
						if (gsEvents != null)
						{
							gsEvents.Refresh(true);
						}
					}
				}
			}
			return hr;
		}

		/// <summary>
		/// Calls a new event applet to add an Incident event
		/// </summary>
		/// <returns></returns>
		public Result RuleAddEvent()
		{
			Result hr = Result.Success;
			// The new event is attached to the current incident and carries its type key; the
			// popup reports back through ReturnFromEditEvent.
			IIncidentEvent incEvent = (IIncidentEvent)NewComponent("Welririx.Incident.IncidentEvent");
			IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);

			incEvent.Incident = theInc;
		    incEvent.Incident.IncidentType.IncidentTypeKey = theInc.IncidentType.IncidentTypeKey;

			hr += CallChildApplet("Welririx.Incident.IncidentEventPopupApplet",
				new Welririx.UI.Web.Events.EventDelegate(ReturnFromEditEvent), incEvent);	
			return hr;
		}

		/// <summary>
		/// Calls a new event applet to edit an Incident event
		/// </summary>
		/// <returns></returns>
		public Result RuleEditEvent(object parameter)
		{
			Result hr = Result.Success;

			// Only an int key is handled; it is looked up in the incident's EventIncKey
			// collection, and the popup opens only when an IIncidentEvent is found.
			if (parameter is int)
			{
				int key = (int)parameter;
				IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
				IComponent comp;
				hr += theInc.EventIncKey.FindByKey(key, out comp);
				if (comp is IIncidentEvent)
				{
					IIncidentEvent incEvent = (IIncidentEvent)comp;
					hr += CallChildApplet("Welririx.Incident.IncidentEventPopupApplet",
						new Welririx.UI.Web.Events.EventDelegate(ReturnFromEditEvent), incEvent);
				}
			}
			return hr;
		}

        /// <summary>
        /// Removes selected incident event
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
		public Result RuleDeleteEvent(object parameter)
		{
			Result hr = Result.Success;

			GridState gsEvents = (GridState)GetControlValueContaining("gEventsGrid");
			IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);

			// Only the first deleted key in the grid state is removed, and only from the in-memory
			// event collection.
			if (gsEvents != null && gsEvents.DeletedKeys.Count > 0)
			{
				int keyToRemove = Converter.CastToInt(gsEvents.DeletedKeys[0]);
				hr += theInc.EventIncKey.RemoveByKey(keyToRemove);
			} 
			return hr;
		}

		/// <summary>
		/// Call-Back from event applet for edit
		/// </summary>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public Result ReturnFromEditEvent(params object[] parameters)
		{
			Result hr = Result.Success;
			if(parameters != null && parameters.Length > 0)
			{
				// Acts only when the popup returns true as its first value; any other return
				// leaves the events untouched.
				if (parameters[0] is bool && (bool)parameters[0])
				{
					// The event is read from the "SV_CreateIncidentEvent" state entry rather than
					// from the callback arguments, and the incident key is set to 1 before the
					// event is attached to it.
					object savedState = this.GetStateValue("SV_CreateIncidentEvent");

					IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
					IIncidentEvent oEvent = (IIncidentEvent)savedState;
					theInc.IncidentKey = 1;
					oEvent.Incident = theInc;

					// An event with a key above 1 replaces its existing row by removing that key
					// and adding it again; any other gets the next temporary key, e.g. 2, leaving
					// the counter at 3.
					if (oEvent.IncidentEventKey > 1)
					{
						hr += theInc.EventIncKey.RemoveByKey(oEvent.IncidentEventKey);
						theInc.EventIncKey.Add(oEvent);	
					}
					else 
					{
						oEvent.IncidentEventKey = m_CurrentIncidentEventKey++;
						theInc.EventIncKey.Add(oEvent);	
					}
					
					GridState gsEvents = (GridState)GetControlValueContaining("gEventsGrid");
					if(gsEvents != null)
					{
						hr += gsEvents.Refresh(true);
					}
					// The state entry is cleared after use so that a later callback cannot attach
					// the same event again.
					this.ClearStateValue("SV_CreateIncidentEvent");
				}
			}
			return hr;
		}
		#endregion

		#region "Location"
        /// <summary>
        /// Call back function for when an address is selected from popup search
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
		public Result OnAddressPopupClosed(int key)
		{
			Result hr = Result.Success;

			return hr;
		}

		/// <summary>
        /// Call back function for when an address is selected from popup search
		/// </summary>
		/// <param name="SelectedComp"></param>
		/// <returns></returns>
		public Result SetLocation( IComponent SelectedComp)
		{
			Result hr = Result.Success;
			IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
			if  ((theInc != null) && (SelectedComp != null))
			{
				// The selected component's primary key is converted to int, then the first
				// matching type decides the field: address key, parcel key or property key; other
				// component types change nothing.
				int iKey = Converter.CastToInt(SelectedComp.PrimaryKey);
				// Because the tests run in this order, a component that is both an address and a
				// parcel or property is treated only as an address.
				if (SelectedComp is Welririx.Property.IAddress)
				{
					//the inc contains address
					//try and call the child address's set address method. BL Method only - paramater (Integer AddrKey) (pass ref)
					//Therefore, need to retrieve the key from the IAddress
					theInc.Address.AddressKey =iKey;

					// When an address full applet is open as a child, its OnAddrPopupClose is
					// called with the same key; the incident's address key is set either way.
					VisualDelegate addrFull = FindChild("Welririx.Property.AddressFullApplet");
					if (addrFull != null)
					{
						hr = CallChildApplet(addrFull, "OnAddrPopupClose", iKey);
					}
				}
				else if (SelectedComp is Welririx.Property.IParcel)
				{
					theInc.ParcelKey.ParcelKey = iKey;
				}
				else if (SelectedComp is Welririx.Property.IPropertyInformation)
				{
					theInc.PropertyKey.PropertyKey = iKey;
				}

			}
			return hr;
		}

		/// <summary>
		/// Incident locaton method when X and Y are passed in
		/// </summary>
		/// <param name="X"></param>
		/// <param name="Y"></param>
		/// <returns></returns>
		public Result SetLocationXY(double X, double Y)
		{
			Result hr = Result.Success;

			IIncident theInc = (IIncident)CompList.GetByID(bo_Inc);
			if (theInc != null)
			{
				// Stores the coordinates on the incident when one is registered and returns
				// Success in every case.
				theInc.XCoordinate = X;
				theInc.YCoordinate = Y;
			}

			return hr;
		}
		#endregion

		private Result RefreshAssetGrid()
		{
			Result hr = Result.Success;

			// The as cast skips the refresh when the assets grid control is missing or holds no
			// GridState.
			GridState gsGrid = this.GetControlValueContaining("gAssetsGrid") as GridState;
			if (gsGrid != null)
			{
				hr += gsGrid.Refresh(true);
			}

			return hr;
		}

		public Result OnSelectFromMapDrawer(ComponentList complist)
		{
			Result hr = Result.Success;

			// Each IBaseAsset in the selection becomes a new incident asset in a temporary list,
			// entries already in the incident are dropped, and the rest are added; e.g. selection
			// A, B, A with B already on the incident adds only A.
			IDictionaryEnumerator ide = (IDictionaryEnumerator)(complist.GetEnumerator());
			if (ide != null)
			{
				IIncident incNew = (IIncident)CompList.GetByID(bo_Inc);

				using (GenericCollection<IIncidentAsset> incAssets = new GenericCollection<IIncidentAsset>())
				{
					while (ide.MoveNext())
					{
						IBaseAsset asAsset = ide.Value as IBaseAsset;
						if (asAsset != null)
						{
							// Matching on the asset's primary key keeps an asset selected twice
							// from being added twice.
							IIncidentAsset incAsset = incAssets.FirstOrDefault(f => f.Asset.PrimaryKey.Equals(asAsset.PrimaryKey));

							if (incAsset == null) // new
							{
								incAsset = (IIncidentAsset)this.NewComponent("Welririx.Incident.IncidentAsset");

								if (asAsset.AssetType != null)
								{
									// The asset is loaded when its type is a null record or has
									// type 0, so that the AssetType copied below holds loaded
									// data.
									if (asAsset.AssetType.IsNullRec || asAsset.AssetType.AssetType == 0)
									{
										asAsset.Load();
									}
								}

								incAsset.Asset.AssetKey = asAsset.AssetKey;
								incAsset.AssetType = asAsset.AssetType;
								incAsset.Incident = incNew;

								incAssets.Add(incAsset);
							}
						}
					}

					//Remove from collection
					foreach (IIncidentAsset info in incNew.IncidentsIncAsset)
					{
						// Assets already on the incident, matched by asset primary key, are
						// removed from the temporary list so only new ones are added.
						var tempAssetInfo = incAssets.FirstOrDefault(f => f.Asset.PrimaryKey.Equals(info.Asset.PrimaryKey));
						if (tempAssetInfo != null)
							incAssets.Remove(tempAssetInfo);
					}

					//copy list into the original Incident colleciton!
					foreach (IIncidentAsset info in incAssets)
					{
						// The remaining entries are appended to the incident's collection, and the
						// grid is refreshed only if at least one was added.
						incNew.IncidentsIncAsset.Add(info);
					}

					if (incAssets.Count > 0)
					{
						RefreshAssetGrid();
					}
				}
			}
			return hr;
		}

		public Result OnRemoveFromMapDrawer(ComponentList complist)
		{
			Result hr = Result.Success;
			// Works per selected asset: matching incident assets are found by AssetKey, not
			// PrimaryKey as in OnSelectFromMapDrawer, and every row with that key is removed.
			IDictionaryEnumerator ide = (IDictionaryEnumerator)(complist.GetEnumerator());
			if (ide != null)
			{
				IIncident incNew = (IIncident)CompList.GetByID(bo_Inc);

				while (ide.MoveNext())
				{
					IBaseAsset asAsset = ide.Value as IBaseAsset;
					if (asAsset != null)
					{
						using (GenericCollection<IIncidentAsset> incAssets = new GenericCollection<IIncidentAsset>())
						{
							// Matches are collected first and removed in a second loop, so the
							// collection being enumerated is not changed during its own foreach.
							foreach (IIncidentAsset info in incNew.IncidentsIncAsset)
							{
								if (asAsset.AssetKey.Equals(info.Asset.AssetKey))
								{
									incAssets.Add(info);
								}
							}

							foreach (IIncidentAsset info in incAssets)
							{
								incNew.IncidentsIncAsset.Remove(info);
							}

							// The grid is refreshed once for each selected asset that had rows
							// removed.
							if (incAssets.Count > 0)
							{
								RefreshAssetGrid();
							}
						}
					}
				}
			}

			return hr;
		}
	}
}
