/*
 * Defines a task template for an incident type, which can be found by its type and task code or
 * listed per type through the collection's filter.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Incident
{
    // A task an incident of the type may carry; its code is used once per type.
    public class IncidentTask : IncidentComponent, IIncidentTask
    {
        public int IncidentTaskKey { get; set; }
        public string TaskCode { get; set; }
        public string TaskDescription { get; set; }
        public string Comments { get; set; }
        public DateTime ExpireDate { get; set; }
        /// <summary>
        /// The standard completion time is split into days, hours and minutes, and the interface
        /// can only read them.
        /// </summary>
        public int StdCompletionDays { get; set; }
        public int StdCompletionHours { get; set; }
        public int StdCompletionMinutes { get; set; }
        public IncidentType IncidentType { get { return Ref<IncidentType>("IncidentType"); } }
        IIncidentType IIncidentTask.IncidentType
        {
            get { return IncidentType; }
            set { SetRef("IncidentType", value); }
        }

        /// <summary>
        /// IncidentType is not a string, so only a set TaskCode makes Load search by ID; that ID
        /// pairs the type with the code.
        /// </summary>
        protected override string[] IDProperties { get { return new[] { "IncidentType", "TaskCode" }; } }
    }

    public class IncidentTaskCollection : ComponentCollection<IncidentTask>, IIncidentTaskCollection
    {
        public int IncidentType { set { SetFilter("IncidentType", value); } }
    }
}
