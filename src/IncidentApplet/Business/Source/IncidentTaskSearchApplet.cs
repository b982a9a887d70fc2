/*
 * Lists incident tasks, optionally filtered to one incident type, and returns the selected grid
 * value to whoever opened it. A caller passes the type key and the modal flag to the two-argument
 * InitView, which stores them in fields before the standard view setup runs. SaveStateSettings and
 * RetrieveStateSettings carry both fields across requests under their own state keys, and
 * CleanUpStateSettings clears them. The first load runs a search at once. OnSelect closes the view
 * in the same mode it was opened in, passing back the value of the gIncidentTask grid.
 */
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Localization;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;

namespace Welririx.Incident
{
	public class IncidentTaskSearchApplet : SearchApplet
    {
        private bool m_ModalView = false;
        private int m_IncidentTypeKey = 0;

        protected override string PageUrl
        {
            get { return PagePath + "/IncidentTaskSearch.ascx"; }
        }

        public override Result InitView()
        {
            // The modal flag only picks the first argument of the base InitView; the second
            // argument is false in both branches.
            if (m_ModalView)
                return InitView(true, false, PageUrl);
            else
                return InitView(false, false, PageUrl);
        }

        public Result InitView(int iIncidentTypeKey, bool bModal)
        {
            Result lRes = Result.Success;

            // Both fields must be set before InitView() runs, because that call reads m_ModalView
            // to choose how to open.
            m_ModalView = bModal;
            m_IncidentTypeKey = iIncidentTypeKey;
            lRes = InitView();

            return lRes;
        }

        #region state methods

        protected override Result InitialLoad()
        {
            Result lRes = Result.Success;

            lRes = base.InitialLoad();

            // The grid is filled as soon as the view opens, but only if the base load succeeded.
            if (lRes.IsSuccess)
            {
                lRes = PerformSearch();
            }

            return lRes;
        }

        protected override void SaveStateSettings()
        {
            base.SaveStateSettings();

            SaveStateValue("SV_ModalView", m_ModalView);
            SaveStateValue("SV_IncidentTypeKey", m_IncidentTypeKey);
        }

        protected override Result RetrieveStateSettings()
        {
            Result lRes = Result.Success;

            base.RetrieveStateSettings();

            // These casts unbox the stored values, so SaveStateSettings must have stored both keys
            // first; unboxing a null state value would throw.
            m_ModalView = (bool)GetStateValue("SV_ModalView");
            m_IncidentTypeKey = (int)GetStateValue("SV_IncidentTypeKey");

            return lRes;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("SV_ModalView");
            ClearStateValue("SV_IncidentTypeKey");
        }
        #endregion
        
        public override Result PerformSearch()
        {
            Result lRes = Result.Success;

            DBOperativeCollection DBOC = new DBOperativeCollection();

            // The type filter is applied only for keys above 1. For example, a key of 0 or 1 adds
            // no criterion and the search returns tasks of every type, while a key of 5 limits the
            // results to that type.
            if (m_IncidentTypeKey > 1)
                DBOC.Add(new IDOperativeByCommonID("Incident", "IncidentTask.IncidentType", ComparisonOperator.EqualsWithWildcard, m_IncidentTypeKey));   

            lRes = PerformSearch(DBOC, false);

            return lRes;
        }

        public Result OnSelect()
        {
            Result lRes = Result.Success;

            // Close the view the same way it was opened, so a modal caller receives the grid value
            // through its modal callback.
            if (m_ModalView)
            {
                lRes = CloseModalView(GetControlValue("gIncidentTask"));
            }
            else
            {
                lRes = CloseView(GetControlValue("gIncidentTask"));
            }

            return lRes;
        }
		
	}
}
