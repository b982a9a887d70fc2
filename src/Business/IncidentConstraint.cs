using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Incident
{
    // How incidents of the type treat one workflow item of Incident.config (Assets, Persons, …): one row per
    // type and item; no row means the item's defaults.
    public class IncidentConstraint : IncidentComponent, IIncidentConstraint
    {
        public int IncidentConstraintKey { get; set; }
        public string WorkFlowItem { get; set; }
        // "" (not null) on a new object too, as on a loaded one: the consoles test for "" after a failed LoadByID.
        public string CreateOption { get; set; } = "";
        public string EditOption { get; set; } = "";
        public IncidentType IncidentType { get { return Ref<IncidentType>("IncidentType"); } }
        IIncidentType IIncidentConstraint.IncidentType
        {
            get { return IncidentType; }
            set { SetRef("IncidentType", value); }
        }

        protected override string[] IDProperties { get { return new[] { "IncidentType", "WorkFlowItem" }; } }
    }

    public class IncidentConstraintCollection : ComponentCollection<IncidentConstraint>, IIncidentConstraintCollection
    {
        public int IncidentType { set { SetFilter("IncidentType", value); } }
    }
}
