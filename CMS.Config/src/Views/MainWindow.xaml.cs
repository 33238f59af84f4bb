/*
 * Main ribbon window of the configuration tool. On its first activation it builds a
 * ConfigViewModel for the connection name given on the command line. If that view model has no
 * connections, it runs quick help and then the add-connection command; otherwise it checks the
 * connection. Status events from the view model are marshalled to the UI thread and written into a
 * flow document log, each line stamped with the time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Fluent;
using CMS.Config.Helpers;
using CMS.Config.ViewModels;
using CMS.WPF;

namespace CMS.Config.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        private delegate void UpdateStatusCallback(string status, bool bold, bool lineBreak);

        public MainWindow()
        {
            InitializeComponent();

            Activated += MainWindow_Activated;
        }

        private ConfigViewModel Init(string connectionName)
        {
            var viewModel = new ConfigViewModel(connectionName);
            DataContext = viewModel;
            // Dispatcher.Invoke runs SetStatus synchronously on the reader's thread at Background
            // priority, so status events raised on other threads can still touch the document.
            viewModel.StatusChanged += (sender, e) => reader.Dispatcher.Invoke(new UpdateStatusCallback(this.SetStatus), System.Windows.Threading.DispatcherPriority.Background, new object[] { e.Status, e.Bold, e.LineBreak });
            return viewModel;
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            // Activated fires each time the window regains focus, so the handler unsubscribes
            // itself and the setup runs only once.
            Activated -= MainWindow_Activated;

            ConfigViewModel viewModel;
            // Element 0 is the program itself, so args[1] is the first real argument. With no
            // argument, the view model is created with a null connection name.
            string[] args = Environment.GetCommandLineArgs();
            if (args == null || args.Length < 2)
                viewModel = Init(null);
            else
                viewModel = Init(args[1]);

            if (viewModel.DatabaseConnections.Any() == false)
            {
                if (viewModel.QuickHelpCommand.CanExecute(null))
                    viewModel.QuickHelpCommand.Execute(null);

                if (viewModel.AddDatabaseConnectionCommand.CanExecute(null))
                    viewModel.AddDatabaseConnectionCommand.Execute(null);
            }
            else
                if (viewModel.CheckConnectionCommand.CanExecute(null))
                    viewModel.CheckConnectionCommand.Execute(null);
        }

        private void SetStatus(string status, bool bold, bool lineBreak)
        {
            // With lineBreak false, the last paragraph is replaced instead of kept. A series of
            // progress messages then overwrites one line rather than adding new ones.
            if(!lineBreak && doc.Blocks.Count > 0)
            {
                doc.Blocks.Remove(doc.Blocks.Last());
            }

            var paragraph = new Paragraph();

            paragraph.Inlines.Add(DateTime.Now.ToShortTimeString()+": ");

            if (bold)
                paragraph.Inlines.Add(new Bold(new Run(status)));
            else
                paragraph.Inlines.Add(status);

            doc.Blocks.Add(paragraph);

            // Layout is updated first so the new paragraph has a position to scroll to.
            reader.UpdateLayout();
            if (doc.Blocks.Count > 0)
                doc.Blocks.LastBlock.BringIntoView();

           ApplicationHelper.DoEvents();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
