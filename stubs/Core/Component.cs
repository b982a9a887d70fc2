// Stand-in for the suite's business-object base (Welririx.Core.Business): every business object of the
// module and of the other modules' stand-ins derives from Component or ComponentCollection<T>.
// Persistence is generic, by reflection, into the XML-backed store (Welririx.Core.Data.DataStore):
//  * table = the class name; key property = "<ClassName>Key" (int) unless KeyProperty says otherwise;
//  * a column for every public read/write instance property of type string, int, double, decimal, bool, DateTime;
//  * a reference to another business object is a get-only property returning Ref<T>("Name"): column "Name"
//    holds the referenced key; the referenced object is loaded on first use; an unset reference reads key 1;
//  * a child collection is a get-only property returning Children<TColl>("ParentColumn"): the rows of the item
//    table whose ParentColumn holds this object's key; saved with the parent when ProcessCollectionsRecursively.
//
// More of the behaviour, in short:
//  * a new object has key 1 (the "none" row); Add gives it a new key (2 and up) and writes its row; Update writes the
//    row of its key; Delete removes it (and, when ProcessCollectionsRecursively, the rows of its child collections);
//    each of them is atomic (its own nested transaction) and refuses a second row with the same ID (IDProperties);
//  * a reference can also be assigned (a setter calling SetRef): the column then holds the assigned object's key at
//    the time of saving; a referenced object whose key was changed by the caller is loaded again on next access;
//  * Load() of a single object is LoadByKey(); Inquire() too. Clear() makes it a new empty object (key 1);
//  * a collection's Load() gives the rows of the item table matching every filter (SetFilter), in SetOrderBy order,
//    capped by MaxCollectionRecords; Add(item)/Remove(item) change the in-memory list; a child collection (Children)
//    inserts its new items, updates its stored ones and deletes the stored items removed from it when its parent is
//    saved recursively or when the collection itself is saved (Add()/Update()).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core.Data;
using Welririx.Core.Security;

namespace Welririx.Core.Business
{
    public abstract class Component : IComponent
    {
        // The key property; "<ClassName>Key" by default.
        protected virtual string KeyProperty { get { return GetType().Name + "Key"; } }

        // The properties that make up the record's ID: LoadByID finds the record by them, Add and Update refuse a
        // second record with the same ID. None by default (LoadByID then loads by key).
        protected virtual string[] IDProperties { get { return new string[0]; } }

        // While ClassMeta looks at a fresh instance's reference and collection properties: nothing is loaded.
        [ThreadStatic] internal static bool Probing;

        IUserInfo user;
        bool autoLoad = true;
        internal bool Recursive;
        internal bool Stored;                 // the object is (was last seen as) a row of the store
        internal string LoadedKey;            // the key at the last load or save
        // stored values of the row's columns that are no scalar property (references, columns of no property)
        internal Dictionary<string, string> Extra = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Component> refs = new Dictionary<string, Component>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> ownRefs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, ComponentCollection> children = new Dictionary<string, ComponentCollection>();

        static readonly Dictionary<Type, PropertyInfo> keyProps = new Dictionary<Type, PropertyInfo>();

        protected Component()
        {
            PropertyInfo kp = KeyProp;
            if (kp != null && kp.PropertyType == typeof(int) && kp.GetSetMethod(true) != null && (int)kp.GetValue(this, null) == 0)
                kp.SetValue(this, 1, null);
        }

        internal PropertyInfo KeyProp
        {
            get
            {
                Type t = GetType();
                lock (keyProps)
                {
                    PropertyInfo p;
                    if (!keyProps.TryGetValue(t, out p))
                    {
                        string name = KeyProperty;
                        p = name == null ? null : t.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        if (p != null && (!p.CanRead || p.GetIndexParameters().Length > 0)) p = null;
                        keyProps[t] = p;
                    }
                    return p;
                }
            }
        }
        internal string KeyPropertyName { get { return KeyProperty; } }
        internal string[] IDPropertyNames { get { return IDProperties ?? new string[0]; } }
        internal ClassMeta Meta { get { return ClassMeta.Get(GetType()); } }
        internal string KeyText { get { return StoreValue.Format(PrimaryKey); } }
        internal int KeyInt { get { return Converter.CastToInt(PrimaryKey); } }

        // Sets the user the object works for (ServerApplication.NewComponent does this).
        public void SetUserInfo(IUserInfo userInfo) { user = userInfo; }

        // ---- references and child collections ----

        // A referenced business object, stored as its key in the column named like the property.
        protected T Ref<T>(string property) where T : Component, new()
        {
            return (T)RefCore(property, typeof(T), () => new T());
        }

        // The same for a class this assembly cannot name (a stand-in referring to the module's own classes):
        // the referenced object is created from its moniker, e.g. Ref("Incident", "Welririx.Incident.Incident").
        protected IComponent Ref(string property, string moniker)
        {
            return RefCore(property, null, () => ServerApplication.NewComponent(moniker, null, user) as Component);
        }

        // Assigns a reference (for a reference property with a setter): the column will hold value's key; null unsets it.
        protected void SetRef(string property, IComponent value)
        {
            refs.Remove(property);
            ownRefs.Remove(property);
            Component c = value as Component;
            if (c != null) refs[property] = c;
            else Extra[property] = value == null ? "1" : StoreValue.Format(value.PrimaryKey);
        }

        Component RefCore(string property, Type type, Func<Component> create)
        {
            Component cur;
            if (refs.TryGetValue(property, out cur) && (type == null || type.IsInstanceOfType(cur)))
            {
                if (ownRefs.Contains(property) && autoLoad && !Probing && cur.KeyText != cur.LoadedKey)
                {
                    cur.LoadByKey();
                    cur.LoadedKey = cur.KeyText;
                }
                return cur;
            }
            Component c = create();
            if (c == null) return null;
            c.user = user;
            c.PrimaryKey = RefKey(property);
            refs[property] = c;
            ownRefs.Add(property);
            if (autoLoad && !Probing) c.LoadByKey();
            c.LoadedKey = c.KeyText;
            return c;
        }

        // The key a reference holds now: the referenced object's key if it was used, else the stored one, else 1.
        internal int RefKey(string property)
        {
            Component c;
            int key;
            if (refs.TryGetValue(property, out c)) key = c.KeyInt;
            else
            {
                string s;
                key = Extra.TryGetValue(property, out s) ? Converter.CastToInt(s) : 1;
            }
            return key > 0 ? key : 1;
        }
        internal IEnumerable<string> UsedRefColumns { get { return refs.Keys; } }

        // The child collection whose items hold this object's key in their column parentColumn.
        protected TColl Children<TColl>(string parentColumn) where TColl : ComponentCollection, new()
        {
            string id = parentColumn + "|" + typeof(TColl).FullName;
            ComponentCollection c;
            if (children.TryGetValue(id, out c)) return (TColl)c;
            var coll = new TColl();
            coll.SetUserInfo(user);
            coll.Owner = this;
            coll.ParentColumn = parentColumn;
            children[id] = coll;
            if (autoLoad && !Probing && (Stored || KeyInt > 1)) coll.LoadItems(null);
            return coll;
        }

        // Makes a child collection's item point at its parent: its parent column (a scalar property, a reference or a
        // plain column) holds the parent's key; a reference of the parent's class is the parent object itself.
        internal void SetParent(string column, Component parent)
        {
            ClassMeta m = Meta;
            PropertyInfo p;
            if (m.Scalars.TryGetValue(column, out p))
            {
                p.SetValue(this, StoreValue.Parse(parent.KeyText, p.PropertyType), null);
                return;
            }
            Component cur;
            if (refs.TryGetValue(column, out cur) && ReferenceEquals(cur, parent)) return;
            ClassMeta.RefMeta r = m.FindRef(column);
            if ((cur != null && cur.GetType().IsInstanceOfType(parent)) || (cur == null && r != null && r.Target != null && r.Target.IsInstanceOfType(parent)))
            {
                refs[r != null ? r.Column : column] = parent;
                ownRefs.Remove(column);
                return;
            }
            refs.Remove(column);
            ownRefs.Remove(column);
            Extra[column] = parent.KeyText;
        }

        // Checks of the class's own, run by Add and Update before the row is written.
        protected virtual Result Validate() { return Result.Success; }

        // ---- the key, flags, user ----

        public object PrimaryKey
        {
            get
            {
                PropertyInfo p = KeyProp;
                return p == null ? null : p.GetValue(this, null);
            }
            set
            {
                PropertyInfo p = KeyProp;
                if (p == null || p.GetSetMethod(true) == null) return;
                object v = p.PropertyType == typeof(int) ? Converter.CastToInt(value) : StoreValue.Parse(StoreValue.Format(value), p.PropertyType);
                p.SetValue(this, v, null);
            }
        }
        // false: references and child collections are not loaded on first use (they hold their keys only).
        public bool AutoLoad { set { autoLoad = value; } }
        public bool ProcessCollectionsRecursively { set { Recursive = value; } }
        public IUserInfo UserInfo { get { return user ?? Welririx.Core.Security.UserInfo.Current; } }

        // ---- loading ----

        public virtual Result Load() { return LoadByKey(); }

        public virtual Result LoadByKey()
        {
            ClassMeta m = Meta;
            if (m.KeyProp == null) return Result.Error(GetType().Name + " has no key property " + KeyProperty + ".");
            using (DataStore.Lock())
            {
                var row = DataStore.FindByKey(m.Table, m.KeyColumn, KeyText);
                if (row == null) return Result.NoDataFound;
                FromRow(m, row);
                return Result.Success;
            }
        }

        public virtual Result LoadByID()
        {
            ClassMeta m = Meta;
            if (m.IDProps.Length == 0) return LoadByKey();
            using (DataStore.Lock())
            {
                var mine = IDValues(m);
                if (mine.Values.All(v => v == null)) return Result.NoDataFound;
                foreach (var row in DataStore.Rows(m.Table))
                {
                    if (StoreValue.SameKey(DataStore.Value(row, m.KeyColumn), "1")) continue;
                    if (SameID(row, mine)) { FromRow(m, row); return Result.Success; }
                }
                return Result.NoDataFound;
            }
        }

        public virtual Result Inquire() { return LoadByKey(); }

        internal void FromRow(ClassMeta m, System.Data.DataRow row)
        {
            // references first (a scalar property may be derived from a reference), then the scalars
            Extra = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (System.Data.DataColumn c in row.Table.Columns)
                if (!m.Scalars.ContainsKey(c.ColumnName) && !string.Equals(c.ColumnName, m.KeyColumn, StringComparison.OrdinalIgnoreCase))
                    Extra[c.ColumnName] = DataStore.Value(row, c.ColumnName);
            ForgetObjects();
            bool was = autoLoad;
            autoLoad = false;
            try
            {
                foreach (var p in m.Scalars.Values)
                    p.SetValue(this, StoreValue.Parse(DataStore.Value(row, p.Name), p.PropertyType), null);
            }
            finally { autoLoad = was; }
            if (m.KeyProp != null && m.KeyProp.GetSetMethod(true) != null)
                PrimaryKey = DataStore.Value(row, m.KeyColumn);
            ForgetObjects();
            Stored = true;
            LoadedKey = KeyText;
        }

        // Drops the referenced objects and child collections in use (they are made again from the stored keys).
        void ForgetObjects()
        {
            refs.Clear();
            ownRefs.Clear();
            children.Clear();
        }

        // ---- the row of this object ----

        // Column -> stored text of this object: its scalar properties, its key, its references, the other columns it was loaded with.
        internal Dictionary<string, string> ToColumns(ClassMeta m)
        {
            var d = new Dictionary<string, string>(Extra, StringComparer.OrdinalIgnoreCase);
            foreach (var p in m.Scalars.Values) d[p.Name] = StoreValue.Format(p.GetValue(this, null));
            d[m.KeyColumn] = KeyText;
            foreach (var r in m.Refs) d[r.Column] = RefKey(r.Column).ToString(System.Globalization.CultureInfo.InvariantCulture);
            foreach (string col in refs.Keys.ToList()) d[col] = RefKey(col).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return d;
        }

        // The stored text of a column as this object would store it.
        internal string ColumnText(ClassMeta m, string column)
        {
            PropertyInfo p;
            if (m.Scalars.TryGetValue(column, out p)) return StoreValue.Format(p.GetValue(this, null));
            if (string.Equals(column, m.KeyColumn, StringComparison.OrdinalIgnoreCase)) return KeyText;
            ClassMeta.RefMeta r = m.FindRef(column);
            if (r != null || refs.ContainsKey(column)) return RefKey(r != null ? r.Column : column).ToString(System.Globalization.CultureInfo.InvariantCulture);
            string s;
            return Extra.TryGetValue(column, out s) ? s : null;
        }

        Dictionary<string, string> IDValues(ClassMeta m)
        {
            var d = new Dictionary<string, string>();
            foreach (string id in m.IDProps)
            {
                ClassMeta.RefMeta r = m.FindRef(id);
                PropertyInfo p;
                string column = r != null ? r.Column : (m.Scalars.TryGetValue(id, out p) ? p.Name : id);
                d[column] = ColumnText(m, column);
            }
            return d;
        }
        static bool SameID(System.Data.DataRow row, Dictionary<string, string> id)
        {
            foreach (var kv in id)
            {
                string stored = DataStore.Value(row, kv.Key);
                if (kv.Value == null ? stored != null : !StoreValue.Same(stored, kv.Value)) return false;
            }
            return true;
        }

        // A failed result when another row (not exceptKey) has this object's ID.
        internal Result CheckUnique(ClassMeta m, string exceptKey)
        {
            if (m.IDProps.Length == 0) return Result.Success;
            var mine = IDValues(m);
            if (mine.Values.All(v => v == null)) return Result.Success;
            foreach (var row in DataStore.Rows(m.Table))
            {
                string key = DataStore.Value(row, m.KeyColumn);
                if (exceptKey != null && StoreValue.SameKey(key, exceptKey)) continue;
                if (SameID(row, mine))
                    return new Result(-1, ResultSeverity.Error, m.Table + " " +
                        string.Join(", ", mine.Select(kv => kv.Key + " '" + kv.Value + "'")) + " exists already.");
            }
            return Result.Success;
        }

        // ---- saving ----

        // What an operation changed on the objects, undone when it fails.
        internal sealed class SaveLog
        {
            readonly List<Action> undo = new List<Action>();
            public void Remember(Component c)
            {
                object key = c.PrimaryKey;
                bool stored = c.Stored;
                string loaded = c.LoadedKey;
                undo.Add(() => { c.PrimaryKey = key; c.Stored = stored; c.LoadedKey = loaded; });
            }
            public void Remember(ComponentCollection c, List<Component> removed)
            {
                var copy = removed.ToList();
                undo.Add(() => { removed.Clear(); removed.AddRange(copy); });
            }
            public void Restore() { for (int i = undo.Count - 1; i >= 0; i--) undo[i](); }
        }

        // Runs a change in its own (nested) transaction: all or nothing, in the store and on the objects.
        internal static Result Atomic(string name, Func<SaveLog, Result> change)
        {
            using (DataStore.Lock())
            {
                Result r = DataStore.BeginTransaction(name);
                if (r.HasFailed) return r;
                var log = new SaveLog();
                try { r = change(log); }
                catch (Exception e) { r = new Result(null, -1, ResultSeverity.Error, e.Message, e); }
                if (r.IsSuccess) r = r + DataStore.Commit(name);
                else
                {
                    DataStore.Rollback(name);
                    log.Restore();
                }
                return r;
            }
        }

        public virtual Result Add() { return Atomic("Add", log => AddCore(log, Recursive)); }
        public virtual Result Update() { return Atomic("Update", log => UpdateCore(log, Recursive)); }
        public virtual Result Delete() { return Atomic("Delete", log => DeleteCore(log, Recursive)); }

        internal Result AddCore(SaveLog log, bool recursive)
        {
            ClassMeta m = Meta;
            if (m.KeyProp == null || m.KeyProp.GetSetMethod(true) == null) return Result.Error(GetType().Name + " has no settable key property " + KeyProperty + ".");
            Result r = Validate();
            if (r.HasFailed) return r;
            r = CheckUnique(m, null);
            if (r.HasFailed) return r;
            log.Remember(this);
            PrimaryKey = DataStore.NextKey(m.Table, m.KeyColumn);
            DataStore.Insert(m.Table, ToColumns(m));
            Stored = true;
            LoadedKey = KeyText;
            if (recursive) r = r + SaveChildren(log);
            return r;
        }

        internal Result UpdateCore(SaveLog log, bool recursive)
        {
            ClassMeta m = Meta;
            if (m.KeyProp == null) return Result.Error(GetType().Name + " has no key property " + KeyProperty + ".");
            var row = DataStore.FindByKey(m.Table, m.KeyColumn, KeyText);
            if (row == null) return new Result(-1, ResultSeverity.Error, "There is no " + m.Table + " " + KeyText + " to update.");
            Result r = Validate();
            if (r.HasFailed) return r;
            r = CheckUnique(m, KeyText);
            if (r.HasFailed) return r;
            log.Remember(this);
            DataStore.Update(row, ToColumns(m));
            Stored = true;
            LoadedKey = KeyText;
            if (recursive) r = r + SaveChildren(log);
            return r;
        }

        // A new row (never stored, or its row is gone).
        internal bool IsNewRow()
        {
            if (!Stored) return true;
            ClassMeta m = Meta;
            return DataStore.FindByKey(m.Table, m.KeyColumn, KeyText) == null;
        }

        internal Result SaveChildren(SaveLog log)
        {
            Result r = Result.Success;
            foreach (ComponentCollection c in children.Values.ToList())
            {
                r = r + c.SaveItems(log, true);
                if (r.HasFailed) return r;
            }
            return r;
        }

        internal Result DeleteCore(SaveLog log, bool recursive)
        {
            ClassMeta m = Meta;
            if (m.KeyProp == null) return Result.Error(GetType().Name + " has no key property " + KeyProperty + ".");
            var row = DataStore.FindByKey(m.Table, m.KeyColumn, KeyText);
            if (row == null) return Result.NoDataFound;
            log.Remember(this);
            if (recursive) DeleteChildRows(m, KeyText);
            DataStore.Delete(row);
            Stored = false;
            return Result.Success;
        }

        // Deletes the rows of every child collection of class m under key (and theirs).
        static void DeleteChildRows(ClassMeta m, string key)
        {
            foreach (ClassMeta.ChildMeta c in m.Children)
            {
                ClassMeta item = ClassMeta.Get(c.ItemType);
                foreach (var row in DataStore.Rows(item.Table))
                {
                    if (!StoreValue.SameKey(DataStore.Value(row, c.ParentColumn), key)) continue;
                    string itemKey = DataStore.Value(row, item.KeyColumn);
                    if (StoreValue.SameKey(itemKey, "1")) continue;
                    if (item != m) DeleteChildRows(item, itemKey);
                    DataStore.Delete(row);
                }
            }
        }

        // Makes the object a new empty one (key 1), keeping its user and flags.
        public virtual Result Clear()
        {
            ClassMeta m = Meta;
            Component fresh = (Component)Activator.CreateInstance(GetType());
            fresh.autoLoad = false;
            Extra = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            ForgetObjects();
            bool was = autoLoad;
            autoLoad = false;
            try
            {
                foreach (var p in m.Scalars.Values) p.SetValue(this, p.GetValue(fresh, null), null);
            }
            finally { autoLoad = was; }
            if (m.KeyProp != null && m.KeyProp.GetSetMethod(true) != null) m.KeyProp.SetValue(this, m.KeyProp.GetValue(fresh, null), null);
            ForgetObjects();
            Stored = false;
            LoadedKey = null;
            return Result.Success;
        }

        // Follows a property path ("Incident.PersonIncKey", "IncidentType.Category.CategoryName") by reflection; a first
        // segment naming this object's class is skipped. Null when a step is missing or null.
        public object GetProperty(string propertyPath)
        {
            if (string.IsNullOrEmpty(propertyPath)) return null;
            string[] segs = propertyPath.Split('.');
            object cur = this;
            int i = 0;
            if (segs.Length > 1 && string.Equals(segs[0], GetType().Name, StringComparison.OrdinalIgnoreCase) && FindProperty(GetType(), segs[0]) == null) i = 1;
            for (; i < segs.Length && cur != null; i++)
            {
                PropertyInfo p = FindProperty(cur.GetType(), segs[i]);
                if (p != null) { cur = p.GetValue(cur, null); continue; }
                Component c = cur as Component;
                string s;
                if (c != null && c.Extra.TryGetValue(segs[i], out s) && i == segs.Length - 1) return s;
                return null;
            }
            return cur;
        }
        static PropertyInfo FindProperty(Type t, string name)
        {
            try
            {
                PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                return p != null && p.CanRead && p.GetIndexParameters().Length == 0 ? p : null;
            }
            catch (AmbiguousMatchException)
            {
                return t.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
            }
        }

        // ---- transactions ----

        public IProvider GetProvider() { return DataStore.Provider; }
        public Result BeginTransaction() { return DataStore.Provider.BeginTransaction(); }
        public Result BeginTransaction(string name) { return DataStore.Provider.BeginTransaction(name); }
        public Result CommitTransaction() { return DataStore.Provider.Commit(); }
        public Result CommitTransaction(string name) { return DataStore.Provider.Commit(name); }
        public Result RollBackTransaction() { return DataStore.Provider.Rollback(); }
        public Result RollBackTransaction(string name) { return DataStore.Provider.Rollback(name); }

        public override string ToString() { return GetType().Name + " " + KeyText; }
    }

    // Base of every business collection. A filter property of a collection class calls SetFilter(column, value);
    // Load() then returns the rows of the item table that match every filter set.
    public abstract class ComponentCollection : Component, IComponentCollection
    {
        internal Component Owner;             // set for a child collection (Children)
        internal string ParentColumn;
        readonly List<Component> items = new List<Component>();
        readonly List<Component> removed = new List<Component>();
        readonly List<KeyValuePair<string, object>> filters = new List<KeyValuePair<string, object>>();
        readonly List<KeyValuePair<string, bool>> order = new List<KeyValuePair<string, bool>>();
        int max;

        // The class of the items (ComponentCollection<T> says T).
        protected virtual Type ItemType { get { return null; } }

        // Sets a filter of Load(): the column (or property path from the item class) must equal value
        // (an int compares with a stored key, a business object by its key). null, or the int 0 (an unset key), removes it.
        protected void SetFilter(string column, object value)
        {
            filters.RemoveAll(f => string.Equals(f.Key, column, StringComparison.OrdinalIgnoreCase));
            if (value != null && !(value is int && (int)value == 0)) filters.Add(new KeyValuePair<string, object>(column, value));
        }

        // The in-memory items (for the classes' own rules).
        protected IList<Component> Items { get { return items.AsReadOnly(); } }

        public int Count { get { return items.Count; } }
        public int MaxCollectionRecords { set { max = value; } }

        public Result Add(IComponent item)
        {
            Component c = item as Component;
            if (c == null) return Result.Error("Only business objects can be added to a collection.");
            Type t = ItemType;
            if (t != null && !t.IsInstanceOfType(c)) return Result.Error("A " + c.GetType().Name + " cannot be added to a " + GetType().Name + ".");
            if (!items.Contains(c)) items.Add(c);
            removed.Remove(c);
            return Result.Success;
        }
        public Result Remove(IComponent item)
        {
            Component c = item as Component;
            if (c == null) return Result.NoDataFound;
            Component found = items.Contains(c) ? c : items.FirstOrDefault(x => x.GetType() == c.GetType() && StoreValue.SameKey(x.KeyText, c.KeyText));
            if (found == null) return Result.NoDataFound;
            items.Remove(found);
            if (found.Stored && !removed.Contains(found)) removed.Add(found);
            return Result.Success;
        }
        public Result RemoveByKey(object key)
        {
            IComponent found;
            FindByKey(key, out found);
            return found == null ? Result.NoDataFound : Remove(found);
        }
        public Result FindByKey(object key, out IComponent item)
        {
            string k = StoreValue.Format(key);
            item = items.FirstOrDefault(x => StoreValue.SameKey(x.KeyText, k));
            return item == null ? Result.NoDataFound : Result.Success;
        }

        public override Result Load() { return LoadItems(null); }
        public Result Load(DBOperativeCollection where) { return LoadItems(where); }
        public Result Load(bool flag) { return LoadItems(null); }
        public override Result LoadByKey() { return LoadItems(null); }
        public override Result LoadByID() { return LoadItems(null); }
        public override Result Inquire() { return LoadItems(null); }

        internal Result LoadItems(DBOperativeCollection where)
        {
            Type t = ItemType;
            if (t == null) return Result.Error(GetType().Name + " does not name its item class.");
            ClassMeta m = ClassMeta.Get(t);
            using (DataStore.Lock())
            {
                var all = new List<KeyValuePair<string, object>>();
                if (Owner != null) all.Add(new KeyValuePair<string, object>(ParentColumn, Owner.KeyInt));
                all.AddRange(filters);
                List<System.Data.DataRow> rows;
                try { rows = PathQuery.Select(m, all, where, order, max); }
                catch (PathQueryException e) { return new Result(null, -1, ResultSeverity.Error, e.Message, e); }
                items.Clear();
                removed.Clear();
                foreach (var row in rows)
                {
                    Component c = (Component)Activator.CreateInstance(t);
                    c.SetUserInfo(UserInfo);
                    c.FromRow(m, row);
                    items.Add(c);
                }
                return items.Count == 0 ? Result.NoDataFound : Result.Success;
            }
        }

        // Sorts Load()'s rows by this column (or property path of the item class); a later call adds a further key.
        public void SetOrderBy(string column, OrderByDirection direction)
        {
            order.RemoveAll(o => string.Equals(o.Key, column, StringComparison.OrdinalIgnoreCase));
            order.Add(new KeyValuePair<string, bool>(column, direction == OrderByDirection.Descending));
        }

        public IEnumerator GetEnumerator() { return items.ToList().GetEnumerator(); }

        // Empties the collection and its filters (a child collection stays tied to its parent; the order is kept).
        public override Result Clear()
        {
            items.Clear();
            removed.Clear();
            filters.Clear();
            return Result.Success;
        }

        // Saves every item: new ones are added, stored ones updated; a child collection also deletes the stored items removed from it.
        public override Result Add() { return Atomic("Add", log => SaveItems(log, Recursive)); }
        public override Result Update() { return Atomic("Update", log => SaveItems(log, Recursive)); }
        public override Result Delete()
        {
            return Atomic("Delete", log =>
            {
                Result r = Result.Success;
                foreach (Component c in items.ToList())
                    if (c.Stored)
                    {
                        Result d = c.DeleteCore(log, Recursive);
                        if (d.HasFailed) return d;
                    }
                items.Clear();
                return r;
            });
        }

        internal Result SaveItems(SaveLog log, bool recursive)
        {
            Result r = Result.Success;
            if (Owner != null)
            {
                log.Remember(this, removed);
                foreach (Component gone in removed.ToList())
                {
                    if (!gone.IsNewRow())
                    {
                        Result d = gone.DeleteCore(log, recursive);
                        if (d.HasFailed) return d;
                    }
                    removed.Remove(gone);
                }
            }
            foreach (Component c in items.ToList())
            {
                if (Owner != null) c.SetParent(ParentColumn, Owner);
                Result s = c.IsNewRow() ? c.AddCore(log, recursive) : c.UpdateCore(log, recursive);
                if (s.HasFailed) return s;
            }
            return r;
        }

    }

    // A collection of items of class T (T's table).
    public abstract class ComponentCollection<T> : ComponentCollection where T : Component, new()
    {
        protected override Type ItemType { get { return typeof(T); } }
        public T this[int index] { get { return (T)Items[index]; } }
    }

    // What the store needs to know of a business-object class, found by reflection (and by reading the reference and
    // collection properties of a fresh instance once, while Component.Probing keeps it from loading anything).
    internal sealed class ClassMeta
    {
        internal sealed class RefMeta
        {
            public string Property;
            public string Column;
            public Type Target;
        }
        internal sealed class ChildMeta
        {
            public string Property;
            public string ParentColumn;
            public Type ItemType;
        }

        public Type Type;
        public string Table;
        public PropertyInfo KeyProp;
        public string KeyColumn;
        public Type KeyType;
        public string[] IDProps;
        public Dictionary<string, PropertyInfo> Scalars = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
        public List<RefMeta> Refs = new List<RefMeta>();
        public List<ChildMeta> Children = new List<ChildMeta>();

        static readonly Dictionary<Type, ClassMeta> cache = new Dictionary<Type, ClassMeta>();
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static readonly object sync = new object();

        static readonly Type[] scalarTypes = { typeof(string), typeof(int), typeof(long), typeof(short), typeof(double), typeof(float), typeof(decimal), typeof(bool), typeof(DateTime) };

        public static bool IsScalar(Type t)
        {
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            return scalarTypes.Contains(u);
        }

        public static ClassMeta Get(Type t)
        {
            lock (sync)
            {
                ClassMeta m;
                if (cache.TryGetValue(t, out m)) return m;
                m = Build(t);
                cache[t] = m;
                return m;
            }
        }

        // The business-object class of this simple name (e.g. "Incident" -> Welririx.Incident.Incident); null if none.
        public static Type FindClass(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (sync)
            {
                Type t;
                if (classes.TryGetValue(name, out t)) return t;
                List<Type> found = TypeFinder.FindAll(x => !x.IsAbstract && typeof(Component).IsAssignableFrom(x)
                    && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                t = found.FirstOrDefault(x => x.Namespace == "Welririx.Incident") ?? found.FirstOrDefault();
                if (t != null) classes[name] = t;
                return t;
            }
        }

        static ClassMeta Build(Type t)
        {
            var m = new ClassMeta { Type = t, Table = t.Name };
            bool was = Component.Probing;
            Component.Probing = true;
            try
            {
                Component probe = (Component)Activator.CreateInstance(t);
                m.KeyProp = probe.KeyProp;
                m.KeyColumn = m.KeyProp != null ? m.KeyProp.Name : probe.KeyPropertyName;
                m.KeyType = m.KeyProp != null ? m.KeyProp.PropertyType : typeof(int);
                m.IDProps = probe.IDPropertyNames;

                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (p.GetIndexParameters().Length > 0 || !p.CanRead) continue;
                    if (p.DeclaringType == typeof(Component) || p.DeclaringType == typeof(ComponentCollection)) continue;
                    if (m.KeyProp != null && p.Name == m.KeyProp.Name) continue;
                    if (IsScalar(p.PropertyType))
                    {
                        if (p.GetGetMethod() != null && p.GetSetMethod() != null && !m.Scalars.ContainsKey(p.Name)) m.Scalars[p.Name] = p;
                        continue;
                    }
                    if (!typeof(IComponent).IsAssignableFrom(p.PropertyType)) continue;
                    var before = new HashSet<string>(probe.UsedRefColumns, StringComparer.OrdinalIgnoreCase);
                    object value;
                    try { value = p.GetValue(probe, null); }
                    catch (Exception) { continue; }
                    var coll = value as ComponentCollection;
                    if (coll != null && coll.Owner == probe && coll.ParentColumn != null)
                    {
                        Type item = ItemTypeOf(coll.GetType());
                        if (item != null) m.Children.Add(new ChildMeta { Property = p.Name, ParentColumn = coll.ParentColumn, ItemType = item });
                        continue;
                    }
                    string column = probe.UsedRefColumns.FirstOrDefault(c => !before.Contains(c));
                    if (column != null && value is Component)
                        m.Refs.Add(new RefMeta { Property = p.Name, Column = column, Target = value.GetType() });
                }
            }
            finally
            {
                Component.Probing = was;
            }
            return m;
        }

        static Type ItemTypeOf(Type coll)
        {
            for (Type t = coll; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ComponentCollection<>)) return t.GetGenericArguments()[0];
            return null;
        }

        public RefMeta FindRef(string name)
        {
            return Refs.FirstOrDefault(r => string.Equals(r.Property, name, StringComparison.OrdinalIgnoreCase))
                ?? Refs.FirstOrDefault(r => string.Equals(r.Column, name, StringComparison.OrdinalIgnoreCase));
        }
        public ChildMeta FindChildren(string name)
        {
            return Children.FirstOrDefault(c => string.Equals(c.Property, name, StringComparison.OrdinalIgnoreCase));
        }
        public bool HasMember(string name)
        {
            return (KeyProp != null && string.Equals(name, KeyProp.Name, StringComparison.OrdinalIgnoreCase))
                || Scalars.ContainsKey(name) || FindRef(name) != null || FindChildren(name) != null;
        }
        // The reference or child-collection property of this class that reaches class other.
        public string MemberOfClass(Type other)
        {
            RefMeta r = Refs.FirstOrDefault(x => x.Target == other);
            if (r != null) return r.Property;
            ChildMeta c = Children.FirstOrDefault(x => x.ItemType == other);
            return c == null ? null : c.Property;
        }
        // The key, the scalar properties and the references.
        public IEnumerable<string> DefaultColumns()
        {
            if (KeyProp != null) yield return KeyProp.Name;
            foreach (string s in Scalars.Keys) yield return s;
            foreach (RefMeta r in Refs) yield return r.Property;
        }
    }
}
