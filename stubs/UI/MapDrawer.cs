// Stand-in of the suite's map drawer (Welririx.UI.Web.Controls): on the suite's map the user picks assets and the
// drawer hands them to the page's applet. The map is not available: the assets are typed by their asset IDs
// (comma separated); "Add from map" posts SelectRuleId, "Remove from map" RemoveRuleId, each with a ComponentList of
// the assets found (OnSelectFromMapDrawer / OnRemoveFromMapDrawer).
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
    public class MapDrawer : FwControl, ICommandControl
    {
        public override bool Enabled { get { return fw.Get<bool>("Enabled", true); } set { fw.Set("Enabled", value); } }
        public string SelectRuleId { get { return fw.Str("SelectRuleId"); } set { fw.Set("SelectRuleId", value); } }
        public string RemoveRuleId { get { return fw.Str("RemoveRuleId"); } set { fw.Set("RemoveRuleId", value); } }

        Result ICommandControl.OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args)
        {
            rule = null; args = null;
            if (!Enabled || parts.Length < 2) return Result.Success;
            ComponentList assets = new ComponentList();
            string typed = System.Web.HttpContext.Current.Request.Form[Names.Decorated(this) + "$assets"] ?? "";
            foreach (string id in typed.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                BaseAsset asset = new BaseAsset { AssetID = id.Trim() };
                Result r = asset.LoadByID();
                if (!r.IsSuccess || r.IsNoDataFound) return Result.Error("No asset " + id.Trim() + ".");
                assets.Add(asset, asset.AssetID);
            }
            rule = parts[1] == "remove" ? RemoveRuleId : SelectRuleId;
            args = new object[] { assets };
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            w.Write("<span class=\"wx-mapdrawer\" id=\"" + Html.A(key) + "\">Assets on the map <input type=\"text\" name=\"" + Html.A(key + "$assets") + "\"" +
                    (Enabled ? "" : " disabled=\"disabled\"") + " /> " + Html.Cmd(key + "|add", "Add from map", "wx-map-add") + " " +
                    Html.Cmd(key + "|remove", "Remove from map", "wx-map-remove") + "</span>");
        }
    }
}
