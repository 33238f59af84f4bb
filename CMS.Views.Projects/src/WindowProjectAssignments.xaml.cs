/*
 * Code-behind for the project assignments dialog. It shows a localized title, lets Delete clear
 * combo box selections, and commits the sub-contracts grid before closing with OK.
 */
using CMS.Views.Controls;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Input;

namespace CMS.Views.Projects
{
	/// <summary>
	/// Interaction logic for WindowProjectAssignments.xaml
	/// </summary>
	public partial class WindowProjectAssignments : IView
	{
		public WindowProjectAssignments()
		{
			InitializeComponent();

			this.Title = ResX.CMS.ProjectAssignments;
		}

		public IViewModel ViewModel
		{
			get { return this.DataContext as IViewModel; }
			set
			{
				this.DataContext = value;
			}
		}

		// Delete tusu ile secimi kaldirma sorunu
		private void ComboBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Clearing SelectedItem leaves the bound value null, and closing the drop-down keeps
			// the list from staying open on the cleared box.
			if (e.Key == Key.Delete)
			{
				(sender as System.Windows.Controls.ComboBox).SelectedItem = null;
				(sender as System.Windows.Controls.ComboBox).IsDropDownOpen = false;
			}
		}

		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			// Commits the row still being edited in the grid so it reaches the bound data. The
			// dialog then closes with true whatever the commit returns.
			this.SubContractsGrid.CommitEdit();
			this.DialogResult = true;
		}
	}
}
