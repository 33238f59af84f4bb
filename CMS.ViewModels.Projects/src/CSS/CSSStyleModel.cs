using System.IO;

namespace CMS.ViewModels.Projects.CSS
{
  /// <summary>
  /// A style sheet shipped in the program's Templates/CSS folder, shown by its file name.
  /// </summary>
  public class CSSStyleModel : StyleModelBase
  {
    public CSSStyleModel(string fileName)
    {
      FileName = fileName;
    }

    public override string Name => Path.GetFileNameWithoutExtension(FileName);
  }
}
