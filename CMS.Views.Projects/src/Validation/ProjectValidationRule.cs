using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

using CMS.Model;
using CMS.ResX;

namespace CMS.Views.Projects.Validation
{
   /// <summary>
   /// Binding-group rule that rejects the group when any Project in it has an empty or whitespace
   /// Name.
   /// </summary>
   class ProjectValidationRule : ValidationRule
   {
      public override ValidationResult Validate(object value, CultureInfo cultureInfo)
      {
         //value comes from the Validation object and is a reference to the BindingGroup
         BindingGroup bg = (BindingGroup)value;

         // Items that are not Project are ignored, and an empty group is valid.
         foreach (Project p in bg.Items.OfType<Project>())
         {
            //get the String property from the BindingGroup
            var projectName = (String)bg.GetValue(p, "Name");

            if (String.IsNullOrWhiteSpace(projectName))
               return new ValidationResult(false, CMS.ResX.CMS.NameRequired);
         }

         return ValidationResult.ValidResult;
      }
   }
}
