/*
 * Shows one incident event in a 610 by 566 modal window, either loaded by key for editing or
 * handed in from a create page. SetDefaultValues registers the event component under
 * bo_IncidentEvent, and every later method fetches that same component from CompList. The incident
 * type and the create-page flag are saved and restored through the state methods so they carry
 * over between requests. The event type is chosen either through IncidentEventTypePopupApplet,
 * whose result comes back in OnReturnFromEventTypePopup, or by typing a code, which
 * RuleEventCodeChanged handles. OnEventSave then either passes the event back to the parent or
 * adds or updates it.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.Core.Permission;
using Welririx.Core.Data;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
	public class IncidentEventPopupApplet : ChildVisualApplet
	{
		/// <summary>
		/// Every method fetches the event by this ID, so it must match the ID given to CompList.Add
		/// in SetDefaultValues and InitView.
		/// </summary>
		const string bo_IncidentEvent = "IncidentEvent";
		/// <summary>
		/// Set only by the object overload of InitView; OnEventSave then hands the event to the
		/// parent instead of saving it.
		/// </summary>
		protected bool m_FromCreatePage = false;
		/// <summary>
		/// Passed to the event type search so it can filter by type; a value of 1 or less leaves
		/// that search unfiltered.
		/// </summary>
		protected int m_IncidentType = 1;

		public IncidentEventPopupApplet() : base()
		{
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/IncidentEventDetailsPopup.aspx";
			}
		}

		protected override Result SetDefaultValues()
		{
			Result m_Result = base.SetDefaultValues();

			if (m_Result.IsSuccess)
				CompList.Add("Welririx.Incident.IncidentEvent", bo_IncidentEvent);

			return m_Result;
		}

		protected override void SaveStateSettings()
		{
			base.SaveStateSettings();
			SaveStateValue("SV_IncidentType", m_IncidentType);
			SaveStateValue("SV_FromCreatePage", m_FromCreatePage);
		}

		/// <summary>
		/// The casts rely on SaveStateSettings having stored both values earlier; a missing value
		/// would make the unboxing cast fail.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			m_IncidentType = (int)GetStateValue("SV_IncidentType");
			m_FromCreatePage = (bool)GetStateValue("SV_FromCreatePage");

			return base.RetrieveStateSettings();
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("SV_IncidentType");
			ClearStateValue("SV_FromCreatePage");
		}

		public Result InitView(int incidentEventKey, int incidentKey)
		{
			Result m_Result = Result.Success;

			IIncidentEvent incidentEvent = (IIncidentEvent)CompList.GetByID(bo_IncidentEvent);
			incidentEvent.IncidentEventKey = incidentEventKey;
			incidentEvent.Incident.IncidentKey = incidentKey;
			m_Result += incidentEvent.Incident.LoadByKey();
			m_IncidentType = incidentEvent.Incident.IncidentType.IncidentTypeKey;

			// Keys of 1 or less mean a new event, so only a larger key loads a stored one;
			// OnEventSave uses the same threshold to choose Add over Update.
			if (incidentEventKey > 1) m_Result += incidentEvent.LoadByKey();

			string pageTitle = "";
			pageTitle = base.LoadLocalString("PageTitle");

			m_Result += OpenModalWindow(PageUrl, 610, 566, pageTitle);
			return m_Result;
		}

		public override Result InitView(object oIncidentEvt)
		{
			Result m_Result = Result.Success;
            
			IIncidentEvent incEvent = (IIncidentEvent)CompList.GetByID(bo_IncidentEvent);
			m_FromCreatePage = true;

			// If the argument is null or not an event, no window opens and Success is returned,
			// although m_FromCreatePage is already set.
			if( oIncidentEvt != null && oIncidentEvt is IIncidentEvent)
			{
				CompList.Add(oIncidentEvt as Welririx.Core.Business.IComponent, bo_IncidentEvent);
				m_IncidentType = ((IIncidentEvent)oIncidentEvt).Incident.IncidentType.IncidentTypeKey;

				string pageTitle = "";
				pageTitle = base.LoadLocalString("PageTitle");

				m_Result += OpenModalWindow(PageUrl, 610, 566, pageTitle);
			}
			
			return m_Result;
		}

		protected override Result InitialLoad()
		{
			Result m_Result = Result.Success;
			m_Result += base.InitialLoad();
			m_Result += CheckDetailPages_Events();

			return m_Result;
		}

		private Result CheckDetailPages_Events()
		{
			Result m_Result = Result.Success;
			IIncidentEvent incidentEvent = (IIncidentEvent)CompList.GetByID(bo_IncidentEvent);
			ArrayList classNames = new ArrayList();
			AgencyPageExtensionColl PageExtensionColl = null;

			bool bEventsAddOn = false;
			ArrayList classList = new ArrayList();

			// Extensions are added only when an event type is chosen (key above 1) and its class
			// name is not blank; for example, key 1 or a class name of only spaces adds none.
			if (incidentEvent.EventType.IncidentEventTypeKey > 1)
			{
				if (incidentEvent.EventType.ClassName.Trim().Length > 0)
				{
					classList.Add(incidentEvent.EventType.ClassName);
					bEventsAddOn = true;
				}

				if (bEventsAddOn)
				{
					m_Result = ServerApplication.GetPageExtensionCollection(classList, out PageExtensionColl);
					if (PageExtensionColl != null)
					{
						// Each extension gets the event as its parent before being placed in the
						// gbAgency group box.
						foreach (AgencyPageExtension ape in PageExtensionColl)
							ape.ParentComponent = incidentEvent;

						if (PageExtensionColl.List.Count > 0)
						{
							GroupBox gb_Agency = (GroupBox)FindControl("gbAgency");
							m_Result += ServerControlUtils.AddPageExtensionCollection(PageExtensionColl, "IncidentEventDetailsPopup.aspx", gb_Agency);
						}
					}
				}
			}

			return m_Result;
		}

		public Result RuleEventCodePopup()
		{
			Result m_Result = Result.Success;
			m_Result += CallChildApplet("Welririx.Incident.IncidentEventTypePopupApplet", new EventDelegate(OnReturnFromEventTypePopup), m_IncidentType);

			return m_Result;
		}

		public Result OnReturnFromEventTypePopup(params object[] parameters)
		{
			Result m_Result = Result.Success;

			// The child search applet closes with its grid state only when at least one row is
			// selected, so SelectedRows[0] is expected to exist.
			if (parameters != null && parameters.Length > 0 && parameters[0] is GridState)
			{
				GridState selectedEventTypeGridState = (GridState)parameters[0];
				int eventTypeKey = Converter.CastToInt(selectedEventTypeGridState.SelectedRows[0].Cells["IncidentEventType.IncidentEventTypeKey"].Value);

				IIncidentEvent incidentEvent = (IIncidentEvent)CompList.GetByID(bo_IncidentEvent);
				incidentEvent.EventType.IncidentEventTypeKey = eventTypeKey;
				m_Result += incidentEvent.EventType.LoadByKey();

				m_Result += SetViewPage(PageUrl);
			}

			return m_Result;
		}

		public Result RuleEventCodeChanged(object parameters)
		{
			Result m_Result = Result.Success;

			object objEventCode = GetControlValueContaining("ebEventType");
			if (objEventCode != null && objEventCode is string)
			{
				IIncidentEvent incidentEvent = (IIncidentEvent)CompList.GetByID(bo_IncidentEvent);
				incidentEvent.EventType.EventCode = objEventCode.ToString();
				// Gives the event type the incident's type so that LoadByID looks the code up
				// within that type; the lookup runs only when that key is above 1.
				incidentEvent.EventType.IncidentType.IncidentTypeKey = incidentEvent.Incident.IncidentType.IncidentTypeKey;

				if (incidentEvent.EventType.IncidentType.IncidentTypeKey > 1)
				{
					m_Result += incidentEvent.EventType.LoadByID();

					// The page is redrawn only when a matching type was found.
					if (m_Result.IsSuccess && !m_Result.IsNoDataFound)
						m_Result += SetViewPage(PageUrl);
				}
			}

			return m_Result;

		}

		public Result OnEventSave()
		{
			Result m_Result = Result.Success;
			bool validate = ValidatePageControls();

			if (validate)
			{
				IIncidentEvent incidentEvent = (IIncidentEvent)CompList.GetByID(bo_IncidentEvent);

				if(m_FromCreatePage)
				{
					SaveStateValueToParent("SV_CreateIncidentEvent", incidentEvent);
					m_Result += CloseModalView(true, true);
				}
				else
				{
					// A blank event code skips saving and returns Success without closing the
					// window.
					if (incidentEvent.EventType.EventCode.Trim().Length > 0)
					{
						// Uses assignment rather than +=, so this result replaces the earlier one;
						// Add or Update runs only if the type loads and exists.
						m_Result = incidentEvent.EventType.Load();

						if (m_Result.IsSuccess && !m_Result.IsNoDataFound)
						{
							if (incidentEvent.IncidentEventKey < 2)
								m_Result += incidentEvent.Add();
							else
								m_Result += incidentEvent.Update();

							if (m_Result.IsSuccess)
							{
								m_Result += CloseModalView(true, incidentEvent.IncidentEventKey);
							}
						}
					}
				}
			}

			return m_Result;
		}
	}

}
