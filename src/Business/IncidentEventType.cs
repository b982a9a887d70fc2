using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Incident
{
    // A kind of event an incident of the type may record; its code is used once per type.
    public class IncidentEventType : IncidentComponent, IIncidentEventType
    {
        public int IncidentEventTypeKey { get; set; }
        public string EventCode { get; set; }
        public string Description { get; set; }
        public string Comments { get; set; }
        public string ClassName { get; set; } = "";
        public DateTime ExpireDate { get; set; }
        // The type under its other name, for the popup's path "IncidentEventType.Incident"; declared first, so that the
        // store takes Incident and IncidentType for the one column "IncidentType".
        public IncidentType Incident { get { return Ref<IncidentType>("IncidentType"); } }
        public IncidentType IncidentType { get { return Ref<IncidentType>("IncidentType"); } }

        IIncidentType IIncidentEventType.IncidentType
        {
            get { return IncidentType; }
            set { SetRef("IncidentType", value); }
        }

        protected override string[] IDProperties { get { return new[] { "IncidentType", "EventCode" }; } }
    }

    public class IncidentEventTypeCollection : ComponentCollection<IncidentEventType>, IIncidentEventTypeCollection
    {
        public int IncidentType { set { SetFilter("IncidentType", value); } }
    }
}
