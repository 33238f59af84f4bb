/*
 * Maps each module to the fixed list of filters its panel offers and builds filter definitions for
 * the one module given at construction. Filter names use the same resource lookup and fallback as
 * column headers. A module without an entry, such as ProjectList, offers no filters.
 */
using CMS.Model;
using System.Collections.Generic;
using System.Linq;

namespace CMS.ViewModels.General
{
    /// <summary>
    /// The filters that each module's panel offers, and their names.
    /// </summary>
    public class FilterFactory
    {
        /// <summary>
        /// Static and shared by all instances; the array order is the order in which GetFilters
        /// returns the filters.
        /// </summary>
        private static readonly Dictionary<ModuleType, FilterType[]> filters = new Dictionary<ModuleType, FilterType[]>
        {
            [ModuleType.Acquisition] = new[] { FilterType.Status, FilterType.Country, FilterType.Client, FilterType.BuildingType, FilterType.ProjectManager, FilterType.ContractType, FilterType.TenderType, FilterType.Region, FilterType.AwardedCompany },
            [ModuleType.Addresses] = new[] { FilterType.Category, FilterType.Country, FilterType.Field, FilterType.Town },
            [ModuleType.ConcreteReports] = new[] { FilterType.WBSItem, FilterType.ConstructionElement, FilterType.ConcreteType, FilterType.PressureStrengthClass, FilterType.MonitoringClass, FilterType.ConcreteCuring, FilterType.Supplier },
            [ModuleType.DailyReports] = new[] { FilterType.WBSItem, FilterType.Company, FilterType.Machine, FilterType.Material },
            [ModuleType.Deficiencies] = new[] { FilterType.WBSItem, FilterType.Location, FilterType.DeficiencyType, FilterType.Status, FilterType.Causer, FilterType.CauserStatus, FilterType.Occasion, FilterType.CreatedBy },
            [ModuleType.Drawings] = new[] { FilterType.WBSItem, FilterType.Designer, FilterType.DrawingKind, FilterType.DrawingType, FilterType.DesignPhase, FilterType.DesignState },
            [ModuleType.Links] = new[] { FilterType.Area, FilterType.Category, FilterType.Usage },
            [ModuleType.Meetings] = new[] { FilterType.WBSItem, FilterType.Date, FilterType.Company, FilterType.Responsible, FilterType.CreatedBy },
            [ModuleType.Photos] = new[] { FilterType.WBSItem, FilterType.Date, FilterType.PhotoTaken, FilterType.Responsible, FilterType.Occasion },
            [ModuleType.Performance] = new[] { FilterType.Contract, FilterType.Status, FilterType.Region, FilterType.ProjectManager },
            [ModuleType.Projects] = new[] { FilterType.Contract, FilterType.Status, FilterType.Region, FilterType.ProjectManager, FilterType.Country, FilterType.CostAccount },
            [ModuleType.QC] = new[] { FilterType.WBSItem, FilterType.Location, FilterType.Category, FilterType.CheckedBy },
            [ModuleType.Todo] = new[] { FilterType.Project, FilterType.Priority, FilterType.TodoStatus, FilterType.Responsible, FilterType.CreatedBy },
        };

        private readonly ModuleType module;

        public FilterFactory(ModuleType module)
        {
            this.module = module;
        }

        /// <summary>
        /// Gets every filter the module's panel offers.
        /// </summary>
        public List<CMS.Model.FilterDefinition> GetFilters()
        {
            // An unlisted module gives an empty array instead of throwing, so the result is an
            // empty list.
            var types = filters.TryGetValue(this.module, out var list) ? list : new FilterType[0];
            // Each definition holds only the module and the filter type, and every call builds a
            // new list.
            return types.Select(x => new CMS.Model.FilterDefinition { Module = this.module, FilterType = x }).ToList();
        }

        public static string GetFilterHeader(FilterType filterType)
        {
            // Goes through ColumnFactory.GetText, so a FilterType and a ColumnType with the same
            // name, such as Status, get the same header text.
            return ColumnFactory.GetText(filterType.ToString());
        }
    }
}
