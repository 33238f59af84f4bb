// Stand-in for Gnostice Documents (namespaces Gnostice.Documents, Gnostice.Documents.Controls.WinForms
// and Gnostice.Graphics), the document viewer of the drawing preview. A plain stand-in: the viewer
// renders nothing and names no supported format, so the preview hands every file to the system's
// viewer. The suite opens the preview only where Gnostice.Free.Documents.dll lies beside the program,
// and this assembly has another name, so that stays so.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Gnostice.Documents
{
    public static class Framework
    {
        /// <summary>
        /// The stand-in has nothing to unlock; the key is not looked at.
        /// </summary>
        public static void ActivateLicense(string key)
        {
        }
    }

    public class FormatterSettings
    {
        public TXTFormatterSettings TXT { get; set; }
    }

    public class TXTFormatterSettings
    {
        public Font Font { get; set; }

        public PageSettings PageSettings { get; set; }
    }

    public class PageSettings
    {
        public float Height { get; set; }

        public float Width { get; set; }

        public Margins Margin { get; set; }

        public Graphics.Orientation Orientation { get; set; }

        public PageSize PageSize { get; set; }
    }

    public class Margins
    {
        public float Bottom { get; set; }

        public float Footer { get; set; }

        public float Header { get; set; }

        public float Left { get; set; }

        public float Right { get; set; }

        public float Top { get; set; }
    }

    public enum PageSize
    {
        Letter
    }
}

namespace Gnostice.Graphics
{
    public enum Orientation { Portrait }

    public enum CompositingMode { SourceOver }

    public enum CompositingQuality { Default }

    public enum InterpolationMode { Bilinear }

    public enum PixelOffsetMode { Default }

    public enum SmoothingMode { AntiAlias }

    public enum ResolutionMode { EnhancedReadability }

    public enum TextRenderingHint { AntiAlias }

    public enum MeasurementUnit { Inch }

    public class RenderingSettings
    {
        public ImageRenderingSettings Image { get; set; }

        public LineArtRenderingSettings LineArt { get; set; }

        public ResolutionSettings Resolution { get; set; }

        public TextRenderingSettings Text { get; set; }
    }

    public class ImageRenderingSettings
    {
        public CompositingMode CompositingMode { get; set; }

        public CompositingQuality CompositingQuality { get; set; }

        public InterpolationMode InterpolationMode { get; set; }

        public PixelOffsetMode PixelOffsetMode { get; set; }
    }

    public class LineArtRenderingSettings
    {
        public SmoothingMode SmoothingMode { get; set; }
    }

    public class ResolutionSettings
    {
        public float DpiX { get; set; }

        public float DpiY { get; set; }

        public ResolutionMode ResolutionMode { get; set; }
    }

    public class TextRenderingSettings
    {
        public int TextContrast { get; set; }

        public TextRenderingHint TextRenderingHint { get; set; }
    }
}

namespace Gnostice.Documents.Controls.WinForms
{
    public enum ZoomMode { ActualSize, FitPage, FitWidth }

    public enum ScrollBarVisibility { Never }

    public enum Visibility { Never }

    public enum RotationAngle { Clockwise0 }

    public class PageChangedEventArgs : EventArgs
    {
        public int PageNumber { get; set; }
    }

    public class ZoomChangedEventArgs : EventArgs
    {
        public double ZoomPercent { get; set; }
    }

    public class NeedPasswordEventArgs : EventArgs
    {
        public string Password { get; set; }

        public bool Cancel { get; set; }
    }

    public class ZoomSettings
    {
        public ZoomMode ZoomMode { get; set; }

        public double ZoomPercent { get; set; }
    }

    public class ScrollBarSettings
    {
        public int LargeChange { get; set; }

        public int SmallChange { get; set; }

        public int Value { get; set; }

        public ScrollBarVisibility Visibility { get; set; }
    }

    public class NavigationPaneSettings
    {
        public object ActivePage { get; set; }

        public Point Location { get; set; }

        public string Name { get; set; }

        public int TabIndex { get; set; }

        public Visibility Visibility { get; set; }

        public int WidthPercentage { get; set; }
    }

    public class ViewerPreferences
    {
        public FormatterSettings FormatterSettings { get; set; }

        public bool KeyNavigation { get; set; }

        public Graphics.RenderingSettings RenderingSettings { get; set; }

        public Graphics.MeasurementUnit Units { get; set; }
    }

    /// <summary>
    /// Keeps the page, zoom and document state that the preview sets and reads, and draws nothing.
    /// </summary>
    public class DocumentViewer : Control
    {
        private Stream document;

        public event EventHandler<PageChangedEventArgs> PageChanged;

        public event EventHandler<ZoomChangedEventArgs> ZoomChanged;

        public event EventHandler<NeedPasswordEventArgs> NeedPassword;

        public int BorderWidth { get; set; }

        public int CurrentPage { get; set; }

        public int PageCount { get; private set; }

        public object PageLayout { get; set; }

        public RotationAngle PageRotation { get; set; }

        public ZoomSettings Zoom { get; } = new ZoomSettings();

        public ScrollBarSettings HScrollBar { get; } = new ScrollBarSettings();

        public ScrollBarSettings VScrollBar { get; } = new ScrollBarSettings();

        public NavigationPaneSettings NavigationPane { get; } = new NavigationPaneSettings();

        public ViewerPreferences Preferences { get; } = new ViewerPreferences();

        public bool IsDocumentLoaded => document != null;

        /// <summary>
        /// File extensions the viewer shows, each entry a comma-separated list; none here.
        /// </summary>
        public IEnumerable<string> GetSupportedFormats()
        {
            return new string[0];
        }

        /// <summary>
        /// The stream is only kept, never read, and the password is ignored, so PageCount stays 0
        /// and NeedPassword is never raised. The real viewer opens the document and shows its
        /// pages.
        /// </summary>
        public void LoadDocument(Stream stream, string password)
        {
            document = stream;
        }

        public void CloseDocument()
        {
            document?.Dispose();
            document = null;
            PageCount = 0;
        }

        public void GoToPage(int pageNumber)
        {
            CurrentPage = pageNumber;
            PageChanged?.Invoke(this, new PageChangedEventArgs { PageNumber = pageNumber });
        }

        public void PreviousPage()
        {
            GoToPage(CurrentPage - 1);
        }

        public void NextPage()
        {
            GoToPage(CurrentPage + 1);
        }

        public void ZoomIn()
        {
            SetZoom(Zoom.ZoomPercent + 10);
        }

        public void ZoomOut()
        {
            SetZoom(Zoom.ZoomPercent - 10);
        }

        /// <summary>
        /// Both rotations do nothing here and leave PageRotation unchanged, while the real viewer
        /// turns the pages in the given range.
        /// </summary>
        public void RotatePagesClockwise90(string pageRange)
        {
        }

        public void RotatePagesAntiClockwise90(string pageRange)
        {
        }

        private void SetZoom(double percent)
        {
            Zoom.ZoomPercent = percent;
            ZoomChanged?.Invoke(this, new ZoomChangedEventArgs { ZoomPercent = percent });
        }
    }
}
