using System.Collections.Generic;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Links
{
    /// <summary>
    /// Bulk editor for several links at once: the area, category and usage, each with an Edit
    /// flag. Nothing reaches the links until ApplyMultiEditValues runs, and then only for fields
    /// whose flag is on; saving is left to the caller.
    /// </summary>
    public class MultiEditLinksViewModel : ViewModel
    {
        private string area = ResX.CMS.KeepValue;
        private string category = ResX.CMS.KeepValue;
        private string usage = ResX.CMS.KeepValue;
        private bool editArea;
        private bool editCategory;
        private bool editUsage;

        public MultiEditLinksViewModel(List<Link> links)
        {
            Links = links;
        }

        public List<Link> Links { get; }

        public string Area
        {
            get { return area; }
            set
            {
                if (area != value)
                {
                    area = value;
                    OnPropertyChanged(() => Area);
                }
            }
        }

        /// <summary>
        /// Turning a flag on empties its field, which stands at the KeepValue text while off;
        /// turning it off shows that text again.
        /// </summary>
        public bool EditArea
        {
            get { return editArea; }
            set
            {
                if (editArea != value)
                {
                    editArea = value;
                    Area = value ? null : ResX.CMS.KeepValue;
                    OnPropertyChanged(() => EditArea);
                }
            }
        }

        public string Category
        {
            get { return category; }
            set
            {
                if (category != value)
                {
                    category = value;
                    OnPropertyChanged(() => Category);
                }
            }
        }

        public bool EditCategory
        {
            get { return editCategory; }
            set
            {
                if (editCategory != value)
                {
                    editCategory = value;
                    Category = value ? null : ResX.CMS.KeepValue;
                    OnPropertyChanged(() => EditCategory);
                }
            }
        }

        public string Usage
        {
            get { return usage; }
            set
            {
                if (usage != value)
                {
                    usage = value;
                    OnPropertyChanged(() => Usage);
                }
            }
        }

        public bool EditUsage
        {
            get { return editUsage; }
            set
            {
                if (editUsage != value)
                {
                    editUsage = value;
                    Usage = value ? null : ResX.CMS.KeepValue;
                    OnPropertyChanged(() => EditUsage);
                }
            }
        }

        /// <summary>
        /// Writes each field whose flag is on into every link.
        /// </summary>
        public void ApplyMultiEditValues()
        {
            foreach (var link in Links)
            {
                if (EditArea)
                {
                    link.Area = Area;
                }
                if (EditCategory)
                {
                    link.Category = Category;
                }
                if (EditUsage)
                {
                    link.Usage = Usage;
                }
            }
        }
    }
}
