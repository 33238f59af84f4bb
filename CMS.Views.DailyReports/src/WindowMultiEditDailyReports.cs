/*
 * Modal window for editing several daily reports at once. Its IView members forward to Window, the
 * view model sits in DataContext, and the OK and Cancel buttons end the dialog by setting
 * DialogResult, which IView.ShowDialog then returns.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// WindowMultiEditDailyReports.xaml 的交互逻辑
	/// </summary>
	public partial class WindowMultiEditDailyReports : System.Windows.Window, IView
	{
		public WindowMultiEditDailyReports()
		{
			InitializeComponent();

			Title = ResX.CMS.EditMultipleItems;
		}

		#region IView Members

		public IViewModel ViewModel
		{
			get { return DataContext as IViewModel; }
			// All bindings in the window take their values from this view model after assignment.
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
			// True closes the window and tells the caller to accept the edits.
			DialogResult = true;
		}
	}
}
