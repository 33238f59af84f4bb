/*
 * Modal window showing machines, exposed through IView by forwarding each member to the inherited
 * Window. The view model is held in DataContext. It has an OK handler only, so closing through the
 * title bar is the other way out.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// WindowMachines.xaml 的交互逻辑
	/// </summary>
	public partial class WindowMachines : System.Windows.Window, IView
	{
		public WindowMachines()
		{
			InitializeComponent();

			Title = ResX.CMS.Machines;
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
			// Setting DialogResult to true closes the dialog and makes IView.ShowDialog return
			// true.
			DialogResult = true;
		}
	}
}
