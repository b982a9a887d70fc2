using System;
using System.Collections;
using System.Data;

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
}
