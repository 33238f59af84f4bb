/*
 * Modal window for an instruction entry. Every IView member maps directly onto the WPF Window
 * member of the same name, and the view model is stored as DataContext. The OK and Cancel buttons
 * end the dialog by setting DialogResult.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// WindowInstruction.xaml 的交互逻辑
	/// </summary>
	public partial class WindowInstruction : System.Windows.Window, IView
	{
		public WindowInstruction()
		{
			InitializeComponent();

			Title = ResX.CMS.Instruction;
		}

		#region IView Members

		public IViewModel ViewModel
		{
			// Yields null when DataContext is not an IViewModel.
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
			// True closes the modal window and is returned from IView.ShowDialog.
			DialogResult = true;
		}
	}
}
