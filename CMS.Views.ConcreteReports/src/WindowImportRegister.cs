/*
 * Shows a two-dimensional string table from the view model as a grid, where the user picks the
 * first row to import and the data type of each column. Assigning the view model subscribes the
 * window to its Update event, which rebuilds the grid, and to FirstRow changes, which move a red
 * row highlight. On first load the window runs the view model's open-file command if it can
 * execute. Arrow buttons in grid column 0 set FirstRow. Combo boxes in grid row 0 write each
 * column's type into the view model's ColumnDefinitions. OK closes the window only after
 * validation.
 */
using ES.Tools.Core.MVVM;
using CMS.Tools.General;
using CMS.ViewModels;
using CMS.ViewModels.ConcreteReports;
using CMS.Views;
using CMS.Views.ConcreteReports.Converters;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.ComponentModel;

namespace CMS.Views.ConcreteReports
{
	public partial class WindowImportRegister : Window, IView, IComponentConnector
	{
		/// <summary>
		/// Holds the last table received from Update; the grid is rebuilt from it, with the cell
		/// text read from this array.
		/// </summary>
		private string[,] excel;

		public WindowImportRegister()
		{
			this.InitializeComponent();
			base.Title = CMS.ResX.CMS.ConcreteRegister;
			base.Loaded += new RoutedEventHandler(this.WindowImportRegister_Loaded);
		}

		public IViewModel ViewModel
		{
			get
			{
				return base.DataContext as IViewModel;
			}
			set
			{
				ImportRegisterViewModel importRegisterViewModel = value as ImportRegisterViewModel;
				base.DataContext = importRegisterViewModel;
				importRegisterViewModel.Update += new EventHandler<ItemEventArgs<string[,]>>(this.ViewModel_Update);
				importRegisterViewModel.PropertyChanged += ((object sender, PropertyChangedEventArgs args) =>
				{
					// Only FirstRow changes move the highlight. Any earlier highlight border,
					// found by its tag, is removed first so that just one row stays marked.
					if (args.PropertyName == "FirstRow")
					{
						(from x in this.grid.Children.OfType<Border>()
					    where ((x.Tag != null) ? x.Tag.ToString() : null) == "RowHighlight"
					    select x).ToList<Border>().ForEach(delegate(Border x)
						{
							this.grid.Children.Remove(x);
						});
						Border border = new Border();
						border.Background = new SolidColorBrush(Color.FromArgb(100, byte.MaxValue, 0, 0));
						border.BorderBrush = new SolidColorBrush(Color.FromArgb(200, byte.MaxValue, 0, 0));
						border.BorderThickness = new Thickness(1.0);
						border.Tag = "RowHighlight";
						this.grid.Children.Add(border);
						// Grid row 0 holds the combo boxes, so data row n sits in grid row n + 1;
						// FirstRow 0 marks grid row 1. The grid clamps the int.MaxValue span to
						// its column count, so the border covers the button column and every data
						// column.
						Grid.SetRow(border, importRegisterViewModel.FirstRow + 1);
						Grid.SetColumnSpan(border, int.MaxValue);
					}
				});
			}
		}

		private void WindowImportRegister_Loaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing here makes the open-file command run only on the first Loaded event.
			base.Loaded -= new RoutedEventHandler(this.WindowImportRegister_Loaded);
			if ((this.DataContext as ImportRegisterViewModel).OpenFileCommand.CanExecute(null))
			{
				(this.DataContext as ImportRegisterViewModel).OpenFileCommand.Execute(null);
			}
		}

		private void ViewModel_Update(object sender, ItemEventArgs<string[,]> e)
		{
			this.excel = e.Item;
			// Clearing the children also drops the row highlight; it comes back on the next
			// FirstRow change.
			this.grid.Children.Clear();
			this.grid.ColumnDefinitions.Clear();
			this.grid.RowDefinitions.Clear();
			int rowCount = this.excel.GetLength(0);
			int columnCount = this.excel.GetLength(1);
			// One extra row and one extra column hold the combo boxes and the row buttons. A 3 x 2
			// table gives 4 grid rows and 3 auto-width columns, with cell [0,0] at grid row 1,
			// column 1.
			for (int i = 0; i < rowCount + 1; i++)
			{
				this.grid.RowDefinitions.Add(new RowDefinition());
			}
			for (int j = 0; j < columnCount + 1; j++)
			{
				this.grid.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = GridLength.Auto
				});
			}
			for (int row = 0; row < rowCount; row++)
			{
				for (int column = 0; column < columnCount; column++)
				{
					TextBlock textBlock = new TextBlock
					{
						Margin = new Thickness(1.0),
						Text = this.excel[row, column],
						MaxWidth = 200.0,
						TextWrapping = TextWrapping.Wrap,
						VerticalAlignment = VerticalAlignment.Top
					};
					this.grid.Children.Add(textBlock);
					Grid.SetRow(textBlock, row + 1);
					Grid.SetColumn(textBlock, column + 1);
				}
			}
			for (int row = 0; row < rowCount; row++)
			{
				// Tag keeps the data row index, so the shared click code knows which row was
				// chosen.
				Button button = new Button
				{
					Content = "->",
					Tag = row,
					ToolTip = CMS.ResX.CMS.PleaseSelectFirstRow
				};
				button.Click += delegate(object s, RoutedEventArgs args)
				{
					(this.DataContext as ImportRegisterViewModel).FirstRow = (int)(s as Button).Tag;
				};
				this.grid.Children.Add(button);
				Grid.SetRow(button, row + 1);
			}
			(this.DataContext as ImportRegisterViewModel).ColumnDefinitions.Clear();
			// A single template, shared by every combo box, shows each enum value as text through
			// ConcreteDataTypeConverter.
			DataTemplate dataTemplate = new DataTemplate();
			FrameworkElementFactory frameworkElementFactory = new FrameworkElementFactory(typeof(TextBlock));
			frameworkElementFactory.SetBinding(TextBlock.TextProperty, new Binding
			{
				Converter = new ConcreteDataTypeConverter()
			});
			dataTemplate.VisualTree = frameworkElementFactory;
			for (int column = 0; column < columnCount; column++)
			{
				// SelectedIndex is set before SelectionChanged is attached, so this first pick
				// writes nothing to ColumnDefinitions. Tag holds the data column index that is
				// used as the key there.
				ComboBox comboBox = new ComboBox
				{
					ItemsSource = Enum.GetValues(typeof(ImportRegisterViewModel.ConcreteDataType)),
					Tag = column,
					SelectedIndex = 0,
					ItemTemplate = dataTemplate
				};
				comboBox.SelectionChanged += delegate(object s, SelectionChangedEventArgs args)
				{
					(this.DataContext as ImportRegisterViewModel).ColumnDefinitions[(int)(s as ComboBox).Tag] = (ImportRegisterViewModel.ConcreteDataType)comboBox.SelectedValue;
				};
				this.grid.Children.Add(comboBox);
				Grid.SetColumn(comboBox, column + 1);
			}
		}

		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			// The dialog closes with true only when validation succeeds; otherwise it stays open.
			if ((this.DataContext as IValidatingViewModel).Validate())
			{
				this.DialogResult = true;
			}
		}

		/// <summary>
		/// These IView members pass straight through to the matching Window members.
		/// </summary>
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
