/*
 * Edits an existing incident event type, or creates a new one, in a modal page. SetDefaultValues
 * puts a new event type and collection into CompList. InitView loads that event type and saves its
 * incident type key in state under "IncidentTypeKey". CreateEventTypeSaveRule copies the page's
 * control values onto the same component and then either updates it or adds it inside a named
 * provider transaction. Before either write, it checks that the event code is not already used by
 * another event type of the same incident type. The detail wizard callback also writes onto this
 * component, so its value is kept only if the save rule runs afterwards.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.Core.Permission;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;

namespace Welririx.Incident
{
	public class IncidentTypeEventApplet : ChildVisualApplet
	{

		/// <summary>
		/// CompList IDs under which the event type and its collection are registered and later
		/// fetched with GetByID.
		/// </summary>
		private const string bo_Event = "IncidentEventType";
		private const string bo_EventColl = "IncidentEventTypeCollection";
		private const string m_csDefaultPage = "/IncidentTypeEvent.aspx";

		protected override string PageUrl
		{
			get
			{
				return PagePath+m_csDefaultPage;
			}
		}


		/// <summary>
		/// Clears CompList before adding the new components, so that lookups by these IDs find only
		/// the fresh instances.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result rValue = Result.Success;	

			rValue = base.SetDefaultValues();

			if (rValue.IsSuccess)
				rValue = CompList.Clear();

			if (rValue.IsSuccess)
			{
				IIncidentEventType EventType = (IIncidentEventType)NewComponent("Welririx.Incident.IncidentEventType");
				CompList.Add(EventType, bo_Event);

				IIncidentEventTypeCollection iEventTypeColl = (IIncidentEventTypeCollection)NewComponent("Welririx.Incident.IncidentEventTypeCollection");
				CompList.Add(iEventTypeColl, bo_EventColl);
			}

			return rValue;
		}

		public override Result InitView()
		{
			return this.OpenWindow(PageUrl, 650, 400);
		}

		/// <summary>
		/// Accepts either an event type object or an int key. For any other value, nothing is
		/// loaded and no incident type key is saved, but the window still opens when result is a
		/// success.
		/// </summary>
		public override Result InitView(object objKeys)
		{
			Result result = Result.Success;
			IIncidentEventType eventType = (IIncidentEventType)CompList.GetByID(bo_Event);

			if ( objKeys is  IIncidentEventType)
			{
				IIncidentEventType iet = (IIncidentEventType)objKeys;
				eventType.IncidentEventTypeKey = iet.IncidentEventTypeKey;
				// The key is taken from the passed object before loading, because that object
				// already carries its incident type.
				SaveStateValue("IncidentTypeKey", iet.IncidentType.IncidentTypeKey);

				result = eventType.LoadByKey();
			}
				
			else if (objKeys is Int32)
			{
				eventType.IncidentEventTypeKey = (int)objKeys;
				result = eventType.LoadByKey();
				// Here the incident type is known only after LoadByKey, so the state value is
				// saved after the load.
				SaveStateValue("IncidentTypeKey", eventType.IncidentType.IncidentTypeKey);
			}

			if (result.IsSuccess)
			{
				string pageTitle = "";
				pageTitle = base.LoadLocalString(bo_Event);

				result += OpenModalWindow(PageUrl, 650, 400, pageTitle);
			}

			return result;
		}

		/// <summary>
		/// Hands the work to InitView(object) and returns its result.
		/// </summary>
		public Result InitView(object oKey, string sInstanceId) 
		{
			Result result = Result.Success;

			result = InitView(oKey);
            
			return result;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			ClearStateValue("Incident");
			ClearStateValue("IncidentTypeKey");
		}

		protected override Result RetrieveStateSettings() 
		{
			Result result = Result.Success;
			result = base.RetrieveStateSettings (); 
			return result;
		}

		protected override void SaveStateSettings() 
		{
			base.SaveStateSettings ();
		}

		protected override Result InitialLoad() 
		{
			Result result = Result.Success;          
			return result;
		}

		protected override Result InitialLoad(string sType)
		{
			Result result = Result.Success;
			return result;
		}

		/// <summary>
		/// Chooses the update path when the event type key is greater than 1 and the state incident
		/// type matches the loaded event's incident type. All other cases go to the add path, which
		/// first runs ValidatePageControls.
		/// </summary>
		public virtual Result CreateEventTypeSaveRule()
		{
			Result result = Result.Success;
			IIncidentEventType incEvent = (IIncidentEventType)CompList.GetByID(bo_Event);

			incEvent.EventCode = (string)GetControlValueContaining("ebEventCode");
			incEvent.Description = ((string)GetControlValueContaining("ebDescription"));
			incEvent.Comments = ((string)GetControlValueContaining("HTMLComments1"));
			incEvent.ClassName = (string)GetControlValueContaining("ebDetail");

			DateTime dtExpDate;
			// If the date is empty or cannot be parsed, TryParse leaves DateTime.MinValue, so
			// ExpireDate keeps its current value.
			DateTime.TryParse(Convert.ToString(GetControlValueContaining("ebExpireDate")), out dtExpDate);
			if( dtExpDate != DateTime.MinValue )
				incEvent.ExpireDate = dtExpDate;
				
			int incType = Converter.CastToInt(GetStateValue("IncidentTypeKey"));

			if (incEvent.IncidentEventTypeKey > 1 && incType == incEvent.IncidentType.IncidentTypeKey)
			{
				bool rulepass = true;

				// Builds a probe event type with the same code and incident type. If Load finds a
				// row with a different key, the code belongs to another event and the update is
				// refused.
				IIncidentEventType EventCodeCheck = (IIncidentEventType)NewComponent("Welririx.Incident.IncidentEventType");
				EventCodeCheck.EventCode = incEvent.EventCode;

				IIncidentType iInc = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
				iInc.IncidentTypeKey = incType;
				result = iInc.LoadByKey();

				EventCodeCheck.IncidentType = iInc;

				if (result.IsSuccess)
					result = EventCodeCheck.Load();
				if (result.IsSuccess && !result.IsNoDataFound && EventCodeCheck.IncidentEventTypeKey != incEvent.IncidentEventTypeKey)
				{
					result = Page.AddCommand(new CmdSetValidationMsg("ebEventCode", incEvent.EventCode + " is already taken."));
					rulepass = false;
				}

				if (rulepass)
				{
					// The same transaction name is passed to Commit and Rollback. Commit also
					// closes the modal, while a failure rolls back and shows a message box.
					result += incEvent.GetProvider().BeginTransaction("UpdateEvent");

					if (result.IsSuccess)
						result += incEvent.Update();

					if (result.IsSuccess)
					{
						result += incEvent.GetProvider().Commit("UpdateEvent");
						base.CloseModalView();
					}

					else
					{
						incEvent.GetProvider().Rollback("UpdateEvent");
						OpenMessageBox("Event ( " + incEvent.EventCode + " ) update failed.");                
					}
				}

			}
            
			else if (ValidatePageControls())
			{
				// DoesEventCodeExist checks for a duplicate code before adding. A duplicate gets a
				// validation message on the event code control instead of an insert.
				if (!DoesEventCodeExist(incEvent.EventCode))
				{
					incEvent.ProcessCollectionsRecursively = true;

					// Without an incident type key in state, nothing is added and no message is
					// shown.
					if (GetStateValue("IncidentTypeKey") != null)
					{
						IIncidentType iInc = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
						iInc.IncidentTypeKey = incType;
						result = iInc.LoadByKey();

						if (result.IsSuccess && !result.IsNoDataFound)
						{
							incEvent.IncidentType = iInc;

							result += incEvent.GetProvider().BeginTransaction("AddEvent");

							if(result.IsSuccess)
								result += incEvent.Add();
						}

						// If the incident type lookup finds no data, the flow also reaches the
						// failure branch, which rolls back and reports that creation failed.
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							result += incEvent.GetProvider().Commit("AddEvent");
							base.CloseModalView();
						}

						else
						{
							incEvent.GetProvider().Rollback("AddEvent");
							OpenMessageBox("Event ( " + incEvent.EventCode + " ) creation failed.");                    
						}
					}
				}

				else
				{
					result = Page.AddCommand(new CmdSetValidationMsg("ebEventCode", incEvent.EventCode + " is already taken."));
				}

			}

			return result;
		}
        
		public Result EventCloseRule()
		{
			return CloseView(null);
		}


		/// <summary>
		/// Loads every event type of the state incident type and compares codes with string ==,
		/// which is exact and case-sensitive. Returns false if the load fails or no code matches.
		/// </summary>
		protected bool DoesEventCodeExist(string eventCode)
		{
			IIncidentEventTypeCollection eventTypeCollectionForCheck = (IIncidentEventTypeCollection)NewComponent("Welririx.Incident.IncidentEventTypeCollection");
			int incType = Converter.CastToInt(GetStateValue("IncidentTypeKey"));
			if (eventTypeCollectionForCheck != null)
			{
				Result result = Result.Success;
				eventTypeCollectionForCheck.IncidentType = incType;
				result = eventTypeCollectionForCheck.Load(true);

				if (result.IsSuccess)
				{
					foreach (IIncidentEventType eventType in eventTypeCollectionForCheck)
					{
						if (eventType.EventCode == eventCode)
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

		/// <summary>
		/// Returns the first ControlValues key that ends with sName, or "" when none does. Which
		/// key counts as first follows the dictionary's enumeration order.
		/// </summary>
		protected string GetControlName(string sName)
		{
			string sControlName = "";
			System.Collections.IDictionaryEnumerator ide = VContext.ControlValues.GetEnumerator();
			if( ide != null)
			{
				while(ide.MoveNext())
				{
					if( ide.Key.ToString().EndsWith(sName))
					{
						sControlName = ide.Key.ToString();
						break;
					}
				}
			}
			return sControlName;
		}

		/// <summary>
		/// Passes the current event type component to the detail wizard and registers
		/// DetailWizardClosed as the callback.
		/// </summary>
		public void OnDetailPagePopup()
		{
			IIncidentEventType ActivityTypeObj = (IIncidentEventType)CompList.GetByID(bo_Event);
			CallChildApplet("Welririx.Incident.DetailPageWiz", new EventDelegate(DetailWizardClosed), ActivityTypeObj);	
		}

		/// <summary>
		/// Acts only when at least two values come back. It reads val[0] as the class name and
		/// val[1] as an int, and stores the class name on the in-memory event type only, with no
		/// save.
		/// </summary>
		public Result DetailWizardClosed(params object[] val)
		{
			Result result =  Result.Success;
			if(val.Length > 1)
				{
					IIncidentEventType evtType = (IIncidentEventType)CompList.GetByID(bo_Event);
					if (evtType != null)
					{
						int iIncidentEventTypeKey = (int)val[1];
						evtType.ClassName			= (string)val[0];  
						
					}   
				}
		    
		    return result;
		}


	}

}
