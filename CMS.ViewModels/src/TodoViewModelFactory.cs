using System;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels
{ 
    public class TodoViewModelFactory
    {
        private static readonly Lazy<TodoViewModelFactory> instanceHolder = new Lazy<TodoViewModelFactory>(() => new TodoViewModelFactory());

        private Type viewModelType;
        private readonly HashSet<ModuleType> modules;

        private TodoViewModelFactory()
        {
            modules = new HashSet<ModuleType>();
        }

        public static TodoViewModelFactory Instance => instanceHolder.Value;

        public void RegisterModule(ModuleType module)
        {
            modules.Add(module);
        }

        public void RegisterViewModel<T>()
            where T : ViewModel
        {
            // A second registration throws instead of replacing the first.
            if (viewModelType != null)
            {
                throw new ApplicationException("ViewModel already registered.");
            }

            viewModelType = typeof(T);
        }

        public ViewModel CreateViewModel(ModuleType module, int itemID, int? projectID, DateTime? dueDate, int? responsibleID, string description)
        {
            if (!modules.Contains(module))
            {
                throw new ApplicationException("Module not found.");
            }

            if (viewModelType == null)
            {
                throw new ApplicationException("No ViewModel registered.");
            }

            // The result is cast to ViewModel, which RegisterViewModel's constraint guarantees for
            // the registered type.
            var instance = Activator.CreateInstance(viewModelType, module, itemID, projectID, dueDate, responsibleID, description);

            return (ViewModel) instance;
        }
    }
}
