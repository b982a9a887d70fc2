// Stand-in of the suite's web framework (Welririx.UI.Web.Framework): the framework's own pages.
//  ~/Start.aspx?applet=<moniker>  starts a top-level applet (the incident-type console, create incident, look up
//                                 incidents) and goes to its first view;
//  ~/Host.aspx?vid=N              shows a view whose page is a user control (.ascx), loaded as _ctl0;
//  ~/SystemSearch.aspx?vid=N      the generic popup search (ChildVisualApplet.SystemPopupSearch).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web.Framework
{
    public class StartPage : Welririx.UI.Web.Controls.Page
    {
        internal override bool NeedsView { get { return false; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string moniker = Request.QueryString["applet"];
            RequestCycle c = Cycle;
            try
            {
                if (string.IsNullOrEmpty(moniker) || AppletRuntime.FindAppletType(moniker) == null)
                {
                    c.AddMessage("No applet " + (moniker ?? "") + " to start.");
                    return;
                }
                AppletRuntime.Reset();
                Result res;
                // optional arguments of InitView: &arg=…&arg=… (whole numbers are passed as int, numbers with a point as
                // double; "<business object moniker>:<key>" is that stored object, as another module would pass it)
                List<object> args = new List<object>();
                foreach (string a in Request.QueryString.GetValues("arg") ?? new string[0])
                {
                    int i;
                    double d;
                    int colon = a.LastIndexOf(':');
                    IComponent comp = colon > 0 ? ServerApplication.NewComponent(a.Substring(0, colon), null, null) : null;
                    if (int.TryParse(a, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out i)) args.Add(i);
                    else if (a.Contains(".") && double.TryParse(a, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) args.Add(d);
                    else if (comp != null)
                    {
                        comp.PrimaryKey = a.Substring(colon + 1);
                        comp.LoadByKey();
                        args.Add(comp);
                    }
                    else args.Add(a);
                }
                AppletRuntime.Start(moniker, null, null, "InitView", args.ToArray(), out res);
                if (res != null && res.HasFailed && !string.IsNullOrEmpty(res.Description)) c.AddMessage(res.Description);
                c.SaveTouched();
            }
            catch (Exception ex)
            {
                c.AddMessage(ErrorText(ex));
                Console.Error.WriteLine(ex.ToString());
            }
            finally
            {
                DataStore.EndRequest();
            }
            if (c.Session.Top != null) GoToTopIfMoved(null);
            else c.AddMessage("The applet opened no page.");
        }
    }

    // Shows a user-control view: the .ascx goes into the container HostContainer.
    public class HostPage : Welririx.UI.Web.Controls.Page
    {
        internal override void OnFrameworkInit()
        {
            View v = Cycle == null ? null : Cycle.View;
            UserControlContainer host = Names.Find(this, "HostContainer", false) as UserControlContainer;
            if (v != null && host != null && !host.HasContent && v.IsUserControl) host.LoadContent(v.Url);
        }
    }

    // The generic search: a criterion box for the column asked for and a grid of the class's stored rows.
    public class SystemSearchPage : Welririx.UI.Web.Controls.Page
    {
        internal override void OnFrameworkInit()
        {
            View v = Cycle == null ? null : Cycle.View;
            Welririx.Search.SystemSearchApplet a = v == null ? null : v.Applet as Welririx.Search.SystemSearchApplet;
            System.Web.UI.Control holder = Names.Find(this, "SearchHolder", false);
            if (a == null || holder == null) return;
            Type t = ServerApplication.FindType(a.ComponentClass ?? "");
            if (t == null)
            {
                Cycle.AddMessage("Nothing to search: no class " + a.ComponentClass + ".");
                return;
            }
            string cls = t.Name;
            SearchGridLayout layout = new SearchGridLayout { ID = "SearchGridLayout1" };
            holder.Controls.Add(layout);
            if (!string.IsNullOrEmpty(a.Column))
            {
                EditBox eb = new EditBox { ID = "ebCriteria" };
                layout.Controls.Add(eb);
                eb.Bind = a.Column;
                eb.Caption = a.Column.Split('.').Last();
            }
            Grid g = new Grid { ID = "gResults" };
            layout.Controls.Add(g);
            g.SelectRuleId = "DefaultSelectRule";
            g.OnDoubleClickRuleId = "DefaultSelectRule";
            Component probe = Activator.CreateInstance(t) as Component;
            string keyProp = probe != null ? probe.KeyPropertyName : cls + "Key";
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0) continue;
                Type pt = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                if (pt != typeof(string) && pt != typeof(int) && pt != typeof(double) && pt != typeof(decimal) && pt != typeof(bool) && pt != typeof(DateTime)) continue;
                if (p.Name == "PrimaryKey") continue;
                GridColumn col = new GridColumn { ID = "gc" + p.Name };
                g.Controls.Add(col);
                col.Bind = cls + "." + p.Name;
                col.Caption = p.Name;
                if (p.Name == keyProp) g.KeyColumn = col.ID;
            }
        }
    }
}
