/*
 * Provides the split delivery slip dialog, bound to the view model set as its DataContext. Cancel
 * closes it with false. OK closes it with true only when the view model, taken as
 * IValidatingViewModel, validates; otherwise the dialog stays open. The IView members forward to
 * the matching Window members.
 */
using ES.Tools.Core.MVVM;
using CMS.ViewModels;
using CMS.Views;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace CMS.Views.ConcreteReports
{
	public partial class WindowSplitDeliverySlip : Window, IView, IComponentConnector
	{
		public WindowSplitDeliverySlip()
		{
			this.InitializeComponent();
			base.Title = CMS.ResX.CMS.SplitDeliverySlip;
		}

		public IViewModel ViewModel
		{
			get
			{
				return base.DataContext as IViewModel;
			}
			set
			{
				// Any IViewModel is accepted here, but OK needs it to also implement
				// IValidatingViewModel.
				base.DataContext = value;
			}
		}

		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			if ((this.DataContext as IValidatingViewModel).Validate())
			{
				this.DialogResult = true;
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
