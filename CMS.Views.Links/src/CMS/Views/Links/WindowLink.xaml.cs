/*
 * A modal dialog that edits a link through the view model set as its DataContext; ShowDialog
 * returns true after OK and false after Cancel.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Links
{
    /// <summary>
    /// Interaction logic for WindowLink.xaml
    /// </summary>
    public partial class WindowLink : IView
    {
        #region Constructors

        public WindowLink()
        {
            InitializeComponent();
            Title = ResX.CMS.EditLink;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The getter returns null when the DataContext is not an IViewModel.
        /// </summary>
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
