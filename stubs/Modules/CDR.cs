// Stand-in for the suite's Community Development module (Welririx.CDR): applications and their links to incidents
// (ApplicationIncidentLink), as business objects on the stand-in base with seed rows.
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Business;

namespace Welririx.CDR
{
    public interface IApplication : Welririx.Core.Business.IComponent
    {
        int ApplicationKey { get; set; }
        string ApplicationNumber { get; }
    }
    public interface IApplicationIncidentLink : Welririx.Core.Business.IComponent
    {
        IApplication Application { get; }
        int ApplIncidentKey { get; set; }
        Welririx.Incident.IIncident Incident { get; }
        bool LinkExists(int incidentKey, int applicationKey);
    }
    public interface IApplicationIncidentLinkCollection : Welririx.Core.Business.IComponentCollection
    {
        int Incident { set; }
    }

    public class Application : Component, IApplication
    {
        public int ApplicationKey { get; set; }
        public string ApplicationNumber { get; set; }
        public string Description { get; set; }
        protected override string[] IDProperties { get { return new[] { "ApplicationNumber" }; } }
    }

    // An application linked to an incident; one link per pair.
    public class ApplicationIncidentLink : Component, IApplicationIncidentLink
    {
        protected override string KeyProperty { get { return "ApplIncidentKey"; } }
        protected override string[] IDProperties { get { return new[] { "Incident", "Application" }; } }
        public int ApplIncidentKey { get; set; }
        public Application Application { get { return Ref<Application>("Application"); } }
        public Welririx.Incident.IIncident Incident { get { return (Welririx.Incident.IIncident)Ref("Incident", "Welririx.Incident.Incident"); } }
        IApplication IApplicationIncidentLink.Application { get { return Application; } }

        public bool LinkExists(int incidentKey, int applicationKey)
        {
            var links = new ApplicationIncidentLinkCollection();
            links.Incident = incidentKey;
            links.Application = applicationKey;
            links.Load();
            return links.Count > 0;
        }
    }

    public class ApplicationIncidentLinkCollection : ComponentCollection<ApplicationIncidentLink>, IApplicationIncidentLinkCollection
    {
        public int Incident { set { SetFilter("Incident", value); } }
        public int Application { set { SetFilter("Application", value); } }
    }
}
