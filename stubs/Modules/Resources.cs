// Stand-in for the suite's Resources module (Welririx.Resources): its employees, as business objects on the
// stand-in base with seed rows (table Employee). The signed-in user's employee (UserInfo.Employee) is one of them.
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Business;

namespace Welririx.Resources
{
    public interface IEmployee : Welririx.Core.Business.IComponent
    {
        string EmployeeID { get; set; }
    }

    public class Employee : Component, IEmployee
    {
        public int EmployeeKey { get; set; }
        public string EmployeeID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        protected override string[] IDProperties { get { return new[] { "EmployeeID" }; } }
    }
}
