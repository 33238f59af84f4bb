using CMS.Model;
using CMS.ResX;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace CMS.Views.Todo.Validation
{
    public class TodoItemValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            foreach (TodoItem item in ((BindingGroup)value).Items.OfType<TodoItem>())
            {
                // A missing responsible person fails the whole group, blocking the save.
                if (item.Responsible == null)
                {
                    return new ValidationResult(false, CMS.ResX.CMS.ResponsiblePersonRequired);
                }
            }

            return ValidationResult.ValidResult;
        }
    }
}
