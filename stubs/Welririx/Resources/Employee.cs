// Stand-in for the Welririx platform (not the real product): the employee interfaces and component.
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Resources
{
    public interface IEmployeeBase
    {
        string EmployeeID { get; }
    }

    public interface IEmployee : IEmployeeBase, IComponent
    {
        new string EmployeeID { get; set; }
        bool IsInspector { get; }
        Result Clear();
    }

    /// <summary>
    /// An employee row; its key is the employee id (" " = none).
    /// </summary>
    public class Employee : BusinessComponent, IEmployee
    {
        public override string Application
        {
            get { return "Resources"; }
        }

        public string EmployeeID
        {
            get { return GetValue<string>("EmployeeID"); }
            set { SetValue("EmployeeID", value); }
        }

        public bool IsInspector
        {
            get { return GetValue<bool>("IsInspector"); }
        }
    }
}
