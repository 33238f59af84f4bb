using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// Holds one warranty of a project for its edit dialog; the caller saves or drops it.
  /// </summary>
  public class WarrantyViewModel : ViewModel
  {
    public WarrantyViewModel(Warranty warranty)
    {
      CurrentWarranty = warranty;
    }

    public Warranty CurrentWarranty { get; }
  }
}
