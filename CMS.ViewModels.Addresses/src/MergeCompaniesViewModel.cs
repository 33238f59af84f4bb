/*
 * Holds two companies to be merged and which one takes priority; PriorityCompany is Company1 until
 * Company1Selected is set false, then Company2.
 */
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    public class MergeCompaniesViewModel : ViewModel {
        public MergeCompaniesViewModel(Company company1, Company company2) {
            Company1 = company1;
            Company2 = company2;
        }
        public Company Company1 { get; }
        public Company Company2 { get; }
        public bool Company1Selected { get; set; } = true;

        public Company PriorityCompany {
            get { return Company1Selected ? Company1 : Company2; }
        }
    }
}
