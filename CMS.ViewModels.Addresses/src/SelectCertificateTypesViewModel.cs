/*
 * Offers every certificate type from the controller as a checkable item and reports which are
 * checked. The item list is built once on first read and cached, so checks persist between reads.
 * SelectedCertificateTypes filters the checked items, in list order, into a new read-only list on
 * each read.
 */
using CMS.Controllers.Addresses;
using CMS.Model;
using CMS.WPF.MVVM;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Linq;

namespace CMS.ViewModels.Addresses {
    public class SelectCertificateTypesViewModel : ViewModel {
        List<SelectableItem<CertificateType>> certificateTypes;
        private readonly AddressesController manager;
        public SelectCertificateTypesViewModel(AddressesController manager) {
            this.manager = manager;
        }
        public List<SelectableItem<CertificateType>> CertificateTypes {
            get {
                if (certificateTypes == null) {
                    certificateTypes = new List<SelectableItem<CertificateType>>();
                    manager.GetCertificateTypes().ForEach(x => {
                        // Each item wraps the type and is given the type's Name.
                        certificateTypes.Add(new SelectableItem<CertificateType>(x, x.Name));
                    });
                }
                return certificateTypes;
            }
        }
        public System.Collections.Generic.IReadOnlyList<CertificateType> SelectedCertificateTypes {
            get {
                // The result is a snapshot; items checked later do not change a list already
                // returned.
                return CertificateTypes.Where(x => x.IsSelected).Select(x => x.Item).ToList().AsReadOnly();
            }
        }
    }
}
