/*
 * Declares the contracts that the module's objects are used through, each component paired with a
 * collection whose write-only int properties select rows. Many properties are narrowed to get-only
 * or set-only even where the class has both accessors.
 */
using System;
using System.Collections;
using System.Data;

namespace Welririx.Incident
{
    using Welririx.Core;
    using Welririx.Core.Business;
    /// <summary>
    /// Callers can read the references and child collections, but Comments, Location and the X and
    /// Y coordinates can only be set. LaneCloseDate and the modified stamps can only be read.
    /// </summary>
    public interface IIncident : IComponent
    {
        Welririx.Property.IAddress Address { get; }
        string Comments { set; }
        IIncidentEventCollection EventIncKey { get; }
        int IncidentKey { get; set; }
        IIncidentAssetCollection IncidentsIncAsset { get; }
        DateTime IncidentDateTime { get; set; }
        IIncidentTaskInfoCollection IncidentTasks { get; }
        IIncidentType IncidentType { get; }
        DateTime LaneCloseDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDateTime { get; }
        /// <summary>
        /// A refusal still returns success with the reason in message, so callers check message as
        /// well.
        /// </summary>
        Result LinkIncident(System.Collections.ArrayList incidentKeys, int action, ref string message);
        string Location { set; }
        Welririx.Property.IParcel ParcelKey { get; }
        IIncidentPersonsCollection PersonIncKey { get; }
        IIncidentProblem Problem { get; }
        Welririx.Property.IPropertyInformation PropertyKey { get; }
        IIncidentStatus Status { get; }
        IIncidentVehiclesCollection VehiclesIncKey { get; }
        double XCoordinate { set; }
        double YCoordinate { set; }
    }
    public interface IIncidentAsset : IComponent
    {
        Welririx.AssetManagement.IBaseAsset Asset { get; }
        Welririx.AssetManagement.IAssetType AssetType { set; }
        /// <summary>
        /// The incident can be set here, unlike on IIncidentPersons, where it is get-only.
        /// </summary>
        IIncident Incident { get; set; }
        int IncidentAssetKey { get; set; }
    }
    public interface IIncidentAssetCollection : IComponentCollection { }
    public interface IIncidentCategory : IComponent
    {
        string CategoryName { get; set; }
        int IncidentCategoryKey { get; set; }
        /// <summary>
        /// Categories nest, each one naming a parent category, and the collection takes that parent
        /// as an int.
        /// </summary>
        IIncidentCategory ParentCategory { get; }
    }
    public interface IIncidentCategoryCollection : IComponentCollection
    {
        int ParentCategory { set; }
    }
    public interface IIncidentCollection : IComponentCollection
    {
        /// <summary>
        /// Only the link selector is exposed here; the class's IncidentType selector is not part of
        /// it.
        /// </summary>
        int IncidentLink { set; }
    }
    public interface IIncidentConstraint : IComponent
    {
        string CreateOption { get; set; }
        string EditOption { get; set; }
        /// <summary>
        /// The key is get-only here; the class is identified by its type and workflow item.
        /// </summary>
        int IncidentConstraintKey { get; }
        IIncidentType IncidentType { get; set; }
        string WorkFlowItem { get; set; }
    }
    public interface IIncidentConstraintCollection : IComponentCollection
    {
        int IncidentType { set; }
    }
    public interface IIncidentDetailType : IComponent
    {
        Welririx.Core.IEventHandler AddOnConditionFormula { get; }
        string AlwaysShown { get; set; }
        string ClassName { get; set; }
        string Description { get; }
        DateTime EffectiveDate { get; }
        DateTime ExpireDate { get; }
        int IncidentDetailTypeKey { get; set; }
        IIncidentType IncidentType { get; set; }
    }
    public interface IIncidentDetailTypeCollection : IComponentCollection
    {
        int IncidentType { set; }
    }
    public interface IIncidentEvent : IComponent
    {
        string Description { set; }
        /// <summary>
        /// EventID can only be set, while IncidentEventKey can be read and set.
        /// </summary>
        int EventID { set; }
        IIncidentEventType EventType { get; }
        IIncident Incident { get; set; }
        int IncidentEventKey { get; set; }
    }
    public interface IIncidentEventCollection : IComponentCollection
    {
        int Incident { set; }
    }
    public interface IIncidentEventType : IComponent
    {
        string ClassName { get; set; }
        string Comments { set; }
        string Description { get; set; }
        string EventCode { get; set; }
        DateTime ExpireDate { set; }
        int IncidentEventTypeKey { get; set; }
        IIncidentType IncidentType { get; set; }
    }
    public interface IIncidentEventTypeCollection : IComponentCollection
    {
        int IncidentType { set; }
    }
    public interface IIncidentPersons : IComponent
    {
        IIncident Incident { get; }
        int IncidentPersonsKey { get; set; }
    }
    public interface IIncidentPersonsCollection : IComponentCollection { }
    public interface IIncidentProblem : IComponent
    {
        string Code { get; set; }
        string Description { get; }
    }
    public interface IIncidentStatus : IComponent
    {
        /// <summary>
        /// Only the status code is exposed, and it is read-only.
        /// </summary>
        string Code { get; }
    }
    public interface IIncidentTask : IComponent
    {
        string Comments { get; set; }
        DateTime ExpireDate { set; }
        int IncidentTaskKey { get; set; }
        IIncidentType IncidentType { get; set; }
        /// <summary>
        /// These are read-only on the type's task, and IIncidentTaskInfo writes its own Standard…
        /// counterparts.
        /// </summary>
        int StdCompletionDays { get; }
        int StdCompletionHours { get; }
        int StdCompletionMinutes { get; }
        string TaskCode { get; set; }
        string TaskDescription { get; set; }
    }
    public interface IIncidentTaskCollection : IComponentCollection
    {
        int IncidentType { set; }
    }
    public interface IIncidentTaskInfo : IComponent
    {
        string Comments { set; }
        Welririx.Resources.IEmployee CompletedBy { get; }
        /// <summary>
        /// CompletedDate can be set directly; CompleteIncidentTasks skips any task whose date is
        /// already set.
        /// </summary>
        DateTime CompletedDate { get; set; }
        IIncident Incident { get; set; }
        int IncidentTaskInfoKey { get; set; }
        int StandardCompletionDays { set; }
        int StandardCompletionHours { set; }
        int StandardCompletionMinutes { set; }
        string TaskCode { get; set; }
        string TaskDescription { set; }
    }
    public interface IIncidentTaskInfoCollection : IComponentCollection
    {
        /// <summary>
        /// It acts only on the tasks the collection holds when it is called.
        /// </summary>
        Result CompleteIncidentTasks(string completedByEmployeeId, DateTime completedDate);
        int Incident { set; }
    }
    public interface IIncidentType : IComponent
    {
        IIncidentCategory Category { get; }
        string Comments { get; set; }
        string Description { get; }
        DateTime ExpireDate { get; set; }
        string IncidentCode { get; set; }
        int IncidentTypeKey { get; set; }
        IIncidentDetailTypeCollection IncidentTypesDtlFK { get; }
    }
    public interface IIncidentTypeCollection : IComponentCollection
    {
        int Category { set; }
        /// <summary>
        /// The type collection can select by key and by category, and it also has a keyword load
        /// and a typed indexer.
        /// </summary>
        int IncidentTypeKey { set; }
        Result LoadByKeyWord(string keyWord);
        IIncidentType this[int index] { get; }
    }
    /// <summary>
    /// Vehicle rows expose nothing beyond IComponent through this interface.
    /// </summary>
    public interface IIncidentVehicles : IComponent { }
    public interface IIncidentVehiclesCollection : IComponentCollection { }
}
