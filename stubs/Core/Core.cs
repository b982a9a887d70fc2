using System;
using System.Collections;
using System.Data;

namespace Welririx.Core
{
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Core.Security;
    public class AgencyPageExtension
    {
        public string AppletMoniker { get { throw new NotImplementedException(); } }
        public IComponent ParentComponent { set { throw new NotImplementedException(); } }
        public string Title { get { throw new NotImplementedException(); } }
    }
    public class AgencyPageExtensionColl : IEnumerable
    {
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
        public ArrayList List { get { throw new NotImplementedException(); } }
    }
    public static class Converter
    {
        public static int CastToInt(object value) { throw new NotImplementedException(); }
        public static string CastToString(object value) { throw new NotImplementedException(); }
    }
    public interface IEventHandler : IComponent
    {
        string HandlerDisplayName { get; set; }
        int HandlerKey { get; set; }
    }
    public interface IWelririxEvent : IComponent
    {
        IComponentCollection AssociatedEvents { get; }
        string BusinessObjectName { set; }
        string Name { set; }
        string ProductFamilyName { set; }
    }
    public static class Moniker
    {
        public static string GetCompName(string moniker) { throw new NotImplementedException(); }
        public static string GetFamilyName(string moniker) { throw new NotImplementedException(); }
    }
    public class Result
    {
        public int Code { get { throw new NotImplementedException(); } }
        public string Description { get { throw new NotImplementedException(); } }
        public bool HasFailed { get { throw new NotImplementedException(); } }
        public bool IsNoDataFound { get { throw new NotImplementedException(); } }
        public bool IsSuccess { get { throw new NotImplementedException(); } }
        public static Result NoDataFound;
        public static Result operator +(Result a, Result b) { throw new NotImplementedException(); }
        public Result(int code, ResultSeverity severity, Exception ex) { throw new NotImplementedException(); }
        public Result(int code, ResultSeverity severity, string message) { throw new NotImplementedException(); }
        public Result(object source, int code, ResultSeverity severity, string message, Exception ex) { throw new NotImplementedException(); }
        public ResultSeverity Severity { get { throw new NotImplementedException(); } }
        public static Result Success;
    }
    public enum ResultSeverity { Abort, Error, Fatal, Information, Success, Warning }
    public static class ServerApplication
    {
        public static DateTime GetDateNow() { throw new NotImplementedException(); }
        public static Result GetPageExtension(string className, ref AgencyPageExtension extension) { throw new NotImplementedException(); }
        public static Result GetPageExtensionCollection(ArrayList classNames, out AgencyPageExtensionColl extensions) { throw new NotImplementedException(); }
        public static SchemaLoader GetSchemaLoader(IProvider provider) { throw new NotImplementedException(); }
        public static Result InvokeSpecificEvent(int handlerKey, IUserInfo user, ref object returnValue, object[] parameters) { throw new NotImplementedException(); }
        public static IComponent NewComponent(string className, object parent, IUserInfo user) { throw new NotImplementedException(); }
        public static SysConfigInfo SysConfig { get { throw new NotImplementedException(); } }
    }
    public class SqlBuilder
    {
        public void AddOrderBy(string family, string column) { throw new NotImplementedException(); }
        public void AddSelectColumn(string family, string column) { throw new NotImplementedException(); }
        public void AddTableToQuery(string family, string table) { throw new NotImplementedException(); }
        public Result ExecuteSql(out DataSet ds) { throw new NotImplementedException(); }
        public void InitializeQuery() { throw new NotImplementedException(); }
        public void SetAllWhereOperatives(DBOperativeCollection ops) { throw new NotImplementedException(); }
        public SqlBuilder(IProvider provider) { throw new NotImplementedException(); }
    }
    public class SysConfigInfo
    {
        public string ApplicationPath { get { throw new NotImplementedException(); } }
    }
    public static class Utilities
    {
        public static string UrlCombine(params string[] parts) { throw new NotImplementedException(); }
    }
    public static class XmlUtils
    {
        public static Result LoadXMLDomFromFile(string fileName, ref System.Xml.XmlDocument doc) { throw new NotImplementedException(); }
    }
}
