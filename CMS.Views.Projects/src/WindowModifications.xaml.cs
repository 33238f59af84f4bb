/*
 * Code-behind for a modifications dialog with only an OK button. It shows a localized title and
 * keeps the view model as its DataContext.
 */
using CMS.ViewModels.Projects;
using CMS.Views.Controls;
using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Projects
{
	/// <summary>
	/// Interaction logic for WindowModifications.xaml
	/// </summary>
	public partial class WindowModifications : IView
	{
		public WindowModifications()
		{
			InitializeComponent();

			this.Title = ResX.CMS.Modifications;
		}

		public IViewModel ViewModel
		{
			get { return this.DataContext as IViewModel; }
			set
			{
				this.DataContext = value;
			}
		}

		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes the window that was shown as a dialog and reports true
			// to the caller.
			this.DialogResult = true;
		}
	}
}
