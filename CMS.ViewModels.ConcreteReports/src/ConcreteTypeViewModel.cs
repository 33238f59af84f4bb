using CMS.Controllers;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Windows.Input;

namespace CMS.ViewModels.ConcreteReports
{
    /// <summary>
    /// Edits one concrete type of a register: its supplier, number and classes. The caller owns
    /// the controller and saves or refreshes the type after the dialog.
    /// </summary>
    public class ConcreteTypeViewModel : ViewModel
    {
        private readonly GeneralController manager;

        /// <param name="isSite">true for a type of the project's register: its supplier is one of the project's companies</param>
        public ConcreteTypeViewModel(GeneralController manager, Concrete concreteType, bool isSite, bool canEdit)
        {
            this.manager = manager;
            CurrentConcreteType = concreteType;
            IsSite = isSite;
            CanEdit = canEdit;

            SelectSupplierCommand = new ActionCommand(param => SelectSupplierCommandExecute(), param => CanEdit);
            SelectExpositionClassesCommand = new ActionCommand(param => SelectExpositionClassesCommandExecute(), param => CanEdit);
        }

        public Concrete CurrentConcreteType { get; }

        public bool IsSite { get; }

        public bool CanEdit { get; }

        public List<string> StrengthClasses => ConcreteData.Instance.StrengthClasses.ConvertAll(x => x.Name);

        public List<string> ConsistencyClasses => ConcreteData.Instance.ConsistencyClasses.ConvertAll(x => x.Name);

        public List<string> MoistureClasses => ConcreteData.Instance.MoistureClasses.ConvertAll(x => x.Name);

        public List<string> StrengthDevelopments => ConcreteData.Instance.StrengthDevelopments.ConvertAll(x => x.Name);

        public ICommand SelectSupplierCommand { get; }
        private void SelectSupplierCommandExecute()
        {
            var model = new SelectCompaniesViewModel(IsSite ? manager.GetCompanies(UserSession.Instance.CurrentProjectID.Value) : manager.GetCompanies(), false);
            if (ViewFactory.Instance.CreateView(model, true).ShowDialog() == true && model.SelectedCompany != null)
            {
                CurrentConcreteType.Company = model.SelectedCompany;
                // The entity does not notify; the bindings through the type read it again.
                OnPropertyChanged(nameof(CurrentConcreteType));
            }
        }

        public ICommand SelectExpositionClassesCommand { get; }
        private void SelectExpositionClassesCommandExecute()
        {
            var model = new ExpositionClassesViewModel(CurrentConcreteType.ExpositionClass, ConcreteData.Instance.ExpositionClasses);
            if (ViewFactory.Instance.CreateView(model, true).ShowDialog() == true)
            {
                CurrentConcreteType.ExpositionClass = model.ExpositionClassesString;
                OnPropertyChanged(nameof(CurrentConcreteType));
            }
        }
    }
}
