// Stand-in for the suite's Customer Service module (Welririx.CRM): service requests and their links to incidents
// (IncidentServiceRequest), as business objects on the stand-in base with seed rows.
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Business;

namespace Welririx.CRM
{
    public interface IIncidentServiceRequest : Welririx.Core.Business.IComponent
    {
        Welririx.Incident.IIncident Incident { get; }
        int IncidentSRKey { get; set; }
        bool LinkExists(int incidentKey, int serviceRequestNumber);
        IServiceRequest ServiceRequest { get; }
    }
    public interface IIncidentServiceRequestCollection : Welririx.Core.Business.IComponentCollection
    {
        int Incident { set; }
    }
    public interface IServiceRequest : Welririx.Core.Business.IComponent
    {
        Welririx.Property.IAddress Address { get; }
        string Comments { get; }
        string Location { get; }
        int ServiceRequestNumber { get; set; }
    }
    public interface IServiceRequestCollection : Welririx.Core.Business.IComponentCollection { }

    public class ServiceRequest : Component, IServiceRequest
    {
        protected override string KeyProperty { get { return "ServiceRequestNumber"; } }
        public int ServiceRequestNumber { get; set; }
        public string Description { get; set; }
        public string Comments { get; set; }
        public string Location { get; set; }
        public string CallerName { get; set; }
        public DateTime RequestDate { get; set; }
        public Welririx.Property.Address Address { get { return Ref<Welririx.Property.Address>("Address"); } }
        Welririx.Property.IAddress IServiceRequest.Address { get { return Address; } }
    }

    public class ServiceRequestCollection : ComponentCollection<ServiceRequest>, IServiceRequestCollection { }

    // A service request linked to an incident; one link per pair.
    public class IncidentServiceRequest : Component, IIncidentServiceRequest
    {
        protected override string KeyProperty { get { return "IncidentSRKey"; } }
        protected override string[] IDProperties { get { return new[] { "Incident", "ServiceRequest" }; } }
        public int IncidentSRKey { get; set; }
        public Welririx.Incident.IIncident Incident { get { return (Welririx.Incident.IIncident)Ref("Incident", "Welririx.Incident.Incident"); } }
        public ServiceRequest ServiceRequest { get { return Ref<ServiceRequest>("ServiceRequest"); } }
        IServiceRequest IIncidentServiceRequest.ServiceRequest { get { return ServiceRequest; } }

        public bool LinkExists(int incidentKey, int serviceRequestNumber)
        {
            var links = new IncidentServiceRequestCollection();
            links.Incident = incidentKey;
            links.ServiceRequest = serviceRequestNumber;
            links.Load();
            return links.Count > 0;
        }
    }

    public class IncidentServiceRequestCollection : ComponentCollection<IncidentServiceRequest>, IIncidentServiceRequestCollection
    {
        public int Incident { set { SetFilter("Incident", value); } }
        public int ServiceRequest { set { SetFilter("ServiceRequest", value); } }
    }
}
