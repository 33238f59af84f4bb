#region Using Directives
using CMS.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
#endregion

namespace CMS.Views.Acquisition.Validation
{
    /// <summary>
    /// Validation rule for opportunity name.
    /// </summary>
    public class OpportunityValidationRule : ValidationRule
    {
        /// <summary>
        /// Validates the data bound to its property.
        /// </summary>
        /// <param name="value">BindingGroup</param>
        /// <param name="cultureInfo">Windows culture info.</param>
        /// <returns>Validation result</returns>
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            // The rule must be attached to a BindingGroup; any other value makes this cast throw.
            BindingGroup bindingGroup = (BindingGroup)value;

            // Items that are not Opportunity are skipped, and an empty group is valid.
            foreach (Opportunity item in bindingGroup.Items.OfType<Opportunity>())
            {
                // Reads the proposed, uncommitted value, so a null, empty or whitespace-only name
                // fails before reaching the model.
                if (String.IsNullOrWhiteSpace((String)bindingGroup.GetValue(item, "Name")))
                {
                    // The first invalid item ends the check; later items are not examined.
                    return new ValidationResult(false, ResX.CMS.OpportunityNameIsRequired);
                }

            }

            return ValidationResult.ValidResult;
        }
    }
}
