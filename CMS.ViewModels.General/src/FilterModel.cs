/*
 * Wraps one model filter definition with a display name and a checked state for a list in a
 * configuration dialog. Name and IsChecked raise change notification only when their value
 * differs.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Linq.Expressions;

namespace CMS.ViewModels.General;

// Dient zur Darstellung von Abfragen im Konfigurationsfenster
public class FilterModel(CMS.Model.FilterDefinition filter) : NotifyObject
{
    private string? name;
    private bool isChecked;

    /// <summary>
    /// Set once from the constructor argument.
    /// </summary>
    public CMS.Model.FilterDefinition Filter { get; private set; } = filter;

    public string? Name
    {
        get => name;
        set
        {
            if (name != value)
            {
                name = value;
                OnPropertyChanged(() => Name);
            }
        }
    }
    public bool IsChecked
    {
        get => isChecked;
        set
        {
            if (isChecked != value)
            {
                isChecked = value;
                OnPropertyChanged(() => IsChecked);
            }
        }
    }
}
