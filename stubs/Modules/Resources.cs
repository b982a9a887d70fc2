using System;
using System.Collections;
using System.Data;

namespace Welririx.Resources
{
    public interface IEmployee : Welririx.Core.Business.IComponent
    {
        string EmployeeID { get; set; }
    }
}
