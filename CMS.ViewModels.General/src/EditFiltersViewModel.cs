/*
 * Holds the list of filter entries that a filter editing view binds to.
 */
using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels.General;

public class EditFiltersViewModel(List<FilterModel> filters) : ViewModel
{
    public List<FilterModel> Filters { get; set; } = filters;
}
