using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// Holds one currency of a project for its edit dialog; the caller saves or drops it.
  /// </summary>
  public class CurrencyViewModel : ViewModel
  {
    public CurrencyViewModel(Currency currency)
    {
      CurrentCurrency = currency;
    }

    public Currency CurrentCurrency { get; }
  }
}
