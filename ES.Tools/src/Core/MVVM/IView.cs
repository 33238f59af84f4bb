using System.Windows;

namespace ES.Tools.Core.MVVM
{
    /// <summary>
    /// A window that shows a view model; <see cref="ViewFactory"/> creates it.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Hands the view its view model.
        /// </summary>
        IViewModel ViewModel { set; }

        Window Owner { get; set; }

        bool Topmost { get; set; }

        bool? ShowDialog();

        void Show();

        void Hide();

        void Close();
    }
}
