using Welririx.Core.Business;

namespace Welririx.Incident
{
    // An event recorded on an incident (Incident.EventIncKey).
    public class IncidentEvent : Component, IIncidentEvent
    {
        public int IncidentEventKey { get; set; }
        public int EventID { get; set; }
        public string Description { get; set; }
        public IncidentEventType EventType { get { return Ref<IncidentEventType>("EventType"); } }
        public Incident Incident { get { return Ref<Incident>("Incident"); } }
        IIncidentEventType IIncidentEvent.EventType { get { return EventType; } }
        IIncident IIncidentEvent.Incident
        {
            get { return Incident; }
            set { SetRef("Incident", value); }
        }
    }

    public class IncidentEventCollection : ComponentCollection<IncidentEvent>, IIncidentEventCollection
    {
        public int Incident { set { SetFilter("Incident", value); } }
    }
}
