/*
 * Records one person in an incident, covering identity, licence, seat and injury, as plain fields.
 * The owning incident is a named reference that IIncidentPersons exposes read-only.
 */
using System;
using Welririx.Core.Business;

namespace Welririx.Incident
{
    // A person involved in an incident (Incident.PersonIncKey).
    public class IncidentPersons : Component, IIncidentPersons
    {
        public int IncidentPersonsKey { get; set; }
        public string EmployeeID { get; set; }
        public string PersonID { get; set; }
        /// <summary>
        /// VINNumber is plain text here, unlike the Vehicle reference of the same name on
        /// IncidentVehicles.
        /// </summary>
        public string VINNumber { get; set; }
        public string Name { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string Gender { get; set; }
        public string Insurance { get; set; }
        public string Status { get; set; }
        public string SeatPosition { get; set; }
        public string InjuryType { get; set; }
        public string LicenseType { get; set; }
        public string LicenseNumber { get; set; }
        public string LicenseState { get; set; }
        public DateTime LicenseExpireDate { get; set; }
        public string Comments { get; set; }
        public Incident Incident { get { return Ref<Incident>("Incident"); } }
        IIncident IIncidentPersons.Incident { get { return Incident; } }
    }

    /// <summary>
    /// It is filled through Incident.PersonIncKey, whose children point back through "Incident".
    /// </summary>
    public class IncidentPersonsCollection : ComponentCollection<IncidentPersons>, IIncidentPersonsCollection { }
}
