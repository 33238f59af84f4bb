/*
 * Lists the projects module's contracts and drives adding, editing and deleting them through the
 * projects controller. The edit permission is computed once at construction, and all three
 * commands depend on it; delete and edit also need a selection. The contract list and each command
 * are created lazily and then cached. Adding creates the contract first and shows it in a modal
 * dialog before it joins the list.
 */
using CMS.Controllers.Projects;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;
using CMS.ResX;
using CMS.Controllers;

namespace CMS.ViewModels.Projects
{
	public class ContractsViewModel : ModuleViewModelBase<ProjectsController>
	{
		public ContractsViewModel() : base(new ProjectsController(UserSession.Instance.UserName))
		{
			// Asked once with no contract; the answer is never re-evaluated, so a permission
			// change needs a new view model.
			AddContractCommandCanExecute = manager.CanEdit(null);			
		}

		public bool CanEdit => AddContractCommandCanExecute;

		#region -=[ SelectedContract ]=-		

		private Contract selectedContract;
		public Contract SelectedContract
		{
			get
			{
				return selectedContract;
			}
			set
			{
				if (selectedContract != value)
				{
					selectedContract = value;
					OnPropertyChanged(() => SelectedContract);					
				}
			}
		}
		#endregion


		private ObservableCollection<Contract> contracts;
		public ObservableCollection<Contract> Contracts
		{
			get
			{
				if (contracts == null)
				{
					// Loaded from the controller on first access only; later changes go through
					// Add and Remove on this same collection.
					contracts = new ObservableCollection<Contract>(manager.GetContracts());
				}
				return contracts;
			}
		}


		public override ModuleType Module => ModuleType.Projects;

		#region -=[ AddContractCommand ]=-;

		private System.Windows.Input.ICommand addContractCommand;
		public System.Windows.Input.ICommand AddContractCommand
		{
			get
			{
				if (addContractCommand == null)
				{
					addContractCommand = new ActionCommand(
						(param) => this.AddContractCommandExecute(),
						(param) => this.AddContractCommandCanExecute
					);
				}
				return addContractCommand;
			}
		}
		private void AddContractCommandExecute()
		{
			Contract contract = manager.AddContract();
			if (contract != null)
			{
				ContractViewModel contractViewModel = new ContractViewModel(contract);
				// The dialog edits the already created contract; only a true result keeps it, and
				// it is then added to the list and selected.
				if (ViewFactory.Instance.CreateView(contractViewModel, true).ShowDialog() == true)
				{
					Contracts.Add(contract);
					SelectedContract = contract;
				}
				else
				{
					// A cancelled or closed dialog deletes the contract the controller just
					// created, so it does not remain without appearing in the list.
					manager.DeleteContract(contract);
				}
			}
		}
		private bool AddContractCommandCanExecute { get; }
		#endregion

		#region -=[ DeleteContractCommand ]=-;

		private System.Windows.Input.ICommand deleteContractCommand;
		public System.Windows.Input.ICommand DeleteContractCommand
		{
			get
			{
				if (deleteContractCommand == null)
				{
					deleteContractCommand = new ActionCommand(
						(param) => this.DeleteContractCommandExecute(),
						(param) => this.DeleteContractCommandCanExecute
					);
				}
				return deleteContractCommand;
			}
		}
		private void DeleteContractCommandExecute()
		{
			Contract contractToRemove = SelectedContract;
			// Deleted through the controller before it is removed from the bound collection.
			manager.DeleteContract(contractToRemove);
			Contracts.Remove(contractToRemove);
		}
		private bool DeleteContractCommandCanExecute => AddContractCommandCanExecute && SelectedContract != null;
		#endregion

		#region -=[ EditContractCommand ]=-;

		private System.Windows.Input.ICommand editContractCommand;
		public System.Windows.Input.ICommand EditContractCommand
		{
			get
			{
				if (editContractCommand == null)
				{
					editContractCommand = new ActionCommand(
						(param) => this.EditContractCommandExecute(),
						(param) => this.EditContractCommandCanExecute
					);
				}
				return editContractCommand;
			}
		}
		private void EditContractCommandExecute()
		{
			ContractViewModel contractViewModel = new ContractViewModel(SelectedContract);
			// The dialog result is ignored because the dialog works directly on the selected
			// contract instance.
			ViewFactory.Instance.CreateView(contractViewModel, true).ShowDialog();
		}
		private bool EditContractCommandCanExecute => AddContractCommandCanExecute && SelectedContract != null;

		#endregion


	}
}
