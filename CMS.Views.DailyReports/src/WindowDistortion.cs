/*
 * Modal window for a distortion entry. It implements IView by forwarding each member to the
 * matching Window member and keeps its view model in DataContext. Its OK and Cancel buttons close
 * it through DialogResult.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// WindowDistortion.xaml 的交互逻辑
	/// </summary>
	public partial class WindowDistortion : System.Windows.Window, IView
	{
		public WindowDistortion()
		{
			InitializeComponent();

			Title = ResX.CMS.Distortion;
		}

		#region IView Members

		public IViewModel ViewModel
		{
			get { return DataContext as IViewModel; }
			// Assigning the view model replaces DataContext, so XAML bindings that inherit it
			// re-evaluate against the new object.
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
			// False becomes the result of IView.ShowDialog.
			DialogResult = false;
		}

		private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
