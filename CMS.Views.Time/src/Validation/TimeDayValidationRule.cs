/*
 * Checks every TimeDay row in a binding group, reading the group's proposed values so unsaved
 * edits are validated. Rows are checked in order and the first failure is returned, with start,
 * end and category required and the break optional.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using CMS.Model;

namespace CMS.Views.Time.Validation
{
    internal class TimeDayValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The rule must be attached to a BindingGroup, since any other value makes this cast
            // throw.
            var bindingGroup = (BindingGroup) value;

            foreach (var obj in bindingGroup.Items.OfType<TimeDay>())
            {
                var start = (DateTime?) bindingGroup.GetValue(obj, "Start");
                var end = (DateTime?) bindingGroup.GetValue(obj, "End");
                var @break = (DateTime?) bindingGroup.GetValue(obj, "Break");
                var cat = (TimeCategory) bindingGroup.GetValue(obj, "Category");

                if (start == null)
                    return new ValidationResult(false, ResX.CMS.StartTimeRequired);

                if (end == null)
                    return new ValidationResult(false, ResX.CMS.EndTimeRequired);

                if (end < start)
                    return new ValidationResult(false, ResX.CMS.EndCannotBeEarlierThanStart);

                if (cat == null)
                    return new ValidationResult(false, ResX.CMS.CategoryRequired);

                if (@break == null)
                    continue;

                // Only the break's time of day counts: start 08:00 and end 12:00 give 4 hours, so
                // a 04:30 break fails.
                if (@break.Value.TimeOfDay > end - start)
                    return new ValidationResult(false, ResX.CMS.BreakCannotBeGreaterThanWorkingTime);
            }

            return ValidationResult.ValidResult;
        }
    }
}
