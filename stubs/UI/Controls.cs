// Stand-in of the suite's web framework (Welririx.UI.Web.Controls): the page controls. Each is a WebControl that
// renders plain HTML and posts plain form fields (a value field named by the control's decorated name; buttons post
// __wxcmd = "<decorated name>|<action>|…"). Bound controls show Bind="CompListId.Property.Path" of the view's applet
// and write a changed posted value back before the rule runs. Grid is in Grid.cs, Tree in Tree.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    // Value helpers shared by the input controls.
    internal static class Inputs
    {
        // The bound value (as text) of a control, or null when it is not bound / the component is missing.
        public static bool BoundText(System.Web.UI.Control c, string bind, out string text, out Type type)
        {
            text = null; type = null;
            string compId, path;
            if (!Binding.Split(bind, out compId, out path)) return false;
            object comp = Binding.Component(c, compId);
            if (comp == null) return false;
            object v = Binding.Read(comp, path);
            type = Binding.PropertyType(comp, path) ?? (v == null ? null : v.GetType());
            text = Binding.Format(v);
            return true;
        }

        public static bool WriteBound(System.Web.UI.Control c, string bind, object value, RequestCycle cycle)
        {
            string compId, path;
            if (!Binding.Split(bind, out compId, out path)) return true;
            object comp = Binding.Component(c, compId);
            if (comp == null) return true;
            string error;
            if (Binding.Write(comp, path, value, out error)) return true;
            cycle.Validation[Names.Decorated(c)] = error;
            return false;
        }

        public static string Caption(string caption, string forKey)
        {
            return string.IsNullOrEmpty(caption) ? "" : "<label for=\"" + Html.A(forKey) + "\">" + Html.E(caption) + "</label> ";
        }

        public static bool Editable(WebControl c, bool readOnly)
        {
            return c.Enabled && !readOnly;
        }
    }

    public class AssetControl : FwControl, IValueControl
    {
        // The asset entry of the suite: an asset type code and an asset code. Posts <id>typecodeEB and <id>.
        public string Caption { get { return fw.Str("Caption"); } set { fw.Set("Caption", value); } }
        public string Bind { get { return fw.Str("Bind"); } set { fw.Set("Bind", value); } }
        // As a search criterion (Bind = the path of an asset reference): the asset's AssetID and its type's Code.
        internal string Code { get { return fw.Str("Code") ?? ""; } }
        internal string TypeCode { get { return fw.Str("Type") ?? ""; } }

        // On an entry page (Bind = an asset reference of a business object of the applet, "IncidentAsset.Asset"): shows
        // that asset; a changed asset code points it at the stored asset of that AssetID (an unknown one is refused),
        // and the asset-type reference TypeBind ("IncidentAsset.AssetType") at its type.
        public string TypeBind { get { return fw.Str("TypeBind"); } set { fw.Set("TypeBind", value); } }
        Welririx.AssetManagement.BaseAsset BoundAsset() { return Bound(Bind) as Welririx.AssetManagement.BaseAsset; }
        object Bound(string bind)
        {
            string compId, path;
            return Binding.Split(bind, out compId, out path) ? Binding.Read(Binding.Component(this, compId), path) : null;
        }

        object IValueControl.ReadValue(RequestCycle c, NameValueCollection form, bool isPost, List<string> changeRules)
        {
            string key = Names.Decorated(this);
            Welririx.AssetManagement.BaseAsset asset = BoundAsset();
            string posted = isPost && Enabled && form[key] != null ? form[key].Trim() : null;
            if (asset != null)
            {
                if (posted != null && posted != (asset.AssetID ?? ""))
                {
                    var found = new Welririx.AssetManagement.BaseAsset { AssetID = posted };
                    Result r = posted.Length == 0 ? Result.Success : found.LoadByID();
                    Welririx.AssetManagement.AssetType type = Bound(TypeBind) as Welririx.AssetManagement.AssetType;
                    if (r.IsSuccess && !r.IsNoDataFound)
                    {
                        asset.AssetKey = found.AssetKey; asset.LoadByKey();
                        if (type != null) { type.AssetTypeKey = asset.AssetType.AssetTypeKey; type.LoadByKey(); }
                    }
                    else c.Validation[key] = "There is no asset " + posted + ".";
                }
                c.Values[key + "typecodeEB"] = asset.AssetType.Code ?? "";
                return asset.AssetID ?? "";
            }
            if (isPost && form[key] != null) fw.Set("Code", form[key]);
            if (isPost && form[key + "typecodeEB"] != null) fw.Set("Type", form[key + "typecodeEB"]);
            c.Values[key + "typecodeEB"] = fw.Str("Type") ?? "";
            return fw.Str("Code") ?? "";
        }
        void IValueControl.SetValue(object value) { fw.Set("Code", Converter.CastToString(value)); }
        bool IValueControl.Validate(RequestCycle c) { return !c.Validation.ContainsKey(Names.Decorated(this)); }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            Welririx.AssetManagement.BaseAsset asset = BoundAsset();
            w.Write("<span class=\"wx-asset\" id=\"" + Html.A(key) + "__field\">" + Inputs.Caption(Caption, key));
            w.Write("type <input type=\"text\" name=\"" + Html.A(key + "typecodeEB") + "\" value=\"" + Html.A(asset != null ? asset.AssetType.Code : fw.Str("Type")) + "\"" +
                    (asset != null || !Enabled ? " readonly=\"readonly\"" : "") + " /> ");
            w.Write("asset <input type=\"text\" id=\"" + Html.A(key) + "\" name=\"" + Html.A(key) + "\" value=\"" + Html.A(asset != null ? asset.AssetID : fw.Str("Code")) + "\"" +
                    (Enabled ? "" : " disabled=\"disabled\"") + " />");
            w.Write(Html.Validation(RequestCycle.Current, this) + "</span>");
        }
    }

    // Attachments are not kept by the stand-in: the control shows that.
    public class AttachmentsCtl : FwControl
    {
        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            w.Write("<div class=\"wx-attachments\" id=\"" + Html.A(Names.Decorated(this)) + "\">No attachments.</div>");
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class Button : FwControl, ICommandControl
    {
        MenuCommandCollection menu;
        public override bool Enabled { get { return fw.Get<bool>("Enabled", true); } set { fw.Set("Enabled", value); } }
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }

        public string Text { get { return fw.Str("Text"); } set { fw.Set("Text", value); } }
        public string ClickRuleId { get { return fw.Str("ClickRuleId"); } set { fw.Set("ClickRuleId", value); } }
        // The button's drop-down commands: the MenuCommands nested in the markup and those the code adds.
        public MenuCommandCollection ContextMenu
        {
            get
            {
                if (menu == null)
                {
                    menu = new MenuCommandCollection();
                    foreach (System.Web.UI.Control c in Controls) if (c is MenuCommand) menu.Add((MenuCommand)c);
                }
                return menu;
            }
        }
        public enum PredefinedButtons { Apply, Okay, Save, Select }
        public PredefinedButtons PredefinedType
        {
            get { return fw.Get<PredefinedButtons>("PredefinedType", PredefinedButtons.Apply); }
            set { fw.Set("PredefinedType", value); fw.Set("Predefined", true); }
        }

        internal string DisplayText
        {
            get
            {
                string t = Text;
                if (!string.IsNullOrEmpty(t)) return t;
                if (fw.Get<bool>("Predefined", false))
                    switch (PredefinedType)
                    {
                        case PredefinedButtons.Okay: return "OK";
                        case PredefinedButtons.Save: return "Save";
                        case PredefinedButtons.Select: return "Select";
                        default: return "Apply";
                    }
                return ID ?? "Button";
            }
        }

        Result ICommandControl.OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args)
        {
            rule = null; args = null;
            if (!Enabled) return Result.Success;
            if (parts.Length > 2 && parts[1] == "menu")
            {
                int i;
                if (int.TryParse(parts[2], out i) && i >= 0 && i < ContextMenu.Count)
                {
                    MenuCommand m = ContextMenu[i];
                    if (m.Enabled && m.Visible) rule = m.ServerRule;
                }
                return Result.Success;
            }
            rule = ClickRuleId;
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            List<MenuCommand> cmds = ContextMenu.Cast<MenuCommand>().Where(m => m.Visible).ToList();
            if (!string.IsNullOrEmpty(ClickRuleId) || cmds.Count == 0)
            {
                w.Write("<button type=\"submit\" " + Html.CmdName(key + "|click") + " id=\"" + Html.A(key) + "\"" +
                        (Enabled ? "" : " disabled=\"disabled\"") + ">" + Html.E(DisplayText) + "</button>");
            }
            if (cmds.Count > 0)
            {
                w.Write("<details class=\"wx-menu\"><summary>" + Html.E(string.IsNullOrEmpty(ClickRuleId) ? DisplayText : "...") + "</summary>");
                for (int i = 0; i < ContextMenu.Count; i++)
                {
                    MenuCommand m = ContextMenu[i];
                    if (!m.Visible) continue;
                    w.Write("<button type=\"submit\" " + Html.CmdName(key + "|menu|" + i) +
                            (m.Enabled && Enabled ? "" : " disabled=\"disabled\"") + ">" + Html.E(m.DisplayText) + "</button> ");
                }
                w.Write("</details>");
            }
        }
    }

    public class CheckBox : FwBoundControl, IValueControl
    {
        // The rules run when the box was ticked / unticked since the page was shown.
        public string CheckedRuleId { get { return fw.Str("CheckedRuleId"); } set { fw.Set("CheckedRuleId", value); } }
        public string UncheckedRuleId { get { return fw.Str("UncheckedRuleId"); } set { fw.Set("UncheckedRuleId", value); } }
        public bool Checked { get { return Current(); } set { fw.Set("Override", value); } }

        bool Current()
        {
            object o = fw.Get("Override");
            if (o is bool) return (bool)o;
            string text; Type type;
            if (Inputs.BoundText(this, Bind, out text, out type)) return FwControls.Bool(text, false);
            return fw.Get<bool>("Value", false);
        }

        object IValueControl.ReadValue(RequestCycle c, NameValueCollection form, bool isPost, List<string> changeRules)
        {
            string key = Names.Decorated(this);
            if (isPost && form[key + "$shown"] != null && Enabled)
            {
                bool posted = form[key] != null;
                bool before = Current();
                fw.Set("Override", null);
                string text; Type type;
                if (Inputs.BoundText(this, Bind, out text, out type))
                {
                    if (posted != FwControls.Bool(text, false))
                        Inputs.WriteBound(this, Bind, type == typeof(string) ? (object)(posted ? "Y" : "N") : posted, c);
                }
                else fw.Set("Value", posted);
                if (posted != before)
                {
                    string rule = posted ? CheckedRuleId : UncheckedRuleId;
                    if (!string.IsNullOrEmpty(rule)) changeRules.Add(rule);
                }
                return posted;
            }
            return Current();
        }
        void IValueControl.SetValue(object value) { fw.Set("Override", FwControls.Bool(value is bool ? ((bool)value ? "y" : "n") : Converter.CastToString(value), false)); }
        bool IValueControl.Validate(RequestCycle c) { return true; }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            w.Write("<span class=\"wx-checkbox\" id=\"" + Html.A(key) + "__field\"><input type=\"hidden\" name=\"" + Html.A(key + "$shown") + "\" value=\"1\" />");
            w.Write("<label><input type=\"checkbox\" id=\"" + Html.A(key) + "\" name=\"" + Html.A(key) + "\" value=\"on\"" +
                    (Current() ? " checked=\"checked\"" : "") + (Enabled ? "" : " disabled=\"disabled\"") + " /> " + Html.E(Caption ?? "") + "</label>");
            w.Write(Html.Validation(RequestCycle.Current, this) + "</span>");
        }
    }

    public class EditBox : FwBoundControl, IValueControl, ICommandControl
    {
        // The shown text (unbound boxes keep it; on a bound box it shows until the next post).
        public string Text
        {
            get { return Display(); }
            set { if (string.IsNullOrEmpty(Bind)) fw.Set("Value", value); else fw.Set("Override", value); }
        }
        // Text (default), Date (shows/reads yyyy-MM-dd; GetControlValue gives a DateTime, DateTime.MinValue when empty),
        // Number, Password. A box bound to a DateTime property is a date box.
        public string Type { get { return fw.Str("Type"); } set { fw.Set("Type", value); } }
        public bool Required { get { return fw.Get<bool>("Required", false); } set { fw.Set("Required", value); } }
        public bool ReadOnly { get { return fw.Get<bool>("ReadOnly", false); } set { fw.Set("ReadOnly", value); } }
        public bool DisabledCanEdit { get { return fw.Get<bool>("DisabledCanEdit", false); } set { fw.Set("DisabledCanEdit", value); } }
        // A "..." button beside the box posts this rule (lookups).
        public string PopupRuleId { get { return fw.Str("PopupRuleId"); } set { fw.Set("PopupRuleId", value); } }
        public string PopupText { get { return fw.Str("PopupText"); } set { fw.Set("PopupText", value); } }
        // A rule run (before the posted command) when the box was posted changed: the user left it with new text.
        public string ChangeRuleId { get { return fw.Str("ChangeRuleId"); } set { fw.Set("ChangeRuleId", value); } }
        public string LabelText { get { return Caption; } set { Caption = value; } }

        bool IsDate
        {
            get
            {
                if (string.Equals(Type, "Date", StringComparison.OrdinalIgnoreCase)) return true;
                string text; System.Type t;
                return Inputs.BoundText(this, Bind, out text, out t) && (t == typeof(DateTime) || t == typeof(DateTime?));
            }
        }

        string Display()
        {
            string o = fw.Str("Override");
            if (o != null) return o;
            string text; System.Type t;
            if (Inputs.BoundText(this, Bind, out text, out t)) return text;
            return fw.Str("Value") ?? "";
        }

        object Typed(string s)
        {
            if (IsDate) return Binding.ParseDate(s, false);
            return s ?? "";
        }

        object IValueControl.ReadValue(RequestCycle c, NameValueCollection form, bool isPost, List<string> changeRules)
        {
            string key = Names.Decorated(this);
            string posted = isPost ? form[key] : null;
            if (posted != null && Inputs.Editable(this, ReadOnly))
            {
                fw.Set("Override", null);
                string text; System.Type t;
                if (Inputs.BoundText(this, Bind, out text, out t))
                {
                    string rendered = fw.Str("Rendered");
                    if (posted != (rendered ?? text))
                    {
                        DateTime d;
                        if (IsDate && !Binding.TryParseDate(posted, out d)) c.Validation[key] = "Not a date (yyyy-mm-dd).";
                        else Inputs.WriteBound(this, Bind, posted, c);
                        if (!string.IsNullOrEmpty(ChangeRuleId)) changeRules.Add(ChangeRuleId);
                    }
                }
                else
                {
                    if (posted != (fw.Str("Value") ?? "") && !string.IsNullOrEmpty(ChangeRuleId)) changeRules.Add(ChangeRuleId);
                    fw.Set("Value", posted);
                }
                return Typed(posted);
            }
            return Typed(Display());
        }
        void IValueControl.SetValue(object value)
        {
            string s = value is DateTime ? Binding.FormatDate((DateTime)value) : Converter.CastToString(value);
            Text = s;
        }
        bool IValueControl.Validate(RequestCycle c)
        {
            string key = Names.Decorated(this);
            string s = Display();
            if (Required && string.IsNullOrEmpty(s == null ? null : s.Trim()))
            {
                c.Validation[key] = "A value is required.";
                return false;
            }
            DateTime d;
            if (IsDate && !Binding.TryParseDate(s, out d))
            {
                c.Validation[key] = "Not a date (yyyy-mm-dd).";
                return false;
            }
            return !c.Validation.ContainsKey(key);
        }

        Result ICommandControl.OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args)
        {
            rule = parts.Length > 1 && parts[1] == "popup" && Enabled ? PopupRuleId : null;
            args = null;
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            string text; System.Type t;
            if (Inputs.BoundText(this, Bind, out text, out t)) fw.Set("Rendered", text);
            bool date = IsDate;
            string type = string.Equals(Type, "Password", StringComparison.OrdinalIgnoreCase) ? "password" : "text";
            string state = !Enabled ? (DisabledCanEdit ? " readonly=\"readonly\"" : " disabled=\"disabled\"") : (ReadOnly ? " readonly=\"readonly\"" : "");
            w.Write("<span class=\"wx-editbox\" id=\"" + Html.A(key) + "__field\">" + Inputs.Caption(Caption, key));
            w.Write("<input type=\"" + type + "\" id=\"" + Html.A(key) + "\" name=\"" + Html.A(key) + "\" value=\"" + Html.A(Display()) + "\"" +
                    state + (date ? " placeholder=\"yyyy-mm-dd\"" : "") + " />");
            if (!string.IsNullOrEmpty(PopupRuleId))
                w.Write(" " + Html.Cmd(key + "|popup", string.IsNullOrEmpty(PopupText) ? "..." : PopupText, "wx-popup"));
            w.Write(Html.Validation(RequestCycle.Current, this) + "</span>");
        }
    }

    // The map of the suite is not available: a plain X / Y entry whose button posts MapRuleId(x, y).
    public class GridMapCoordinatorControl : FwControl, ICommandControl
    {
        public string MapRuleId { get { return fw.Str("MapRuleId"); } set { fw.Set("MapRuleId", value); } }
        public string Text { get { return fw.Str("Text"); } set { fw.Set("Text", value); } }
        public override bool Enabled { get { return fw.Get<bool>("Enabled", true); } set { fw.Set("Enabled", value); } }

        // Posts MapRuleId(x, y) when both are numbers and the control is enabled.
        Result ICommandControl.OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args)
        {
            string key = Names.Decorated(this);
            double x, y;
            System.Web.HttpRequest req = System.Web.HttpContext.Current.Request;
            rule = null; args = null;
            if (!Enabled) return Result.Success;
            if (!double.TryParse(req.Form[key + "$x"], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ||
                !double.TryParse(req.Form[key + "$y"], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                return new Result(-1, ResultSeverity.Error, "Enter X and Y as numbers.");
            rule = MapRuleId;
            args = new object[] { x, y };
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible || string.IsNullOrEmpty(MapRuleId)) return;
            string key = Names.Decorated(this);
            string off = Enabled ? "" : " disabled=\"disabled\"";
            w.Write("<span class=\"wx-map\" id=\"" + Html.A(key) + "\">X <input type=\"text\" name=\"" + Html.A(key + "$x") + "\"" + off + " /> Y <input type=\"text\" name=\"" +
                    Html.A(key + "$y") + "\"" + off + " /> " + (Enabled ? Html.Cmd(key + "|map", string.IsNullOrEmpty(Text) ? "Set location" : Text, "wx-map-set") : "") + "</span>");
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class GroupBox : FwControl
    {
        protected override void OnInit(EventArgs e) { base.OnInit(e); PageExtensionView.Restore(this); }
        public override bool Enabled { get { return fw.Get<bool>("Enabled", true); } set { fw.Set("Enabled", value); } }
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }
        public string Text { get { return fw.Str("Text"); } set { fw.Set("Text", value); } }
        public bool HasHeader { get { return fw.Get<bool>("HasHeader", true); } set { fw.Set("HasHeader", value); } }
        // Without this right (CurrentUser.HasAccess) the box is not shown; without WriteAccessID its controls are read-only.
        public int ReadAccessID { get { return fw.Get<int>("ReadAccessID", 0); } set { fw.Set("ReadAccessID", value); } }
        public bool StartMaximized { get { return fw.Get<bool>("StartMaximized", true); } set { fw.Set("StartMaximized", value); } }
        public int WriteAccessID { get { return fw.Get<int>("WriteAccessID", 0); } set { fw.Set("WriteAccessID", value); } }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            Welririx.Core.Security.IUserInfo user = Welririx.Core.Security.UserInfo.Current;
            if (ReadAccessID > 0 && !user.HasAccess(ReadAccessID)) return;
            if (WriteAccessID > 0 && !user.HasAccess(WriteAccessID))
                foreach (System.Web.UI.Control c in Names.Walk(this))
                {
                    WebControl wc = c as WebControl;
                    if (wc != null && FwControls.IsFramework(wc)) wc.Enabled = false;
                }
            w.Write("<fieldset class=\"wx-groupbox\" id=\"" + Html.A(Names.Decorated(this)) + "\"" + (Enabled ? "" : " disabled=\"disabled\"") + ">");
            if (HasHeader && !string.IsNullOrEmpty(Text)) w.Write("<legend>" + Html.E(Text) + "</legend>");
            RenderChildren(w);
            w.Write("</fieldset>");
        }
    }

    public class HTMLComments : FwBoundControl, IValueControl
    {
        public string Text
        {
            get { return Display(); }
            set { if (string.IsNullOrEmpty(Bind)) fw.Set("Value", value); else fw.Set("Override", value); }
        }
        public bool DisabledCanEdit { get { return fw.Get<bool>("DisabledCanEdit", false); } set { fw.Set("DisabledCanEdit", value); } }
        public bool ReadOnly { get { return fw.Get<bool>("ReadOnly", false); } set { fw.Set("ReadOnly", value); } }

        string Display()
        {
            string o = fw.Str("Override");
            if (o != null) return o;
            string text; Type t;
            if (Inputs.BoundText(this, Bind, out text, out t)) return text;
            return fw.Str("Value") ?? "";
        }

        object IValueControl.ReadValue(RequestCycle c, NameValueCollection form, bool isPost, List<string> changeRules)
        {
            string key = Names.Decorated(this);
            string posted = isPost ? form[key] : null;
            if (posted != null && Inputs.Editable(this, ReadOnly))
            {
                fw.Set("Override", null);
                string text; Type t;
                if (Inputs.BoundText(this, Bind, out text, out t))
                {
                    if (posted != (fw.Str("Rendered") ?? text)) Inputs.WriteBound(this, Bind, posted, c);
                }
                else fw.Set("Value", posted);
                return posted;
            }
            return Display();
        }
        void IValueControl.SetValue(object value) { Text = Converter.CastToString(value); }
        bool IValueControl.Validate(RequestCycle c) { return true; }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            string text; Type t;
            if (Inputs.BoundText(this, Bind, out text, out t)) fw.Set("Rendered", text);
            string state = !Enabled ? (DisabledCanEdit ? " readonly=\"readonly\"" : " disabled=\"disabled\"") : (ReadOnly ? " readonly=\"readonly\"" : "");
            w.Write("<span class=\"wx-comments\" id=\"" + Html.A(key) + "__field\">" + Inputs.Caption(Caption, key));
            w.Write("<textarea id=\"" + Html.A(key) + "\" name=\"" + Html.A(key) + "\" rows=\"4\" cols=\"60\"" + state + ">" + Html.E(Display()) + "</textarea>");
            w.Write(Html.Validation(RequestCycle.Current, this) + "</span>");
        }
    }

    public class Label : FwControl, IValueControl
    {
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }
        public string Bind { get { return fw.Str("Bind"); } set { fw.Set("Bind", value); } }
        public string Text { get { return Display(); } set { fw.Set("Value", value); } }

        string Display()
        {
            string v = fw.Str("Value");
            if (v != null && fw.Get<bool>("Set", false)) return v;
            string text; Type t;
            if (Inputs.BoundText(this, Bind, out text, out t)) return text;
            return v ?? "";
        }

        object IValueControl.ReadValue(RequestCycle c, NameValueCollection form, bool isPost, List<string> changeRules) { return Display(); }
        void IValueControl.SetValue(object value) { fw.Set("Value", Binding.Format(value)); fw.Set("Set", true); }
        bool IValueControl.Validate(RequestCycle c) { return true; }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            w.Write("<span class=\"wx-label\" id=\"" + Html.A(Names.Decorated(this)) + "\">" + Html.E(Display()) + "</span>");
        }
    }

    // A command of a tree node's or a button's menu, or (on its own in the markup) a button that posts ServerRule.
    public class MenuCommand : FwControl, ICommandControl
    {
        public MenuCommand() { }
        public MenuCommand(string displayText, string serverRule)
        {
            DisplayText = displayText;
            ServerRule = serverRule;
        }
        public override bool Enabled { get { return fw.Get<bool>("Enabled", true); } set { fw.Set("Enabled", value); } }
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }
        public string CommandId { get { return fw.Str("CommandId") ?? ID; } set { fw.Set("CommandId", value); } }
        public string DisplayText { get { return fw.Str("DisplayText") ?? ID; } set { fw.Set("DisplayText", value); } }
        public string ServerRule { get { return fw.Str("ServerRule"); } set { fw.Set("ServerRule", value); } }

        Result ICommandControl.OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args)
        {
            rule = Enabled && Visible ? ServerRule : null;
            args = null;
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter w)
        {
            // inside a tree or a button the owner shows the command
            if (!Visible || Parent is Tree || Parent is Button || string.IsNullOrEmpty(ServerRule)) return;
            string key = Names.Decorated(this);
            w.Write("<button type=\"submit\" " + Html.CmdName(key + "|click") + " id=\"" + Html.A(key) + "\"" +
                    (Enabled ? "" : " disabled=\"disabled\"") + ">" + Html.E(DisplayText) + "</button>");
        }
    }

    public class MenuCommandCollection : IEnumerable
    {
        readonly List<MenuCommand> list = new List<MenuCommand>();
        public void Add(MenuCommand command) { if (command != null) list.Add(command); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
        internal int Count { get { return list.Count; } }
        internal MenuCommand this[int index] { get { return list[index]; } }
    }

    // A row of buttons (the Button controls nested in the markup and those AddButtonAt inserts).
    [ParseChildren(false), PersistChildren(true)]
    public class NavigationBar : FwControl
    {
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }

        internal sealed class AddedButton
        {
            public int Index; public string Id; public string Text; public string Rule; public bool Predefined; public Button.PredefinedButtons Type;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            List<AddedButton> added = fw.Get("Added") as List<AddedButton>;
            if (added != null)
                foreach (AddedButton a in added) Insert(a.Index, Make(a));
        }

        static Button Make(AddedButton a)
        {
            Button b = new Button();
            b.ID = a.Id;
            if (a.Predefined) b.PredefinedType = a.Type;
            if (a.Text != null) b.Text = a.Text;
            b.ClickRuleId = a.Rule;
            return b;
        }

        internal List<Button> Buttons { get { return Controls.OfType<Button>().ToList(); } }

        internal void Insert(int index, Button b)
        {
            List<Button> buttons = Buttons;
            if (index >= 0 && index < buttons.Count) Controls.AddAt(Controls.IndexOf(buttons[index]), b);
            else Controls.Add(b);
        }

        internal void AddButton(int index, Button b)
        {
            List<AddedButton> added = fw.Get("Added") as List<AddedButton>;
            if (added == null) { added = new List<AddedButton>(); fw.Set("Added", added); }
            AddedButton a = new AddedButton
            {
                Index = index,
                Id = b.ID ?? (ID + "_added" + added.Count.ToString(CultureInfo.InvariantCulture)),
                Text = b.Text,
                Rule = b.ClickRuleId,
                Predefined = FwControls.Of(b).Get<bool>("Predefined", false),
                Type = b.PredefinedType
            };
            added.Add(a);
            Insert(index, Make(a));
        }

        public NavigationBarItems Items { get { return new NavigationBarItems(this); } }

        protected override void Render(HtmlTextWriter w) { RenderBlock(w, "wx-navbar", null); }
    }

    public class NavigationBarItems
    {
        readonly NavigationBar bar;
        internal NavigationBarItems(NavigationBar bar) { this.bar = bar; }
        public void AddButtonAt(int index, Button button) { if (button != null) bar.AddButton(index, button); }
        public Button this[int index] { get { List<Button> b = bar.Buttons; return index >= 0 && index < b.Count ? b[index] : null; } }
    }

    // Radio buttons; Items="1=Create;2=Edit;…" (value=text pairs). Its value is the chosen value (a string).
    public class RadioButtonArray : FwBoundControl, IValueControl
    {
        public string Items { get { return fw.Str("Items"); } set { fw.Set("Items", value); } }
        public string Value { get { return Display(); } set { fw.Set("Value", value); } }

        IEnumerable<KeyValuePair<string, string>> Pairs()
        {
            foreach (string part in (Items ?? "").Split(';'))
            {
                if (part.Trim().Length == 0) continue;
                int eq = part.IndexOf('=');
                yield return eq < 0 ? new KeyValuePair<string, string>(part.Trim(), part.Trim())
                                    : new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim());
            }
        }

        string Display()
        {
            string v = fw.Str("Value");
            if (v != null) return v;
            string text; Type t;
            if (Inputs.BoundText(this, Bind, out text, out t)) return text;
            return "";
        }

        object IValueControl.ReadValue(RequestCycle c, NameValueCollection form, bool isPost, List<string> changeRules)
        {
            string key = Names.Decorated(this);
            string posted = isPost ? form[key] : null;
            if (posted != null && Enabled)
            {
                string text; Type t;
                if (Inputs.BoundText(this, Bind, out text, out t))
                {
                    if (posted != text) Inputs.WriteBound(this, Bind, posted, c);
                    fw.Set("Value", null);
                }
                else fw.Set("Value", posted);
                return posted;
            }
            return Display();
        }
        void IValueControl.SetValue(object value) { fw.Set("Value", Converter.CastToString(value)); }
        bool IValueControl.Validate(RequestCycle c) { return true; }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            string cur = Display();
            w.Write("<fieldset class=\"wx-radio\" id=\"" + Html.A(key) + "\">");
            if (!string.IsNullOrEmpty(Caption)) w.Write("<legend>" + Html.E(Caption) + "</legend>");
            foreach (KeyValuePair<string, string> p in Pairs())
                w.Write("<label><input type=\"radio\" name=\"" + Html.A(key) + "\" value=\"" + Html.A(p.Key) + "\"" +
                        (p.Key == cur ? " checked=\"checked\"" : "") + (Enabled ? "" : " disabled=\"disabled\"") + " /> " + Html.E(p.Value) + "</label> ");
            w.Write("</fieldset>");
        }
    }

    // The criteria part of a search page: its criteria controls (Bind = query path), a Search and a Clear button
    // (SearchApplet.PerformSearch / clear), then whatever else it holds (the result grid).
    [ParseChildren(false), PersistChildren(true)]
    public class SearchGridLayout : FwControl, ICommandControl
    {
        public string SearchRuleId { get { return fw.Str("SearchRuleId") ?? "PerformSearch"; } set { fw.Set("SearchRuleId", value); } }

        Result ICommandControl.OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args)
        {
            rule = null; args = null;
            if (parts.Length > 1 && parts[1] == "search") rule = SearchRuleId;
            else if (parts.Length > 1 && parts[1] == "clear")
                foreach (System.Web.UI.Control ctl in Names.Walk(this))
                {
                    if (ctl is Grid) continue;
                    IValueControl vc = ctl as IValueControl;
                    if (vc != null && !(ctl is Label))
                    {
                        vc.SetValue(ctl is CheckBox ? (object)false : "");
                        c.Values[Names.Decorated(ctl)] = ctl is CheckBox ? (object)false : "";
                    }
                }
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            w.Write("<div class=\"wx-search\" id=\"" + Html.A(key) + "\">");
            List<System.Web.UI.Control> grids = Controls.Cast<System.Web.UI.Control>().Where(ctl => ctl is Grid).ToList();
            foreach (System.Web.UI.Control ctl in Controls) if (!grids.Contains(ctl)) ctl.RenderControl(w);
            w.Write("<div class=\"wx-search-buttons\">" + Html.Cmd(key + "|search", "Search", "wx-search-go") + " " + Html.Cmd(key + "|clear", "Clear", "wx-search-clear") + "</div>");
            foreach (System.Web.UI.Control ctl in grids) ctl.RenderControl(w);
            w.Write("</div>");
        }
    }

    // A from / to criterion: the two boxes nested in it; Bind is the query path.
    [ParseChildren(false), PersistChildren(true)]
    public class SearchRange : FwControl
    {
        public string Bind { get { return fw.Str("Bind"); } set { fw.Set("Bind", value); } }
        public string Caption { get { return fw.Str("Caption"); } set { fw.Set("Caption", value); } }
        internal List<EditBox> Boxes { get { return Names.Walk(this).OfType<EditBox>().ToList(); } }

        protected override void Render(HtmlTextWriter w) { RenderBlock(w, "wx-range", string.IsNullOrEmpty(Caption) ? "" : Html.E(Caption) + " ", "span"); }
    }

    // Two panes side by side in the suite; here a plain block holding its content.
    [ParseChildren(false), PersistChildren(true)]
    public class Splitter : FwControl
    {
        protected override void Render(HtmlTextWriter w) { RenderBlock(w, "wx-splitter", null); }
    }

    // A block of text set by the applet (Inner, shown as text) followed by its nested content.
    [ParseChildren(false), PersistChildren(true)]
    public class SubProcessBox : FwControl
    {
        public string Inner { get { return fw.Str("Inner"); } set { fw.Set("Inner", value); } }
        protected override void Render(HtmlTextWriter w) { RenderBlock(w, "wx-subprocess", string.IsNullOrEmpty(Inner) ? null : "<div class=\"wx-subprocess-text\">" + Html.E(Inner) + "</div>"); }
    }

    // One page of a TabPane: its nested content, or the user control LoadContent / FillTab put in it.
    [ParseChildren(false), PersistChildren(true)]
    public class TabPage : FwControl
    {
        protected override void OnInit(EventArgs e) { base.OnInit(e); ContentLoader.Restore(this); }
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }
        public string Caption { get { return fw.Str("Caption") ?? ID; } set { fw.Set("Caption", value); } }
        public string AppletId { get { return fw.Str("AppletId"); } set { fw.Set("AppletId", value); } }
        // The tab's own rule (the Related tab's SwapTab_Associations), posted in place of the pane's TabRuleId.
        public string TabRuleId { get { return fw.Str("TabRuleId"); } set { fw.Set("TabRuleId", value); } }
        public Result LoadContent(string url) { return ContentLoader.Load(this, url); }

        protected override void Render(HtmlTextWriter w)
        {
            TabPane pane = Parent as TabPane;
            bool current = pane == null || pane.CurrentTab == ID;
            w.Write("<div class=\"wx-tabpage\" id=\"" + Html.A(Names.Decorated(this)) + "\"" + (current ? "" : " hidden=\"hidden\"") + ">");
            RenderChildren(w);
            w.Write("</div>");
        }
    }

    // Tabs: a row of tab buttons (each posts TabRuleId with the tab's id; the pane shows that tab), then the pages.
    [ParseChildren(false), PersistChildren(true)]
    public class TabPane : FwControl, ICommandControl
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            foreach (TabPage p in Controls.OfType<TabPage>().ToList()) if (fw.Get<bool>("Removed|" + p.ID, false)) Controls.Remove(p);
            PageExtensionView.Restore(this);
        }
        // A page the applet removes (Controls.Remove) stays removed for the view.
        protected override ControlCollection CreateControlCollection() { return new PageCollection(this); }
        sealed class PageCollection : ControlCollection
        {
            readonly TabPane pane;
            public PageCollection(TabPane owner) : base(owner) { pane = owner; }
            public override void Remove(System.Web.UI.Control c)
            {
                if (c is TabPage && c.ID != null) pane.fw.Set("Removed|" + c.ID, true);
                base.Remove(c);
            }
        }
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }
        public ArrayList Pages { get { return new ArrayList(Controls.OfType<TabPage>().ToList()); } }
        public string ReferenceValue { get { return fw.Str("ReferenceValue"); } set { fw.Set("ReferenceValue", value); } }
        public string TabRuleId { get { return fw.Str("TabRuleId"); } set { fw.Set("TabRuleId", value); } }
        public string CurrentTab
        {
            get
            {
                string t = fw.Str("CurrentTab");
                List<TabPage> pages = Controls.OfType<TabPage>().Where(p => p.Visible).ToList();
                if (t != null && pages.Any(p => p.ID == t)) return t;
                return pages.Count == 0 ? null : pages[0].ID;
            }
            set { fw.Set("CurrentTab", value); }
        }

        Result ICommandControl.OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args)
        {
            rule = null; args = null;
            if (parts.Length > 2 && parts[1] == "tab")
            {
                CurrentTab = parts[2];
                TabPage page = Controls.OfType<TabPage>().FirstOrDefault(p => p.ID == parts[2]);
                rule = page != null && !string.IsNullOrEmpty(page.TabRuleId) ? page.TabRuleId : TabRuleId;
                args = new object[] { parts[2] };
            }
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            string cur = CurrentTab;
            w.Write("<div class=\"wx-tabpane\" id=\"" + Html.A(key) + "\"><div class=\"wx-tabs\">");
            foreach (TabPage p in Controls.OfType<TabPage>())
            {
                if (!p.Visible) continue;
                w.Write(p.ID == cur ? "<b class=\"wx-tab-current\">" + Html.Cmd(key + "|tab|" + p.ID, p.Caption, "wx-tab") + "</b> "
                                    : Html.Cmd(key + "|tab|" + p.ID, p.Caption, "wx-tab") + " ");
            }
            w.Write("</div>");
            foreach (System.Web.UI.Control ctl in Controls)
            {
                TabPage p = ctl as TabPage;
                if (p != null && !p.Visible) continue;
                ctl.RenderControl(w);
            }
            w.Write("</div>");
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class TextTemplate : FwControl
    {
        public string Text { get { return fw.Str("Text"); } set { fw.Set("Text", value); } }
        protected override void Render(HtmlTextWriter w) { RenderBlock(w, "wx-text", Html.E(Text)); }
    }

    // Holds the user control that SwapView puts in it (kept with the view).
    [ParseChildren(false), PersistChildren(true)]
    public class UserControlContainer : FwControl
    {
        protected override void OnInit(EventArgs e) { base.OnInit(e); ContentLoader.Restore(this); }
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }
        internal Result LoadContent(string url) { return ContentLoader.Load(this, url); }
        internal bool HasContent { get { return fw.Str("Content") != null; } }

        protected override void Render(HtmlTextWriter w) { RenderBlock(w, "wx-container", null); }
    }

    public enum WindowOptions { Fullscreen = 64, Location = 32, Menubar = 4, Resizable = 2, Scrollbars = 1, Statusbar = 8, Toolbar = 16 }

    #region commands (Page.AddCommand)
    public class CmdRemoveTab : System.Web.UI.Control, IPageCommand
    {
        readonly string paneId, tabId;
        public CmdRemoveTab(string tabPaneId, string tabId) { paneId = tabPaneId; this.tabId = tabId; }
        void IPageCommand.Apply(RequestCycle c)
        {
            TabPane pane = c.Page == null ? null : Names.Find(c.Page, paneId, false) as TabPane;
            TabPage page = pane == null ? null : pane.Controls.OfType<TabPage>().FirstOrDefault(p => p.ID == tabId);
            if (page != null) page.Visible = false;
        }
    }
    public class CmdSetActionButtonCommandsVisibility : System.Web.UI.Control, IPageCommand
    {
        readonly string buttonId, commandId; readonly bool visible;
        public CmdSetActionButtonCommandsVisibility(string buttonId, bool flag, string commandId, bool visible)
        {
            this.buttonId = buttonId; this.commandId = commandId; this.visible = visible;
        }
        void IPageCommand.Apply(RequestCycle c)
        {
            Button b = c.Page == null ? null : Names.Find(c.Page, buttonId, false) as Button;
            if (b == null) return;
            foreach (MenuCommand m in b.ContextMenu) if (m.CommandId == commandId) m.Visible = visible;
        }
    }
    public class CmdSetCurrentTab : System.Web.UI.Control, IPageCommand
    {
        readonly string paneId, tabId;
        public CmdSetCurrentTab(string tabPaneId, string tabId) { paneId = tabPaneId; this.tabId = tabId; }
        void IPageCommand.Apply(RequestCycle c)
        {
            TabPane pane = c.Page == null ? null : Names.Find(c.Page, paneId, false) as TabPane;
            if (pane != null) pane.CurrentTab = tabId;
        }
    }
    public class CmdSetValidationMsg : System.Web.UI.Control, IPageCommand
    {
        readonly string controlId, message;
        public CmdSetValidationMsg(string controlId, string message) { this.controlId = controlId; this.message = message; }
        void IPageCommand.Apply(RequestCycle c) { if (controlId != null) c.Validation[controlId] = message; }
    }
    public class CmdUpdateRecordSuccess : System.Web.UI.Control, IPageCommand
    {
        void IPageCommand.Apply(RequestCycle c) { c.AddMessage("The record was saved."); }
    }
    #endregion
}
