/*
 * Checks every TimePerformance row in a binding group against the group's proposed Start and End
 * values, returning the first missing time or reversed range it finds.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using CMS.Model;

namespace CMS.Views.Time.Validation
{
    internal class TimePerformanceValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var bindingGroup = (BindingGroup) value;

            foreach (var obj in bindingGroup.Items.OfType<TimePerformance>())
            {
                var start = (DateTime?) bindingGroup.GetValue(obj, "Start");
                var end = (DateTime?) bindingGroup.GetValue(obj, "End");

                if (start == null)
                    return new ValidationResult(false, ResX.CMS.StartTimeRequired);

                if (end == null)
                    return new ValidationResult(false, ResX.CMS.EndTimeRequired);

                // Equal start and end pass; only an end strictly earlier fails, for example 10:00
                // to 09:30.
                if (end < start)
                    return new ValidationResult(false, ResX.CMS.EndCannotBeEarlierThanStart);
            }

            return ValidationResult.ValidResult;
        }
    }
}
