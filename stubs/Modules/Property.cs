// Stand-in for the suite's Property module (Welririx.Property): addresses, parcels and properties as business
// objects on the stand-in base with seed rows, and its address control (web control, not made real here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
    public class AddressControl : AddressControlBase { }
    public class AddressControlBase : System.Web.UI.WebControls.WebControl
    {
        public enum ControlType { DisplayOnly }
        public bool DisabledCanEdit { set { throw new NotImplementedException(); } }
        public ControlType Type { set { throw new NotImplementedException(); } }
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

    public class AddressCollection : ComponentCollection<Address> { }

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
