// Stand-in for the suite's detail pages ("agency page extensions"): a page is a stored AgencyPage (a class name such as
// "Incident.Vehicle", a title and a text) that the detail-page wizard creates (AgencyUtils.CreateDetailPageWizard) and
// the page editor edits (Content.Editor.PageEditorApplet), both on ~/DetailPage.aspx. ServerApplication.GetPageExtension
// (Collection) finds pages by class name; ServerControlUtils shows them as plain blocks inside a GroupBox
// (AddPageExtensionCollection) or as tabs of a TabPane (AddPageExtensionTabCommand), kept with the view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.AgencyUtils;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.AgencyUtils
{
    public class AgencyPage : Component
    {
        public int AgencyPageKey { get; set; }
        public string ClassName { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        protected override string[] IDProperties { get { return new[] { "ClassName" }; } }

        internal static AgencyPage ByClassName(string className)
        {
            AgencyPage p = new AgencyPage { ClassName = className };
            return !string.IsNullOrEmpty(className) && p.LoadByID().IsSuccess && p.Stored ? p : null;
        }
    }

    // The wizard's and the editor's page: the name (new pages only), the title and the text; Save closes with the
    // page's namespace and class.
    public abstract class DetailPageApplet : ChildVisualApplet
    {
        protected override string PageUrl { get { return "~/DetailPage.aspx"; } }

        protected Result Open(AgencyPage page, string title)
        {
            CompList.Add(page, "AgencyPage");
            return OpenModalWindow(PageUrl, 500, 400, title);
        }

        protected override Result InitialLoad()
        {
            string cls = (string)GetStateValue("ClassName");
            if (cls != null)
            {
                SetControlValue("ebName", cls);
                EnableControl("ebName", false);
            }
            return Result.Success;
        }

        public Result OnSavePage()
        {
            if (!ValidatePageControls()) return Result.Success;
            AgencyPage page = (AgencyPage)CompList.GetByID("AgencyPage");
            string cls = (string)GetStateValue("ClassName");
            if (cls == null)
            {
                string name = Converter.CastToString(GetControlValue("ebName")).Trim();
                if (name.Length == 0 || !name.All(char.IsLetterOrDigit)) return SetValidationMessage("ebName", "A name of letters and digits.");
                cls = (string)GetStateValue("Namespace") + "." + name;
            }
            page.ClassName = cls;
            Result res = page.Stored ? page.Update() : page.Add();
            if (res.HasFailed) return OpenMessageBox(res.Description);
            int dot = cls.LastIndexOf('.');
            return CloseModalView(cls.Substring(0, dot), cls.Substring(dot + 1));
        }
    }

    // Creates a page: (dialog title, owner moniker, the owner's page-list applet, path "Incident/" = the namespace).
    public class CreateDetailPageWizard : DetailPageApplet
    {
        public Result InitView(string title, string owner, string popupApplet, string path)
        {
            SaveStateValue("Namespace", (path ?? "").Trim('/').Replace('/', '.'));
            return Open(new AgencyPage(), title);
        }
    }
}

namespace Welririx.Content.Editor
{
    // Edits the page of a class name (a missing page is created): (flag, class name, dialog title, description).
    public class PageEditorApplet : DetailPageApplet
    {
        public Result InitView(bool flag, string className, string title, string description)
        {
            if (string.IsNullOrEmpty(className) || className.IndexOf('.') <= 0) return Result.Error("No detail page " + className + ".");
            SaveStateValue("ClassName", className);
            return Open(AgencyPage.ByClassName(className) ?? new AgencyPage { Title = description }, title);
        }
    }
}

namespace Welririx.Core
{
    public class AgencyPageExtension
    {
        internal AgencyPageExtension(AgencyPage page) { AppletMoniker = page.ClassName; Title = page.Title; }
        // The page's class name.
        public string AppletMoniker { get; private set; }
        // The business object the page is shown for.
        public IComponent ParentComponent { get; set; }
        public string Title { get; private set; }

        // Not found: code 49021 (the viewer takes it as "no page").
        internal static Result Find(string className, out AgencyPageExtension extension)
        {
            AgencyPage page = AgencyPage.ByClassName(className);
            extension = page == null ? null : new AgencyPageExtension(page);
            return page == null ? new Result(49021, ResultSeverity.Error, "No detail page " + className + ".") : Result.Success;
        }
    }

    public class AgencyPageExtensionColl : IEnumerable
    {
        readonly ArrayList list = new ArrayList();
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
        public ArrayList List { get { return list; } }

        // The pages found of the class names (missing ones are left out).
        internal static Result Find(ArrayList classNames, out AgencyPageExtensionColl extensions)
        {
            extensions = new AgencyPageExtensionColl();
            foreach (object name in classNames ?? new ArrayList())
            {
                AgencyPageExtension ext;
                if (AgencyPageExtension.Find(Convert.ToString(name), out ext).IsSuccess) extensions.list.Add(ext);
            }
            return extensions.list.Count == 0 ? Result.NoDataFound : Result.Success;
        }
    }
}

namespace Welririx.UI.Web.Controls
{
    public static class ServerControlUtils
    {
        // Shows the pages at the end of the container (pageName: the page they belong to).
        public static Result AddPageExtensionCollection(AgencyPageExtensionColl extensions, string pageName, GroupBox container)
        {
            if (extensions == null || container == null) return Result.NoDataFound;
            List<string> shown = PageExtensionView.List<string>(container, "Extensions");
            foreach (AgencyPageExtension e in extensions)
            {
                if (shown.Contains(e.AppletMoniker)) continue;
                shown.Add(e.AppletMoniker);
                container.Controls.Add(new PageExtensionView(e.AppletMoniker));
            }
            return Result.Success;
        }

        // Shows the page as tab tabId of the TabPane; the page's CmdSwapAgencyView carries the shown content.
        public static Result AddPageExtensionTabCommand(AgencyPageExtension extension, Welririx.UI.Web.VisualContext context, string tabPaneId, string tabId)
        {
            Page page = context == null ? null : context.Page;
            TabPane pane = page == null ? null : Names.Find(page, tabPaneId, false) as TabPane;
            if (extension == null || pane == null) return Result.NoDataFound;
            string[] tab = { tabId, extension.Title, extension.AppletMoniker };
            List<string[]> tabs = PageExtensionView.List<string[]>(pane, "ExtensionTabs");
            tabs.RemoveAll(t => t[0] == tabId);
            tabs.Add(tab);
            return page.AddCommand(new CmdSwapAgencyView(PageExtensionView.ShowTab(pane, tab)));
        }
    }

    // A page extension shown on a page (the content of its CmdSwapAgencyView).
    public class CmdSwapAgencyView : System.Web.UI.Control
    {
        readonly System.Web.UI.Control content;
        internal CmdSwapAgencyView(System.Web.UI.Control content) { this.content = content; }
        public System.Web.UI.Control Content { get { return content; } }
    }

    // A stored page as a plain block: its title and its text (read at each rendering).
    internal sealed class PageExtensionView : WebControl
    {
        readonly string className;
        public PageExtensionView(string className) { this.className = className; }

        protected override void Render(HtmlTextWriter w)
        {
            AgencyPage p = AgencyPage.ByClassName(className);
            w.Write("<fieldset class=\"wx-extension\" id=\"" + Html.A(className) + "\"><legend>" + Html.E(p == null || string.IsNullOrEmpty(p.Title) ? className : p.Title) + "</legend>");
            if (p != null) w.Write("<div>" + Html.E(p.Content).Replace("\n", "<br />") + "</div>");
            w.Write("</fieldset>");
        }

        // A list kept with the control's view.
        internal static List<T> List<T>(System.Web.UI.Control c, string key)
        {
            Fw fw = FwControls.Of(c);
            List<T> list = fw.Get(key) as List<T>;
            if (list == null) { list = new List<T>(); fw.Set(key, list); }
            return list;
        }

        internal static System.Web.UI.Control ShowTab(TabPane pane, string[] tab)
        {
            TabPage page = pane.Controls.OfType<TabPage>().FirstOrDefault(p => p.ID == tab[0]);
            if (page == null)
            {
                page = new TabPage { ID = tab[0] };
                pane.Controls.Add(page);
            }
            page.Controls.Clear();
            page.Visible = true;
            page.Caption = string.IsNullOrEmpty(tab[1]) ? tab[2] : tab[1];
            PageExtensionView view = new PageExtensionView(tab[2]);
            page.Controls.Add(view);
            return view;
        }

        // Takes the page off the containers of the shown page it was added to (RemoveExtensionChild).
        internal static void Remove(System.Web.UI.Control root, string className)
        {
            if (root == null) return;
            foreach (PageExtensionView v in Descendants(root).OfType<PageExtensionView>().Where(v => v.className == className).ToList())
            {
                List<string> shown = FwControls.Of(v.Parent).Get("Extensions") as List<string>;
                if (shown != null) shown.Remove(className);
                v.Parent.Controls.Remove(v);
            }
        }

        static IEnumerable<System.Web.UI.Control> Descendants(System.Web.UI.Control c)
        {
            foreach (System.Web.UI.Control child in c.Controls)
            {
                yield return child;
                foreach (System.Web.UI.Control d in Descendants(child)) yield return d;
            }
        }

        // Each request of the view shows again what was added to the container (GroupBox / TabPane OnInit).
        internal static void Restore(System.Web.UI.Control c)
        {
            Fw fw = FwControls.Of(c);
            List<string> shown = fw.Get("Extensions") as List<string>;
            if (shown != null) foreach (string cls in shown) c.Controls.Add(new PageExtensionView(cls));
            List<string[]> tabs = fw.Get("ExtensionTabs") as List<string[]>;
            TabPane pane = c as TabPane;
            if (tabs != null && pane != null)
                foreach (string[] tab in tabs)
                {
                    TabPage page = pane.Controls.OfType<TabPage>().FirstOrDefault(p => p.ID == tab[0]);
                    if (page == null) pane.Controls.Add(page = new TabPage { ID = tab[0] });
                    page.Caption = string.IsNullOrEmpty(tab[1]) ? tab[2] : tab[1];
                    page.Controls.Add(new PageExtensionView(tab[2]));
                }
        }
    }
}
