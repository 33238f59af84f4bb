/*
 * Builds a selectable list of exposition classes and keeps it in step with a text of class names
 * separated by commas or spaces. The constructor wraps each class in an ExpositionClassModel and
 * marks the classes named in the given text as selected. Every selection change is then relayed as
 * a change of ExpositionClassesString, which joins the selected names back into text.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace CMS.ViewModels.ConcreteReports
{
    public class ExpositionClassesViewModel : ViewModel
    {
        public ExpositionClassesViewModel(string expositionClassesString, List<ExpositionClass> expositionClasses)
        {
            ExpositionClasses = expositionClasses.ConvertAll(x =>
            {
                var model = new ExpositionClassModel(x);
                // A selection change on any wrapper re-announces the joined string, so a bound
                // text field follows the checkboxes.
                model.SelectionChanged += (sender, args) => OnPropertyChanged(() => ExpositionClassesString);
                return model;
            });
            if (!string.IsNullOrWhiteSpace(expositionClassesString))
            {
                // Both "A, B" and "A B" yield [A, B], and matching against Name is exact and
                // case-sensitive.
                var expClasses = expositionClassesString.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                foreach (var item in ExpositionClasses)
                {
                    if (expClasses.Contains(item.Name))
                    {
                        item.IsSelected = true;
                    }
                }
            }
        }

        public List<ExpositionClassModel> ExpositionClasses { get; private set; }

        public ListCollectionView ListCollectionView
        {
            get
            {
                // A new view is built on each read, grouped by the wrapped class's Category and
                // sorted by Category, then by Name.
                return new ListCollectionView(ExpositionClasses)
                {
                    GroupDescriptions =
                    {
                        new PropertyGroupDescription("Item.Category")
                    },
                    SortDescriptions =
                    {
                        new System.ComponentModel.SortDescription("Item.Category", System.ComponentModel.ListSortDirection.Ascending),
                        new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending)
                    }
                };
            }
        }

        public string ExpositionClassesString
        {
            get
            {
                // Example: selected names A, B and A again give "A, B". The ", " separator splits
                // back into the same names in the constructor.
                return string.Join(", ", ExpositionClasses.Where(x => x.IsSelected).Select(x => x.Name).Distinct());
            }
        }
    }

    /// <summary>
    /// Adds selection to an ExpositionClass, and the base constructor receives null as its second
    /// argument.
    /// </summary>
    public class ExpositionClassModel : CMS.WPF.MVVM.SelectableItem<ExpositionClass>
    {
        public ExpositionClassModel(ExpositionClass item)
            : base(item, null)
        { }
    }
}
