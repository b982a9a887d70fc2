using System;
using Welririx.Core.Business;
using Welririx.Javelin.DAL;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.Core.Preferences;
using Welririx.Core.Data;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Security.Application;
using System.Collections;
using System.Web.UI;
using System.Collections.Specialized;

namespace Welririx.Incident
{
    /// <summary>
    /// Applet behind the incident type page. It shows a tree of categories and incident types, plus
    /// grids for one type's tasks, events, details and workflow constraints. Business objects live
    /// in CompList under the bo_ ids, and the selection is kept in applet state.
    /// </summary>
    public class IncidentTypeBaseApplet : ChildVisualApplet
    {
        #region protected member constants - do not use in derived classes

        protected const string bo_Incident = "IncidentType";
        protected const string bo_Inc = "Incident";
        protected const string bo_IncCol = "IncidentCollection";
        protected const string bo_IncidentCol = "IncidentDefinitionCol";
        protected const string bo_IncidentAssetType = "IncidentAssetType";
        protected const string bo_IncidentAssetTypeCol = "IncidentAssetTypeCollection";
        protected const string bo_AssetType = "AssetType";
        protected const string bo_WorkFlow = "IncidentWorkFlow";
        protected const string bo_WorkFlowCol = "IncidentWorkFlowCol";
        protected const string bo_IncConstraintCol = "IncidentConstraintCol";
        protected const string bo_IncConstraint = "IncidentConstraint";
        protected const string bo_WFStatus = "IncidentWorkFlowStatus";
        protected const string bo_WFStatusCol = "IncidentWorkFlowStatusCol";
        protected const string bo_IncCat = "IncidentCategory";
        protected const string bo_IncCatCol = "IncidentCategoryCol";
        protected const string bo_IncDetailType = "IncidentDetailType";
        protected const string bo_IncDetailTypeCol = "IncidentDetailTypeCollection";
        protected const string bo_Tasks = "IncidentTask";
        protected const string bo_TaskCol = "IncidentTaskCollection";
        protected const string bo_Event = "IncidentEventType";
        protected const string bo_EventCol = "IncidentEventTypeCollection";
        /// <summary>
        /// Id of the tree control; every tree command in this class targets it.
        /// </summary>
        protected const string IDC_INCIDENT_TREE = "Tree1";
        #endregion

        /// <summary>
        /// Key of the top category. The tree shows it as "Root"; categories with larger keys appear
        /// as "Category.&lt;key&gt;".
        /// </summary>
        protected const int m_ROOT_DB_KEY = 1;
        protected const string m_DefaultPage = "/IncidentDefinition.aspx";
        protected const string m_IsNew = "IsNew";
        protected const string m_CLASSNAME = "ClassName";

        #region global variables

        protected string CurrentPage
        {
            get
            {
                // Returns "" rather than null when nothing is stored.
                string sCurrentPage;
                sCurrentPage = (string)this.GetStateValue("CurrentPage");
                if (sCurrentPage == null)
                {
                    sCurrentPage = "";
                }
                return sCurrentPage;
            }
            set
            {
                this.SaveStateValue("CurrentPage", value);
            }
        }

        protected override string PageUrl
        {
            get
            {
                return (this.PagePath + m_DefaultPage);
            }
        }
       
        #endregion

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();      

            //clear all the viewstates
            this.ClearStateValue("CurrentPage");
            // Clears the state keys this applet writes across postbacks.
            this.ClearStateValue("IncidentTypeCode");
            this.ClearStateValue("IncidentTypeKey");
            this.ClearStateValue("CategoryKey");
            this.ClearStateValue("ExpandTreeMode");
            this.ClearStateValue("CurrentMode");
            this.ClearStateValue("_WorkFlowConfig");
        }

        /// <summary>
        /// Dynamically load the tree on the defined section of the page during
        /// startup in response to a Page.OnLoad event.
        /// </summary>
		/// <returns>Result status</returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            res = base.InitialLoad();
            if (res.IsSuccess)
            {
                // The workflow config is loaded before the tree; if it fails, the tree is not
                // built.
                res = LoadIncWorkFlowConfig();
                //After setting default business objects, construct trees and menus
                if (res.IsSuccess)
                {
                    //// Call method to load the tree
                    res = PopulateChildNodes("Root");
                }
            }
            return res;
        }

		/// <returns>Result status</returns>
        public override Result InitView()
        {
            Result res = Result.Success;
            // Set page for output
            base.SetViewPage(this.PageUrl);
            return res;
        }

		/// <summary>
		/// Sets state defaults for newly created business object members.
		/// </summary>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;
            res = base.SetDefaultValues();
            if (res.IsSuccess)
            {
                // Registers the business objects under the bo_ ids. The handlers below fetch them
                // with GetByID and use them without null checks, so each id must be registered
                // here.
                IIncidentCategory incCategory = (IIncidentCategory)this.NewComponent("Welririx.Incident.IncidentCategory");
                this.CompList.Add(incCategory, bo_IncCat);

                IIncidentCategoryCollection incCategoryCol = (IIncidentCategoryCollection)this.NewComponent("Welririx.Incident.IncidentCategoryCollection");
                this.CompList.Add(incCategoryCol, bo_IncCatCol);

                IIncidentType incDefinition = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
                this.CompList.Add(incDefinition, bo_Incident);

                IIncidentTypeCollection incDefinitionCol = (IIncidentTypeCollection)NewComponent("Welririx.Incident.IncidentTypeCollection");
                this.CompList.Add(incDefinitionCol, bo_IncidentCol);

                IIncident inc = (IIncident)NewComponent("Welririx.Incident.Incident");
                inc.AutoLoad = false;
                inc.ProcessCollectionsRecursively = true;
                this.CompList.Add(inc, bo_Inc);

                IIncidentCollection incCol = (IIncidentCollection)NewComponent("Welririx.Incident.IncidentCollection");
                this.CompList.Add(incCol, bo_IncCol);

                IIncidentTask tasks = (IIncidentTask)NewComponent("Welririx.Incident.IncidentTask");
                this.CompList.Add(tasks, bo_Tasks);

                IIncidentTaskCollection tasksCol = (IIncidentTaskCollection)NewComponent("Welririx.Incident.IncidentTaskCollection");
                this.CompList.Add(tasksCol, bo_TaskCol);

                IIncidentEventType events = (IIncidentEventType)NewComponent("Welririx.Incident.IncidentEventType");
                this.CompList.Add(events, bo_Event);

                IIncidentEventTypeCollection eventsCol = (IIncidentEventTypeCollection)NewComponent("Welririx.Incident.IncidentEventTypeCollection");
                this.CompList.Add(eventsCol, bo_EventCol);

                IIncidentConstraint oIncWorkFlow = (IIncidentConstraint)this.NewComponent("Welririx.Incident.IncidentConstraint");
                this.CompList.Add(oIncWorkFlow, bo_IncConstraint);

                IIncidentConstraintCollection oIncWorkFlowCol = (IIncidentConstraintCollection)this.NewComponent("Welririx.Incident.IncidentConstraintCollection");
                this.CompList.Add(oIncWorkFlowCol, bo_IncConstraintCol);

                IIncidentDetailType oIncDetailType = (IIncidentDetailType)this.NewComponent("Welririx.Incident.IncidentDetailType");
                this.CompList.Add(oIncDetailType, bo_IncDetailType);

                IIncidentDetailTypeCollection oIncDetailTypeCol = (IIncidentDetailTypeCollection)this.NewComponent("Welririx.Incident.IncidentDetailTypeCollection");
                this.CompList.Add(oIncDetailTypeCol, bo_IncDetailTypeCol);

        }
            return res;
        }

        /// <summary>
        /// Method searches the incident types based on the key word provided by the user for incident code.
        /// The search result are shown in a grid.
        /// If the keyword is an empty string then all the incident types are shown.
        /// </summary>
		/// <returns>Result status</returns>
        public Result SearchForIncidentTypes()
        {
            Result res = Result.Success;
            string strSearchKeyWord = "";
            //refresh theTree
            res = base.Page.AddCommand(new CmdResetNode(IDC_INCIDENT_TREE,"Root"));
            //get the keyword from the control on the page
            strSearchKeyWord = (string)GetControlValueContaining("ebIncidentCode");
            // An empty keyword rebuilds the whole tree from Root.
            if (strSearchKeyWord == "")
            {
                res = PopulateChildNodes("Root");
            }
            else
            {
                ArrayList arrMatchList = new ArrayList();
                ArrayList arrParentListArray = new ArrayList();

                if ((arrMatchList != null) && (arrParentListArray != null))
                {
                    //Search for incident code
                    res = SearchByIncidentCode(strSearchKeyWord, arrMatchList, arrParentListArray);
                    if (res.IsSuccess)
                    {
                        // += keeps the search result and adds the expand result to it.
                        res += ExpandTree(arrParentListArray, arrMatchList);
                    }
                    else
                    {
                        res = new Result(0, ResultSeverity.Error, "Error searching by Incident Code");
                    }
                }
            }
            return res;
        }

        /// <summary>
        ///  Method searches the incident types based on the key word provided by the user for incident code.
        /// Search result incident nodes are added to ArrayList objMatchList
        /// </summary>
        /// <param name="sKeyWord"> identifie</param>
        /// <param name="objMatchList">Contains all the nodes which have to be shown in the Search result tree</param>
        /// <param name="objParentListArray">Parent nodes of the incident in objMatchList</param>
        protected Result SearchByIncidentCode(string sKeyWord, ArrayList objMatchList, ArrayList objParentListArray)
        {
            Result res = Result.Success;    // carries results
            IIncidentTypeCollection oIncTypeColl;   // to get the incidents
            IIncidentType incident;     // To access the data object bag of an incident
            int iCatID;     //category key
            // Get the Incident collection
            oIncTypeColl = (IIncidentTypeCollection)ServerApplication.NewComponent("Welririx.Incident.IncidentTypeCollection", null, CurrentUser);
            if (oIncTypeColl != null)
            {
                //Load the incident collection based on the keyword
                res = oIncTypeColl.LoadByKeyWord(sKeyWord);
                // If data is loaded then for every incident get the parent category nodes
                if (res.IsSuccess && res.Code != Result.NoDataFound.Code)
                {
                    for (int i = 0; i < oIncTypeColl.Count; i++)
                    {
                        incident = oIncTypeColl[i];
                        //objMatchList contains the incidents in search result
                        objMatchList.Add("Incident." + incident.IncidentCode);
                        //incidents category key
                        iCatID = incident.Category.IncidentCategoryKey;
                        //Now get the parent nodes for the category of the search result incident
                        res = SearchParentNodes(iCatID, objMatchList, objParentListArray);
                    }
                }
                //show result in a grid
                if (res.IsSuccess)
                {
                    // CategoryKey 1 makes a delete from the result grid rebuild the tree from
                    // Root.
                    this.SaveStateValue("CategoryKey", m_ROOT_DB_KEY);
                    CompList.Add(oIncTypeColl, "IncidentTypeColl");
                    res = SwapView("UserControlContainer1", PagePath + "/IncidentTypesListGrid.ascx");
                }
            }//if incident collection is not null
            return res;
        }//end of method

        /// <summary>
        /// Method gets the parent nodes of the specified category node
        /// </summary>
        /// <param name="intCatNodeID">The category node whose parent has to be retrieved</param>
        /// <param name="oMatchList">The search result nodes</param>
        /// <param name="objParentListArray">contains the parent nodes</param>
        public Result SearchParentNodes(int intCatNodeID, ArrayList oMatchList, ArrayList objParentListArray)
        {
            Result res = Result.Success;    //used to carry the results
            // Worked example: for category 7 whose parent is 4, whose parent is the root 1, the
            // stack receives "Category.7", then 4, then 1. ExpandTree pops 1, 4, "Category.7", so
            // each node is expanded only after the node it hangs under already exists in the tree.
            // The match list gains 7, 4 and 1 as ints.
            Stack oMatchingStack = new Stack();     //used to carry the parent nodes for the category node
            if (oMatchingStack != null)
            {
                string strKeyForThisNode = "Category." + intCatNodeID;
                //if the category is the not parent node (1) then push it on the stack
                if (intCatNodeID > m_ROOT_DB_KEY)
                {
                    oMatchingStack.Push(strKeyForThisNode);
                }
                else
                {
                    oMatchingStack.Push(intCatNodeID);
                }
                // The match list holds category keys as boxed ints and incidents as
                // "Incident.<code>" strings. LoadSelectedNodes tests categories with Contains on
                // the int, so keys must stay ints here.
                if (!oMatchList.Contains(intCatNodeID))
                {
                    //add the node to the search results
                    oMatchList.Add(intCatNodeID);
                }
                //Object to get the incident category data.
                IIncidentCategory oIncCatParent = (IIncidentCategory)ServerApplication.NewComponent("Welririx.Incident.IncidentCategory", null, CurrentUser);
                if (oIncCatParent != null)
                {
                    int iCategory = intCatNodeID;
                    // Climbs until the root key is reached; a start key of 1 or less never enters
                    // the loop. A failed or empty load stops the climb, leaving a partial path,
                    // and that result is returned.
                    while (iCategory > m_ROOT_DB_KEY)
                    {
                        oIncCatParent.IncidentCategoryKey = iCategory;
                        //Load the category based on category key
                        res = oIncCatParent.LoadByKey();
                        if (res.IsSuccess && res.Code != Result.NoDataFound.Code)
                        {
                            //Get the parent category key and push it on the stack
                            iCategory = oIncCatParent.ParentCategory.IncidentCategoryKey;
                            oMatchingStack.Push(iCategory);
                            if (!oMatchList.Contains(iCategory))
                            {
                                //add the node to the search results
                                oMatchList.Add(iCategory);
                            }
                        }
                        else
                        {
                            break;
                        }
                    }//end of while
                }
                // One stack is kept per matched incident, even when several incidents share
                // ancestors. ExpandTree skips nodes it has already expanded.
                objParentListArray.Add(oMatchingStack);
            }
            return res;
        }//end of method

        /// <summary>
        /// Method converts the match list(321,435,stc) into 
        /// proper format for the tree(Category.3,Category.4,etc.) and show the result in it.
        /// </summary>
        /// <param name="objParentListArray">contains the parent list</param>
        /// <param name="objMatchList">The resulting nodes of search</param>
        protected Result ExpandTree(ArrayList objParentListArray, ArrayList objMatchList)
        {
            Result res = Result.Success;    //to carry the results
            int iNodeBeingRequested = 0;   //node to be added
            ArrayList objNodeExpandedList = new ArrayList();    //to avoid loading already loaded nodes

            // Stops at the first failed result across all stacks.
            for (int xList = 0; (res.IsSuccess) && (xList < objParentListArray.Count); xList++)
            {
                Stack oMatchingStack = (Stack)(objParentListArray[xList]);
                object objValue;
                while (oMatchingStack.Count > 0)
                {
                    objValue = oMatchingStack.Pop();
                    if (objValue != null)
                    {
                        string strValue;
                        strValue = objValue.ToString();
                        //the node is a category, after parsing the node key will be obtained
                        if (strValue.StartsWith("Category"))
                        {
                            // Worked example: "Category.12" becomes "12" and then 12. Plain ints
                            // come from the parent walk and are used as they are.
                            strValue = strValue.Substring(strValue.IndexOf(".") + 1);
                            iNodeBeingRequested = int.Parse(strValue);
                        }//if category
                        else
                        {   //the node is a parent
                            iNodeBeingRequested = (int)objValue;
                        }
                        //check if the node has already been expanded
                        if (!objNodeExpandedList.Contains(iNodeBeingRequested))
                        {
                            string strNodeBeingRequested;
                            //form the unique id of the node in tree, 1 means the top node otherwise "Category.nodenbr"
                            if (iNodeBeingRequested == m_ROOT_DB_KEY)
                            {
                                strNodeBeingRequested = "Root";
                            }
                            else
                            {
                                strNodeBeingRequested = "Category." + iNodeBeingRequested.ToString();
                            }

                            //load the expanded nodes
                            res = LoadSelectedNodes(strNodeBeingRequested, objMatchList);
                            if (!res.IsSuccess)
                            {
                                break;
                            }
                            //add the node to list of nodes already expanded
                            objNodeExpandedList.Add(iNodeBeingRequested);
                        }
                    }//end of if obj is not null
                    else
                    {
                        break;
                    }
                }
            }
            return res;
        }//end of method

        /// <summary>
        /// Loads the categories and incident types below the given node that are part of the search result
        /// and adds them to the tree.
        /// </summary>
		/// <param name="strNodeId">The tree node whose children are loaded.</param>
		/// <param name="objMatchList">Matching search results of the tree</param>
		/// <returns>Result status</returns>
        public Result LoadSelectedNodes(string strNodeId, ArrayList objMatchList)
        {
            Result res = Result.Success;
            int iNodeKey;

            //if the node id is root then key = 1
            if (strNodeId == "Root")
                iNodeKey = m_ROOT_DB_KEY;
            else
            {
                string strNodeKeyKey;
                //else parse it out for its key
                strNodeKeyKey = strNodeId.Substring(strNodeId.IndexOf(".") + 1);
                iNodeKey = int.Parse(strNodeKeyKey);
            }

            // get the categories that fall under the category node for getting their data
            IIncidentCategoryCollection oIncCatCol = (IIncidentCategoryCollection)this.NewComponent("Welririx.Incident.IncidentCategoryCollection");
            if (oIncCatCol != null)
            {
                oIncCatCol.ParentCategory = iNodeKey;
                res += oIncCatCol.Load();
                if (res.IsSuccess && oIncCatCol.Count > 0)
                {
                    foreach (IIncidentCategory objIncCat in oIncCatCol)
                    {
                        int iKey = objIncCat.IncidentCategoryKey;
                        //Check if this category is in the search result.
                        if (objMatchList.Contains(iKey))
                        {
                            string sDisplayValueForThisNode = objIncCat.CategoryName;
                            TreeNodeWeb oTreeNode = new TreeNodeWeb(("Category." + iKey.ToString()), sDisplayValueForThisNode);
                            oTreeNode.IconUrl = "folder";
                            // The categories here are loaded without an order, so the tree sorts
                            // them by text.
                            oTreeNode.IsSortedByText = true;
    
                            //command to add node 
                            res = this.Page.AddCommand(new CmdAddTreeNode(IDC_INCIDENT_TREE, strNodeId, oTreeNode));
                            //command to prepare for the addition of related context menu commands
                            MenuCommandCollection oCoreCmdColl = new MenuCommandCollection();
                            string strMsg1 = "Create Category";
                            oCoreCmdColl.Add(new MenuCommand(strMsg1,"OnAddCategory"));

                            string strMsg2 = "Rename Category";
                            oCoreCmdColl.Add(new MenuCommand(strMsg2, "OnUpdateCategory"));

                            string strMsg3 = "Delete Category";
                            oCoreCmdColl.Add(new MenuCommand(strMsg3, "OnDeleteCategory"));

                            string strMsg4 = "Create Incident Code";
                            oCoreCmdColl.Add(new MenuCommand(strMsg4, "CreateIncidentRule"));
                            //command to prepare for the addition of context menu commands to the node
                            CmdAddTreeContextMenuCommands oCmdCategory = new CmdAddTreeContextMenuCommands(IDC_INCIDENT_TREE, ("Category." + iKey.ToString()), true, oCoreCmdColl);
                            //command to add the context menu commands to the node
                            res = this.Page.AddCommand(oCmdCategory);

                            if (res.IsSuccess && !ContainsChildNodes(iKey))
                            {
                                res = Page.AddCommand(new CmdNoMoreTreeNodes(IDC_INCIDENT_TREE, ("Category." + iKey.ToString())));
                            }
                        }
                    }
                }
            }

            //Get all the Incidents and add them to the tree
            IIncidentTypeCollection incidentCol = (IIncidentTypeCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.Incident.IncidentTypeCollection", null, CurrentUser);
            if (res.IsSuccess)
            {
                incidentCol.Category = iNodeKey;
                incidentCol.MaxCollectionRecords = 2000;
                res = incidentCol.Load();
            }
            if (res.IsSuccess && res != Result.NoDataFound)
            {
                foreach (IIncidentType oIncTypeData in incidentCol)
                {
                    string strIncidentCode = oIncTypeData.IncidentCode;

                    //Check if the incident is on the result matchlist
                    if (CaseInsensitiveHas(objMatchList, ("Incident." + strIncidentCode)))
                    {
                        string strDesc = oIncTypeData.Description;
                        string strDisplayDesc = "";
                        // Worked example: a 40 character description shows as the code, " - ", its
                        // first 30 characters and "...". A description of 2 to 30 characters shows
                        // in full after " - ". An empty or one character description shows the
                        // code alone.
                        if (strDesc.Length > 1)
                        {
                            strDisplayDesc = strDisplayDesc + " - ";
                            if (strDesc.Length > 30)
                            {  
                                strDisplayDesc = strDisplayDesc + strDesc.Substring(0, 30) + "...";
                            }
                            else
                            {
                                strDisplayDesc = strDisplayDesc + strDesc;
                            }
                        }
                        TreeNodeWeb oTreeNode = new TreeNodeWeb(("Incident." + strIncidentCode), (strIncidentCode + strDisplayDesc));
                        oTreeNode.IconUrl = "page";
                        oTreeNode.IsSortedByText = true;
                        //add the node to the tree
                        res = this.Page.AddCommand(new CmdAddTreeNode(IDC_INCIDENT_TREE, strNodeId, oTreeNode));
                        // Add context command as well
                        MenuCommandCollection MenuCmdColl = new MenuCommandCollection();
                        string strOpenNodeInfo = "Open Incident Code";
                        res = this.LoadLocalString(ref strOpenNodeInfo, "OpenIncidentCode");
                        MenuCmdColl.Add(new MenuCommand(strOpenNodeInfo, "OpenIncidentNodeRule"));
                        string sDeleteMsg = "Delete Incident Code";
                        res = this.LoadLocalString(ref sDeleteMsg, "DeleteIncidentCode");
                        MenuCmdColl.Add(new MenuCommand(sDeleteMsg, "OnDeleteIncidentNodeRule"));

                        CmdAddTreeContextMenuCommands cmdActivity = new CmdAddTreeContextMenuCommands(IDC_INCIDENT_TREE, ("Incident." + strIncidentCode), true, MenuCmdColl);
                        res = this.Page.AddCommand(cmdActivity);

                        //Set the state
                        this.SaveStateValue("ExpandTreeMode", "Search");
                    }
                }
            }
            return res;
        }//end of method

        /// <summary>
        /// Checks if a particular object member is in an ArrayList, case insensitive
        /// </summary>
        /// <param name="objList">The arraylist to check</param>
        /// <param name="objVal">The value to check</param>
        /// <returns>True or false based on the check for the array list contents.</returns>
        public bool CaseInsensitiveHas(ArrayList objList, object objVal)
        {
            // Items are compared by their upper-case ToString, so the boxed int category keys in a
            // match list never equal an "Incident." string.
            string strValue = objVal.ToString().ToUpper();
            foreach (object item in objList)
            {
                if (strValue == item.ToString().ToUpper())
                {
                    return true;
                }
            }
            return false;
        }
       
        /// <summary>
        /// Rebuilds the children of one node: subcategories in name order, then incident types in
        /// code order. strNodeId is "Root" or the bare category key such as "7", not "Category.7".
        /// int.Parse throws on any other form.
        /// </summary>
        public Result PopulateChildNodes(string strNodeId)
        {
            Result res = Result.Success;
            string sNodeID = "";
            int NodeKey = 0;

            if (strNodeId == "Root")
            {
                NodeKey = m_ROOT_DB_KEY;
                sNodeID = "Root";
            }
            else
            {
                NodeKey = int.Parse(strNodeId);
                sNodeID = ("Category." + strNodeId);
            }

            //Clear the node first
            res = this.Page.AddCommand(new CmdResetNode(IDC_INCIDENT_TREE, sNodeID));

            if (res.IsSuccess)
            {
                //load all the categories under this node
                IIncidentCategoryCollection oIncCatCol = (IIncidentCategoryCollection)this.NewComponent("Welririx.Incident.IncidentCategoryCollection");
                if (oIncCatCol != null)
                {
                    oIncCatCol.ParentCategory = NodeKey;
                    oIncCatCol.SetOrderBy("CategoryName", OrderByDirection.Ascending);
                    oIncCatCol.Load();
                    if (res.IsSuccess && (oIncCatCol.Count > 0))
                    {
                        foreach (IIncidentCategory oIncCat in oIncCatCol)
                        {
                            res = oIncCat.Load();
                            if (res.IsSuccess)
                            {
                                //get the category key
                                int iKey = oIncCat.IncidentCategoryKey;
                                //get the key for node to be added
                                string sKey = "Category." + iKey.ToString();
                                //get the category name
                                string sName = oIncCat.CategoryName;

                                //command to prepare for the addition of related context menu commands
                                MenuCommandCollection oCmdCollection = new MenuCommandCollection();

                                //Add Permissions
                                string sAddCategory = "Create A Category";
                                res = this.LoadLocalString(ref sAddCategory, "CreateCategory");
                                // The same right number gates create, rename and delete of
                                // categories, while creating incident codes is gated by another. A
                                // user with neither right still gets the node, with an empty menu.
                                if (this.CurrentUser.HasAccess(36322))
                                {
                                    oCmdCollection.Add(new MenuCommand(sAddCategory, "OnAddCategory"));
                                }

                                //Update Permissions
                                string sRenameCategory = "Rename Category";
                                res = this.LoadLocalString(ref sRenameCategory, "RenameCategory");
                                if (this.CurrentUser.HasAccess(36322))
                                {
                                    oCmdCollection.Add(new MenuCommand(sRenameCategory, "OnUpdateCategory"));
                                }

                                //Delete Permissions
                                string sDeleteCategory = "Delete Category";
                                res = this.LoadLocalString(ref sDeleteCategory, "DeleteCategory");
                                if (this.CurrentUser.HasAccess(36322))
                                {
                                    oCmdCollection.Add(new MenuCommand(sDeleteCategory, "OnDeleteCategory"));
                                }

                                //Create Incident Code Permissions

                                string sCreateIncidentCode = "Create Incident Code";
                                res = this.LoadLocalString(ref sCreateIncidentCode, "CreateIncidentCode");
                                if (this.CurrentUser.HasAccess(35757))
                                {
                                    oCmdCollection.Add(new MenuCommand(sCreateIncidentCode, "CreateIncidentRule"));
                                }

                                //command to prepare for the addition of context menu commands to the node
                                CmdAddTreeContextMenuCommands oCmdCategory = new CmdAddTreeContextMenuCommands(IDC_INCIDENT_TREE, sKey, true, oCmdCollection);
                                //prepare for adding the tree node for category
                                TreeNodeWeb oTreeNode = new TreeNodeWeb(sKey, sName);
                                oTreeNode.IconUrl = "folder";
                                // Sorting by text is off because the collections were already
                                // loaded in name and code order.
                                oTreeNode.IsSortedByText = false;
                                //command to add node 
                                res = this.Page.AddCommand(new CmdAddTreeNode(IDC_INCIDENT_TREE, sNodeID, oTreeNode));
                                //command to add the context menu commands to the node
                                if (res.IsSuccess)
                                {
                                    res = this.Page.AddCommand(oCmdCategory);
                                }
                                // A category with neither subcategories nor incident types is
                                // marked as having no more nodes.
                                if (res.IsSuccess && !ContainsChildNodes(iKey))
                                {
                                    res = Page.AddCommand(new CmdNoMoreTreeNodes(IDC_INCIDENT_TREE, sKey));
                                }
                            }
                        }
                    }

                    //Get all the Incidents to be added to this node      
                    IIncidentTypeCollection incidentCol = (IIncidentTypeCollection)NewComponent("Welririx.Incident.IncidentTypeCollection");
                    if (incidentCol != null)
                    {
                        incidentCol.Category = NodeKey;
                        // The same 2000 record limit is set wherever incident types are listed
                        // under a node.
                        incidentCol.MaxCollectionRecords = 2000;
                        incidentCol.SetOrderBy("IncidentCode", OrderByDirection.Ascending);
                        res += incidentCol.Load();
                        if (res.IsSuccess && incidentCol.Count > 0)
                        {
                            foreach (IIncidentType oIncTypeData in incidentCol)
                            {
                                string strIncidentCode = oIncTypeData.IncidentCode;
                                
                                //Command 
                                MenuCommandCollection MenuCmdColl = new MenuCommandCollection();
                                string sOpen = "Open Incident Type";
                                MenuCmdColl.Add(new MenuCommand(sOpen, "OpenIncidentNodeRule"));
                                    
                                string sDelete = "Delete Incident type";
                                MenuCmdColl.Add(new MenuCommand(sDelete, "OnDeleteIncidentNodeRule"));

                                string strDesc = oIncTypeData.Description;
                                string strDisplayDesc = "";
                                // Same description shortening as in LoadSelectedNodes: over 30
                                // characters shows 30 plus "...", and one character or fewer shows
                                // nothing.
                                if (strDesc.Length > 1)
                                {
                                    strDisplayDesc = strDisplayDesc + " - ";
                                    if (strDesc.Length > 30)
                                    {  
                                        strDisplayDesc = strDisplayDesc + strDesc.Substring(0, 30) + "...";
                                    }
                                    else
                                    {
                                        strDisplayDesc = strDisplayDesc + strDesc;
                                    }
                                }
                                CmdAddTreeContextMenuCommands cmdActivity = new CmdAddTreeContextMenuCommands(IDC_INCIDENT_TREE, ("Incident." + strIncidentCode), true, MenuCmdColl);
                                //prepare for adding the tree node for Incident - details as in ,code  
                                TreeNodeWeb oTreeNode = new TreeNodeWeb(("Incident." + strIncidentCode), (strIncidentCode + strDisplayDesc));
                                oTreeNode.IconUrl = "page";
                                oTreeNode.IsSortedByText = false;
                                //command to add node 
                                res = this.Page.AddCommand(new CmdAddTreeNode(IDC_INCIDENT_TREE, sNodeID, oTreeNode));
                                //command to add the context menu commands to the node
                                if (res.IsSuccess)
                                {
                                    res = this.Page.AddCommand(cmdActivity);
                                }
                            }
                        }
                    }
                }
            }//end of if res.IsSuccess                  
            return res;
        }//end of method

        /// <summary>
		/// Method to check if the category node has child nodes
		/// </summary>
		/// <param name="iNodeKey">Key of the node whose child nodes have to be checked for. </param>
		/// <returns>True or false depending on the availability of child nodes</returns>
        public bool ContainsChildNodes(int iNodeKey)
        {
            // Subcategories are checked first and end the search; incident types are loaded only
            // when there are none. A failed load counts as no children. Called once for each
            // category added, so filling a node with N subcategories costs up to 2N extra loads.
            Result res = Result.Success; 
            bool bHasChild = false;     //True if has child

            //check if the category in turn contains categories
            IIncidentCategoryCollection oIncCatCol = (IIncidentCategoryCollection)this.NewComponent("Welririx.Incident.IncidentCategoryCollection");
            if (oIncCatCol != null)
            {
                oIncCatCol.ParentCategory = iNodeKey;
                res += oIncCatCol.Load();
                if (res.IsSuccess && oIncCatCol.Count > 0)
                {
                    bHasChild = true;
                    return bHasChild;
                }
            }

            //if category does not have categories then check for incidents that fall under that category
            if (bHasChild == false)
            {
                IIncidentTypeCollection oTempIncCol = (IIncidentTypeCollection)this.NewComponent("Welririx.Incident.IncidentTypeCollection");
                if (oTempIncCol != null)
                {
                    oTempIncCol.Category = iNodeKey;
                    res += oTempIncCol.Load();
                    if (res.IsSuccess && oTempIncCol.Count > 0)
                    {
                        bHasChild = true;
                    }
                }
            }
            return bHasChild;                  
        }//end of method


        /// <summary>
        /// Method shows the wizard to create an incident which will be linked to a category node
        /// </summary>
        public void CreateIncidentRule()
        {
            Result res = Result.Success;
            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;
            if (oCurrentNodeSelection != null)
            {
                //define the category on which the incident has been added
                string strCurrentCategory = "";
                //the node id descibing the node on which the TheTree is focused
                string strNodeId = oCurrentNodeSelection.ActionNodeId;
                //parse the node id for the category key, this is where the incident code will be added
                if (strNodeId.IndexOf("Category.") == 0)
                {
                    strCurrentCategory = strNodeId.Substring(strNodeId.IndexOf(".") + 1);
                }
                //Object to get the latest selected category details
                IIncidentType objIncType = (IIncidentType)(CompList.GetByID(bo_Incident));
                //if the object is not null then remove it from the business objects collection
                if (objIncType != null)
                {
                    CompList.Remove(objIncType, bo_Incident);
                }
                //acquire a new selected wizard data object
                objIncType = (IIncidentType)this.NewComponent("Welririx.Incident.IncidentType");
                objIncType.ProcessCollectionsRecursively = true;
                objIncType.AutoLoad = false;
                //Setting the values for the incident and category in the wizard,remember these get over initialized on pressing next
                objIncType.IncidentCode = "";
                objIncType.IncidentTypeKey = 0;
                if (strCurrentCategory.Length > 0)
                {
                    objIncType.Category.IncidentCategoryKey = int.Parse(strCurrentCategory);
                }
                //add the incident to the overall collection
                this.CompList.Add(objIncType, bo_Incident);
                //Define the title tag on the modal dialog that will be opened
                string sTitle = "Create Incident Type";
                res += this.OpenModalWindow(PagePath + "/CreateIncidentType.aspx", 750, 586, sTitle);
            }            
        }

        /// <summary>
        /// When the save button is clicked on the add button on the wizard, this method is used
        /// </summary>
        public Result CreateIncidentSaveRule()
        {
            Result res = Result.Success;
            //get the selected Incident 
            IIncidentType objIncType = (IIncidentType)(CompList.GetByID(bo_Incident));
            if (ValidatePageControls())
            {
                //get the incident code to be saved
                string strKeyWord = (string)this.GetControlValueContaining("ebIncidentCode");
                //Check for invalid characters in the incident Code
                if (CheckForInvalidCharacters(strKeyWord))
                {
                    // Inquire on the code entered in the wizard. Any result other than NoDataFound
                    // means the code is taken, and the message is attached to the code field
                    // instead of saving.
                    res = objIncType.Inquire();
                    if (!res.IsNoDataFound)
                    {
                        string strMessage = objIncType.IncidentCode + " is already taken.";
                        res = Page.AddCommand(new CmdSetValidationMsg("ebIncidentCode", strMessage));
                    }
                    else
                    {
                        // Create Incident Code and supporting Profiles in the database
                        // Transactions have to be used as while savings is done to different tables,
                        // So Transactions are used - all or none has to be saved
                        res += objIncType.GetProvider().BeginTransaction("AddIncidentType");
                        if (res.IsSuccess)
                        {
                            //add the incident 
                            res += objIncType.Add();
                        }
                        if (res.IsSuccess)
                        {
                            //commit all the changes 
                            res += objIncType.GetProvider().Commit("AddIncidentType");
                            //When the code is added call the OnCloseIncidentTypeAddRule Method which will close the modal dialog - TheWizard
                            //Also refresh the tree and select the node with the added incident code
                            if (objIncType.Category.IncidentCategoryKey > m_ROOT_DB_KEY)
                            {
                                this.CloseModalView("OnCloseIncidentTypeAddRule", objIncType.Category.IncidentCategoryKey);
                            }
                            else
                            {
                                this.CloseModalView("OnCloseIncidentTypeAddRule", m_ROOT_DB_KEY);
                            }
                        }
                        else
                        {
                            //Roll back the changes
                            objIncType.GetProvider().Rollback("AddIncidentType");
                            string strError = "Creation Failed";
                            this.OpenMessageBox(strError);
                        }
                    }//incident is already added
                }
            }
            return res;
        }


        /// <summary>
        /// Method called when new category is saved
        /// </summary>
		/// <returns>Result status</returns>
        public Result OnSaveCategory()
        {
            Result res = Result.Success;
            // CurrentMode is "Add" or "Update", set by OnAddCategory or OnUpdateCategory before
            // the dialog opened.
            string sCurrentMode = (string )GetStateValue("CurrentMode");
            string sCatName = (string)this.GetControlValue("ebCatName");

            //Trim the cat name if it had blank spaces at the begining or at the end
            sCatName = sCatName.Trim();

            //Get the category collection
            IIncidentCategoryCollection oTempIncCatColl = (IIncidentCategoryCollection)this.NewComponent("Welririx.Incident.IncidentCategoryCollection");
            IIncidentCategory oIncCatData = (IIncidentCategory)(CompList.GetByID(bo_IncCat));
            if (oTempIncCatColl != null)
            {
                DBOperativeCollection colOperatives = new DBOperativeCollection();
                // A duplicate is a category with the same name, under the same parent, with a
                // different key. Excluding the category's own key lets a rename keep its current
                // name.
                colOperatives.Add(new IDOperativeByCommonID(bo_Inc, "IncidentCategory.CategoryName", ComparisonOperator.Equal, sCatName));
                colOperatives.Add(new IDOperativeByCommonID(bo_Inc, "IncidentCategory.ParentCategory", ComparisonOperator.Equal, oIncCatData.ParentCategory.IncidentCategoryKey));
                colOperatives.Add(new IDOperativeByCommonID(bo_Inc, "IncidentCategory.IncidentCategoryKey", ComparisonOperator.NotEqual, oIncCatData.IncidentCategoryKey));

                res = oTempIncCatColl.Load(colOperatives);

                if (res.IsSuccess && res != Result.NoDataFound)
                {
                    string sDuplicateNameErrMsg = "choose another name";
                    res = this.LoadLocalString(ref sDuplicateNameErrMsg, "ChooseAnotherName");
                    if ((sDuplicateNameErrMsg != null) && (sDuplicateNameErrMsg.Length > 0))
                    {
                        // The localized text may carry a {0} placeholder for the name.
                        sDuplicateNameErrMsg = string.Format(sDuplicateNameErrMsg, sCatName);
                    }
                    res = this.OpenMessageBox(sDuplicateNameErrMsg);
                }
                else
                {
                    // Names UpdateCategory or SaveCategory to match CurrentMode; any value other
                    // than "Update" counts as an add.
                    if (sCurrentMode == "Update")
                        res += CloseModalView("UpdateCategory");
                    else
                        res += CloseModalView("SaveCategory");
                }
            }
            return res;            
        }

        /// <summary>
        /// Method called when the save button is clicked on the Category pop up
        /// </summary>
        /// <returns>Result status</returns>
        public Result SaveCategory()
        {
            Result res = Result.Success;
            int iParentKey = m_ROOT_DB_KEY;     //the parent key
            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;
            if (oCurrentNodeSelection == null)
            {
                return res;
            }

            //Get the node id of the node selected by the user in TheTree.
            string sNodeId = oCurrentNodeSelection.ActionNodeId;    //the selected node in the tree
            // Worked example: "Category.7" gives "7", which serves both as the parent key and as
            // the argument PopulateChildNodes expects. "Root" is passed on unchanged.
            if (sNodeId == "Root")
            {
                iParentKey = m_ROOT_DB_KEY;
            }
            else
            {
                sNodeId = oCurrentNodeSelection.ActionNodeId.Substring(oCurrentNodeSelection.ActionNodeId.IndexOf(".") + 1);
                iParentKey = int.Parse(sNodeId);
            }

            //Get the name of the category to be added, save it in the business class
            IIncidentCategory objIncCat = (IIncidentCategory)(CompList.GetByID(bo_IncCat));
            //Set the parent category id (the category as highlighted on the category tree)  in the business class
            if (objIncCat != null)
            {
                // The new category hangs under the node the context menu was opened on.
                objIncCat.ParentCategory.IncidentCategoryKey = iParentKey;
                // Create Category and supporting Profiles in the database
                //Provider implementation is done this way since the save is made in more than 1 tables
                // and changes have to be rolled back if there are problems 
                res += objIncCat.GetProvider().BeginTransaction("AddCat");
                if (res.IsSuccess)
                {
                    res = objIncCat.Add();
                }
                if (res.IsSuccess)
                {
                    res += objIncCat.GetProvider().Commit("AddCat");   //commit all the changes put together
                    // Rebuilds the parent so the new category appears under it.
                    res += PopulateChildNodes(sNodeId);
                }
                else
                {
                    //if there were problems the changes done earlier are rolled back using:
                    objIncCat.GetProvider().Rollback("AddCat");
                    string sErr = "Add Category Failed";
                    this.LoadLocalString(ref sErr, "AddFailed");
                    this.OpenMessageBox(sErr);
                }
            }//end of objectatt is not null
            return res;
        }//end of method

        /// <summary>
        /// Method called when the save button is clicked on the Category pop up while updating category
        /// </summary>
        /// <returns>Result status</returns>
        public Result UpdateCategory()
        {
            Result res = Result.Success;

            IIncidentCategory oIncCategory = (IIncidentCategory)(CompList.GetByID(bo_IncCat));
            if (oIncCategory != null)
            {
                res += oIncCategory.GetProvider().BeginTransaction("UpdateCat");
                if (res.IsSuccess)
                {
                    res = oIncCategory.Update();
                }
                if (res.IsSuccess)
                {
                    res += oIncCategory.GetProvider().Commit("UpdateCat");
                    // Rebuilds the parent of the renamed category; a parent key of 1 or less maps
                    // to Root.
                    if (oIncCategory.ParentCategory.IncidentCategoryKey > m_ROOT_DB_KEY)
                    {
                        res += PopulateChildNodes(oIncCategory.ParentCategory.IncidentCategoryKey.ToString());
                    }
                    else
                    {
                        res += PopulateChildNodes("Root");
                    }  
                }
                else
                {//Rollback if problem
                    oIncCategory.GetProvider().Rollback("UpdateCat");
                    string sErr = "Failed To Update";
                    this.LoadLocalString(ref sErr, "FailedToUpdate");
                    this.OpenMessageBox(sErr);
                }
            }//end of objectatt is not null
            return res;
        }//end of method

        
        /// <summary>
        ///This method is used to delete the Definition when the save button clicked on "Definitions"container 
        /// </summary>
		/// <returns>Result status</returns>
        public Result DeleteIncidentTypeRule()
        {
            Result res = Result.Success;

            //Get the key
            string strGridSelector = GetDecoratedName("gIncidentTypes").ToString();
            GridState oGridState = GetControlValue(strGridSelector) as GridState;

            IIncidentType oDefinitionData = (IIncidentType)(NewComponent("Welririx.Incident.IncidentType"));
            if (oDefinitionData != null)
            {
                // Only the first deleted key of the grid is handled.
                oDefinitionData.IncidentTypeKey = int.Parse(oGridState.DeletedKeys[0].ToString());
                res += oDefinitionData.LoadByKey();
            }
            if (res.IsSuccess)
            {
                //get the key to be used later in initialize method
                this.SaveStateValue("IncidentTypeKey", oDefinitionData.IncidentTypeKey);
                res += oDefinitionData.Delete();
                
                if (res.IsSuccess)
                {
                    //UI Updates
                    int intKey = int.Parse(this.GetStateValue("CategoryKey").ToString());
                    this.OnCloseIncidentTypeAddRule(intKey);
                }                
            }
            return res;
        }

        /// <summary>
        /// Method closes the modal dialog when new incident code is added
        /// </summary>
		/// <returns>Result status</returns>
        public Result CreateIncidentCloseRule()
        {
            return CloseModalView("OnClickNodeRefresh", null);
        }            

        /// <summary>
        /// Method to check if the incident code contains "." or "_" as these are
        /// taken as key words 
        /// </summary>
        /// <param name="TextToCheck">String to be checked for</param>
        /// <returns>True or false depending on the result of the check</returns>
        public bool CheckForInvalidCharacters(string TextToCheck)
        {
            // Rejects an empty code, or one containing "." or "_", and shows the localized message
            // itself, so callers only need the bool. Tree node ids are "Incident.<code>" and are
            // split after the first ".".
            Result res = Result.Success;
            bool bResult = true;
            int index = -1;
            if (TextToCheck == "")
            {
                bResult = false;
            }
            index = TextToCheck.IndexOf(".");
            if (index >= 0)
            {
               bResult = false;
            }
            else
            {
                index = TextToCheck.IndexOf("_");
                if (index >= 0)
                {
                    bResult = false;
                }
            }        
            if (bResult == false)
            {
                string sMessage = "Invalid Character";
                this.LoadLocalString(ref sMessage, "InvalidCharacter");
                if ((sMessage != null) && (sMessage.Length > 0))
                {
                    this.OpenMessageBox(sMessage);
                }
            }

            return bResult;
        }//end of method

        /// <summary>
        /// Opens the Pop up Window for the category where category can be added
        /// </summary>
		/// <returns>Result status</returns>
        public Result OnAddCategory()
        {
            Result res = Result.Success;
            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;
            if (oCurrentNodeSelection != null)
            {
                //define the category on which the incident has been added
                string strCurrentCategory = "";
                //the node id descibing the node on which the TheTree is focused
                string strNodeId = oCurrentNodeSelection.ActionNodeId;
                //parse the node id for the category key, this is where the incident code will be added
                if (strNodeId.IndexOf("Category.") == 0)
                {
                    strCurrentCategory = strNodeId.Substring(strNodeId.IndexOf(".") + 1);
                }
                //Object to get the latest selected category details
                IIncidentCategory oTempIncCat = (IIncidentCategory)(CompList.GetByID(bo_IncCat));
                //if the object is not null then remove it from the business objects collection
                if (oTempIncCat != null)
                {
                    CompList.Remove(oTempIncCat, bo_IncCat);
                }
                //acquire a new selected wizard data object
                oTempIncCat = (IIncidentCategory)this.NewComponent("Welririx.Incident.IncidentCategory");
                oTempIncCat.AutoLoad = false;
                //Setting the values for the incident and category in the wizard
                oTempIncCat.CategoryName = "";
                // The key is 0 for a new category, so the NotEqual test in OnSaveCategory excludes
                // only a stored category with key 0.
                oTempIncCat.IncidentCategoryKey = 0;
                if (strCurrentCategory.Length > 0)
                {
                    oTempIncCat.ParentCategory.IncidentCategoryKey = int.Parse(strCurrentCategory);
                }
                //add the incident to the overall collection
                this.CompList.Add(oTempIncCat, bo_IncCat);

                //Check if the Add is Success
                if (res.IsSuccess)
                {
                    // OnSaveCategory reads CurrentMode to choose between SaveCategory and
                    // UpdateCategory.
                    this.SaveStateValue("CurrentPage", "IncTypeCategory.aspx");        //save the returning page location
                    this.SaveStateValue("CurrentMode", "Add");      //set the current mode to Add
                    //Define the title tag on the modal dialog that will be opened
                    string sTitle = "Incident Code Category";
                    res = LoadLocalString(ref sTitle,"IncidentCodeCategory");
                    res = OpenModalWindow(this.PagePath + "/IncTypeCategory.aspx", 350, 306, sTitle);
                }
            }      
            return res;
        }//end of method

        /// <summary>
        /// Method called when the rename option is clicked on the context menu
        /// </summary>
        /// <returns>Result status</returns>
        public Result OnUpdateCategory()
        {
            Result res = Result.Success;
            string strCurrentCategory = "";

            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;
            if (oCurrentNodeSelection != null)
            {
                // the node id of the node selected on TheTree
                strCurrentCategory = oCurrentNodeSelection.ActionNodeId;
            }
            
            if (strCurrentCategory == "")
            {
                return res;
            }
            //parse the node for getting the key of the category
            strCurrentCategory = strCurrentCategory.Substring(strCurrentCategory.IndexOf(".") + 1);

            //the key of the category clicked
            int iCatKey = Int32.Parse(strCurrentCategory);

            //save the category key in the business class
            IIncidentCategory objIncCat = (IIncidentCategory)(CompList.GetByID(bo_IncCat));
            if (objIncCat != null)
            {
                objIncCat.IncidentCategoryKey = iCatKey;
                //initialize the object with the data
                res = objIncCat.LoadByKey();
                //Check for problems
                if (res.IsSuccess && res != Result.NoDataFound)
                {
                    //save the returning page for the modal dialog
                    this.SaveStateValue("CurrentPage", "IncTypeCategory.aspx");
                    //save the work mode - update
                    this.SaveStateValue("CurrentMode", "Update");
                    //Set the title tag for the modal dialog
                    string strTitle = "Incident Code Category";
                    res = LoadLocalString(ref strTitle,"IncidentCodeCategory");
                    res = this.OpenModalWindow(this.PagePath + "/IncTypeCategory.aspx", 350, 306, strTitle);
                }
                else
                {
                    string sErrMssg = "Failed To Open";
                    res = LoadLocalString(ref sErrMssg,"FailedToOpen");
                    res += OpenMessageBox(sErrMssg);
                }//end of if/else for checking if there are any problems
            }//end of object not null
            return res;
        }//end of method
            

        /// <summary>
        /// On confirming the deletion of category
        /// </summary>
		/// <returns>Result status</returns>
        public Result OnDeleteCategory()
        {
            Result res = Result.Success;
            string strCurrentCategory = "";

            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;
            if (oCurrentNodeSelection != null)
            {
                strCurrentCategory = oCurrentNodeSelection.ActionNodeId;
            }
            if (strCurrentCategory == "")
            {
                return res;
            }
            //parse out the node to get the key of the category
            strCurrentCategory = strCurrentCategory.Substring(strCurrentCategory.IndexOf(".") + 1);
            int iCatKey = Int32.Parse(strCurrentCategory);
            //Check for child nodes - if present an error message is shown
            if (ContainsChildNodes(iCatKey))
            {
                string sMessage = "Cannot Delete";
                res = this.LoadLocalString(ref sMessage, "CanNotDelete");
                res +=  OpenMessageBox(sMessage);
                return res;
            }
            //Get the key and load it to the business class
            IIncidentCategory oIncCat = (IIncidentCategory)ServerApplication.NewComponent("Welririx.Incident.IncidentCategory", null, CurrentUser);
            if (oIncCat != null)
            {
                oIncCat.IncidentCategoryKey = iCatKey;
                res = oIncCat.Load();
                if (res.IsSuccess && (res != Result.NoDataFound))
                {

                    // The parent key is read before Delete and Clear, while the object still holds
                    // it.
                    int iParentKey = oIncCat.ParentCategory.IncidentCategoryKey;
                    //provider is used since changes are committed in more than 1 tale
                    res += oIncCat.GetProvider().BeginTransaction("DeleteCat");
                    if (res.IsSuccess)
                    {
                        res = oIncCat.Delete();
                    }
                    if (res.IsSuccess)
                    {
                        res = oIncCat.GetProvider().Commit("DeleteCat");
                        res = oIncCat.Clear();
                        if (res.IsSuccess)
                        {
                            string sReturn;
                            if(iParentKey == m_ROOT_DB_KEY)
                            {
                                sReturn = "Root";
                            }
                            else
                            {
                                sReturn = iParentKey.ToString();
                            }
                            res = PopulateChildNodes(sReturn);
                            // After the removal the parent may be empty, so it is marked as having
                            // no more nodes. The root is never marked.
                            if ((res.IsSuccess) && (iParentKey != m_ROOT_DB_KEY) && (!ContainsChildNodes(iParentKey)))
                            {
                                strCurrentCategory = "Category." + iParentKey.ToString();
                                res = this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_INCIDENT_TREE,strCurrentCategory));
                            }
                        }
                    }
                    else
                    {
                        //Roll back the changes if the delete has failed
                        oIncCat.GetProvider().Rollback("DeleteCat");
                        string sErrMssg = "Delete Failed";
                        res = LoadLocalString(ref sErrMssg,"DeleteFailed");
                        res += OpenMessageBox(sErrMssg);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Opens the incident for editing purposes
        /// </summary>
        public void OpenIncidentNodeRule()
        {
            Result res = Result.Success;
            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;
            if (oCurrentNodeSelection != null)
            {
                string strNodeId = oCurrentNodeSelection.ActionNodeId;
                //Check if the node is a Incident
                if (strNodeId.IndexOf(bo_Inc) == 0)
                {
                    //Define a variable to store the details of node being pressed
                    Object[] ListVals = new object[1];
                    //Get Incident being pressed
                    IIncidentType objIncType = (IIncidentType)this.NewComponent("Welririx.Incident.IncidentType");
                    string lastNodeInfo = strNodeId.Substring(strNodeId.IndexOf(".") + 1);
                    objIncType.IncidentCode = lastNodeInfo;
                    objIncType.LoadByID();
                    //Store the key in the variable
                    ListVals[0] = objIncType.IncidentTypeKey;

                    //Call the View page with the key and infopanel id for data population purposes.
                    //Also define the function to be called to update the tree on close.
                    VisualApplet.CallEventProc(null, "Welririx.Incident.IncidentTypeViewerApplet", "InitView", null, null, Page, new EventDelegate(this.UpdateIncidentCloseRule), ListVals);
                }
            }
        }

        /// <summary>
        /// Deletes the incident node
        /// </summary>
		/// <returns>Result status</returns>
        public Result OnDeleteIncidentNodeRule()
        {
            Result res = Result.Success;
            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;
            if (oCurrentNodeSelection != null)
            {
                string strNodeId = oCurrentNodeSelection.ActionNodeId;
                IIncidentType oDefinitionData = (IIncidentType)this.NewComponent("Welririx.Incident.IncidentType");
                if (oDefinitionData != null)
                {
                    //Get the last part of the node id
                    oDefinitionData.IncidentCode = strNodeId.Substring(strNodeId.IndexOf(".") + 1);
                    res = oDefinitionData.LoadByID();
                    if (res.IsSuccess)
                    {
                        //Delete the deefinition
                        res += oDefinitionData.Delete();
                        if (res.IsSuccess)
                        {
                            PopulateChildNodes("Root");
                            RefreshInfoPanel("Root");
                        }
                        else if (res.Code == IncidentType.InUse)
                        {
                            //Error - the incident cannnot be deleted as it has children attached
                            string sMessage = this.LoadLocalString("CannotDeleteIncidentType");
                            res = this.OpenMessageBox(sMessage);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Method closes the modal dialog when incident code is being edited
        /// </summary>
        /// <param name="Value">Key of the node</param>
		/// <returns>Result status</returns>
        public Result UpdateIncidentCloseRule(params object[] Value)
        {
            Result res = Result.Success;
            // Value[0] must be the int incident type key; the cast throws on anything else,
            // including null.
            OnClickNodeRefresh((int)Value[0]);
            return res;
        }

        /// <summary>
        /// After the incident type is added, the node has to be selected on the tree and the 
        /// info panel has to refreshed
        /// </summary>
        /// <param name="Value">The key of parent node</param>
		/// <returns>Result status</returns>
        public Result OnCloseIncidentTypeAddRule(params object[] Value)
        {
            Result res = Result.Success;
            // Value[0] must be an int category key; the root key rebuilds Root, and any other key
            // is passed to PopulateChildNodes as the bare key.
            int iParentKey = (int)Value[0];
            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;            
            //if the parent is the category top node 
            if (iParentKey == m_ROOT_DB_KEY)
            {
                res = PopulateChildNodes("Root"); //refresh the node
            }
            else
            {
                res = PopulateChildNodes(iParentKey.ToString());   //refresh it
            }      
            //show the info panel with the details
            if (res.IsSuccess)
            {
                // The tree must have a selection here, because oCurrentNodeSelection is used
                // without a null check.
                RefreshInfoPanel(oCurrentNodeSelection.ActionNodeId);
            }
            return res;
        }

        /// <summary>
        /// Called when the edit button is clicked for an incident
        /// </summary>
        public void OnClickNodeRefresh()
        {
            //get the node id of the node currently in focus
            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;
            RefreshInfoPanel(oCurrentNodeSelection.ActionNodeId);
        }

        /// <summary>
        /// Called when the edit button is clicked for an incident
        /// </summary>
        /// <param name="Key">Key of the node</param>
        public void OnClickNodeRefresh(int Key)
        {
            Result res = Result.Success;
            //get the node id of the node currently in focus
            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;
            // Acts only when the focused node starts with "Incident". The type is then reloaded by
            // key, its category node rebuilt, and the info panel shown for "Incident.<code>".
            if ((oCurrentNodeSelection != null) && (oCurrentNodeSelection.ActionNodeId.IndexOf(bo_Inc) == 0))
            {
                //if the node in focus is an incident node then load the object with the key of the node
                IIncidentType oIncTypeData = (IIncidentType)(CompList.GetByID(bo_Incident));
                oIncTypeData.IncidentTypeKey = Key;
                //intialize the incident with the node
                res = oIncTypeData.LoadByKey();
                //Reset the parent nodes
                if (oIncTypeData.Category.IncidentCategoryKey > m_ROOT_DB_KEY)
                {
                    res = PopulateChildNodes(oIncTypeData.Category.IncidentCategoryKey.ToString());
                }
                else
                {
                    res = PopulateChildNodes("Root");
                }
                //call to refresh the node information page
                string sURL = (string)this.GetStateValue("CurrentPage");
                RefreshInfoPanel(bo_Inc + "." + oIncTypeData.IncidentCode);
            }

        }

        /// <summary>
        /// Javascript call from mas_module - OnAction, 
        /// The method expands the tree based on the node selected and also gets information about the selected node.
        /// </summary>
        public void ExpandTreeRule()
        {
            Result res = Result.Success;
            //gets the id of the node selected on the tree
            TreeSelectionState oCurrentNodeSelection = GetControlValue(IDC_INCIDENT_TREE) as TreeSelectionState;
            if (oCurrentNodeSelection != null)
            {
                //Check if the node is a category
                if (oCurrentNodeSelection.ActionNodeId.IndexOf("Category.") == 0)
                {
                    //If yes expand the tree below it
                    string strKey = oCurrentNodeSelection.ActionNodeId.Substring(oCurrentNodeSelection.ActionNodeId.IndexOf(".") + 1);
                    PopulateChildNodes(strKey);
                }
                //If not check if the node is a definition
                else if (oCurrentNodeSelection.ActionNodeId.IndexOf(bo_Inc) == 0)
                {
                    //If the node is a definition get more information on it to show in the information panel based
                    //on the module
                    IIncidentType oDefinitionData = (IIncidentType)(CompList.GetByID(bo_Incident));
                    string lastNodeInfo = oCurrentNodeSelection.ActionNodeId;
                    oDefinitionData.IncidentCode = lastNodeInfo.Substring(lastNodeInfo.IndexOf(".") + 1);
                    oDefinitionData.LoadByID();
                    this.SaveStateValue("IncidentTypeKey", oDefinitionData.IncidentTypeKey);

                    //Load the Incident Node
                    LoadIncidentNode(oCurrentNodeSelection.ActionNodeId, oCurrentNodeSelection.ActionNodeId.Substring(oCurrentNodeSelection.ActionNodeId.IndexOf(".") + 1));
                }//end of if node is a definition
                else
                {
                    //If not even a definition then reset to tree to its original set up
                    //This would happen in the case of the application has no nodes loaded and the TheTree is refreshed.
                    PopulateChildNodes("Root");
                }//end of if node is not definition
            }//end of currentnode selection is not null
        }//end of method

        /// <summary>
        /// Method adds a node to display the incident type details and loads the incident
        /// </summary>
        /// <param name="sNodeId">The node id of the node</param>
        /// <param name="IncidentCode">The incident code</param>
        protected void LoadIncidentNode(string sNodeId, string IncidentCode)
        {
            Result res = Result.Success;
            if (sNodeId.IndexOf("Incident.") == 0)
            {
                IIncidentType oIncidentType = (IIncidentType)(CompList.GetByID(bo_Incident));
                //reset the incidents
                this.Page.AddCommand(new CmdResetNode(IDC_INCIDENT_TREE, sNodeId));
                //Get the incident code selected in the tree
                oIncidentType.IncidentCode = sNodeId.Substring(sNodeId.IndexOf(".") + 1);
                //load the incident
                oIncidentType.LoadByID();
                //save the key
                this.SaveStateValue("IncidentTypeKey", oIncidentType.IncidentTypeKey);
                //Once the incident is loaded add nodes for its children
                //Create the incident tasks node id
                string sTaskNodeID = "IncidentTasks." + IncidentCode;
                TreeNodeWeb oTreeNode = new TreeNodeWeb(sTaskNodeID, "Incident Tasks");
                oTreeNode.IconUrl = "none";
                this.Page.AddCommand(new CmdAddTreeNode(IDC_INCIDENT_TREE, sNodeId, oTreeNode));
                this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_INCIDENT_TREE, sTaskNodeID));

                //Create the incident details node id
                sTaskNodeID = "IncidentDetails." + IncidentCode;
                oTreeNode = new TreeNodeWeb(sTaskNodeID, "Incident Details");
                oTreeNode.IconUrl = "none";
                this.Page.AddCommand(new CmdAddTreeNode(IDC_INCIDENT_TREE, sNodeId, oTreeNode));
                this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_INCIDENT_TREE, sTaskNodeID));
                
                //Create the incident events node id
                sTaskNodeID = "IncidentEvents." + IncidentCode;
                oTreeNode = new TreeNodeWeb(sTaskNodeID, "Incident Events");
                oTreeNode.IconUrl = "none";
                this.Page.AddCommand(new CmdAddTreeNode(IDC_INCIDENT_TREE, sNodeId, oTreeNode));
                this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_INCIDENT_TREE, sTaskNodeID));

                //Create the incident constraints node id
                sTaskNodeID = "IncidentConstraints." + IncidentCode;
                oTreeNode = new TreeNodeWeb(sTaskNodeID, "Incident Constraints");
                oTreeNode.IconUrl = "none";
                this.Page.AddCommand(new CmdAddTreeNode(IDC_INCIDENT_TREE, sNodeId, oTreeNode));
                this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_INCIDENT_TREE, sTaskNodeID));
                
                //end of the highest level nodes
                this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_INCIDENT_TREE, sTaskNodeID));
            }

        }
            
        /// <summary>
        /// Method that Shows the information panel on the right based on what node is clicked on the tree.
        /// </summary>
        /// <param name="sNodeId"></param>
		/// <returns>Result status</returns>
        public Result RefreshInfoPanel(string sNodeId)
        {
            Result res = Result.Success;
            // Reset to the root key on every call, and only the category branch replaces it. A
            // delete from a grid opened on any other node therefore rebuilds the tree from Root.
            this.SaveStateValue("CategoryKey", m_ROOT_DB_KEY);
            try
            {
                // Node ids use a fixed scheme: "Root", "Category.<key>", "Incident.<code>", and
                // "IncidentTasks.", "IncidentDetails.", "IncidentEvents." or
                // "IncidentConstraints." followed by the code. Every branch takes the part after
                // the first "." as the key or code.
                if (sNodeId.IndexOf("Root") == 0)
                {
                    IIncidentTypeCollection incDefinitionCol = (IIncidentTypeCollection)NewComponent("Welririx.Incident.IncidentTypeCollection");
                    incDefinitionCol.MaxCollectionRecords = 2000;
                    res = incDefinitionCol.Load();
                    if (res.IsSuccess)
                    {
                        ShowTheGrid(incDefinitionCol);
                    }
                }
                else if (sNodeId.IndexOf("Category.") == 0)
                {
                    int CatKey = int.Parse(sNodeId.Substring(sNodeId.IndexOf(".") + 1));
                    //Get all Incident Types for for this category
                    IIncidentTypeCollection objIncTypeColl = (IIncidentTypeCollection)NewComponent("Welririx.Incident.IncidentTypeCollection");
                    objIncTypeColl.Category = CatKey;
                    res = objIncTypeColl.Load();
                    // Adds the incident types of every descendant category, so the grid for a
                    // category lists its whole subtree. The direct members come from the Load
                    // above.
                    GetAllChildrenIncidents(CatKey, objIncTypeColl);
                    if (res.IsSuccess)
                    {
                        this.CompList.Add(objIncTypeColl, "IncidentTypeColl");
                        res = SwapView("UserControlContainer1", PagePath + "/IncidentTypesListGrid.ascx");
                    }
                    this.SaveStateValue("CategoryKey", CatKey);
                }
                else if (sNodeId.IndexOf("IncidentTasks.") == 0)
                {
                    string IncidentCode = sNodeId.Substring(sNodeId.IndexOf(".") + 1);
                    this.SaveStateValue("IncidentTypeCode", IncidentCode);
                    //Get the Incident Tasks
                    IIncidentType oIncidentType = (IIncidentType)this.NewComponent("Welririx.Incident.IncidentType");
                    oIncidentType.IncidentCode = IncidentCode;
                    oIncidentType.LoadByID();
                    
                    // ShowTaskGrid reads IncidentTypeKey from state with an int cast, so the key
                    // must be stored before that call. After this block the state always holds the
                    // key of the type just loaded.
                    if (this.GetStateValue("IncidentTypeKey") == null)
                    {
                        this.SaveStateValue("IncidentTypeKey", oIncidentType.IncidentTypeKey);
                    }
                    else if (oIncidentType.IncidentTypeKey != (int)this.GetStateValue("IncidentTypeKey"))
                    {
                        this.SaveStateValue("IncidentTypeKey", oIncidentType.IncidentTypeKey);
                    }

                    // ShowTaskGrid loads and swaps the view only for ids starting with
                    // "IncidentTask", which "IncidentTasks.<code>" does.
                    ShowTaskGrid(sNodeId);
                }
                else if (sNodeId.IndexOf("IncidentEvents.") == 0)
                {
                    string IncidentCode = sNodeId.Substring(sNodeId.IndexOf(".") + 1);
                    this.SaveStateValue("IncidentTypeCode", IncidentCode);
                    IIncidentType oIncidentType = (IIncidentType)this.NewComponent("Welririx.Incident.IncidentType");
                    oIncidentType.IncidentCode = IncidentCode;
                    oIncidentType.LoadByID();
                    if (this.GetStateValue("IncidentTypeKey") == null)
                    {
                        this.SaveStateValue("IncidentTypeKey", oIncidentType.IncidentTypeKey);
                    }
                    else if (oIncidentType.IncidentTypeKey != (int)this.GetStateValue("IncidentTypeKey"))
                    {
                        this.SaveStateValue("IncidentTypeKey", oIncidentType.IncidentTypeKey);
                    }

                    ShowEventsGrid(sNodeId);
                }
                else if (sNodeId.IndexOf("IncidentDetails.") == 0)
                {
                    string IncidentCode = sNodeId.Substring(sNodeId.IndexOf(".") + 1);
                    this.SaveStateValue("IncidentTypeCode", IncidentCode);
                    IIncidentType oIncidentType = (IIncidentType)this.NewComponent("Welririx.Incident.IncidentType");
                    oIncidentType.IncidentCode = IncidentCode;
                    oIncidentType.LoadByID();
                    if (this.GetStateValue("IncidentTypeKey") == null)
                    {
                        this.SaveStateValue("IncidentTypeKey", oIncidentType.IncidentTypeKey);
                    }
                    else if (oIncidentType.IncidentTypeKey != (int)this.GetStateValue("IncidentTypeKey"))
                    {
                        this.SaveStateValue("IncidentTypeKey", oIncidentType.IncidentTypeKey);
                    }

                    ShowIncidentDetailsGrid(sNodeId);
                }
                else if (sNodeId.IndexOf("IncidentConstraints.") == 0)
                {
                    //Show workflow tree
                    string IncidentCode = sNodeId.Substring(sNodeId.IndexOf(".") + 1);
                    this.SaveStateValue("IncidentTypeCode", IncidentCode);
                    // The constraints control is swapped in first. LoadIncidentConstraints fills
                    // nothing when FindControl returns no grid.
                    res = SwapView("UserControlContainer1", PagePath + "/IncTypeViewer_Constraints.ascx");

                    LoadIncidentConstraints(sNodeId);
                }
                else if (sNodeId.IndexOf(bo_Inc) == 0)
                {
                    //Show Incident Type
                    string IncidentCode = sNodeId.Substring(sNodeId.IndexOf(".") + 1);
                    //get rid of the Expired string if there is one
                    if (IncidentCode.IndexOf("Expired") > 0)
                    {
                        // Worked example: the code "ABC - Expired" has "Expired" at index 6, so
                        // the substring keeps the first 4 characters, "ABC ", and Trim leaves
                        // "ABC". The two characters before "Expired" are always dropped. With only
                        // one character before it, Substring throws, and the catch below turns
                        // that into a fatal result.
                        IncidentCode = IncidentCode.Substring(0, IncidentCode.IndexOf("Expired") - 2);
                        IncidentCode = IncidentCode.Trim();
                    }

                    //Load Up the Definition
                    IIncidentType objIncidentType = null;
                    IIncidentType definition = (IIncidentType)this.CompList.GetByID(bo_Incident);
                    if (definition != null)
                    {
                        if (definition.IncidentCode != IncidentCode)
                        {
                            // When the selected code differs, bo_Incident is replaced rather than
                            // reused, so handlers that fetch it by id work on the type now shown.
                            this.CompList.Remove(definition, bo_Incident);
                            objIncidentType = (IIncidentType)this.NewComponent("Welririx.Incident.IncidentType");
                            objIncidentType.IncidentCode = IncidentCode;
                            res = objIncidentType.LoadByID();
                            if (res.IsSuccess)
                            {
                                this.CompList.Add(objIncidentType, bo_Incident);
                                this.SaveStateValue("IncidentTypeKey", objIncidentType.IncidentTypeKey);
                                this.SaveStateValue("IncidentTypeCode", IncidentCode);
                            }
                        }
                        else
                        {
                            objIncidentType = definition;
                            objIncidentType.LoadByID();
                        }
                    }
                    else
                    {
                        objIncidentType = (IIncidentType)this.NewComponent("Welririx.Incident.IncidentType");
                        objIncidentType.IncidentCode = IncidentCode;
                        objIncidentType.LoadByID();
                        this.CompList.Add(objIncidentType, bo_Incident);
                        this.SaveStateValue("IncidentTypeKey", objIncidentType.IncidentTypeKey);
                        this.SaveStateValue("IncidentTypeCode", IncidentCode);
                    }
                    //refresh the grid
                    if (res.IsSuccess)
                    {
                        SwapView("UserControlContainer1", PagePath + "/IncidentTypeInfo.ascx");
                    }

                }//end of if node contains definition
            }
            catch (Exception ex)
            {
                // Any exception while building the panel, such as a failed int.Parse or an invalid
                // cast of state, is returned as a fatal result with code 1057 instead of leaving
                // the handler.
                res = new Result(this, 1057, ResultSeverity.Fatal, "There was an error while loading this node", ex);
            }
            return res;
        }//end of method

        //============================  Call From RefreshInfoPanel BEGIN ================================
        /// <summary>
        /// Method shows the incident types in a grid below it
        /// </summary>
        /// <param name="incDefinitionCol">create a new collection and load it here with Incident type objects</param>
        private void ShowTheGrid(IIncidentTypeCollection incDefinitionCol)
        {

            // The previous collection registered as "IncidentTypeColl" is removed first, so that
            // id maps only to the new collection.
            IIncidentTypeCollection incDefinitionColTemp = (IIncidentTypeCollection)(CompList.GetByID("IncidentTypeColl"));
            if (incDefinitionColTemp != null)
            {
                CompList.Remove(incDefinitionColTemp, "IncidentTypeColl");
            }
            CompList.Add(incDefinitionCol, "IncidentTypeColl");

            // Call the View page with the key specified
            SwapView("UserControlContainer1", PagePath + "/IncidentTypesListGrid.ascx");
        }
        /// <summary>
        /// Recursive method to load all categories
        /// </summary>
        /// <param name="ParentCategoryKey">Key of the parent</param>
        /// <param name="oIncTypeColl">Incident type collection to be loaded</param>
		/// <returns>Result status</returns>
        protected Result GetAllChildrenIncidents(int ParentCategoryKey, IIncidentTypeCollection oIncTypeColl)
        {
            // Depth first over the categories below ParentCategoryKey. Incident types directly
            // under ParentCategoryKey itself are not added; the caller loads those. Each level
            // loads up to 2000 subcategories.
            Result res = Result.NoDataFound;
            IIncidentCategoryCollection oChildrenCategoryCollection = (IIncidentCategoryCollection)this.NewComponent("Welririx.Incident.IncidentCategoryCollection");
            oChildrenCategoryCollection.ParentCategory = ParentCategoryKey;
            oChildrenCategoryCollection.MaxCollectionRecords = 2000;
            res = oChildrenCategoryCollection.Load();
            foreach (IIncidentCategory objIncCat in oChildrenCategoryCollection)
            {
                IIncidentTypeCollection oTempIncdefCol = (IIncidentTypeCollection)this.NewComponent("Welririx.Incident.IncidentTypeCollection");
                oTempIncdefCol.IncidentTypeKey = 0;
                oTempIncdefCol.Category = objIncCat.IncidentCategoryKey;
                res = oTempIncdefCol.Load();
                foreach (IIncidentType oIncType in oTempIncdefCol)
                {
                    // Each type is loaded in full before it is added; a type that fails to load is
                    // left out.
                    res = oIncType.Load();
                    if (res.IsSuccess)
                    {
                        oIncTypeColl.Add(oIncType);
                    }
                }
                GetAllChildrenIncidents(objIncCat.IncidentCategoryKey, oIncTypeColl);
            }
            return res;

        }

        /// <summary>
        /// Method which loads the grid for adding, editing and deleting incident tasks
        /// </summary>
        /// <param name="NodeID">Node for which the tasks will be shown</param>
        private void ShowTaskGrid(string NodeID)
        {
            Result res = Result.NoDataFound;
            IIncidentType oIncidentType = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
            if (oIncidentType != null)
            {
                // IncidentTypeKey must be in state as an int, or the cast throws. RefreshInfoPanel
                // stores it before calling.
                int IncKey = (int)this.GetStateValue("IncidentTypeKey");
                oIncidentType.IncidentTypeKey = (int)this.GetStateValue("IncidentTypeKey");
                res = oIncidentType.LoadByKey();
                if (res.IsSuccess && !res.IsNoDataFound)
                {

                    IIncidentTaskCollection tasksCol = (IIncidentTaskCollection)this.CompList.GetByID(bo_TaskCol);
                    // The registered collection is cleared first, so a node outside the task
                    // prefix leaves an empty list.
                    tasksCol.Clear();
                    if (NodeID.IndexOf(bo_Tasks) == 0)
                    {
                        tasksCol.IncidentType = oIncidentType.IncidentTypeKey;
                        tasksCol.Load();
                        res = SwapView("UserControlContainer1", PagePath + "/IncTypeViewer_Tasks.ascx");
                    }

                    if (tasksCol != null)
                    {
                        this.CompList.Remove(tasksCol, bo_TaskCol);
                    }
                    this.CompList.Add(tasksCol, bo_TaskCol);
                }
            }
        }

        private void ShowEventsGrid(string NodeID)
        {
            Result res = Result.NoDataFound;
            IIncidentType oIncidentType = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
            if (oIncidentType != null)
            {
                int IncKey = (int)this.GetStateValue("IncidentTypeKey");
                oIncidentType.IncidentTypeKey = (int)this.GetStateValue("IncidentTypeKey");
                res = oIncidentType.LoadByKey();
                if (res.IsSuccess && !res.IsNoDataFound)
                {

                    IIncidentEventTypeCollection eventsCol = (IIncidentEventTypeCollection)this.CompList.GetByID(bo_EventCol);
                    eventsCol.Clear();
                    // The prefix "IncidentEvent" matches "IncidentEvents.<code>".
                    if (NodeID.IndexOf("IncidentEvent") == 0)
                    {
                        eventsCol.IncidentType = oIncidentType.IncidentTypeKey;
                        eventsCol.Load();
                        res = SwapView("UserControlContainer1", PagePath + "/IncTypeViewer_Events.ascx");
                    }

                    if (eventsCol != null)
                    {
                        this.CompList.Remove(eventsCol, bo_EventCol);
                    }
                    this.CompList.Add(eventsCol, bo_EventCol);
                }
            }
        }

        /// <summary>
        /// Method which loads the grid for adding, editing and deleting incident details
        /// </summary>
        /// <param name="NodeID">Node for which the tasks will be shown</param>
        protected void ShowIncidentDetailsGrid(string NodeID)
        {
            Result res = Result.NoDataFound;
            IIncidentType oIncidentType = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
            if (oIncidentType != null)
            {
                // IncidentTypeKey must be in state as an int, as in ShowTaskGrid.
                int IncKey = (int)this.GetStateValue("IncidentTypeKey");
                oIncidentType.IncidentTypeKey = (int)this.GetStateValue("IncidentTypeKey");
                res = oIncidentType.LoadByKey();
                IIncidentDetailTypeCollection IncidentTypeDetails = (IIncidentDetailTypeCollection)this.NewComponent("Welririx.Incident.IncidentDetailTypeCollection");
                if (res.IsSuccess && !res.IsNoDataFound)
                {
                    IncidentTypeDetails.IncidentType = oIncidentType.IncidentTypeKey;
                    res = IncidentTypeDetails.Load();
                    if (res.IsSuccess)
                    {
                        if (IncidentTypeDetails != null)
                        {
                            this.CompList.Remove(IncidentTypeDetails, bo_IncDetailTypeCol);
                        }
                        this.CompList.Add(IncidentTypeDetails, bo_IncDetailTypeCol);
                    }
                }
                // The details view is swapped in even when a load fails; bo_IncDetailTypeCol then
                // keeps its earlier contents.
                res = SwapView("UserControlContainer1", PagePath + "/IncTypeViewer_Details.ascx");
            }

        }

        /// <summary>
        /// Called from Add Button On The Grid
        /// </summary>
        public void AddIncTypeTask()
        {
            Result res = Result.Success;
            int iNewKey = 0;
            IIncidentTask incCorTypeTask = (IIncidentTask)this.CompList.GetByID(bo_Tasks);
            if (incCorTypeTask != null)
            {
                //Get the key from the grid depending on the selection done
                string controlName = GetControlName("TasksGrid1");
                GridState oState = GetControlValue(controlName) as GridState;
                string strCellName = "";
                // The key is the value of the cell whose column display name is "Col1", taken from
                // the updated rows. With several rows the last one wins, and with none the key
                // stays 0.
                foreach (GridState.GridRow row in oState.UpdatedRows)
                {
                    if (oState.PrimaryColumn != null)
                    {
                        foreach (GridState.GridCell gridCell in row.Cells)
                        {
                            strCellName = gridCell.Column.DisplayName;
                            if (strCellName.CompareTo("Col1") == 0)
                            {
                                iNewKey = int.Parse(gridCell.Value.ToString());
                            }
                        }
                    }
                }
                incCorTypeTask.IncidentTaskKey = iNewKey;
                // IncidentTypeKey must be in state as an int.
                incCorTypeTask.IncidentType.IncidentTypeKey = (int)this.GetStateValue("IncidentTypeKey");
                res += incCorTypeTask.LoadByKey();
                if (res.IsSuccess)
                {
                    // StockUpIncidentTasks is passed to the child applet to reload the task grid.
                    res = this.CallChildApplet("Welririx.Incident.IncidentTypeTaskApplet", StockUpIncidentTasks, incCorTypeTask);
                }
            }
        }

        /// <summary>
        /// Opens the incident task for editing purposes
        /// </summary>
        /// <param name="Keys">Key of the incident task</param>
		/// <returns>Result status</returns>
        public Result UpdateIncTypeTask(params object[] Keys)
        {
            Result res = Result.Success;
            IIncidentTask incCorTypeTask = (IIncidentTask)this.CompList.GetByID(bo_Tasks);
            // Keys[0] must be the int task key; the cast throws otherwise.
            incCorTypeTask.IncidentTaskKey = (int)Keys[0];
            res = incCorTypeTask.LoadByKey();
            if (res.IsSuccess)
            {
                res = this.CallChildApplet("Welririx.Incident.IncidentTypeTaskApplet", StockUpIncidentTasks, incCorTypeTask);
            }
            return res;
        }

        /// <summary>
        /// Deletes the incident task - method is called from the collection applets
        /// </summary>
		/// <returns>Result status</returns>
        public Result DeleteIncTypeTask()
        {
            Result res = Result.Success;
            IIncidentTask objIncTask = (IIncidentTask)this.NewComponent("Welririx.Incident.IncidentTask");
            int iNewKey = 0;
            objIncTask.IncidentTaskKey = iNewKey;
            string controlName = GetControlName("TasksGrid1");
            GridState oState = GetControlValue(controlName) as GridState;
            // Only the first deleted key is handled.
            iNewKey = int.Parse(oState.DeletedKeys[0].ToString());
            objIncTask.IncidentTaskKey = iNewKey;
            res = objIncTask.LoadByKey();
            if (res.IsSuccess && res.Code != Result.NoDataFound.Code)
            {
                res = objIncTask.GetProvider().BeginTransaction("DeleteTask");
                if (res.IsSuccess)
                {
                    res = objIncTask.Delete();
                    if (res.IsSuccess)
                    {
                        res = objIncTask.GetProvider().Commit("DeleteTask");
                    }
                    else
                    {
                        res += objIncTask.GetProvider().Rollback("DeleteTask");
                    }
                }

                if (res.IsSuccess)
                {
                    // The grid is reloaded only after a committed delete.
                    StockUpIncidentTasks();
                }
            }
            return res;
        }

        /// <summary>
        /// Called from Add Button On The Grid
        /// </summary>
        public void AddIncTypeEvent()
        {
            Result res = Result.Success;
            int iNewKey = 0;
            IIncidentEventType incEvent = (IIncidentEventType)this.CompList.GetByID(bo_Event);
            if (incEvent != null)
            {
                //Get the key from the grid depending on the selection done
                string controlName = GetControlName("EventsGrid1");
                GridState oState = GetControlValue(controlName) as GridState;
                string strCellName = "";
                // The key comes from the "Col1" cell of the updated rows, as in AddIncTypeTask;
                // with no row it stays 0.
                foreach (GridState.GridRow row in oState.UpdatedRows)
                {
                    if (oState.PrimaryColumn != null)
                    {
                        foreach (GridState.GridCell gridCell in row.Cells)
                        {
                            strCellName = gridCell.Column.DisplayName;
                            if (strCellName.CompareTo("Col1") == 0)
                            {
                                iNewKey = int.Parse(gridCell.Value.ToString());
                            }
                        }
                    }
                }
                incEvent.IncidentEventTypeKey = iNewKey;
                incEvent.IncidentType.IncidentTypeKey = (int)this.GetStateValue("IncidentTypeKey");
                res += incEvent.LoadByKey();
                if (res.IsSuccess)
                {
                    // StockUpEvents is passed to the child applet to reload the events grid.
                    res = this.CallChildApplet("Welririx.Incident.IncidentTypeEventApplet", StockUpEvents, incEvent);
                }
            }
        }

        /// <summary>
        /// Opens the incident event type for editing purposes
        /// </summary>
        /// <param name="Keys">Key of the incident event type</param>
		/// <returns>Result status</returns>
        public Result UpdateIncTypeEvent(params object[] Keys)
        {
            Result res = Result.Success;
            IIncidentEventType incEvent = (IIncidentEventType)this.CompList.GetByID(bo_Event);
            incEvent.IncidentEventTypeKey = (int)Keys[0];
            res = incEvent.LoadByKey();
            if (res.IsSuccess)
            {
                res = this.CallChildApplet("Welririx.Incident.IncidentTypeEventApplet", StockUpEvents, incEvent);
            }
            return res;
        }

        /// <summary>
        /// Deletes the incident event type - method is called from the collection applets
        /// </summary>
		/// <returns>Result status</returns>
        public Result DeleteIncTypeEvent()
        {
            Result res = Result.Success;
            IIncidentEventType eventType = (IIncidentEventType)this.NewComponent("Welririx.Incident.IncidentEventType");
            int iNewKey = 0;
            eventType.IncidentEventTypeKey = iNewKey;
            string controlName = GetControlName("EventsGrid1");
            GridState oState = GetControlValue(controlName) as GridState;
            // Only the first deleted key is handled.
            iNewKey = int.Parse(oState.DeletedKeys[0].ToString());
            eventType.IncidentEventTypeKey = iNewKey;
            res = eventType.LoadByKey();
            if (res.IsSuccess && res.Code != Result.NoDataFound.Code)
            {
                res = eventType.GetProvider().BeginTransaction("DeleteEvent");
                if (res.IsSuccess)
                {
                    res = eventType.Delete();
                    if (res.IsSuccess)
                    {
                        res = eventType.GetProvider().Commit("DeleteEvent");
                    }
                    else
                    {
                        res += eventType.GetProvider().Rollback("DeleteEvent");
                    }
                }

                if (res.IsSuccess)
                {
                    StockUpEvents();
                }
            }
            return res;
        }

        /// <summary>
        /// Method loads the grid after the edit/delete operation on the grid is completed
        /// </summary>
        /// <param name="Event">The Event Type object</param>
		/// <returns>Result status</returns>
        public Result StockUpEvents(params object[] Event)
        {
            // The parameters are ignored; the signature fits the callback passed to
            // CallChildApplet.
            Result res = Result.Success;

            IIncidentEventTypeCollection collEvents = (IIncidentEventTypeCollection)this.CompList.GetByID(bo_EventCol);
            if (collEvents != null)
            {
                // Cleared and reloaded for the incident type in state, then the grid state is
                // refreshed so the grid shows the new list.
                collEvents.Clear();
                int iKey = (int)this.GetStateValue("IncidentTypeKey");
                collEvents.IncidentType = iKey;
                res += collEvents.Load();
                this.CompList.Add(collEvents, bo_EventCol);

                string controlName = GetControlName("EventsGrid1");
                GridState oState = GetControlValue(controlName) as GridState;
                if (oState != null)
                {
                    oState.Refresh(true);
                }
            }
            return res;
        }

        /// <summary>
        /// Method loads the grid after the edit/delete operation on the grid is completed
        /// </summary>
        /// <param name="Task">The Incident Task object</param>
		/// <returns>Result status</returns>
        public Result StockUpIncidentTasks(params object[] Task)
        {
            // The parameters are ignored; the signature fits the callback passed to
            // CallChildApplet.
            Result res = Result.Success;
            IIncidentTaskCollection incTasksCol = (IIncidentTaskCollection)this.CompList.GetByID(bo_TaskCol);
            if (incTasksCol != null)
            {
                incTasksCol.Clear();
                int iKey = (int)this.GetStateValue("IncidentTypeKey");
                incTasksCol.IncidentType = iKey;
                res += incTasksCol.Load();
                string controlName = GetControlName("TasksGrid1");
                GridState oState = GetControlValue(controlName) as GridState;
                if (oState != null)
                {
                    oState.Refresh(true);
                }
            }
            return res;
        }

        /// <summary>
        /// Method gets the name of the control from view context containing the name
        /// </summary>
        /// <param name="sName">The control </param>
        /// <returns>Returns the name of the control </returns>
        protected string GetControlName(string sName)
        {
            string strName = "";
            System.Collections.IDictionaryEnumerator en = this.VContext.ControlValues.GetEnumerator();
            if (en != null)
            {
                // Control values are keyed by decorated names that end with the short name. The
                // first key ending with sName wins, and "" is returned when none does.
                while (en.MoveNext())
                {
                    if (en.Key.ToString().EndsWith(sName))
                    {
                        strName = en.Key.ToString();
                        break;
                    }
                }
            }
            return strName;
        }

        public Result LoadIncidentConstraints(string sNodeId)
        {
            Result res = Result.Success;
            if (res.IsSuccess)
            {
                Grid oConstraintsGrid = (Grid)this.FindControl("IncidentTypeConstraintGrid");
                if (oConstraintsGrid != null)
                {
                    //Get Config File
                    IncWorkFlowConfig oConfig = (IncWorkFlowConfig)this.GetStateValue("_WorkFlowConfig");
                    if (oConfig != null)
                    {
                        //Load up Definition 
                        IIncidentType oDefinitionData = (IIncidentType)this.CompList.GetByID(bo_Incident);
                        oDefinitionData.IncidentCode = this.GetStateValue("IncidentTypeCode").ToString();
                        res = oDefinitionData.LoadByID();

                        IIncidentConstraintCollection colIncWorkFlow = (IIncidentConstraintCollection)this.CompList.GetByID(bo_IncConstraintCol);
                        colIncWorkFlow.Clear();

                        if (res.IsSuccess)
                        {
                            // One grid row per configured workflow item.
                            for (int i = 0; i < oConfig.Items.Count; i++)
                            {
                                int j, k;
                                string sDefaultCreateOption = "";
                                string sDefaultEditOption = "";
                                string sRow = oConstraintsGrid.AddRow();
                                IncWorkFlowItem oItem = (IncWorkFlowItem)oConfig.Items[i];
                                string sDisplayName = oItem.DisplayName;
                                string sID = oItem.ID;

                                //Load up the workflow collection and find if it exists
                                colIncWorkFlow.IncidentType = oDefinitionData.IncidentTypeKey;
                                // The stored constraints are reloaded for every item and cleared
                                // at the end of each pass.
                                res = colIncWorkFlow.Load();

                                ListDictionary dicCreateOpt = new ListDictionary();
                                ListDictionary dicEditOpt = new ListDictionary();

                                oConstraintsGrid.SetCellData(sRow, "gcWorkFlowItem", sDisplayName);
                                oConstraintsGrid.SetCellData(sRow, "gcWorkFlowItemID", sID);
                                
                                // Load the first Create Option

                                for (j = 0; (j < oItem.CreateOptions.Count); j++)
                                {
                                    IncWorkFlowCreateOption aCreate = (IncWorkFlowCreateOption)oItem.CreateOptions[j];
                                    //hidden so wont load up
                                    if (aCreate.ID == oItem.DefaultCreate)
                                    {
                                        string strValue = "Default";
                                        res = this.LoadLocalString(ref strValue, "Default");
                                        if ((strValue != null) && (strValue.Length > 0))
                                        {
                                            strValue = strValue + " " + aCreate.ItemValue;
                                            dicCreateOpt.Add(strValue, "Default_Create");
                                        }
                                        break;
                                    }
                                }
                                //load the rest
                                for (j = 0; (j < oItem.CreateOptions.Count); j++)
                                {
                                    IncWorkFlowCreateOption aCreate = (IncWorkFlowCreateOption)oItem.CreateOptions[j];
                                    // ListDictionary.Add throws on a duplicate key, so two create
                                    // options with the same ItemValue in one item stop the load.
                                    dicCreateOpt.Add(aCreate.ItemValue, aCreate.ID);
                                }

                                // Load the first Edit Option

                                for (k = 0; (k < oItem.EditOptions.Count); k++)
                                {
                                    IncWorkFlowEditOption anEdit = (IncWorkFlowEditOption)oItem.EditOptions[k];
                                    //hidden so wont load up
                                    if (anEdit.ID == oItem.DefaultEdit)
                                    {
                                        string strValue = "Default";
                                        res = this.LoadLocalString(ref strValue, "Default"); 
                                        if ((strValue != null) && (strValue.Length > 0))
                                        {
                                            strValue = strValue + " " + anEdit.ItemValue;
                                            dicEditOpt.Add(strValue, "Default_Edit");
                                        }
                                        break;
                                    }
                                }
                                //Load the rest
                                for (k = 0; (k < oItem.EditOptions.Count); k++)
                                {
                                    IncWorkFlowEditOption anEdit = (IncWorkFlowEditOption)oItem.EditOptions[k];
                                    dicEditOpt.Add(anEdit.ItemValue, anEdit.ID);
                                }

                                //Set the current options for this particular type if they exist
                                if (colIncWorkFlow.Count > 0)
                                {
                                    foreach (IIncidentConstraint oIncWorkFlow in colIncWorkFlow)
                                    {
                                        if (oIncWorkFlow.WorkFlowItem == sID)
                                        {
                                            // A stored option of two characters or fewer counts as
                                            // unset and shows as the default.
                                            if (oIncWorkFlow.CreateOption.Length > 2)  //Changed from 0 to 2 to account for whitespace.
                                            {
                                                sDefaultCreateOption = oIncWorkFlow.CreateOption;
                                            }
                                            else
                                            {
                                                sDefaultCreateOption = "Default_Create";
                                            }
                                            if (oIncWorkFlow.EditOption.Length > 2)   //Changed from 0 to 2 to account for whitespace.
                                            {
                                                sDefaultEditOption = oIncWorkFlow.EditOption;
                                            }
                                            else
                                            {
                                                sDefaultEditOption = "Default_Edit";
                                            }
                                            break;
                                        }
                                    }
                                }
                                //set a default value if null
                                if (string.IsNullOrWhiteSpace(sDefaultCreateOption))
                                {
                                    sDefaultCreateOption = "Default_Create";
                                }
                                if (string.IsNullOrWhiteSpace(sDefaultEditOption))
                                {
                                    sDefaultEditOption = "Default_Edit";
                                }

                                //clear the collection after completion
                                colIncWorkFlow.Clear();

                                //Load the relevant cells
                                oConstraintsGrid.SetCellValueList(sRow, "gcCreateOption", dicCreateOpt, sDefaultCreateOption);
                                oConstraintsGrid.SetCellValueList(sRow, "gcEditOption", dicEditOpt, sDefaultEditOption);

                            }//for
                        }
                    }//config
                }//oConstraintsGrid       
            }//res        
            return res;

        }//end of method

        /// <summary>
        /// Method loads configuration values for Incident constraints and also initialize the sate of the current incident being worked with
        /// </summary>
        private Result LoadIncWorkFlowConfig()
        {
            Result res = Result.Success;
            //Set Config file path
            string sPath = ServerApplication.SysConfig.ApplicationPath;
            //Create variable, get the config file and validate it
            IncWorkFlowConfig oConfig = new IncWorkFlowConfig();
            // Loaded from the application path on every initial load. An empty item list is
            // treated as a failure: the user gets a message, and NoDataFound stops InitialLoad
            // before the tree is built.
            res = oConfig.Load(sPath);

            if (res.IsSuccess)
            {
                if (oConfig.Items.Count == 0)
                {
                    string sErrMessage = "Check Config File";
                    res = this.LoadLocalString(ref sErrMessage,"CheckConfigFile");
                    this.OpenMessageBox(sErrMessage);
                    res = Result.NoDataFound;
                }
                else
                {
                    this.SaveStateValue("_WorkFlowConfig", oConfig);
                }
            }
            return res;
        }//end of method

        /// <summary>
        /// Method used to update the wf items of the incident definition when the constraints are modified/created
        /// </summary>
        public Result UpdateIncidentConstraintOptions()
        {
            Result res = Result.Success;

            IIncidentType oDefinitionData = (IIncidentType)this.CompList.GetByID(bo_Incident);
            IIncidentConstraint oNewIncWorkFlowItem = (IIncidentConstraint)this.NewComponent("Welririx.Incident.IncidentConstraint");
            if ((oDefinitionData != null) && (oNewIncWorkFlowItem != null))
            {
                string controlName = GetControlName("IncidentTypeConstraintGrid");
                GridState oState = GetControlValue(controlName) as GridState;
                string strCellName = "";
                string WFitem = "";
                string CreateOp = "";
                string EditOp = "";

                foreach (GridState.GridRow row in oState.UpdatedRows)
                {
                    if (oState.PrimaryColumn != null)
                    {
                        foreach (GridState.GridCell gridCell in row.Cells)
                        {
                            // Cells are matched by column ID here, not by display name as in the
                            // task, event and details grids.
                            strCellName = gridCell.Column.ID;
                            if (strCellName.CompareTo("gcWorkFlowItemID") == 0)
                            {
                                WFitem = gridCell.Value.ToString();
                            }
                            else if (strCellName.CompareTo("gcCreateOption") == 0)
                            {
                                CreateOp = gridCell.Value.ToString();
                            }
                            else if (strCellName.CompareTo("gcEditOption") == 0)
                            {
                                EditOp = gridCell.Value.ToString();
                            }

                        }
                    }
                }
                oNewIncWorkFlowItem.IncidentType.IncidentTypeKey = oDefinitionData.IncidentTypeKey;
                oNewIncWorkFlowItem.WorkFlowItem = WFitem;
                // The stored row is looked up by incident type key plus workflow item id.
                res = oNewIncWorkFlowItem.LoadByID();
                //The workflow option already exists
                if (!res.IsNoDataFound)
                {
                    if (oNewIncWorkFlowItem.CreateOption.Length > 0)
                    {
                        // A value starting with "Default", such as "Default_Create", is stored as
                        // an empty string, meaning the item follows the default.
                        if (CreateOp.StartsWith("Default"))
                        {
                            oNewIncWorkFlowItem.CreateOption = "";
                        }
                        else
                        {
                            oNewIncWorkFlowItem.CreateOption = CreateOp;
                        }
                    }
                    else
                    {
                        oNewIncWorkFlowItem.CreateOption = CreateOp;
                    }

                    if (oNewIncWorkFlowItem.EditOption.Length > 0)
                    {
                        if (EditOp.StartsWith("Default"))
                        {
                            oNewIncWorkFlowItem.EditOption = "";
                        }
                        else
                        {
                            oNewIncWorkFlowItem.EditOption = EditOp;
                        }
                    }
                    else
                    {
                        oNewIncWorkFlowItem.EditOption = EditOp;
                    }
                    //Delete the entry if both values are default - everything is upto the default incidents now.
                    if (CreateOp.StartsWith("Default") && (EditOp.StartsWith("Default")))
                    {
                        res += oNewIncWorkFlowItem.BeginTransaction("DeleteIWF");
                        if (res.IsSuccess)
                        {
                            res += oNewIncWorkFlowItem.Delete();
                        }
                        if (res.IsSuccess)
                        {
                            res += oNewIncWorkFlowItem.CommitTransaction("DeleteIWF");
                        }
                        else
                        {
                            oNewIncWorkFlowItem.RollBackTransaction("DeleteIWF");
                        }
                    }
                    else
                    {
                        //or Just update if atleast one is customized.
                        res += oNewIncWorkFlowItem.BeginTransaction("UpdateIWF");
                        if (res.IsSuccess)
                        {
                            res += oNewIncWorkFlowItem.Update();
                        }
                        if (res.IsSuccess)
                        {
                            res += oNewIncWorkFlowItem.CommitTransaction("UpdateIWF");
                        }
                        else
                        {
                            oNewIncWorkFlowItem.RollBackTransaction("UpdateIWF");
                        }
                    }

                }//not null
                //The combination has to be added
                else
                {
                    // No stored row yet: the default values are stored as empty strings and a new
                    // row is added.
                    if (CreateOp.StartsWith("Default"))
                    {
                        oNewIncWorkFlowItem.CreateOption = "";
                    }
                    else
                    {
                        oNewIncWorkFlowItem.CreateOption = CreateOp;
                    }
                    if (EditOp.StartsWith("Default"))
                    {
                        oNewIncWorkFlowItem.EditOption = "";
                    }
                    else
                    {
                        oNewIncWorkFlowItem.EditOption = EditOp;
                    }
                    if (res.IsSuccess)
                    {
                        oNewIncWorkFlowItem.IncidentType.IncidentTypeKey = oDefinitionData.IncidentTypeKey;
                        res += oNewIncWorkFlowItem.BeginTransaction("AddIWF");
                        res += oNewIncWorkFlowItem.Add();
                        if (res.IsSuccess)
                        {
                            res += oNewIncWorkFlowItem.CommitTransaction("AddIWF");
                        }
                        else
                        {
                            oNewIncWorkFlowItem.RollBackTransaction("AddIWF");
                        }
                    }
                }//end of if null
            }//not null
            return res;
        }//end of method

        /// <summary>
        /// Method is called when the Add option is clicked on the Details grid of the Incident Type
        /// </summary>
        public void AddDetailTypeToIncident()
        {
            Result res = Result.Success;

            IIncidentType oDefinitionData = (IIncidentType)this.CompList.GetByID(bo_Incident);
            IIncidentDetailType oNewIncDetailType = (IIncidentDetailType)this.CompList.GetByID(bo_IncDetailType);

            if ((oDefinitionData != null) && (oNewIncDetailType != null))
            {
                if (res.IsSuccess)
                {
                    int iNewKey = 0;
                    oDefinitionData.IncidentTypeKey = (int)this.GetStateValue("IncidentTypeKey");
                    oDefinitionData.LoadByKey();
                    // The detail type is tied to the incident type whose key is in state, reloaded
                    // just above.
                    oNewIncDetailType.IncidentType = oDefinitionData;
                    oNewIncDetailType.IncidentDetailTypeKey = iNewKey;
                    //Get the key from the grid depending on the selection done
                    string controlName = GetControlName("gridIncidentDetails");
                    GridState oState = GetControlValue(controlName) as GridState;
                    string strCellName = "";
                    foreach (GridState.GridRow row in oState.UpdatedRows)
                    {
                        if (oState.PrimaryColumn != null)
                        {
                            foreach (GridState.GridCell gridCell in row.Cells)
                            {
                                strCellName = gridCell.Column.DisplayName;
                                // The key comes from the cell whose column display name is "gcKey"
                                // in the updated rows; with no row it stays 0.
                                if (strCellName.CompareTo("gcKey") == 0)
                                {
                                    iNewKey = int.Parse(gridCell.Value.ToString());
                                }
                            }
                        }
                    }
                    oNewIncDetailType.IncidentDetailTypeKey = iNewKey;

                    // StockUpIncidentDetails is passed to the child applet to reload the details
                    // grid.
                    res = this.CallChildApplet("Welririx.Incident.IncidentDetailTypeApplet", StockUpIncidentDetails, oNewIncDetailType);

                }
            }
        }

        /// <summary>
        /// Opens the incident detail type for editing purposes
        /// </summary>
        /// <param name="Keys">Key of the incident detail type</param>
		/// <returns>Result status</returns>
        public Result UpdateDetailTypeOfIncident(params object[] Keys)
        {
            Result res = Result.Success;
            // Call the Incident Type applet, which will call us back to refresh once done.
            IIncidentDetailType incDetailsData = (IIncidentDetailType)this.CompList.GetByID(bo_IncDetailType);
            // Keys[0] must be the int detail type key; the cast throws otherwise.
            incDetailsData.IncidentDetailTypeKey = (int)Keys[0];
            res = incDetailsData.LoadByKey();
            if (res.IsSuccess)
            {
                res = this.CallChildApplet("Welririx.Incident.IncidentDetailTypeApplet", StockUpIncidentDetails, incDetailsData);
            }
            return res;
        }

        /// <summary>
        /// Deletes the incident type details - method is called from the grids
        /// </summary>
		/// <returns>Result status</returns>
        public Result DeleteDetailTypeOfIncident()
        {
            Result res = Result.Success;

            IIncidentDetailType oIncTypeDetail = (IIncidentDetailType)this.CompList.GetByID(bo_IncDetailType);
            int iNewKey = 0;
            oIncTypeDetail.IncidentDetailTypeKey = iNewKey;
            //Get the key from the grid depending on the selection done
            string controlName = GetControlName("gridIncidentDetails");
            GridState oState = GetControlValue(controlName) as GridState;
            // Only the first deleted key is handled.
            iNewKey = int.Parse(oState.DeletedKeys[0].ToString());
            oIncTypeDetail.IncidentDetailTypeKey = iNewKey;
            res = oIncTypeDetail.LoadByKey();
            if (res.IsSuccess && res.Code != Result.NoDataFound.Code)
            {
                res = oIncTypeDetail.GetProvider().BeginTransaction("DeleteIncType");
                if (res.IsSuccess)
                {
                    res = oIncTypeDetail.Delete();

                }
                if (res.IsSuccess)
                {
                    res += oIncTypeDetail.GetProvider().Commit("DeleteIncType");
                    if (res.IsSuccess)
                    {
                        res += StockUpIncidentDetails();
                    }
                }
                else
                {
                    res += oIncTypeDetail.GetProvider().Rollback("DeleteIncType");
                }
            }
            return res;
        }

        /// <summary>
        /// Method loads the grid after the add/edit/delete operation on the grid is completed
        /// </summary>
        /// <param name="Detail">The definition object</param>
		/// <returns>Result status</returns>
        public Result StockUpIncidentDetails(params object[] Detail)
        {
            Result res = Result.Success;
            IIncidentDetailTypeCollection oIncTypeDetailCol = (IIncidentDetailTypeCollection)this.CompList.GetByID(bo_IncDetailTypeCol);
            if (oIncTypeDetailCol != null)
            {
                res = oIncTypeDetailCol.Clear();
                if (res.IsSuccess)
                {
                    IIncidentTypeCollection oIncTypeCol = (IIncidentTypeCollection)this.NewComponent("Welririx.Incident.IncidentTypeCollection");
                    // Loads the incident type in state and gathers the detail types of each type
                    // loaded, into the registered collection.
                    oIncTypeCol.IncidentTypeKey = (int)this.GetStateValue("IncidentTypeKey");
                    oIncTypeCol.Load();
                    foreach (IIncidentType oIncType in oIncTypeCol)
                    {
                        IIncidentDetailTypeCollection oIncTypeDetailColTemp = (IIncidentDetailTypeCollection)this.NewComponent("Welririx.Incident.IncidentDetailTypeCollection");

                        oIncTypeDetailColTemp.IncidentType = oIncType.IncidentTypeKey;
                        res = oIncTypeDetailColTemp.Load();
                        foreach (IIncidentDetailType objIncDetails in oIncTypeDetailColTemp)
                        {

                            res = oIncTypeDetailCol.Add(objIncDetails);
                        }
                    }
                    this.CompList.Add(oIncTypeDetailCol, bo_IncDetailTypeCol);
                    if (res.IsSuccess)
                    {
                        string controlName = GetControlName("gridIncidentDetails");
                        GridState oState = GetControlValue(controlName) as GridState;
                        if (oState != null)
                        {
                            oState.Refresh(true);
                        }
                    }
                }//end of if sucess clearing collection
            }
            return res;
        }

    }
}
