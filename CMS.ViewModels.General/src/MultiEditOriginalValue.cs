using CMS.ResX;

namespace CMS.ViewModels.General
{
  /// <summary>
  /// Zusatzobjekt wegem <null> im MultiEdit.
  /// </summary>
  public class MultiEditOriginalValue : IMultiEditItem
  {
    public string Name
    {
      get
      {
        return "(" + CMS.ResX.CMS.KeepValue + ")";
      }
    }
  }
}
