/*
 * Modal window for a material delivery entry. The IView members forward to the matching Window
 * members and the view model is kept in DataContext. Closing happens through DialogResult, which
 * the OK and Cancel buttons set.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// WindowMaterialDelivery.xaml 的交互逻辑
	/// </summary>
	public partial class WindowMaterialDelivery : System.Windows.Window, IView
	{
		public WindowMaterialDelivery()
		{
			InitializeComponent();

			Title = ResX.CMS.MaterialDelivery;
		}

		#region IView Members

		public IViewModel ViewModel
		{
			get { return DataContext as IViewModel; }
			// A new value replaces DataContext, and the window's bindings follow it.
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
			// False is handed back from IView.ShowDialog once the window closes.
			DialogResult = false;
		}

		private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
