namespace CMS.Views.General
{
    using System.ComponentModel;
    using System.Windows;

    using CMS.ViewModels.General;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// The log of a running work: lists each message the view model hands on, and can be closed
    /// only once the view model allows it.
    /// </summary>
    public partial class WindowMessages : Window, IView
    {
        public WindowMessages()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set
            {
                DataContext = value;
                // The view model keeps no messages, so the list is filled as they come.
                (value as MessagesViewModel).NewMessage += (sender, args) =>
                {
                    listBoxMessages.Items.Add(args.Message);
                    listBoxMessages.ScrollIntoView(args.Message);
                };
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = !(DataContext as MessagesViewModel).CanClose;
            base.OnClosing(e);
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
