/*
 * Code-behind for the links window: it shows the current view model's link either as a web page in
 * an embedded browser or, for file URIs, as a panel of clickable file icons, and it accepts
 * dragged text or files as new links. Export requests raised by the view model are routed to the
 * data grid, and the column layout is saved when the window unloads. The zoom slider value, a
 * percentage, is pushed into the loaded page through script when the slider changes and again
 * after each page finishes loading.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using CMS.Infrastructure.UserNotifications;
using CMS.ViewModels;
using CMS.ViewModels.Links;
using CMS.Views.Helpers;
using CMS.WPF.Controls;
using CMS.WPF.Drawing;
using mshtml;
using Path = System.IO.Path;

namespace CMS.Views.Links
{
    /// <summary>
    /// Interaction logic for WindowLinks.xaml
    /// </summary>
    public partial class WindowLinks
    {
        #region Constructors

        public WindowLinks()
        {
            InitializeComponent();
            // Unloaded stays subscribed, so columns are saved every time the window unloads,
            // whereas Loaded removes itself after its first run.
            Unloaded += Window_Unloaded;
            Loaded += Window_Loaded;
            DataContextChanged += Window_DataContextChanged;
        }

        /// <summary>
        /// Moves the ExportFile subscription from the old view model to the new one, so only the
        /// current view model's export requests reach this grid and a replaced one no longer calls
        /// into the window. A side that is null or not an IModuleViewModelBase is skipped.
        /// </summary>
        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IModuleViewModelBase unloaded)
            {
                unloaded.ExportFile -= VM_ExportFile;
            }

            if (e.NewValue is IModuleViewModelBase loaded)
            {
                loaded.ExportFile += VM_ExportFile;
            }
        }

        private void VM_ExportFile(object sender, Tools.General.ItemEventArgs<string> e)
        {
            dataGrid.Export(e.Item);
        }


        #endregion

        #region Methods

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes script-error suppression run only on the first load, even
            // if Loaded fires again.
            Loaded -= Window_Loaded;
            webBrowser.SupressScriptErrors();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            (DataContext as IModuleViewModelBase)?.SaveColumns();
        }


        /// <summary>
        /// The URL is read from the view model rather than the text box, so this event only
        /// triggers a refresh of the preview. With no LinksViewModel or a null URL, nothing
        /// changes.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var url = (DataContext as LinksViewModel)?.URL;
            if (url != null)
            {
                try
                {
                    if (url.IsFile)
                    {
                        gridWeb.Visibility = Visibility.Collapsed;
                        gridFiles.Visibility = Visibility.Visible;
                        // Clearing first means a path that is neither an existing file nor a
                        // directory leaves the panel empty.
                        wrapPanelFiles.Children.Clear();
                        if (File.Exists(url.LocalPath))
                        {
                            wrapPanelFiles.Children.Add(AddImage(url.LocalPath));
                        }
                        else if (Directory.Exists(url.LocalPath))
                        {
                            var diA1 = new DirectoryInfo(url.LocalPath);
                            // GetFiles lists only the directory's top-level files, one tile each,
                            // so subfolders get no tile.
                            foreach (var fi in diA1.GetFiles())
                            {
                                if (!fi.Exists) continue;
                                wrapPanelFiles.Children.Add(AddImage(fi.FullName));
                            }
                        }
                    }
                    else
                    {
                        gridWeb.Visibility = Visibility.Visible;
                        gridFiles.Visibility = Visibility.Collapsed;
                        webBrowser.Source = url;
                        // The zoom lives in the page's body style, so it is applied here and again
                        // in WebBrowser_LoadCompleted once the new page's document is loaded.
                        SetZoom(Zoom.Value);
                    }
                }
                catch (Exception ex)
                {
                    UserNotificationService.Instance.Notify(ex.Message, MessageType.Error, false);
                }
            }
        }

        /// <summary>
        /// Builds a 60-pixel-wide tile with a 32x32 icon above the wrapped, trimmed file name. Both
        /// children keep the full path in Tag, which Link_MouseDown reads to open the file. The
        /// method only creates the element, and callers add it to the panel.
        /// </summary>
        private static UIElement AddImage(string fileName)
        {
            var result = new StackPanel()
            {
                Width = 60,
                Orientation = Orientation.Vertical,
                Margin = new Thickness(2)
            };
            result.MouseEnter += (o, e) => { (o as System.Windows.Controls.Panel).Effect = new DropShadowEffect() { Opacity = 0.8, Direction = 225 }; };
            result.MouseLeave += (o, e) => { (o as System.Windows.Controls.Panel).Effect = null; };
            var image = new Image
            {
                Width = 32,
                Height = 32,
                Source = Images.GetIconFromFile(fileName),
                Tag = fileName,
                Cursor = Cursors.Hand,
                Margin = new Thickness(1),
                ToolTip = fileName
            };
            image.MouseDown += Link_MouseDown;

            var text = new TextBlock
            {
                FontSize = 10,
                Text = Path.GetFileName(fileName),
                Tag = fileName,
                TextWrapping = TextWrapping.Wrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                TextAlignment = TextAlignment.Center,
                MaxHeight = 40,
                Margin = new Thickness(1),
                Cursor = Cursors.Hand
            };
            text.MouseDown += Link_MouseDown;
            result.Children.Add(image);
            result.Children.Add(text);
            text.HorizontalAlignment = HorizontalAlignment.Center;
            image.HorizontalAlignment = HorizontalAlignment.Center;
            return result;
        }

        /// <summary>
        /// UseShellExecute lets the shell open the path with its associated program, so documents
        /// and folders open as well as programs. Any mouse button triggers it, and failures are
        /// reported rather than thrown.
        /// </summary>
        private static void Link_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(((FrameworkElement)sender).Tag.ToString()) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                UserNotificationService.Instance.Notify(ex.Message, MessageType.Error, false);
            }
        }

        private void Zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SetZoom(e.NewValue);
        }

        /// <summary>
        /// Dropped text takes priority. Only when it is blank is the first dropped file path used,
        /// and any other files are ignored. A null value fails Uri.TryCreate, so nothing is added.
        /// </summary>
        private void DataGrid_Drop(object sender, DragEventArgs e)
        {
            var textData = (string)e.Data.GetData(DataFormats.Text);
            if (string.IsNullOrWhiteSpace(textData))
            {
                var fileData = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (fileData != null && fileData.Length > 0)
                {
                    textData = fileData[0];
                }
            }
            if (Uri.TryCreate(textData, UriKind.RelativeOrAbsolute, out var _)
                && ((LinksViewModel)DataContext).AddLinkCommand.CanExecute(textData))
            {
                ((LinksViewModel)DataContext).AddLinkCommand.Execute(textData);
            }
        }

        /// <summary>
        /// The drag is rejected only when neither text nor files are offered; otherwise the default
        /// effects are kept.
        /// </summary>
        private void DataGrid_DragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.Text, false) &&
                !e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.None;
            }
        }


        private void WebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            SetZoom(Zoom.Value);
        }

        /// <summary>
        /// The slider value is a percentage: 150 becomes 1.5, giving the script
        /// "document.body.style.zoom=1.5;". The invariant culture keeps the decimal point, because
        /// a culture that uses a comma would produce invalid script. If no HTML document is loaded,
        /// nothing happens.
        /// </summary>
        private void SetZoom(double zoom)
        {
            zoom = zoom / 100;
            if (webBrowser.Document is IHTMLDocument2 doc && doc.parentWindow != null)
            {
                doc.parentWindow.execScript("document.body.style.zoom=" + zoom.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";", "JScript");
            }
        }
        #endregion
    }
}
