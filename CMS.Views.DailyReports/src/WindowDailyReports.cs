/*
 * Document panel that lists daily reports and links the bound module view model to its grid. On
 * the first load it marks the view model as UI-initialized. It passes the view model's ExportFile
 * requests to the data grid and asks the view model to save column settings on unload. Export
 * subscriptions follow DataContext changes, so only the current view model stays attached.
 */
using CMS.Tools.General;
using CMS.ViewModels;
using CMS.Views.Helpers;
using System.Windows;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// WindowDailyReports.xaml 的交互逻辑
	/// </summary>
	public partial class WindowDailyReports : CMS.Views.Controls.DocumentPanel
	{
		public WindowDailyReports()
		{
			InitializeComponent();

			Loaded += new RoutedEventHandler(Window_Loaded);
			Unloaded += new RoutedEventHandler(Window_Unloaded);
			DataContextChanged += new DependencyPropertyChangedEventHandler(Window_DataContextChanged);
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// The handler unsubscribes itself, so IsUIInitialized is set only on the first Loaded,
			// even if the panel loads again.
			Loaded -= new RoutedEventHandler(Window_Loaded);
			if (DataContext is IModuleViewModelBase vm)
			{
				vm.IsUIInitialized = true;
			}
		}

		private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Detaching the replaced view model stops its ExportFile events from still exporting
			// this grid.
			if (e.OldValue is IModuleViewModelBase oldVM)
			{
				oldVM.ExportFile -= new System.EventHandler<ItemEventArgs<string>>(VM_ExportFile);
			}

			if (e.NewValue is IModuleViewModelBase newVM)
			{
				newVM.ExportFile += new System.EventHandler<ItemEventArgs<string>>(VM_ExportFile);
			}
		}

		private void VM_ExportFile(object sender, ItemEventArgs<string> e)
		{
			// The string carried by the event is passed to the grid's Export call unchanged.
			dataGrid.Export(e.Item);
		}

		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			(DataContext as IModuleViewModelBase)?.SaveColumns();
		}
	}
}
