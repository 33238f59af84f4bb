/*
 * Draws a project schedule as four WPF canvases: a table of project columns, its header, a
 * year-and-month calendar strip and a bar chart with one bar per project. The constructor loads
 * the column layout and keeps only projects that have both a start and an end date. It fixes the
 * chart's first and last day once, then calls RefreshCanvases. RefreshCanvases clears everything
 * and rebuilds it from the current filter, sort, grouping and zoom settings. Rows are laid out top
 * to bottom through the shared row offset, so table rows, group headers and bars stay aligned on
 * the same Y positions.
 */
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using FilterDefinition = CMS.ViewModels.General.FilterDefinition;

namespace CMS.ViewModels.Projects
{
	public class ProjectOverviewViewModel : ViewModel
	{
		public const int StandardHeight = 21;
		public const int GroupingHeaderHeight = 16;
		public const int ColumnHeaderHeight = 30;

		/// <summary>
		/// Running Y offset of the next row, shared by PaintGroup, AddTableRow and AddProject;
		/// RefreshCanvases resets it to 0 and at the end uses it as the height of the chart and
		/// table canvases.
		/// </summary>
		private double row;
		/// <summary>
		/// Sum of all column widths, computed at the start of each refresh and used as the width of
		/// every table row and group header.
		/// </summary>
		private double tableWidth;
		/// <summary>
		/// Earliest ContractualStartDate among kept projects; X position 0 of the chart and
		/// calendar. It keeps its default value when no kept project has a contractual start date.
		/// </summary>
		private readonly DateTime firstDay;
		private readonly DateTime lastDay;
		private readonly List<ColumnDefinition> columnDefinitions = new List<ColumnDefinition>();
		private List<FilterDefinition> filterDefinitions = new List<FilterDefinition>();
		private List<SortingDefinition> sortingDefinitions = new List<SortingDefinition>();
		private List<GroupingDefinition> groupingDefinitions = new List<GroupingDefinition>();
		private FilterCombinationType filterCombinationType = FilterCombinationType.Or;
		/// <summary>
		/// Horizontal scale in units per day: DateToX multiplies elapsed days by this value.
		/// </summary>
		private double zoom = 1;

		public ProjectOverviewViewModel(List<Project> projects) : this(projects, null, default(FilterCombinationType), null, null)
		{

		}

		public ProjectOverviewViewModel(List<Project> projects, List<FilterDefinition> filterDefinitions, FilterCombinationType filterCombinationType, List<SortingDefinition> sortingDefinitions, List<GroupingDefinition> groupingDefinitions)
		{
			this.filterDefinitions = filterDefinitions ?? new List<FilterDefinition>();
			this.filterCombinationType = filterCombinationType;
			this.sortingDefinitions = sortingDefinitions ?? new List<SortingDefinition>();
			this.groupingDefinitions = groupingDefinitions ?? new List<GroupingDefinition>();

			columnDefinitions = new List<ColumnDefinition>();

			// Order is renumbered to 0..n-1 by position after sorting, so gaps or duplicates in
			// the stored orders do not matter; without stored columns the defaults are shown.
			List<CMS.Model.ColumnDefinition> tmpCols = UserSettingsHelper.Settings.Columns.Where(x => x.Module == ModuleType.ProjectList).OrderBy(x => x.Order).ToList();
			if (tmpCols.Count == 0)
			{
				tmpCols = new ColumnFactory(ModuleType.ProjectList).GetColumns();
			}
			tmpCols.ForEach(x => columnDefinitions.Add(new ColumnDefinition { ColumnType = x.ColumnType, Order = tmpCols.IndexOf(x) }));
			ChartCanvas = new Canvas { Height = 50, Width = 50, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Background = Brushes.White };
			GridCanvas = new Canvas { Height = 50, Width = 5, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Background = Brushes.White };
			GridHeaderCanvas = new Canvas { Height = 1, Width = 1, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Background = Brushes.White };
			CalendarCanvas = new Canvas { Height = 1, Width = 1, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Background = Brushes.White };
			// Only projects with both ActualStartDate and TotalEndDate are kept, which lets
			// AddProject and AddProjectText call .Value on these dates.
			Projects = projects.Where(x => x.ActualStartDate.HasValue && x.TotalEndDate.HasValue).ToList();
			if (Projects.Count > 0)
			{
				if (Projects.Any(x => x.ContractualStartDate.HasValue))
				{
					// Min over nullable dates skips nulls, and the Any check above guarantees a
					// non-null result for .Value.
					firstDay = Projects.Min(x => x.ContractualStartDate).Value;
				}
			}

			if (Projects.Count > 0)
			{
				if (Projects.Any(x => x.TotalEndDate.HasValue))
				{
					lastDay = Projects.Max(x => x.TotalEndDate).Value;
				}
			}

			// Canvases must exist before this first draw, because the refresh clears and fills
			// them.
			RefreshCanvases();
			PrintCommand = new ActionCommand(x => PrintCommandExecute(), x => PrintCommandCanExecute);
			FilterSortGroupCommand = new ActionCommand(x => FilterSortGroupCommandExecute(), x => FilterSortGroupCommandCanExecute);
		}

		public List<Project> Projects { get; } 

		public Canvas ChartCanvas { get; }

		public Canvas GridCanvas { get; }

		public Canvas GridHeaderCanvas { get; }

		public Canvas CalendarCanvas { get; }

		/// <summary>
		/// Changing the zoom rebuilds every canvas; setting the same value again does nothing.
		/// </summary>
		public double Zoom
		{
			get => zoom;
			set
			{
				if (zoom != value)
				{
					zoom = value;
					RefreshCanvases();
				}
			}
		}

		public ICommand PrintCommand { get; }

		private void PrintCommandExecute()
		{
			try
			{
				// Only probes whether a default print queue exists; if the lookup throws, an error
				// message is shown and no preview opens.
				LocalPrintServer.GetDefaultPrintQueue();
			}
			catch
			{
				UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageNoStandardPrinterError, MessageType.Error);
				return;
			}

			try
			{
				BackgroundWorker backgroundWorker = new BackgroundWorker();
				// The worker thread does no drawing itself: Dispatcher.Invoke runs the preview
				// creation on the UI thread, which owns the canvases passed to
				// PrintPreviewViewModel.
				backgroundWorker.DoWork += (sender, args) => Application.Current.Dispatcher.Invoke(() =>
				{
					PrintPreviewViewModel viewModel = new PrintPreviewViewModel(GridCanvas, GridHeaderCanvas, CalendarCanvas, ChartCanvas);
					ViewFactory.Instance.CreateView(viewModel).Show();
				});
				backgroundWorker.RunWorkerAsync();
			}
			catch (Exception ex)
			{
				// The error text joins the exception message, the inner exception message when
				// there is one, and the stack trace, each on its own line.
				string stackTraceString = ex.Message;
				if (ex.InnerException != null)
				{
					stackTraceString += Environment.NewLine + ex.InnerException.Message;
				}
				stackTraceString += Environment.NewLine + ex.StackTrace;
				UserNotificationService.Instance.Notify(stackTraceString, MessageType.Error);
			}
		}

		private bool PrintCommandCanExecute => Projects.Count > 0;

		public ICommand FilterSortGroupCommand { get; }

		private void FilterSortGroupCommandExecute()
		{
			FilterSortGroupViewModel viewModel = new FilterSortGroupViewModel(Projects, filterDefinitions, filterCombinationType, sortingDefinitions, groupingDefinitions);
			// ShowDialog blocks until the dialog closes, so the settings below are read after the
			// user has finished.
			ViewFactory.Instance.CreateView(viewModel).ShowDialog();
			// The results are copied into new lists, so this view model keeps its own lists and
			// does not share the dialog's collections.
			filterDefinitions = new List<FilterDefinition>(viewModel.FilterDefinitions);
			filterCombinationType = viewModel.FilterCombinationType;
			sortingDefinitions = new List<SortingDefinition>(viewModel.SortingDefinitions);
			groupingDefinitions = new List<GroupingDefinition>(viewModel.GroupingDefinitions);
			RefreshCanvases();
		}

		private bool FilterSortGroupCommandCanExecute => Projects.Count > 0;

		private void RefreshCanvases()
		{
			tableWidth = GetTableWidth();

			row = 0;
			ChartCanvas.Children.Clear();
			GridCanvas.Children.Clear();
			GridHeaderCanvas.Children.Clear();
			CalendarCanvas.Children.Clear();
			if (Projects != null)
			{
				RefreshTableHeader();

				CollectionView displayedItems = SortFilterAndGroup();
				if (displayedItems != null)
				{
					// Without grouping, the view is walked in sorted order and each project is
					// checked against the filter here; with grouping, only the groups are walked.
					if (displayedItems.Groups == null)
					{
						foreach (Project p in displayedItems)
						{
							if (displayedItems.PassesFilter(p))
							{
								AddProject(p);
							}
						}
					}
					else
					{
						foreach (var g in displayedItems.Groups)
						{
							this.PaintGroup((CollectionViewGroup)g, 0);
						}
					}
				}

				RefreshCalendar();
				RefreshDataDate();
				RefreshFrame();
				// Chart and calendar widths run to the end of lastDay, so the final day is fully
				// drawn.
				ChartCanvas.Width = DateToX(lastDay, true);
				GridCanvas.Width = tableWidth;
				GridHeaderCanvas.Width = GridCanvas.Width;
				CalendarCanvas.Width = ChartCanvas.Width;
				ChartCanvas.Height = row;
				GridCanvas.Height = ChartCanvas.Height;
				// Header heights are fixed at the column header height; the calendar's two 15-unit
				// bands fill this height.
				GridHeaderCanvas.Height = ColumnHeaderHeight;
				CalendarCanvas.Height = ColumnHeaderHeight;
			}
		}

		private void RefreshTableHeader()
		{
			double left = 0;
			// Headers are laid left to right in Order, each as wide as GetColumnWidth gives for
			// its column, so they line up with the cells AddTableRow places in the same order.
			foreach (ColumnDefinition columnDefinition in columnDefinitions.OrderBy(x => x.Order))
			{
				TextBlock tb = new TextBlock { Padding = new Thickness(2, 0, 2, 0), Text = ColumnFactory.GetColumnHeader(columnDefinition.ColumnType), Width = GetColumnWidth(columnDefinition.ColumnType), Height = 30 };
				Border bd = new Border { Child = tb, BorderBrush = Brushes.Black, BorderThickness = new Thickness(1) };
				GridHeaderCanvas.Children.Add(bd);
				Canvas.SetLeft(bd, left);
				Canvas.SetTop(bd, 0);
				left += tb.Width;
				tb.TextAlignment = TextAlignment.Center;
				tb.Background = Brushes.LightGray;
				Panel.SetZIndex(bd, 6);
			}
		}

		/// <summary>
		/// Draws a coloured header bar for the group, then either its projects or its subgroups one
		/// level deeper. Level indexes groupingDefinitions, which works because SortFilterAndGroup
		/// adds one group description per definition in the same order, so nesting depth d matches
		/// definition d.
		/// </summary>
		private void PaintGroup(CollectionViewGroup gd, int level)
		{
			TextBlock tb = new TextBlock();
			Border bd = new Border { Child = tb, BorderBrush = Brushes.Black, BorderThickness = new Thickness(1) };
			if (gd.Name != null)
			{
				tb.Text = gd.Name.ToString();
			}

			tb.Background = new SolidColorBrush(groupingDefinitions.ToArray()[level].Color);
			tb.Width = tableWidth;
			tb.Height = GroupingHeaderHeight;
			GridCanvas.Children.Add(bd);
			Canvas.SetLeft(bd, 0);
			Canvas.SetTop(bd, row);
			// The header takes 16 units before the group's content, so the rows below it start
			// under it.
			row += GroupingHeaderHeight;

			if (gd.IsBottomLevel)
			{
				foreach (Project p in gd.Items)
				{
					AddProject(p);
				}
			}
			else
			{
				foreach (CollectionViewGroup subGd in gd.Items)
				{
					this.PaintGroup(subGd, level + 1);
				}
			}
		}

		private void AddTableRow(Project p)
		{
			// The local rectangle named row is the background stripe; this.row is the shared Y
			// offset.
			Rectangle row = new Rectangle { Width = tableWidth, Height = StandardHeight };
			// Shading depends on the project's position in the full Projects list, not on its
			// place in the displayed order.
			if (Projects.IndexOf(p) % 2 == 0)
			{
				row.Fill = Brushes.LightYellow;
			}

			Canvas.SetTop(row, this.row);
			GridCanvas.Children.Add(row);

			double left = 0;
			foreach (ColumnDefinition columnDefinition in columnDefinitions.OrderBy(x => x.Order))
			{
				TextBlock tb = new TextBlock { Padding = new Thickness(2, 0, 2, 0), Text = GetTextFromProperty(columnDefinition.ColumnType, p), Width = GetColumnWidth(columnDefinition.ColumnType), Height = StandardHeight, TextTrimming = TextTrimming.CharacterEllipsis };
				GridCanvas.Children.Add(tb);
				Canvas.SetLeft(tb, left);
				Canvas.SetTop(tb, this.row);
				left += tb.Width;

				// Text columns align left, numeric columns right and the award date centred; other
				// column types keep the TextBlock default.
				switch (columnDefinition.ColumnType)
				{
					case ColumnType.ProjectNumber:
					case ColumnType.SolicitationNumber:
					case ColumnType.Title:
					case ColumnType.Status:
					case ColumnType.Owner:
					case ColumnType.ProjectManager:
					case ColumnType.CostAccount:
					case ColumnType.Contract:
						tb.TextAlignment = TextAlignment.Left;
						break;
					case ColumnType.ID:
					case ColumnType.Amount:
					case ColumnType.TotalAmount:
						tb.TextAlignment = TextAlignment.Right;
						break;
					case ColumnType.DateOfAward:
						tb.TextAlignment = TextAlignment.Center;
						break;
				}
			}
		}

		private void AddProject(Project p)
		{
			// The table row must be added before row is advanced below, since AddTableRow places
			// its cells at the current offset.
			AddTableRow(p);
			Rectangle r = GetActivityRectangle();
			r.Tag = p;
			// A 17-unit bar placed 2 units below the row top sits centred in the 21-unit row with
			// 2 units above and below.
			r.Height = 17;

			DateTime startDate = (p.ContractualStartDate ?? p.ActualStartDate).Value;
			// Example with zoom 1: a project starting at firstDay and ending two days later runs
			// from X 0 to just under 3, since the end date is extended to its last minute. Width
			// is clamped to 0 when the end is before the start.
			double width = DateToX(p.TotalEndDate.Value, true) - DateToX(startDate, false);
			if (width < 0)
			{
				width = 0;
			}

			r.Width = width;

			double top = row + 2;
			row += StandardHeight;

			double left = DateToX(startDate, false);
			Brush fill = new SolidColorBrush(Colors.Yellow);
			// Projects at exactly 100 percent complete get a blue bar; all others stay yellow.
			if (p.PercentComplete == 100)
			{
				fill = Brushes.Blue;
			}

			r.Fill = fill;
			r.Stroke = Brushes.Black;
			ChartCanvas.Children.Add(r);
			Canvas.SetTop(r, top);
			Canvas.SetLeft(r, left);
			Panel.SetZIndex(r, 3);
			AddProjectText(p, r);
		}

		private static Rectangle GetActivityRectangle()
		{
			return new Rectangle { RadiusX = 2, RadiusY = 2 };
		}

		/// <summary>
		/// Puts the start date as text just left of the bar and the end date just right of it, each
		/// 2 units from the bar edge. Each label's width is measured with FormattedText at the
		/// canvas's DPI so the start label can be placed to end at the bar.
		/// </summary>
		private void AddProjectText(Project p, Shape shape)
		{
			DpiScale dpiScale = VisualTreeHelper.GetDpi(ChartCanvas);

			// The start label uses the contractual start when present, matching the start date
			// AddProject used for the bar.
			string txt = (p.ContractualStartDate ?? p.ActualStartDate).Value.ToShortDateString();

			TextBlock tb = new TextBlock { Text = txt };
			FormattedText ft = new FormattedText(txt, System.Globalization.CultureInfo.CurrentCulture, tb.FlowDirection, new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch), tb.FontSize, tb.Foreground, dpiScale.PixelsPerDip);
			tb.VerticalAlignment = VerticalAlignment.Center;
			ChartCanvas.Children.Add(tb);
			tb.Height = shape.Height;
			tb.Width = ft.Width;
			Panel.SetZIndex(tb, 2);

			Canvas.SetLeft(tb, Canvas.GetLeft(shape) - ft.Width - 2);
			Canvas.SetTop(tb, Canvas.GetTop(shape));

			txt = p.TotalEndDate.Value.ToShortDateString();
			tb = new TextBlock { Text = txt };
			ft = new FormattedText(txt, System.Globalization.CultureInfo.CurrentCulture, tb.FlowDirection, new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch), tb.FontSize, tb.Foreground, dpiScale.PixelsPerDip);
			tb.VerticalAlignment = VerticalAlignment.Center;
			ChartCanvas.Children.Add(tb);
			tb.Height = shape.Height;
			tb.Width = ft.Width;
			Panel.SetZIndex(tb, 2);

			Canvas.SetLeft(tb, Canvas.GetLeft(shape) + shape.Width + 2);
			Canvas.SetTop(tb, Canvas.GetTop(shape));
		}

		private void RefreshFrame()
		{
			if (Projects.Count == 0)
			{
				return;
			}

			Rectangle r = new Rectangle { Stroke = Brushes.Black };
			DateTime firstDay = this.firstDay;
			DateTime lastDay = this.lastDay;
			double left = DateToX(firstDay, false);
			double right = DateToX(lastDay, true);
			r.Width = right - left;
			// The frame's height counts every kept project at the standard row height, whatever
			// filtering or grouping is applied.
			r.Height = StandardHeight * Projects.Count;
			ChartCanvas.Children.Add(r);
			// Left is 0 because DateToX of firstDay is always 0.
			Canvas.SetLeft(r, 0);
			Canvas.SetTop(r, 0);
		}

		private void RefreshDataDate()
		{
			if (Projects.Count == 0)
			{
				return;
			}

			Line l = new Line { Stroke = Brushes.Blue, StrokeThickness = 3 };
			ChartCanvas.Children.Add(l);
			// Vertical blue line at the current time, drawn behind the bars with Z index 0.
			double x = DateToX(DateTime.Now, false);
			l.X1 = x;
			l.X2 = x;
			l.Y1 = 0;
			l.Y2 = Projects.Count * StandardHeight;
			Panel.SetZIndex(l, 0);
		}

		/// <summary>
		/// Fills the calendar strip with two bands: years on top at Y 0 and months below at Y 15,
		/// each 15 units high. Each segment spans from its first day to the end of its period,
		/// clipped to lastDay. cnt is shared by both loops, so the alternating backgrounds continue
		/// from the year band into the month band.
		/// </summary>
		private void RefreshCalendar()
		{
			DpiScale dpiScale = VisualTreeHelper.GetDpi(ChartCanvas);

			int cnt = 1;
			DateTime lft = firstDay;
			DateTime rgt = lastDay;
			DateTime tmpRgt;

			// The first segment runs from firstDay to the last day of its year. Example: a range
			// from mid-March to February of the next year gives two segments, mid-March to the
			// year's last day, then January 1 to the end date.
			DateTime tmpFirst = new DateTime(lft.Year, 1, 1);
			tmpFirst = tmpFirst.AddYears(1);
			tmpRgt = tmpFirst.AddDays(-1);
			if (rgt < tmpRgt)
			{
				tmpRgt = rgt;
			}

			while (lft <= rgt)
			{
				double left = DateToX(lft, false);
				double right = DateToX(tmpRgt, true);
				TextBlock tb = new TextBlock { FontSize = 9, FontWeight = FontWeights.Bold };
				tb.Height = 15;
				tb.Width = right - left;
				tb.Text = lft.Year.ToString();
				tb.TextAlignment = TextAlignment.Center;
				tb.Background = (cnt % 2 == 0) ? Brushes.LightGreen : Brushes.LightGray;
				cnt++;
				CalendarCanvas.Children.Add(tb);
				Canvas.SetLeft(tb, left);

				// A separator line is drawn at a segment's right edge only when the segment ends
				// before lastDay; the line's height is the calendar canvas's height at that
				// moment.
				if (rgt != tmpRgt)
				{
					Line l = new Line { Stroke = Brushes.DarkGreen, StrokeThickness = 0.5, X1 = right, X2 = right, Y1 = 0, Y2 = CalendarCanvas.Height };
					CalendarCanvas.Children.Add(l);
				}

				// After the first segment lft is always January 1, so adding a year and
				// subtracting a day gives that year's last day.
				lft = tmpRgt.AddDays(1);
				tmpFirst = lft.AddYears(1);
				tmpRgt = tmpFirst.AddDays(-1);
				if (rgt < tmpRgt)
				{
					tmpRgt = rgt;
				}
				Canvas.SetTop(tb, 0);
				Panel.SetZIndex(tb, 5);
			}

			lft = firstDay;
			rgt = lastDay;
			// Same walk by month: the first segment ends at the last day of firstDay's month, and
			// later ones start on the first of a month.
			tmpFirst = new DateTime(lft.Year, lft.Month, 1);
			tmpFirst = tmpFirst.AddMonths(1);
			tmpRgt = tmpFirst.AddDays(-1);
			if (rgt < tmpRgt)
			{
				tmpRgt = rgt;
			}

			while (lft <= rgt)
			{
				double left = DateToX(lft, false);
				double right = DateToX(tmpRgt, true);
				TextBlock tb = new TextBlock { FontSize = 8, FontWeight = FontWeights.Bold };
				tb.Height = 15;
				tb.Width = right - left;
				FormattedText ftLong = new FormattedText(lft.ToString("MMMM"), System.Globalization.CultureInfo.CurrentCulture, tb.FlowDirection, new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch), tb.FontSize, tb.Foreground, dpiScale.PixelsPerDip);
				// The label falls back from the full month name to the abbreviated name to the
				// two-digit month number, using the first that fits the segment width.
				if (ftLong.Width <= tb.Width)
				{
					tb.Text = lft.ToString("MMMM");
				}
				else
				{
					FormattedText ftSmall = new FormattedText(lft.ToString("MMM"), System.Globalization.CultureInfo.CurrentCulture, tb.FlowDirection, new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch), tb.FontSize, tb.Foreground, dpiScale.PixelsPerDip);
					tb.Text = ftSmall.Width <= tb.Width ? lft.ToString("MMM") : lft.ToString("MM");
				}

				tb.TextAlignment = TextAlignment.Center;
				tb.Background = (cnt % 2 == 0) ? Brushes.BlanchedAlmond : Brushes.WhiteSmoke;
				cnt++;

				CalendarCanvas.Children.Add(tb);
				Canvas.SetLeft(tb, left);

				if (rgt != tmpRgt)
				{
					Line l = new Line { Stroke = Brushes.Green, StrokeThickness = 0.1, X1 = right, X2 = right, Y1 = 0, Y2 = CalendarCanvas.Height };
					CalendarCanvas.Children.Add(l);
				}

				lft = tmpRgt.AddDays(1);
				tmpFirst = lft.AddMonths(1);
				tmpRgt = tmpFirst.AddDays(-1);
				if (rgt < tmpRgt)
				{
					tmpRgt = rgt;
				}
				Canvas.SetTop(tb, 15);
				Panel.SetZIndex(tb, 5);
			}
		}

		/// <summary>
		/// Sets the filter, sort order and grouping on the collection view returned for Projects,
		/// replacing any earlier sort and group descriptions. It returns null when no view is
		/// available.
		/// </summary>
		private CollectionView SortFilterAndGroup()
		{
			CollectionView cv = this.Projects.GetView();
			if (cv != null)
			{
				if (cv.CanFilter)
				{
					cv.Filter = delegate (object obj)
					{
						if (!(obj is Project)) return false;
						Project p = obj as Project;

						// With no filter definitions every project passes.
						if (filterDefinitions.Count == 0)
						{
							return true;
						}

						foreach (FilterDefinition fl in filterDefinitions)
						{
							bool flg = false;
							flg = fl.Compare(p);

							// With Or, the first matching definition accepts the project; with
							// And, the first failing one rejects it. After the loop, And means
							// every definition matched (true) and Or means none matched (false).
							if ((filterCombinationType == FilterCombinationType.Or) & flg)
							{
								return true;
							}
							if ((filterCombinationType == FilterCombinationType.And) & !flg)
							{
								return false;
							}
						}
						return filterCombinationType == FilterCombinationType.And;
					};
				}

				if (cv.CanSort)
				{
					cv.SortDescriptions.Clear();
					foreach (SortingDefinition sr in sortingDefinitions)
					{
						if (sr.SortDirection == SortDirection.Descending)
						{
							// The column type's enum name is used as the property name to sort on.
							cv.SortDescriptions.Add(new SortDescription(sr.ColumnType.ToString(), ListSortDirection.Descending));
						}
						else
						{
							cv.SortDescriptions.Add(new SortDescription(sr.ColumnType.ToString(), ListSortDirection.Ascending));
						}
					}
				}

				if (cv.CanGroup)
				{
					cv.GroupDescriptions.Clear();
					foreach (GroupingDefinition gr in groupingDefinitions)
					{
						// Groups are nested in list order, so the first definition forms the
						// outermost level.
						cv.GroupDescriptions.Add(new PropertyGroupDescription(gr.ColumnType.ToString()));
					}
				}
			}

			return cv;
		}

		/// <summary>
		/// Converts a date to an X position: elapsed days since firstDay times Zoom. An end date is
		/// moved to one minute before the next midnight so bars and segments cover their whole last
		/// day.
		/// </summary>
		private double DateToX(DateTime date, bool isEndDate)
		{
			if (isEndDate)
			{
				date = date.AddDays(1).AddMinutes(-1);
			}

			return (date - firstDay).TotalDays * Zoom;
		}

		/// <summary>
		/// Measures the longest text of the column among all kept projects, counted in characters,
		/// and adds 4 for the 2-unit padding on each side. The result is capped at 200: a measured
		/// width of 96 gives 100, one of 250 gives 200. With no text the width is just the 4 units
		/// of padding.
		/// </summary>
		private double GetColumnWidth(ColumnType column)
		{
			double maxWidth = 0;
			string txt = "";
			foreach (Project p in Projects)
			{
				string tmpTxt = GetTextFromProperty(column, p);
				// The longest string by character count is the one measured, not the widest once
				// rendered.
				if ((tmpTxt != null) && (tmpTxt.Length > maxWidth))
				{
					maxWidth = tmpTxt.Length;
					txt = tmpTxt;
				}
			}

			TextBlock tb = new TextBlock();
			DpiScale dpiScale = VisualTreeHelper.GetDpi(ChartCanvas);
			FormattedText ft = new FormattedText(txt, System.Globalization.CultureInfo.CurrentCulture, tb.FlowDirection, new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch), tb.FontSize, Brushes.Black, dpiScale.PixelsPerDip);

			return Math.Min(ft.Width + 4, 200);
		}

		/// <summary>
		/// Returns the cell text for a column, or null when the value is missing or the column type
		/// is not handled here.
		/// </summary>
		private string GetTextFromProperty(ColumnType column, Project p)
		{
			switch (column)
			{
				case ColumnType.ID:
					return p.ID.ToString();
				case ColumnType.Contract:
					return p.Contract?.ToString();
				case ColumnType.ProjectNumber:
					return p.ProjectNumber;
				case ColumnType.SolicitationNumber:
					return p.SolicitationNumber;
				case ColumnType.Title:
					return p.Name;
				case ColumnType.CostAccount:
					return p.CostAccount;
				case ColumnType.Amount:
					return p.Amount.ToString("n");
				case ColumnType.TotalAmount:
					return p.TotalAmount.ToString("n");
				case ColumnType.Status:
					return p.Status.ToString();
				case ColumnType.DateOfAward:
					if (p.AwardDate.HasValue)
					{
						return p.AwardDate.Value.ToShortDateString();
					}

					return null;
				case ColumnType.ProjectManager:
					return p.ProjectManager?.ToString();
				case ColumnType.Owner:
					return p.Region?.ToString();
			}
			return null;
		}

		/// <summary>
		/// The total equals the sum of the header cell widths, so group headers and row stripes
		/// span exactly the table.
		/// </summary>
		private double GetTableWidth()
		{
			double width = 0;
			foreach (ColumnDefinition columnDefinition in columnDefinitions)
			{
				width += GetColumnWidth(columnDefinition.ColumnType);
			}

			return width;
		}
	}
}
