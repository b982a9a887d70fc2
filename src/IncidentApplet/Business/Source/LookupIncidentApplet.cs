/*
 * Searches incidents, either as a normal page or as a popup. In popup mode it can link the
 * selected incidents to a service request or to a case application before it closes. The InitView
 * overloads write the PopupModal, ServiceRequestNo and ApplicationNo state values. InitialLoad and
 * SelectRecord read those values later, and CleanUpStateSettings clears them. PerformSearch adds
 * join and VIN criteria taken from the edit boxes to the base search. Two popup callbacks copy
 * values returned in a child search's GridState into the service request and created-by boxes.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using System.Collections.Generic;
using Welririx.Core.Data;
using Welririx.CRM;
using Welririx.CDR;

using Welririx.Search;

namespace Welririx.Incident
{
    public class LookupIncidentApplet : SearchApplet
    {
        public override Result InitView()
        {
            // Non-modal entry point; it uses the two-argument base overload and leaves PopupModal
            // unset, so InitialLoad adds no popup controls.
            return base.InitView(false, PagePath + "/LookupIncident.ascx");
        }
        public Result InitView(bool modal)
        {
            // PopupModal is saved only when modal is true. InitialLoad checks only whether the
            // value exists, not what it holds.
            if (modal)
            {
                //Save modal
                SaveStateValue("PopupModal", true);
            }

            return InitView(modal, false, PagePath + "/LookupIncident.ascx");            
        }
        /// <summary>
        /// Always opens modally. Any fromType other than the two listed stores no key to link, but
        /// the view still opens in popup mode.
        /// </summary>
        public Result InitView(int keyNo, string fromType)
        {
            if (fromType == "ServiceRequest")
            {
                SaveStateValue("ServiceRequestNo", keyNo);
            }
            else if (fromType == "Case")
            {
                SaveStateValue("ApplicationNo", keyNo);
            }

            //Save modal
            SaveStateValue("PopupModal", fromType);

            return InitView(true, false, PagePath + "/LookupIncident.ascx");
        }
        
        protected override Result InitialLoad()
        {
            Result lRes = Result.Success;

            object popupModal = GetStateValue("PopupModal");

            // Popup mode inserts an Okay button at the front of the navigation bar and sets the
            // grid's double-click; both run the SelectRecord rule. It also clears the zoom
            // settings of the first grid column.
            if (popupModal != null)
            {
                NavigationBar oNavigationBar = (NavigationBar)GetByID("NavigationBar1");
                if (oNavigationBar != null)
                {
                    Button oButton = new Button();
                    oButton.PredefinedType = Button.PredefinedButtons.Okay;
                    oButton.ClickRuleId = "SelectRecord";
                    oNavigationBar.Items.AddButtonAt(0, oButton);
                }

                //Set up ondoubleclick rule
                Grid oSearchGrid = (Grid)FindControl("gdSearch");
                if (oSearchGrid != null)
                {
                    oSearchGrid.OnDoubleClickRuleId = "SelectRecord";
                    oSearchGrid.Columns[0].ZoomColumn = "";
                    oSearchGrid.Columns[0].Zoom = "";
                }
            }

            // The base load runs after the popup controls are adjusted.
            lRes = base.InitialLoad();

            return lRes;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("ServiceRequestNo");
            ClearStateValue("ApplicationNo");
            ClearStateValue("PopupModal");
        }

        public override Result PerformSearch()
        {
            Result lRes = Result.Success;

            if (Page != null)
            {
                // Before searching, the page is asked to switch the search tab pane to its List
                // tab. This is skipped when there is no Page.
                lRes = Page.AddCommand(new CmdSetCurrentTab("_ctl0_gdSearchTabPane", "List"));    
            }

            DBOperativeCollection DBOC = new DBOperativeCollection();

            // A non-empty asset type code adds a free-form condition that joins INCDNT to INCCOMP
            // on INCKEY; the code value itself is not added to the criteria here.
            if (GetControlValueContaining("ebAssettypecodeEB") != null && !string.IsNullOrEmpty(GetControlValueContaining("ebAssettypecodeEB").ToString()))
            {
                DBOC.Add(new IDOpFreeForm(" AND INCDNT.INCKEY = INCCOMP.INCKEY"));
            }
            string strVIN = Converter.CastToString(GetControlValueContaining("ebVIN"));
            // CastToString turns a missing value into an empty string, so an empty VIN box adds no
            // criteria. Otherwise the code adds a wildcard match on the VIN code and a join of
            // INCDNT to INCVEHDTL.
            if (strVIN != "")
            {
                DBOC.Add(new IDOperativeByCommonID("Incident", "IncidentVehicles.VINNumber.Code", ComparisonOperator.EqualsWithWildcard, strVIN));
                DBOC.Add(new IDOpFreeForm(" AND INCDNT.INCKEY = INCVEHDTL.INCIDENT"));
            }

            lRes = PerformSearch(DBOC, false);
            return lRes;
        }

        public Result OnServiceRequestPopup()
        {
            Result lRes = Result.Success;

            // The current box value, cast to int, is passed as the starting argument of the
            // service request lookup. BackFromServiceRequestPopup receives the result.
            int iSRKey = Converter.CastToInt(GetControlValueContaining("ebServiceRequest"));

            lRes = CallChildApplet("Welririx.CRM.SRLookupApplet", new EventDelegate(BackFromServiceRequestPopup), false, false, iSRKey);

            return lRes;
        }
        public Result BackFromServiceRequestPopup(params object[] info)
        {
            Result lRes = Result.Success;
            // The box changes only when the first argument is a GridState with a selected key; in
            // every case the callback returns success.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState gs = info[0] as GridState;
                if (gs.SelectedKey != null)
                {
                    string strSelected = gs.SelectedKey.ToString();
                    SetControlValueContaining("ebServiceRequest", strSelected);
                }
            }
            return lRes;
        }

        public Result EmployeePopup()
        {
            Result lRes = Result.Success;

            // Opens the employee system search bound to Employee.EmployeeID; EmployeePopupClosed
            // handles the returned selection.
            lRes = SystemPopupSearch("Welririx.Resources.Employee", "Employee.EmployeeID", new EventDelegate(EmployeePopupClosed));

            return lRes;
        }

        public override Result SelectRecord()
        {
            Result lRes = Result.Success;

            // need to find the grid control. It's control id should end in "_gdSearch" 
            System.Collections.IDictionaryEnumerator oDicEnumCV = this.VContext.ControlValues.GetEnumerator();
            string sRVControlId = "";

            while (oDicEnumCV.MoveNext())
            {
                if (oDicEnumCV.Key.ToString().EndsWith("_gdSearch"))
                {
                    sRVControlId = oDicEnumCV.Key.ToString();
                    break;
                }

            }

            GridState gridState = this.GetControlValue(sRVControlId) as GridState;

            // start when no incdient is associated with one of the SR
            int iSRNo = Converter.CastToInt(GetStateValue("ServiceRequestNo"));
            // In the service request case, each selected incident key is loaded. Incidents not yet
            // linked get a link added in a transaction of their own named AddIncSRLink, which is
            // committed on success and rolled back on failure.
            if (GetStateValue("ServiceRequestNo") != null)
            {
                /// get all keys from the selected list of this gridstate ///
                Hashtable htKeys = gridState.GetSelectedList();

                if (htKeys.Keys != null)
                {
                    System.Collections.ArrayList alKeys = new System.Collections.ArrayList(htKeys.Keys);

                    foreach (object oIncidentKey in alKeys)
                    {
                        int iIncidentKey = Converter.CastToInt(oIncidentKey);

                        IIncident oIncident = (IIncident)NewComponent("Welririx.Incident.Incident", CurrentUser);
                        oIncident.IncidentKey = iIncidentKey;
                        lRes = oIncident.LoadByKey();

                        // LoadByKey can succeed with a NoDataFound code. Such keys are skipped
                        // without a link.
                        if (lRes.IsSuccess && lRes.Code != Result.NoDataFound.Code)
                        {
                            IIncidentServiceRequest oIncidentServiceRequest = (IIncidentServiceRequest)NewComponent("Welririx.CRM.IncidentServiceRequest", CurrentUser);

                            if (oIncidentServiceRequest != null)
                            {
                                if (!oIncidentServiceRequest.LinkExists(iIncidentKey, iSRNo ))
                                {
                                    oIncidentServiceRequest.Incident.IncidentKey = iIncidentKey;
                                    oIncidentServiceRequest.ServiceRequest.ServiceRequestNumber = iSRNo;
                                    lRes = oIncidentServiceRequest.BeginTransaction("AddIncSRLink"); ;


                                    if (lRes.IsSuccess)
                                    {
                                        // Add's result is combined with the BeginTransaction
                                        // result, and the combined result decides between commit
                                        // and rollback.
                                        lRes += oIncidentServiceRequest.Add();
                                        if (lRes.IsSuccess)
                                        {
                                            oIncidentServiceRequest.CommitTransaction("AddIncSRLink");
                                        }
                                        else
                                        {
                                            oIncidentServiceRequest.RollBackTransaction("AddIncSRLink");
                                        }
                                    }
                                }
                            }
                        }

                        // The first failure stops the loop. Incidents after it get no link, though
                        // links already committed are kept.
                        if (!lRes.IsSuccess)
                        {
                            break;
                        }
                    }
                }
            }

            //(APPLICATION_NUMBER)
            object objAppKey = GetStateValue("ApplicationNo");
            // Same pattern as the service request block, but for a case application, using
            // ApplicationIncidentLink and a transaction named AddIncAppLink.
            if (objAppKey != null)
            {
                int iAppKey = Converter.CastToInt(objAppKey);

                /// get all keys from the selected list of this gridstate ///
                Hashtable htKeys = gridState.GetSelectedList();

                if (htKeys.Keys != null)
                {
                    System.Collections.ArrayList alKeys = new System.Collections.ArrayList(htKeys.Keys);

                    foreach (object oIncidentKey in alKeys)
                    {
                        int iIncidentKey = Converter.CastToInt(oIncidentKey);

                        IIncident oIncident = (IIncident)NewComponent("Welririx.Incident.Incident", CurrentUser);
                        oIncident.IncidentKey = iIncidentKey;
                        lRes = oIncident.LoadByKey();

                        if (lRes.IsSuccess && lRes.Code != Result.NoDataFound.Code)
                        {
                            IApplicationIncidentLink oAppIncLink = (IApplicationIncidentLink)NewComponent("Welririx.CDR.ApplicationIncidentLink", CurrentUser);

                            if (oAppIncLink != null)
                            {
                                if (!oAppIncLink.LinkExists(iIncidentKey, iAppKey))
                                {
                                    oAppIncLink.Incident.IncidentKey = iIncidentKey;
                                    oAppIncLink.Application.ApplicationKey = iAppKey;
                                    lRes = oAppIncLink.BeginTransaction("AddIncAppLink"); ;


                                    if (lRes.IsSuccess)
                                    {
                                        lRes += oAppIncLink.Add();
                                        if (lRes.IsSuccess)
                                        {
                                            oAppIncLink.CommitTransaction("AddIncAppLink");
                                        }
                                        else
                                        {
                                            oAppIncLink.RollBackTransaction("AddIncAppLink");
                                        }
                                    }
                                }
                            }
                        }

                        // A failure stops the loop here too, and the failing result is kept so the
                        // popup does not close below.
                        if (!lRes.IsSuccess)
                        {
                            break;
                        }
                    }
                }
            }

            // if a record is selected then close the popup window 
            if (gridState.SelectedRows.Count > 0)
            {
                // The popup closes and hands the GridState back only when all the linking above
                // succeeded. Otherwise it stays open and the failing result is returned.
                if (lRes.IsSuccess)
                    lRes = CloseModalView(gridState);
            }
            else
            {
                string strValidationText = "SelectRecord";
                // The localized text is looked up with "SelectRecord" as both key and default, and
                // shown when no row is selected.
                this.LoadLocalString(ref strValidationText, strValidationText);
                this.OpenMessageBox(strValidationText);
            }

            return lRes;
        }

        public Result EmployeePopupClosed(params object[] info)
        {
            Result lRes = Result.Success;

            // If several rows are selected, each match overwrites ebCreatedBy, so the last
            // selected row's employee ID is the one kept.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState gs = (GridState)info[0];
                //look through all rows in the selected collection, take the employee code and put it in the string "selectedKey"
                foreach (GridState.GridRow row in gs.SelectedRows)
                {
                    //search this row for the employeeid collumn, take the key and put it in the string "selectedkey"
                    foreach (GridState.GridCell cell in row.Cells)
                    {

                        if (cell.Column.Bind == "Employee.EmployeeID")
                        {
                            SetControlValueContaining("ebCreatedBy", cell.Value.ToString());
                            // This break leaves only the cell loop; the next selected row is still
                            // scanned.
                            break;
                        }
                    }
                }
            }
            return lRes;
        }
    }
}
