/*
 * Wraps one contract for the contract dialog, and the instance cannot be swapped afterwards.
 */
using CMS.Controllers;
using CMS.Controllers.Projects;
using CMS.Model;
using ES.Tools.Core.MVVM;
using CMS.ResX;

namespace CMS.ViewModels.Projects
{
	public class ContractViewModel : ViewModel
	{
		public ContractViewModel(Contract contract)
		{
			CurrentContract = contract;
		}

		public Contract CurrentContract { get; }
	}
}
