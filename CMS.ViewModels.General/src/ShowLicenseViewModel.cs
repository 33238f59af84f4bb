/*
 * Turns license text into a FlowDocument for display, with one paragraph per array line, in order.
 */
using ES.Tools.Core.MVVM;
using System.Windows.Documents;

namespace CMS.ViewModels.General
{
  public class ShowLicenseViewModel : ViewModel
  {
    public ShowLicenseViewModel(string[] license)
    {
      Doc = new FlowDocument();
      Doc.Blocks.Clear();
      foreach (var line in license)
      {
        var run = new Run(line);
        Doc.Blocks.Add(new Paragraph(run));
      }
    }

    public FlowDocument Doc { get; private set; }


  }
}
