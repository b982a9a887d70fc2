// Stand-in of the suite's web framework (Welririx.UI.Web): the runtime behind applets and pages.
// Applet instances live in the ASP.NET session; a view is (applet instance, page URL); the session holds a stack
// of views and the browser always shows the top one (URL <page>?vid=N). Each request to a framework page runs one
// RequestCycle: find the view, RetrieveStateSettings, first load (InitialLoad(), InitialLoad(null)), posted values
// (into VContext.ControlValues and the bound business-object properties), the rule the page posted,
// InitialLoad(<container id>) for user controls loaded by this request, SaveStateSettings, then render or redirect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Framework;

namespace Welririx.UI.Web
{
    // One page shown for one applet instance.
    internal sealed class View
    {
        public int Id;
        public ChildVisualApplet Applet;
        public string Url;            // as the applet gave it ("~/Incident/IncidentDefinition.aspx"); an .ascx is shown by ~/Host.aspx
        public string Title;
        public bool Modal;
        public bool Loaded;           // InitialLoad has run for this view
        public int NextSlot;          // numbering of the user controls loaded into its containers (_ctl<N>)
        public readonly Hashtable ControlState = new Hashtable();   // decorated control name -> Hashtable of persisted properties
        public IDictionary LastValues = new OrderedDictionary();     // the control values of its last request
        public readonly ArrayList PendingMessages = new ArrayList(); // messages to show at its next render
        public readonly Hashtable PendingValidation = new Hashtable();
        public readonly Hashtable PendingValues = new Hashtable();    // control values set while another view was shown
        public View ReplacedBy;       // the view that SetViewPage put in its place

        public bool IsUserControl { get { return Url != null && Url.Split('?')[0].EndsWith(".ascx", StringComparison.OrdinalIgnoreCase); } }

        // The .aspx that renders this view.
        public string PageUrl { get { return IsUserControl ? "~/Host.aspx" : Url; } }

        public string Href
        {
            get
            {
                string url = PageUrl;
                string query = "";
                int q = url.IndexOf('?');
                if (q >= 0) { query = url.Substring(q + 1); url = url.Substring(0, q); }
                string abs = url.StartsWith("~") || url.StartsWith("/") ? VirtualPathUtility.ToAbsolute(url) : url;
                return abs + "?" + (query.Length > 0 ? query + "&" : "") + "vid=" + Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        public Hashtable StoreFor(string key)
        {
            Hashtable h = (Hashtable)ControlState[key];
            if (h == null) { h = new Hashtable(); ControlState[key] = h; }
            return h;
        }

        // Forgets the persisted properties of the controls inside a container's previous content.
        public void ForgetPrefix(string prefix)
        {
            foreach (string k in ControlState.Keys.Cast<string>().ToList())
                if (k.StartsWith(prefix, StringComparison.Ordinal)) ControlState.Remove(k);
            foreach (string k in LastValues.Keys.Cast<object>().Select(o => o.ToString()).ToList())
                if (k.StartsWith(prefix, StringComparison.Ordinal)) LastValues.Remove(k);
        }
    }

    // The framework's part of one ASP.NET session: the view stack and the live applets.
    internal sealed class FrameworkSession
    {
        public readonly List<View> Views = new List<View>();
        public readonly List<ChildVisualApplet> Applets = new List<ChildVisualApplet>();
        public int NextViewId = 1;
        public int NextAppletNo = 1;

        const string Key = "Welririx.UI.Web.FrameworkSession";
        static FrameworkSession offline;   // outside a web request (no session): one per process

        public static FrameworkSession Current
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                if (ctx == null)
                {
                    if (offline == null) offline = new FrameworkSession();
                    return offline;
                }
                if (ctx.Session == null)
                {
                    // a page without session state: nothing outlives the request
                    FrameworkSession t = ctx.Items[Key] as FrameworkSession;
                    if (t == null) { t = new FrameworkSession(); ctx.Items[Key] = t; }
                    return t;
                }
                FrameworkSession s = ctx.Session[Key] as FrameworkSession;
                if (s == null) { s = new FrameworkSession(); ctx.Session[Key] = s; }
                return s;
            }
        }

        public View Top { get { return Views.Count == 0 ? null : Views[Views.Count - 1]; } }

        public View Find(int id) { return Views.FirstOrDefault(v => v.Id == id); }

        public View TopOf(VisualApplet applet)
        {
            for (int i = Views.Count - 1; i >= 0; i--) if (Views[i].Applet == applet) return Views[i];
            return null;
        }

        public IEnumerable<View> ViewsOf(VisualApplet applet)
        {
            for (int i = Views.Count - 1; i >= 0; i--) if (Views[i].Applet == applet) yield return Views[i];
        }

        public View Push(ChildVisualApplet applet, string url, string title, bool modal)
        {
            View v = new View { Id = NextViewId++, Applet = applet, Url = url, Title = title, Modal = modal };
            Views.Add(v);
            return v;
        }

        // Shows url for the applet in place of its top view (a new view: the page loads afresh).
        public View Replace(ChildVisualApplet applet, string url)
        {
            View old = TopOf(applet);
            if (old == null) return Push(applet, url, null, false);
            View v = new View { Id = NextViewId++, Applet = applet, Url = url, Title = old.Title, Modal = old.Modal };
            v.PendingMessages.AddRange(old.PendingMessages);
            old.ReplacedBy = v;
            Views[Views.IndexOf(old)] = v;
            return v;
        }
    }

    // One request to a framework page.
    internal sealed class RequestCycle
    {
        public FrameworkSession Session;
        public View View;                      // the view this request shows (null on Start.aspx)
        public Welririx.UI.Web.Controls.Page Page;
        public bool IsPostBack;                // a form post of this view
        public IDictionary Values = new OrderedDictionary();   // VContext.ControlValues of the view's applet
        public string SourceId = "";           // decorated name of the control that posted the rule
        public readonly ArrayList Messages = new ArrayList();
        public readonly Hashtable Validation = new Hashtable(StringComparer.Ordinal);
        public readonly List<Control> NewlyLoaded = new List<Control>();   // containers filled by this request
        public readonly List<Hashtable> GridsFilled = new List<Hashtable>(); // grids whose rows AddRow gives anew in this request
        // Commands for a control that is not on this page: they go to the view shown next, when that is another
        // view (a modal closed: the tree of its opener changes); else they are dropped.
        public readonly List<IPageCommand> Deferred = new List<IPageCommand>();
        public View DeferredTarget;

        public void ApplyDeferred(View target)
        {
            if (target == null || Deferred.Count == 0) { Deferred.Clear(); return; }
            DeferredTarget = target;
            try { foreach (IPageCommand c in Deferred.ToList()) c.Apply(this); }
            finally { DeferredTarget = null; Deferred.Clear(); }
        }
        readonly List<ChildVisualApplet> touched = new List<ChildVisualApplet>();

        const string Key = "Welririx.UI.Web.RequestCycle";
        [ThreadStatic] static RequestCycle offline;

        public static RequestCycle Current
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                if (ctx == null)
                {
                    if (offline == null) offline = new RequestCycle { Session = FrameworkSession.Current };
                    return offline;
                }
                RequestCycle c = ctx.Items[Key] as RequestCycle;
                if (c == null)
                {
                    c = new RequestCycle { Session = FrameworkSession.Current };
                    ctx.Items[Key] = c;
                }
                return c;
            }
        }

        // The first framework use of an applet in a request restores its state; started applets count as restored.
        public void Touch(ChildVisualApplet applet, bool retrieve)
        {
            if (applet == null || touched.Contains(applet)) return;
            touched.Add(applet);
            if (retrieve && !applet.m_Ended) applet.FwRetrieveStateSettings();
        }

        public void SaveTouched()
        {
            foreach (ChildVisualApplet a in touched.ToList())
                if (!a.m_Ended) a.FwSaveStateSettings();
        }

        public void AddMessage(string message)
        {
            if (!string.IsNullOrEmpty(message)) Messages.Add(message);
        }
    }

    // Creating applets, choosing overloads, running rules, ending applets.
    internal static class AppletRuntime
    {
        public static Type FindAppletType(string moniker)
        {
            Type t = ServerApplication.FindType(moniker);
            if (t == null || t.IsAbstract || !typeof(ChildVisualApplet).IsAssignableFrom(t)) return null;
            return t;
        }

        // create -> SetDefaultValues -> the fitting overload of initMethod (InitView) -> SaveStateSettings
        public static ChildVisualApplet Start(string moniker, ChildVisualApplet parent, EventDelegate callback, string initMethod, object[] args, out Result result)
        {
            Type t = FindAppletType(moniker);
            if (t == null)
            {
                result = new Result(-1, ResultSeverity.Error, "No applet " + moniker + " is loaded.");
                return null;
            }
            RequestCycle cycle = RequestCycle.Current;
            ChildVisualApplet applet = (ChildVisualApplet)Activator.CreateInstance(t);
            applet.m_No = cycle.Session.NextAppletNo++;
            applet.m_Parent = parent;
            applet.m_Callback = callback;
            cycle.Session.Applets.Add(applet);
            if (parent != null) parent.m_Children.Add(applet);
            cycle.Touch(applet, false);
            result = applet.FwSetDefaultValues() ?? Result.Success;
            if (result.IsSuccess)
            {
                object ret;
                if (Invoke(applet, string.IsNullOrEmpty(initMethod) ? "InitView" : initMethod, args ?? new object[0], false, out ret))
                    result = (ret as Result) ?? Result.Success;
                else
                    result = new Result(-1, ResultSeverity.Error, t.FullName + " has no " + initMethod + " for these arguments.");
            }
            applet.FwSaveStateSettings();
            return applet;
        }

        // Ends an applet: its views go, its children end, CleanUpStateSettings runs, then the caller's callback
        // (a leading bool is the "answer the caller" flag: false = no callback).
        public static Result End(ChildVisualApplet applet, object[] args, bool answer)
        {
            if (applet == null || applet.m_Ended) return Result.Success;
            RequestCycle cycle = RequestCycle.Current;
            foreach (ChildVisualApplet child in applet.m_Children.ToList()) End(child, new object[0], false);
            applet.m_Ended = true;
            cycle.Session.Views.RemoveAll(v => v.Applet == applet);
            cycle.Session.Applets.Remove(applet);
            if (applet.m_Parent != null) applet.m_Parent.m_Children.Remove(applet);
            try { applet.FwCleanUpStateSettings(); }
            catch (Exception e) { cycle.AddMessage("Clean-up of " + applet.GetType().Name + " failed: " + e.Message); }

            if (!answer || applet.m_Callback == null) return Result.Success;
            args = args ?? new object[0];
            if (args.Length > 0 && args[0] is bool)
            {
                if (!(bool)args[0]) return Result.Success;
                args = args.Skip(1).ToArray();
            }
            ChildVisualApplet target = applet.m_Callback.Target as ChildVisualApplet;
            if (target != null) cycle.Touch(target, true);
            object r = applet.m_Callback(args);
            return (r as Result) ?? Result.Success;
        }

        // Drops every applet and view of the session (a new top-level applet starts).
        public static void Reset()
        {
            RequestCycle cycle = RequestCycle.Current;
            foreach (ChildVisualApplet a in cycle.Session.Applets.Where(x => x.m_Parent == null).ToList())
            {
                try { End(a, null, false); } catch (Exception) { }
            }
            cycle.Session.Applets.Clear();
            cycle.Session.Views.Clear();
        }

        public static Result RunRule(ChildVisualApplet applet, string rule, object[] args)
        {
            if (applet == null || string.IsNullOrEmpty(rule)) return Result.Success;
            RequestCycle.Current.Touch(applet, true);
            object ret;
            if (!Invoke(applet, rule, args ?? new object[0], true, out ret))
                return new Result(-1, ResultSeverity.Error, "The applet " + applet.GetType().Name + " has no rule " + rule + ".");
            return (ret as Result) ?? Result.Success;
        }

        // Calls the public instance method `name` whose parameters fit args best (most specific parameter types;
        // most-derived class first; a params object[] method takes the arguments as its array). Methods marked
        // [AppletMethodAccess(AllowExecute = false)] are not called by the framework.
        public static bool Invoke(object target, string name, object[] args, bool isRule, out object result)
        {
            result = null;
            MethodInfo best;
            object[] callArgs;
            if (!Select(target.GetType(), name, args, out best, out callArgs))
            {
                // trailing nulls dropped (CloseModalView("Rule", null) on Rule() / Rule(int))
                int n = args.Length;
                while (n > 0 && args[n - 1] == null) n--;
                if (n == args.Length || !Select(target.GetType(), name, args.Take(n).ToArray(), out best, out callArgs))
                {
                    // a rule posted with arguments it does not take, or without the one it takes (a button: null)
                    if (!isRule || (!Select(target.GetType(), name, new object[0], out best, out callArgs)
                                    && (args.Length > 0 || !Select(target.GetType(), name, new object[] { null }, out best, out callArgs)))) return false;
                }
            }
            try
            {
                result = best.Invoke(target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException != null) throw new RuleException(target.GetType().Name + "." + name, e.InnerException);
                throw;
            }
            return true;
        }

        static bool Select(Type type, string name, object[] args, out MethodInfo best, out object[] callArgs)
        {
            best = null;
            callArgs = null;
            int bestScore = int.MaxValue;
            int bestDepth = -1;
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.Name != name || m.IsGenericMethodDefinition) continue;
                AppletMethodAccessAttribute acc = (AppletMethodAccessAttribute)Attribute.GetCustomAttribute(m, typeof(AppletMethodAccessAttribute));
                if (acc != null && acc.Denied) continue;
                object[] ca;
                int score = Score(m.GetParameters(), args, out ca);
                if (score < 0) continue;
                int depth = Depth(m.DeclaringType);
                if (score < bestScore || (score == bestScore && depth > bestDepth))
                {
                    best = m; callArgs = ca; bestScore = score; bestDepth = depth;
                }
            }
            return best != null;
        }

        static int Depth(Type t)
        {
            int d = 0;
            while (t != null) { d++; t = t.BaseType; }
            return d;
        }

        // -1: does not fit; otherwise the lower the more specific.
        static int Score(ParameterInfo[] ps, object[] args, out object[] callArgs)
        {
            callArgs = null;
            bool hasParams = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
            if (!hasParams)
            {
                if (ps.Length != args.Length) return -1;
                int s = 0;
                object[] ca = new object[args.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    int d = Distance(args[i], ps[i].ParameterType);
                    if (d < 0) return -1;
                    s += d;
                    ca[i] = args[i];
                }
                callArgs = ca;
                return s;
            }
            int fixedCount = ps.Length - 1;
            if (args.Length < fixedCount) return -1;
            int score = 1000;
            object[] call = new object[ps.Length];
            for (int i = 0; i < fixedCount; i++)
            {
                int d = Distance(args[i], ps[i].ParameterType);
                if (d < 0) return -1;
                score += d;
                call[i] = args[i];
            }
            Type arrType = ps[ps.Length - 1].ParameterType;
            Type elem = arrType.GetElementType();
            if (args.Length == ps.Length && args[fixedCount] != null && arrType.IsInstanceOfType(args[fixedCount]))
            {
                call[fixedCount] = args[fixedCount];
                callArgs = call;
                return score;
            }
            Array rest = Array.CreateInstance(elem, args.Length - fixedCount);
            for (int i = fixedCount; i < args.Length; i++)
            {
                int d = Distance(args[i], elem);
                if (d < 0) return -1;
                score += d;
                rest.SetValue(args[i], i - fixedCount);
            }
            call[fixedCount] = rest;
            callArgs = call;
            return score;
        }

        static int Distance(object arg, Type p)
        {
            if (arg == null)
            {
                if (!p.IsValueType || Nullable.GetUnderlyingType(p) != null) return p == typeof(object) ? 20 : 5;
                return -1;
            }
            Type a = arg.GetType();
            if (p == a) return 0;
            if (p == typeof(object)) return 20;
            if (p.IsAssignableFrom(a))
            {
                if (p.IsInterface) return 10;
                int d = 0;
                for (Type t = a; t != null && t != p; t = t.BaseType) d++;
                return d;
            }
            Type u = Nullable.GetUnderlyingType(p);
            if (u != null && u == a) return 1;
            return -1;
        }
    }

    // An exception thrown by a rule or InitView of the module's code.
    internal sealed class RuleException : Exception
    {
        public RuleException(string where, Exception inner) : base(where + ": " + inner.Message, inner) { }
    }

    // Localised strings: ~/App_Data/Strings.xml (<strings><string key="…">text</string></strings>) when present,
    // else the caller's default text, else the key made readable ("CannotDeleteIncidentType" -> "Cannot delete incident type").
    internal static class LocalStrings
    {
        static Dictionary<string, string> table;
        static readonly object sync = new object();

        public static string Find(string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            lock (sync)
            {
                if (table == null)
                {
                    table = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    try
                    {
                        string path = System.Web.Hosting.HostingEnvironment.IsHosted
                            ? System.Web.Hosting.HostingEnvironment.MapPath("~/App_Data/Strings.xml") : null;
                        if (path != null && System.IO.File.Exists(path))
                        {
                            var doc = new System.Xml.XmlDocument();
                            doc.Load(path);
                            foreach (System.Xml.XmlElement e in doc.SelectNodes("//string"))
                                table[e.GetAttribute("key")] = e.InnerText;
                        }
                    }
                    catch (Exception) { }
                }
                string s;
                return table.TryGetValue(key, out s) ? s : null;
            }
        }

        public static string Readable(string key)
        {
            if (string.IsNullOrEmpty(key)) return "";
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < key.Length; i++)
            {
                char c = key[i];
                if (i > 0 && char.IsUpper(c) && !char.IsUpper(key[i - 1])) { b.Append(' '); b.Append(char.ToLowerInvariant(c)); }
                else b.Append(c);
            }
            return b.ToString();
        }
    }
}
