/*
 * Provides the concrete placement dialog, which binds to whatever view model is set as its
 * DataContext. OK and Cancel close it with true or false, with no validation. Pressing Delete in a
 * combo box clears its selection, and the IView members forward to Window.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using ES.Tools.Core.MVVM;
using CMS.Views;

namespace CMS.Views.ConcreteReports
{
	public partial class WindowPlacement : Window, IView, IComponentConnector
	{
		public WindowPlacement()
		{
			this.InitializeComponent();
			base.Title = CMS.ResX.CMS.ConcretePlacement;
		}

		public IViewModel ViewModel
		{
			get
			{
				return base.DataContext as IViewModel;
			}
			set
			{
				base.DataContext = value;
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

		private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete empties the selection, so the user can leave the choice unset, and closes any
            // open drop-down.
            if (e.Key == Key.Delete)
			{
                  (sender as ComboBox).SelectedItem = null;
                  (sender as ComboBox).IsDropDownOpen = false;
			}
		}

		bool? IView.ShowDialog()
		{
			return base.ShowDialog();
		}

		Window IView.Owner
		{
			get
			{
				return base.Owner;
			}
			set
			{
				base.Owner = value;
			}
		}

		bool IView.Topmost
		{
			get
			{
				return base.Topmost;
			}
			set
			{
				base.Topmost = value;
			}
		}

		void IView.Show()
		{
			base.Show();
		}

		void IView.Hide()
		{
			base.Hide();
		}

		void IView.Close()
		{
			base.Close();
		}
	}
}
