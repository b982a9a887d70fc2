// Stand-in for the suite's business-object framework (Welririx.Core.Business): the business-object interfaces, the
// applet's component list, a generic list and the null defaults. The component base itself is in Component.cs.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;

namespace Welririx.Core.Business
{
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Security;
    // The business objects an applet works on, by id (insertion order is kept). GetEnumerator gives an IDictionaryEnumerator.
    public class ComponentList
    {
        readonly OrderedDictionary items = new OrderedDictionary(StringComparer.Ordinal);

        // Adds the component under id, replacing what was there.
        public Result Add(IComponent component, string id)
        {
            if (id == null) return Result.Error("A component needs an id.");
            if (items.Contains(id)) items.Remove(id);
            items.Add(id, component);
            return Result.Success;
        }
        // Creates the component of this moniker and adds it under id.
        public Result Add(string className, string id)
        {
            IComponent c = ServerApplication.NewComponent(className, null, null);
            if (c == null) return Result.Error("No business object class " + className + ".");
            return Add(c, id);
        }
        public Result Clear() { items.Clear(); return Result.Success; }
        public IComponent GetByID(string id)
        {
            if (id == null || !items.Contains(id)) return null;
            return (IComponent)items[id];
        }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public Result Remove(IComponent component, string id)
        {
            if (id != null && items.Contains(id))
            {
                items.Remove(id);
                return Result.Success;
            }
            return Result.NoDataFound;
        }
    }
    public class GenericCollection<T> : System.Collections.Generic.IEnumerable<T>, IDisposable
    {
        readonly System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();

        public void Add(T item) { list.Add(item); }
        public int Count { get { return list.Count; } }
        public void Dispose() { list.Clear(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public System.Collections.Generic.IEnumerator<T> GetEnumerator() { return list.GetEnumerator(); }
        public bool Remove(T item) { return list.Remove(item); }
    }
    public interface IComponent : IReadOnlyComponent
    {
        Result Add();
        bool AutoLoad { set; }
        Result BeginTransaction();
        Result BeginTransaction(string name);
        Result CommitTransaction();
        Result CommitTransaction(string name);
        Result Delete();
        object GetProperty(string propertyPath);
        IProvider GetProvider();
        Result Inquire();
        Result LoadByID();
        Result LoadByKey();
        object PrimaryKey { get; set; }
        bool ProcessCollectionsRecursively { set; }
        Result RollBackTransaction();
        Result RollBackTransaction(string name);
        Result Update();
        IUserInfo UserInfo { get; }
    }
    public interface IComponentCollection : IComponent, IEnumerable
    {
        Result Add(IComponent item);
        int Count { get; }
        Result FindByKey(object key, out IComponent item);
        Result Load(DBOperativeCollection where);
        Result Load(bool flag);
        int MaxCollectionRecords { set; }
        Result Remove(IComponent item);
        Result RemoveByKey(object key);
        void SetOrderBy(string column, OrderByDirection direction);
    }
    public interface IReadOnlyComponent
    {
        Result Clear();
        Result Load();
    }
    // What an unset date or string reads as.
    public static class NullDefault
    {
        public static DateTime DateTimeDefault = DateTime.MinValue;
        public static string StringDefault = "";
    }
}
