// Stand-in for the suite's Property module (Welririx.Property): addresses, parcels and properties as business
// objects on the stand-in base with seed rows, and its address control (the address its Bind holds, and the module's
// lookups of addresses, parcels and properties).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
    public class AddressControl : AddressControlBase { }
    // Shows the address of Bind ("Incident.Address"); its Find buttons open the generic popup search over the module's
    // addresses, parcels or properties and hand the one chosen, loaded, to the applet's rule SelectRuleId
    // (default SetLocation(IComponent)). Disabled or DisplayOnly: no lookups.
    public class AddressControlBase : FwBoundControl, ICommandControl
    {
        public enum ControlType { Full, DisplayOnly }
        static readonly string[][] Lookups = {
            new[] { "address", "Welririx.Property.Address", "Address.StreetName" },
            new[] { "parcel", "Welririx.Property.Parcel", "Parcel.ParcelNumber" },
            new[] { "property", "Welririx.Property.PropertyInformation", "PropertyInformation.PropertyNumber" } };
        public string SelectRuleId { get { return fw.Str("SelectRuleId") ?? "SetLocation"; } set { fw.Set("SelectRuleId", value); } }
        public bool DisabledCanEdit { get { return fw.Get<bool>("DisabledCanEdit", false); } set { fw.Set("DisabledCanEdit", value); } }
        public ControlType Type { get { return fw.Get<ControlType>("Type", ControlType.Full); } set { fw.Set("Type", value); } }
        bool Picks { get { return (Enabled || DisabledCanEdit) && Type != ControlType.DisplayOnly; } }

        Result ICommandControl.OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args)
        {
            rule = null; args = null;
            string[] l = parts.Length > 2 && Picks ? Lookups.FirstOrDefault(x => x[0] == parts[2]) : null;
            if (l == null) return Result.Success;
            string select = SelectRuleId;
            return applet.SystemPopupSearch(l[1], l[2], a => Picked(applet, select, l[1], a));
        }

        static Result Picked(ChildVisualApplet applet, string rule, string moniker, object[] args)
        {
            GridState gs = args != null && args.Length > 0 ? args[0] as GridState : null;
            if (gs == null || gs.SelectedKey == null) return Result.Success;
            IComponent comp = ServerApplication.NewComponent(moniker, null, applet.CurrentUser);
            comp.PrimaryKey = gs.SelectedKey;
            Result r = comp.LoadByKey();
            return r.IsSuccess && !r.IsNoDataFound ? AppletRuntime.RunRule(applet, rule, new object[] { comp }) : r;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this), text = "";
            string compId, path;
            IAddress bound = Binding.Split(Bind, out compId, out path) ? Binding.Read(Binding.Component(this, compId), path) as IAddress : null;
            Address shown = new Address { AddressKey = bound == null ? 1 : bound.AddressKey };
            if (shown.AddressKey > 1 && shown.LoadByKey().IsSuccess) shown.AsString(ref text);
            w.Write("<span class=\"wx-address\" id=\"" + Html.A(key) + "\">" + (string.IsNullOrEmpty(Caption) ? "" : Html.E(Caption) + " ") +
                    "<span class=\"wx-address-text\">" + Html.E(text) + "</span>");
            if (Picks) foreach (string[] l in Lookups) w.Write(" " + Html.Cmd(key + "|pick|" + l[0], "Find " + l[0], "wx-pick"));
            w.Write("</span>");
        }
    }
    public interface IAddress : Welririx.Core.Business.IComponent
    {
        int AddressKey { get; set; }
        Welririx.Core.Result AsString(ref string text);
    }
    public interface IParcel : Welririx.Core.Business.IComponent
    {
        int ParcelKey { set; }
    }
    public interface IPropertyInformation : Welririx.Core.Business.IComponent
    {
        int PropertyKey { set; }
    }

    public class Address : Component, IAddress
    {
        public int AddressKey { get; set; }
        public string HouseNumber { get; set; }
        public string StreetName { get; set; }
        public string Unit { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }

        // "1200 Main St, Unit 4, Springfield, IL 62701" (the parts that are set).
        public Result AsString(ref string text)
        {
            var parts = new List<string>();
            string street = Join(" ", HouseNumber, StreetName);
            if (street.Length > 0) parts.Add(street);
            if (!string.IsNullOrEmpty(Unit)) parts.Add("Unit " + Unit);
            if (!string.IsNullOrEmpty(City)) parts.Add(City);
            string stateZip = Join(" ", State, Zip);
            if (stateZip.Length > 0) parts.Add(stateZip);
            text = string.Join(", ", parts.ToArray());
            return Result.Success;
        }

        static string Join(string separator, params string[] parts)
        {
            var set = new List<string>();
            foreach (string p in parts) if (!string.IsNullOrEmpty(p) && p.Trim().Length > 0) set.Add(p.Trim());
            return string.Join(separator, set.ToArray());
        }
    }

    public class Parcel : Component, IParcel
    {
        public int ParcelKey { get; set; }
        public string ParcelNumber { get; set; }
        public string Description { get; set; }
        public Address Address { get { return Ref<Address>("Address"); } }
    }

    public class PropertyInformation : Component, IPropertyInformation
    {
        protected override string KeyProperty { get { return "PropertyKey"; } }
        public int PropertyKey { get; set; }
        public string PropertyNumber { get; set; }
        public string Description { get; set; }
        public Parcel Parcel { get { return Ref<Parcel>("Parcel"); } }
    }
}
