using System;
using System.Collections;
using System.Data;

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
}
