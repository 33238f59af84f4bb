using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// The workers and weather delays of the daily reports by day, week or month; OK closes it.
	/// </summary>
	public partial class WindowDailyReportsOverview : System.Windows.Window, IView
	{
		public WindowDailyReportsOverview()
		{
			InitializeComponent();

			Title = ResX.CMS.Overview;
		}

		#region IView Members

		public IViewModel ViewModel
		{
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

		private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
