/*
 * Builds a main-menu entry for a module. Header, description and a 16-pixel icon come from
 * ModuleTypeHelper, and IsEnabled follows the command by re-querying CanExecute(null) whenever the
 * command raises CanExecuteChanged.
 */
using CMS.Model;
using CMS.Model.Helpers;
using ES.Tools.Core.MVVM;
using System;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CMS2.ViewModels
{
    public class MainMenuItemModel : NotifyObject
    {

        #region Constructor
        public MainMenuItemModel(ModuleType module, ICommand command)
        {
            Command = command;
            (command as ActionCommand<object>).CanExecuteChanged += (_, __) => 
            {
                // The IsEnabled setter is a plain private auto-property that raises nothing, so
                // the change notification has to be raised here by hand.
                IsEnabled = (command as ActionCommand<object>).CanExecute(null);
                OnPropertyChanged("IsEnabled");
            };
            Header = GetHeader(module);
            Description = GetDescription(module);
            Bitmap = GetIcon(module, 16);
            // Sets the starting state, because the handler above only runs once the command raises
            // its first CanExecuteChanged.
            IsEnabled = (command as ActionCommand<object>).CanExecute(null);
        }
        #endregion

        #region Properties
        public string Header { get; private set; }
        public string Description { get; private set; }
        public ImageSource Bitmap { get; private set; }
        public ICommand Command { get; private set; }
        public bool IsEnabled { get; private set; }
        #endregion

        #region Private methods
        static private string GetHeader(ModuleType module)
        {
            return ModuleTypeHelper.GetName(module);
        }

        static private string GetDescription(ModuleType module)
        {
            return ModuleTypeHelper.GetDescription(module);
        }

        static private string GetIconUri(ModuleType module)
        {
            return ModuleTypeHelper.GetIconUri(module);
        }

        static public BitmapSource GetIcon(ModuleType module, int size)
        {
            var uri = GetIconUri(module);
            // A module without an icon URI gets a null image; passing null to the Uri constructor
            // would throw instead.
            if(uri == null)
            {
                return null;
            }

            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.UriSource = new Uri(uri, UriKind.Absolute);
            // Setting only the decode width keeps the aspect ratio and decodes a smaller bitmap;
            // size 16 decodes the icon 16 pixels wide whatever its stored size.
            bi.DecodePixelWidth = size;
            bi.EndInit();
            // Freezing makes the image read-only and usable from threads other than the one that
            // created it.
            bi.Freeze();
            return bi;
        }
        #endregion
    }
}
