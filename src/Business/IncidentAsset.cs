/*
 * Ties an asset to an incident and records where it was sent and what replaced it. Each asset and
 * the incident are references fetched by name.
 */
using Welririx.AssetManagement;
using Welririx.Core.Business;

namespace Welririx.Incident
{
    // An asset involved in an incident (Incident.IncidentsIncAsset): what happened to it, where it was sent,
    // and what replaced it.
    public class IncidentAsset : Component, IIncidentAsset
    {
        public int IncidentAssetKey { get; set; }
        public string Involvement { get; set; }
        public string SentLocation { get; set; }
        public string ReplacementDescription { get; set; }
        public string ReplacementLocation { get; set; }
        public Incident Incident { get { return Ref<Incident>("Incident"); } }
        public BaseAsset Asset { get { return Ref<BaseAsset>("Asset"); } }
        public AssetType AssetType { get { return Ref<AssetType>("AssetType"); } }
        /// <summary>
        /// SentTo and ReplacedBy are asset references, kept alongside the free-text SentLocation
        /// and ReplacementLocation.
        /// </summary>
        public BaseAsset SentTo { get { return Ref<BaseAsset>("SentTo"); } }
        public BaseAsset ReplacedBy { get { return Ref<BaseAsset>("ReplacedBy"); } }

        IBaseAsset IIncidentAsset.Asset { get { return Asset; } }
        /// <summary>
        /// The asset type can only be set through the interface, and SetRef stores it under the
        /// same name that AssetType reads.
        /// </summary>
        IAssetType IIncidentAsset.AssetType { set { SetRef("AssetType", value); } }
        IIncident IIncidentAsset.Incident
        {
            get { return Incident; }
            set { SetRef("Incident", value); }
        }
    }

    public class IncidentAssetCollection : ComponentCollection<IncidentAsset>, IIncidentAssetCollection { }
}
