namespace CMS.ViewModels.Projects.CSS
{
  /// <summary>
  /// A style sheet offered for the HTML export of a project: the file it is read from and the name
  /// the list shows.
  /// </summary>
  public abstract class StyleModelBase
  {
    public string FileName { get; set; }

    public abstract string Name { get; }

    public override string ToString() => Name;
  }
}
