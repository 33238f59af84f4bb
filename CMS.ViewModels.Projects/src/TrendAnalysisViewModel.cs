using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// The trend of a project's performance: its entries of every month, and those up to the month
  /// shown in the performance list, oldest first.
  /// </summary>
  public class TrendAnalysisViewModel : ViewModel
  {
    public TrendAnalysisViewModel(string projectName, List<Performance> performances, List<Performance> currentPerformances)
    {
      ProjectName = projectName;
      Performances = performances;
      CurrentPerformances = currentPerformances;
    }

    public string ProjectName { get; }

    public List<Performance> Performances { get; }

    public List<Performance> CurrentPerformances { get; }
  }
}
