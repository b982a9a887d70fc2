using System;
using System.Collections;
using System.Data;

namespace Welririx.Search
{
    using Welririx.Core;
    using Welririx.Core.Data;
    public abstract class SearchApplet : Welririx.UI.Web.ChildVisualApplet
    {
        public virtual Result DefaultSelectRule() { throw new NotImplementedException(); }
        public System.Web.UI.Control GetByID(string controlId) { throw new NotImplementedException(); }
        public Result InitView(bool modal, string url) { throw new NotImplementedException(); }
        public Result InitView(bool modal, bool flag, string url) { throw new NotImplementedException(); }
        public Result InitView(bool modal, bool flag, string url, bool flag2, string family, string expireColumn) { throw new NotImplementedException(); }
        public virtual Result PerformSearch() { throw new NotImplementedException(); }
        public Result PerformSearch(DBOperativeCollection where, bool flag) { throw new NotImplementedException(); }
        public virtual Result SelectRecord() { throw new NotImplementedException(); }
    }
}
