/*
 * A WPF dialog for a machine whose IView members forward straight to the Window, so code that
 * holds only an IView can own, show and close it.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// Dialog for one of the project's machines; ViewModel is the DataContext.
	/// </summary>
	public partial class WindowMachine : System.Windows.Window, IView
	{
		public WindowMachine()
		{
			InitializeComponent();

			Title = ResX.CMS.Machine;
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

		/// <summary>
		/// Setting DialogResult closes a window opened through ShowDialog, which then returns
		/// false; on a window opened through Show, WPF throws instead.
		/// </summary>
		private void buttonCancel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
