/*
 * Drives an incident viewer window. SetDefaultValues registers the incident and several related
 * collections in CompList under the bo_ IDs. InitView loads the incident by key, opens the page
 * and saves the key as the "IncidentKey" state value, which many later rules read back.
 * InitialLoad fills the Action button menu, applies the incident type's workflow constraints,
 * which remove tab pages or lock grids, and adds agency detail pages chosen by date range and
 * condition formula. The public methods are page rules or child-applet callbacks: each changes
 * linked records, then reloads the matching CompList collection and refreshes its grid.
 */
using System;
using System.Data;
using System.Collections;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.Core.Reporting;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

using Welririx.Property;

using Welririx.UI.Web;
using Welririx.UI.Web.Helpers;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.Incident;

using Welririx.AssetManagement;
using Welririx.WorkManagement;
using Welririx.CRM;
using Welririx.CDR;
using Cde = Welririx.CDR.CodeEnforcement;
using Welririx.PublicSafety;

namespace Welririx.Incident
{
	/// <summary>
	/// Keeps no instance fields: state between requests lives in the CompList components and in the
	/// "IncidentKey" state value, so every rule re-fetches what it needs.
	/// </summary>
	public class IncidentViewerApplet : InfoViewerApplet
	{
		#region consts
		/// <summary>
		/// Relative page path; PageUrl appends it to PagePath and InitView opens the result.
		/// </summary>
		const string m_csDefaultPage					= "/IncidentViewer.aspx";
		/// <summary>
		/// The bo_ strings are the IDs used to register and fetch components in CompList; code that
		/// fetches the license-dependent ones checks the result for null before use.
		/// </summary>
		const string bo_Incident						= "Incident";
		const string bo_IncidentColl					= "IncidentCollection";
		const string bo_WorkOrderCollection					= "WorkOrder";
		protected const string bo_WorkOrderIncidentCollection			= "WorkOrderIncident";
		protected const string bo_AssetInspectionCollection	= "AssetInspection";
		protected const string bo_AssetInspectionIncidentCollection	= "AssetInspectionIncident";
		protected const string bo_ApplicationIncidentCollection		= "ApplicationIncident";
		protected const string bo_CaseCollection				= "Case";
		protected const string bo_ServiceRequestIncidentCollection	= "IncidentServiceRequest";
		protected const string bo_ServiceRequestCollection			= "ServiceRequest";
		/// <summary>
		/// License names passed to CurrentUser.HasLicense; the CDR license is also checked with the
		/// literal "CDR" elsewhere in the class.
		/// </summary>
		const string m_licAssetInsp						= "Asset Management";
		const string m_licCDRCodeEnforcement			= "CDR Code Enforcement";
		/// <summary>
		/// Access-right paths; SetAccessActionButtonItems shows an Action menu item only when both
		/// the license and this right are held.
		/// </summary>
		const string m_accessPath_AddNewCase            = "Incident/Lookup Incident/Case/Open a Case";
		const string m_licWorkMgmt						= "Work Management";
		const string m_accessPath_AddNewWO				= "Incident/Lookup Incident/Work Order/Create";
		const string m_licCRM							= "Customer Service";
		const string m_accessPath_AddNewSR              = "Incident/Lookup Incident/Service Request/Create";
		const string m_licVehicle						= "Asset Fleet";
		/// <summary>
		/// Grid ID looked up by GetControlName, which matches control-value keys ending with this
		/// text.
		/// </summary>
		const string m_LinkedIncident_GridID			= "gdLinkedIncidents";
		const string m_ActionButtonID					= "btnAction";
		/// <summary>
		/// Action menu command IDs. Each is also the local-string key for its display text, and
		/// each pairs with one of the three ServerRule names below, which name public rule methods
		/// of this class.
		/// </summary>
		const string m_ActionCmdAddNewWO				= "ActionCmdAddNewWO";
		const string m_ActionCmdAddNewCase              = "ActionCmdAddNewCase";
		const string m_ActionCmdAddNewServReq			= "ActionCmdAddNewServReq";
		const string m_ServerRuleAddNewWO				= "OnAddWorkOrder";
		const string m_ServerRuleAddNewCase             = "OnAddCase";
		const string m_ServerRuleAddNewServReq			= "OnAddServiceRequest";
		#endregion

		/// <summary>
		/// Full URL of the viewer page, used by InitView when opening the window.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return Utilities.UrlCombine( new string[] { this.PagePath, m_csDefaultPage } );
			}
		}

		#region Overrides
		/// <summary>
		/// Registers components only after the base defaults succeed. The incident, incident
		/// collection and both service-request collections are added for every user; the other
		/// collections are added only when the user holds the matching license.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			result = base.SetDefaultValues();
			if (result.IsSuccess)
			{
				IIncident myIncident = (IIncident)this.NewComponent("Welririx.Incident.Incident");
				this.CompList.Add( myIncident, bo_Incident);
				IIncidentCollection myIncidentColl = (IIncidentCollection)this.NewComponent("Welririx.Incident.IncidentCollection");
				this.CompList.Add( myIncidentColl, bo_IncidentColl);

				// Service-request collections are registered without a license check, while the
				// rules that reload them check the Customer Service license first.
				this.CompList.Add( this.NewComponent("Welririx.CRM.ServiceRequestCollection",this.CurrentUser), bo_ServiceRequestCollection);
				this.CompList.Add( this.NewComponent("Welririx.CRM.IncidentServiceRequestCollection",this.CurrentUser), bo_ServiceRequestIncidentCollection);

				if (this.CurrentUser.HasLicense(m_licWorkMgmt))
				{
					this.CompList.Add( this.NewComponent("Welririx.WorkManagement.WorkOrderCollection",this.CurrentUser), bo_WorkOrderCollection);
				}

				if (this.CurrentUser.HasLicense(m_licAssetInsp))
				{
					this.CompList.Add( this.NewComponent("Welririx.AssetManagement.AssetInspectionCollection",this.CurrentUser), bo_AssetInspectionCollection);
				}

				if (this.CurrentUser.HasLicense("CDR"))
				{
					this.CompList.Add( this.NewComponent("Welririx.CDR.ApplicationIncidentLinkCollection",this.CurrentUser), bo_ApplicationIncidentCollection);
				}
				if (this.CurrentUser.HasLicense(m_licCDRCodeEnforcement))
				{
					this.CompList.Add( this.NewComponent("Welririx.CDR.CodeEnforcement.CaseCollection",this.CurrentUser), bo_CaseCollection);
				}
			}
			return result;
		}

		/// <summary>
		/// Delegates straight to the base; all viewer setup happens in the overload that takes an
		/// ID.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result = base.InitialLoad();

			return result;
		}

		/// <summary>
		/// Fetches the incident before the base load so it can be used in the tab rebuild below.
		/// Afterwards it patches the Action menu, queues the visibility commands, applies workflow
		/// constraints and, when ID is null, rebuilds the information tab and the agency detail
		/// pages.
		/// </summary>
		protected override Result InitialLoad(string ID)
		{
			Result result = Result.Success;

			IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);

			result = base.InitialLoad(ID);

			//modify the Add new Wo and Add NewCase command in context menu from front end
			Button btnAction = FindControl(m_ActionButtonID) as Button;
			// For each menu command defined without text or a server rule, this fills in the
			// missing value for the three known IDs. Any other ID that lacks either value is
			// hidden and disabled. A command that arrives with both values set is left untouched,
			// whatever its ID.
			if (btnAction != null)
			{
				foreach (MenuCommand menuCmd in btnAction.ContextMenu)
				{
					if (menuCmd.DisplayText.Length == 0)
					{
						switch (menuCmd.CommandId)
						{
							case m_ActionCmdAddNewWO:
								menuCmd.DisplayText = LoadLocalString(m_ActionCmdAddNewWO);
								break;
							case m_ActionCmdAddNewCase:
								menuCmd.DisplayText = LoadLocalString(m_ActionCmdAddNewCase);
								break;
							case m_ActionCmdAddNewServReq:
								menuCmd.DisplayText = LoadLocalString(m_ActionCmdAddNewServReq);
								break;
							default:
								menuCmd.Visible = false;
								menuCmd.Enabled = false;
								break;
						}
					}

					if (menuCmd.ServerRule.Length == 0)
					{
						switch (menuCmd.CommandId)
						{
							case m_ActionCmdAddNewWO:
								menuCmd.ServerRule = m_ServerRuleAddNewWO;
								break;
							case m_ActionCmdAddNewCase:
								menuCmd.ServerRule = m_ServerRuleAddNewCase;
								break;
							case m_ActionCmdAddNewServReq:
								menuCmd.ServerRule = m_ServerRuleAddNewServReq;
								break;
							default:
								menuCmd.Visible = false;
								menuCmd.Enabled = false;
								break;
						}
					}

				}
			}

			// Visibility commands are queued before the workflow checks; both add to the same
			// result.
			result += this.SetAccessActionButtonItems();

			result += CheckWorkFlowItems_OnLoad();

			#region Rebuild child archive applets

			// The tab pane is rebuilt only in this branch, so ReferenceValue is set to null here
			// and only tpgInformation gets content loaded now; the other pages are filled later
			// through SwapTabPaneRule.
			if (ID == null)
			{
				// rebuild tab pane
				TabPane tpnIncidentInfo = (TabPane)this.FindControl("tpnIncidentInfo");
				if (tpnIncidentInfo != null)
				{
					tpnIncidentInfo.ReferenceValue = ID;

					foreach (TabPage tpg in tpnIncidentInfo.Pages )
					{
						// Every page is given this applet's instance ID before its content is
						// loaded.
						tpg.AppletId = this.Context.InstanceId;
						switch (tpg.ID)
						{
							case "tpgInformation":	
                                result += tpg.LoadContent(this.PagePath + "/IncidentViewer_Info.ascx");
								// Fills the updated-by and last-updated boxes from a fresh load of
								// the incident, after the information control exists.
								SetInternalFields(myIncident.IncidentKey);	
								break;
						}
					}
				}

				// Agency detail pages are added after the standard tabs, so they join the rebuilt
				// pane.
				result += CheckDetailPages();
			}
			#endregion

			return result;
		}

		/// <summary>
		/// Loads the incident named by key into the CompList incident. An int key is used as-is
		/// only when InitInfoViewer succeeded; any other case goes through Converter.CastToInt. The
		/// LoadByKey result replaces the InitInfoViewer result, and the 880 x 686 window opens only
		/// after a successful load. The key is saved to state even when loading fails.
		/// </summary>
		public override Result InitView(object key)
		{
			Result result = Result.Success;
			IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);
			result = this.InitInfoViewer( key, bo_Incident );
			if (result.IsSuccess && key is int)
			{
				myIncident.IncidentKey = (int)key;
			}
			else
			{
				myIncident.IncidentKey = Converter.CastToInt(key);
			}

			result = myIncident.LoadByKey();

			if (result.IsSuccess)
			{
				result += this.OpenWindow(this.PageUrl, 880, 686);

			}

			this.SaveStateValue("IncidentKey", Converter.CastToInt(key));
			return result;
		}

		/// <summary>
		/// Removes the incident key along with the base state, so a later viewer does not read a
		/// stale key.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue("IncidentKey");
		}
		#endregion

		#region RetrieveStateSettings
		/// <summary>
		/// Calls the base for its side effects but ignores its result and reports success.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result result = Result.Success;
			base.RetrieveStateSettings();

			return result;
		}
		#endregion

		#region SaveStateSettings
		protected override void SaveStateSettings()
		{
			base.SaveStateSettings();
		}
		#endregion

		#region WorkFlowConstraints
		/// <summary>
		/// Save-time gate: valid starts true and turns false for each required item that is
		/// missing. Each failure appends a localized message plus a blank line, and all messages
		/// are shown together in one box. For example, with CreateAssetRequired and
		/// CreatePersonsRequired, an incident with no assets and no persons gets two messages and
		/// valid is false. Comments, Tasks and Attachments are not checked here.
		/// </summary>
		private Result CheckWorkFlowItems_OnSave(out bool valid)
		{
			Result result = Result.Success;
			valid = true;
			string sDefault;
			string Msg = "";
			IncWorkFlowConfig myConfig = new IncWorkFlowConfig();

			IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);

			// The workflow configuration is read from the application path on every save.
			result += myConfig.Load(ServerApplication.SysConfig.ApplicationPath);

			//Run through default values to perform necessary checks for creation
			result += GetWorkFlowItemString("Assets", myConfig, out sDefault);

			if (sDefault == "CreateAssetRequired")
			{
				if(myIncident.IncidentsIncAsset.Count == 0)
				{
					Msg += this.LoadLocalString("AssetRequired");
					Msg += "\n\n";
					valid = false;
				}
			}
			else if (sDefault == "CreateAssetRequiredforCompletion")
			{
				// For this option an asset is required only once LaneCloseDate holds a value other
				// than DateTime.MinValue.
				if(myIncident.IncidentsIncAsset.Count == 0 && myIncident.LaneCloseDate != DateTime.MinValue)
				{
					Msg += this.LoadLocalString("AssetRequiredForCompletion");
					Msg += "\n\n";
					valid = false;
				}
			}

			result += GetWorkFlowItemString("Persons", myConfig, out sDefault);
			if (sDefault == "CreatePersonsRequired" && myIncident.PersonIncKey.Count == 0)
			{
				Msg += this.LoadLocalString("PersonsRequired");
				Msg += "\n\n";
				valid = false;
			}

			result += GetWorkFlowItemString("VehicleDetails", myConfig, out sDefault);
			if (sDefault == "CreateVehicleDetailRequired" && myIncident.VehiclesIncKey.Count == 0)
			{
				Msg += this.LoadLocalString("VehicleDetailRequired");
				Msg += "\n\n";
				valid = false;
			}

			result += GetWorkFlowItemString("Location", myConfig, out sDefault);
			// An AddressKey below 2 counts here as having no location.
			if (sDefault == "CreateLocationRequired" && myIncident.Address.AddressKey < 2 )
			{
				Msg += this.LoadLocalString("LocationRequired");
				Msg += "\n\n";
				valid = false;
			}

			if (!valid)
			{
				result += this.OpenMessageBox(Msg);
			}
			return result;
		}

		/// <summary>
		/// This method is used when the form is loaded on subsequent edits
		/// </summary>
		/// <returns></returns>
		private Result CheckWorkFlowItems_OnLoad()
		{
			// The seven item checks run only when the configuration loads; a failed load leaves
			// every tab and grid as the page defined them.
			Result result = Result.Success;
			IncWorkFlowConfig myConfig = new IncWorkFlowConfig();
			result += myConfig.Load(ServerApplication.SysConfig.ApplicationPath);

			if (result.IsSuccess)
			{
				result += CheckWorkFlowItem("Assets",		myConfig);
				result += CheckWorkFlowItem("Persons",		myConfig);
				result += CheckWorkFlowItem("Location",		myConfig);
				result += CheckWorkFlowItem("VehicleDetails",myConfig);
				result += CheckWorkFlowItem("Comments",		myConfig);
				result += CheckWorkFlowItem("Tasks",		myConfig);
				result += CheckWorkFlowItem("Attachments",	myConfig);
			}

			return result;
		}

		/// <summary>
		/// This method is used when the user right clicks a record, e.g. in Asset Tab
		/// </summary>
		/// <param name="WorkFlowItem"></param>
		/// <returns></returns>
		private Result CheckWorkFlowItem(string WorkFlowItem)
		{
			// Loads its own configuration on each call, unlike the two-argument overload, which
			// reuses the one it is given.
			Result result = Result.Success;
			IncWorkFlowConfig myConfig = new IncWorkFlowConfig();
			result += myConfig.Load(ServerApplication.SysConfig.ApplicationPath);

			result += CheckWorkFlowItem(WorkFlowItem, myConfig);

			return result;
		}

		/// <summary>
		/// This method is used when the form is loaded on subsequent edits
		/// </summary>
		/// <param name="WorkFlowItem"></param>
		/// <param name="MyConfig"></param>
		/// <returns></returns>
		private Result CheckWorkFlowItem(string WorkFlowItem, IncWorkFlowConfig myConfig)
		{
			Result result = Result.Success;

			// Names outside these seven return Success without touching the page.
			if (WorkFlowItem == "Assets" || WorkFlowItem == "Persons" || WorkFlowItem == "Location" || WorkFlowItem == "VehicleDetails" || WorkFlowItem == "Comments" || WorkFlowItem == "Tasks" || WorkFlowItem == "Attachments")
			{
				string sWorkFlowOption;
				// Looks up the option for this incident type before the switch picks the handler
				// that applies it.
				result += GetWorkFlowItemString ( WorkFlowItem, myConfig, out sWorkFlowOption);

				switch (WorkFlowItem)
				{
					case "Assets":
						result += CheckWorkFlowItem_Assets(sWorkFlowOption);
						break;

					case "Persons":
						result += CheckWorkFlowItem_Person(sWorkFlowOption);
						break;

					case "Location":
						result += CheckWorkFlowItem_Location(sWorkFlowOption);
						break;

					case "VehicleDetails":
						result += CheckWorkFlowItem_VehicleDetails(sWorkFlowOption);
						break;

					case "Comments":
						result += CheckWorkFlowItem_Comments(sWorkFlowOption);
						break;

					case "Tasks":
						result += CheckWorkFlowItem_Tasks(sWorkFlowOption);
						break;

					case "Attachments":
						result += CheckWorkFlowItem_Attachments(sWorkFlowOption);
						break;

				}
			}

			return result;
		}

		/// <summary>
		/// Removes the first page whose ID matches from both the Pages list and the control tree. A
		/// null pane or an unknown ID leaves the pane unchanged and still returns Success. The ref
		/// parameter is never reassigned.
		/// </summary>
		private Result RemoveTabPageFromPane(ref TabPane myPane, string pageID)
		{
			Result result = Result.Success;
			TabPage myTabPage = null;

			if(myPane != null)
			{
				foreach (TabPage myTab in myPane.Pages)
				{
					if (myTab.ID == pageID)
					{
						myTabPage = myTab;
						break;
					}

				}
			}

			if (myTabPage != null)
			{
				myPane.Pages.Remove(myTabPage);
				myPane.Controls.Remove(myTabPage);
			}

			return result;
		}

		/// <summary>
		/// Removes the Assets tab when the option is NotPresent or when the user lacks the Asset
		/// Management license, whatever the option. The display-only option keeps the tab but turns
		/// off add, edit and delete on its grid.
		/// </summary>
		private Result CheckWorkFlowItem_Assets(string WorkFlowOption)
		{
			Result result = Result.Success;

			//Hide the whole page
			if (WorkFlowOption == "CreateAssetNotPresent" || !CurrentUser.HasLicense(m_licAssetInsp))
			{
				TabPane tpnIncidentInfo = (TabPane)this.FindControl("tpnIncidentInfo");
				result += RemoveTabPageFromPane(ref tpnIncidentInfo, "tpgAssets");
			}

			//Display Only, you are not allowed to update
			else if (WorkFlowOption == "CreateAssetDisplayOnly")
			{
				Grid myGrid = (Grid)this.FindControl("gAssetsGrid");
				if (myGrid != null)
				{
					myGrid.CanAdd = false;
					myGrid.CanEdit = false;
					myGrid.CanDelete = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Same pattern as the assets check, for the Persons tab and its grid, with no license
		/// test.
		/// </summary>
		private Result CheckWorkFlowItem_Person(string WorkFlowOption)
		{
			Result result = Result.Success;

			//Hide the whole page
			if (WorkFlowOption == "CreatePersonsNotPresent")
			{
				TabPane tpnIncidentInfo = (TabPane)this.FindControl("tpnIncidentInfo");
				result += RemoveTabPageFromPane(ref tpnIncidentInfo, "tpgPersons");
			}

			//Display Only, you are not allowed to update
			else if (WorkFlowOption == "CreatePersonsDisplayOnly")
			{
				Grid myGrid = (Grid)this.FindControl("gPersonsGrid");
				if (myGrid != null)
				{
					myGrid.CanAdd = false;
					myGrid.CanEdit = false;
					myGrid.CanDelete = false;
				}
			}

			return result;
		}

		private Result CheckWorkFlowItem_Location(string WorkFlowOption)
		{
			Result result = Result.Success;

			// The display-only branch runs only when the address control is found; it then also
			// turns off DisabledCanEdit on the parcel, property key and GPS boxes.
			AddressControlBase oAddr = (AddressControlBase)this.FindControl("addrRequest");
			EditBox oPID = (EditBox)this.FindControl("ebParcelID");
			EditBox oPropKey = (EditBox)this.FindControl("ebPropertyKey");
			EditBox oGPSX = (EditBox)this.FindControl("ebGPSX");
			EditBox oGPSY = (EditBox)this.FindControl("ebGPSY");
			EditBox oGPSZ = (EditBox)this.FindControl("ebGPSZ");

			if (oAddr != null && (WorkFlowOption == "CreateLocationDisplayOnly"))
			{
				oAddr.Enabled = false;
				oAddr.DisabledCanEdit = false;
				oAddr.Type = AddressControlBase.ControlType.DisplayOnly;
				oPID.DisabledCanEdit = false;
				oPropKey.DisabledCanEdit = false;
				oGPSX.DisabledCanEdit = false;
				oGPSY.DisabledCanEdit = false;
				oGPSZ.DisabledCanEdit = false;

			}

			// A separate if rather than else-if; the two options are different strings, so at most
			// one branch acts.
			if (WorkFlowOption == "CreateLocationNotPresent" )
			{
				TabPane tpnIncidentInfo = (TabPane)this.FindControl("tpnIncidentInfo");
				if (tpnIncidentInfo != null)
				{
					result += this.RemoveTabPageFromPane(ref tpnIncidentInfo, "tpgLocation");
				}
			}

			return result;
		}

		/// <summary>
		/// Same hide-or-lock pattern for the vehicle details tab and its grid.
		/// </summary>
		private Result CheckWorkFlowItem_VehicleDetails(string WorkFlowOption)
		{
			Result result = Result.Success;

			//Hide the whole page
			if (WorkFlowOption == "CreateVehicleDetailNotPresent")
			{
				TabPane tpnIncidentInfo = (TabPane)this.FindControl("tpnIncidentInfo");
				result += RemoveTabPageFromPane(ref tpnIncidentInfo, "tpgVehicleDetails");
			}

			//Display Only, you are not allowed to update
			else if (WorkFlowOption == "CreateVehicleDetailDisplayOnly")
			{
				Grid myGrid = (Grid)this.FindControl("gVehicleDetails");
				if (myGrid != null)
				{
					myGrid.CanAdd = false;
					myGrid.CanEdit = false;
					myGrid.CanDelete = false;
				}
			}

			return result;
		}

		/// <summary>
		/// For comments the display-only case disables the HTMLComments control itself, since there
		/// is no grid to lock.
		/// </summary>
		private Result CheckWorkFlowItem_Comments(string WorkFlowOption)
		{
			Result result = Result.Success;

			//Hide the whole page
			if (WorkFlowOption == "CreateCommentsNotPresent")
			{
				TabPane tpnIncidentInfo = (TabPane)this.FindControl("tpnIncidentInfo");
				result += this.RemoveTabPageFromPane(ref tpnIncidentInfo, "tpgComments");
			}

			//Display Only, you are not allowed to update
			else if (WorkFlowOption == "CreateCommentsDisplayOnly")
			{
				HTMLComments myControl = (HTMLComments)this.FindControl("HTMLComments");
				if (myControl != null)
				{
					myControl.Enabled = false;
					myControl.DisabledCanEdit = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Same hide-or-lock pattern for the tasks tab and the gIncidentTasks grid.
		/// </summary>
		private Result CheckWorkFlowItem_Tasks(string WorkFlowOption)
		{
			Result result = Result.Success;

			//Hide the whole page
			if (WorkFlowOption == "CreateTasksNotPresent")
			{
				TabPane tpnIncidentInfo = (TabPane)this.FindControl("tpnIncidentInfo");
				result += this.RemoveTabPageFromPane(ref tpnIncidentInfo, "tpgTasks");
			}

			//Display Only, you are not allowed to update
			else if (WorkFlowOption == "CreateTasksDisplayOnly")
			{
				Grid myGrid = (Grid)this.FindControl("gIncidentTasks");
				if (myGrid != null)
				{
					myGrid.CanAdd = false;
					myGrid.CanEdit = false;
					myGrid.CanDelete = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Attachments has only the NotPresent option; any other value leaves the tab as it is.
		/// </summary>
		private Result CheckWorkFlowItem_Attachments(string WorkFlowOption)
		{
			Result result = Result.Success;

			//Hide the whole page
			if (WorkFlowOption == "CreateAttachmentNotPresent")
			{
				TabPane tpnIncidentInfo  = (TabPane)this.FindControl("tpnIncidentInfo");
				result += this.RemoveTabPageFromPane(ref tpnIncidentInfo, "tpgAttachments");
			}

			return result;
		}

		/// <summary>
		/// Resolves the create option for one workflow item. A constraint record for the incident's
		/// type and item name wins when it loads with data. Otherwise, on failure or no data, the
		/// configured DefaultCreate for the item is used. WorkFlowOption starts as "" so it is
		/// assigned on every path, and the returned result carries the constraint load outcome.
		/// </summary>
		private Result GetWorkFlowItemString(string WorkFlowItem,  IncWorkFlowConfig MyConfig, out string WorkFlowOption)
		{
			Result result = Result.Success;
			WorkFlowOption = "";

			IIncident MyIncident = (IIncident)CompList.GetByID(bo_Incident);
			IIncidentConstraint myConstraint = (IIncidentConstraint)this.NewComponent("Welririx.Incident.IncidentConstraint");
			myConstraint.IncidentType.IncidentTypeKey = MyIncident.IncidentType.IncidentTypeKey;
			myConstraint.WorkFlowItem = WorkFlowItem;

			result += myConstraint.LoadByID();
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				WorkFlowOption = myConstraint.CreateOption;
			}
			else
			{
				WorkFlowOption = GetDefaultString(MyConfig, WorkFlowItem, true);
			}

			return result;
		}

		/// <summary>
		/// Scans MyConfig.Items from index 0 and returns the DefaultCreate or DefaultEdit text of
		/// the first item whose ID equals WFItem; Create picks which one.
		/// </summary>
		public string GetDefaultString(IncWorkFlowConfig MyConfig, string WFItem, bool Create)
		{
			Result result = Result.Success;
			int count = 0;
			string sDefault = "";

			while(sDefault == "")
			{
				IncWorkFlowItem oItem = (IncWorkFlowItem) MyConfig.Items[count];
				if(oItem.ID == WFItem)
				{
					if(Create)
					{
						sDefault = oItem.DefaultCreate.ToString();
						break;
					}
					else
					{
						sDefault = oItem.DefaultEdit.ToString();
						break;
					}
				}
				count = count + 1;
			}

			return sDefault;
		}

		#endregion WorkFlowConstraints

		#region Checking Detail Pages
		/// <summary>
		/// Runs only when the incident type has detail types. The names that pass
		/// GetListOfAgencyDetailPagesToShow are turned into page extensions, each extension gets
		/// the incident as its parent, and the set is added to the GroupBox that holds the tab
		/// pane. Every control in that box is then disabled. Note the `result =` assignments
		/// replace earlier accumulated results.
		/// </summary>
		private Result CheckDetailPages()
		{
			Result result = Result.Success;

			IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);
			ArrayList agencyPageExtensionsToShow = new ArrayList();
			AgencyPageExtensionColl lstPageExtension = null;

			if(myIncident.IncidentType.IncidentTypesDtlFK.Count > 0)
			{
				result += this.GetListOfAgencyDetailPagesToShow(ref myIncident, out agencyPageExtensionsToShow);

				if (result.IsSuccess && agencyPageExtensionsToShow.Count > 0)
				{
					result = ServerApplication.GetPageExtensionCollection(agencyPageExtensionsToShow, out lstPageExtension);

					if (lstPageExtension != null)
					{
						foreach (AgencyPageExtension ext in lstPageExtension)
						{
							ext.ParentComponent = myIncident;
						}

						if (lstPageExtension.List.Count > 0)
						{
							TabPane tpnIncidentInfo = (TabPane)this.FindControl("tpnIncidentInfo");
							// Extensions are attached only when the tab pane's parent is a
							// GroupBox; otherwise nothing is added.
							if (tpnIncidentInfo != null && tpnIncidentInfo.Parent is GroupBox)
							{
								GroupBox gXtModule = (GroupBox)tpnIncidentInfo.Parent;

								result = ServerControlUtils.AddPageExtensionCollection(lstPageExtension, "IncidentViewer.aspx", gXtModule);
								if (result.IsSuccess)
								{
									//Set the browse only for the agency version
									this.DisableAllControls(gXtModule);
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Maps a tab page ID from keys[0], which must be a string, to its user-control file and
		/// fills the tab with it. For example "tpgTasks" loads PagePath +
		/// "/IncidentViewer_Tasks.ascx". An unknown ID leaves tabName empty, so the method returns
		/// NoDataFound and fills nothing.
		/// </summary>
		public Result SwapTabPaneRule(params object[] keys)
		{
			Result result = Result.NoDataFound;

			string tabName = "";
			string sTabKey = (string) keys[0];

			switch(sTabKey)
			{
				case "tpgInformation":
					tabName = "/IncidentViewer_Info.ascx";
					break;
				case "tpgSummary":
					tabName = "/IncidentViewer_Summary.ascx";
					break;
				case "tpgLocation":
					tabName = "/IncidentViewer_Location.ascx";
					break;
				case "tpgVehicleDetails":
					tabName = "/IncidentViewer_VehicleDetails.ascx";
					break;
				case "tpgTasks":
					tabName = "/IncidentViewer_Tasks.ascx";
					break;
				case "tpgComments":
					tabName = "/IncidentViewer_Comments.ascx";
					break;
				case "tpgAttachments":
					tabName = "/IncidentViewer_Attachments.ascx";
					break;
				case "tpgAssets":
					tabName ="/IncidentViewer_Assets.ascx";
					break;
				case "tpgPersons":
                    tabName = "/IncidentViewer_Persons.ascx";
                    break;
                case "tpgRelated":
                    tabName = "/IncidentViewer_Associations.ascx";
                    break;
			}

			if( tabName.Length > 0 && tabName != null)
			{
				result = this.FillTab(VContext.SourceID, sTabKey, PagePath + tabName);
			}

			return result;
		}
		#endregion

		#region Incident Tasks
		/// <summary>
		/// Collects the keys of the selected task rows, without duplicates, and opens the
		/// completion applet; on close, the task grid is refreshed. No selection shows a message
		/// and still returns Success. A missing grid state does nothing.
		/// </summary>
		public Result CompleteIncidentTasks()
		{
			Result result = Result.Success;

			ArrayList alCompleteTask = new ArrayList();
			GridState gs = (GridState)this.GetControlValueContaining("gIncidentTasks");
			if (gs != null)
			{
				if (gs.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow gr in gs.SelectedRows)
					{
						// The direct cast needs the first cell to hold a boxed int; the row order
						// in the list follows the selection.
						int iIncidentTaskKey = (int)gr.Cells[0].Value;
						if (!alCompleteTask.Contains(iIncidentTaskKey))
						{
							alCompleteTask.Add(iIncidentTaskKey);
						}
					}

					result = this.CallChildApplet("Welririx.Incident.CompleteIncidentTaskApplet", new EventDelegate(CompleteIncidentTasksClosed), alCompleteTask);
				}
				else
				{
					//Error - no data found
					this.OpenMessageBox("Select task(s) to complete.");
				}

			}

			return result;
		}

        /// <summary>
        /// Same flow as CompleteIncidentTasks, but takes every task already on the CompList
        /// incident instead of the grid selection.
        /// </summary>
        public Result CompleteAllIncidentTasks()
        {
            Result result = Result.Success;

            ArrayList alCompleteTask = new ArrayList();
            IIncident myIncident = (IIncident)CompList.GetByID(bo_Incident);
            if (myIncident != null)
            {
                if (myIncident.IncidentTasks.Count > 0)
                {
                    foreach (IIncidentTaskInfo myIncTaskInfo in myIncident.IncidentTasks)
                    {
                        int iIncidentTaskKey = myIncTaskInfo.IncidentTaskInfoKey;
                        if (!alCompleteTask.Contains(iIncidentTaskKey))
                        {
                            alCompleteTask.Add(iIncidentTaskKey);
                        }
                    }

                    result = this.CallChildApplet("Welririx.Incident.CompleteIncidentTaskApplet", new EventDelegate(CompleteIncidentTasksClosed), alCompleteTask);
                }
                else
                {
                    //Error - no data found
                    this.OpenMessageBox("Select task(s) to complete.");
                }
            }

            return result;
        }

		public Result CompleteIncidentTasksClosed(params object[] info)
		{
			Result result = Result.Success;
			//Refresh the incident task info grid
			this.RefreshTaskInfoGrid();

			return result;
		}

		/// <summary>
		/// Save rule. The order is page validation, child applet validation, then the workflow
		/// gate. A child validation that succeeds with a non-Success severity, such as a warning,
		/// stops the save. The incident is updated with its collections recursively, a success
		/// command is queued, and the audit boxes are reloaded even when Update fails.
		/// </summary>
		public Result UpdateRule()
		{
			Result result = Result.Success;

			if (this.ValidatePageControls())
			{
				// validate child applets
				result += this.ValidateChildApplets();
				if (result.IsSuccess && result.Severity == ResultSeverity.Success)
				{
					//check work flow conditions before save
					bool valid;
					result += CheckWorkFlowItems_OnSave(out valid);
					if (valid)
					{
						// save the page controls data
						IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);
						if (myIncident != null)
						{
							myIncident.ProcessCollectionsRecursively = true;
							result = myIncident.Update();

							if(result.IsSuccess)
							{
								result = Page.AddCommand(new Welririx.UI.Web.Controls.CmdUpdateRecordSuccess()); 
							}

							result += SetInternalFields(myIncident.IncidentKey);
						}
					}
				}
			}

			return result;
		}
		#endregion

		#region InfoNavigation rules
		/// <summary>
		/// After the base moves to the next record, a key of 1 or less skips the refresh, so only
		/// values above 1 reload the viewer.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			result += base.InfoNextButtonClicked(val, windowClosed);

			if (result.IsSuccess)
			{
				int incidentKey = Converter.CastToInt(val);
				if (incidentKey > 1)
				{
					result += this.RefreshIncidentInfoviewer(incidentKey);
				}
			}

			return result;
		}

		/// <summary>
		/// Reads the previous key before overwriting state, so RefreshDetailPages can remove the
		/// pages of the old incident's type. Linked incidents, license-gated related collections
		/// and detail pages are reloaded in that order. The license-gated reloads use `result =`,
		/// so each replaces what came before.
		/// </summary>
		public Result RefreshIncidentInfoviewer(int incidentKey)
		{
			Result result = Result.Success;

			int oldIncidentKey = Converter.CastToInt(this.GetStateValue("IncidentKey"));
			this.SaveStateValue("IncidentKey", Converter.CastToInt(incidentKey));

			IIncident MyIncident = (IIncident)this.CompList.GetByID(bo_Incident);

			//Check and Reload Linked Incidents
			result += this.LoadLinkedIncidentsToGrid();

			//Check and Reload Related Entities
			if(this.CurrentUser.HasLicense(m_licCRM))
			{
				result = this.ReloadServiceRequestIncidentCollection();
			}

			//cdr can only be installed with CodeEnforcement
			if (this.CurrentUser.HasLicense("CDR") && this.CurrentUser.HasLicense(m_licCDRCodeEnforcement))
			{
				result = this.ReloadApplicationIncidentCollection();
			}

			if(this.CurrentUser.HasLicense(m_licWorkMgmt))
			{
				result = this.LoadWorkOrderCollection();
			}

			if(this.CurrentUser.HasLicense(m_licAssetInsp))
			{
				result = this.LoadAssetInspectionCollection();
			}

			//Check and Reload Detail Pages
			result += this.RefreshDetailPages(incidentKey, oldIncidentKey);

			// Audit fields come from the CompList incident, not from the freshly loaded one inside
			// RefreshDetailPages.
			result += this.SetControlValueContaining("ebUpdatedBy", MyIncident.LastModifiedBy);
			result += this.SetControlValueContaining("ebLastUpdated", MyIncident.LastModifiedDateTime);

			return result;
		}

		/// <summary>
		/// Returns the class names of the detail pages to show for the incident's type. The ref
		/// parameter is not reassigned.
		/// </summary>
		private Result GetListOfAgencyDetailPagesToShow(ref IIncident oIncident, out ArrayList agencyDetailPagesToShow)
		{
			Result result=Result.Success;

			agencyDetailPagesToShow = new ArrayList();

			foreach (IIncidentDetailType oDetailType in oIncident.IncidentType.IncidentTypesDtlFK)
			{
				// A detail type is skipped when its effective date is after today or its expire
				// date is before today, comparing dates only; the null default means no bound. For
				// example, expiring today still shows, and starting tomorrow does not.
				bool addExtension = false;

				// check whether its in a valid date range
				if (oDetailType.EffectiveDate != NullDefault.DateTimeDefault
					&& oDetailType.EffectiveDate.Date > ServerApplication.GetDateNow().Date)
				{
					continue;
				}

				if(oDetailType.ExpireDate != NullDefault.DateTimeDefault
					&& oDetailType.ExpireDate.Date < ServerApplication.GetDateNow().Date)
				{
					continue;
				}

				// "Y" anywhere in AlwaysShown adds the page. Otherwise a condition formula whose
				// handler key is above 1 is run with the incident, and only a returned bool
				// decides; any other result type leaves the page out.
				if (oDetailType.AlwaysShown.Contains("Y"))
				{
					addExtension = true;
				}
				else if (oDetailType.AddOnConditionFormula.HandlerKey > 1)
				{
					object conditionResult = null;
					result += ServerApplication.InvokeSpecificEvent(
						oDetailType.AddOnConditionFormula.HandlerKey,
						this.CurrentUser,
						ref conditionResult,
						new object[]{oIncident});
					if (result.IsSuccess && conditionResult != null && conditionResult.GetType() == typeof(bool))
					{
						addExtension = (bool)conditionResult;
					}
				}

				// An empty class name is never added, even when the page qualifies.
				if(addExtension && oDetailType.ClassName != "")
				{
					agencyDetailPagesToShow.Add(oDetailType.ClassName);
				}
			}

			return result;
		}

		/// <summary>
		/// Swaps detail pages when navigating between incidents. The new incident is read with
		/// LoadByKey and the old one with Load. Each old detail type's extension is removed and a
		/// CmdRemoveTab is queued for its tab. Then the new incident's qualifying pages are added
		/// as tabs. A result with Code 49021 still lets the add step run, and it is turned into
		/// Success at the end.
		/// </summary>
		private Result RefreshDetailPages(int newIncidentKey, int oldIncidentKey)
		{
			Result result = Result.Success;

			IIncident oNewIncident = (IIncident)this.NewComponent("Welririx.Incident.Incident");
			oNewIncident.IncidentKey = newIncidentKey;
			result += oNewIncident.LoadByKey();

			IIncident oOldIncident = (IIncident)this.NewComponent("Welririx.Incident.Incident");
			oOldIncident.IncidentKey = oldIncidentKey;
			result += oOldIncident.Load();

			AgencyPageExtension agencyPageExt = null;

			//remove old detail pages
			if(result.IsSuccess)
			{
				foreach(IIncidentDetailType oDetailType in oOldIncident.IncidentType.IncidentTypesDtlFK)
				{
					string className = oDetailType.ClassName;
					// get agency extension
					result += ServerApplication.GetPageExtension( className, ref agencyPageExt );

					if (result.IsSuccess)
					{
						// remove control
						result = this.RemoveExtensionChild(agencyPageExt);

						if (result.IsSuccess)
						{
							string tabText = agencyPageExt.Title;
							if (string.IsNullOrEmpty(tabText))
							{
								tabText = agencyPageExt.AppletMoniker;
							}
							// The tab ID is the applet moniker with dots replaced by underscores,
							// for example "A.B" becomes "A_B"; the add step below builds IDs the
							// same way so they match.
							result += Page.AddCommand( new CmdRemoveTab("tpnIncidentInfo", agencyPageExt.AppletMoniker.Replace(".", "_")) );
						}
					}
				}

				//add new detail pages
				if (result.IsSuccess || result.Code == 49021)
				{
					// Uses the same date-range and condition rules as the initial load, applied to
					// the newly loaded incident.
					ArrayList agencyPageExtensionsToShow;
					result += this.GetListOfAgencyDetailPagesToShow(ref oNewIncident, out agencyPageExtensionsToShow);

					if (result.IsSuccess && agencyPageExtensionsToShow.Count > 0)
					{
						AgencyPageExtensionColl lstPageExtension;
						result = ServerApplication.GetPageExtensionCollection(new ArrayList(agencyPageExtensionsToShow), out lstPageExtension);

						if (result.IsSuccess && lstPageExtension.List.Count > 0)
						{
							//add to page
							foreach (AgencyPageExtension ext in lstPageExtension)
							{
								// add tab  - includes control and all relevant constructs
								result = ServerControlUtils.AddPageExtensionTabCommand(ext, this.VContext, "tpnIncidentInfo", ext.AppletMoniker.Replace(".", "_")); //so user can switch again by clicking tab

								// After each tab is added, every CmdSwapAgencyView queued on the
								// page so far has its content disabled, which keeps agency pages
								// browse-only.
								if (result.IsSuccess)
								{
									//Set the browse only for the agency version
									foreach (Control myCtrl in this.Page.Commands.Controls)
									{
										if (myCtrl is Welririx.UI.Web.Controls.CmdSwapAgencyView)
										{
											Welririx.UI.Web.Controls.CmdSwapAgencyView cmdSwapAV = myCtrl as CmdSwapAgencyView;
											if (cmdSwapAV != null)
											{
												this.DisableAllControls(cmdSwapAV.Content);
											}
										}
									}
								}

								// The first failed tab stops the loop, and the remaining
								// extensions are not added.
								if (result.HasFailed)
								{
									break;
								}
							}
						}
					}
				}
			}

			// Clears this one code so callers see success when the add step continued past it.
			if (result.Code == 49021)
			{
				result = Result.Success;
			}

			return result;
		}

		/// <summary>
		/// Mirror of InfoNextButtonClicked for moving to the previous record.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			result += base.InfoPreviousButtonClicked(val, windowClosed);

			if (result.IsSuccess)
			{
				int incidentKey = Converter.CastToInt(val);
				if (incidentKey > 1)
				{
					result += this.RefreshIncidentInfoviewer(incidentKey);
				}
			}

			return result;
		}
		#endregion

		#region Incident Task Info
		/// <summary>
		/// Opens the task search for the incident's type; OnAddTaskInfoToIncidentClosed receives
		/// the selection.
		/// </summary>
		public Result OnAddTaskInfoToIncident()
		{
			Result result = Result.Success;
			IIncident myIncident = (IIncident)CompList.GetByID(bo_Incident);
			result = this.CallChildApplet("Welririx.Incident.IncidentTaskSearchApplet", 
											new EventDelegate(OnAddTaskInfoToIncidentClosed),
											myIncident.IncidentType.IncidentTypeKey,
											true);

			return result;
		}

		/// <summary>
		/// Adds one task template to the incident as a task info record.
		/// </summary>
		public Result OnAddTaskInfoToIncidentClosed(params object[] info)
		{
			Result result = Result.Success;

			// Starts at 1 so that a selection without the key column is rejected by the "> 1"
			// check below.
			int iTaskInfoKey = 1;
			string sMessage = string.Empty;
			IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);

			// obtain the selected TaskInfoKey before screen closes
			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				// Scans every selected row for the "IncidentTask.IncidentTaskKey" cell; the break
				// only leaves the cell loop, so with several rows the last one wins, but the add
				// below runs only when exactly one row is selected.
				GridState gs = (GridState)info[0];
				foreach (Welririx.UI.Web.Controls.GridState.GridRow gr in gs.SelectedRows)
				{
					foreach (Welririx.UI.Web.Controls.GridState.GridCell gc in gr.Cells)
					{
						if (gc.Column.Bind == "IncidentTask.IncidentTaskKey")
						{
							iTaskInfoKey = Converter.CastToInt(gc.Value);
							break;
						}
					}
				}

				// Proceed only with valid TaskInfoKey
				if(iTaskInfoKey > 1 && gs.SelectedRows.Count == 1)
				{
					IIncidentTask myIncidentTask = (IIncidentTask)this.NewComponent("Welririx.Incident.IncidentTask");
					myIncidentTask.IncidentTaskKey = iTaskInfoKey;
					// The template must load with data; otherwise the InvalidTaskCode message is
					// shown.
					result = myIncidentTask.LoadByKey();

					if (result.IsSuccess && !result.IsNoDataFound)
					{
						// A template whose task code already exists on the incident shows
						// ExistingIncidentTask instead of adding a duplicate.
						if (!DoesTaskCodeExist(myIncidentTask.TaskCode))
						{
							IIncidentTaskInfo myIncidentTaskInfo = (IIncidentTaskInfo)this.NewComponent("Welririx.Incident.IncidentTaskInfo");

							//give the new incident task info an incidentKey
							myIncidentTaskInfo.Incident = myIncident;

							// copy intecident task attriutes to incident task info attributes
							myIncidentTaskInfo.StandardCompletionDays = myIncidentTask.StdCompletionDays;
							// The task info copies the template's completion time, comments, code
							// and description, and is linked to the CompList incident.
							myIncidentTaskInfo.StandardCompletionHours = myIncidentTask.StdCompletionHours;
							myIncidentTaskInfo.StandardCompletionMinutes = myIncidentTask.StdCompletionMinutes;
							myIncidentTaskInfo.Comments = myIncidentTask.Comments;
							myIncidentTaskInfo.TaskCode = myIncidentTask.TaskCode;
							myIncidentTaskInfo.TaskDescription = myIncidentTask.TaskDescription;

							result = myIncidentTaskInfo.Add();

							if (result.IsSuccess)
							{
								//Refresh the incident task grid
								this.RefreshTaskInfoGrid();
							}
						}
						else
						{
							sMessage = "ExistingIncidentTask";
							sMessage = this.LoadLocalString(sMessage, "ExistingIncidentTask");
							result = this.OpenMessageBox(sMessage);
						}
					}
					else
					{
						sMessage = "InvalidTaskCode";
						sMessage = this.LoadLocalString(sMessage, "InvalidTaskCode");
						result = this.OpenMessageBox(sMessage);
					}
				}
			}

			return result;
		}
		#endregion

		#region Change/Rename methods
		public Result OnServiceRequestPopup()
		{
			Result result = Result.Success;

			// Passes the current service request box value as an int to the lookup;
			// BackFromServiceRequestPopup writes the choice back.
			int iServiceReq = Converter.CastToInt(this.GetControlValueContaining("ebServiceRequest"));

			//hardcoded mode to Fetch = false
			result = this.CallChildApplet("Welririx.CRM.SRLookupApplet", new EventDelegate (BackFromServiceRequestPopup), false, false, iServiceReq );

			return result;
		}

		/// <summary>
		/// Writes the selected key as text into ebServiceRequest; a null SelectedKey, or a result
		/// that is not a GridState, leaves the box unchanged.
		/// </summary>
		public Result BackFromServiceRequestPopup(params object[] info)
		{
			Result result = Result.Success;

			if (info != null)
			{
				if (info.Length > 0)
				{
					if (info[0] is GridState)
					{
						GridState gs = info[0] as GridState;
						if (gs.SelectedKey != null)
						{
							string sServiceReq = gs.SelectedKey.ToString();
							this.SetControlValueContaining("ebServiceRequest", sServiceReq );
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Loads a fresh copy of the incident instead of using the CompList one, and writes
		/// LastModifiedBy and LastModifiedDateTime only when they differ from the null defaults, so
		/// unset values do not blank the boxes.
		/// </summary>
		private Result SetInternalFields(object key)
		{
			Result result = Result.Success;

			IIncident myIncident = (IIncident)this.NewComponent("Welririx.Incident.Incident");
			myIncident.IncidentKey = Converter.CastToInt(key);
			result = myIncident.LoadByKey();

			if(result.IsSuccess && !result.IsNoDataFound)
			{
				if (myIncident.LastModifiedBy != NullDefault.StringDefault)
				{
					result += this.SetControlValueContaining("ebUpdatedBy", myIncident.LastModifiedBy);
				}
				if (myIncident.LastModifiedDateTime != NullDefault.DateTimeDefault )
				{
					result += this.SetControlValueContaining("ebLastUpdated", myIncident.LastModifiedDateTime);
				}
			}

			return result;
		}
		#endregion

		/// <summary>
		/// Loads the task infos of the current incident and compares codes with ordinal,
		/// case-sensitive string equality. A failed load or an empty list returns false.
		/// </summary>
		private bool DoesTaskCodeExist(string sTaskCode)
		{
			//Load Incident Task Info collection
			IIncidentTaskInfoCollection myIncTaskInfoColl = (IIncidentTaskInfoCollection)this.NewComponent("Welririx.Incident.IncidentTaskInfoCollection");
			IIncident myIncident = (IIncident)CompList.GetByID(bo_Incident);
			if (myIncTaskInfoColl != null)
			{
				Result result = Result.Success;
				myIncTaskInfoColl.Incident = myIncident.IncidentKey;
				result = myIncTaskInfoColl.Load();

				if (result.IsSuccess && (myIncTaskInfoColl.Count > 0))
				{
					foreach (IIncidentTaskInfo myIncTaskInfo in myIncTaskInfoColl)
					{
						if (myIncTaskInfo.TaskCode == sTaskCode)
						{
							return true;
						}
					}
				}
				else
				{
					return false;
				}
			}

			return false;
		}

		#region Refresh Functions
		private void RefreshTaskInfoGrid()
		{
			IIncident oIncident = (IIncident)CompList.GetByID(bo_Incident);
			// The tasks collection is reloaded first so the grid refresh reads the new rows; the
			// load result is not checked.
			oIncident.IncidentTasks.Load();

			GridState gsIncidentTasks = (GridState)GetControlValueContaining("gIncidentTasks");
			if (gsIncidentTasks != null)
			{
				gsIncidentTasks.Refresh( true );
			}
		}
		#endregion

		#region Update Task Info
		/// <summary>
		/// info[0] is the task info key. The record must load with data before the edit applet
		/// opens; on close the task grid is refreshed.
		/// </summary>
		public Result OnUpdateIncidentTaskInfo( params object[] info )
		{
			Result result = Result.Success;

			if (info != null)
			{
				if (info.Length > 0)
				{
					IIncidentTaskInfo oIncidentTaskInfo = (IIncidentTaskInfo)this.NewComponent("Welririx.Incident.IncidentTaskInfo");
					if (oIncidentTaskInfo != null)
					{
						oIncidentTaskInfo.IncidentTaskInfoKey = Converter.CastToInt(info[0]);
						result = oIncidentTaskInfo.LoadByKey();
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							result = this.CallChildApplet("Welririx.Incident.IncidentTaskInfoApplet", new EventDelegate (OnUpdateIncidentTaskInfoClosed), oIncidentTaskInfo.IncidentTaskInfoKey);
						}
					}
				}
			}

			return result;
		}

		public Result OnUpdateIncidentTaskInfoClosed(params object[] info)
		{
			Result result = Result.Success;
			//Refresh the incident task info grid
			RefreshTaskInfoGrid();

			return result;
		}
		#endregion

		#region Delete Task Info
		/// <summary>
		/// Only the first deleted key of gIncidentTasks is handled. The record is loaded to confirm
		/// it exists, deleted, and the grid refreshed.
		/// </summary>
		public Result OnDeleteIncidentTaskInfo()
		{
			Result result = Result.Success;

			IIncidentTaskInfo oIncidentTaskInfo = (IIncidentTaskInfo)this.NewComponent("Welririx.Incident.IncidentTaskInfo");
			GridState gs = (GridState)this.GetControlValueContaining("gIncidentTasks");
			if (gs != null)
			{
				int iIncidentTaskKey = Converter.CastToInt(gs.DeletedKeys[0].ToString());

				//Load the assigned task object
				oIncidentTaskInfo.IncidentTaskInfoKey = iIncidentTaskKey;
				result = oIncidentTaskInfo.LoadByKey();

				if (result.IsSuccess && !result.IsNoDataFound)
				{
					result = oIncidentTaskInfo.Delete();
					if (result.IsSuccess)
					{
						//Refresh the incident task info grid
						RefreshTaskInfoGrid();
					}
				}
			}

			return result;
		}
		#endregion

		#region Assets tab methods
		/// <summary>
		/// Pre-fills a new incident asset with the incident key and hands it to the entry applet
		/// along with this viewer's instance ID; the grid is refreshed on close.
		/// </summary>
		public Result AddIncAsset()
		{
			Result result = Result.Success;

			IIncident incident = (IIncident)this.CompList.GetByID(bo_Incident);

			IIncidentAsset incAsset = (IIncidentAsset)this.NewComponent("Welririx.Incident.IncidentAsset");

			//set incidentKey
			incAsset.Incident.IncidentKey = incident.IncidentKey;

			result = this.CallChildApplet("Welririx.Incident.AssetEntryApplet", new EventDelegate (AddIncAssetClosed), incAsset, VContext.InstanceId);

			return result;
		}

		/// <summary>
		/// Keys[0] is the incident asset key, converted with CastToInt; the edit applet opens only
		/// after a successful load.
		/// </summary>
		public Result UpdateIncAsset(params object[] Keys)
		{
			Result result = Result.Success;

			if (Keys != null && Keys.Length > 0)
			{
				IIncidentAsset objAsset = (IIncidentAsset)ServerApplication.NewComponent( "Welririx.Incident.IncidentAsset", null, this.CurrentUser );
				objAsset.IncidentAssetKey = Converter.CastToInt(Keys[0]);
				result = objAsset.LoadByKey();
				if( result.IsSuccess )
				{
					result = this.CallChildApplet( "Welririx.Incident.AssetEntryApplet", new EventDelegate( this.UpdateIncAssetClosed ), objAsset, VContext.InstanceId);
				}
			}
			return result;
		}

		/// <summary>
		/// Handles the first key deleted from gAssetsGrid, parsed with int.Parse. The delete runs
		/// in the "DeleteAsset" transaction, is committed and the grid refreshed on success, or
		/// rolled back otherwise. A load that reports NoDataFound skips the delete.
		/// </summary>
		public Result DeleteIncAsset(params object[] Keys)
		{
			Result result = Result.Success;

			IIncidentAsset oAsset = (IIncidentAsset)ServerApplication.NewComponent("Welririx.Incident.IncidentAsset", null, this.CurrentUser);
			int intAssetKey = 0;
			GridState gs = (GridState)this.GetControlValueContaining("gAssetsGrid");
			intAssetKey = int.Parse(gs.DeletedKeys[0].ToString());

			//remove the asset from the incident
			oAsset.IncidentAssetKey = intAssetKey;
			result = oAsset.LoadByKey();

			if( result.IsSuccess && result.Code != Result.NoDataFound.Code )
			{
				result = oAsset.GetProvider().BeginTransaction("DeleteAsset");
				if ( result.IsSuccess )
				{
					result = oAsset.Delete();
				}

				if ( result.IsSuccess )
				{
					result += oAsset.GetProvider().Commit("DeleteAsset");
					if ( result.IsSuccess )
					{
						result += this.RefreshAssetGrid();
					}
				}
				else
				{
					result += oAsset.GetProvider().Rollback("DeleteAsset");
				}
			}

			return result;
		}

		#region Refreshing Asset functions
		public Result AddIncAssetClosed( params object[] info )
		{
			Result result = Result.Success;

			result += this.RefreshAssetGrid();

			return result;
		}

		public Result UpdateIncAssetClosed( params object[] info )
		{
			Result result = Result.Success;

			result += this.RefreshAssetGrid();

			return result;
		}

		/// <summary>
		/// Reloads the whole CompList incident before refreshing, and only when the assets grid
		/// state is present.
		/// </summary>
		private Result RefreshAssetGrid()
		{
			Result result = Result.Success;

			//refresh Asset grid
			GridState gs = (GridState)this.GetControlValueContaining("gAssetsGrid");
			if (gs != null)
			{
				IIncident incident = (IIncident)this.CompList.GetByID(bo_Incident);
				result += incident.Load();
				result += gs.Refresh( true );
			}

			return result;
		}
		#endregion

		#endregion

		#region Persons Tab
		/// <summary>
		/// Same pattern as AddIncAsset for persons, using the person entry applet.
		/// </summary>
		public Result AddIncPerson()
		{
			Result result = Result.Success;

			IIncident incident = (IIncident)this.CompList.GetByID(bo_Incident);

			IIncidentPersons incPerson = (IIncidentPersons)this.NewComponent("Welririx.Incident.IncidentPersons");

			//set incidentKey
			incPerson.Incident.IncidentKey = incident.IncidentKey;

			result = this.CallChildApplet("Welririx.Incident.PersonEntryApplet", new EventDelegate (AddIncPersonClosed), incPerson, VContext.InstanceId);

			return result;
		}

		public Result UpdateIncPerson(params object[] Keys)
		{
			Result result = Result.Success;

			if (Keys != null && Keys.Length > 0)
			{
				IIncidentPersons objPerson = (IIncidentPersons)ServerApplication.NewComponent( "Welririx.Incident.IncidentPersons", null, this.CurrentUser );
				// Unlike UpdateIncAsset, this uses a direct cast, so Keys[0] must be a boxed int.
				objPerson.IncidentPersonsKey = (int)Keys[0];
				result = objPerson.LoadByKey();
				if( result.IsSuccess )
				{
					result = this.CallChildApplet( "Welririx.Incident.PersonEntryApplet", new EventDelegate( this.UpdateIncPersonClosed ), objPerson, VContext.InstanceId);
				}
			}
			return result;
		}

		#region Refreshing Person functions
		public Result AddIncPersonClosed( params object[] info )
		{
			Result result = Result.Success;

			result += this.RefreshPersonGrid();

			return result;
		}

		public Result UpdateIncPersonClosed( params object[] info )
		{
			Result result = Result.Success;

			result += this.RefreshPersonGrid();

			return result;
		}

		/// <summary>
		/// Reloads the CompList incident and refreshes the persons grid, only when its grid state
		/// exists.
		/// </summary>
		private Result RefreshPersonGrid()
		{
			Result result = Result.Success;

			//refresh Person grid
			GridState gs = (GridState)this.GetControlValueContaining("gPersonsGrid");
			if (gs != null)
			{
				IIncident incident = (IIncident)this.CompList.GetByID(bo_Incident);
				result += incident.Load();
				result += gs.Refresh( true );
			}

			return result;
		}
		#endregion

		#endregion

		#region AddCustomEvent
		/// <summary>
		/// Grids whose ID contains "gEvents" are saved by AddIncidentEvent; all other grids use the
		/// base behavior.
		/// </summary>
		protected override Result AddGridRows(GridState grid)
		{
			Result result = Result.Success;

			//Add Events
			if (grid.ID.Contains("gEvents")) 
			{
				result = this.AddIncidentEvent(grid);
			}

			//Default Methods
			else 
			{
				result = base.AddGridRows (grid);
			}

			return result;
		}
		#endregion

		#region UpdateCustomEvent
		/// <summary>
		/// Same routing as AddGridRows, for edited rows.
		/// </summary>
		protected override Result UpdateGridRows(GridState gs) 
		{
			Result result = Result.Success;
			//Update Events
			if (gs.ID.Contains("gEvents")) 
			{
				result = this.UpdateIncidentEvent(gs);
			}

				//Default Method
			else 
			{
				result = base.UpdateGridRows (gs);
			}

			return result;
		}
		#endregion

		#region Event Tab
	
		/// <summary>
		/// Handles only the first added row. Cell 1 is the event ID, cell 2 the event type code and
		/// cell 3 the description. The code is resolved within the incident's type; a key above 1
		/// adds the event and refreshes the grid. Otherwise a validation message is set on the
		/// grid's gcEventType column and nothing is saved.
		/// </summary>
		private Result AddIncidentEvent(GridState grid)
		{
			Result result = Result.Success;
			IIncidentEvent myIncidentEvent = (IIncidentEvent) this.NewComponent("Welririx.Incident.IncidentEvent");
			IIncident myInc = (IIncident) this.CompList.GetByID(bo_Incident);
			int eventTypeKey = 0;
			String eventTypeCode = grid.AddedRows[0].Cells[2].Value.ToString();
			eventTypeKey = this.GetEventTypeKey(myInc.IncidentType.IncidentTypeKey, eventTypeCode);

			if(myInc != null && myIncidentEvent != null)
			{
				if(eventTypeKey > 1)
				{
					myIncidentEvent.Incident.IncidentKey = myInc.IncidentKey;
					myIncidentEvent.EventID =  Converter.CastToInt(grid.AddedRows[0].Cells[1].Value);
					myIncidentEvent.EventType.IncidentEventTypeKey = eventTypeKey;
					myIncidentEvent.Description = grid.AddedRows[0].Cells[3].Value.ToString();
                    result = myIncidentEvent.Add();
					if (result.IsSuccess)
					{
						result = this.RefreshEventGrid();
					}
				}
				else
				{
					// The validation target is the grid ID plus "!gcEventType", which ties the
					// message to the event type column.
					string sError = "InvalidIncidentEventCode";
					sError = this.LoadLocalString(sError, "InvalidEventCode");
					this.SetValidationMessage(grid.ID + "!gcEventType", sError);
				}
				
			}

			return result;
		}

		/// <summary>
		/// Same cell layout as AddIncidentEvent, with cell 0 holding the existing event's key; the
		/// event must load with data before its fields are overwritten and updated.
		/// </summary>
		private Result UpdateIncidentEvent(GridState gs)
		{
			Result result = Result.Success;

			IIncidentEvent myIncidentEvent = (IIncidentEvent)this.NewComponent("Welririx.Incident.IncidentEvent");
			IIncident myInc = (IIncident) this.CompList.GetByID(bo_Incident);
			int eventTypeKey = 0;
			String eventTypeCode = gs.UpdatedRows[0].Cells[2].Value.ToString();
			eventTypeKey = this.GetEventTypeKey(myInc.IncidentType.IncidentTypeKey, eventTypeCode);

			if(myInc != null && myIncidentEvent != null)
			{
				if(eventTypeKey > 1)
				{
					myIncidentEvent.PrimaryKey = Converter.CastToInt(gs.UpdatedRows[0].Cells[0].Value); 
					result = myIncidentEvent.LoadByKey();
					if(result.IsSuccess && !result.IsNoDataFound)
					{
						myIncidentEvent.EventID =  Converter.CastToInt(gs.UpdatedRows[0].Cells[1].Value); 
						myIncidentEvent.EventType.IncidentEventTypeKey = eventTypeKey;
						myIncidentEvent.Description = gs.UpdatedRows[0].Cells[3].Value.ToString();
						result = myIncidentEvent.Update();
                        if (result.IsSuccess)
                        {
                            result = this.RefreshEventGrid();
                        }
					}
				}
				else
				{
					string sError = "InvalidIncidentEventCode";
					sError = this.LoadLocalString(sError, "InvalidEventCode");
					this.SetValidationMessage(gs.ID + "!gcEventType", sError);
				}
				
			}

			return result;
		}

		/// <summary>
		/// Looks up the event type by incident type key and code; returns 0 on failure or no data,
		/// which the callers reject with their "&gt; 1" test.
		/// </summary>
		private int GetEventTypeKey(int iIncidentTypeKey, string sEventTypeCode)
		{
			Result result = Result.Success;
			int iEventTypeKey = 0;

			IIncidentEventType myEventType = (IIncidentEventType) this.NewComponent("Welririx.Incident.IncidentEventType");
			myEventType.IncidentType.IncidentTypeKey = iIncidentTypeKey;
			myEventType.EventCode = sEventTypeCode;
			result = myEventType.LoadByID();

			if(result.IsSuccess && !result.IsNoDataFound)
			{
				iEventTypeKey = myEventType.IncidentEventTypeKey;
			}

			return iEventTypeKey;
		}

		/// <summary>
		/// Takes params so it can serve as a child-applet callback; it reloads the incident's event
		/// list before refreshing the events grid.
		/// </summary>
		public Result RefreshEventGrid(params object[] parameters)
		{
			Result result = Result.Success;

			IIncident myInc = (IIncident) this.CompList.GetByID(bo_Incident);
			result += myInc.EventIncKey.Load();

			//Refresh Event Grid
			GridState gs = (GridState)this.GetControlValueContaining("gEvents");
			if (gs != null)
			{
				result += gs.Refresh( true );
			}

			return result;
		}
		#endregion

		#region Link Incidents On Incident Tab

		/// <summary>
		/// Opens the link picker; the chosen incident key comes back to SaveLinkedIncidents.
		/// </summary>
		public Result OnLinkIncident()
		{
			Result result = Result.Success;

			int oldIncidentKey = Converter.CastToInt(this.GetStateValue("IncidentKey"));
			result = this.CallChildApplet("Welririx.Incident.LinkedIncidentApplet",  new EventDelegate(SaveLinkedIncidents));
			return result;
		}

		/// <summary>
		/// objParams[0] is the incident to link, and it must load with data. LinkIncident is called
		/// on that incident with its own key in the list and the current incident key from state. A
		/// non-empty message is shown, and the grid reloads only when there is none.
		/// </summary>
		public Result SaveLinkedIncidents(params object[] objParams)
		{
			Result result = Result.Success;

			if(objParams.Length>0)
			{
				int incidentKey2 = Converter.CastToInt(objParams[0]);

				IIncident incident2 = (IIncident) NewComponent("Welririx.Incident.Incident", this.CurrentUser);

				if ( incident2 != null )
				{
					incident2.IncidentKey = incidentKey2;
					result = incident2.LoadByKey();

					if ( result.IsSuccess && !result.IsNoDataFound )
					{
						int incidentKey1 = Converter.CastToInt(this.GetStateValue("IncidentKey"));

						// save linked incident record
						string msg = "";

						ArrayList alKeys = new ArrayList();
						alKeys.Add(incidentKey2);

						result = incident2.LinkIncident( alKeys, incidentKey1, ref msg );
						if (msg != "")
						{
							result += this.OpenMessageBox(msg);
						}
						if (result.IsSuccess && msg == "")
						{
							result = this.LoadLinkedIncidentsToGrid();
						}
					}
				}
			}
			

			return result;
		}


		/// <summary>
		/// Runs the linked-incident query and loads its first table into the linked incidents grid;
		/// a null dataset leaves the grid as it was.
		/// </summary>
		private Result LoadLinkedIncidentsToGrid()
		{
			Result result = Result.Success;
			DataSetPager dataset = null;

			result = this.SearchLinkedIncidents(out dataset);

			if (result.IsSuccess && dataset != null)
			{
				result = LoadDataTableToGrid(dataset.Tables[0], m_LinkedIncident_GridID);
			}

			return result;
		}

		/// <summary>
		/// Handles the first key deleted from the linked incidents grid. A key of 1 or less, or a
		/// failed load, leaves links unchanged. The grid is reloaded only after LinkIncident
		/// succeeds.
		/// </summary>
		public Result RemoveLinkedIncident()
		{
			Result result = Result.Success;
			string sControlID = GetControlName( m_LinkedIncident_GridID );
			if( sControlID != null && sControlID.Length > 0 )
			{
				GridState gridState = this.GetControlValue( sControlID ) as GridState;
				if( gridState != null )
				{
					int existincidentKey = Converter.CastToInt( gridState.DeletedKeys[0] );
				
					if( existincidentKey > 1 )
					{
						IIncident lnkIncident = (IIncident)this.NewComponent("Welririx.Incident.Incident", this.CurrentUser);

						if ( lnkIncident != null )
						{
							lnkIncident.IncidentKey = existincidentKey;
							result = lnkIncident.LoadByKey();

							if ( result.IsSuccess && !result.IsNoDataFound )
							{
								string msg = "";
								ArrayList alKeys = new ArrayList();
								alKeys.Add(existincidentKey);

								// Action=1, removes the link
								result = lnkIncident.LinkIncident( alKeys, 1, ref msg );

								if (result.IsSuccess )
								{
									result = this.LoadLinkedIncidentsToGrid();
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Detaches the first deleted work order from the incident by clearing its Incident
		/// reference, then updates it inside a transaction that is committed on success or rolled
		/// back. The work order collection is reloaded after a successful commit.
		/// </summary>
		public Result OnUnlinkWorkOrder()
		{
			Result result = Result.Success;
			string sControlID = GetControlName( "gdWorkOrders" );
			if( sControlID != null && sControlID.Length > 0 )
			{
				GridState gsWorkOrder = this.GetControlValue( sControlID ) as GridState;
				if( gsWorkOrder != null )
				{
					int iWONum = Converter.CastToInt( gsWorkOrder.DeletedKeys[0] );

					IWorkOrder myWorkOrder = (IWorkOrder)this.NewComponent("Welririx.WorkManagement.WorkOrder", this.CurrentUser);

					if ( myWorkOrder != null )
					{
						myWorkOrder.WorkOrderNumber = iWONum;
						result = myWorkOrder.Load();

						if ( result.IsSuccess && !result.IsNoDataFound )
						{
		
							result = myWorkOrder.Incident.Clear();
							result += myWorkOrder.BeginTransaction();
							if(result.IsSuccess)
                            {
	                           result = myWorkOrder.Update();
                            }
							if(result.IsSuccess)
                            {
                               result += myWorkOrder.CommitTransaction();
                            }
							else
                            {
                               result += myWorkOrder.RollBackTransaction();
                            }
	                        
							if ( result.IsSuccess )
							{
	                            result = this.LoadWorkOrderCollection();
					        }
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same detach pattern as OnUnlinkWorkOrder, for an asset inspection keyed by
		/// CommonInspectionKey.
		/// </summary>
		public Result OnUnlinkAssetInsp()
		{
			Result result = Result.Success;
			string sControlID = GetControlName( "gdAssetInsp" );
			if( sControlID != null && sControlID.Length > 0 )
			{
				GridState gsAI = this.GetControlValue( sControlID ) as GridState;
				if( gsAI != null )
				{
					int iAINum = Converter.CastToInt( gsAI.DeletedKeys[0] );
					IAssetInspection myAI = (IAssetInspection)this.NewComponent("Welririx.AssetManagement.AssetInspection", this.CurrentUser);

					if ( myAI != null )
					{
						myAI.CommonInspectionKey = iAINum;
						result = myAI.Load();
						if ( result.IsSuccess && !result.IsNoDataFound )
						{
							result = myAI.Incident.Clear();
							result += myAI.BeginTransaction();
							if(result.IsSuccess)
							{
								result = myAI.Update();
							}
							if(result.IsSuccess)
							{
                                result += myAI.CommitTransaction();
							}
							else
							{
                                result += myAI.RollBackTransaction();
							}

							if ( result.IsSuccess )
							{
						        result = this.LoadAssetInspectionCollection();
					        }
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Queries incidents whose IncidentLink key equals the current state key and returns five
		/// columns. The schema starts from Problem and adds Status, IncidentType and IncidentLink,
		/// matching the related objects named in the select and where lists. Each step runs only if
		/// the one before succeeded, so odsp stays null on any failure.
		/// </summary>
		private Result SearchLinkedIncidents(out DataSetPager odsp)
		{
			Result result = Result.Success;

			odsp = null;
			int incidentonIndex = Converter.CastToInt(this.GetStateValue("IncidentKey"));

			string topTableID = bo_Incident;
			string alias = bo_Incident;

			DBOperativeCollection selectList = new DBOperativeCollection();
			selectList.Add(new IDOperativeByCommonID(topTableID, alias + ".IncidentKey"));
			selectList.Add(new IDOperativeByCommonID(topTableID, alias + ".IncidentType.IncidentCode"));
			selectList.Add(new IDOperativeByCommonID(topTableID, alias + ".Problem.Code"));
			selectList.Add(new IDOperativeByCommonID(topTableID, alias + ".IncidentDateTime"));
			selectList.Add(new IDOperativeByCommonID(topTableID, alias + ".Status.Code"));

			DBOperativeCollection whereClause = new DBOperativeCollection();
			whereClause.Add(new IDOperativeByCommonID(topTableID, alias + ".IncidentLink.IncidentKey", Welririx.Core.Data.ComparisonOperator.Equals, incidentonIndex));

			DataSource ds = new DataSource();

			if (ds != null)
			{
				SchemaLoader schemaLoader = ServerApplication.GetSchemaLoader( this.CurrentUser.GetProvider() );
				CDBSchema schema = null;
					
				result = schemaLoader.GenerateSchemaByCommonID(topTableID, alias + ".Problem", ref schema );

				if ( result.IsSuccess )
				{
					result = schemaLoader.AddToSchemaByCommonID( topTableID, alias + ".Status", ref schema );
				}

				if ( result.IsSuccess )
				{
					result = schemaLoader.AddToSchemaByCommonID( topTableID, alias + ".IncidentType", ref schema );
				}

				if ( result.IsSuccess )
				{
					result = schemaLoader.AddToSchemaByCommonID( topTableID, alias + ".IncidentLink", ref schema );
				}

				if ( result.IsSuccess )
				{
					result = ds.Init(schema, this.CurrentUser.GetProvider());
				}
			
				if ( result.IsSuccess )
				{
					result = ds.Select_AsSingleTable(selectList, whereClause, null, ref odsp);
				}
			}

			return result;
		}

		/// <summary>
		/// Prefers the Grid control when it is in the control tree. Otherwise it falls back to the
		/// grid state found by GetControlName's suffix match. A null table does nothing.
		/// </summary>
		private Result LoadDataTableToGrid(DataTablePager oDataTable, string sGridName)
		{
			Result result = Result.Success;

			if( oDataTable != null)
			{
				Grid grdResults = (Grid)this.FindControl(sGridName);
				if (grdResults != null)
				{
					result = grdResults.AddData( oDataTable );
				}
				else
				{
					string sControlID = GetControlName( sGridName );
					if( sControlID != null && sControlID != "" && sControlID.Length > 0 )
					{
						GridState gridState = this.GetControlValue( sControlID ) as GridState;
						if( gridState != null )
						{
							result = gridState.AddData( oDataTable );
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Clears the incident collection, filters it by IncidentLink using the current key,
		/// reloads it, then refreshes the linked incidents grid state.
		/// </summary>
		public Result LoadIncidentCollection(params object[] oParameter)
		{
			Result result = Result.Success;

			int incidentonIndex = Converter.CastToInt(this.GetStateValue("IncidentKey"));
			IIncidentCollection col = (IIncidentCollection)this.CompList.GetByID(bo_IncidentColl);

			if ( col != null )
			{
				result = col.Clear();
				if (result.IsSuccess)
				{
					col.IncidentLink = incidentonIndex;
					result = col.Load();
				}
				if ( result.IsSuccess )
				{
					string sControlID = GetControlName( m_LinkedIncident_GridID );
					if( sControlID != null && sControlID.Length > 0 )
					{
						GridState gridState = this.GetControlValue( sControlID ) as GridState;
						if( gridState != null )
						{
							result = gridState.Refresh( true );
						}
					}
				}
			}
			return result;
		}
        #endregion

		#region Conusumer Affair Tabs Rules
		/// <summary>
		/// The lookup receives the incident key, the "Incident" ID and true; on close,
		/// LoadWorkOrderCollection reloads the grid.
		/// </summary>
		public Result OnAddExistingWorkOrder()
		{
			Result result = Result.Success;

			int ckey = Converter.CastToInt(this.GetStateValue("IncidentKey"));

			result = this.CallChildApplet("Welririx.WorkManagement.WorkOrderLookupApplet"
											, new EventDelegate(LoadWorkOrderCollection)
											, ckey
											, bo_Incident
											, true);

			return result;
		}


		/// <summary>
		/// The lookup is opened with the null string default and false; the selection is handled by
		/// OnReturnFromAddAssetInspection.
		/// </summary>
		public Result OnAddExistingAssetInsp()
		{
			Result result = Result.Success;

			int ckey = Converter.CastToInt(this.GetStateValue("IncidentKey"));

            result += this.CallChildApplet("Welririx.Resources.AssetInspectionLookupApplet",
                                            new EventDelegate( this.OnReturnFromAddAssetInspection ), Welririx.Core.Business.NullDefault.StringDefault, false );

			return result;
		}

		/// <summary>
		/// Takes the first selected row; cell index 9 holds the inspection key. An inspection
		/// already tied to an incident with key above 1 is refused with AssetAlreadyAttached.
		/// Otherwise it is attached to the current incident, updated, and the collection reloaded.
		/// </summary>
		public Result OnReturnFromAddAssetInspection(params object[] parameters)
		{
			Result result = Result.Success;
			if ( parameters != null && parameters.Length > 0 && parameters[0] is GridState )
			{
				GridState gs = (GridState)parameters[0];
				if ( gs.SelectedRows != null && gs.SelectedRows.Count > 0 )
				{
					int iAssetInspkey = Converter.CastToInt(gs.SelectedRows[0].Cells[9].Value);
					IAssetInspection objAssetInsp = (IAssetInspection) this.NewComponent("Welririx.AssetManagement.AssetInspection");
					objAssetInsp.CommonInspectionKey = iAssetInspkey;
					result += objAssetInsp.LoadByKey();

					int iIncidentKey = Converter.CastToInt(this.GetStateValue("IncidentKey"));

					if ( objAssetInsp.Incident.IncidentKey > 1 )
					{
						string msg = "";
						msg = this.LoadLocalString( "AssetAlreadyAttached" );
						result += OpenMessageBox( msg );
					}
					else 
					{
						objAssetInsp.Incident.IncidentKey = iIncidentKey;
						result += objAssetInsp.Update();
						result += this.LoadAssetInspectionCollection();
					}
				}
			}
			return result;
		}

		public Result OnAddAssociatedCase()
		{
			Result result = Result.Success;

			int ckey = Converter.CastToInt(this.GetStateValue("IncidentKey"));

			result = this.CallChildApplet("Welririx.CDR.CodeEnforcement.LookupCodeEnforcementApplet"
											, new EventDelegate(ReloadApplicationIncidentCollection)
											, ckey
											, bo_Incident
											, true
											, false);

			return result;
		}

		public Result OnAddExistingServiceRequest()
		{
			Result result = Result.Success;

			int ckey = Converter.CastToInt(this.GetStateValue("IncidentKey"));

			result += this.CallChildApplet("Welririx.CRM.SRLookupLiteApplet"
											, new EventDelegate(ReloadServiceRequestIncidentCollection)
											, ckey);

			return result;
		}

		/// <summary>
		/// A null or non-numeric key becomes 0, which returns an error result with code -1. With a
		/// positive key, the first selected row's gridAssetTypeValue cell picks the inspection
		/// applet through BaseClassUtil, which opens with no callback. With no selected row nothing
		/// opens and Success is returned.
		/// </summary>
		public Result OpenAssetInspInfoViewer(object key)
		{
			Result result = Result.Success;

			key = key ?? 0;
			int iPrimaryKey = 0;
			int.TryParse(key.ToString(), out iPrimaryKey);

			if (iPrimaryKey > 0)
			{
				string appletMoniker = "";
				GridState grdState = (GridState) this.GetControlValueContaining("gdAssetInsp");

				if (grdState != null && grdState.SelectedRows.Count > 0)
				{
					int assetType = 0;
					int.TryParse(Convert.ToString(grdState.SelectedRows[0].Cells["gridAssetTypeValue"].Value), out assetType);
					appletMoniker = BaseClassUtil.GetAssetInspectionAppletMoniker(assetType, "service");

					result = this.CallChildApplet(appletMoniker, null, iPrimaryKey);
				}
			}
			else
			{
				result = new Result(-1, ResultSeverity.Error, LoadLocalString("AssetInspectionKeyNotFound"));
			}

			return result;
		}

		/// <summary>
		/// These four wrappers pair a link collection ID, the collection shown in the grid and the
		/// grid ID. For example, service requests use IncidentServiceRequest, ServiceRequest and
		/// gdServiceRequests. Their params let them act as child-applet callbacks; keys are
		/// ignored.
		/// </summary>
		public Result ReloadWorkOrderIncidentCollection(params object[] keys)
		{
			return ReloadComponentIncidentCollection(bo_WorkOrderIncidentCollection, bo_WorkOrderCollection, "gdWorkOrders");
		}

		public Result ReloadAssetInspIncidentCollection(params object[] keys)
		{
			return ReloadComponentIncidentCollection(bo_AssetInspectionIncidentCollection, bo_AssetInspectionCollection, "gdAssetInsp");
		}

		public Result ReloadApplicationIncidentCollection(params object[] keys)
		{
			return ReloadComponentIncidentCollection(bo_ApplicationIncidentCollection, bo_CaseCollection, "gdCases");
		}

		public Result ReloadServiceRequestIncidentCollection(params object[] keys)
		{
			return ReloadComponentIncidentCollection(bo_ServiceRequestIncidentCollection, bo_ServiceRequestCollection, "gdServiceRequests");
		}

		/// <summary>
		/// Clears the link collection, sets its Incident filter from state when it is a
		/// service-request or application link collection, and loads it. When links exist, the
		/// target collection is rebuilt from them. On NoDataFound or failure the target is cleared
		/// instead, so the grid shows nothing. The grid refreshes when the last step succeeded.
		/// </summary>
		protected Result ReloadComponentIncidentCollection(string compIncidentID, string compCollectionID, string gridID)
		{
			Result result = Result.Success;
			IReadOnlyComponent incidentCol = this.CompList.GetByID(compIncidentID);
		
			if (incidentCol != null)
			{
				result = incidentCol.Clear();
				if (result.IsSuccess)
				{
					if (incidentCol is IIncidentServiceRequestCollection)
					{
						((IIncidentServiceRequestCollection)incidentCol).Incident = Converter.CastToInt(this.GetStateValue("IncidentKey"));
					}
					else if (incidentCol is IApplicationIncidentLinkCollection)
					{
						((IApplicationIncidentLinkCollection)incidentCol).Incident = Converter.CastToInt(this.GetStateValue("IncidentKey"));
					}

					result = incidentCol.Load();
				}
				if (result.IsSuccess && !result.IsNoDataFound)
				{
					result = ReloadComponentCollection(compIncidentID, compCollectionID);
				}
				else
				{
					// This branch replaces a failed load result with the outcome of clearing the
					// target collection.
					IReadOnlyComponent comCol = this.CompList.GetByID(compCollectionID);
					if (comCol != null)
					{
						result = comCol.Clear();
					}
				}

				if (result.IsSuccess)
				{
					result = SetAssociatedComponentGridStateProperty(gridID);
				}
			}

			return result;
		}

		/// <summary>
		/// Refreshes the grid state found by suffix name; a missing grid is not an error.
		/// </summary>
		protected Result SetAssociatedComponentGridStateProperty(string gridID)
		{
			Result result = Result.Success;
			string sControlID = GetControlName( gridID );
			if( sControlID != null && sControlID.Length > 0 )
			{
				GridState gridState = this.GetControlValue( sControlID ) as GridState;
				if( gridState != null )
				{
					result = gridState.Refresh( true );
				}
			}
			return result;
		}

		/// <summary>
		/// Rebuilds the target collection from the loaded links. Service-request links add their
		/// ServiceRequest objects directly. Application links each load a Case whose CaseNumber is
		/// the link's ApplicationNumber and add it only when found.
		/// </summary>
		protected Result ReloadComponentCollection(string compIncidentID, string compCollectionID)
		{
			Result result = Result.Success;

			/*Based on the Incident Application Link Object get the CEA object 
			 * and pass it to grid
			 * */
			IComponentCollection IncidentServiceRequestColl = CompList.GetByID(compIncidentID) as IComponentCollection;
			if (IncidentServiceRequestColl != null)
			{
				IComponentCollection SRColl = CompList.GetByID(compCollectionID) as IComponentCollection;
				if (SRColl != null)
				{
					result = SRColl.Clear();

					if (result.IsSuccess == true)
					{
						if (IncidentServiceRequestColl is IIncidentServiceRequestCollection)
						{
							foreach (IIncidentServiceRequest isr in (IIncidentServiceRequestCollection)IncidentServiceRequestColl)
							{
								result += SRColl.Add(isr.ServiceRequest);
							}
						}
						else if (IncidentServiceRequestColl is IApplicationIncidentLinkCollection)
						{
							foreach (IApplicationIncidentLink isr in (IApplicationIncidentLinkCollection)IncidentServiceRequestColl)
							{
								// In this branch each case uses `result =`, so only the last
								// case's outcome is returned.
								Cde.ICase aCase = this.NewComponent("Welririx.CDR.CodeEnforcement.Case", this.CurrentUser) as Cde.ICase;
								if (aCase != null)
								{
									aCase.CaseNumber = isr.Application.ApplicationNumber;
									result = aCase.LoadByID();
									if (result.IsSuccess && !result.IsNoDataFound)
									{
										result = SRColl.Add(aCase);
									}
								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Fills the associations tab, then loads linked incidents and each related grid in turn. A
		/// grid whose license is missing is hidden and disabled instead. Each block runs only when
		/// the previous one succeeded. The work order and asset inspection steps share one check,
		/// so the asset inspection step runs even if the work order load failed.
		/// </summary>
		public Result SwapTab_Associations(params object[] keys)
		{
			Result result = Result.Success;

			result = this.FillTab(this.VContext.SourceID, keys[0] as string, PagePath + "/IncidentViewer_Associations.ascx");

			if (result.IsSuccess)
			{
				result = this.LoadLinkedIncidentsToGrid();
			}

			if (result.IsSuccess)
			{
				if (this.CurrentUser.HasLicense(m_licCRM))
				{
					result = this.ReloadServiceRequestIncidentCollection();
				}
				else
				{
					Grid gdServiceRequests = (Grid)this.FindControl("gdServiceRequests");
					if (gdServiceRequests != null)
					{
						gdServiceRequests.Enabled = false;
						gdServiceRequests.Visible = false;
					}
				}
			}

			if (result.IsSuccess)
			{
				//cdr can only be installed with CodeEnforcement
				if (this.CurrentUser.HasLicense("CDR") && this.CurrentUser.HasLicense(m_licCDRCodeEnforcement))
				{
					result = this.ReloadApplicationIncidentCollection();
				}
				else
				{
					Grid gdCases = (Grid)this.FindControl("gdCases");
					if (gdCases != null)
					{
						gdCases.Enabled = false;
						gdCases.Visible = false;
					}
				}
			}

			if (result.IsSuccess)
			{
				if(this.CurrentUser.HasLicense(m_licWorkMgmt))
				{
					result = this.LoadWorkOrderCollection();
				}
				else
				{
					Grid gdWorkOrders = (Grid)this.FindControl("gdWorkOrders");
					if (gdWorkOrders != null)
					{
						gdWorkOrders.Enabled = false;
						gdWorkOrders.Visible = false;
					}
				}

				if(this.CurrentUser.HasLicense(m_licAssetInsp))
				{
					result = this.LoadAssetInspectionCollection();
				}
				else
				{
					Grid gdAssetInsp = (Grid)this.FindControl("gdAssetInsp");
					if (gdAssetInsp != null)
					{
						gdAssetInsp.Enabled = false;
						gdAssetInsp.Visible = false;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Clears the work order collection, filters it by the current incident key, reloads it and
		/// refreshes gdWorkOrders; lookup and create applets use it as their close callback.
		/// </summary>
		public Result LoadWorkOrderCollection(params object[] oParameter)
		{
			Result result = Result.Success;

			int incidentonIndex = Converter.CastToInt( this.GetStateValue("IncidentKey") );
			IWorkOrderCollection col = (IWorkOrderCollection) this.CompList.GetByID(bo_WorkOrderCollection);

			if ( col != null )
			{
				result = col.Clear();
				if (result.IsSuccess)
				{
					col.Incident = incidentonIndex;
					result = col.Load();
				}
				if ( result.IsSuccess )
				{
					string sControlID = GetControlName( "gdWorkOrders" );
					if( sControlID != null && sControlID.Length > 0 )
					{
						GridState gridState = this.GetControlValue( sControlID ) as GridState;
						if( gridState != null )
						{
							result = gridState.Refresh( true );
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Same reload as LoadWorkOrderCollection for the asset inspection collection and
		/// gdAssetInsp.
		/// </summary>
		public Result LoadAssetInspectionCollection(params object[] oParameter)
		{
			Result result = Result.Success;

			int incidentonIndex = Converter.CastToInt(this.GetStateValue("IncidentKey"));
			IAssetInspectionCollection col = (IAssetInspectionCollection) this.CompList.GetByID(bo_AssetInspectionCollection);

			if ( col != null )
			{
				result = col.Clear();
				if (result.IsSuccess)
				{
					col.Incident = incidentonIndex;
					result = col.Load();
				}
				if ( result.IsSuccess )
				{
					string sControlID = GetControlName( "gdAssetInsp" );
					if( sControlID != null && sControlID.Length > 0 )
					{
						GridState gridState = this.GetControlValue( sControlID ) as GridState;
						if( gridState != null )
						{
							result = gridState.Refresh( true );
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Unlinks the first case deleted from gdCases. The case's application key is used to find
		/// the link for the current incident. That link is reloaded and deleted in a "DeleteLink"
		/// transaction, then removed from the link collection, and the matching case is removed
		/// from the case collection. Only the first match is handled, and the grid refreshes
		/// whether or not anything was removed.
		/// </summary>
		public Result RemoveAssociatedCase()
		{
			Result result = Result.Success;
			string sControlID = GetControlName( "gdCases" );
			if( sControlID != null && ( sControlID.Length > 0 ) )
			{
				GridState g = (GridState)this.GetControlValue(sControlID);
				if( g != null )
				{
					int iCaseKey = Converter.CastToInt(g.DeletedKeys[0]);

					if ( iCaseKey > 1 )
					{
						Welririx.CDR.CodeEnforcement.ICase myCEA = (Welririx.CDR.CodeEnforcement.ICase)this.NewComponent("Welririx.CDR.CodeEnforcement.Case", this.CurrentUser);

						if ( myCEA != null )
						{
							myCEA.CaseKey = iCaseKey;
							result = myCEA.LoadByKey();
							if ( result.IsSuccess && !result.IsNoDataFound )
							{
								int iAppKey = myCEA.Application.ApplicationKey;
								int iCurrentIncidentKey = Converter.CastToInt(this.GetStateValue("IncidentKey"));
								IApplicationIncidentLinkCollection oAIColl = (IApplicationIncidentLinkCollection)this.CompList.GetByID(bo_ApplicationIncidentCollection);
								if ( oAIColl != null )
								{
									foreach (IApplicationIncidentLink incident in oAIColl)
									{
										IIncident myInc = incident.Incident;
										if( myInc.IncidentKey == iCurrentIncidentKey )
										{
											if ( incident.Application.ApplicationKey == iAppKey )
											{
												// A fresh link object is loaded by key and deleted,
												// rather than the one being iterated.
												IApplicationIncidentLink appLink = (IApplicationIncidentLink)this.NewComponent("Welririx.CDR.ApplicationIncidentLink", this.CurrentUser);
												if ( appLink == null )
												{
													break;
												}
												appLink.ApplIncidentKey = incident.ApplIncidentKey;
												result += appLink.LoadByKey();
												if ( result.IsSuccess )
												{
													result += appLink.BeginTransaction("DeleteLink");
													if ( result.IsSuccess )
													{
														result += appLink.Delete();
														if ( result.IsSuccess )
														{
                                                            result += appLink.CommitTransaction("DeleteLink");
														}
														else
														{
                                                            result += appLink.RollBackTransaction("DeleteLink");
														}
													}
												}
												if ( !result.IsSuccess)
												{
													break;
												}
												result = oAIColl.Remove(appLink);
												if ( !result.IsSuccess)
												{
													break;
												}
												Welririx.CDR.CodeEnforcement.ICaseCollection oAppalColl = (Welririx.CDR.CodeEnforcement.ICaseCollection)this.CompList.GetByID(bo_CaseCollection);
												if ( oAppalColl == null )
												{
													break;
												}
												foreach (Welririx.CDR.CodeEnforcement.ICase myCase in oAppalColl)
												{
													if ( myCase.CaseKey == iCaseKey)
													{
														result = oAppalColl.Remove(myCase);
														break;
													}
												}
												break;
											}
										}
									}
								}
							}
						}
					}
					g.Refresh( true );
				}
			}
			return result;
		}

		/// <summary>
		/// Same unlink flow as RemoveAssociatedCase, for a service request number deleted from
		/// gdServiceRequests: delete the IncidentServiceRequest link, then drop the request from
		/// the ServiceRequest collection.
		/// </summary>
		public Result RemoveLinkedServiceRequest()
		{
			Result result = Result.Success;

			string sControlID = GetControlName( "gdServiceRequests" );

			if (sControlID != null && (sControlID.Length > 0))
			{
				GridState gridState = (GridState) this.GetControlValue(sControlID);

				if (gridState != null)
				{
					int existServiceRequestNumber = Converter.CastToInt(gridState.DeletedKeys[0]);

					if (existServiceRequestNumber > 1)
					{
						IServiceRequest lnkService = (IServiceRequest)this.NewComponent("Welririx.CRM.ServiceRequest", this.CurrentUser);

						if (lnkService != null)
						{
							lnkService.ServiceRequestNumber = existServiceRequestNumber;
							
							result = lnkService.LoadByKey();

							if (result.IsSuccess && !result.IsNoDataFound)
							{
								int iCurrentIncidentKey = Converter.CastToInt(this.GetStateValue("IncidentKey"));
								IIncidentServiceRequestCollection incidentSRColl = (IIncidentServiceRequestCollection)this.CompList.GetByID(bo_ServiceRequestIncidentCollection);

								if (incidentSRColl != null)
								{
									foreach (IIncidentServiceRequest incidentSR in incidentSRColl)
									{
										IIncident oIncident = incidentSR.Incident;
										if (oIncident.IncidentKey == iCurrentIncidentKey)
										{
											if (incidentSR.ServiceRequest.ServiceRequestNumber == existServiceRequestNumber)
											{
												IIncidentServiceRequest myIncidentSR = (IIncidentServiceRequest)this.NewComponent("Welririx.CRM.IncidentServiceRequest", this.CurrentUser);

												if (myIncidentSR == null)
												{
													break;
												}

												myIncidentSR.IncidentSRKey = incidentSR.IncidentSRKey;

												result += myIncidentSR.LoadByKey();

												if (result.IsSuccess)
												{
													result += myIncidentSR.BeginTransaction("DeleteLink");
													if (result.IsSuccess)
													{
														result += myIncidentSR.Delete();

														if (result.IsSuccess)
														{
															result += myIncidentSR.CommitTransaction("DeleteLink");
														}
														else
														{
															result += myIncidentSR.RollBackTransaction("DeleteLink");
														}
													}
												}

												if (!result.IsSuccess)
												{
													break;
												}

												result = incidentSRColl.Remove(myIncidentSR);

												if (!result.IsSuccess)
												{
													break;
												}

												// IServiceRequestCollection should already be in session via the LinkedCompParent of IncidentServiceRequest
												IServiceRequestCollection colCard = (IServiceRequestCollection)this.CompList.GetByID(bo_ServiceRequestCollection);

												if (colCard == null)
												{
													break;
												}

												foreach (IServiceRequest srObject in colCard)
												{
													if (srObject.ServiceRequestNumber == existServiceRequestNumber)
													{
														result = colCard.Remove(srObject);
														break;
													}
												}
												break;
											}
										}
									}
								}
							}
						}
					}
					gridState.Refresh(true);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the first control-value key that ends with sName, or "" when none does; if
		/// several keys end with the name, enumeration order decides.
		/// </summary>
		private string GetControlName(string sName)
		{
			string name = "";

			IDictionaryEnumerator en = this.VContext.ControlValues.GetEnumerator();
			if (en != null)
			{
				while (en.MoveNext())
				{
					if (en.Key.ToString().EndsWith(sName))
					{
						name = en.Key.ToString();
						break;
					}
				}
			}
			return name;
		}

		/// <summary>
		/// True only when the case collection holds a case with this key; false when the collection
		/// is absent.
		/// </summary>
		private bool HasLinkRelationship(int nCaseKey)
		{
			bool blnRetVal = false;
			Result result = Result.Success;

			Welririx.CDR.CodeEnforcement.ICaseCollection oAppalColl = (Welririx.CDR.CodeEnforcement.ICaseCollection)this.CompList.GetByID(bo_CaseCollection);
			if (oAppalColl != null)
			{
				foreach (Welririx.CDR.CodeEnforcement.ICase appal in oAppalColl)
				{
					if (nCaseKey == appal.CaseKey)
					{
						blnRetVal = true;
						break;
					}
				}
			}
			return blnRetVal;
		}

		/// <summary>
		/// Accepts the address popup close and does nothing.
		/// </summary>
		public Result OnAddressPopupClosed(int key)
		{
			Result result = Result.Success;
			return result;
		}
		#endregion

		#region Map Applet Related Methods
		/// <summary>
		/// Applies a map selection by component type. An address sets AddressKey and, when the
		/// full-address child applet is open, passes it the key through OnAddrPopupClose. A parcel
		/// or property sets the matching key. Other types are ignored, and no Update is called
		/// here.
		/// </summary>
		public Result SetLocation( IComponent SelectedComp )
		{
			Result result = Result.Success;

			IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);
			if(myIncident != null && SelectedComp != null)
			{
				int iKey = Converter.CastToInt(SelectedComp.PrimaryKey);
				if (SelectedComp is Welririx.Property.IAddress)
				{
					myIncident.Address.AddressKey = iKey;

					// Update Full Address
					VisualDelegate oAddressFullAppletDelegate = this.FindChild("Welririx.Property.AddressFullApplet");
					if (oAddressFullAppletDelegate != null)
					{
						result = this.CallChildApplet( oAddressFullAppletDelegate, "OnAddrPopupClose", iKey );
					}
				}
				else if (SelectedComp is Welririx.Property.IParcel)
				{
					myIncident.ParcelKey.ParcelKey = iKey;
				}
				else if (SelectedComp is Welririx.Property.IPropertyInformation)
				{
					myIncident.PropertyKey.PropertyKey = iKey;
				}
			}
			return result;
		}

		/// <summary>
		/// Unlike SetLocation, this saves the incident immediately after setting the coordinates.
		/// </summary>
		public Result SetLocationXY(double X, double Y)
		{
			Result result = Result.Success;

			IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);
			if(myIncident != null)
			{
				myIncident.XCoordinate = X;
				myIncident.YCoordinate = Y;
				result = myIncident.Update();
			}
			return result;
		}

		/// <summary>
		/// Wraps Add in a provider transaction. An exception becomes an error result with code 0,
		/// and the finally block commits on success or rolls back; commit and rollback results are
		/// not returned.
		/// </summary>
		private Result AddComponent(IComponent piComponent)
		{
			Result result = Result.Success;

			this.CurrentUser.GetProvider().BeginTransaction();

			try
			{
				result = piComponent.Add();
			}
			catch (Exception e)
			{
				result += new Result(0, ResultSeverity.Error, e);
			}
			finally
			{
				if (result.IsSuccess)
				{
					this.CurrentUser.GetProvider().Commit();
				}
				else
				{
					this.CurrentUser.GetProvider().Rollback();
				}
			}

			return result;
		}

		/// <summary>
		/// Same pattern as AddComponent for Delete, except that the commit result replaces the
		/// result and the rollback result is added to it.
		/// </summary>
		private Result DeleteComponent(IComponent piComponent)
		{
			Result result = Result.Success;

			this.CurrentUser.GetProvider().BeginTransaction();

			try
			{
				result += piComponent.Delete();
			}
			catch (Exception e)
			{
				result += new Result(0, ResultSeverity.Error, e);
			}
			finally
			{
				if (result.IsSuccess)
				{
					result = this.CurrentUser.GetProvider().Commit();
				}
				else
				{
					result += this.CurrentUser.GetProvider().Rollback();
				}
			}

			return result;
		}

		/// <summary>
		/// Links each asset chosen on the map that is not already on the incident, matching by
		/// PrimaryKey. Each link is added in its own transaction. If any add succeeded, the asset
		/// list is reloaded and the grid refreshed. For example, three assets with one already
		/// linked give two adds; result holds only the last add's outcome.
		/// </summary>
		public Result OnSelectFromMapDrawer(ComponentList complist)
		{
			Result result = Result.Success;

			IDictionaryEnumerator it = (IDictionaryEnumerator)complist.GetEnumerator();
			if (it != null)
			{
				bool hasAdded = false;

				while (it.MoveNext()) 
				{
					IComponent oAssetComp = it.Value as IComponent;
					if (oAssetComp != null && oAssetComp is IBaseAsset) 
					{
						IBaseAsset asset = (IBaseAsset)oAssetComp;

                        //Check if asset has been added to incident, skip if it's already added
                        IIncident incident = (IIncident)this.CompList.GetByID(bo_Incident);
                        bool isAdded = false;
                        foreach (IIncidentAsset incAsset in incident.IncidentsIncAsset)
                        {
                            if (incAsset.Asset.PrimaryKey.Equals(asset.PrimaryKey))
                            {
                                isAdded = true;
                                break;
                            }
                        }

                        if (!isAdded)
                        {
                            IIncidentAsset incident_asset = (IIncidentAsset)this.NewComponent("Welririx.Incident.IncidentAsset");
                            incident_asset.Asset.AssetKey = asset.AssetKey;
                            incident_asset.AssetType = asset.AssetType;
                            incident_asset.Incident = incident;

							// add result for AddComponent for asset to incident_asset
							result = this.AddComponent(incident_asset);
							if (result.IsSuccess)
							{
								hasAdded = true;
							}
                        }
					}
				}

				if (hasAdded)
				{
					//Reload and Refresh Grid
					IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);
					myIncident.IncidentsIncAsset.Load();
					this.RefreshAssetGrid();
				}
			}
			return result;
		}

		/// <summary>
		/// Deletes every incident asset whose AssetKey matches an asset sent from the map, each in
		/// its own transaction, adding all results together. The asset list and grid refresh when
		/// at least one delete succeeded.
		/// </summary>
		public Result OnRemoveFromMapDrawer(ComponentList complist)
		{
			Result result = Result.Success;

			IDictionaryEnumerator it = (IDictionaryEnumerator)complist.GetEnumerator();
			if (it != null)
			{
				bool hasDeleted = false;

				while (it.MoveNext()) 
				{
					IComponent oAssetComp = it.Value as IComponent;
					if (oAssetComp != null && oAssetComp is IBaseAsset) 
					{
						IBaseAsset asset = (IBaseAsset)oAssetComp;

                        IIncident incident = (IIncident)this.CompList.GetByID(bo_Incident);
                        foreach (IIncidentAsset incAsset in incident.IncidentsIncAsset)
                        {
                            if (asset.AssetKey.Equals(incAsset.Asset.AssetKey))
                            {
                                result += this.DeleteComponent(incAsset);
								if (result.IsSuccess)
								{
									hasDeleted = true;
								}
                            }
                        }
					}
				}

				if (hasDeleted)
				{
					//Reload and Refresh Grid
					IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);
					myIncident.IncidentsIncAsset.Load();

					this.RefreshAssetGrid();
				}
			}
			return result;
		}
		#endregion

		#region Command Rule Methods
		/// <summary>
		/// Server rule for the Add Case menu item. It reloads the incident from the state key and
		/// opens case creation with it; on close, the case links are reloaded.
		/// </summary>
		public Result OnAddCase()
		{
			Result result = Result.Success;

			IIncident myIncident = (IIncident)this.NewComponent("Welririx.Incident.Incident", this.CurrentUser);
			if ( myIncident != null )
			{
				myIncident.IncidentKey = Converter.CastToInt(this.GetStateValue("IncidentKey"));
				result += myIncident.LoadByKey();
				if ( result.IsSuccess )
				{
				result = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet"
												, new EventDelegate(ReloadApplicationIncidentCollection),
												myIncident
												, true);
				}
			}
			return result;
		}

		/// <summary>
		/// Server rule for Add Work Order; it passes the CompList incident as-is, without reloading
		/// it.
		/// </summary>
		public Result OnAddWorkOrder()
		{
			Result result = Result.Success;

			IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);
			result = this.CallChildApplet("Welririx.WorkManagement.CreateWorkOrderApplet"
											, new EventDelegate(LoadWorkOrderCollection),
											myIncident
											, false);

			return result;
		}

		/// <summary>
		/// Server rule for Add Service Request; it reloads the incident from state and opens the
		/// call-taking applet, then reloads service-request links on close.
		/// </summary>
		public Result OnAddServiceRequest()
		{
			Result result = Result.Success;

			int Ikey = Converter.CastToInt(this.GetStateValue("IncidentKey"));
			IIncident myIncident = (IIncident)this.NewComponent("Welririx.Incident.Incident", this.CurrentUser);
			if ( myIncident != null )
			{
				myIncident.IncidentKey = Ikey;
				result += myIncident.LoadByKey();
				if ( result.IsSuccess )
				{
					result = this.CallChildApplet("Welririx.CRM.TakeACallApplet"
													, new EventDelegate(ReloadServiceRequestIncidentCollection),
													myIncident );
				}
			}

			return result;
		}
		#endregion

		#region methods to invoke modal window button click rules
		/// <summary>
		/// Passes 1 in the first position, where RuleEditEvent passes the event key; the event grid
		/// refreshes on close.
		/// </summary>
		public Result RuleAddEvent(object parameters)
		{
			Result result = Result.Success;
			IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);

			result += this.CallChildApplet("Welririx.Incident.IncidentEventPopupApplet", new EventDelegate(RefreshEventGrid), 1, myIncident.IncidentKey);
			return result;
		}

		/// <summary>
		/// Opens the event popup only when parameters is an int event key; any other value does
		/// nothing.
		/// </summary>
		public Result RuleEditEvent(object parameters)
		{
			Result result = Result.Success;
			IIncident myIncident = (IIncident)this.CompList.GetByID(bo_Incident);

			if(parameters is int)
			{
				result += this.CallChildApplet("Welririx.Incident.IncidentEventPopupApplet", new EventDelegate(RefreshEventGrid), parameters, myIncident.IncidentKey);
			}
			return result;
		}
		#endregion

		#region Context Action Button Menu

        /// <summary>
        /// Queues one visibility command per Action menu item, and only when the CompList incident
        /// exists. Without overrides, an item shows when the user has both its license and its
        /// access right. For example, a user with the Work Management license but without the work
        /// order create path sees no Add Work Order. Overrides map positions 0, 1 and 2 to work
        /// order, case and service request, so they must supply three values.
        /// </summary>
        private Result SetAccessActionButtonItems(params bool[] isVisibleOverrideArray)
        {
			Result result = Result.Success;

            IIncident oIncident=this.CompList.GetByID(bo_Incident) as IIncident;
            if (oIncident != null)
            {
                if (isVisibleOverrideArray == null || isVisibleOverrideArray.Length == 0)
                {
		            result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility(m_ActionButtonID, true, m_ActionCmdAddNewWO, this.CurrentUser.HasLicense(m_licWorkMgmt) && this.CurrentUser.HaveAccRight(m_accessPath_AddNewWO)));
		            result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility(m_ActionButtonID, true, m_ActionCmdAddNewCase, this.CurrentUser.HasLicense(m_licCDRCodeEnforcement) && this.CurrentUser.HaveAccRight(m_accessPath_AddNewCase)));
		            result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility(m_ActionButtonID, true, m_ActionCmdAddNewServReq, this.CurrentUser.HasLicense(m_licCRM) && this.CurrentUser.HaveAccRight(m_accessPath_AddNewSR)));
                }
                else
                {
                    result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility(m_ActionButtonID, true, m_ActionCmdAddNewWO, isVisibleOverrideArray[0]));
                    result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility(m_ActionButtonID, true, m_ActionCmdAddNewCase, isVisibleOverrideArray[1]));
                    result += Page.AddCommand(new CmdSetActionButtonCommandsVisibility(m_ActionButtonID, true, m_ActionCmdAddNewServReq, isVisibleOverrideArray[2]));
                }
            }

			return result;
        }
		#endregion
	}
}
