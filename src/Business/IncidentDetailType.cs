using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Incident
{
    // An extra detail page (ClassName) that incidents of the type show, always ("Y") or when its condition
    // formula (an event handler) holds, between EffectiveDate and ExpireDate.
    public class IncidentDetailType : Component, IIncidentDetailType
    {
        public int IncidentDetailTypeKey { get; set; }
        public string Description { get; set; }
        public string ClassName { get; set; } = "";
        public string AlwaysShown { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        // The type under its other name, for the popup's path "IncidentDetailType.Incident"; declared first, so that the
        // store takes Incident and IncidentType for the one column "IncidentType".
        public IncidentType Incident { get { return Ref<IncidentType>("IncidentType"); } }
        public IncidentType IncidentType { get { return Ref<IncidentType>("IncidentType"); } }
        public Welririx.Core.EventHandler AddOnConditionFormula { get { return Ref<Welririx.Core.EventHandler>("AddOnConditionFormula"); } }

        IIncidentType IIncidentDetailType.IncidentType
        {
            get { return IncidentType; }
            set { SetRef("IncidentType", value); }
        }
        IEventHandler IIncidentDetailType.AddOnConditionFormula { get { return AddOnConditionFormula; } }
    }

    public class IncidentDetailTypeCollection : ComponentCollection<IncidentDetailType>, IIncidentDetailTypeCollection
    {
        public int IncidentType { set { SetFilter("IncidentType", value); } }
    }
}
