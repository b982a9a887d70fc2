using System;
using System.Collections;
using System.Data;

namespace Welririx.CDR.CodeEnforcement
{
    public interface ICase : Welririx.Core.Business.IComponent
    {
        Welririx.CDR.IApplication Application { get; }
        int CaseKey { get; set; }
        string CaseNumber { set; }
    }
    public interface ICaseCollection : Welririx.Core.Business.IComponentCollection { }
}
