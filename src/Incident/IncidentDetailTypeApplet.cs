/*
 * Runs a modal page that adds or updates one incident detail type and keeps its progress in applet
 * state between requests. InitView(object) chooses Add or Update mode from the kind of key it
 * gets, saves the mode, the incident type key and the page class name, loads the component when it
 * has a key, and then opens the page. OnSaveDetailType reads that state, so InitView(object) must
 * run first. The always-shown toggle, the condition formula popup and the page wizard all edit the
 * same registered component, and CleanUpStateSettings clears each state key saved here.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.Incident 
{
	/// <summary>
	/// Applet that manages pages and templates for an incident detail type
	/// </summary>
	public class IncidentDetailTypeApplet : IncidentTypeBaseApplet
	{
		#region Data Members

		/// Page urls
		private const string m_csDefaultPage = @"/IncidentTypeDetails.aspx";

		#endregion 

		#region Properties
		/// <summary>
		/// Both InitView overloads open this page under the applet's PagePath.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath + m_csDefaultPage;
			}
		}
		#endregion

		#region Overrides

		/// <summary>
		/// init the applet
		/// </summary>
		/// <returns>Success</returns>
		protected override Result SetDefaultValues()
		{
			Result RetVal = Result.Success;

			RetVal = base.SetDefaultValues();

			if(RetVal.IsSuccess)
			{
				// Clearing the list after the base setup removes whatever that setup placed in it,
				// so the list ends up holding only the two components added below.
				RetVal = CompList.Clear();

				if(RetVal.IsSuccess)
				{
				
                    IIncidentDetailType oIType = (IIncidentDetailType) NewComponent("Welririx.Incident.IncidentDetailType");
                    // Registered under bo_IncDetailType; every later handler looks the component
                    // up by this id instead of keeping a field.
                    CompList.Add(oIType, bo_IncDetailType);


                    IIncidentDetailTypeCollection oITypeCol  = (IIncidentDetailTypeCollection) NewComponent("Welririx.Incident.IncidentDetailTypeCollection");
                    // The collection is used only by the Add path of OnSaveDetailType, which adds
                    // the new detail type to it in the same transaction.
                    CompList.Add(oITypeCol, bo_IncDetailTypeCol);
				

				}
			}


			return RetVal;
		}


		/// <summary>
		/// Opens the Incident Type page
		/// </summary>
		/// <returns>Success</returns>
		public override Result InitView()
		{
			// Opens the page without saving the mode, key or m_IsNew state that InitView(object)
			// sets up.
			return OpenModalWindow(PageUrl, 750, 336);
		}


		/// <summary>
		/// Opens the incident type page and loads the relevant information
		/// </summary>
		/// <param name="objKeys">IIncidentType or IncidentKey</param>
		/// <returns>Success or Failure</returns>
		public override Result InitView(object objKeys)
		{
			
			Result eRetVal = Result.Success;

			// used to determin if a page was deleted
			SaveStateValue("IsPageDeleted", false);

			// Only the first two branches use this component; the IIncidentType branch leaves it
			// unloaded.
			IIncidentDetailType oIncDetailType = (IIncidentDetailType) CompList.GetByID(bo_IncDetailType);

			// A detail type with key 0 is treated as new, so it gets Add mode, an empty class name
			// and m_IsNew true. A key of 12 gets Update mode, keeps its ClassName in state for the
			// page wizard's delete handling, and is loaded by that key below.
			if (objKeys is IIncidentDetailType)
			{
				IIncidentDetailType oIType = (IIncidentDetailType) objKeys;
				if (oIType.IncidentDetailTypeKey == 0)
				{
					SaveStateValue("CurrentStatusCheckMode", "Add");
					SaveStateValue(m_CLASSNAME, "");
					SaveStateValue(m_IsNew, true);
				}
				else
				{
					SaveStateValue("CurrentStatusCheckMode", "Update");
					SaveStateValue(m_CLASSNAME, oIType.ClassName);
					SaveStateValue(m_IsNew, false);
					
				}

				// set the key back on the detail type component
					oIncDetailType.IncidentDetailTypeKey = oIType.IncidentDetailTypeKey;

					// save the incident type for the detail 
				SaveStateValue("IncidentTypeKey", oIType.IncidentType.IncidentTypeKey);

				// load the detail object
				eRetVal = oIncDetailType.LoadByKey();
			}
			else if (objKeys is int)
			{
				SaveStateValue("CurrentStatusCheckMode", "Update");
				SaveStateValue(m_IsNew, false);

				// A bare int key always means Update mode. The class name and the incident type
				// key are not saved in this branch.
				oIncDetailType.IncidentDetailTypeKey = (int) objKeys;

				eRetVal = oIncDetailType.LoadByKey();
			  
			}
			else if (objKeys is IIncidentType)
			{
				// a new detail type of this incident type
				SaveStateValue("CurrentStatusCheckMode", "Add");
				SaveStateValue(m_CLASSNAME, "");
				SaveStateValue(m_IsNew, true);
				// Only the parent incident type key is kept here, and OnSaveDetailType writes it
				// onto the new component before Add. Nothing is loaded, so eRetVal stays Success.
				SaveStateValue("IncidentTypeKey", ((IIncidentType) objKeys).IncidentTypeKey);
			}

			
			// A failed LoadByKey stops the page from opening. A key of any other type matches no
			// branch and still opens the page with no mode saved.
			if (eRetVal.IsSuccess)
			{
				SaveStateValue("CurrentPage", "IncidentTypeViewerApplet.aspx");
				eRetVal = OpenModalWindow(PageUrl, 750, 356, "Incident Details");
			}

			return eRetVal;
		}

		/// <summary>
		/// Clears each state key that this applet's handlers save, so the next InitView starts with
		/// no leftover mode, popup or deletion flag.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
						
			ClearStateValue("IncidentTypeKey");
			ClearStateValue("CurrentStatusCheckMode");
			ClearStateValue("CurrentPage");
			ClearStateValue("IsPageDeleted");
			ClearStateValue(m_CLASSNAME);
			ClearStateValue(m_IsNew);
			ClearStateValue("PopupSession");
			ClearStateValue("IncCondition");
		}

		/// <summary>
		/// Loads the components
		/// </summary>
		/// <returns>Success</returns>
		protected override Result InitialLoad()
		{
			Result eRetVal = Result.Success;


			// Open Component
			if(eRetVal.IsSuccess)
			{
				// The comments control is made editable only when the current view is the
				// IncidentTypeDetails page.
				if (VContext.Page.ViewPage.ToString().IndexOf("IncidentTypeDetails") >= 0)
				{
					HTMLComments ctrlComments = (HTMLComments)FindControl("HTMLComments1");
					if (ctrlComments != null)
					{
						ctrlComments.DisabledCanEdit = false;
						ctrlComments.ReadOnly = false;
						ctrlComments.Enabled=true;
					}
				}

				IIncidentDetailType oIncDetType = (IIncidentDetailType) CompList.GetByID(bo_IncDetailType);

				// When the stored flag is "Y", the same handler the checkbox uses is run, so the
				// formula name is stashed and its box disabled. The checkbox is then ticked to
				// match.
				if (oIncDetType.AlwaysShown == "Y")
				{
					eRetVal = eRetVal + OnSelectAlwaysShow();
					CheckBox cbCondAlways = (CheckBox)FindControl("cbAlwaysShow");
					cbCondAlways.Checked = true;
				}
				

			}

			return eRetVal;
		}

		protected override Result InitialLoad(string sType)
		{
			Result eRetVal = Result.Success;

			IIncidentDetailType oIncDetType = (IIncidentDetailType) CompList.GetByID(bo_IncDetailType);
			// The comments control is enabled only when no type is passed. The component fetched
			// above is not used.
			if (sType == null)
			{
				HTMLComments ctrlComments = (HTMLComments)FindControl("HTMLComments1");
				if (ctrlComments != null)
				{
					ctrlComments.DisabledCanEdit = false;
					ctrlComments.ReadOnly = false;
					ctrlComments.Enabled=true;
				}
			}
			return eRetVal;
		}


		/// <summary>
		/// This method marks the detail type as always shown, keeps the current condition formula 
		/// and disables the condition formula textbox
		/// </summary>
		public Result OnSelectAlwaysShow()
		{
			Result eRetVal = Result.Success;

			IIncidentDetailType oIncDetType = (IIncidentDetailType) CompList.GetByID(bo_IncDetailType);

			oIncDetType.AlwaysShown = "Y";
			
			string sCondDispName = oIncDetType.AddOnConditionFormula.HandlerDisplayName;
			// The display name is stashed in state before it is blanked, so OnDeSelectAlwaysShow
			// can put it back if the box is unticked.
			SaveStateValue("IncCondition", sCondDispName);
			oIncDetType.AddOnConditionFormula.HandlerDisplayName = string.Empty;

			eRetVal = EnableControl(GetDecoratedName("ebConditionFormula"), false);

			return eRetVal;
		}

		public Result OnDeSelectAlwaysShow()
		{
			Result eRetVal = Result.Success;
			
			IIncidentDetailType oIncDetType = (IIncidentDetailType) CompList.GetByID(bo_IncDetailType);
			// This relies on OnSelectAlwaysShow having stored "IncCondition" first; the value is
			// read back and converted with ToString.
			string sCondDispName = GetStateValue("IncCondition").ToString();
			oIncDetType.AddOnConditionFormula.HandlerDisplayName = sCondDispName;				
			
			eRetVal = EnableControl(GetDecoratedName("ebConditionFormula"), true);

			oIncDetType.AlwaysShown = "N";

			return eRetVal;
		}




		/// <summary>
		/// This method calls the save procedures for the IncidentType
		/// </summary>
		/// <returns>Success or Failure</returns>
		public Result OnSaveDetailType()
		{
			Result eRetVal = Result.Success;


			// The m_IsNew flag saved by InitView(object) picks between the Add path and the Update
			// path.
			if ((bool)GetStateValue(m_IsNew))
			{
					
				// Set current component (Start or Add) 
				IIncidentDetailType oIType = (IIncidentDetailType) CompList.GetByID(bo_IncDetailType);

				if (oIType != null)
				{
					oIType.IncidentType.IncidentTypeKey = (int)GetStateValue("IncidentTypeKey");

					// The Add and the collection insert share the "AddType" transaction. It is
					// committed and the window closed only when both succeed; any failure rolls it
					// back and leaves the window open.
					oIType.BeginTransaction("AddType");

					eRetVal = oIType.Add();

					if (eRetVal.IsSuccess)
	
					{
						IIncidentDetailTypeCollection oDetCol = (IIncidentDetailTypeCollection) CompList.GetByID(bo_IncDetailTypeCol);

						if (oDetCol != null)
						{
							eRetVal = oDetCol.Add(oIType);

							if (eRetVal.IsSuccess)
							{
								oIType.CommitTransaction("AddType");
								CloseModalView();
							}
							else
							{
								oIType.RollBackTransaction("AddType");
							}
						
						}
						else
						{
							oIType.RollBackTransaction("AddType");
						}
					}
					else
					{
						oIType.RollBackTransaction("AddType");
					}
				
				}

			
			}
			else
			{
				// Set current component (Start or Add) 
				IIncidentDetailType oIType = (IIncidentDetailType) CompList.GetByID(bo_IncDetailType);

				if (oIType != null)
				{
					string sTextBoxName = GetDecoratedName("ebConditionFormula");
					// The condition formula is resolved from the text typed in its box. An empty
					// box clears the formula, and a name that finds no data becomes an error whose
					// message includes that name.
					string sTitle		= (string)GetControlValue(sTextBoxName);

					oIType.AddOnConditionFormula.HandlerDisplayName = sTitle;

					if (sTitle.Length == 0)
					{
						
						oIType.AddOnConditionFormula.Clear();
					}
					else
					{
						eRetVal = oIType.AddOnConditionFormula.LoadByID();
						if (eRetVal.IsNoDataFound)
							eRetVal = new Result(this, 1, ResultSeverity.Error, "There is no condition formula " + sTitle + ".", null);
					}

					// The transaction begins whatever the lookup returned. If eRetVal is already
					// an error, Update is skipped and the else branch rolls back.
					oIType.BeginTransaction("UpdateIncType");

					if (eRetVal.IsSuccess)
						eRetVal = oIType.Update();
					if (eRetVal.IsSuccess)
					{
						oIType.CommitTransaction("UpdateIncType");
						string sClassName = (string)GetControlValue(m_CLASSNAME);
						// When the class name control is empty and the wizard reported a deleted
						// page, the class name that DetailWizardClosed saved in state is passed
						// on.
						if (sClassName.Length == 0 && (bool)GetStateValue("IsPageDeleted"))
						{
							RemoveAgencyPageExtension( (string)GetStateValue(m_CLASSNAME) );
						}
					}
					else
					{
					
						oIType.RollBackTransaction("UpdateIncType");
					}

					// The window is closed only after a successful commit, and its result is
					// combined into the returned Result.
					if (eRetVal.IsSuccess)
						eRetVal = eRetVal + CloseModalView();
				}
			}

			return eRetVal;
		}

		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		public Result RemoveAgencyPageExtension(string PageClass)
		{
			// Returns Success and does nothing, so the call in OnSaveDetailType has no effect.
			Result eRetVal = Result.Success;
			return eRetVal;
		}


		/// <summary>
		/// This function opens the condition formula popup applet
		/// </summary>
		public Result OnDetailConditionFormulaPopup()
		{
			Result eRetVal = Result.Success;

			// The caller's SourceID is saved so that DetailConditionFormulaPopupClosed knows which
			// text box to fill.
			SaveStateValue("PopupSession", VContext.SourceID);

			eRetVal = CallChildApplet("Welririx.Incident.ConditionFormulaPopupApplet",
				new EventDelegate(DetailConditionFormulaPopupClosed),
				true,"Welririx.Incident.Incident","AddIncidentTypeDetail",-1, "Formula Popup", 0, 0, 0);
			
			return eRetVal;
		}

		/// <summary>
		/// This function returns the condition formula entered
		/// </summary>
		public Result DetailConditionFormulaPopupClosed(params object[] val)
		{
			string sCtrlTextBoxName = (string)GetStateValue("PopupSession");
			Result eRetVal = Result.Success;

			IIncidentDetailType oIType = (IIncidentDetailType) CompList.GetByID(bo_IncDetailType);

			// Open the textbox with the condition information
			if (val != null && val.Length > 0 && (val[0] is GridState))
			{
				GridState oGrid = (val[0] as GridState);
				if (oGrid != null && oGrid.SelectedKey != null)
				{
					// The selected key is parsed as an int. Keys of 1 or less leave HandlerKey
					// unchanged, but the text box is still set to the row's dispName value.
					int nCondKey = int.Parse(oGrid.SelectedKey.ToString());

					if (nCondKey > 1 && oIType != null)
						oIType.AddOnConditionFormula.HandlerKey = nCondKey;

					// Set Display Textbox
					if (sCtrlTextBoxName != null)
						return SetControlValue(sCtrlTextBoxName, oGrid.SelectedRows[0].Cells["dispName"].Value.ToString());
				}
			}

			return Result.Success;		
		}



		#endregion

		#region Public Methods
			

		/// <summary>
		/// Event called when user clicksthe Add Page Button (or double clicks on an already existin page extension)
		/// </summary>
		public void OnPage()
		{

	
			IIncidentDetailType oIType = (IIncidentDetailType) CompList.GetByID(bo_IncDetailType);
			// The wizard gets the registered component, and its results come back through
			// DetailWizardClosed.
			CallChildApplet("Welririx.Incident.DetailPageWiz", new EventDelegate(DetailWizardClosed), oIType);
			


		}


		/// <summary>
		/// Called when extension window is closed and sets the page information
		/// </summary>
		/// <param name="val">URL, PageType, Description</param>
		public Result DetailWizardClosed(params object[] val)
		{
			Result eRetVal = Result.Success;

			// When there are enough values, val[0] always becomes the ClassName. A type code of 4
			// in val[1] also marks the page as deleted and saves val[2] under m_CLASSNAME, which
			// OnSaveDetailType later passes to RemoveAgencyPageExtension.
			if (val.Length > 1)		// length = 3
			{					
	
				IIncidentDetailType oIType = (IIncidentDetailType) CompList.GetByID(bo_IncDetailType);

				if (oIType != null)
				{
					if ((int)val[1] == 4)
					{
						SaveStateValue("IsPageDeleted", true);
						SaveStateValue(m_CLASSNAME, (string) val[2]);
					}

					oIType.ClassName = (string)val[0];
				}

			}
			return eRetVal;
		}


		#endregion
	}
}
