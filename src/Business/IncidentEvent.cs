/*
 * Resolves an event type that was given only by its code to the type with that code under the
 * event's incident's own incident type, and fails validation when there is none. The collection
 * narrows its load to the events of one incident key.
 */
using Welririx.Core;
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

        // An event type given by its code (the event page's box) must be one of the incident's type.
        protected override Result Validate()
        {
            // An empty code means no code was typed, so the event keeps whatever type reference it
            // already holds.
            string code = EventType.EventCode;
            if (string.IsNullOrEmpty(code)) return Result.Success;
            // The lookup goes by both parts of the event type's ID, incident type and code, so a
            // type with the same code under another incident type does not match.
            IncidentEventType type = new IncidentEventType { EventCode = code };
            ((IIncidentEventType)type).IncidentType = Incident.IncidentType;
            Result found = type.LoadByID();
            if (found.HasFailed)
                return found;
            // A match repoints the reference at the found row, so the saved event holds that
            // type's key.
            if (!found.IsNoDataFound)
            {
                SetRef("EventType", type);
                return Result.Success;
            }
            // No matching row (NoDataFound) means the code is not defined for this incident type,
            // and the event is refused.
            return new Result(-1, ResultSeverity.Error, "Event type " + code + " is not one of incident type " + Incident.IncidentType.IncidentCode + ".");
        }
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
