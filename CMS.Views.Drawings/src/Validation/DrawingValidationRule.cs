/*
 * Rejects a drawing whose Number is empty or whitespace. It reads the pending value from the
 * binding group, so the check runs on input not yet committed to the model.
 */
using CMS.Tools;
using CMS.ViewModels;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace CMS.Views.Drawings.Validation
{
    class DrawingValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The cast requires that this rule is attached to a BindingGroup; any other value
            // throws InvalidCastException.
            BindingGroup bindingGroup = (BindingGroup)value;

            foreach (var element in bindingGroup.Items.OfType<CMS.Model.Drawing>())
            {
                // Stops at the first blank Number, so a single message is reported however many
                // drawings fail.
                if (string.IsNullOrWhiteSpace((string)bindingGroup.GetValue(element, "Number")))
                {
                    return new ValidationResult(false, ResX.CMS.NumberRequired);
                }
            }

            return ValidationResult.ValidResult;
        }
    }
}
