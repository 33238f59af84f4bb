/*
 * Code-behind for a modal modification dialog. It shows a localized title, keeps the view model as
 * the DataContext, closes through DialogResult, and stops text boxes from taking a second decimal
 * separator.
 */
using CMS.ViewModels.Projects;
using CMS.Views.Controls;
using ES.Tools.Core.MVVM;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CMS.Views.Projects
{
	/// <summary>
	/// Interaction logic for WindowModification.xaml
	/// </summary>
	public partial class WindowModification : IView
	{
		public WindowModification()
		{
			InitializeComponent();

			this.Title = ResX.CMS.Modification;
		}

		public IViewModel ViewModel
		{
			// Yields null when the DataContext is not an IViewModel.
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
			this.DialogResult = true;
		}

		private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (sender is TextBox)
			{
				var separator = Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
				// Only the main-keyboard comma or period key is handled, and only if it matches
				// the current UI culture's decimal separator.
				if ((separator == "," && e.Key == Key.OemComma) ||
					(separator == "." && e.Key == Key.OemPeriod))
				{
					var tbox = sender as TextBox;
					var position = tbox.Text.IndexOf(separator);
					// If the text already holds the separator, the caret jumps just past it and
					// the key press is swallowed. With "12,50" the separator sits at 2 and 2 < 3,
					// so the caret moves to 3. With "12,5" the test 2 < 2 fails and the comma is
					// typed.
					if (position > -1 && position < tbox.Text.Length - 2)
					{
						tbox.CaretIndex = position + 1;
						e.Handled = true;
					}
				}
			}
		}
	}
}
