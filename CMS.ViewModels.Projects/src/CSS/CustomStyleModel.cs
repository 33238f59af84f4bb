namespace CMS.ViewModels.Projects.CSS
{
  /// <summary>
  /// A style sheet the user picks from a file when choosing this entry.
  /// </summary>
  public class CustomStyleModel : StyleModelBase
  {
    public override string Name => FileName ?? ResX.CMS.CustomStyleSheet;
  }
}
