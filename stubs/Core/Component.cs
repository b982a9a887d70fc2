// Stand-in for the suite's business-object base (Welririx.Core.Business): every business object of the
// module and of the other modules' stand-ins derives from Component or ComponentCollection<T>.
// Persistence is generic, by reflection, into the XML-backed store (Welririx.Core.Data.DataStore):
//  * table = the class name; key property = "<ClassName>Key" (int) unless KeyProperty says otherwise;
//  * a column for every public read/write instance property of type string, int, double, decimal, bool, DateTime;
//  * a reference to another business object is a get-only property returning Ref<T>("Name"): column "Name"
//    holds the referenced key; the referenced object is loaded on first use; an unset reference reads key 1;
//  * a child collection is a get-only property returning Children<TColl>("ParentColumn"): the rows of the item
//    table whose ParentColumn holds this object's key; saved with the parent when ProcessCollectionsRecursively.
using System;
using System.Collections;
using System.Collections.Generic;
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

        // A referenced business object, stored as its key in the column named like the property.
        protected T Ref<T>(string property) where T : Component, new() { throw new NotImplementedException(); }

        // The child collection whose items hold this object's key in their column parentColumn.
        protected TColl Children<TColl>(string parentColumn) where TColl : ComponentCollection, new() { throw new NotImplementedException(); }

        // Checks of the class's own, run by Add and Update before the row is written.
        protected virtual Result Validate() { return Result.Success; }

        public object PrimaryKey { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool AutoLoad { set { throw new NotImplementedException(); } }
        public bool ProcessCollectionsRecursively { set { throw new NotImplementedException(); } }
        public IUserInfo UserInfo { get { throw new NotImplementedException(); } }

        public virtual Result Load() { throw new NotImplementedException(); }
        public virtual Result LoadByKey() { throw new NotImplementedException(); }
        public virtual Result LoadByID() { throw new NotImplementedException(); }
        public virtual Result Inquire() { throw new NotImplementedException(); }
        public virtual Result Add() { throw new NotImplementedException(); }
        public virtual Result Update() { throw new NotImplementedException(); }
        public virtual Result Delete() { throw new NotImplementedException(); }
        public virtual Result Clear() { throw new NotImplementedException(); }
        public object GetProperty(string propertyPath) { throw new NotImplementedException(); }

        public IProvider GetProvider() { throw new NotImplementedException(); }
        public Result BeginTransaction() { throw new NotImplementedException(); }
        public Result BeginTransaction(string name) { throw new NotImplementedException(); }
        public Result CommitTransaction() { throw new NotImplementedException(); }
        public Result CommitTransaction(string name) { throw new NotImplementedException(); }
        public Result RollBackTransaction() { throw new NotImplementedException(); }
        public Result RollBackTransaction(string name) { throw new NotImplementedException(); }
    }

    // Base of every business collection. A filter property of a collection class calls SetFilter(column, value);
    // Load() then returns the rows of the item table that match every filter set.
    public abstract class ComponentCollection : Component, IComponentCollection
    {
        protected void SetFilter(string column, object value) { throw new NotImplementedException(); }

        public int Count { get { throw new NotImplementedException(); } }
        public int MaxCollectionRecords { set { throw new NotImplementedException(); } }
        public Result Add(IComponent item) { throw new NotImplementedException(); }
        public Result Remove(IComponent item) { throw new NotImplementedException(); }
        public Result RemoveByKey(object key) { throw new NotImplementedException(); }
        public Result FindByKey(object key, out IComponent item) { throw new NotImplementedException(); }
        public Result Load(DBOperativeCollection where) { throw new NotImplementedException(); }
        public Result Load(bool flag) { throw new NotImplementedException(); }
        public void SetOrderBy(string column, OrderByDirection direction) { throw new NotImplementedException(); }
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
    }

    // A collection of items of class T (T's table).
    public abstract class ComponentCollection<T> : ComponentCollection where T : Component, new()
    {
        public T this[int index] { get { throw new NotImplementedException(); } }
    }
}
