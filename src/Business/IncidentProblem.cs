using Welririx.Core.Business;

namespace Welririx.Incident
{
    // A problem code an incident is reported under (table IncidentProblem).
    public class IncidentProblem : IncidentComponent, IIncidentProblem
    {
        public int IncidentProblemKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        protected override string[] IDProperties { get { return new[] { "Code" }; } }
    }

    // A status code of an incident (table IncidentStatus).
    public class IncidentStatus : IncidentComponent, IIncidentStatus
    {
        public int IncidentStatusKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        protected override string[] IDProperties { get { return new[] { "Code" }; } }
    }
}
