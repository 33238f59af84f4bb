using ES.Tools.Core.MVVM;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CMS.ViewModels.Reports
{
    /// <summary>
    /// The print preview of the project overview: the table and the chart beside it, each under
    /// its header, cut into the pages of the page settings with the headers on every page. The
    /// preview's viewer prints the pages.
    /// </summary>
    public class PrintPreviewViewModel : ViewModel
    {
        /// <summary>
        /// The page margin in device-independent pixels (1/96 inch): 10 mm.
        /// </summary>
        private const double PageMargin = 96 * 10 / 25.4;

        private readonly Canvas gridCanvas;
        private readonly Canvas gridHeaderCanvas;
        private readonly Canvas calendarCanvas;
        private readonly Canvas chartCanvas;
        private PageSettingsViewModel pageSettings = new PageSettingsViewModel(PageSettingsViewModel.StandardPaperSizes[0], true, 100);
        private FixedDocument document;

        /// <summary>
        /// The canvases stay where they are shown; the pages show them through visual brushes.
        /// </summary>
        public PrintPreviewViewModel(Canvas gridCanvas, Canvas gridHeaderCanvas, Canvas calendarCanvas, Canvas chartCanvas)
        {
            this.gridCanvas = gridCanvas;
            this.gridHeaderCanvas = gridHeaderCanvas;
            this.calendarCanvas = calendarCanvas;
            this.chartCanvas = chartCanvas;
            this.PageSettingsCommand = new ActionCommand(() => this.PageSettingsCommandExecute());
            this.CreateDocument();
        }

        public FixedDocument Document
        {
            get
            {
                return this.document;
            }

            private set
            {
                this.document = value;
                this.OnPropertyChanged(() => this.Document);
            }
        }

        #region PageSettings (command)

        public ICommand PageSettingsCommand { get; }

        /// <summary>
        /// The dialog edits a copy, so a cancel keeps the pages as they are.
        /// </summary>
        private void PageSettingsCommandExecute()
        {
            var viewModel = new PageSettingsViewModel(this.pageSettings.SelectedPaperSize, this.pageSettings.Landscape, this.pageSettings.Scale);
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true && viewModel.SelectedPaperSize != null)
            {
                this.pageSettings = viewModel;
                this.CreateDocument();
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Cuts the overview into pages, row by row of pages, each row from left to right.
        /// </summary>
        private void CreateDocument()
        {
            double pageWidth = this.pageSettings.PageWidth * 96 / 25.4;
            double pageHeight = this.pageSettings.PageHeight * 96 / 25.4;
            double zoom = this.pageSettings.Scale / 100.0;
            double headerHeight = Math.Max(this.gridHeaderCanvas.Height, this.calendarCanvas.Height);
            double width = this.gridCanvas.Width + this.chartCanvas.Width;
            double height = Math.Max(this.gridCanvas.Height, this.chartCanvas.Height);

            // The part of the overview that one page shows, in the overview's units.
            double partWidth = (pageWidth - 2 * PageMargin) / zoom;
            double partHeight = (pageHeight - 2 * PageMargin) / zoom - headerHeight;

            var newDocument = new FixedDocument();
            newDocument.DocumentPaginator.PageSize = new Size(pageWidth, pageHeight);
            for (double top = 0; top == 0 || top < height; top += partHeight)
            {
                for (double left = 0; left == 0 || left < width; left += partWidth)
                {
                    var area = new Canvas { RenderTransform = new ScaleTransform(zoom, zoom) };
                    AddPart(area, this.gridHeaderCanvas, 0, left, 0, partWidth, headerHeight, 0);
                    AddPart(area, this.calendarCanvas, this.gridCanvas.Width, left, 0, partWidth, headerHeight, 0);
                    AddPart(area, this.gridCanvas, 0, left, top, partWidth, partHeight, headerHeight);
                    AddPart(area, this.chartCanvas, this.gridCanvas.Width, left, top, partWidth, partHeight, headerHeight);

                    var page = new FixedPage { Width = pageWidth, Height = pageHeight };
                    FixedPage.SetLeft(area, PageMargin);
                    FixedPage.SetTop(area, PageMargin);
                    page.Children.Add(area);
                    newDocument.Pages.Add(new PageContent { Child = page });
                }
            }

            this.Document = newDocument;
        }

        /// <summary>
        /// Adds to the page the part of the canvas (which starts at offset in the overview's
        /// width) that lies in the page's columns from left to left + width and in the canvas's
        /// rows from top to top + height, at y on the page.
        /// </summary>
        private static void AddPart(Canvas page, Canvas canvas, double offset, double left, double top, double width, double height, double y)
        {
            double x0 = Math.Max(left, offset);
            double x1 = Math.Min(left + width, offset + canvas.Width);
            double bottom = Math.Min(top + height, canvas.Height);
            if (x1 <= x0 || bottom <= top)
            {
                return;
            }

            var part = new Rectangle
            {
                Width = x1 - x0,
                Height = bottom - top,
                Fill = new VisualBrush(canvas)
                {
                    ViewboxUnits = BrushMappingMode.Absolute,
                    Viewbox = new Rect(x0 - offset, top, x1 - x0, bottom - top),
                    Stretch = Stretch.Fill
                }
            };
            Canvas.SetLeft(part, x0 - left);
            Canvas.SetTop(part, y);
            page.Children.Add(part);
        }

        #endregion
    }
}
