using System;
using System.Collections;
using System.Data;

namespace Welririx.Core.Data
{
    using Welririx.Core;
    public class CDBSchema { }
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
        public Result Init(CDBSchema schema, IProvider provider) { throw new NotImplementedException(); }
        public Result Select_AsSingleTable(DBOperativeCollection select, DBOperativeCollection where, object orderBy, ref Welririx.Core.Data.Paging.DataSetPager result) { throw new NotImplementedException(); }
    }
    public class DBOperativeCollection
    {
        public void Add(object operative) { throw new NotImplementedException(); }
        public int Count { get { throw new NotImplementedException(); } }
    }
    public class IDOperativeByCommonID
    {
        public IDOperativeByCommonID(string family, string column) { throw new NotImplementedException(); }
        public IDOperativeByCommonID(string family, string column, ComparisonOperator op, object value) { throw new NotImplementedException(); }
    }
    public class IDOpFreeForm
    {
        public IDOpFreeForm(string sql) { throw new NotImplementedException(); }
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
    public enum OrderByDirection { Ascending }
    public class SchemaLoader
    {
        public Result AddToSchemaByCommonID(string family, string path, ref CDBSchema schema) { throw new NotImplementedException(); }
        public Result GenerateSchemaByCommonID(string family, string path, ref CDBSchema schema) { throw new NotImplementedException(); }
    }
}
namespace Welririx.Core.Data.Paging
{
    public class DataSetPager
    {
        public DataTablePager[] Tables { get { throw new NotImplementedException(); } }
    }
    public class DataTablePager { }
}
