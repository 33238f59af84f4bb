/*
 * Holds project and solicitation numbers and a list of contracts for editing; choosing a contract
 * copies its cost account into CostAccount, which can still be edited afterward.
 */
using CMS.Model;
using System.Collections.Generic;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Acquisition
{
    public class EnterProjectDataViewModel : ViewModel
    {
        private Contract selectedContract;

        public EnterProjectDataViewModel(List<Contract> contracts, string projectNumber, string solicitationNumber,
            bool alreadyConverted)
        {
            ProjectNumber = projectNumber;
            SolicitationNumber = solicitationNumber;
            Contracts = contracts;
            IsAlreadyConverted = alreadyConverted;
        }

        public string ProjectNumber { get; set; }

        public string SolicitationNumber { get; set; }

        public List<Contract> Contracts { get; }

        public Contract SelectedContract
        {
            get => selectedContract;
            set
            {
                // Reselecting the same contract, or clearing the selection to null, leaves
                // CostAccount unchanged, so manual edits are kept.
                if (selectedContract != value)
                {
                    selectedContract = value;
                    if (selectedContract != null)
                    {
                        CostAccount = selectedContract.CostAccount;
                        // CostAccount has no notifying setter, so only this call refreshes
                        // bindings after a contract is chosen.
                        OnPropertyChanged("CostAccount");
                    }
                }
            }
        }

        public string CostAccount { get; set; }

        public bool IsAlreadyConverted { get; }
    }
}
