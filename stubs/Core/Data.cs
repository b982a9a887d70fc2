// Stand-in for the suite's data layer (Welririx.Core.Data) and its database: the store is a System.Data.DataSet kept in
// memory and written as XML to the data file after each committed change (DataStore); queries go by property path
// over the business-object classes (PathQuery), for collections, SqlBuilder, DataSource and the search applets.
//
// Data file: WELRIRIX_DATA if set, else the web.config setting "DataFile" ("~/App_Data/Welririx.xml"), else
// App_Data/Welririx.xml under the site. When absent it is created from the seed: WELRIRIX_SEED if set, else Seed.xml
// beside the data file, else App_Data/Seed.xml under the site. File format (seed and data file alike):
//   <Welririx><TableName><Column>value</Column>…</TableName>…</Welririx>   — one element per row.
// Every value is an invariant-culture string (dates "yyyy-MM-ddTHH:mm:ss"); an absent element is null. Tables and
// columns are created on first use. Key 1 is the "none/root" row of every table: collection loads and queries skip it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;

namespace Welririx.Core.Data
{
    using Welririx.Core;
    using Welririx.Core.Business;

    // The schema of a DataSource query: the root class and the paths it joins (paths are followed anyway).
    public class CDBSchema
    {
        public string RootClass { get; set; }
        public List<string> Paths { get; } = new List<string>();
    }
    public enum ComparisonOperator
    {
        Equal,
        EqualsWithWildcard,
        NotEqual,
        // IncidentViewerApplet.cs:1914 uses ComparisonOperator.Equals (every other use says .Equal);
        // without such a member `Equals` binds to the inherited static method object.Equals -> CS1503.
        Equals,
    }
    public class DataSource
    {
        CDBSchema schema;

        public Result Init(CDBSchema schema, IProvider provider)
        {
            this.schema = schema;
            return Result.Success;
        }
        // One table: a column per selected path, a row per matching root row. orderBy: a path, a list of paths, or null.
        public Result Select_AsSingleTable(DBOperativeCollection select, DBOperativeCollection where, object orderBy, ref Welririx.Core.Data.Paging.DataSetPager result)
        {
            var paths = new List<string>();
            if (select != null)
                foreach (object o in select)
                {
                    var op = o as IDOperativeByCommonID;
                    if (op != null) paths.Add(op.Path);
                }
            var order = new List<string>();
            if (orderBy is string) order.Add((string)orderBy);
            else if (orderBy is IEnumerable)
                foreach (object o in (IEnumerable)orderBy)
                {
                    var op = o as IDOperativeByCommonID;
                    if (op != null) order.Add(op.Path);
                    else if (o != null) order.Add(o.ToString());
                }
            try
            {
                DataTable t = DataStore.Query(schema == null ? null : schema.RootClass, paths, where, order);
                result = new Welririx.Core.Data.Paging.DataSetPager(t);
                return t.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
            }
            catch (PathQueryException e)
            {
                return new Result(null, -1, ResultSeverity.Error, e.Message, e);
            }
        }
    }
    public class DBOperativeCollection : IEnumerable
    {
        readonly List<object> list = new List<object>();

        public void Add(object operative) { if (operative != null) list.Add(operative); }
        public int Count { get { return list.Count; } }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }
    // A path operative: "Class.Prop.Prop…" from the root class; with an operator it is a condition, else a column.
    public class IDOperativeByCommonID
    {
        public string Family { get; private set; }
        public string Path { get; private set; }
        public bool HasCondition { get; private set; }
        public ComparisonOperator Operator { get; private set; }
        public object Value { get; private set; }

        public IDOperativeByCommonID(string family, string column)
        {
            Family = family;
            Path = column;
        }
        public IDOperativeByCommonID(string family, string column, ComparisonOperator op, object value)
        {
            Family = family;
            Path = column;
            HasCondition = true;
            Operator = op;
            Value = value;
        }
        public override string ToString() { return Path + (HasCondition ? " " + Operator + " " + Value : ""); }
    }
    // Raw SQL of the suite's database (join conditions such as " AND INCDNT.INCKEY = INCVEHDTL.INCIDENT"). The store has no
    // SQL: the joins these name are the paths' own, so the operative is recorded and skipped by every query.
    public class IDOpFreeForm
    {
        public string Sql { get; private set; }
        public IDOpFreeForm(string sql) { Sql = sql; }
    }
    public interface IProvider
    {
        Result BeginTransaction();
        Result BeginTransaction(string name);
        Result Commit();
        Result Commit(string name);
        Result Rollback();
        Result Rollback(string name);
    }
    public enum OrderByDirection { Ascending, Descending }
    public class SchemaLoader
    {
        public Result AddToSchemaByCommonID(string family, string path, ref CDBSchema schema)
        {
            if (schema == null) return GenerateSchemaByCommonID(family, path, ref schema);
            if (!string.IsNullOrEmpty(path)) schema.Paths.Add(path);
            return Result.Success;
        }
        public Result GenerateSchemaByCommonID(string family, string path, ref CDBSchema schema)
        {
            schema = new CDBSchema();
            if (!string.IsNullOrEmpty(path))
            {
                schema.RootClass = path.Split('.')[0];
                schema.Paths.Add(path);
            }
            return Result.Success;
        }
    }

    public class PathQueryException : Exception
    {
        public PathQueryException(string message) : base(message) { }
    }

    // The provider of the store: transactions.
    internal sealed class StoreProvider : IProvider
    {
        public Result BeginTransaction() { return DataStore.BeginTransaction(null); }
        public Result BeginTransaction(string name) { return DataStore.BeginTransaction(name); }
        public Result Commit() { return DataStore.Commit(null); }
        public Result Commit(string name) { return DataStore.Commit(name); }
        public Result Rollback() { return DataStore.Rollback(null); }
        public Result Rollback(string name) { return DataStore.Rollback(name); }
    }

    // The store. One global lock (SyncRoot) guards it. Transactions nest; a transaction holds the lock from its outermost
    // Begin to its outermost Commit/Rollback (same thread). Changes reach the data file when the outermost transaction
    // commits, or at once when no transaction is open; a rollback undoes the in-memory changes back to its Begin and
    // leaves the file as it was.
    public static class DataStore
    {
        public static readonly object SyncRoot = new object();
        public static TimeSpan LockTimeout = TimeSpan.FromSeconds(60);

        static DataSet data;
        static string dataFile, seedFile;
        static readonly StoreProvider provider = new StoreProvider();
        static int depth;
        static Thread txThread;
        static readonly List<Action> undo = new List<Action>();
        static readonly Stack<int> marks = new Stack<int>();
        // a row deleted and brought back by an undo is a new DataRow: earlier undo steps find it through this map
        static readonly Dictionary<DataRow, DataRow> revived = new Dictionary<DataRow, DataRow>();

        static DataRow Live(DataRow row)
        {
            DataRow next;
            while (revived.TryGetValue(row, out next)) row = next;
            return row;
        }

        public static IProvider Provider { get { return provider; } }

        // Point the store at this data file (and seed); the in-memory data is read again on next use. For tests.
        public static void Open(string dataFilePath, string seedFilePath)
        {
            using (Lock())
            {
                EndRequest();
                dataFile = dataFilePath == null ? null : Path.GetFullPath(dataFilePath);
                seedFile = seedFilePath == null ? null : Path.GetFullPath(seedFilePath);
                data = null;
            }
        }

        public static string DataFile
        {
            get { using (Lock()) { return dataFile ?? (dataFile = DefaultDataFile()); } }
        }
        public static string SeedFile
        {
            get { using (Lock()) { return seedFile ?? DefaultSeedFile(DataFile); } }
        }

        // Enter the store's lock (reentrant); throws if an unfinished transaction of another thread holds it too long.
        public static IDisposable Lock()
        {
            if (!Monitor.TryEnter(SyncRoot, LockTimeout))
                throw new TimeoutException("The data store is held by an unfinished transaction.");
            return new Exit();
        }
        sealed class Exit : IDisposable
        {
            bool done;
            public void Dispose() { if (!done) { done = true; Monitor.Exit(SyncRoot); } }
        }

        // ---- transactions ----
        internal static Result BeginTransaction(string name)
        {
            if (!Monitor.TryEnter(SyncRoot, LockTimeout))
                return new Result(-1, ResultSeverity.Error, "The data store is held by an unfinished transaction.");
            if (depth == 0) txThread = Thread.CurrentThread;
            depth++;
            marks.Push(undo.Count);
            return Result.Success;
        }
        internal static Result Commit(string name)
        {
            using (Lock())
            {
                if (depth == 0 || txThread != Thread.CurrentThread) return Result.Success;
                marks.Pop();
                depth--;
                Result r = Result.Success;
                if (depth == 0)
                {
                    undo.Clear();
                    revived.Clear();
                    txThread = null;
                    r = Write();
                }
                Monitor.Exit(SyncRoot);
                return r;
            }
        }
        internal static Result Rollback(string name)
        {
            using (Lock())
            {
                if (depth == 0 || txThread != Thread.CurrentThread) return Result.Success;
                int mark = marks.Pop();
                for (int i = undo.Count - 1; i >= mark; i--) undo[i]();
                undo.RemoveRange(mark, undo.Count - mark);
                depth--;
                if (depth == 0) { txThread = null; revived.Clear(); }
                Monitor.Exit(SyncRoot);
                return Result.Success;
            }
        }
        // Rolls back a transaction the current thread left open (the web runtime calls this at the end of a request).
        public static bool EndRequest()
        {
            using (Lock())
            {
                bool any = false;
                while (depth > 0 && txThread == Thread.CurrentThread) { Rollback(null); any = true; }
                return any;
            }
        }

        // ---- rows ----
        static DataSet Data
        {
            get
            {
                if (data == null) data = LoadData();
                return data;
            }
        }

        // The rows of a table (a snapshot list; hold Lock() while you use them with other store calls).
        public static List<DataRow> Rows(string table)
        {
            using (Lock())
            {
                DataTable t = Data.Tables[table];
                return t == null ? new List<DataRow>() : t.Rows.Cast<DataRow>().ToList();
            }
        }
        // The stored text of a column (null when absent).
        public static string Value(DataRow row, string column)
        {
            if (row == null || !row.Table.Columns.Contains(column)) return null;
            object v = row[column];
            return v is DBNull ? null : (string)v;
        }
        public static bool HasColumn(string table, string column)
        {
            using (Lock())
            {
                DataTable t = Data.Tables[table];
                return t != null && t.Columns.Contains(column);
            }
        }

        internal static DataRow FindByKey(string table, string keyColumn, string key)
        {
            if (key == null) return null;
            foreach (DataRow r in Rows(table))
                if (StoreValue.SameKey(Value(r, keyColumn), key)) return r;
            return null;
        }
        internal static int NextKey(string table, string keyColumn)
        {
            int max = 1;
            foreach (DataRow r in Rows(table))
            {
                int k = Converter.CastToInt(Value(r, keyColumn));
                if (k > max) max = k;
            }
            return max + 1;
        }

        static DataTable EnsureTable(string table)
        {
            DataTable t = Data.Tables[table];
            if (t == null) t = Data.Tables.Add(table);
            return t;
        }
        static void EnsureColumn(DataTable t, string column)
        {
            if (!t.Columns.Contains(column)) t.Columns.Add(column, typeof(string));
        }

        internal static DataRow Insert(string table, IDictionary<string, string> values)
        {
            using (Lock())
            {
                DataTable t = EnsureTable(table);
                DataRow row = t.NewRow();
                foreach (var kv in values)
                {
                    EnsureColumn(t, kv.Key);
                    row[kv.Key] = (object)kv.Value ?? DBNull.Value;
                }
                t.Rows.Add(row);
                if (depth > 0) undo.Add(() => { DataRow live = Live(row); if (live.RowState != DataRowState.Detached) t.Rows.Remove(live); });
                return Changed(row);
            }
        }
        internal static DataRow Update(DataRow row, IDictionary<string, string> values)
        {
            using (Lock())
            {
                DataTable t = row.Table;
                var old = new Dictionary<string, object>();
                foreach (var kv in values)
                {
                    EnsureColumn(t, kv.Key);
                    old[kv.Key] = row[kv.Key];
                    row[kv.Key] = (object)kv.Value ?? DBNull.Value;
                }
                if (depth > 0) undo.Add(() => { DataRow live = Live(row); foreach (var kv in old) live[kv.Key] = kv.Value; live.AcceptChanges(); });
                return Changed(row);
            }
        }
        internal static void Delete(DataRow row)
        {
            using (Lock())
            {
                DataTable t = row.Table;
                if (row.RowState == DataRowState.Detached) return;
                int index = t.Rows.IndexOf(row);
                object[] items = row.ItemArray;
                t.Rows.Remove(row);
                if (depth > 0) undo.Add(() =>
                {
                    DataRow back = t.NewRow();
                    for (int i = 0; i < items.Length && i < t.Columns.Count; i++) back[i] = items[i];
                    t.Rows.InsertAt(back, Math.Min(index, t.Rows.Count));
                    back.AcceptChanges();
                    revived[row] = back;
                });
                Changed(null);
            }
        }
        static DataRow Changed(DataRow row)
        {
            if (row != null) row.AcceptChanges();
            if (depth == 0)
            {
                Result r = Write();
                if (r.HasFailed) throw new IOException(r.Description);
            }
            return row;
        }

        // ---- path queries ----
        // The rows of rootClass (a business-object class by simple name, e.g. "Incident") that match every operative of
        // where, as a table with one column per select path (named as given, typed as the property), sorted by orderBy
        // (paths; a trailing " DESC" sorts descending). rootClass null: the first segment of the first path.
        public static DataTable Query(string rootClass, IList<string> selectPaths, DBOperativeCollection where, string orderBy)
        {
            return Query(rootClass, selectPaths, where, string.IsNullOrEmpty(orderBy) ? null : new[] { orderBy });
        }
        public static DataTable Query(string rootClass, IList<string> selectPaths, DBOperativeCollection where, IList<string> orderBy)
        {
            using (Lock())
            {
                return PathQuery.Table(rootClass, selectPaths, where, orderBy);
            }
        }

        // ---- file ----
        static string DefaultDataFile()
        {
            string env = Environment.GetEnvironmentVariable("WELRIRIX_DATA");
            if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
            string root = ServerApplication.SysConfig.ApplicationPath;
            string setting = null;
            try { setting = System.Configuration.ConfigurationManager.AppSettings["DataFile"]; }
            catch (Exception) { }
            if (!string.IsNullOrEmpty(setting))
            {
                if (setting.StartsWith("~"))
                {
                    if (System.Web.Hosting.HostingEnvironment.IsHosted)
                        return System.Web.Hosting.HostingEnvironment.MapPath(setting.Replace('\\', '/'));
                    setting = setting.Substring(1).TrimStart('/', '\\');
                }
                setting = setting.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
                return Path.GetFullPath(Path.IsPathRooted(setting) ? setting : Path.Combine(root, setting));
            }
            return Path.GetFullPath(Path.Combine(root, "App_Data", "Welririx.xml"));
        }
        static string DefaultSeedFile(string dataFilePath)
        {
            string env = Environment.GetEnvironmentVariable("WELRIRIX_SEED");
            if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
            string beside = Path.Combine(Path.GetDirectoryName(dataFilePath) ?? ".", "Seed.xml");
            if (File.Exists(beside)) return beside;
            return Path.GetFullPath(Path.Combine(ServerApplication.SysConfig.ApplicationPath, "App_Data", "Seed.xml"));
        }

        static DataSet LoadData()
        {
            string file = DataFile;
            if (File.Exists(file)) return ReadFile(file);
            string seed = SeedFile;
            data = File.Exists(seed) ? ReadFile(seed) : new DataSet("Welririx");
            Result r = Write();
            if (r.HasFailed) throw new IOException(r.Description);
            return data;
        }

        // Reads the file format above (not DataSet.ReadXml: its schema inference mixes up a table and a column of the
        // same name, e.g. table IncidentType and column IncidentType of IncidentTask).
        static DataSet ReadFile(string file)
        {
            var doc = new XmlDocument();
            try { doc.Load(file); }
            catch (Exception e) { throw new IOException("Cannot read the data file " + file + ": " + e.Message, e); }
            var ds = new DataSet(doc.DocumentElement == null ? "Welririx" : XmlConvert.DecodeName(doc.DocumentElement.LocalName));
            if (doc.DocumentElement == null) return ds;
            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
            {
                var rowElement = n as XmlElement;
                if (rowElement == null) continue;
                string tableName = XmlConvert.DecodeName(rowElement.LocalName);
                DataTable t = ds.Tables[tableName] ?? ds.Tables.Add(tableName);
                DataRow row = t.NewRow();
                foreach (XmlNode c in rowElement.ChildNodes)
                {
                    var col = c as XmlElement;
                    if (col == null) continue;
                    string column = XmlConvert.DecodeName(col.LocalName);
                    EnsureColumn(t, column);
                    row[column] = col.InnerText;
                }
                t.Rows.Add(row);
            }
            ds.AcceptChanges();
            return ds;
        }

        static Result Write()
        {
            if (data == null) return Result.Success;
            string file = DataFile;
            try
            {
                string dir = Path.GetDirectoryName(file);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
                string temp = file + ".tmp";
                using (XmlWriter w = XmlWriter.Create(temp, settings))
                {
                    w.WriteStartElement(XmlConvert.EncodeLocalName(string.IsNullOrEmpty(data.DataSetName) ? "Welririx" : data.DataSetName));
                    foreach (DataTable t in data.Tables)
                        foreach (DataRow r in t.Rows)
                        {
                            w.WriteStartElement(XmlConvert.EncodeLocalName(t.TableName));
                            foreach (DataColumn c in t.Columns)
                            {
                                if (r[c] is DBNull) continue;
                                w.WriteElementString(XmlConvert.EncodeLocalName(c.ColumnName), (string)r[c]);
                            }
                            w.WriteEndElement();
                        }
                    w.WriteEndElement();
                }
                if (File.Exists(file)) File.Delete(file);
                File.Move(temp, file);
                return Result.Success;
            }
            catch (Exception e)
            {
                return new Result(null, -1, ResultSeverity.Error, "Cannot write the data file " + file + ": " + e.Message, e);
            }
        }
    }

    // Stored values: invariant text. Empty strings and DateTime.MinValue are stored as null (absent).
    public static class StoreValue
    {
        public const string DateFormat = "yyyy-MM-ddTHH:mm:ss";
        static readonly string[] dateFormats = { DateFormat, "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm", "yyyy-MM-dd HH:mm:ss" };

        public static string Format(object value)
        {
            if (value == null || value is DBNull) return null;
            if (value is IComponent) return Format(((IComponent)value).PrimaryKey);
            if (value is string) return ((string)value).Length == 0 ? null : (string)value;
            if (value is DateTime)
            {
                var d = (DateTime)value;
                return d == DateTime.MinValue ? null : d.ToString(DateFormat, CultureInfo.InvariantCulture);
            }
            if (value is bool) return (bool)value ? "true" : "false";
            if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is float) return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is Enum) return value.ToString();
            var f = value as IFormattable;
            return f != null ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        public static object Parse(string text, Type type)
        {
            Type under = Nullable.GetUnderlyingType(type);
            if (under != null) return text == null ? null : Parse(text, under);
            if (type == typeof(string) || type == typeof(object)) return text ?? "";
            if (type == typeof(DateTime)) return ParseDate(text);
            if (type == typeof(bool)) return ParseBool(text);
            if (type == typeof(int)) return Converter.CastToInt(text);
            if (string.IsNullOrEmpty(text)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            try
            {
                if (type.IsEnum) return Enum.Parse(type, text.Trim(), true);
                return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }

        public static DateTime ParseDate(string text)
        {
            if (string.IsNullOrEmpty(text)) return DateTime.MinValue;
            DateTime d;
            if (DateTime.TryParseExact(text.Trim(), dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            return DateTime.MinValue;
        }
        public static bool ParseBool(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            switch (text.Trim().ToLowerInvariant())
            {
                case "true": case "1": case "y": case "yes": case "t": return true;
                default: return false;
            }
        }

        public static bool SameKey(string stored, string key)
        {
            if (stored == null || key == null) return false;
            if (stored == key) return true;
            int a, b;
            return int.TryParse(stored.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out a)
                && int.TryParse(key.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out b) && a == b;
        }

        // Stored text against a value: numbers compare as numbers, dates as dates, bools as bools, text case-insensitively
        // (trailing blanks ignored). Null matches only null.
        public static bool Same(string stored, object value)
        {
            if (value is IComponent) value = ((IComponent)value).PrimaryKey;
            if (value is string && ((string)value).Length == 0) value = null;
            if (value == null || value is DBNull) return stored == null;
            if (stored == null) return false;
            if (value is int || value is long || value is short || value is double || value is decimal || value is float || value is byte)
            {
                double s;
                return double.TryParse(stored.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out s)
                    && s == Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            if (value is bool) return ParseBool(stored) == (bool)value;
            if (value is DateTime) return ParseDate(stored) == (DateTime)value;
            return string.Equals(stored.TrimEnd(), Format(value).TrimEnd(), StringComparison.OrdinalIgnoreCase);
        }

        // Wildcards: * and % stand for any run of characters; case-insensitive.
        public static bool Like(string stored, object pattern)
        {
            if (pattern is IComponent) pattern = ((IComponent)pattern).PrimaryKey;
            string p = Format(pattern);
            if (p == null) return stored == null;
            if (stored == null) return false;
            if (p.IndexOf('*') < 0 && p.IndexOf('%') < 0) return Same(stored, pattern);
            string regex = "^" + System.Text.RegularExpressions.Regex.Escape(p).Replace("\\*", ".*").Replace("%", ".*") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(stored, regex,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        // Orders typed values: nulls first, then numbers, dates, text (case-insensitive).
        public static int Compare(object a, object b)
        {
            bool an = a == null || a is DBNull, bn = b == null || b is DBNull;
            if (an || bn) return an == bn ? 0 : (an ? -1 : 1);
            if (a is string || b is string) return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            if (a is DateTime && b is DateTime) return ((DateTime)a).CompareTo((DateTime)b);
            if (a is IConvertible && b is IConvertible && !(a is DateTime) && !(b is DateTime))
            {
                try { return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture)); }
                catch (Exception) { }
            }
            return string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }

    // Path queries. A path "Class.Prop.Prop…" starts at the root class (its first segment may name the root class, or
    // another class reached from the root by a reference or a child collection, or be a property of the root); it follows
    // references (one row) and child collections (any element matches; a selected value takes the first element).
    internal static class PathQuery
    {
        enum Kind { Key, Scalar, Ref, Children, Column }

        sealed class Step
        {
            public Kind Kind;
            public string Column;           // the stored column (Key, Scalar, Ref, Column)
            public Type ValueType;          // typed value of a terminal step
            public ClassMeta Target;        // Ref and Children: the class reached
            public string ParentColumn;     // Children: the item's column holding the parent key
        }

        public static ClassMeta RootMeta(string rootClass)
        {
            Type t = ClassMeta.FindClass(rootClass);
            if (t == null) throw new PathQueryException("No business-object class named " + rootClass + ".");
            return ClassMeta.Get(t);
        }

        static List<Step> Resolve(ClassMeta root, string path, bool lenient)
        {
            if (string.IsNullOrEmpty(path)) throw new PathQueryException("Empty path.");
            string[] segs = path.Split('.');
            int i = 0;
            var steps = new List<Step>();
            ClassMeta cur = root;
            if (string.Equals(segs[0], root.Type.Name, StringComparison.OrdinalIgnoreCase) && (segs.Length > 1 || !cur.HasMember(segs[0])))
            {
                i = 1;
                if (segs.Length == 1) { steps.Add(new Step { Kind = Kind.Key, Column = root.KeyColumn, ValueType = root.KeyType }); return steps; }
            }
            else if (!cur.HasMember(segs[0]))
            {
                // another class: reached from the root by a reference or a child collection of that class
                Type other = ClassMeta.FindClass(segs[0]);
                string via = other == null ? null : root.MemberOfClass(other);
                if (via == null)
                {
                    if (lenient && segs.Length == 1) { steps.Add(new Step { Kind = Kind.Column, Column = segs[0], ValueType = typeof(string) }); return steps; }
                    throw new PathQueryException("Path " + path + ": " + segs[0] + " is neither a property of " + root.Type.Name + " nor a class reached from it.");
                }
                steps.Add(Member(cur, via));
                cur = steps[0].Target;
                i = 1;
            }
            for (; i < segs.Length; i++)
            {
                bool last = i == segs.Length - 1;
                if (cur == null) throw new PathQueryException("Path " + path + ": " + segs[i - 1] + " is a value, not an object.");
                Step s = cur.HasMember(segs[i]) ? Member(cur, segs[i]) : null;
                if (s == null)
                {
                    if (last && (lenient || DataStore.HasColumn(cur.Table, segs[i])))
                        s = new Step { Kind = Kind.Column, Column = segs[i], ValueType = typeof(string) };
                    else
                        throw new PathQueryException("Path " + path + ": " + cur.Type.Name + " has no property " + segs[i] + ".");
                }
                steps.Add(s);
                cur = (s.Kind == Kind.Ref || s.Kind == Kind.Children) ? s.Target : null;
            }
            Step end = steps[steps.Count - 1];
            if (end.Kind == Kind.Children) throw new PathQueryException("Path " + path + " ends at a collection.");
            return steps;
        }

        static Step Member(ClassMeta m, string name)
        {
            if (m.KeyProp != null && string.Equals(name, m.KeyProp.Name, StringComparison.OrdinalIgnoreCase))
                return new Step { Kind = Kind.Key, Column = m.KeyColumn, ValueType = m.KeyType };
            System.Reflection.PropertyInfo p;
            if (m.Scalars.TryGetValue(name, out p)) return new Step { Kind = Kind.Scalar, Column = p.Name, ValueType = p.PropertyType };
            ClassMeta.RefMeta r = m.FindRef(name);
            if (r != null) return new Step { Kind = Kind.Ref, Column = r.Column, ValueType = typeof(int), Target = r.Target == null ? null : ClassMeta.Get(r.Target) };
            ClassMeta.ChildMeta c = m.FindChildren(name);
            if (c != null) return new Step { Kind = Kind.Children, ParentColumn = c.ParentColumn, Target = ClassMeta.Get(c.ItemType) };
            return null;
        }

        // The stored texts at the end of the path from this row (several through child collections).
        static List<string> Values(ClassMeta cls, DataRow row, List<Step> steps, int i)
        {
            var result = new List<string>();
            Step s = steps[i];
            bool last = i == steps.Count - 1;
            switch (s.Kind)
            {
                case Kind.Key:
                case Kind.Scalar:
                case Kind.Column:
                    result.Add(DataStore.Value(row, s.Column));
                    break;
                case Kind.Ref:
                    {
                        string key = DataStore.Value(row, s.Column) ?? "1";
                        if (last) { result.Add(key); break; }
                        if (s.Target == null) { result.Add(null); break; }
                        DataRow target = DataStore.FindByKey(s.Target.Table, s.Target.KeyColumn, key);
                        if (target == null) result.Add(null);
                        else result.AddRange(Values(s.Target, target, steps, i + 1));
                        break;
                    }
                case Kind.Children:
                    {
                        string key = DataStore.Value(row, cls.KeyColumn);
                        foreach (DataRow item in DataStore.Rows(s.Target.Table))
                            if (StoreValue.SameKey(DataStore.Value(item, s.ParentColumn), key))
                                result.AddRange(Values(s.Target, item, steps, i + 1));
                        break;
                    }
            }
            return result;
        }

        static bool Matches(ClassMeta root, DataRow row, Condition c)
        {
            foreach (string v in Values(root, row, c.Steps, 0))
            {
                switch (c.Op)
                {
                    case ComparisonOperator.NotEqual:
                        object operand = c.Value is IComponent ? ((IComponent)c.Value).PrimaryKey : c.Value;
                        bool operandNull = operand == null || operand is DBNull || (operand is string && ((string)operand).Length == 0);
                        if (operandNull ? v != null : (v != null && !StoreValue.Same(v, operand))) return true;
                        break;
                    case ComparisonOperator.EqualsWithWildcard:
                        if (StoreValue.Like(v, c.Value)) return true;
                        break;
                    default:
                        if (StoreValue.Same(v, c.Value)) return true;
                        break;
                }
            }
            return false;
        }

        sealed class Condition
        {
            public List<Step> Steps;
            public ComparisonOperator Op;
            public object Value;
        }

        sealed class Order
        {
            public List<Step> Steps;
            public bool Descending;
            public Type Type;
        }

        static object Typed(ClassMeta root, DataRow row, List<Step> steps)
        {
            List<string> vs = Values(root, row, steps, 0);
            string v = vs.Count == 0 ? null : vs[0];
            Type t = steps[steps.Count - 1].ValueType ?? typeof(string);
            if (v == null) return DBNull.Value;
            return StoreValue.Parse(v, t);
        }

        // The rows of root matching the filters (lenient paths: column, value; Equal) and the where operatives (strict),
        // without the key-1 row, sorted, capped at max (0: all).
        public static List<DataRow> Select(ClassMeta root, IEnumerable<KeyValuePair<string, object>> filters, DBOperativeCollection where,
                                           IEnumerable<KeyValuePair<string, bool>> order, int max)
        {
            var conditions = new List<Condition>();
            if (filters != null)
                foreach (var f in filters)
                    conditions.Add(new Condition { Steps = Resolve(root, f.Key, true), Op = ComparisonOperator.Equal, Value = f.Value });
            if (where != null)
                foreach (object o in where)
                {
                    var op = o as IDOperativeByCommonID;
                    if (op == null || !op.HasCondition) continue; // IDOpFreeForm: raw SQL, skipped (see its class)
                    conditions.Add(new Condition { Steps = Resolve(root, op.Path, false), Op = op.Operator, Value = op.Value });
                }
            var orders = new List<Order>();
            if (order != null)
                foreach (var o in order)
                {
                    var steps = Resolve(root, o.Key, true);
                    orders.Add(new Order { Steps = steps, Descending = o.Value, Type = steps[steps.Count - 1].ValueType });
                }

            var rows = new List<DataRow>();
            foreach (DataRow r in DataStore.Rows(root.Table))
            {
                if (StoreValue.SameKey(DataStore.Value(r, root.KeyColumn), "1")) continue;
                bool ok = true;
                foreach (Condition c in conditions)
                    if (!Matches(root, r, c)) { ok = false; break; }
                if (ok) rows.Add(r);
            }
            if (orders.Count > 0)
            {
                var keyed = rows.Select((r, n) => new { Row = r, N = n, Keys = orders.Select(o => Typed(root, r, o.Steps)).ToArray() }).ToList();
                keyed.Sort((x, y) =>
                {
                    for (int k = 0; k < orders.Count; k++)
                    {
                        int c = StoreValue.Compare(x.Keys[k], y.Keys[k]);
                        if (c != 0) return orders[k].Descending ? -c : c;
                    }
                    return x.N.CompareTo(y.N);
                });
                rows = keyed.Select(x => x.Row).ToList();
            }
            if (max > 0 && rows.Count > max) rows = rows.GetRange(0, max);
            return rows;
        }

        static KeyValuePair<string, bool> ParseOrder(string text)
        {
            string t = text.Trim();
            if (t.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase)) return new KeyValuePair<string, bool>(t.Substring(0, t.Length - 5).Trim(), true);
            if (t.EndsWith(" ASC", StringComparison.OrdinalIgnoreCase)) return new KeyValuePair<string, bool>(t.Substring(0, t.Length - 4).Trim(), false);
            return new KeyValuePair<string, bool>(t, false);
        }

        public static DataTable Table(string rootClass, IList<string> selectPaths, DBOperativeCollection where, IList<string> orderBy)
        {
            if (string.IsNullOrEmpty(rootClass))
            {
                string first = selectPaths != null && selectPaths.Count > 0 ? selectPaths[0] : null;
                if (first == null && where != null)
                    foreach (object o in where) { var op = o as IDOperativeByCommonID; if (op != null) { first = op.Path; break; } }
                if (first == null) throw new PathQueryException("A query needs a root class.");
                rootClass = first.Split('.')[0];
            }
            ClassMeta root = RootMeta(rootClass);

            var paths = new List<string>();
            if (selectPaths != null && selectPaths.Count > 0) paths.AddRange(selectPaths);
            else paths.AddRange(root.DefaultColumns().Select(c => root.Type.Name + "." + c));
            var selects = paths.Select(p => Resolve(root, p, false)).ToList();

            var order = orderBy == null ? null : orderBy.Where(o => !string.IsNullOrEmpty(o)).Select(ParseOrder).ToList();
            List<DataRow> rows = Select(root, null, where, order, 0);

            var table = new DataTable(root.Type.Name);
            for (int i = 0; i < paths.Count; i++)
            {
                string name = paths[i];
                int n = 2;
                while (table.Columns.Contains(name)) name = paths[i] + "_" + n++;
                Type t = selects[i][selects[i].Count - 1].ValueType ?? typeof(string);
                t = Nullable.GetUnderlyingType(t) ?? t;
                table.Columns.Add(name, t);
            }
            foreach (DataRow r in rows)
            {
                DataRow o = table.NewRow();
                for (int i = 0; i < selects.Count; i++) o[i] = Typed(root, r, selects[i]);
                table.Rows.Add(o);
            }
            table.AcceptChanges();
            return table;
        }
    }
}
namespace Welririx.Core.Data.Paging
{
    using System.Data;

    public class DataSetPager
    {
        readonly DataTablePager[] tables;
        public DataSetPager(params DataTable[] tables) { this.tables = tables.Select(t => new DataTablePager(t)).ToArray(); }
        public DataTablePager[] Tables { get { return tables; } }
    }
    // A page of a query result; Table is the whole result (the stand-in does not page).
    public class DataTablePager
    {
        public DataTablePager(DataTable table) { Table = table; }
        public DataTable Table { get; private set; }
    }
}
