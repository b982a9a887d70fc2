// Stand-in of the suite's web framework (Welririx.UI.Web.Controls): the framework page. A page joins the request to
// its view (?vid=N), runs the request cycle (Runtime.cs), keeps the commands the applet adds (AddCommand) and renders
// plain HTML. Also here: control names (GetDecoratedName), the per-view store of control properties, bindings
// (Bind="CompListId.Property.Path") and user-control loading into containers (SwapView, LoadContent, FillTab).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    public class Page : System.Web.UI.Page
    {
        readonly System.Web.UI.Control commands = new System.Web.UI.Control();
        internal RequestCycle Cycle;
        string redirectUrl;
        string headerTitle;

        public Page()
        {
            EnableViewState = false;
        }

        // Start.aspx has no view of its own.
        internal virtual bool NeedsView { get { return true; } }

        // The commands the applet added during this request (tree nodes, validation messages, ...).
        public Result AddCommand(System.Web.UI.Control command)
        {
            if (command == null) return Result.NoDataFound;
            commands.Controls.Add(command);
            IPageCommand pc = command as IPageCommand;
            if (pc != null) pc.Apply(Cycle ?? RequestCycle.Current);
            return Result.Success;
        }
        public System.Web.UI.Control Commands { get { return commands; } }
        public string HeaderTitle { set { headerTitle = value; } }
        internal string Title2 { get { return headerTitle; } }
        // The URL of the view this page shows.
        public object ViewPage { get { return Cycle != null && Cycle.View != null ? Cycle.View.Url : Request.Path; } }

        protected override void OnPreInit(EventArgs e)
        {
            Cycle = RequestCycle.Current;
            Cycle.Page = this;
            if (NeedsView)
            {
                int vid;
                string q = Request.QueryString["vid"];
                if (q != null && int.TryParse(q, NumberStyles.Integer, CultureInfo.InvariantCulture, out vid))
                    Cycle.View = Cycle.Session.Find(vid);
                Cycle.IsPostBack = Cycle.View != null && Request.HttpMethod == "POST" && Request.Form["__wxvid"] == q;
            }
            base.OnPreInit(e);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            System.Web.UI.Control form = Form ?? Names.Walk(this).OfType<System.Web.UI.HtmlControls.HtmlForm>().FirstOrDefault();
            if (form != null) form.Controls.AddAt(0, new FrameworkHeader());
            OnFrameworkInit();
        }

        internal virtual void OnFrameworkInit() { }

        protected override void OnLoad(EventArgs e)
        {
            if (NeedsView) RunCycle();
            base.OnLoad(e);
        }

        internal void Redirect(string url)
        {
            redirectUrl = url;
            Response.Redirect(url, false);
            Context.ApplicationInstance.CompleteRequest();
        }
        internal bool Redirected { get { return redirectUrl != null; } }

        // After a rule (or at start), the page goes to the session's top view when it is no longer this one.
        internal void GoToTopIfMoved(View current)
        {
            View top = Cycle.Session.Top;
            if (top == current && current != null)
            {
                Cycle.Deferred.Clear();
                return;
            }
            Cycle.ApplyDeferred(top);
            if (top != null)
            {
                top.PendingMessages.AddRange(Cycle.Messages);
                foreach (DictionaryEntry d in Cycle.Validation) top.PendingValidation[d.Key] = d.Value;
                Cycle.Messages.Clear();
            }
            Redirect(top != null ? top.Href : VirtualPathUtility.ToAbsolute("~/Default.aspx"));
        }

        void RunCycle()
        {
            RequestCycle c = Cycle;
            View v = c.View;
            if (v == null || v.Applet == null || v.Applet.m_Ended)
            {
                GoToTopIfMoved(null);
                return;
            }
            ChildVisualApplet applet = v.Applet;
            foreach (DictionaryEntry d in v.PendingValidation) c.Validation[d.Key] = d.Value;
            v.PendingValidation.Clear();
            foreach (DictionaryEntry d in v.PendingValues)
            {
                System.Web.UI.Control ctl = Names.Find(this, d.Key.ToString(), false);
                if (ctl != null) FwControls.SetValue(ctl, d.Value);
            }
            v.PendingValues.Clear();
            try
            {
                c.Touch(applet, true);
                // the framework's Close shuts the window as the browser did: the values on it are not taken
                bool taken = c.IsPostBack && Request.Form["__wxcmd|__fw|close"] == null;
                NameValueCollection form = taken ? Request.Form : new NameValueCollection();
                c.Values = new OrderedDictionary();
                List<string> changeRules = new List<string>();
                foreach (System.Web.UI.Control ctl in Names.Walk(this).ToList())
                {
                    IValueControl vc = ctl as IValueControl;
                    if (vc == null || ctl.ID == null) continue;
                    c.Values[Names.Decorated(ctl)] = vc.ReadValue(c, form, taken, changeRules);
                }
                if (!v.Loaded)
                {
                    v.Loaded = true;
                    Report(applet.FwInitialLoad());
                    Report(applet.FwInitialLoad(null));
                }
                if (c.IsPostBack)
                {
                    // a change rule may take one (unused) argument: RuleEventCodeChanged(object)
                    foreach (string rule in changeRules) Report(AppletRuntime.RunRule(applet, rule, new object[] { null }));
                    string cmd = Request.Form["__wxcmd"];
                    if (string.IsNullOrEmpty(cmd))
                        foreach (string k in Request.Form.AllKeys)
                            if (k != null && k.StartsWith("__wxcmd|", StringComparison.Ordinal)) { cmd = k.Substring(8); break; }
                    if (!string.IsNullOrEmpty(cmd)) Dispatch(applet, cmd);
                }
                for (int i = 0; i < c.NewlyLoaded.Count && i < 100; i++)
                {
                    if (applet.m_Ended || !c.Session.Views.Contains(v)) break;
                    Report(applet.FwInitialLoad(c.NewlyLoaded[i].ID));
                }
            }
            catch (Exception ex)
            {
                c.AddMessage(ErrorText(ex));
                Context.Trace.Warn("Welririx", ex.ToString());
                Console.Error.WriteLine(ex.ToString());
            }
            finally
            {
                try { c.SaveTouched(); }
                catch (Exception ex) { c.AddMessage(ErrorText(ex)); }
                v.LastValues = c.Values;
                // a transaction a rule left open is rolled back
                if (Welririx.Core.Data.DataStore.EndRequest()) c.AddMessage("An unfinished transaction was rolled back.");
            }
            GoToTopIfMoved(v);
        }

        internal static string ErrorText(Exception ex)
        {
            Exception e = ex is RuleException && ex.InnerException != null ? ex.InnerException : ex;
            string where = ex is RuleException ? ex.Message.Split(':')[0] + ": " : "";
            return "Error: " + where + e.GetType().Name + ": " + e.Message;
        }

        void Report(Result r)
        {
            if (r != null && r.HasFailed && !string.IsNullOrEmpty(r.Description)) Cycle.AddMessage(r.Description);
        }

        void Dispatch(ChildVisualApplet applet, string cmd)
        {
            string[] parts = cmd.Split('|');
            RequestCycle c = Cycle;
            if (parts[0] == "__fw")
            {
                if (parts.Length > 1 && parts[1] == "close")
                {
                    c.Session.Views.Remove(c.View);
                    if (c.Session.TopOf(applet) == null) AppletRuntime.End(applet, null, false);
                }
                return;
            }
            ICommandControl target = Names.Find(this, parts[0], false) as ICommandControl;
            if (target == null)
            {
                c.AddMessage("That button is no longer on the page.");
                return;
            }
            c.SourceId = parts[0];
            string rule;
            object[] args;
            Result r = target.OnCommand(c, applet, parts, out rule, out args);
            Report(r);
            if (!string.IsNullOrEmpty(rule)) Report(AppletRuntime.RunRule(applet, rule, args ?? new object[0]));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (Redirected) return;
            base.Render(writer);
            if (Cycle != null && Cycle.View != null)
            {
                Cycle.View.PendingMessages.Clear();
            }
        }
    }

    public class InfoViewerPage : Page { }

    // Title, messages and the view id at the top of every framework form.
    internal sealed class FrameworkHeader : System.Web.UI.Control
    {
        protected override void Render(HtmlTextWriter w)
        {
            Page page = Page as Page;
            RequestCycle c = page == null ? null : page.Cycle;
            if (c == null) return;
            View v = c.View;
            if (v != null)
            {
                w.Write("<input type=\"hidden\" name=\"__wxvid\" value=\"" + v.Id.ToString(CultureInfo.InvariantCulture) + "\" />");
                // the form's default button (Enter in a text box): posts the values without a rule
                w.Write("<button type=\"submit\" name=\"__wxcmd\" value=\"\" hidden=\"hidden\" tabindex=\"-1\"></button>");
            }
            string title = page.Title2 ?? (v == null ? null : v.Title);
            w.Write("<div class=\"wx-header\">");
            w.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(VirtualPathUtility.ToAbsolute("~/Default.aspx")) + "\">Home</a>");
            if (!string.IsNullOrEmpty(title)) w.Write(" <h2 class=\"wx-title\">" + Html.E(title) + "</h2>");
            if (v != null && v.Modal)
                w.Write(" " + Html.Cmd("__fw|close", "Close", "wx-close"));
            w.Write("</div>");
            List<string> messages = new List<string>();
            if (v != null) messages.AddRange(v.PendingMessages.Cast<object>().Select(o => Convert.ToString(o)));
            messages.AddRange(c.Messages.Cast<object>().Select(o => Convert.ToString(o)));
            foreach (DictionaryEntry d in c.Validation)
                if (Names.Find(page, d.Key.ToString(), false) == null && d.Value != null)
                    messages.Add(d.Key + ": " + d.Value);
            if (messages.Count > 0)
            {
                w.Write("<ul class=\"wx-messages\">");
                foreach (string m in messages) w.Write("<li class=\"wx-message\">" + Html.E(m) + "</li>");
                w.Write("</ul>");
            }
        }
    }

    internal static class Html
    {
        public static string E(object s) { return HttpUtility.HtmlEncode(Convert.ToString(s, CultureInfo.InvariantCulture) ?? ""); }
        public static string A(object s) { return HttpUtility.HtmlAttributeEncode(Convert.ToString(s, CultureInfo.InvariantCulture) ?? ""); }
        public static string Cmd(string value, string text, string cssClass)
        {
            return "<button type=\"submit\" " + CmdName(value) +
                   (string.IsNullOrEmpty(cssClass) ? "" : " class=\"" + cssClass + "\"") + ">" + E(text) + "</button>";
        }
        // A submit button posts the field "__wxcmd|<command>" (the command is "<decorated id>|<action>|…").
        public static string CmdName(string command)
        {
            return "name=\"" + A("__wxcmd|" + command) + "\" value=\"1\"";
        }
        public static string Validation(RequestCycle c, System.Web.UI.Control ctl)
        {
            if (c == null) return "";
            object m = c.Validation[Names.Decorated(ctl)] ?? (ctl.ID == null ? null : c.Validation[ctl.ID]);
            return m == null ? "" : " <span class=\"wx-validation\">" + E(m) + "</span>";
        }
    }

    #region framework control plumbing
    internal interface IValueControl
    {
        // The control's value for VContext.ControlValues; on a post it first takes the posted field (and writes a
        // changed bound value back to the business object). A rule to run because the value changed goes to changeRules.
        object ReadValue(RequestCycle c, NameValueCollection form, bool isPost, List<string> changeRules);
        void SetValue(object value);
        bool Validate(RequestCycle c);
    }

    internal interface ICommandControl
    {
        // A submit button of this control was pressed (__wxcmd = "<decorated id>|<action>|…"); gives the rule to run.
        Result OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args);
    }

    internal interface IPageCommand
    {
        void Apply(RequestCycle c);
    }

    // The base of the framework controls: their properties (fw) join the view's store at OnInit.
    public abstract class FwControl : WebControl
    {
        internal readonly Fw fw;
        protected FwControl() { fw = new Fw(this); }
        protected override void OnInit(EventArgs e) { fw.Attach(); base.OnInit(e); }

        // A visible container as a block: <tag class="cssClass" id=…>head, its nested content</tag>.
        protected void RenderBlock(HtmlTextWriter w, string cssClass, string head, string tag = "div")
        {
            if (!Visible) return;
            w.Write("<" + tag + " class=\"" + cssClass + "\" id=\"" + Html.A(Names.Decorated(this)) + "\">" + head);
            RenderChildren(w);
            w.Write("</" + tag + ">");
        }
    }

    // A bound input: Enabled and Visible kept like its other properties, Bind and Caption.
    public abstract class FwBoundControl : FwControl
    {
        public override bool Enabled { get { return fw.Get<bool>("Enabled", true); } set { fw.Set("Enabled", value); } }
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }
        public string Bind { get { return fw.Str("Bind"); } set { fw.Set("Bind", value); } }
        public string Caption { get { return fw.Str("Caption"); } set { fw.Set("Caption", value); } }
    }

    // The properties of a framework control: set in the markup (kept with the control) or by code during a request
    // (kept with the view, so they outlive the request: the page of a view is rebuilt at every request).
    internal sealed class Fw
    {
        readonly System.Web.UI.Control owner;
        readonly Hashtable local = new Hashtable();
        Hashtable persisted;
        bool attached;

        public Fw(System.Web.UI.Control owner) { this.owner = owner; }

        public void Attach()
        {
            if (attached) return;
            attached = true;
            Page p = owner.Page as Page;
            if (p == null || p.Cycle == null || p.Cycle.View == null || owner.ID == null) return;
            persisted = p.Cycle.View.StoreFor(Names.Decorated(owner));
        }

        public Hashtable Store { get { return persisted ?? local; } }

        public object Get(string name)
        {
            if (persisted != null && persisted.ContainsKey(name)) return persisted[name];
            return local[name];
        }
        public T Get<T>(string name, T dflt)
        {
            object o = Get(name);
            return o is T ? (T)o : dflt;
        }
        public string Str(string name) { return Get(name) as string; }
        public void Set(string name, object value)
        {
            if (attached && persisted != null) persisted[name] = value;
            else local[name] = value;
        }
    }

    internal static class FwControls
    {
        public static Fw Of(System.Web.UI.Control c)
        {
            FwControl f = c as FwControl;
            return f == null ? new Fw(c) : f.fw;
        }
        public static bool IsFramework(System.Web.UI.Control c) { return c is FwControl; }

        public static Result SetValue(System.Web.UI.Control c, object value)
        {
            IValueControl vc = c as IValueControl;
            if (vc == null) return Result.NoDataFound;
            vc.SetValue(value);
            RequestCycle cyc = RequestCycle.Current;
            if (cyc.Page != null && c.Page == cyc.Page) cyc.Values[Names.Decorated(c)] = value;
            return Result.Success;
        }

        public static bool Validate(System.Web.UI.Control root, RequestCycle c)
        {
            bool ok = true;
            foreach (System.Web.UI.Control ctl in Names.Walk(root))
            {
                IValueControl vc = ctl as IValueControl;
                if (vc != null && ctl.Visible && !vc.Validate(c)) ok = false;
            }
            return ok;
        }

        public static ChildVisualApplet AppletOf(System.Web.UI.Control c)
        {
            Page p = c.Page as Page;
            if (p == null || p.Cycle == null || p.Cycle.View == null) return null;
            return p.Cycle.View.Applet;
        }

        public static bool Bool(object o, bool dflt)
        {
            if (o is bool) return (bool)o;
            string s = o as string;
            if (s == null) return dflt;
            s = s.Trim().ToLowerInvariant();
            return s == "true" || s == "y" || s == "yes" || s == "1" || s == "on";
        }
    }

    internal static class Names
    {
        // The control's id, prefixed "<id>_" by each user control it sits in (_ctl<N>_ for the N-th loaded one).
        public static string Decorated(System.Web.UI.Control c)
        {
            string name = c.ID ?? "";
            for (System.Web.UI.Control p = c.Parent; p != null && !(p is System.Web.UI.Page); p = p.Parent)
                if (p is UserControl && p.ID != null) name = p.ID + "_" + name;
            return name;
        }

        public static IEnumerable<System.Web.UI.Control> Walk(System.Web.UI.Control root)
        {
            if (root == null) yield break;
            Stack<System.Web.UI.Control> stack = new Stack<System.Web.UI.Control>();
            for (int i = root.Controls.Count - 1; i >= 0; i--) stack.Push(root.Controls[i]);
            while (stack.Count > 0)
            {
                System.Web.UI.Control c = stack.Pop();
                yield return c;
                for (int i = c.Controls.Count - 1; i >= 0; i--) stack.Push(c.Controls[i]);
            }
        }

        // By decorated name, then by id (document order), then (containing) by part of the decorated name.
        public static System.Web.UI.Control Find(System.Web.UI.Control root, string id, bool containing)
        {
            if (root == null || string.IsNullOrEmpty(id)) return null;
            List<System.Web.UI.Control> all = Walk(root).Where(c => c.ID != null && !(c is LiteralControl)).ToList();
            foreach (System.Web.UI.Control c in all) if (Decorated(c) == id) return c;
            foreach (System.Web.UI.Control c in all) if (c.ID == id) return c;
            foreach (System.Web.UI.Control c in all) if (Decorated(c).EndsWith("_" + id, StringComparison.Ordinal)) return c;
            if (containing)
                foreach (System.Web.UI.Control c in all) if (Decorated(c).Contains(id)) return c;
            return null;
        }
    }

    // Bind="CompListId.Property.Path": the component of the view's applet and a property path on it.
    internal static class Binding
    {
        public static bool Split(string bind, out string compId, out string path)
        {
            compId = null; path = null;
            if (string.IsNullOrEmpty(bind)) return false;
            int dot = bind.IndexOf('.');
            if (dot <= 0) { compId = bind; path = ""; return true; }
            compId = bind.Substring(0, dot);
            path = bind.Substring(dot + 1);
            return true;
        }

        public static object Component(System.Web.UI.Control ctl, string compId)
        {
            ChildVisualApplet a = FwControls.AppletOf(ctl);
            return a == null || compId == null ? null : a.CompList.GetByID(compId);
        }

        static PropertyInfo Prop(Type t, string name)
        {
            PropertyInfo best = null;
            int bestDepth = -1;
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.Name != name || p.GetIndexParameters().Length > 0) continue;
                int d = 0;
                for (Type x = p.DeclaringType; x != null; x = x.BaseType) d++;
                if (d > bestDepth) { best = p; bestDepth = d; }
            }
            if (best != null) return best;
            foreach (Type i in t.GetInterfaces())
            {
                PropertyInfo p = i.GetProperty(name);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        static bool IsClassName(object o, string seg)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType) if (t.Name == seg) return true;
            return o.GetType().GetInterfaces().Any(i => i.Name == "I" + seg);
        }

        // Walks the path by reflection (a leading class name is skipped: "IncidentType.IncidentCode" on an IncidentType);
        // resolves: false when a segment is no property.
        static bool Walk(object root, string path, bool toParent, out object target, out PropertyInfo last)
        {
            target = root; last = null;
            if (root == null) return false;
            string[] segs = string.IsNullOrEmpty(path) ? new string[0] : path.Split('.');
            object o = root;
            for (int i = 0; i < segs.Length; i++)
            {
                if (o == null) { target = null; return true; }
                PropertyInfo p = Prop(o.GetType(), segs[i]);
                if (p == null)
                {
                    if (i == 0 && IsClassName(o, segs[i])) continue;
                    return false;
                }
                if (i == segs.Length - 1)
                {
                    target = o; last = p;
                    return true;
                }
                o = p.GetValue(o, null);
            }
            target = o;
            return true;
        }

        public static object Read(object root, string path)
        {
            if (root == null) return null;
            if (string.IsNullOrEmpty(path)) return root;
            object target; PropertyInfo p;
            try
            {
                if (Walk(root, path, false, out target, out p)) return p == null ? target : (target == null ? null : p.GetValue(target, null));
            }
            catch (Exception e)
            {
                // a property that cannot be read shows empty
                Console.Error.WriteLine("Welririx binding " + root.GetType().Name + "." + path + ": " + (e.InnerException ?? e).Message);
                return null;
            }
            IComponent c = root as IComponent;
            if (c != null)
            {
                try { return c.GetProperty(path); } catch (Exception) { }
            }
            return null;
        }

        public static Type PropertyType(object root, string path)
        {
            object target; PropertyInfo p;
            if (root != null && !string.IsNullOrEmpty(path) && Walk(root, path, false, out target, out p) && p != null) return p.PropertyType;
            return null;
        }

        // Writes value (text from a form or an object) into the property; false when it cannot be converted.
        public static bool Write(object root, string path, object value, out string error)
        {
            error = null;
            object target; PropertyInfo p;
            if (root == null || !Walk(root, path, true, out target, out p) || p == null || target == null) return true;
            if (!p.CanWrite) return true;
            try
            {
                p.SetValue(target, ConvertTo(value, p.PropertyType), null);
                return true;
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                error = e is FormatException || e is InvalidCastException || e is OverflowException ? "Invalid value." : e.Message;
                return false;
            }
        }

        public static object ConvertTo(object value, Type t)
        {
            if (t == null || t == typeof(object)) return value;
            if (value != null && t.IsInstanceOfType(value)) return value;
            Type u = Nullable.GetUnderlyingType(t);
            string s = value as string;
            if (u != null)
            {
                if (value == null || (s != null && s.Trim().Length == 0)) return null;
                t = u;
            }
            if (t == typeof(string)) return value == null ? "" : (value is DateTime ? FormatDate((DateTime)value) : Convert.ToString(value, CultureInfo.InvariantCulture));
            if (s != null)
            {
                s = s.Trim();
                if (t == typeof(DateTime)) return ParseDate(s, true);
                if (t == typeof(bool)) return FwControls.Bool(s, false);
                if (s.Length == 0)
                    return t.IsValueType ? Activator.CreateInstance(t) : null;
                if (t == typeof(int)) return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
                if (t == typeof(long)) return long.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
                if (t == typeof(double)) return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                if (t == typeof(decimal)) return decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                if (t.IsEnum) return Enum.Parse(t, s, true);
            }
            if (value == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsEnum) return Enum.ToObject(t, value);
            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        // Dates show as yyyy-MM-dd (with HH:mm when there is a time); an unset date (MinValue) shows empty.
        public static string FormatDate(DateTime d)
        {
            if (d == DateTime.MinValue || d == default(DateTime)) return "";
            return d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                                                : d.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        static readonly string[] DateFormats = { "yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm", "yyyy-MM-ddTHH:mm:ss", "MM/dd/yyyy", "M/d/yyyy", "MM/dd/yyyy HH:mm", "dd.MM.yyyy" };

        public static bool TryParseDate(string s, out DateTime d)
        {
            d = DateTime.MinValue;
            if (string.IsNullOrEmpty(s) || s.Trim().Length == 0) return true;
            s = s.Trim();
            if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
            return DateTime.TryParse(s, out d);
        }

        public static DateTime ParseDate(string s, bool strict)
        {
            DateTime d;
            if (TryParseDate(s, out d)) return d;
            if (strict) throw new FormatException("Not a date: " + s);
            return DateTime.MinValue;
        }

        public static string Format(object v)
        {
            if (v == null || v is DBNull) return "";
            if (v is DateTime) return FormatDate((DateTime)v);
            if (v is bool) return (bool)v ? "Y" : "N";
            if (v is IComponent)
            {
                object k = null;
                try { k = ((IComponent)v).PrimaryKey; } catch (Exception) { }
                return Convert.ToString(k, CultureInfo.InvariantCulture);
            }
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }

    // User controls shown in UserControlContainer / TabPage: the content URL and its number (the user control's id
    // is _ctl<N>) are kept with the view, so the content is rebuilt at each request of the view.
    internal static class ContentLoader
    {
        public static void Restore(System.Web.UI.Control container)
        {
            Fw fw = FwControls.Of(container);
            string url = fw.Str("Content");
            if (url == null || container.Page == null) return;
            int slot = fw.Get<int>("Slot", 0);
            Add(container, url, slot);
            if (fw.Get<bool>("Fresh", false))
            {
                fw.Set("Fresh", false);
                Page p = container.Page as Page;
                if (p != null && p.Cycle != null) p.Cycle.NewlyLoaded.Add(container);
            }
        }

        public static Result Load(System.Web.UI.Control container, string url, bool keepState = false)
        {
            if (container.Page == null || string.IsNullOrEmpty(url)) return Result.NoDataFound;
            Page p = container.Page as Page;
            Fw fw = FwControls.Of(container);
            object s = fw.Get("Slot");
            int slot;
            View v = p == null || p.Cycle == null ? null : p.Cycle.View;
            if (s is int) slot = (int)s;
            else slot = v == null ? 0 : v.NextSlot++;
            if (v != null && !keepState) v.ForgetPrefix("_ctl" + slot.ToString(CultureInfo.InvariantCulture) + "_");
            container.Controls.Clear();
            fw.Set("Content", url);
            fw.Set("Slot", slot);
            System.Web.UI.Control uc = Add(container, url, slot);
            if (p != null && p.Cycle != null)
            {
                p.Cycle.NewlyLoaded.Add(container);
                // the new controls' values are readable by the rest of this request
                foreach (System.Web.UI.Control ctl in Names.Walk(uc))
                {
                    IValueControl vc = ctl as IValueControl;
                    if (vc != null && ctl.ID != null)
                        p.Cycle.Values[Names.Decorated(ctl)] = vc.ReadValue(p.Cycle, new NameValueCollection(), false, new List<string>());
                }
            }
            return Result.Success;
        }

        static System.Web.UI.Control Add(System.Web.UI.Control container, string url, int slot)
        {
            System.Web.UI.Control uc = container.Page.LoadControl(url);
            uc.ID = "_ctl" + slot.ToString(CultureInfo.InvariantCulture);
            container.Controls.Add(uc);
            return uc;
        }

        // The container is on a view that is not the page of this request: its next request loads the content.
        public static void Remember(View v, string containerId, string url)
        {
            string key = null;
            foreach (string k in v.ControlState.Keys)
                if (k == containerId) { key = k; break; }
            if (key == null)
                foreach (string k in v.ControlState.Keys)
                    if (k.EndsWith("_" + containerId, StringComparison.Ordinal) && ((Hashtable)v.ControlState[k]).ContainsKey("Content")) { key = k; break; }
            Hashtable st = v.StoreFor(key ?? containerId);
            int slot = st["Slot"] is int ? (int)st["Slot"] : v.NextSlot++;
            v.ForgetPrefix("_ctl" + slot.ToString(CultureInfo.InvariantCulture) + "_");
            st["Content"] = url;
            st["Slot"] = slot;
            st["Fresh"] = true;
        }
    }
    #endregion
}
