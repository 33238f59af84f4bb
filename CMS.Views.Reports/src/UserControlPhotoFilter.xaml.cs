/*
 * Keeps the photos of a report whose taken date lies between the two date pickers, using the base
 * class's range check. An item that isn't IPhotoFilterable is left out, while a photo with no
 * taken date passes.
 */
using CMS.Controllers.Reports;
using CMS.Model;
using System;
using System.Collections.Generic;

namespace CMS.Views.Reports
{
    /// <summary>
    /// Narrows the photos of a report to those taken between the dates the user picks.
    /// </summary>
    public partial class UserControlPhotoFilter : UserControlFilter
    {
        public UserControlPhotoFilter()
        {
            InitializeComponent();
        }

        public override bool PassesFilter<T>(T item)
        {
            return item is IPhotoFilterable filterable && InRange(filterable.PhotoTaken, datePickerPhotoTakenFrom, datePickerPhotoTakenTo);
        }

        public override IEnumerable<Tuple<ModuleType, ReportDataType>> ModuleDataTypes
        {
            get
            {
                // The filter is offered only for the list data of the photos module.
                return new Tuple<ModuleType, ReportDataType>[]
                {
                    Tuple.Create(ModuleType.Photos, ReportDataType.List)
                };
            }
        }
    }
}
