using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels.Reports
{
    /// <summary>
    /// The page settings of a print preview: paper size, orientation and scale. The dialog edits
    /// this instance; the preview takes its values when the dialog is confirmed.
    /// </summary>
    public class PageSettingsViewModel : ViewModel
    {
        /// <summary>
        /// The paper sizes offered, in millimetres; the first is the preview's default.
        /// </summary>
        internal static readonly List<PaperSize> StandardPaperSizes = new List<PaperSize>
        {
            new PaperSize("A4", 210, 297),
            new PaperSize("A3", 297, 420),
            new PaperSize("Letter", 215.9, 279.4)
        };

        public PageSettingsViewModel(PaperSize paperSize, bool landscape, int scale)
        {
            this.SelectedPaperSize = paperSize;
            this.Landscape = landscape;
            this.Scale = scale;
        }

        #region Properties

        public List<PaperSize> PaperSizes => StandardPaperSizes;

        /// <summary>
        /// The scales offered, in percent.
        /// </summary>
        public List<int> Scales { get; } = new List<int> { 25, 50, 75, 100, 125, 150, 200 };

        public PaperSize SelectedPaperSize { get; set; }

        public bool Landscape { get; set; }

        public int Scale { get; set; }

        /// <summary>
        /// The page's width in millimetres: the paper's longer side in landscape.
        /// </summary>
        public double PageWidth => this.Landscape ? this.SelectedPaperSize.Height : this.SelectedPaperSize.Width;

        public double PageHeight => this.Landscape ? this.SelectedPaperSize.Width : this.SelectedPaperSize.Height;

        #endregion
    }

    /// <summary>
    /// A paper size by its name, upright, in millimetres.
    /// </summary>
    public class PaperSize
    {
        public PaperSize(string name, double width, double height)
        {
            this.Name = name;
            this.Width = width;
            this.Height = height;
        }

        public string Name { get; }

        public double Width { get; }

        public double Height { get; }
    }
}
