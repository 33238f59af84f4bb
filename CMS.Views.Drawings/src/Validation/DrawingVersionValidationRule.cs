/*
 * Rejects a drawing version whose Index is empty or whitespace. It reads the proposed value from
 * the binding group, so uncommitted edits are checked before they reach the model.
 */
using CMS.Model;
using CMS.ViewModels;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CMS.Tools;

namespace CMS.Views.Drawings.Validation
{
    class DrawingVersionValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The rule works only when placed on a BindingGroup; a single bound value would make
            // this cast throw.
            BindingGroup bindingGroup = (BindingGroup)value;

            // Items of other types in the group are skipped, and the first blank Index ends
            // validation.
            foreach (var element in bindingGroup.Items.OfType<DrawingVersion>())
            {
                if (string.IsNullOrWhiteSpace((string)bindingGroup.GetValue(element, "Index")))
                {
                    return new ValidationResult(false, ResX.CMS.IndexRequired);
                }
            }

            return ValidationResult.ValidResult;
        }
    }
}
