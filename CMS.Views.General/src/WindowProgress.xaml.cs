namespace CMS.Views.General
{
    using System.Windows;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Shows the progress of a work; the caller closes it when the work ends, and a cancel reaches
    /// the work through the view model.
    /// </summary>
    public partial class WindowProgress : Window, IView
    {
        public WindowProgress()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }
    }
}
