/*
 * Holds one incident row and reaches its code tables, place records and linked incident through
 * named references. Its events, assets, persons, vehicles and tasks come through child collections
 * keyed on "Incident". Load pulls the type, problem and status rows after the incident itself, and
 * Validate checks that any code typed in matches a stored row. Add and Update stamp the current
 * employee and time before saving. LinkIncident checks every key first and only then opens a
 * transaction that repoints and updates each incident.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;

namespace Welririx.Incident
{
    // An incident: its type, problem and status, where and when it happened, the conditions, and its events,
    // assets, persons, vehicles and tasks (child collections, saved with it when ProcessCollectionsRecursively).
    // IncidentLink holds the incident it is linked to (1: none).
    public class Incident : Component, IIncident
    {
        public int IncidentKey { get; set; }
        public DateTime IncidentDateTime { get; set; }
        public string Source { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string Comments { get; set; }
        public double XCoordinate { get; set; }
        public double YCoordinate { get; set; }
        public double ZCoordinate { get; set; }
        public string WeatherCondition { get; set; }
        public string LightCondition { get; set; }
        public string Temperature { get; set; }
        public string TemperatureCode { get; set; }
        public string SurfaceCondition { get; set; }
        public string SurfaceCharacter { get; set; }
        public string TrafficLane { get; set; }
        public string LaneClosure { get; set; }
        public DateTime LaneCloseDate { get; set; }
        public DateTime LaneOpenDate { get; set; }
        public bool AssetFailure { get; set; }
        public int VehicleCount { get; set; }
        public int PersonCount { get; set; }
        public int InjuryCount { get; set; }
        public int FatalityCount { get; set; }
        /// <summary>
        /// Add sets CreatedBy and CreationDate, and Update sets the two modified fields, so values
        /// that callers set here are overwritten.
        /// </summary>
        public string CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string LastModifiedBy { get; set; }
        public DateTime LastModifiedDateTime { get; set; }

        /// <summary>
        /// Each reference is fetched by its column name through Ref; IncidentLink is the only one
        /// that IIncident leaves out.
        /// </summary>
        public IncidentType IncidentType { get { return Ref<IncidentType>("IncidentType"); } }
        public IncidentProblem Problem { get { return Ref<IncidentProblem>("Problem"); } }
        public IncidentStatus Status { get { return Ref<IncidentStatus>("Status"); } }
        public Address Address { get { return Ref<Address>("Address"); } }
        public Parcel ParcelKey { get { return Ref<Parcel>("ParcelKey"); } }
        public PropertyInformation PropertyKey { get { return Ref<PropertyInformation>("PropertyKey"); } }
        public Incident IncidentLink { get { return Ref<Incident>("IncidentLink"); } }

        public IncidentEventCollection EventIncKey { get { return Children<IncidentEventCollection>("Incident"); } }
        public IncidentAssetCollection IncidentsIncAsset { get { return Children<IncidentAssetCollection>("Incident"); } }
        public IncidentPersonsCollection PersonIncKey { get { return Children<IncidentPersonsCollection>("Incident"); } }
        public IncidentVehiclesCollection VehiclesIncKey { get { return Children<IncidentVehiclesCollection>("Incident"); } }
        public IncidentTaskInfoCollection IncidentTasks { get { return Children<IncidentTaskInfoCollection>("Incident"); } }

        IIncidentType IIncident.IncidentType { get { return IncidentType; } }
        IIncidentProblem IIncident.Problem { get { return Problem; } }
        IIncidentStatus IIncident.Status { get { return Status; } }
        IAddress IIncident.Address { get { return Address; } }
        IParcel IIncident.ParcelKey { get { return ParcelKey; } }
        IPropertyInformation IIncident.PropertyKey { get { return PropertyKey; } }
        IIncidentEventCollection IIncident.EventIncKey { get { return EventIncKey; } }
        IIncidentAssetCollection IIncident.IncidentsIncAsset { get { return IncidentsIncAsset; } }
        IIncidentPersonsCollection IIncident.PersonIncKey { get { return PersonIncKey; } }
        IIncidentVehiclesCollection IIncident.VehiclesIncKey { get { return VehiclesIncKey; } }
        IIncidentTaskInfoCollection IIncident.IncidentTasks { get { return IncidentTasks; } }

        // Load brings the code tables with the row (type, problem, status), also when AutoLoad is off.
        public override Result Load()
        {
            Result res = base.Load();
            // The code tables are loaded by key only when the incident row was found, and the
            // result returned is the incident's own, not theirs.
            if (res.IsSuccess && !res.IsNoDataFound) { IncidentType.LoadByKey(); Problem.LoadByKey(); Status.LoadByKey(); }
            return res;
        }

        // A type, problem or status given by its code (the create pages' boxes) is the stored one of that code.
        protected override Result Validate()
        {
            // The three results are joined with +, and C# evaluates every operand, so all three
            // codes are checked even when the first is missing.
            return ByCode(IncidentType, IncidentType.IncidentCode, "incident type") + ByCode(Problem, Problem.Code, "problem")
                + ByCode(Status, Status.Code, "status");
        }

        static Result ByCode(IncidentComponent row, string code, string what)
        {
            // An empty code has nothing to check, so it passes.
            if (string.IsNullOrEmpty(code)) return Result.Success;
            // IncidentComponent.Load searches by ID text when that text is set, rather than by
            // key.
            Result res = row.Load();
            // Only a no-data result becomes this error; for example, an unstored problem code X9
            // gives "There is no problem X9.". Any other result is passed back unchanged.
            return res.IsNoDataFound ? new Result(-1, ResultSeverity.Error, "There is no " + what + " " + code + ".") : res;
        }

        public override Result Add()
        {
            // The stamp uses local time, and every insert records the employee, which is "" when
            // there is none.
            CreatedBy = CurrentEmployeeId();
            CreationDate = DateTime.Now;
            return base.Add();
        }

        public override Result Update()
        {
            // Every update is restamped, including the ones LinkIncident makes on other incidents.
            LastModifiedBy = CurrentEmployeeId();
            LastModifiedDateTime = DateTime.Now;
            return base.Update();
        }

        string CurrentEmployeeId()
        {
            return UserInfo != null && UserInfo.Employee != null ? UserInfo.Employee.EmployeeID : "";
        }

        // Links the incidents of incidentKeys to the incident whose key is action, or unlinks them when action is 1
        // (the viewer passes its own incident, or 1 to remove a link). Linking an incident to itself, or an incident
        // that does not exist, saves nothing and says why in message.
        public Result LinkIncident(ArrayList incidentKeys, int action, ref string message)
        {
            // Targets are gathered first, so nothing is saved until every key has passed.
            List<Incident> incidents = new List<Incident>();
            foreach (object key in incidentKeys)
            {
                int incidentKey = Converter.CastToInt(key);
                // The current incident is reused as it is in memory, so its unsaved edits are
                // saved along with the link; other keys are loaded fresh.
                Incident incident = incidentKey == IncidentKey ? this : Find(incidentKey);
                // The first key that fails ends the loop with Success and a message, so callers
                // must read message to tell a refusal from a save. For example, keys {12, 20} with
                // action 20 stop at 20.
                if (incidentKey == action)
                    message = "An incident cannot be linked to itself.";
                else if (incident == null)
                    message = "Incident " + incidentKey + " does not exist.";
                else
                {
                    incidents.Add(incident);
                    continue;
                }
                return Result.Success;
            }
            // Only a target above 1 that is not this incident is looked up; 1, which unlinks,
            // skips the lookup.
            if (action > 1 && action != IncidentKey && Find(action) == null)
            {
                message = "Incident " + action + " does not exist.";
                return Result.Success;
            }
            // Transaction.Run commits when every update succeeds and rolls back otherwise.
            return Transaction.Run(this, "LinkIncident", () =>
            {
                Result res = Result.Success;
                foreach (Incident incident in incidents)
                {
                    // The link key is set on every gathered incident, but after an update fails
                    // the rest are not saved and the rollback undoes the earlier ones. For
                    // example, keys {12, 15} with action 20 point both at 20.
                    incident.IncidentLink.IncidentKey = action;
                    if (res.IsSuccess) res = incident.Update();
                }
                return res;
            });
        }

        static Incident Find(int key)
        {
            // The incident is built from the key alone and loaded with LoadByKey, so its code
            // tables are not fetched as Load would fetch them. It is null when the load fails or
            // finds no row.
            Incident incident = new Incident { IncidentKey = key };
            Result res = incident.LoadByKey();
            return res.IsSuccess && !res.IsNoDataFound ? incident : null;
        }
    }

    public class IncidentCollection : ComponentCollection<Incident>, IIncidentCollection
    {
        public int IncidentLink { set { SetFilter("IncidentLink", value); } }
        public int IncidentType { set { SetFilter("IncidentType", value); } }
    }
}
