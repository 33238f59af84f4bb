/*
 * Dialog for editing several links at once. The title comes from a resource string, and the view
 * model is the DataContext, exposed through IView. The OK and Cancel buttons set DialogResult,
 * which closes the window when it is shown with ShowDialog.
 */
using System.Windows;
using CMS.ResX;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Links
{
    /// <summary>
    /// Interaction logic for WindowMultiEditLinks.xaml
    /// </summary>
    public partial class WindowMultiEditLinks : IView
    {
        #region Constructors

        public WindowMultiEditLinks()
        {
            InitializeComponent();
            Title = ResX.CMS.EditMultipleItems;
        }

        #endregion

        #region Properties

        public IViewModel ViewModel { get => DataContext as IViewModel; set => DataContext = value; }

        #endregion

        #region Methods

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        #endregion

    }
}
