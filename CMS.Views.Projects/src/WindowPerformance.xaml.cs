/*
 * Window that lists performance data in a grid. It wires itself to whichever IModuleViewModelBase
 * is its DataContext, so the view model's ExportFile event exports the grid. When the window
 * unloads, it asks the view model to save the grid columns.
 */
using CMS.ViewModels;
using CMS.Views;
using CMS.Views.Controls;
using CMS.Views.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace CMS.Views.Projects
{
	/// <summary>
	/// Interaction logic for WindowPerformance.xaml
	/// </summary>
	public partial class WindowPerformance
	{
		#region Constructor

		public WindowPerformance()
		{
			InitializeComponent();

			this.Unloaded += new RoutedEventHandler(Window_Unloaded);
			// DataContextChanged also fires for the first assignment, so the initial view model
			// gets hooked as well.
			this.DataContextChanged += new DependencyPropertyChangedEventHandler(Window_DataContextChanged);
		}
		#endregion Constructor

		#region DataContext Events

		private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Unhooking the previous view model keeps it from driving exports on this window after
			// a swap.
			var old = e.OldValue as IModuleViewModelBase;
			if (old != null)
				old.ExportFile -= VM_ExportFile;

			var current = e.NewValue as IModuleViewModelBase;
			if (current != null)
				current.ExportFile += VM_ExportFile;
		}

		private void VM_ExportFile(object sender, CMS.Tools.General.ItemEventArgs<string> e)
		{
			// The string item of the event is handed unchanged to the grid's Export extension.
			this.dataGrid.Export(e.Item);
		}

		#endregion DataContext Events

		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			var viewModel = this.DataContext as IModuleViewModelBase;
			// A DataContext that is not an IModuleViewModelBase simply skips saving.
			viewModel?.SaveColumns();
		}
	}
}
