// Stand-in for the suite's Asset Management module (Welririx.AssetManagement): assets, asset types and asset
// inspections (an inspection can be linked to an incident), as business objects on the stand-in base with seed rows.
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Business;

namespace Welririx.AssetManagement
{
    public static class BaseClassUtil
    {
        // The applet that shows an inspection of this asset type; the stand-in has one inspection applet for every type
        // (AssetInspectionApplet, in ModuleApplets.cs).
        public static string GetAssetInspectionAppletMoniker(int assetType, string mode) { return "Welririx.AssetManagement.AssetInspectionApplet"; }
    }
    public interface IAssetInspection : Welririx.Core.Business.IComponent
    {
        int CommonInspectionKey { set; }
        Welririx.Incident.IIncident Incident { get; }
    }
    public interface IAssetInspectionCollection : Welririx.Core.Business.IComponentCollection
    {
        int Incident { set; }
    }
    public interface IAssetType : Welririx.Core.Business.IComponent
    {
        int AssetType { get; }
        bool IsNullRec { get; }
    }
    public interface IBaseAsset : Welririx.Core.Business.IComponent
    {
        int AssetKey { get; set; }
        IAssetType AssetType { get; }
    }

    public class AssetType : Component, IAssetType
    {
        public int AssetTypeKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        // The type's number (its key); a class member cannot be named like the class, hence the interface's name only.
        int IAssetType.AssetType { get { return AssetTypeKey; } }
        // The "none" record (key 1).
        public bool IsNullRec { get { return AssetTypeKey <= 1; } }
        protected override string[] IDProperties { get { return new[] { "Code" }; } }
    }

    public class BaseAsset : Component, IBaseAsset
    {
        protected override string KeyProperty { get { return "AssetKey"; } }
        public int AssetKey { get; set; }
        public string AssetID { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public AssetType AssetType { get { return Ref<AssetType>("AssetType"); } }
        IAssetType IBaseAsset.AssetType { get { return AssetType; } }
        protected override string[] IDProperties { get { return new[] { "AssetID" }; } }
    }

    public class AssetInspection : Component, IAssetInspection
    {
        protected override string KeyProperty { get { return "CommonInspectionKey"; } }
        public int CommonInspectionKey { get; set; }
        public string InspectionNumber { get; set; }
        public string Description { get; set; }
        public DateTime InspectionDate { get; set; }
        public BaseAsset Asset { get { return Ref<BaseAsset>("Asset"); } }
        // The linked incident (1: none); the module's Incident class is named by its moniker.
        public Welririx.Incident.IIncident Incident { get { return (Welririx.Incident.IIncident)Ref("Incident", "Welririx.Incident.Incident"); } }
    }

    public class AssetInspectionCollection : ComponentCollection<AssetInspection>, IAssetInspectionCollection
    {
        public int Incident { set { SetFilter("Incident", value); } }
    }
}
