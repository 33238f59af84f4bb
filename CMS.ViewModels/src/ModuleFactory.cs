/*
 * A lazily created singleton that maps module types to resource dictionary URIs and turns them
 * into data templates on demand. RegisterModule only records the URI. GetModuleTemplate loads the
 * dictionary on the first request, reads its "ModuleDataTemplate" entry and caches the result, so
 * later requests skip loading. TryCreateAllModules resolves every registered type in turn and so
 * also fills the cache.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CMS.Model;

namespace CMS.ViewModels
{
    public class ModuleFactory
    {
        /// <summary>
        /// Lazy creates the single instance on the first access to Instance.
        /// </summary>
        private static readonly Lazy<ModuleFactory> _lazy = new Lazy<ModuleFactory>(() => new ModuleFactory());

        private readonly Dictionary<ModuleType, string> moduleDictionary;
        /// <summary>
        /// The cache of resolved templates. If the entry is not a DataTemplate, the null from the
        /// as cast is cached too and returned on later calls.
        /// </summary>
        private readonly Dictionary<ModuleType, DataTemplate> buffer;

        private ModuleFactory()
        {
            moduleDictionary = new Dictionary<ModuleType, string>();
            buffer = new Dictionary<ModuleType, DataTemplate>();
        }

        public static ModuleFactory Instance
        {
            get
            {
                return _lazy.Value;
            }
        }

        public void RegisterModule(ModuleType type, string viewTemplate)
        {
            // Registering the same type again overwrites the URI, but a template already in the
            // cache for that type is still the one returned.
            moduleDictionary[type] = viewTemplate;
        }

        public DataTemplate GetModuleTemplate(ModuleType type)
        {
            if (buffer.ContainsKey(type))
            {
                return buffer[type];
            }

            if (moduleDictionary.ContainsKey(type))
            {
                var resourceDictionary =
                    new ResourceDictionary
                    {
                        Source = new Uri(moduleDictionary[type], UriKind.RelativeOrAbsolute)
                    };

                var template = resourceDictionary["ModuleDataTemplate"] as DataTemplate;

                buffer[type] = template;

                return template;
            }

            // A type that is neither cached nor registered throws.
            throw new ApplicationException("No matching module registered.");
        }

        /// <summary>
        /// Tries to create all registered modules.
        /// </summary>
        /// <returns><c>true</c> if all instantiations succeeded, <c>false</c> otherwise.</returns>
        internal bool TryCreateAllModules()
        {
            // The loop stops at the first failure. Both an exception and a null template count as
            // failure.
            foreach (var item in moduleDictionary)
            {
                try
                {
                    var template = GetModuleTemplate(item.Key);

                    if (template == null)
                    {
                        throw new ApplicationException("Module " + item.Value + " could not be created.");
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
