using System;
using System.Collections;
using System.Data;

namespace Welririx.AssetManagement
{
    public static class BaseClassUtil
    {
        public static string GetAssetInspectionAppletMoniker(int assetType, string mode) { throw new NotImplementedException(); }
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
}
