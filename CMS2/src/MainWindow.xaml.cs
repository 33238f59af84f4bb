/*
 * Hosts the ribbon main window, which stays hidden while MainViewModel.Login runs. On success the
 * window shows itself, binds to the view model, builds the ribbon tabs from group definitions the
 * view model supplies, applies the user's theme and navigates the embedded browser to the address
 * in the URL box; on failure it closes. Property changes on the view model drive the progress bar,
 * the Home ribbon tab (rebuilt for the active tab) and the grid row of the project bar. Either the
 * front page with the browser or the docking area of module tabs is shown, depending on the
 * intranet flag and the number of open tabs. Closing asks the view model's CloseCommand whether to
 * go ahead, and if it agrees the window logs out and empties the tab list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.InteropServices;
using CMS.Model;
using CMS.Infrastructure.UserNotifications;
using CMS.ViewModels;
using CMS2.ViewModels;
using CMS.WPF.Controls;
using Fluent;
using AvalonDock.Layout;
using CMS.ViewModels.Ribbon;
using ES.Tools.Core.MVVM;
using ControlzEx.Theming;
using AvalonDock.Themes;
using ES.Tools.UI;

namespace CMS2
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// Last value from the view model's ShowIntranet event; while it is true the front page is
        /// shown even with module tabs open.
        /// </summary>
        bool showIntranet;

        /// <summary>
        /// Connection made on the first page loaded that has a document, and kept here so it is not
        /// made a second time.
        /// </summary>
        WebBrowserEvents browserEvents;

        public MainWindow()
        {
            InitializeComponent();            

            // Force rendering of ribbon before shown - otherwise glitching will occur...
            Window wnd = new Window() { AllowsTransparency = true, Background = Brushes.Transparent, WindowStyle = WindowStyle.None, Top = 0, Left = 0, Width = 1, Height = 1, ShowInTaskbar = false };
            wnd.Show();

            MainViewModel viewModel = MainViewModel.Instance;
            // The main window stays hidden during login; ViewModel_LoginCompleted later shows it
            // or closes it.
            Hide();
            // Handlers are attached before Login so that a completion raised during that call
            // still reaches this window.
            viewModel.LoginCompleted += ViewModel_LoginCompleted;
            viewModel.ShowIntranet += ViewModel_ShowIntranet;
            Title = viewModel.Title;
            viewModel.Login();
            SwitchTheme();
            // The helper window is closed only after login and theme setup have run.
            wnd.Close();
        }

        /// <summary>
        /// Receives the login result; the sender is the view model, which becomes DataContext only
        /// after a successful login.
        /// </summary>
        void ViewModel_LoginCompleted(object sender, CMS.Tools.General.ItemEventArgs<bool> args)
        {
            var viewModel = sender as MainViewModel;
            // DataContext is still null on failure, so this close takes OnClosing's early return
            // and is never cancelled.
            if (!args.Item)
            {
                // Login compete is fail
                this.Close();
                return;
            }

            RefreshRibbon();
            Show();
            // From here on OnClosing consults this view model before letting the window close.
            DataContext = viewModel;
            viewModel.PropertyChanged += ViewModel_PropertyChanged;

            // The handler reapplies the theme stored in the user settings; it does not read
            // anything from the event arguments.
            viewModel.ThemeChanged += (_, __) =>
            {
                SwitchTheme();
            };

            Visibility = Visibility.Visible;

            WebBrowser.SupressScriptErrors();

            // Navigation is queued at SystemIdle, so it runs only after the dispatcher's
            // higher-priority work for the newly shown window is done.
            Dispatcher.BeginInvoke(new Action(() => { BrowseToCurrentAddress(); }),
                System.Windows.Threading.DispatcherPriority.SystemIdle);

            SetProjectBarLocation();

            // When the main menu is not docked, it starts out open.
            if (!MainViewModel.Instance.MainMenuDocked)
            {
                MainViewModel.Instance.MenuIsOpen = true;
            }
        }

        /// <summary>
        /// Stores the flag, then recomputes whether the front page or the docking area is visible.
        /// </summary>
        void ViewModel_ShowIntranet(object sender, CMS.Tools.General.ItemEventArgs<bool> e)
        {
            showIntranet = e.Item;
            RefreshDockingTabs();
        }

        private void SetProjectBarLocation()
        {
            // Top puts the project bar in grid row 1; any other location puts it in row 3.
            ProjectBar.SetValue(Grid.RowProperty, MainViewModel.Instance.ProjectBarLocation == BarLocation.Top ? 1 : 3);
        }

        /// <summary>
        /// Maps the theme in the user settings to a docking theme and a Fluent theme; a value that
        /// matches no case leaves both null, so nothing changes.
        /// </summary>
        private void SwitchTheme()
        {
            AvalonDock.Themes.Theme avalonTheme = null;
            ControlzEx.Theming.Theme fluentTheme = null;

            switch (UserSettingsHelper.Settings.Theme)
            {
                case Themes.Light:
                    avalonTheme = new ExpressionLightTheme();
                    fluentTheme = ThemeManager.Current.GetTheme("Light.Steel");
                    break;
                case Themes.Dark:
                    avalonTheme = new Vs2013LightTheme();
                    fluentTheme = ThemeManager.Current.GetTheme("Light.Blue");
                    break;
                case Themes.Aero:
                    avalonTheme = new AeroTheme();
                    fluentTheme = ThemeManager.Current.GetTheme("Light.Blue.Colorful");
                    break;
                case Themes.Metro:
                    avalonTheme = new MetroTheme();
                    fluentTheme = ThemeManager.Current.GetTheme("Light.Blue.Colorful");
                    break;
            }

            if (fluentTheme != null)
            {
                DispatcherWrapper.Default.BeginInvokeIfRequired(
                    new Action(() => { ThemeManager.Current.ChangeTheme(Application.Current, fluentTheme); }),
                    System.Windows.Threading.DispatcherPriority.Normal);
            }

            if (avalonTheme != null && dockingManager != null)
            {
                DispatcherWrapper.Default.BeginInvokeIfRequired(
                    new Action(() => { dockingManager.Theme = avalonTheme; }),
                    System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Runs for every close request, including a failed login and the close button.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            var viewModel = DataContext as MainViewModel;
            // Without a bound view model (before a successful login) the window closes without
            // asking.
            if (viewModel == null)
            {
                return;
            }

            // CloseCommand fills in closeResult; if the command cannot execute, Close keeps the
            // initial value set by MainWindowCloseResult.
            var closeResult = new MainWindowCloseResult();
            if (viewModel.CloseCommand.CanExecute(closeResult))
            {
                viewModel.CloseCommand.Execute(closeResult);
            }

            if (closeResult.Close && DataContext != null)
            {
                (DataContext as MainViewModel).Logout();

                // Tabs are removed from last to first until the list is empty.
                while ((DataContext as MainViewModel).Tabs.Count > 0)
                {
                    (DataContext as MainViewModel).Tabs.RemoveAt((DataContext as MainViewModel).Tabs.Count - 1);
                }
            }

            // When Close is false the close is cancelled and the window stays open.
            e.Cancel = !closeResult.Close;
        }

        /// <summary>
        /// Control updates run inside Dispatcher.Invoke, so they happen on the window's thread
        /// whichever thread raised the change; any exception in these updates is swallowed.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsProgressVisible":
                {
                    try
                    {
                        // Hidden rather than Collapsed keeps the layout space of the progress
                        // controls reserved.
                        var visibility = !(sender as MainViewModel).IsProgressVisible
                            ? Visibility.Hidden
                            : Visibility.Visible;
                        Dispatcher.Invoke(() =>
                        {
                            progressBar.Visibility = visibility;
                            progressText.Visibility = visibility;
                        });
                    }
                    catch
                    {
                    }
                }
                    break;
                case "ProgressValue":
                {
                    try
                    {
                        Dispatcher.Invoke(() =>
                        {
                            progressBar.Value = (DataContext as MainViewModel).ProgressValue;
                            // ProgressValue is read as a value from 0 to 100; it is divided by 100
                            // because the P1 format multiplies by 100 again and shows one decimal.
                            progressText.Text = ((DataContext as MainViewModel).ProgressValue / 100).ToString("P1");
                        });
                    }
                    catch
                    {
                    }
                }
                    break;
                case "ActiveTab":
                    // A new active tab brings its own Home ribbon groups.
                    RefreshRibbon();
                    break;
                case "ProjectBarLocation":
                    SetProjectBarLocation();
                    break;
            }
        }

        /// <summary>
        /// Builds the Tools tab once, while it has no groups, and rebuilds the Home tab from the
        /// active tab's groups on every call; with no active tab the empty list collapses Home, and
        /// Tools gets selected.
        /// </summary>
        private void RefreshRibbon()
        {
            if (ToolsTab.Groups.Count == 0)
            {
                CreateRibbonItems(ToolsTab, MainViewModel.Instance.GetRibbonToolsTabItems());
            }
            CreateRibbonItems(HomeTab, MainViewModel.Instance.ActiveTab?.GetRibbonMainTabItems() ?? new List<GroupDefinition>());

            ribbon.SelectedTabItem = HomeTab.IsVisible ? HomeTab : ToolsTab;
            ribbon.Visibility = Visibility.Visible;

            // A change of tab can also switch the front page on or off.
            RefreshDockingTabs();
        }

        private void RefreshDockingTabs()
        {
            // The front page is shown only when the view model allows it and either the intranet
            // was requested or no module tab is open; otherwise the docking area is shown.
            var frontPage = MainViewModel.Instance.CanShowFrontPage && (showIntranet || MainViewModel.Instance.Tabs.Count == 0);
            dockingManager.Visibility = frontPage ? Visibility.Collapsed : Visibility.Visible;
            FrontPage.Visibility = frontPage ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Replaces the tab's groups with one RibbonGroupBox per definition, bound to that
        /// definition's items, and collapses the tab when the list is empty.
        /// </summary>
        private void CreateRibbonItems(RibbonTabItem tab, IList<GroupDefinition> groups)
        {
            tab.Visibility = groups == null || groups.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            tab.Groups.Clear();

            var groupNames = new List<string>();
            var groupCount = 1;
            foreach (var group in groups)
            {
                // Items appear in ascending OrderWeight through their default view, when there is
                // one.
                var view = group.Items.GetView();
                if (view != null)
                {
                    view.SortDescriptions.Clear();
                    view.SortDescriptions.Add(new SortDescription("OrderWeight", ListSortDirection.Ascending));
                }
                var groupBox = new RibbonGroupBox()
                {
                    Header = group.Header,
                    Icon = group.Icon,
                    ItemsSource = group.Items
                };
                // Names are numbered from 1 within each tab, such as <tab name>_Group_1 and <tab
                // name>_Group_2, so that ReduceOrder can refer to them.
                groupBox.Name = tab.Name + "_Group_" + (groupCount++).ToString();
                tab.Groups.Add(groupBox);
                groupNames.Add(groupBox.Name);
            }
            string priority = string.Join(" ", groupNames);
            // With two groups this yields both names three times over, six entries in all.
            tab.ReduceOrder = priority + " " + priority + " " + priority; //Ribbon.Resources magic takes some iterations to shrink the ribbon - so just repeat it for now...
        }
        private void DockManager_DocumentClosed(object sender, AvalonDock.DocumentClosedEventArgs e)
        {
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Every download is cancelled; the error message appears only when the download was not
        /// already cancelled.
        /// </summary>
        private void WebBrowser_FileDownload(bool ActiveDocument, ref bool Cancel)
        {
            if (!Cancel)
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDownloadsDeactivatedError, MessageType.Error);
            }

            Cancel = true;
        }

        private void WebBrowser_NewWindow(ref object ppDisp, ref bool Cancel)
        {
            if (!Cancel)
            {
                // Anything other than an explicit yes, including a dismissed question, blocks the
                // new window.
                if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageOpenInNewWindowQuestion, MessageType.YesNoQuestion) != true)
                {
                    Cancel = true;
                }
            }
        }

        /// <summary>
        /// The address bar shows the page loaded, also after a link was followed; the browser
        /// behind the first page loaded gets the download and new-window handlers.
        /// </summary>
        private void WebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            MainViewModel.Instance.FrontPageViewModel.URL = e.Uri?.ToString();
            // Connecting only while browserEvents is null makes this happen once for the window.
            if (browserEvents == null && WebBrowser.Document != null)
            {
                browserEvents = WebBrowserEvents.Connect(WebBrowser.Document, WebBrowser_FileDownload, WebBrowser_NewWindow);
            }
        }

        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            WebBrowser.GoBack();
        }

        private void ButtonForward_Click(object sender, RoutedEventArgs e)
        {
            WebBrowser.GoForward();
        }

        private void Home_Click(object sender, RoutedEventArgs e)
        {
            // The home address is written into the box first, because navigation always reads its
            // target from the box.
            textBoxURL.Text = MainViewModel.Instance.FrontPageViewModel.HomeURL;
            BrowseToCurrentAddress();
        }

        private void BrowseToCurrentAddress()
        {
            if (string.IsNullOrWhiteSpace(textBoxURL.Text))
            {
                return;
            }

            try
            {
                if (!textBoxURL.Text.StartsWith("http://") && !textBoxURL.Text.StartsWith("https://"))
                {
                    textBoxURL.Text = "http://" + textBoxURL.Text;
                }
                var uri = new Uri(textBoxURL.Text);
                WebBrowser.Source = uri;
            }
            catch (Exception ex)
            {
                UserNotificationService.Instance.Notify(ex.Message, MessageType.Error);
            }
        }

        private void ButtonGo_Click(object sender, RoutedEventArgs e)
        {
            BrowseToCurrentAddress();
        }

        /// <summary>
        /// COM IServiceProvider declaration for interop; QueryService returns the requested
        /// interface as a plain object.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
        internal interface IServiceProvider
        {
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryService([In] ref Guid guidService, [In] ref Guid riid);
        }

        private void TextBoxURL_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter navigates, just as the Go button does.
            if (e.Key == Key.Return)
            {
                BrowseToCurrentAddress();
            }
        }

        /// <summary>
        /// Keeps the view model's Tabs in step with the docking manager by removing the module view
        /// model of the closing document.
        /// </summary>
        private void dockingManager_DocumentClosing(object sender, AvalonDock.DocumentClosingEventArgs e)
        {
            IModuleViewModelBase vm = e.Document.Content as IModuleViewModelBase;
            MainViewModel mainViewModel = DataContext as MainViewModel;
            mainViewModel.Tabs.Remove(vm);
        }
    }
}
