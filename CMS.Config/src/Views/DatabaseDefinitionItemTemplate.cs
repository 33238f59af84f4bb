/*
 * Chooses a WPF data template for each DatabaseConnection by finding the definition with the same
 * DatabaseType and checking whether it is file-based. Items of any other type get a new, empty
 * DataTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using ES.Tools.Core.Infrastructure;
using System.Linq;
using System.Collections.Generic;
using CMS.DB;
using CMS.Controllers.Configuration;

namespace CMS.Config.Views
{
    internal class DatabaseDefinitionItemTemplate : DataTemplateSelector
    {
		/// <summary>
		/// Loaded once per selector instance. At design time it is left empty, so every connection
		/// falls back to the server template.
		/// </summary>
		private readonly List<DatabaseDefinition> databaseDefinitions;

		public DatabaseDefinitionItemTemplate()
        {
			databaseDefinitions = Utilities.IsDesignTime ? new List<DatabaseDefinition>() : DBFactory.Instance.GetDefinitions();
        }

        public DataTemplate FileDBTemplate { get; set; }
        public DataTemplate ServerDBTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var connection = item as DatabaseConnection;
            if (connection != null)
            {
                var definition = databaseDefinitions.FirstOrDefault(x => x.DatabaseType == connection.DatabaseType);

                // An unknown database type gets the server template, as does every connection when
                // the list is empty at design time.
                if (definition == null)
                    return ServerDBTemplate;
                else
                    return definition.IsFileDB ? FileDBTemplate : ServerDBTemplate;
            }
            else
                return new DataTemplate();
        }
    }
}
