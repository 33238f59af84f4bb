using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ES.Tools.Core.MVVM
{
    /// <summary>
    /// Knows which view shows which view model (the programs register the pairs at start) and
    /// creates that view for a view model.
    /// </summary>
    public class ViewFactory
    {
        readonly Dictionary<Type, Type> views = new Dictionary<Type, Type>();

        public static ViewFactory Instance { get; } = new ViewFactory();

        /// <summary>
        /// Maps the view model type, and the types derived from it that have no entry of their
        /// own, to the view type.
        /// </summary>
        public void Register<TViewModel, TView>()
        {
            views[typeof(TViewModel)] = typeof(TView);
        }

        /// <summary>
        /// Creates the view registered for the view model's type, or for its nearest registered
        /// base type, and hands it the view model. A dialog is owned by the active window, so it
        /// stays in front of it.
        /// </summary>
        public IView CreateView(IViewModel viewmodel, bool isDialog = false)
        {
            var type = viewmodel.GetType();
            while (type != null && !views.ContainsKey(type))
            {
                type = type.BaseType;
            }

            if (type == null)
            {
                throw new InvalidOperationException("No view is registered for " + viewmodel.GetType().FullName);
            }

            var view = (IView)Activator.CreateInstance(views[type]);
            if (isDialog)
            {
                var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                if (owner != null && !ReferenceEquals(owner, view))
                {
                    view.Owner = owner;
                }
            }

            view.ViewModel = viewmodel;
            return view;
        }

        /// <summary>
        /// The same as <see cref="CreateView(IViewModel, bool)"/>, for the callers that name the
        /// flag isModal.
        /// </summary>
        public IView CreateView(ViewModel viewmodel, bool isModal) => CreateView((IViewModel)viewmodel, isModal);
    }
}
