/*
 * Checks a WPF binding group before its edits commit: each Employee item in the group must have a
 * non-blank pending LastName, or the group fails with a localized message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;

using CMS.Model;
using CMS.ResX;

namespace CMS.Views.Addresses.Validation
{
  public class EmployeeValidationRule : ValidationRule
  {
    public override ValidationResult Validate( object value, CultureInfo cultureInfo )
    {
      // The rule must be in a BindingGroup's rules, because the cast throws for any other value.
      BindingGroup bindingGroup = ( BindingGroup )value;

      foreach ( Employee employee in bindingGroup.Items.OfType<Employee>() )
      {
        if ( string.IsNullOrWhiteSpace( ( string )bindingGroup.GetValue( employee, "LastName" ) ) )
        {
          return new ValidationResult( false, ResX.CMS.EmployeeNameRequired );
        }
      }

      return ValidationResult.ValidResult;
    }
  }
}
