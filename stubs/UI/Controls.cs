using System;
using System.Collections;
using System.Data;

namespace Welririx.UI.Web.Controls
{
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Welririx.Core;
    public class AssetControl : WebControl { }
    public class AttachmentsCtl : WebControl { }
    public class Button : WebControl
    {
        public string ClickRuleId { set { throw new NotImplementedException(); } }
        public MenuCommandCollection ContextMenu { get { throw new NotImplementedException(); } }
        public enum PredefinedButtons { Apply, Okay, Save, Select }
        public PredefinedButtons PredefinedType { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }
    public class CheckBox : WebControl
    {
        public bool Checked { set { throw new NotImplementedException(); } }
    }
    public class CmdAddTreeContextMenuCommands : System.Web.UI.Control
    {
        public CmdAddTreeContextMenuCommands(string treeId, string nodeId, bool flag, MenuCommandCollection commands) { throw new NotImplementedException(); }
    }
    public class CmdAddTreeNode : System.Web.UI.Control
    {
        public CmdAddTreeNode(string treeId, string parentNodeId, TreeNodeWeb node) { throw new NotImplementedException(); }
    }
    public class CmdNoMoreTreeNodes : System.Web.UI.Control
    {
        public CmdNoMoreTreeNodes(string treeId, string nodeId) { throw new NotImplementedException(); }
    }
    public class CmdRemoveTab : System.Web.UI.Control
    {
        public CmdRemoveTab(string tabPaneId, string tabId) { throw new NotImplementedException(); }
    }
    public class CmdResetNode : System.Web.UI.Control
    {
        public CmdResetNode(string treeId, string nodeId) { throw new NotImplementedException(); }
    }
    public class CmdSetActionButtonCommandsVisibility : System.Web.UI.Control
    {
        public CmdSetActionButtonCommandsVisibility(string buttonId, bool flag, string commandId, bool visible) { throw new NotImplementedException(); }
    }
    public class CmdSetCurrentTab : System.Web.UI.Control
    {
        public CmdSetCurrentTab(string tabPaneId, string tabId) { throw new NotImplementedException(); }
    }
    public class CmdSetValidationMsg : System.Web.UI.Control
    {
        public CmdSetValidationMsg(string controlId, string message) { throw new NotImplementedException(); }
    }
    public class CmdSwapAgencyView : System.Web.UI.Control
    {
        public System.Web.UI.Control Content { get { throw new NotImplementedException(); } }
    }
    public class CmdUpdateRecordSuccess : System.Web.UI.Control { }
    public class EditBox : WebControl
    {
        public bool DisabledCanEdit { set { throw new NotImplementedException(); } }
        public string Text { set { throw new NotImplementedException(); } }
    }
    public class Grid : WebControl
    {
        public int AddAccessID { set { throw new NotImplementedException(); } }
        public Result AddData(DataTable table) { throw new NotImplementedException(); }
        public Result AddData(Welririx.Core.Data.Paging.DataTablePager table) { throw new NotImplementedException(); }
        public string AddRow() { throw new NotImplementedException(); }
        public bool CanAdd { set { throw new NotImplementedException(); } }
        public bool CanDelete { set { throw new NotImplementedException(); } }
        public bool CanEdit { set { throw new NotImplementedException(); } }
        public GridColumn[] Columns { get { throw new NotImplementedException(); } }
        public int DeleteAccessID { set { throw new NotImplementedException(); } }
        public int EditAccessID { set { throw new NotImplementedException(); } }
        public string KeyColumn { set { throw new NotImplementedException(); } }
        public string OnDoubleClickRuleId { set { throw new NotImplementedException(); } }
        public void SetCellData(string rowId, string columnId, object value) { throw new NotImplementedException(); }
        public void SetCellValueList(string rowId, string columnId, System.Collections.Specialized.ListDictionary values, string selected) { throw new NotImplementedException(); }
    }
    public class GridColumn : WebControl
    {
        public string Bind { get { throw new NotImplementedException(); } }
        public string DisplayName { get { throw new NotImplementedException(); } }
        public string Zoom { set { throw new NotImplementedException(); } }
        public string ZoomColumn { set { throw new NotImplementedException(); } }
    }
    public class GridMapCoordinatorControl : WebControl { }
    public class GridState
    {
        public Result AddData(DataTable table) { throw new NotImplementedException(); }
        public Result AddData(Welririx.Core.Data.Paging.DataTablePager table) { throw new NotImplementedException(); }
        public Result AddData(DataTable table, bool flag) { throw new NotImplementedException(); }
        public GridRowCollection AddedRows { get { throw new NotImplementedException(); } }
        public ArrayList DeletedKeys { get { throw new NotImplementedException(); } }
        public Hashtable GetSelectedList() { throw new NotImplementedException(); }
        public class GridCell
        {
            public GridColumn Column { get { throw new NotImplementedException(); } }
            public object Value { get { throw new NotImplementedException(); } }
        }
        public class GridCellCollection : IEnumerable
        {
            public GridCell GetByInternalColumnID(string columnId) { throw new NotImplementedException(); }
            public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
            public GridCell this[int index] { get { throw new NotImplementedException(); } }
            public GridCell this[string columnId] { get { throw new NotImplementedException(); } }
        }
        public class GridRow
        {
            public GridCellCollection Cells { get { throw new NotImplementedException(); } }
        }
        public class GridRowCollection : IEnumerable
        {
            public int Count { get { throw new NotImplementedException(); } }
            public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
            public GridRow this[int index] { get { throw new NotImplementedException(); } }
        }
        public string ID { get { throw new NotImplementedException(); } }
        public object PrimaryColumn { get { throw new NotImplementedException(); } }
        public Result Refresh(bool flag) { throw new NotImplementedException(); }
        public object SelectedKey { get { throw new NotImplementedException(); } }
        public GridRowCollection SelectedRows { get { throw new NotImplementedException(); } }
        public GridRowCollection UpdatedRows { get { throw new NotImplementedException(); } }
    }
    public class GroupBox : WebControl
    {
        public bool HasHeader { set { throw new NotImplementedException(); } }
        public int ReadAccessID { set { throw new NotImplementedException(); } }
        public bool StartMaximized { set { throw new NotImplementedException(); } }
        public int WriteAccessID { set { throw new NotImplementedException(); } }
    }
    public class HTMLComments : WebControl
    {
        public bool DisabledCanEdit { set { throw new NotImplementedException(); } }
        public bool ReadOnly { set { throw new NotImplementedException(); } }
    }
    public class InfoViewerPage : Page { }
    public class Label : WebControl { }
    public class MenuCommand : WebControl
    {
        public string CommandId { get { throw new NotImplementedException(); } }
        public string DisplayText { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public MenuCommand(string displayText, string serverRule) { throw new NotImplementedException(); }
        public string ServerRule { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }
    public class MenuCommandCollection : IEnumerable
    {
        public void Add(MenuCommand command) { throw new NotImplementedException(); }
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
    }
    public class NavigationBar : WebControl
    {
        public NavigationBarItems Items { get { throw new NotImplementedException(); } }
    }
    public class NavigationBarItems
    {
        public void AddButtonAt(int index, Button button) { throw new NotImplementedException(); }
        public Button this[int index] { get { throw new NotImplementedException(); } }
    }
    public class Page : System.Web.UI.Page
    {
        public Result AddCommand(System.Web.UI.Control command) { throw new NotImplementedException(); }
        public System.Web.UI.Control Commands { get { throw new NotImplementedException(); } }
        public string HeaderTitle { set { throw new NotImplementedException(); } }
        public object ViewPage { get { throw new NotImplementedException(); } }
    }
    public class RadioButtonArray : WebControl { }
    public class SearchGridLayout : WebControl { }
    public class SearchRange : WebControl { }
    public static class ServerControlUtils
    {
        public static Result AddPageExtensionCollection(AgencyPageExtensionColl extensions, string pageName, GroupBox container) { throw new NotImplementedException(); }
        public static Result AddPageExtensionTabCommand(AgencyPageExtension extension, Welririx.UI.Web.VisualContext context, string tabPaneId, string tabId) { throw new NotImplementedException(); }
    }
    public class Splitter : WebControl { }
    public class SubProcessBox : WebControl
    {
        public string Inner { set { throw new NotImplementedException(); } }
    }
    public class TabPage : WebControl
    {
        public string AppletId { set { throw new NotImplementedException(); } }
        public Result LoadContent(string url) { throw new NotImplementedException(); }
    }
    public class TabPane : WebControl
    {
        public ArrayList Pages { get { throw new NotImplementedException(); } }
        public string ReferenceValue { set { throw new NotImplementedException(); } }
    }
    public class TextTemplate : WebControl { }
    public class Tree : WebControl { }
    public class TreeNodeWeb
    {
        public string IconUrl { set { throw new NotImplementedException(); } }
        public bool IsSortedByText { set { throw new NotImplementedException(); } }
        public TreeNodeWeb(string id, string text) { throw new NotImplementedException(); }
    }
    public class TreeSelectionState
    {
        public string ActionNodeId { get { throw new NotImplementedException(); } }
    }
    public class UserControlContainer : WebControl { }
    public enum WindowOptions { Fullscreen = 64, Location = 32, Menubar = 4, Resizable = 2, Scrollbars = 1, Statusbar = 8, Toolbar = 16 }
}
