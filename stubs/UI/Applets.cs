// Stand-in of the suite's web framework (Welririx.UI.Web): the applet base classes. An applet is a controller that
// lives in the ASP.NET session, registers its business objects in CompList, shows pages (views) and answers the rules
// its pages post. The request cycle itself is in Runtime.cs and Page.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Welririx.UI.Web
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Security;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Control = System.Web.UI.Control;
    // All virtual members must be virtual and NOT abstract: they are called through base.X() and/or some non-abstract src applets do not override them.
    public abstract class ChildVisualApplet : VisualApplet
    {
        #region framework entry points (the runtime calls the protected members through these)
        internal Result FwSetDefaultValues() { return SetDefaultValues(); }
        internal Result FwRetrieveStateSettings() { return RetrieveStateSettings(); }
        internal void FwSaveStateSettings() { SaveStateSettings(); }
        internal void FwCleanUpStateSettings() { CleanUpStateSettings(); }
        internal Result FwInitialLoad() { return InitialLoad(); }
        internal Result FwInitialLoad(string id) { return InitialLoad(id); }
        #endregion

        RequestCycle Cycle { get { return RequestCycle.Current; } }

        #region child applets
        public Result CallChildApplet(VisualDelegate child, string ruleName, params object[] args)
        {
            if (child == null || child.Applet == null) return Result.NoDataFound;
            return AppletRuntime.RunRule(child.Applet, ruleName, args ?? new object[] { null });
        }
        public Result CallChildApplet(string appletMoniker, EventDelegate callback, params object[] args)
        {
            Result res;
            AppletRuntime.Start(appletMoniker, this, callback, "InitView", args ?? new object[] { null }, out res);
            return res;
        }
        public Result CancelChildApplets()
        {
            foreach (ChildVisualApplet c in m_Children.ToList()) AppletRuntime.End(c, null, false);
            return Result.Success;
        }
        public VisualDelegate FindChild(string appletMoniker)
        {
            ChildVisualApplet c = m_Children.FirstOrDefault(a => !a.m_Ended && a.GetType().FullName == appletMoniker);
            return c == null ? null : new VisualDelegate(c);
        }
        public Result FromChildApplets() { return Result.Success; }
        public Result ValidateChildApplets()
        {
            Result res = Result.Success;
            foreach (ChildVisualApplet c in m_Children.Where(a => !a.m_Ended).ToList())
                if (Cycle.View != null && Cycle.View.Applet == c && !c.ValidatePageControls())
                    res += new Result(-1, ResultSeverity.Error, "Check the entries of " + c.GetType().Name + ".");
            return res;
        }
        public VisualDelegate ParentDelegate { get { return m_Parent == null ? null : new VisualDelegate(m_Parent); } }
        public object GetDelegateProperty(VisualDelegate target, string propertyName)
        {
            if (target == null || target.Applet == null || string.IsNullOrEmpty(propertyName)) return null;
            ChildVisualApplet a = target.Applet;
            IComponent c = a.CompList.GetByID(propertyName);
            if (c != null) return c;
            if (a.m_State.ContainsKey(propertyName)) return a.m_State[propertyName];
            PropertyInfo p = a.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            return p == null ? null : p.GetValue(a, null);
        }
        #endregion

        #region views
        public Result SetViewPage(string url)
        {
            Cycle.Session.Replace(this, url);
            return Result.Success;
        }
        public Result OpenModalWindow(string url, int width, int height) { return OpenModalWindow(url, width, height, null); }
        public Result OpenModalWindow(string url, int width, int height, string title)
        {
            Cycle.Session.Push(this, url, title, true);
            return Result.Success;
        }
        public Result OpenWindow(string url, int windowOptions)
        {
            Cycle.Session.Push(this, url, null, false);
            return Result.Success;
        }
        public Result OpenWindow(string url, int width, int height)
        {
            Cycle.Session.Push(this, url, null, false);
            return Result.Success;
        }
        public Result SwapView(string containerId, string url)
        {
            Control container = FindControl(containerId);
            UserControlContainer ucc = container as UserControlContainer;
            if (ucc != null) return ucc.LoadContent(url);
            TabPage tp = container as TabPage;
            if (tp != null) return tp.LoadContent(url);
            // not on the page of this request: the applet's view that holds it shows the new content at its next request
            View v = Cycle.Session.TopOf(this);
            if (v == null) return Result.NoDataFound;
            ContentLoader.Remember(v, containerId, url);
            return Result.Success;
        }

        // Pops this applet's top view. With views left, a leading string names a rule of this applet that runs with
        // the remaining arguments; with none left the applet ends and the caller's callback gets the arguments.
        public Result CloseModalView(params object[] returnValues)
        {
            object[] args = returnValues ?? new object[0];
            View top = Cycle.Session.TopOf(this);
            if (top != null) Cycle.Session.Views.Remove(top);
            if (Cycle.Session.TopOf(this) != null)
            {
                if (args.Length > 0 && args[0] is string)
                    return AppletRuntime.RunRule(this, (string)args[0], args.Skip(1).ToArray());
                return Result.Success;
            }
            return AppletRuntime.End(this, args, true);
        }
        public Result CloseView(params object[] returnValues)
        {
            return AppletRuntime.End(this, returnValues ?? new object[0], true);
        }
        public Result DefaultCancelRule() { return AppletRuntime.End(this, new object[] { false }, true); }
        public Result DefaultCloseRule() { return AppletRuntime.End(this, new object[0], true); }
        public Result DefaultFinishRule() { return AppletRuntime.End(this, new object[] { true }, true); }

        public Welririx.UI.Web.Controls.Page Page { get { return Cycle.Page; } }
        public string PagePath
        {
            get
            {
                string[] parts = GetType().Namespace.Split('.');
                return "~/" + (parts.Length >= 2 && parts[0] == "Welririx" ? parts[1] : parts[parts.Length - 1]);
            }
        }
        protected virtual string PageUrl { get { return PagePath + "/" + GetType().Name + ".aspx"; } }
        public VisualContext VContext { get { return new VisualContext(this); } }
        #endregion

        #region life cycle (overridden by the applets)
        protected virtual void CleanUpStateSettings() { }
        protected virtual Result InitialLoad() { return Result.Success; }
        protected virtual Result InitialLoad(string sType) { return Result.Success; }
        public virtual Result InitView() { return SetViewPage(PageUrl); }
        public virtual Result InitView(object key) { return InitView(); }
        protected virtual Result RetrieveStateSettings() { return Result.Success; }
        protected virtual void SaveStateSettings() { SaveStateSettings(false); }
        protected virtual void SaveStateSettings(bool final) { }
        protected virtual Result SetDefaultValues() { return Result.Success; }
        #endregion

        #region state
        public void ClearStateValue(string key) { if (key != null) m_State.Remove(key); }
        public object GetStateValue(string key) { return key == null ? null : m_State[key]; }
        public void SaveStateValue(string key, object value) { if (key != null) m_State[key] = value; }
        public void SaveStateValueToParent(string key, object value)
        {
            if (m_Parent != null) m_Parent.SaveStateValue(key, value);
        }
        #endregion

        #region controls
        // The page of this request when it is one of this applet's views; else (a callback while another applet's page
        // is shown) the values of the applet's own top view at its last request.
        internal IDictionary ControlValuesOf()
        {
            RequestCycle c = Cycle;
            if (c.View != null && c.View.Applet == this) return c.Values;
            View v = c.Session.TopOf(this);
            return v == null ? new OrderedDictionary() : v.LastValues;
        }

        IEnumerable<IDictionary> ValueSources()
        {
            yield return ControlValuesOf();
            foreach (View v in Cycle.Session.ViewsOf(this)) yield return v.LastValues;
        }

        internal static object Lookup(IDictionary values, string id, bool containing)
        {
            if (values == null || string.IsNullOrEmpty(id)) return null;
            if (values.Contains(id)) return values[id];
            foreach (DictionaryEntry e in values)
                if (e.Key.ToString().EndsWith("_" + id, StringComparison.Ordinal)) return e.Value;
            if (containing)
                foreach (DictionaryEntry e in values)
                    if (e.Key.ToString().Contains(id)) return e.Value;
            return null;
        }

        internal static bool Has(IDictionary values, string id, bool containing)
        {
            if (values == null || string.IsNullOrEmpty(id)) return false;
            if (values.Contains(id)) return true;
            foreach (DictionaryEntry e in values)
            {
                string k = e.Key.ToString();
                if (k.EndsWith("_" + id, StringComparison.Ordinal) || (containing && k.Contains(id))) return true;
            }
            return false;
        }

        public object GetControlValue(string controlId)
        {
            foreach (IDictionary d in ValueSources())
                if (Has(d, controlId, false)) return Lookup(d, controlId, false);
            return null;
        }
        public object GetControlValueContaining(string partialControlId)
        {
            foreach (IDictionary d in ValueSources())
                if (Has(d, partialControlId, true)) return Lookup(d, partialControlId, true);
            return null;
        }
        public string GetDecoratedName(string controlId)
        {
            Control c = FindControl(controlId);
            if (c != null) return Names.Decorated(c);
            foreach (IDictionary d in ValueSources())
            {
                if (d.Contains(controlId)) return controlId;
                foreach (DictionaryEntry e in d)
                    if (e.Key.ToString().EndsWith("_" + controlId, StringComparison.Ordinal)) return e.Key.ToString();
            }
            return controlId;
        }
        // Controls are found on the page of this request when it is a live view of this applet, or was replaced by one
        // in this request (a change rule's SetViewPage: the post's later rules still read the page that was posted).
        internal bool PageIsMine
        {
            get
            {
                RequestCycle c = Cycle;
                View live = c.View;
                while (live != null && live.ReplacedBy != null) live = live.ReplacedBy;
                return c.Page != null && c.View != null && c.View.Applet == this && c.Session.Views.Contains(live);
            }
        }
        public System.Web.UI.Control FindControl(string controlId)
        {
            if (!PageIsMine || string.IsNullOrEmpty(controlId)) return null;
            return Names.Find(Cycle.Page, controlId, false);
        }
        public Result EnableControl(string controlId, bool enabled)
        {
            System.Web.UI.WebControls.WebControl c = FindControl(controlId) as System.Web.UI.WebControls.WebControl;
            if (c == null) return Result.NoDataFound;
            c.Enabled = enabled;
            return Result.Success;
        }
        public Result SetControlAttribute(string controlId, string attribute, object value)
        {
            Control c = FindControl(controlId);
            if (c == null) return Result.NoDataFound;
            PropertyInfo p = c.GetType().GetProperty(attribute, BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.CanWrite)
            {
                p.SetValue(c, Binding.ConvertTo(value, p.PropertyType), null);
                return Result.Success;
            }
            System.Web.UI.WebControls.WebControl wc = c as System.Web.UI.WebControls.WebControl;
            if (wc != null) FwControls.Of(wc).Set("attr:" + attribute, Converter.CastToString(value));
            return Result.Success;
        }
        public Result SetControlValue(string controlId, object value)
        {
            Control c = FindControl(controlId);
            if (c == null) return SetLater(controlId, value, false);
            return FwControls.SetValue(c, value);
        }
        public Result SetControlValueContaining(string partialControlId, object value)
        {
            Control c = PageIsMine ? Names.Find(Cycle.Page, partialControlId, true) : null;
            if (c == null) return SetLater(partialControlId, value, true);
            return FwControls.SetValue(c, value);
        }
        // A control of the applet's top view while another page is shown (a popup's callback): the view sets it at
        // its next request.
        Result SetLater(string id, object value, bool containing)
        {
            View v = Cycle.Session.TopOf(this);
            if (v == null || PageIsMine) return Result.NoDataFound;
            string key = v.LastValues.Keys.Cast<object>().Select(k => k.ToString()).OrderBy(k => k == id ? 0 : k.EndsWith("_" + id, StringComparison.Ordinal) ? 1 : 2)
                          .FirstOrDefault(k => k == id || k.EndsWith("_" + id, StringComparison.Ordinal) || (containing && k.Contains(id)));
            if (key == null) return Result.NoDataFound;
            v.PendingValues[key] = value;
            v.LastValues[key] = value;
            return Result.Success;
        }
        public Result SetValidationMessage(string controlId, string message)
        {
            if (controlId != null) Cycle.Validation[controlId] = message;
            return Result.Success;
        }
        public bool ValidatePageControls()
        {
            if (!PageIsMine) return true;
            return FwControls.Validate(Cycle.Page, Cycle);
        }
        // The grids of this page drop the rows their delete rule deleted (rows the applet gave with AddData).
        public void UpdateGridStates()
        {
            foreach (object v in ControlValuesOf().Values)
            {
                Welririx.UI.Web.Controls.GridState gs = v as Welririx.UI.Web.Controls.GridState;
                if (gs != null) gs.DropDeleted();
            }
        }
        public IUserInfo CurrentUser { get { return UserInfo.Current; } }
        #endregion

        #region messages and strings
        public string LoadLocalString(string key)
        {
            return LocalStrings.Find(key) ?? LocalStrings.Readable(key);
        }
        public string LoadLocalString(string defaultText, string key)
        {
            return LocalStrings.Find(key) ?? defaultText;
        }
        public string LoadLocalString(string key, string[] args)
        {
            string s = LocalStrings.Find(key) ?? key ?? "";
            try { return args == null || args.Length == 0 ? s : string.Format(s, args); }
            catch (FormatException) { return s; }
        }
        public Result LoadLocalString(ref string text, string key, params string[] args)
        {
            string s = LocalStrings.Find(key);
            if (s != null) text = s;
            if (args != null && args.Length > 0 && text != null)
            {
                try { text = string.Format(text, args); } catch (FormatException) { }
            }
            return Result.Success;
        }
        public Result OpenErrorBox(Exception ex)
        {
            Cycle.AddMessage(ex == null ? "Error." : "Error: " + ex.Message);
            return Result.Success;
        }
        public Result OpenMessageBox(string message)
        {
            Cycle.AddMessage(message);
            return Result.Success;
        }
        #endregion

        #region business objects
        public IComponent NewComponent(string className) { return ServerApplication.NewComponent(className, null, CurrentUser); }
        public IComponent NewComponent(string className, IUserInfo user) { return ServerApplication.NewComponent(className, null, user ?? CurrentUser); }
        #endregion

        #region lookups
        // The suite's generic popup search: every stored row of a business object class in a grid; the selection goes
        // back to the callback as the GridState.
        // Without a class: the class and column of the box whose popup button posted the rule (Bind="Incident.Problem.Code"
        // searches IncidentProblem by Code).
        public Result SystemPopupSearch(EventDelegate callback)
        {
            string cls = null, column = null;
            EditBox box = FindControl(Cycle.SourceId) as EditBox;
            string compId, path;
            if (box != null && Binding.Split(box.Bind, out compId, out path) && !string.IsNullOrEmpty(path))
            {
                object comp = CompList.GetByID(compId);
                int dot = path.LastIndexOf('.');
                object owner = dot < 0 ? comp : Binding.Read(comp, path.Substring(0, dot));
                if (owner != null)
                {
                    cls = owner.GetType().FullName;
                    column = owner.GetType().Name + "." + path.Substring(dot + 1);
                }
            }
            return SystemPopupSearch(cls, column, callback);
        }
        public Result SystemPopupSearch(string componentClass, string column, EventDelegate callback)
        {
            Result res;
            AppletRuntime.Start(typeof(Welririx.Search.SystemSearchApplet).FullName, this, callback, "InitView",
                new object[] { componentClass ?? "", column ?? "" }, out res);
            return res;
        }
        #endregion
    }

    public abstract class InfoViewerApplet : ChildVisualApplet
    {
        // The default grid rules of an info viewer: a grid bound to a CompList collection adds / updates its items.
        protected virtual Result AddGridRows(Welririx.UI.Web.Controls.GridState grid) { return GridRules.AddRows(this, grid); }
        protected virtual Result UpdateGridRows(Welririx.UI.Web.Controls.GridState grid) { return GridRules.UpdateRows(this, grid); }
        internal Result FwAddGridRows(GridState g) { return AddGridRows(g); }
        internal Result FwUpdateGridRows(GridState g) { return UpdateGridRows(g); }

        public VisualContext Context { get { return VContext; } }
        public void DisableAllControls(System.Web.UI.Control container)
        {
            if (container == null) return;
            System.Web.UI.WebControls.WebControl wc = container as System.Web.UI.WebControls.WebControl;
            // the inputs and buttons; a group box stays enabled, so that a tab pane in it still switches tabs
            if (wc != null && FwControls.IsFramework(wc) && !(wc is GroupBox)) wc.Enabled = false;
            foreach (Control c in container.Controls) DisableAllControls(c);
        }
        public Result FillTab(string sourceId, string tabKey, string url)
        {
            Control src = string.IsNullOrEmpty(sourceId) ? null : FindControl(sourceId);
            TabPage page = null;
            if (src != null) page = Names.Find(src, tabKey, false) as TabPage;
            if (page == null) page = FindControl(tabKey) as TabPage;
            if (page == null) return Result.NoDataFound;
            TabPane pane = page.Parent as TabPane;
            if (pane != null) pane.CurrentTab = page.ID;
            // the tab shows this content already: it is loaded again with its controls' state (rows the applet gave)
            return ContentLoader.Load(page, url, FwControls.Of(page).Str("Content") == url);
        }
        // The previous / next buttons of an info viewer page (ClickRuleId="InfoPreviousRule" / "InfoNextRule") step
        // through the list the viewer was opened from and pass the neighbour's key (or code) to these.
        public Result InfoPreviousRule() { return Step(-1); }
        public Result InfoNextRule() { return Step(1); }
        Result Step(int by)
        {
            ArrayList list = GetStateValue("__InfoViewerList") as ArrayList;
            int cur = GetStateValue("__InfoViewerIndex") as int? ?? -1, i = cur + by;
            if (list == null || i < 0 || i >= list.Count)
                return OpenMessageBox(by < 0 ? "This is the first one of the list." : "This is the last one of the list.");
            // a tree's list holds codes: the shown one's as stored now (the viewer may have changed it)
            if (cur >= 0 && GetStateValue("__InfoViewerByID") as bool? == true) list[cur] = StoredID() ?? list[cur];
            SaveStateValue("__InfoViewerIndex", i);
            return by < 0 ? InfoPreviousButtonClicked(list[i], false) : InfoNextButtonClicked(list[i], false);
        }
        // The ID (one property) of the shown component's stored record; null when there is none.
        object StoredID()
        {
            Component comp = CompList.GetByID(GetStateValue("__InfoViewerComponent") as string ?? "") as Component;
            if (comp == null || comp.IDPropertyNames.Length != 1) return null;
            Component stored = (Component)Activator.CreateInstance(comp.GetType());
            stored.PrimaryKey = comp.PrimaryKey;
            Result r = stored.LoadByKey();
            PropertyInfo p = comp.GetType().GetProperty(comp.IDPropertyNames[0]);
            return r.HasFailed || r.IsNoDataFound || p == null ? null : p.GetValue(stored, null);
        }
        // Unless the viewer does it: its component (InitInfoViewer) is loaded by that key.
        public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { return ShowInfo(val); }
        public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { return ShowInfo(val); }
        Result ShowInfo(object key)
        {
            IComponent comp = CompList.GetByID(GetStateValue("__InfoViewerComponent") as string ?? "");
            if (key == null || comp == null) return Result.Success;
            comp.PrimaryKey = key;
            SaveStateValue("__InfoViewerKey", key);
            return comp.LoadByKey();
        }
        // Keeps the key and the list on the caller's page that it was opened from: the rows of the grid that posted
        // (their key column, or the column holding key), else of a grid holding key; or the siblings of the posting
        // tree's action node of the same kind ("Incident.POTHOLE": the part after the first '.').
        public Result InitInfoViewer(object key, string componentId)
        {
            SaveStateValue("__InfoViewerKey", key);
            SaveStateValue("__InfoViewerComponent", componentId);
            ArrayList list = new ArrayList();
            int index = -1;
            RequestCycle c = RequestCycle.Current;
            Control src = c.Page == null || string.IsNullOrEmpty(c.SourceId) ? null : Names.Find(c.Page, c.SourceId, false);
            Tree tree = src as Tree;
            if (tree != null)
            {
                TreeNodeData n = tree.Model.Find(tree.Model.ActionNodeId);
                int dot = n == null || n.Parent == null ? -1 : n.Id.IndexOf('.');
                foreach (TreeNodeData s in dot < 0 ? new List<TreeNodeData>() : n.Parent.Children)
                {
                    if (!s.Id.StartsWith(n.Id.Substring(0, dot + 1), StringComparison.Ordinal)) continue;
                    if (s == n) index = list.Count;
                    list.Add(s.Id.Substring(dot + 1));
                }
            }
            else if (c.Page != null)
            {
                List<Grid> grids = Names.Walk(c.Page).OfType<Grid>().ToList();
                if (src is Grid) grids.Insert(0, (Grid)src);
                foreach (Grid g in grids)
                {
                    GridState gs = c.Values[Names.Decorated(g)] as GridState;
                    if (gs == null) continue;
                    Func<GridRowData, object> value = g.KeyOf;
                    index = gs.rows.FindIndex(r => Same(g.KeyOf(r), key));
                    foreach (GridColumn col in g.Columns)
                    {
                        if (index >= 0) break;
                        index = gs.rows.FindIndex(r => r.Cells.ContainsKey(col.ID) && Same(r.Cells[col.ID], key));
                        if (index >= 0) value = r => r.Cells.ContainsKey(col.ID) ? r.Cells[col.ID] : null;
                    }
                    if (index < 0 && g == src && gs.SelectedRows.Count > 0) index = gs.rows.IndexOf(gs.SelectedRows[0].data);
                    if (index < 0 && g != src) continue;
                    foreach (GridRowData r in gs.rows) list.Add(value(r));
                    break;
                }
            }
            SaveStateValue("__InfoViewerList", list);
            SaveStateValue("__InfoViewerByID", tree != null);
            SaveStateValue("__InfoViewerIndex", index);
            return Result.Success;
        }
        static bool Same(object a, object b)
        {
            return a != null && b != null && Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture) == Convert.ToString(b, System.Globalization.CultureInfo.InvariantCulture);
        }
        public Result RemoveExtensionChild(AgencyPageExtension extension)
        {
            if (extension == null) return Result.NoDataFound;
            VisualDelegate d = FindChild(extension.AppletMoniker);
            if (d != null) AppletRuntime.End(d.Applet, null, false);
            PageExtensionView.Remove(Page, extension.AppletMoniker);
            return Result.Success;
        }
    }

    public abstract class VisualApplet
    {
        readonly ComponentList m_CompList = new ComponentList();
        internal readonly Hashtable m_State = new Hashtable();
        internal ChildVisualApplet m_Parent;
        internal EventDelegate m_Callback;
        internal readonly List<ChildVisualApplet> m_Children = new List<ChildVisualApplet>();
        internal int m_No;
        internal bool m_Ended;
        internal string InstanceId { get { return GetType().FullName + "_" + m_No; } }

        // Starts applet `appletMoniker` and calls its method `methodName` (InitView) with args; the callback gets what it
        // closes with. Its parent is the callback's applet (else the applet of the current page).
        public static void CallEventProc(object a, string appletMoniker, string methodName, object b, object c, Welririx.UI.Web.Controls.Page page, EventDelegate callback, object[] args)
        {
            ChildVisualApplet parent = callback == null ? null : callback.Target as ChildVisualApplet;
            RequestCycle cycle = RequestCycle.Current;
            if (parent == null && cycle.View != null) parent = cycle.View.Applet;
            Result res;
            AppletRuntime.Start(appletMoniker, parent, callback, methodName, args ?? new object[0], out res);
            if (res != null && res.HasFailed) cycle.AddMessage(res.Description);
        }
        public ComponentList CompList { get { return m_CompList; } }
    }

    // What the framework knows of the current request for one applet.
    public class VisualContext
    {
        readonly ChildVisualApplet applet;
        internal VisualContext(ChildVisualApplet applet) { this.applet = applet; }
        public IDictionary ControlValues { get { return applet.ControlValuesOf(); } }
        public string InstanceId { get { return applet.InstanceId; } }
        public Welririx.UI.Web.Controls.Page Page { get { return RequestCycle.Current.Page; } }
        public string SourceID { get { return RequestCycle.Current.SourceId; } }
    }

    // A handle on another applet instance (a child or the parent).
    public class VisualDelegate
    {
        internal readonly ChildVisualApplet Applet;
        internal VisualDelegate(ChildVisualApplet applet) { Applet = applet; }
    }
}
namespace Welririx.UI.Web.Events
{
    public delegate Welririx.Core.Result EventDelegate(params object[] args);
}
namespace Welririx.UI.Web.Framework
{
    // Marks whether the framework may call an applet method from a page or an InitView call (AllowExecute = false: no).
    [AttributeUsage(AttributeTargets.Method)]
    public class AppletMethodAccessAttribute : Attribute
    {
        bool allow = true;
        public bool AllowExecute { get { return allow; } set { allow = value; } }
        internal bool Denied { get { return !allow; } }
    }
    // Default dialog size of the suite (the size of a "window" is ignored: every view is a page of the browser window).
    public static class ApplicationState
    {
        public static int DialogHeight { get { return 500; } }
        public static int DialogWidth { get { return 700; } }
    }
}
