/*
 * Code-behind for the dialog that edits several projects at once. It shows a localized title,
 * stores the view model as the DataContext and reports OK or Cancel through DialogResult.
 */
using CMS.ViewModels.Projects;
using CMS.Views.Projects;
using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Projects
{

	/// <summary>
	/// Interaction logic for WindowMultiEditProjects.xaml
	/// </summary>
	public partial class WindowMultiEditProjects : IView
	{
		public WindowMultiEditProjects()
		{
			InitializeComponent();

			this.Title = ResX.CMS.EditMultipleItems;
		}

		public IViewModel ViewModel
		{
			get { return this.DataContext as IViewModel; }
			set
			{
				this.DataContext = value;
			}
		}

		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			// Returns false to the caller without committing anything in this code-behind.
			this.DialogResult = false;
		}

		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
