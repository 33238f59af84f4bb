/*
 * Holds one employee, fixed at construction, as the binding source for an editing view.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    public class EditEmployeeDataViewModel : ViewModel {
        public EditEmployeeDataViewModel(Employee employee) {
            CurrentEmployee = employee;
        }
        public Employee CurrentEmployee { get; }
    }
}
