// Stand-in for the suite's core framework (Welririx.Core): results, conversions, monikers, the server application
// (component factory, configuration), path utilities and SqlBuilder (a path query over the store, see Data.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Welririx.Core
{
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Core.Security;
    // Page extensions (AgencyPageExtension, AgencyPageExtensionColl): UI/PageExtensions.cs; condition formulas: Events.cs.
    // Tolerant conversions: null, DBNull and unparsable text give 0 / "".
    public static class Converter
    {
        public static int CastToInt(object value)
        {
            if (value == null || value is DBNull) return 0;
            if (value is int) return (int)value;
            if (value is IComponent) return CastToInt(((IComponent)value).PrimaryKey);
            if (value is bool) return (bool)value ? 1 : 0;
            string s = value as string;
            if (s != null)
            {
                s = s.Trim();
                int i;
                if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                double d;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d >= int.MinValue && d <= int.MaxValue) return (int)d;
                return 0;
            }
            try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return 0; }
        }
        public static string CastToString(object value)
        {
            if (value == null || value is DBNull) return "";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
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
    // A moniker is a full class name, "Welririx.<Family>.[…].<Component>".
    public static class Moniker
    {
        public static string GetCompName(string moniker)
        {
            if (string.IsNullOrEmpty(moniker)) return "";
            int dot = moniker.LastIndexOf('.');
            return dot < 0 ? moniker : moniker.Substring(dot + 1);
        }
        public static string GetFamilyName(string moniker)
        {
            if (string.IsNullOrEmpty(moniker)) return "";
            string[] parts = moniker.Split('.');
            if (parts.Length >= 3 && parts[0] == "Welririx") return parts[1];
            return parts.Length >= 2 ? parts[parts.Length - 2] : "";
        }
    }
    // The outcome of an operation. Success, Information and Warning count as success; Error, Abort and Fatal as failure.
    // a + b gives the operand of the worse severity (a when equal), so the first failure's description is kept.
    public class Result
    {
        int code;
        ResultSeverity severity;
        string description;

        public int Code { get { return code; } }
        public string Description { get { return description; } }
        public bool HasFailed { get { return !IsSuccess; } }
        public bool IsNoDataFound { get { return code == NoDataFoundCode; } }
        public bool IsSuccess { get { return severity == ResultSeverity.Success || severity == ResultSeverity.Information || severity == ResultSeverity.Warning; } }
        public const int NoDataFoundCode = 100;
        public static Result NoDataFound = new Result(NoDataFoundCode, ResultSeverity.Information, "No data found.");
        public static Result operator +(Result a, Result b)
        {
            if (a == null) return b;
            if (b == null) return a;
            return Rank(b.severity) > Rank(a.severity) ? b : a;
        }
        public Result(int code, ResultSeverity severity, Exception ex) : this(null, code, severity, ex == null ? "" : ex.Message, ex) { }
        public Result(int code, ResultSeverity severity, string message) : this(null, code, severity, message, null) { }
        public Result(object source, int code, ResultSeverity severity, string message, Exception ex)
        {
            this.code = code;
            this.severity = severity;
            this.description = message ?? (ex == null ? "" : ex.Message);
        }
        public ResultSeverity Severity { get { return severity; } }
        public static Result Success = new Result(0, ResultSeverity.Success, "");
        // A failed result (severity Error) with a message.
        public static Result Error(string message) { return new Result(-1, ResultSeverity.Error, message); }
        public override string ToString() { return severity + " " + code + (string.IsNullOrEmpty(description) ? "" : ": " + description); }

        static int Rank(ResultSeverity s)
        {
            switch (s)
            {
                case ResultSeverity.Success: return 0;
                case ResultSeverity.Information: return 1;
                case ResultSeverity.Warning: return 2;
                case ResultSeverity.Error: return 3;
                case ResultSeverity.Abort: return 4;
                default: return 5; // Fatal
            }
        }
    }
    public enum ResultSeverity { Abort, Error, Fatal, Information, Success, Warning }
    public static class ServerApplication
    {
        static readonly SysConfigInfo sysConfig = new SysConfigInfo();

        public static DateTime GetDateNow() { return DateTime.Now; }
        public static Result GetPageExtension(string className, ref AgencyPageExtension extension) { return AgencyPageExtension.Find(className, out extension); }
        public static Result GetPageExtensionCollection(ArrayList classNames, out AgencyPageExtensionColl extensions) { return AgencyPageExtensionColl.Find(classNames, out extensions); }
        public static SchemaLoader GetSchemaLoader(IProvider provider) { return new SchemaLoader(); }
        // Evaluates the condition formula (handler) over parameters[0] (Events.cs).
        public static Result InvokeSpecificEvent(int handlerKey, IUserInfo user, ref object returnValue, object[] parameters) { return ConditionFormulas.Invoke(handlerKey, ref returnValue, parameters); }
        // Creates the business object named by its moniker (full class name); null when no such class is loaded.
        public static IComponent NewComponent(string className, object parent, IUserInfo user)
        {
            Type t = FindType(className);
            if (t == null || t.IsAbstract || !typeof(IComponent).IsAssignableFrom(t)) return null;
            IComponent c = (IComponent)Activator.CreateInstance(t);
            Component comp = c as Component;
            if (comp != null && user != null) comp.SetUserInfo(user);
            return c;
        }
        public static SysConfigInfo SysConfig { get { return sysConfig; } }

        // The type of this full name in the loaded assemblies (and the Welririx*.dll beside this one).
        public static Type FindType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName)) return null;
            return TypeFinder.Find(t => t.FullName == fullName);
        }
    }

    // Finds classes across the loaded assemblies; on a miss it loads the Welririx*.dll files beside the framework
    // assembly once (in-process tests may not have touched the module's assembly yet).
    internal static class TypeFinder
    {
        static bool loadedBeside;
        static readonly object sync = new object();

        public static Type Find(Func<Type, bool> match)
        {
            Type t = Search(match);
            if (t != null) return t;
            lock (sync)
            {
                if (loadedBeside) return null;
                loadedBeside = true;
                LoadBeside();
            }
            return Search(match);
        }

        public static List<Type> FindAll(Func<Type, bool> match)
        {
            Find(t => false);
            var list = new List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in Types(a))
                    if (match(t)) list.Add(t);
            return list;
        }

        static Type Search(Func<Type, bool> match)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in Types(a))
                    if (match(t)) return t;
            return null;
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            if (a.IsDynamic) return new Type[0];
            string name = a.GetName().Name;
            if (!name.StartsWith("Welririx", StringComparison.OrdinalIgnoreCase)) return new Type[0];
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
        }

        static void LoadBeside()
        {
            try
            {
                string dir = Path.GetDirectoryName(typeof(TypeFinder).Assembly.Location);
                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return;
                foreach (string file in Directory.GetFiles(dir, "Welririx*.dll"))
                {
                    try { Assembly.Load(AssemblyName.GetAssemblyName(file)); }
                    catch (Exception) { }
                }
            }
            catch (Exception) { }
        }
    }

    // SQL-shaped query builder of the suite; here a path query over the store (Data.cs): the first table added is the
    // root class, the select columns and order are paths from it, and the where operatives are path operatives.
    public class SqlBuilder
    {
        string rootClass;
        readonly List<string> select = new List<string>();
        readonly List<string> orderBy = new List<string>();
        DBOperativeCollection where = new DBOperativeCollection();

        public void AddOrderBy(string family, string column) { orderBy.Add(column); }
        public void AddSelectColumn(string family, string column) { select.Add(column); }
        public void AddTableToQuery(string family, string table)
        {
            // further "tables" are joins along a path (e.g. "IncidentDetailType.AddOnConditionFormula"): paths follow them anyway
            if (rootClass == null && !string.IsNullOrEmpty(table)) rootClass = table.Split('.')[0];
        }
        public Result ExecuteSql(out DataSet ds)
        {
            ds = new DataSet("Result");
            try
            {
                DataTable t = DataStore.Query(rootClass, select, where, orderBy);
                ds.Tables.Add(t);
                return t.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
            }
            catch (PathQueryException e)
            {
                return new Result(null, -1, ResultSeverity.Error, e.Message, e);
            }
        }
        public void InitializeQuery()
        {
            rootClass = null;
            select.Clear();
            orderBy.Clear();
            where = new DBOperativeCollection();
        }
        public void SetAllWhereOperatives(DBOperativeCollection ops) { where = ops ?? new DBOperativeCollection(); }
        public SqlBuilder(IProvider provider) { }
    }
    public class SysConfigInfo
    {
        // The site root: the hosting application's folder under ASP.NET, else WELRIRIX_APPPATH, else the current directory.
        public string ApplicationPath
        {
            get
            {
                if (System.Web.Hosting.HostingEnvironment.IsHosted)
                    return System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath;
                string env = Environment.GetEnvironmentVariable("WELRIRIX_APPPATH");
                if (!string.IsNullOrEmpty(env)) return env;
                return Directory.GetCurrentDirectory();
            }
        }
    }
    public static class Utilities
    {
        // Joins URL parts with exactly one '/' between them.
        public static string UrlCombine(params string[] parts)
        {
            string result = "";
            if (parts == null) return result;
            foreach (string p in parts)
            {
                if (string.IsNullOrEmpty(p)) continue;
                if (result.Length == 0) result = p;
                else result = result.TrimEnd('/') + "/" + p.TrimStart('/');
            }
            return result;
        }
    }
    public static class XmlUtils
    {
        // Loads an XML file; "\" is accepted as a path separator (the suite ran on Windows).
        public static Result LoadXMLDomFromFile(string fileName, ref System.Xml.XmlDocument doc)
        {
            if (string.IsNullOrEmpty(fileName)) return Result.Error("No file name given.");
            string path = LocalPath(fileName);
            if (!File.Exists(path)) return new Result(-1, ResultSeverity.Error, "File not found: " + path);
            try
            {
                if (doc == null) doc = new System.Xml.XmlDocument();
                doc.Load(path);
                return Result.Success;
            }
            catch (Exception e)
            {
                return new Result(null, -1, ResultSeverity.Error, "Cannot read " + path + ": " + e.Message, e);
            }
        }

        internal static string LocalPath(string fileName)
        {
            string p = fileName.Replace('\\', '/');
            bool unc = p.StartsWith("//");
            while (p.Contains("//")) p = p.Replace("//", "/");
            if (unc) p = "/" + p;
            return p.Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
