using CMS.Model;

namespace CMS.WPF.Converters
{
    /// <summary>
    /// Shows employees, e.g. the responsibles of a meeting item, as one line of their names.
    /// </summary>
    public class EmployeeToListConverter : ListConverter<Employee>
    {
        protected override string GetText(Employee employee)
        {
            return employee.Name;
        }
    }
}
