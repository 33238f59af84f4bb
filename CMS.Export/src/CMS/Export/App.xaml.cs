/*
 * Startup entry point. It reads three command-line arguments (connection name, debug flag, target
 * file), registers the path, database and progress services, and hands control to ExportManager,
 * which runs the login, the selection and the XML export.
 */
using System.Windows;
using CMS.Export.Helpers;
using CMS.Model;
using CMS.Tools.Infrastructure;

namespace CMS.Export
{
    /// <summary>
    /// App.xaml 
    /// </summary>
    public partial class App
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {            
            // With fewer than three arguments the process ends with exit code -1 before any
            // service is registered. Any arguments after the third are ignored.
            if (e.Args.Length < 3)
            {
                MessageBox.Show("Es wurden zu wenige oder falsche Befehlszeilenargumente übergeben!", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                Current.Shutdown(-1);
                return;
            }

            var connection = e.Args[0];

            // A value that does not parse as a boolean, such as "yes", leaves debug false instead
            // of failing.
            bool.TryParse(e.Args[1], out bool debug);

            var fileName = e.Args[2];

            // Registration happens here, before ExportAddresses, so the services are in place for
            // everything that runs during the export.
            RegisterServices();

            ExportManager.Debug = debug;
            ExportManager.ExportAddresses(connection, fileName);                      
        }

        private static void RegisterServices()
        {
            Services.RegisterService<IPathResolver>(new DefaultPathResolver());
            Services.RegisterService<IDBResolver>(new DefaultDBResolver());            
            Services.RegisterService<IProgressProvider>(new ProgressProvider());
        }
    }
}
