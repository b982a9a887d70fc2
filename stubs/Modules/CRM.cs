using System;
using System.Collections;
using System.Data;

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
}
