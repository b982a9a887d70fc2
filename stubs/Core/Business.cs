using System;
using System.Collections;
using System.Data;

namespace Welririx.Core.Business
{
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Security;
    public class ComponentList
    {
        public Result Add(IComponent component, string id) { throw new NotImplementedException(); }
        public Result Add(string className, string id) { throw new NotImplementedException(); }
        public Result Clear() { throw new NotImplementedException(); }
        public IComponent GetByID(string id) { throw new NotImplementedException(); }
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
        public Result Remove(IComponent component, string id) { throw new NotImplementedException(); }
    }
    public class GenericCollection<T> : System.Collections.Generic.IEnumerable<T>, IDisposable
    {
        public void Add(T item) { throw new NotImplementedException(); }
        public int Count { get { throw new NotImplementedException(); } }
        public void Dispose() { throw new NotImplementedException(); }
        IEnumerator IEnumerable.GetEnumerator() { throw new NotImplementedException(); }
        public System.Collections.Generic.IEnumerator<T> GetEnumerator() { throw new NotImplementedException(); }
        public bool Remove(T item) { throw new NotImplementedException(); }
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
    public static class NullDefault
    {
        public static DateTime DateTimeDefault;
        public static string StringDefault;
    }
}
