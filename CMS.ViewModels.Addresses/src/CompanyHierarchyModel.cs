/*
 * Wraps one company as a node of a tree that can be selected and expanded, building child nodes
 * only when they are first asked for. Reading SubItems creates one child node per sub-company and
 * hands each the same controller, so the tree grows a level at a time as it is browsed. Expanding
 * a node asks the controller to load details for that node's direct sub-companies.
 */
using CMS.Controllers.Addresses;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;
using System.Linq;

namespace CMS.ViewModels.Addresses {
    public class CompanyHierarchyModel : NotifyObject {
        private bool isSelected;
        private bool isExpanded;
        private ObservableCollection<CompanyHierarchyModel> subItems = null;
        private readonly AddressesController manager;

        /// <summary>
        /// With this constructor Company and manager stay null, so IsExpanded set to true and
        /// SubItems both need the other constructor.
        /// </summary>
        public CompanyHierarchyModel() { }
        public CompanyHierarchyModel(AddressesController manager, Company c) {
            Company = c;
            this.manager = manager;
        }
        public Company Company { get; private set; }
        public CompanyHierarchyModel Parent { get; private set; }
        public bool IsSelected {
            get { return isSelected; }
            set {
                if (isSelected != value) {
                    isSelected = value;
                    OnPropertyChanged(() => IsSelected);
                }
            }
        }
        public bool IsExpanded {
            get {
                return isExpanded;
            }
            set {
                if (isExpanded != value) {
                    isExpanded = value;
                    // Details load only on a change to true; collapsing loads nothing, and
                    // expanding again loads them again.
                    if (isExpanded) manager.LoadCompanyDetails(Company.SubCompanies.ToList());
                    OnPropertyChanged(() => IsExpanded);
                }
            }
        }
        public ObservableCollection<CompanyHierarchyModel> SubItems {
            get {
                // The child list is built once, so sub-companies added to Company later are not
                // shown.
                if (subItems == null) {
                    subItems = new ObservableCollection<CompanyHierarchyModel>();
                    foreach (var e in Company.SubCompanies) SubItems.Add(new CompanyHierarchyModel(manager, e));
                }
                return subItems;
            }
        }
    }
}
