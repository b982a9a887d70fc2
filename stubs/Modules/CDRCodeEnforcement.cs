// Stand-in for the suite's Code Enforcement module (Welririx.CDR.CodeEnforcement): its cases, each opened on a CDR
// application (a case's number is its application's number), as business objects on the stand-in base with seed rows.
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement
{
    public interface ICase : Welririx.Core.Business.IComponent
    {
        Welririx.CDR.IApplication Application { get; }
        int CaseKey { get; set; }
        string CaseNumber { set; }
    }
    public interface ICaseCollection : Welririx.Core.Business.IComponentCollection { }

    public class Case : Component, ICase
    {
        public int CaseKey { get; set; }
        public string CaseNumber { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public Welririx.CDR.Application Application { get { return Ref<Welririx.CDR.Application>("Application"); } }
        Welririx.CDR.IApplication ICase.Application { get { return Application; } }
        protected override string[] IDProperties { get { return new[] { "CaseNumber" }; } }
    }

    public class CaseCollection : ComponentCollection<Case>, ICaseCollection { }
}
