using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CMS.Views.DailyReports
{
	/// <summary>
	/// Keeps a view model's list of selected items (Source) filled with the items selected in a
	/// DataGrid or ListBox, whose SelectedItems can't be bound; when the view model clears the
	/// list, the selection is cleared too.
	/// </summary>
	public static class SelectedItems
	{
		public static readonly DependencyProperty SourceProperty = DependencyProperty.RegisterAttached(
			"Source", typeof(IList), typeof(SelectedItems), new PropertyMetadata(null, OnSourceChanged));

		public static IList GetSource(DependencyObject element)
		{
			return (IList)element.GetValue(SourceProperty);
		}

		public static void SetSource(DependencyObject element, IList value)
		{
			element.SetValue(SourceProperty, value);
		}

		private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var selector = (Selector)d;
			selector.SelectionChanged -= Selector_SelectionChanged;
			selector.SelectionChanged += Selector_SelectionChanged;

			if (e.NewValue is INotifyCollectionChanged list)
			{
				list.CollectionChanged += (sender, args) =>
				{
					if (args.Action == NotifyCollectionChangedAction.Reset && GetSource(d) == sender)
					{
						(d as MultiSelector)?.UnselectAll();
						(d as ListBox)?.UnselectAll();
					}
				};
			}
		}

		private static void Selector_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var list = GetSource((DependencyObject)sender);

			// The event also bubbles up from the combo boxes inside the control.
			if (list == null || e.OriginalSource != sender)
			{
				return;
			}

			foreach (var item in e.RemovedItems)
			{
				list.Remove(item);
			}

			foreach (var item in e.AddedItems)
			{
				if (!list.Contains(item))
				{
					list.Add(item);
				}
			}
		}
	}
}
