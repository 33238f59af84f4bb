using CMS.Model;
using CMS.ResX;

namespace CMS.ViewModels.General
{
  /// <summary>
  /// Generisches Auswahl-Objekt zur Darstellung in Multi-Edit-Auswahlboxen.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class MultiEditItem<T> : IMultiEditItem
  {
    public MultiEditItem(T item, string name)
    {
      this.Item = item;
      this.Name = name;
    }

    public string Name { get; }

    public T Item { get; }
  }
}
