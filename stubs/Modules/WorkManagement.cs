// Stand-in for the suite's Work Management module (Welririx.WorkManagement): work orders, which an incident can be
// linked to (WorkOrder.Incident), as business objects on the stand-in base with seed rows (table WorkOrder).
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Business;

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

    public class WorkOrder : Component, IWorkOrder
    {
        protected override string KeyProperty { get { return "WorkOrderNumber"; } }
        public int WorkOrderNumber { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public DateTime CreationDate { get; set; }
        // The linked incident (1: none); the module's Incident class is named by its moniker.
        public Welririx.Incident.IIncident Incident { get { return (Welririx.Incident.IIncident)Ref("Incident", "Welririx.Incident.Incident"); } }
    }

    public class WorkOrderCollection : ComponentCollection<WorkOrder>, IWorkOrderCollection
    {
        public int Incident { set { SetFilter("Incident", value); } }
    }
}
