using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// Holds one modification of a project's contract for its edit dialog; the caller saves or drops
  /// it.
  /// </summary>
  public class ModificationViewModel : ViewModel
  {
    public ModificationViewModel(Modification modification)
    {
      CurrentModification = modification;
    }

    public Modification CurrentModification { get; }
  }
}
