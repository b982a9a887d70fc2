using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.Incident
{
    // A task on an incident (Incident.IncidentTasks), copied from a task of its type; a task code is used once per
    // incident. It is done when it has a CompletedDate.
    public class IncidentTaskInfo : IncidentComponent, IIncidentTaskInfo
    {
        public int IncidentTaskInfoKey { get; set; }
        public string TaskCode { get; set; }
        public string TaskDescription { get; set; }
        public string Comments { get; set; }
        public int StandardCompletionDays { get; set; }
        public int StandardCompletionHours { get; set; }
        public int StandardCompletionMinutes { get; set; }
        public DateTime CompletedDate { get; set; }
        public Incident Incident { get { return Ref<Incident>("Incident"); } }
        public Employee CompletedBy { get { return Ref<Employee>("CompletedBy"); } }

        IEmployee IIncidentTaskInfo.CompletedBy { get { return CompletedBy; } }
        IIncident IIncidentTaskInfo.Incident
        {
            get { return Incident; }
            set { SetRef("Incident", value); }
        }

        protected override string[] IDProperties { get { return new[] { "Incident", "TaskCode" }; } }

        // Marks the task done by the employee on the date, unless it is done already.
        internal Result Complete(Employee employee, DateTime date)
        {
            if (CompletedDate != DateTime.MinValue) return Result.Success;
            SetRef("CompletedBy", employee);
            CompletedDate = date;
            return Update();
        }
    }

    public class IncidentTaskInfoCollection : ComponentCollection<IncidentTaskInfo>, IIncidentTaskInfoCollection
    {
        public int Incident { set { SetFilter("Incident", value); } }

        // Marks the open tasks of this collection done by the employee on the date, all or none; tasks already
        // done keep who and when. Fails, saving nothing, when no employee has that ID.
        public Result CompleteIncidentTasks(string completedByEmployeeId, DateTime completedDate)
        {
            Employee employee = new Employee { EmployeeID = completedByEmployeeId };
            Result res = employee.LoadByID();
            if (!res.IsSuccess || res.IsNoDataFound)
                return Result.Error("No employee has the ID " + completedByEmployeeId + ".");
            return Transaction.Run(this, "CompleteIncidentTasks", () =>
            {
                res = Result.Success;
                foreach (IncidentTaskInfo task in this)
                    if (res.IsSuccess) res = task.Complete(employee, completedDate);
                return res;
            });
        }
    }
}
