/*
 * Code-behind for the project editing dialog. Edits are gathered in the window's BindingGroup and
 * committed before OK closes the dialog, before the next and previous buttons act, and when a
 * drop-down menu is clicked. Grid selections for the contracting and technical points of contact
 * are pushed into the ProjectViewModel. The Delete key clears combo boxes, and text boxes skip a
 * repeated decimal separator.
 */
using CMS.ViewModels.Projects;
using CMS.Views.Controls;
using ES.Tools.Core.MVVM;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Input;

namespace CMS.Views.Projects
{
	/// <summary>
	/// Interaction logic for WindowProject.xaml
	/// </summary>
	public partial class WindowProject : IView
	{
		public WindowProject()
		{
			InitializeComponent();

			this.Title = ResX.CMS.Project;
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
			this.DialogResult = false;
		}

		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			// If validation fails, CommitEdit returns false and the dialog stays open, so the user
			// can correct the input.
			if (this.BindingGroup.CommitEdit())
			{
				this.DialogResult = true;
			}
		}

		private void ComboBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete clears the selection and closes the drop-down list.
			if (e.Key == Key.Delete)
			{
				(sender as ComboBox).SelectedItem = null;
				(sender as ComboBox).IsDropDownOpen = false;
			}
		}


		/// <summary>
		/// The preview event runs before the button's Click, so the view model learns whether the
		/// pending edits validated before it navigates.
		/// </summary>
		private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			(this.DataContext as ProjectViewModel).EnableNextPreviousButtons = this.BindingGroup.CommitEdit();
		}

		private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (sender is TextBox)
			{
				var separator = Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
				if ((separator == "," && e.Key == Key.OemComma) ||
					(separator == "." && e.Key == Key.OemPeriod))
				{
					var tbox = sender as TextBox;
					var position = tbox.Text.IndexOf(separator);
					// The separator must sit at least two characters before the end. For "3.25"
					// the position is 1 and 1 < 2, so the caret moves to 2 and the period is
					// swallowed.
					if (position > -1 && position < tbox.Text.Length - 2)
					{
						tbox.CaretIndex = position + 1;
						e.Handled = true;
					}
				}
			}
		}
		private void ExtendedDataGridContractingPointOfContact_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			(this.DataContext as ProjectViewModel).CurrentContractingPointOfContact =
				(sender as DataGrid).SelectedItem as CMS.Model.ProjectContractingPointOfContact;
		}
		private void ExtendedDataGridTechnicalPointOfContact_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			(this.DataContext as ProjectViewModel).CurrentTechnicalPointOfContact =
				(sender as DataGrid).SelectedItem as CMS.Model.ProjectTechnicalPointOfContact;
		}

		private void DropDownMenu_Click(object sender, RoutedEventArgs e)
		{
			// The commit result is ignored, so invalid edits stay pending.
			this.BindingGroup.CommitEdit();
		}
	}
}
