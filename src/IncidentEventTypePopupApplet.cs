/*
 * Runs the event type search in a 610 by 486 modal window for IncidentEventPopupApplet. The
 * incident type key given to InitView is kept through the state methods and used by PerformSearch
 * as a filter. When a row is picked, the grid state goes back to the caller.
 */
using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.Core.Permission;
using Welririx.Core.Data;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
	public class IncidentEventTypePopupApplet : SearchApplet
	{
		protected int m_IncidentType = 1;

		public IncidentEventTypePopupApplet() : base()
		{
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/IncidentEventTypePopup.aspx";
			}
		}

		protected override void SaveStateSettings()
		{
			base.SaveStateSettings();
			SaveStateValue("SV_IncidentType", m_IncidentType);
		}

		protected override Result RetrieveStateSettings()
		{
			m_IncidentType = (int)GetStateValue("SV_IncidentType");

			return base.RetrieveStateSettings();
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("SV_IncidentType");
		}

		public Result InitView(int incidentTypeKey)
		{
			Result m_Result = Result.Success;
			m_IncidentType = incidentTypeKey;

			m_Result += InitView();
			return m_Result;
		}

		public override Result InitView()
		{
			Result m_Result = Result.Success;
			string pageTitle = "";
			pageTitle = base.LoadLocalString("PageTitle");

			m_Result += OpenModalWindow(PageUrl, 610, 486, pageTitle);

			return m_Result;
		}

		public override Welririx.Core.Result PerformSearch()
		{
			Result m_Result = Result.Success;
			// A key above 1 limits results to event types of that incident type, for example key 3
			// matches only types whose IncidentType is 3; otherwise the base search runs without
			// this filter.
			if( m_IncidentType > 1 )
			{
				DBOperativeCollection doc = new DBOperativeCollection();
				doc.Add(new IDOperativeByCommonID("Incident", "IncidentEventType.IncidentType", ComparisonOperator.Equal, m_IncidentType));
				m_Result += PerformSearch(doc, false);
			}
			else
			{
				m_Result += base.PerformSearch();
			}

			return m_Result;
		}

		public override Result DefaultSelectRule()
		{
			Result m_Result = Result.Success;
			GridState selectedGridState = (GridState)GetControlValueContaining("sGrid");

			// With no selection nothing happens and the window stays open, so the caller gets a
			// grid state only when at least one row is selected.
			if (selectedGridState != null && selectedGridState.SelectedRows.Count > 0)
				m_Result += CloseModalView(true, selectedGridState);

			return m_Result;
		}
	}
}
