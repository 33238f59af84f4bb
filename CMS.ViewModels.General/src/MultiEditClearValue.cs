using CMS.ResX;

namespace CMS.ViewModels.General
{
  /// <summary>
  /// Zusatzobjekt, um einzelne Felder im MultiEdit zu leeren.
  /// </summary>
  public class MultiEditClearValue : IMultiEditItem
  {
    public string Name
    {
      get
      {
        return "(" + CMS.ResX.CMS.ClearValue + ")";
      }
    }
  }
}
