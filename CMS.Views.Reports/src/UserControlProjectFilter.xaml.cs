using CMS.Controllers.Reports;
using CMS.Model;
using System;
using System.Collections.Generic;

namespace CMS.Views.Reports
{
    /// <summary>
    /// Narrows the projects of a report to award and contractual start dates between the dates the user picks.
    /// </summary>
    public partial class UserControlProjectFilter : UserControlFilter
    {
        public UserControlProjectFilter()
        {
            InitializeComponent();
        }

        public override bool PassesFilter<T>(T item)
        {
            return item is IProjectFilterable filterable && InRange(filterable.AwardDate, datePickerAwardDateFrom, datePickerAwardDateTo) && InRange(filterable.ContractualStartDate, datePickerContractualStartDateFrom, datePickerContractualStartDateTo);
        }

        public override IEnumerable<Tuple<ModuleType, ReportDataType>> ModuleDataTypes
        {
            get
            {
                return new Tuple<ModuleType, ReportDataType>[]
                {
                    Tuple.Create(ModuleType.Projects, ReportDataType.List)
                };
            }
        }
    }
}
