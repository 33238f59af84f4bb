/*
 * Modal window for a meeting entry. It implements IView by delegating every member to the
 * inherited Window, with its view model stored as DataContext. The OK and Cancel handlers set
 * DialogResult, which ends the modal loop.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// WindowMeeting.xaml 的交互逻辑
	/// </summary>
	public partial class WindowMeeting : System.Windows.Window, IView
	{
		public WindowMeeting()
		{
			InitializeComponent();

			Title = ResX.CMS.Meeting;
		}

		#region IView Members

		public IViewModel ViewModel
		{
			// Gives null whenever DataContext is not an IViewModel.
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
			DialogResult = false;
		}

		private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// True becomes IView.ShowDialog's return value once the window closes.
			DialogResult = true;
		}
	}
}
