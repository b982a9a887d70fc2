using System;
using System.Collections;
using System.Data;

namespace Welririx.UI.Web
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Security;
    using Welririx.UI.Web.Events;
    // All virtual members must be virtual and NOT abstract: they are called through base.X() and/or some non-abstract src applets do not override them.
    public abstract class ChildVisualApplet : VisualApplet
    {
        public Result CallChildApplet(VisualDelegate child, string ruleName, params object[] args) { throw new NotImplementedException(); }
        public Result CallChildApplet(string appletMoniker, EventDelegate callback, params object[] args) { throw new NotImplementedException(); }
        public Result CancelChildApplets() { throw new NotImplementedException(); }
        protected virtual void CleanUpStateSettings() { throw new NotImplementedException(); }
        public void ClearStateValue(string key) { throw new NotImplementedException(); }
        public Result CloseModalView(params object[] returnValues) { throw new NotImplementedException(); }
        public Result CloseView(params object[] returnValues) { throw new NotImplementedException(); }
        public IUserInfo CurrentUser { get { throw new NotImplementedException(); } }
        public Result DefaultCancelRule() { throw new NotImplementedException(); }
        public Result DefaultCloseRule() { throw new NotImplementedException(); }
        public Result DefaultFinishRule() { throw new NotImplementedException(); }
        public Result EnableControl(string controlId, bool enabled) { throw new NotImplementedException(); }
        public VisualDelegate FindChild(string appletMoniker) { throw new NotImplementedException(); }
        public System.Web.UI.Control FindControl(string controlId) { throw new NotImplementedException(); }
        public Result FromChildApplets() { throw new NotImplementedException(); }
        public object GetControlValue(string controlId) { throw new NotImplementedException(); }
        public object GetControlValueContaining(string partialControlId) { throw new NotImplementedException(); }
        public string GetDecoratedName(string controlId) { throw new NotImplementedException(); }
        public object GetDelegateProperty(VisualDelegate target, string propertyName) { throw new NotImplementedException(); }
        public object GetStateValue(string key) { throw new NotImplementedException(); }
        protected virtual Result InitialLoad() { throw new NotImplementedException(); }
        protected virtual Result InitialLoad(string sType) { throw new NotImplementedException(); }
        public virtual Result InitView() { throw new NotImplementedException(); }
        public virtual Result InitView(object key) { throw new NotImplementedException(); }
        public string LoadLocalString(string key) { throw new NotImplementedException(); }
        public string LoadLocalString(string defaultText, string key) { throw new NotImplementedException(); }
        public string LoadLocalString(string key, string[] args) { throw new NotImplementedException(); }
        public Result LoadLocalString(ref string text, string key, params string[] args) { throw new NotImplementedException(); }
        public IComponent NewComponent(string className) { throw new NotImplementedException(); }
        public IComponent NewComponent(string className, IUserInfo user) { throw new NotImplementedException(); }
        public Result OpenErrorBox(Exception ex) { throw new NotImplementedException(); }
        public Result OpenMessageBox(string message) { throw new NotImplementedException(); }
        public Result OpenModalWindow(string url, int width, int height) { throw new NotImplementedException(); }
        public Result OpenModalWindow(string url, int width, int height, string title) { throw new NotImplementedException(); }
        public Result OpenWindow(string url, int windowOptions) { throw new NotImplementedException(); }
        public Result OpenWindow(string url, int width, int height) { throw new NotImplementedException(); }
        public Welririx.UI.Web.Controls.Page Page { get { throw new NotImplementedException(); } }
        public string PagePath { get { throw new NotImplementedException(); } }
        protected virtual string PageUrl { get { throw new NotImplementedException(); } }
        public VisualDelegate ParentDelegate { get { throw new NotImplementedException(); } }
        protected virtual Result RetrieveStateSettings() { throw new NotImplementedException(); }
        protected virtual void SaveStateSettings() { throw new NotImplementedException(); }
        protected virtual void SaveStateSettings(bool final) { throw new NotImplementedException(); }
        public void SaveStateValue(string key, object value) { throw new NotImplementedException(); }
        public void SaveStateValueToParent(string key, object value) { throw new NotImplementedException(); }
        public Result SetControlAttribute(string controlId, string attribute, object value) { throw new NotImplementedException(); }
        public Result SetControlValue(string controlId, object value) { throw new NotImplementedException(); }
        public Result SetControlValueContaining(string partialControlId, object value) { throw new NotImplementedException(); }
        protected virtual Result SetDefaultValues() { throw new NotImplementedException(); }
        public Result SetValidationMessage(string controlId, string message) { throw new NotImplementedException(); }
        public Result SetViewPage(string url) { throw new NotImplementedException(); }
        public Result SwapView(string containerId, string url) { throw new NotImplementedException(); }
        public Result SystemPopupSearch(EventDelegate callback) { throw new NotImplementedException(); }
        public Result SystemPopupSearch(string componentClass, string column, EventDelegate callback) { throw new NotImplementedException(); }
        public void UpdateGridStates() { throw new NotImplementedException(); }
        public Result ValidateChildApplets() { throw new NotImplementedException(); }
        public bool ValidatePageControls() { throw new NotImplementedException(); }
        public VisualContext VContext { get { throw new NotImplementedException(); } }
    }
    public abstract class InfoViewerApplet : ChildVisualApplet
    {
        protected virtual Result AddGridRows(Welririx.UI.Web.Controls.GridState grid) { throw new NotImplementedException(); }
        public VisualContext Context { get { throw new NotImplementedException(); } }
        public void DisableAllControls(System.Web.UI.Control container) { throw new NotImplementedException(); }
        public Result FillTab(string sourceId, string tabKey, string url) { throw new NotImplementedException(); }
        public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { throw new NotImplementedException(); }
        public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { throw new NotImplementedException(); }
        public Result InitInfoViewer(object key, string componentId) { throw new NotImplementedException(); }
        public Result RemoveExtensionChild(AgencyPageExtension extension) { throw new NotImplementedException(); }
        protected virtual Result UpdateGridRows(Welririx.UI.Web.Controls.GridState grid) { throw new NotImplementedException(); }
    }
    public abstract class VisualApplet
    {
        public static void CallEventProc(object a, string appletMoniker, string methodName, object b, object c, Welririx.UI.Web.Controls.Page page, EventDelegate callback, object[] args) { throw new NotImplementedException(); }
        public ComponentList CompList { get { throw new NotImplementedException(); } }
    }
    public class VisualContext
    {
        public IDictionary ControlValues { get { throw new NotImplementedException(); } }
        public string InstanceId { get { throw new NotImplementedException(); } }
        public Welririx.UI.Web.Controls.Page Page { get { throw new NotImplementedException(); } }
        public string SourceID { get { throw new NotImplementedException(); } }
    }
    public class VisualDelegate { }
}
namespace Welririx.UI.Web.Events
{
    public delegate Welririx.Core.Result EventDelegate(params object[] args);
}
namespace Welririx.UI.Web.Framework
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AppletMethodAccessAttribute : Attribute
    {
        public bool AllowExecute { get; set; }
    }
    public static class ApplicationState
    {
        public static int DialogHeight { get { throw new NotImplementedException(); } }
        public static int DialogWidth { get { throw new NotImplementedException(); } }
    }
}
