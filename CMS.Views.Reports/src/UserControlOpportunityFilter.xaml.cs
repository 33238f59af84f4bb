/*
 * A report filter for the acquisition module's opportunities that combines the base class's
 * InRange checks over two pairs of date pickers.
 */
using CMS.Controllers.Reports;
using CMS.Model;
using System;
using System.Collections.Generic;

namespace CMS.Views.Reports
{
    /// <summary>
    /// Narrows the opportunities of a report to submission and award dates between the dates the user picks.
    /// </summary>
    public partial class UserControlOpportunityFilter : UserControlFilter
    {
        public UserControlOpportunityFilter()
        {
            InitializeComponent();
        }

        public override bool PassesFilter<T>(T item)
        {
            // An item that is not an IOpportunityFilterable is always dropped. An item with no
            // award date passes the award check, so with Submission From set to 1 March and To
            // left empty, an item submitted on 5 March stays.
            return item is IOpportunityFilterable filterable && InRange(filterable.SubmissionDate, datePickerSubmissionDateFrom, datePickerSubmissionDateTo) && InRange(filterable.AwardDate, datePickerAwardDateFrom, datePickerAwardDateTo);
        }

        public override IEnumerable<Tuple<ModuleType, ReportDataType>> ModuleDataTypes
        {
            get
            {
                return new Tuple<ModuleType, ReportDataType>[]
                {
                    Tuple.Create(ModuleType.Acquisition, ReportDataType.OPPORTUNITIES)
                };
            }
        }
    }
}
