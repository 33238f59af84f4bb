/*
 * Modal window for editing a daily report. Its IView members pass straight through to the
 * inherited WPF Window members, and the view model lives in DataContext. The OK and Cancel buttons
 * set DialogResult, which closes the window and becomes the value that IView.ShowDialog returns.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// WindowDailyReport.xaml 的交互逻辑
	/// </summary>
	public partial class WindowDailyReport : System.Windows.Window, IView
	{
		public WindowDailyReport()
		{
			InitializeComponent();

			Title = ResX.CMS.DailyReport;
		}

		#region IView Members

		public IViewModel ViewModel
		{
			// Returns null when DataContext holds an object that is not an IViewModel.
			get { return DataContext as IViewModel; }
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
			// For a window opened with ShowDialog, setting DialogResult closes it at once.
			DialogResult = false;
		}

		private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = true;
		}

		private void ComboBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Pressing Delete clears the selection and closes the drop-down, so the user can empty
			// a choice they made earlier.
			if (e.Key == System.Windows.Input.Key.Delete)
			{
				(sender as System.Windows.Controls.ComboBox).SelectedItem = null;
				(sender as System.Windows.Controls.ComboBox).IsDropDownOpen = false;
			}
		}
	}
}
