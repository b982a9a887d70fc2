/*
 * Runs a modal popup that lists the event handlers attached to one event of a business object and
 * lets the user choose, code, edit or delete them. The InitView overloads open the
 * ConditionFormulaPopup page and save the owner moniker, event name, a selected identifier and
 * three access IDs in applet state. InitialLoad reads these back to fill the grid through the
 * page's SelectionGrid, and the action methods also read owner and event from state rather than
 * from fields. Editing and coding new handlers go through CodeEventApplet, with RefreshGrid as the
 * callback.
 */
#region using
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Framework;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.AssetManagement;
using Welririx.Communication;
using Welririx.Incident;
using Welririx.Inspection;
using Welririx.Process;
using Welririx.Permit;
using Welririx.Requests;
using Welririx.Resources;
using Welririx.Core.Base;
#endregion using


namespace Welririx.Incident
{
    public class ConditionFormulaPopupApplet : Welririx.UI.Web.ChildVisualApplet
    {

        #region public void ConditionFormulaPopupApplet()
        public ConditionFormulaPopupApplet()
        {
        }
        #endregion always empty constructor

        #region public properties
        protected override string PageUrl
        {
            get
            {
                // Names the form whose class InitialLoad expects when it casts Page to
                // ConditionFormulaPopup.
                return this.PagePath + "/ConditionFormulaPopup.aspx";
            }
        }
        #endregion

        /// <summary>
        /// Only delegates to the base class. This applet keeps nothing in fields, and every method
        /// reads its values directly from state.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            Result res = base.RetrieveStateSettings();

            return res;
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }
        /// <summary>
        /// Removes the six keys written by the InitView overloads, so a later opening does not
        /// inherit them.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("owner");
            this.ClearStateValue("event");
            this.ClearStateValue("selIdent");
            this.ClearStateValue("AddAccess");
            this.ClearStateValue("UpdAccess");
            this.ClearStateValue("DelAccess");
        }

        #region protected override Result SetDefaultValues()
        /// <summary>
        /// Adds no component to CompList; the grid is built from a DataTable in InitialLoad
        /// instead.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;

            res = base.SetDefaultValues();

            return res;
        }
        #endregion protected override Result SetDefaultValues()

        #region public Result InitView(Object Keys)
        /*
        /// The InitView methods are "overloaded" according to the number and type of parameters.
        */

        [AppletMethodAccess(AllowExecute = true)]
        public Result InitView(string owner, string evtName)
        {
            // Uses the localized default title and -1 as the selected identifier. No access IDs
            // are written here, so InitialLoad reads the AddAccess, UpdAccess and DelAccess keys
            // as whatever state holds.
            return InitView(false, owner, evtName, -1, "");
        }
        #endregion public Result InitView(Object Keys)


        [AppletMethodAccess(AllowExecute = true)]
        public Result InitView(string owner, string evtName, string sPopupTitle)
        {
            // Same as the two-argument form, except that the caller's title is shown.
            return InitView(true, owner, evtName, -1, sPopupTitle);
        }

        [AppletMethodAccess(AllowExecute = true)]
        public Result InitView(string owner, string evtName, string sPopupTitle, int nAddAccess, int nUpdAccess, int nDelAccess)
        {
            Result res = Result.Success;

            // Access IDs are saved before delegating, because the five-argument overload it calls
            // does not write them.
            this.SaveStateValue("AddAccess", nAddAccess);
            this.SaveStateValue("UpdAccess", nUpdAccess);
            this.SaveStateValue("DelAccess", nDelAccess);

            res = InitView(true, owner, evtName, -1, sPopupTitle);

            return res;
        }


        /// <summary>
        /// Shared body for the shorter overloads. It is marked with AllowExecute false, unlike the
        /// other overloads.
        /// </summary>
        [AppletMethodAccess(AllowExecute = false)]
        public Result InitView(bool bUseTitle, string owner, string evtName, int selectedIdent, string sPopupTitle)
        {
            Result res = Result.Success;

            if (bUseTitle == true)
            {
                res = OpenModalWindow(this.PageUrl, ConditionFormulaPopupRes.width, ConditionFormulaPopupRes.height, sPopupTitle);
            }
            else
            {
                string defaultTitle = "Formula Popup";
                // When the FormulaPopup resource is found, LoadLocalString replaces defaultTitle
                // through the ref parameter; otherwise the English text stays as the title.
                res = LoadLocalString(ref defaultTitle, "FormulaPopup");
                // On a failed or empty lookup, a StringNotFound message naming the default title
                // is shown. The window still opens, and res is then replaced by OpenModalWindow's
                // result, so the lookup failure is not returned.
                if (!res.IsSuccess || res.IsNoDataFound)
                {
                    string strMsg = "International String Not Found (52)";
                    res = LoadLocalString(ref strMsg, "StringNotFound", defaultTitle);
                    OpenMessageBox(strMsg);
                }

                res = OpenModalWindow(this.PageUrl, ConditionFormulaPopupRes.width, ConditionFormulaPopupRes.height, defaultTitle);
            }

            // Written whether or not the window opened. InitialLoad, RefreshGrid and the action
            // methods read these keys back.
            this.SaveStateValue("owner", owner);
            this.SaveStateValue("event", evtName);
            this.SaveStateValue("selIdent", selectedIdent);

            return res;
        }

        /// <summary>
        /// Repeats the five-argument body and then stores the three access IDs, so a caller can set
        /// the title, the selected identifier and the access IDs in one call.
        /// </summary>
        [AppletMethodAccess(AllowExecute = true)]
        public Result InitView(bool bUseTitle, string owner, string evtName, int selectedIdent, string sPopupTitle,
                                int nAddAccess, int nUpdAccess, int nDelAccess)
        {
            Result res = Result.Success;

            if (bUseTitle == true)
            {
                res = OpenModalWindow(this.PageUrl, ConditionFormulaPopupRes.width, ConditionFormulaPopupRes.height, sPopupTitle);
            }
            else
            {
                string defaultTitle = "Formula Popup";
                res = LoadLocalString(ref defaultTitle, "FormulaPopup");
                if (!res.IsSuccess || res.IsNoDataFound)
                {
                    string strMsg = "International String Not Found (53)";
                    res = LoadLocalString(ref strMsg, "StringNotFound", defaultTitle);
                    OpenMessageBox(strMsg);
                }

                res = OpenModalWindow(this.PageUrl, ConditionFormulaPopupRes.width, ConditionFormulaPopupRes.height, defaultTitle);
            }

            this.SaveStateValue("owner", owner);
            this.SaveStateValue("event", evtName);
            this.SaveStateValue("selIdent", selectedIdent);

            this.SaveStateValue("AddAccess", nAddAccess);
            this.SaveStateValue("UpdAccess", nUpdAccess);
            this.SaveStateValue("DelAccess", nDelAccess);

            return res;
        }

        /// <summary>
        /// Builds the grid for the first display from the state saved by InitView.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            string owner = (string)this.GetStateValue("owner");
            string evt = (string)this.GetStateValue("event");
            int selectedIdent = (int)this.GetStateValue("selIdent");
            int nAddAccess = Converter.CastToInt(this.GetStateValue("AddAccess"));
            int nUpdAccess = Converter.CastToInt(this.GetStateValue("UpdAccess"));
            int nDelAccess = Converter.CastToInt(this.GetStateValue("DelAccess"));

            // Because this is an as-cast, page is null if PageUrl points at a form of another
            // class.
            ConditionFormulaPopup page = this.Page as ConditionFormulaPopup;

            // The column names are the same as the page's GridColumn fields dispName and intName.
            DataTable tble = new DataTable();
            tble.Columns.Add("dispName");
            tble.Columns.Add("intName");

            // The owner moniker is split into a product family and a business object name;
            // together with the event name, these identify the event to load.
            IWelririxEvent component = (IWelririxEvent)ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, this.CurrentUser);

            component.ProductFamilyName = Moniker.GetFamilyName(owner);
            component.BusinessObjectName = Moniker.GetCompName(owner);
            component.Name = evt;

            res = component.Load();

            // When the event fails to load, the grid gets no data, and its key column and access
            // IDs are left unset.
            if (res.IsSuccess)
            {
                // res is overwritten by the result of loading the handler list. Each handler
                // becomes one row, with its key in intName and its display name in dispName.
                res = component.AssociatedEvents.Load();
                foreach (IEventHandler handler in component.AssociatedEvents)
                {
                    DataRow modrow = tble.NewRow();
                    modrow["intName"] = handler.HandlerKey;
                    modrow["dispName"] = handler.HandlerDisplayName;
                    tble.Rows.Add(modrow);
                }

                page.SelectionGrid.AddData(tble);
                // Keying on intName makes the grid's keys handler keys, which OnDeleteCalculation
                // parses back to an int.
                page.SelectionGrid.KeyColumn = "intName";

                page.SelectionGrid.AddAccessID = nAddAccess;
                page.SelectionGrid.EditAccessID = nUpdAccess;
                page.SelectionGrid.DeleteAccessID = nDelAccess;
            }


            return res;
        }

        #region public methods

        #region public Result EditCalculation(string methodName)
        public Result EditCalculation(string methodName)
        {
            string owner = (string)this.GetStateValue("owner");
            string evt = (string)this.GetStateValue("event");

            GridState gridSelIdent = (GridState)this.GetControlValue("CalcGrid");

            // Opens the code editor on the chosen handler method, passing RefreshGrid as the
            // delegate so the list can be rebuilt after editing. Success is returned whatever this
            // call yields.
            CallChildApplet("Welririx.EventMaintenance.CodeEventApplet", new EventDelegate(RefreshGrid), owner, evt, "component", "", methodName);

            return Result.Success;
        }


        #endregion public Result EditCalculation(string methodName)

        #region public Result CodeNewCalculation()
        public Result CodeNewCalculation()
        {
            string owner = (string)this.GetStateValue("owner");
            string evt = (string)this.GetStateValue("event");


            // Same call as in EditCalculation but without a method name, for coding a new handler.
            CallChildApplet("Welririx.EventMaintenance.CodeEventApplet", new EventDelegate(RefreshGrid), owner, evt, "component");

            return Result.Success;
        }
        #endregion public Result CodeNewCalculation()

        #region public Result OnNavSelect()
        public Result OnNavSelect()
        {
            GridState selectedIdent = (GridState)this.GetControlValue("CalcGrid");

            // Closes the popup and hands the whole grid state, including its selection, back to
            // the caller.
            return this.CloseModalView(selectedIdent);
        }
        #endregion public Result OnNavSelect()

        #region public Result OnDeleteCalculation()
        public Result OnDeleteCalculation()
        {
            Result res = Result.Success;

            string owner = (string)this.GetStateValue("owner");
            string evt = (string)this.GetStateValue("event");


            GridState gridSelIdent = (GridState)this.GetControlValue("CalcGrid");
            // Only the first deleted key is acted on, and the grid state must hold at least one.
            // For example, a key of "17" loads and deletes handler 17.
            int evtKey = int.Parse(gridSelIdent.DeletedKeys[0].ToString());

            IEventHandler eventHandler = (IEventHandler)ServerApplication.NewComponent("Welririx.Core.EventHandler", null, base.CurrentUser);
            eventHandler.HandlerKey = evtKey;

            res = eventHandler.Load();

            // A handler that is no longer found is skipped, and the load result is returned.
            if (res.IsSuccess && !res.IsNoDataFound)
            {
                    if (res.IsSuccess)
                    {
                        // Delete runs even if BeginTransaction fails. The commit happens only when
                        // the accumulated result is still successful; otherwise the transaction is
                        // rolled back.
                        res += eventHandler.BeginTransaction();
                        res += eventHandler.Delete();

                        if (res.IsSuccess)
                        {
                            res += eventHandler.CommitTransaction();
                        }
                        else
                        {
                            res += eventHandler.RollBackTransaction();
                        }

                        // Grid states are updated after both a commit and a rollback.
                        UpdateGridStates();
                    }
                    else
                    {
                        string strMsg = "CannotDeleteProgressionFormula";
                        LoadLocalString(ref strMsg, strMsg);
                        res = OpenMessageBox(strMsg);
                        UpdateGridStates();
                    }
            }

            return res;
        }
        #endregion public Result OnDeleteCalculation()

        #region public Result RefreshGrid(params object[] parms)
        /// <summary>
        /// Callback for CodeEventApplet: reloads the event's handlers into the grid state, using
        /// the owner and event kept in state.
        /// </summary>
        public Result RefreshGrid(params object[] parms)
        {
            Result res = Result.Success;
            string owner = (string)this.GetStateValue("owner");
            string evt = (string)this.GetStateValue("event");
            int selectedIdent = (int)this.GetStateValue("selIdent");

            GridState gridState = (GridState)GetControlValue("CalcGrid");

            DataTable tble = new DataTable();
            tble.Columns.Add("dispName");
            tble.Columns.Add("intName");

            IWelririxEvent component = (IWelririxEvent)ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, this.CurrentUser);

            component.ProductFamilyName = Moniker.GetFamilyName(owner);
            component.BusinessObjectName = Moniker.GetCompName(owner);
            component.Name = evt;

            res = component.Load();

            if (res.IsSuccess)
            {
                component.AssociatedEvents.Load();
                foreach (IEventHandler handler in component.AssociatedEvents)
                {
                    DataRow modrow = tble.NewRow();
                    modrow["intName"] = handler.HandlerKey;
                    modrow["dispName"] = handler.HandlerDisplayName;
                    tble.Rows.Add(modrow);
                }
            }
            // Called even when the event fails to load, so in that case the grid state receives an
            // empty two-column table.
            gridState.AddData(tble, false);
            return res;
        }
        #endregion public Result RefreshGrid(params object[] parms)
        #endregion public methods
    }
}
