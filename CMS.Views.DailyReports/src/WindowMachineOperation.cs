/*
 * Modal window for recording a machine operation. It works like the other IView dialogs, with each
 * interface member forwarded to Window, the view model kept in DataContext, and DialogResult set
 * by the OK and Cancel buttons. It also lets Delete clear any combo box that uses the KeyDown
 * handler.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// WindowMachineOperation.xaml 的交互逻辑
	/// </summary>
	public partial class WindowMachineOperation : System.Windows.Window, IView
	{
		public WindowMachineOperation()
		{
			InitializeComponent();

			Title = ResX.CMS.Machine;
		}

		#region IView Members

		public IViewModel ViewModel
		{
			get { return DataContext as IViewModel; }
			// Bindings in the window read from this object once it is assigned.
			set { DataContext = value; }
		}

		bool? IView.ShowDialog()
		{
			return ShowDialog();
		}

		System.Windows.Window IView.Owner
		{
			get { return Owner; }
			set { Owner = value; }
		}

		bool IView.Topmost
		{
			get { return Topmost; }
			set { Topmost = value; }
		}

		void IView.Show()
		{
			Show();
		}

		void IView.Hide()
		{
			Hide();
		}

		void IView.Close()
		{
			Close();
		}

		#endregion

		private void buttonCancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = true;
		}

		private void ComboBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Delete sets the selection to null and closes the drop-down, leaving that field
			// empty.
			if (e.Key == System.Windows.Input.Key.Delete)
			{
				(sender as System.Windows.Controls.ComboBox).SelectedItem = null;
				(sender as System.Windows.Controls.ComboBox).IsDropDownOpen = false;
			}
		}
	}
}
