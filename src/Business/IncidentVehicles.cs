using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Incident
{
    // A vehicle involved in an incident (Incident.VehiclesIncKey).
    public class IncidentVehicles : Component, IIncidentVehicles
    {
        public int IncidentVehiclesKey { get; set; }
        public int Occupants { get; set; }
        public string RegistrationType { get; set; }
        public string RegistrationNumber { get; set; }
        public string RegistrationState { get; set; }
        public DateTime RegistrationExpireDate { get; set; }
        public string Comments { get; set; }
        public Incident Incident { get { return Ref<Incident>("Incident"); } }
        public Vehicle VINNumber { get { return Ref<Vehicle>("VINNumber"); } }

        // The VIN typed on the vehicles grid (VINNumber.Code) points the row at that vehicle, recorded on first use.
        protected override Result Validate()
        {
            string vin = VINNumber.Code;
            if (string.IsNullOrEmpty(vin)) return Result.Success;
            Vehicle vehicle = new Vehicle { Code = vin };
            Result res = vehicle.LoadByID();
            if (res.IsNoDataFound) res = vehicle.Add();
            if (res.IsSuccess) SetRef("VINNumber", vehicle);
            return res;
        }
    }

    public class IncidentVehiclesCollection : ComponentCollection<IncidentVehicles>, IIncidentVehiclesCollection { }

    // A vehicle, known by its VIN (Code); no stand-in module keeps vehicles, so the module keeps the ones it meets.
    public class Vehicle : IncidentComponent
    {
        public int VehicleKey { get; set; }
        public string Code { get; set; }
        protected override string[] IDProperties { get { return new[] { "Code" }; } }
    }
}
