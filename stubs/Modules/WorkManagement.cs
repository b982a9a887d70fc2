using System;
using System.Collections;
using System.Data;

namespace Welririx.WorkManagement
{
    public interface IWorkOrder : Welririx.Core.Business.IComponent
    {
        Welririx.Incident.IIncident Incident { get; }
        int WorkOrderNumber { set; }
    }
    public interface IWorkOrderCollection : Welririx.Core.Business.IComponentCollection
    {
        int Incident { set; }
    }
}
