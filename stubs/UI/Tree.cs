// Stand-in of the suite's web framework (Welririx.UI.Web.Controls): the tree. The nodes come from the applet through
// Page.AddCommand(CmdResetNode / CmdAddTreeNode / CmdAddTreeContextMenuCommands / CmdNoMoreTreeNodes) and are kept
// with the view. It renders a nested list: "+" posts ExpandRuleId, the node text posts ClickRuleId, a node's menu
// commands post their rule; GetControlValue("<tree>") is a TreeSelectionState whose ActionNodeId is that node.
// Markup: <wx:Tree ID="Tree1" runat="server" RootNodeId="Root" RootNodeText="Incident types"
//          ExpandRuleId="ExpandTreeRule" ClickRuleId="OnClickNodeRefresh"> <wx:MenuCommand … /> (the root's menu) </wx:Tree>
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    internal sealed class TreeNodeData
    {
        public string Id;
        public string Text;
        public string Icon;
        public bool NoMore;          // CmdNoMoreTreeNodes: a leaf, no "+"
        public bool Expanded;
        public readonly List<TreeNodeData> Children = new List<TreeNodeData>();
        public readonly List<KeyValuePair<string, string>> Menu = new List<KeyValuePair<string, string>>(); // text, rule
        public TreeNodeData Parent;
    }

    internal sealed class TreeModel
    {
        public string TreeId;
        public TreeNodeData Root;
        public string ActionNodeId;

        public TreeNodeData Find(string id)
        {
            if (id == null || Root == null) return null;
            Stack<TreeNodeData> s = new Stack<TreeNodeData>();
            s.Push(Root);
            while (s.Count > 0)
            {
                TreeNodeData n = s.Pop();
                if (n.Id == id) return n;
                foreach (TreeNodeData c in n.Children) s.Push(c);
            }
            return null;
        }

        // The model of tree `treeId`: on the page of this request; for deferred commands on the view shown next.
        public static TreeModel Locate(RequestCycle c, string treeId)
        {
            if (c.DeferredTarget != null)
            {
                foreach (DictionaryEntry e in c.DeferredTarget.ControlState)
                {
                    TreeModel m = ((Hashtable)e.Value)["Model"] as TreeModel;
                    if (m != null && (m.TreeId == treeId || (string)e.Key == treeId)) return m;
                }
                return null;
            }
            if (c.Page != null && c.View != null)
            {
                Tree t = Names.Walk(c.Page).OfType<Tree>().FirstOrDefault(x => x.ID == treeId || Names.Decorated(x) == treeId);
                if (t != null) return t.Model;
            }
            return null;
        }

        // The model, or null after deferring the command to the view shown next.
        public static TreeModel For(RequestCycle c, string treeId, IPageCommand command)
        {
            TreeModel m = Locate(c, treeId);
            if (m == null && c.DeferredTarget == null) c.Deferred.Add(command);
            return m;
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class Tree : FwControl, IValueControl, ICommandControl
    {
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }

        public string RootNodeId { get { return fw.Str("RootNodeId") ?? "Root"; } set { fw.Set("RootNodeId", value); } }
        public string RootNodeText { get { return fw.Str("RootNodeText") ?? RootNodeId; } set { fw.Set("RootNodeText", value); } }
        public string ExpandRuleId { get { return fw.Str("ExpandRuleId"); } set { fw.Set("ExpandRuleId", value); } }
        public string ClickRuleId { get { return fw.Str("ClickRuleId"); } set { fw.Set("ClickRuleId", value); } }

        internal TreeModel Model
        {
            get
            {
                TreeModel m = fw.Get("Model") as TreeModel;
                if (m == null)
                {
                    m = new TreeModel { TreeId = ID, ActionNodeId = RootNodeId };
                    m.Root = new TreeNodeData { Id = RootNodeId, Text = RootNodeText, Icon = "folder", Expanded = true };
                    foreach (MenuCommand c in Controls.OfType<MenuCommand>())
                        if (!string.IsNullOrEmpty(c.ServerRule)) m.Root.Menu.Add(new KeyValuePair<string, string>(c.DisplayText, c.ServerRule));
                    fw.Set("Model", m);
                }
                return m;
            }
        }

        object IValueControl.ReadValue(RequestCycle c, NameValueCollection form, bool isPost, List<string> changeRules)
        {
            return new TreeSelectionState(Model.ActionNodeId);
        }
        void IValueControl.SetValue(object value)
        {
            TreeSelectionState s = value as TreeSelectionState;
            Model.ActionNodeId = s != null ? s.ActionNodeId : Converter.CastToString(value);
        }
        bool IValueControl.Validate(RequestCycle c) { return true; }

        Result ICommandControl.OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args)
        {
            rule = null; args = null;
            if (parts.Length < 3) return Result.Success;
            TreeModel m = Model;
            TreeNodeData n = m.Find(parts[2]);
            if (n == null)
            {
                c.AddMessage("That node is no longer in the tree.");
                return Result.Success;
            }
            switch (parts[1])
            {
                case "click":
                    m.ActionNodeId = n.Id;
                    rule = ClickRuleId;
                    break;
                case "expand":
                    m.ActionNodeId = n.Id;
                    n.Expanded = true;
                    rule = ExpandRuleId;
                    break;
                case "collapse":
                    n.Expanded = false;
                    break;
                case "menu":
                    if (parts.Length > 3 && n.Menu.Any(p => p.Value == parts[3]))
                    {
                        m.ActionNodeId = n.Id;
                        rule = parts[3];
                    }
                    break;
            }
            c.Values[Names.Decorated(this)] = new TreeSelectionState(m.ActionNodeId);
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            w.Write("<div class=\"wx-tree\" id=\"" + Html.A(key) + "\"><ul>");
            RenderNode(w, key, Model, Model.Root);
            w.Write("</ul></div>");
        }

        void RenderNode(HtmlTextWriter w, string key, TreeModel m, TreeNodeData n)
        {
            bool open = (n.Expanded || n.NoMore) && n.Children.Count > 0;
            w.Write("<li class=\"wx-node" + (n.Id == m.ActionNodeId ? " wx-node-current" : "") + "\" id=\"" + Html.A(key + ":" + n.Id) + "\">");
            if (!n.NoMore)
                w.Write(open ? Html.Cmd(key + "|collapse|" + n.Id, "-", "wx-collapse") : Html.Cmd(key + "|expand|" + n.Id, "+", "wx-expand"));
            w.Write(" ");
            string text = n.Text ?? n.Id;
            string button = Html.Cmd(key + "|click|" + n.Id, text, "wx-node-text");
            w.Write(n.Id == m.ActionNodeId ? "<b>" + button + "</b>" : button);
            if (n.Menu.Count > 0)
            {
                w.Write(" <details class=\"wx-menu\"><summary>menu</summary>");
                foreach (KeyValuePair<string, string> p in n.Menu)
                    w.Write(Html.Cmd(key + "|menu|" + n.Id + "|" + p.Value, p.Key, "wx-menu-command") + " ");
                w.Write("</details>");
            }
            if (open)
            {
                w.Write("<ul>");
                foreach (TreeNodeData c in n.Children) RenderNode(w, key, m, c);
                w.Write("</ul>");
            }
            w.Write("</li>");
        }
    }

    public class TreeNodeWeb
    {
        internal readonly string Id;
        internal readonly string Text;
        internal string Icon;
        internal bool Sorted;
        public string IconUrl { set { Icon = value; } }
        public bool IsSortedByText { set { Sorted = value; } }
        public TreeNodeWeb(string id, string text) { Id = id; Text = text; }
    }

    public class TreeSelectionState
    {
        readonly string node;
        internal TreeSelectionState(string actionNodeId) { node = actionNodeId; }
        public string ActionNodeId { get { return node; } }
    }

    public class CmdAddTreeContextMenuCommands : System.Web.UI.Control, IPageCommand
    {
        readonly string treeId, nodeId; readonly MenuCommandCollection commands;
        public CmdAddTreeContextMenuCommands(string treeId, string nodeId, bool flag, MenuCommandCollection commands)
        {
            this.treeId = treeId; this.nodeId = nodeId; this.commands = commands;
        }
        void IPageCommand.Apply(RequestCycle c)
        {
            TreeModel m = TreeModel.For(c, treeId, this);
            TreeNodeData n = m == null ? null : m.Find(nodeId);
            if (n == null) return;
            n.Menu.Clear();
            if (commands != null)
                foreach (MenuCommand cmd in commands)
                    if (cmd.Visible && !string.IsNullOrEmpty(cmd.ServerRule)) n.Menu.Add(new KeyValuePair<string, string>(cmd.DisplayText, cmd.ServerRule));
        }
    }

    public class CmdAddTreeNode : System.Web.UI.Control, IPageCommand
    {
        readonly string treeId, parentId; readonly TreeNodeWeb node;
        public CmdAddTreeNode(string treeId, string parentNodeId, TreeNodeWeb node)
        {
            this.treeId = treeId; parentId = parentNodeId; this.node = node;
        }
        void IPageCommand.Apply(RequestCycle c)
        {
            TreeModel m = TreeModel.For(c, treeId, this);
            TreeNodeData parent = m == null ? null : m.Find(parentId);
            if (parent == null || node == null) return;
            TreeNodeData old = m.Find(node.Id);
            if (old != null && old != m.Root && old.Parent != null) old.Parent.Children.Remove(old);
            TreeNodeData n = new TreeNodeData { Id = node.Id, Text = node.Text, Icon = node.Icon, Parent = parent };
            if (old != null && old != m.Root)
            {
                // the same node again (a refresh): it keeps what is under it
                n.Children.AddRange(old.Children);
                foreach (TreeNodeData ch in n.Children) ch.Parent = n;
                n.Expanded = old.Expanded;
                n.NoMore = old.NoMore;
                n.Menu.AddRange(old.Menu);
            }
            parent.Children.Add(n);
            if (node.Sorted) parent.Children.Sort((a, b) => string.Compare(a.Text, b.Text, StringComparison.CurrentCultureIgnoreCase));
            parent.Expanded = true;
            parent.NoMore = false;
        }
    }

    public class CmdNoMoreTreeNodes : System.Web.UI.Control, IPageCommand
    {
        readonly string treeId, nodeId;
        public CmdNoMoreTreeNodes(string treeId, string nodeId) { this.treeId = treeId; this.nodeId = nodeId; }
        void IPageCommand.Apply(RequestCycle c)
        {
            TreeModel m = TreeModel.For(c, treeId, this);
            TreeNodeData n = m == null ? null : m.Find(nodeId);
            if (n != null) n.NoMore = true;
        }
    }

    public class CmdResetNode : System.Web.UI.Control, IPageCommand
    {
        readonly string treeId, nodeId;
        public CmdResetNode(string treeId, string nodeId) { this.treeId = treeId; this.nodeId = nodeId; }
        void IPageCommand.Apply(RequestCycle c)
        {
            TreeModel m = TreeModel.For(c, treeId, this);
            TreeNodeData n = m == null ? null : m.Find(nodeId);
            if (n == null) return;
            n.Children.Clear();
            n.NoMore = false;
            n.Expanded = true;
        }
    }
}
