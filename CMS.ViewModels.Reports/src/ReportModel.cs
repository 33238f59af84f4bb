/*
 * Wraps a Report entity for display, exposing its name, data type, creation and change dates and a
 * preview image. The dates and the image come from loading the report's Data with FastReport. That
 * load runs lazily on first access and runs again only after the entity reports a change to Data.
 * Reports without their own picture, or whose data fails to load, share one frozen default image.
 */
namespace CMS.ViewModels.Reports
{
    using ES.Tools.Core.MVVM;
    using System;
    using Drawing = System.Drawing;
    using System.ComponentModel;
    using System.Windows.Media;
    using CMS.WPF.Drawing;
    using CMS.Model;
    using CMS.Infrastructure.UserNotifications;

    public class ReportModel : NotifyObject
    {
        /// <summary>
        /// Replaced rather than reset when Data changes, so the next read parses the new data.
        /// </summary>
        private Lazy<(ImageSource BitmapSource, DateTime? Created, DateTime? Modified)> _data;
        /// <summary>
        /// Static, so every instance shares one icon decoded at 100 pixels wide.
        /// </summary>
        private static readonly Lazy<ImageSource> _defaultImage = new Lazy<ImageSource>(() => InitDefaultImage(100));

        public ReportModel(Report item)
        {
            this.Report = item;
            // The item must not be null; this subscription keeps the wrapper's notifications in
            // step with the entity.
            this.Report.PropertyChanged += Report_PropertyChanged;
            this._data = new Lazy<(ImageSource BitmapSource, DateTime? Created, DateTime? Modified)>(InitializeData);
        }

        public Report Report { get; }

        /// <summary>
        /// Falls back to the current time when no date was read, so repeated reads for such a
        /// report return different values.
        /// </summary>
        public DateTime Created => _data.Value.Created ?? DateTime.Now;

        public DateTime Modified => _data.Value.Modified ?? DateTime.Now;

        public ImageSource BitmapSource => _data.Value.BitmapSource;

        public string ReportDataType => Report?.ReportDataType;

        public string Name => Report?.Name;

        private void Report_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Report.Data))
            {
                // Drops the cached result and notifies all three derived properties, so bound
                // views read again and trigger a new parse.
                _data = new Lazy<(ImageSource BitmapSource, DateTime? Created, DateTime? Modified)>(InitializeData);
                OnPropertyChanged(() => this.Created);
                OnPropertyChanged(() => this.Modified);
                OnPropertyChanged(() => this.BitmapSource);
            }
            else if (e.PropertyName == nameof(Report.Name))
            {
                OnPropertyChanged(() => this.Name);
            }
            else if (e.PropertyName == nameof(Report.ReportDataType))
            {
                OnPropertyChanged(() => this.ReportDataType);
            }
        }

        private (ImageSource BitmapSource, DateTime? Created, DateTime? Modified) InitializeData()
        {
            if (Report == null || string.IsNullOrWhiteSpace(Report.Data))
            {
                // Empty data yields no image at all, not the default image.
                return (null, null, null);
            }

            DateTime? created = null;
            DateTime? modified = null;
            ImageSource bitmapSource = null;

            try
            {
                using (var fastReport = new FastReport.Report())
                {
                    fastReport.LoadFromString(Report.Data);
                    var reportInfo = fastReport.ReportInfo;
                    if (reportInfo.Picture != null)
                    {
                        bitmapSource = Images.ConvertImageToBitmapSource(reportInfo.Picture, Drawing.Imaging.ImageFormat.Png);
                    }

                    created = reportInfo.Created;
                    modified = reportInfo.Modified;
                }
            }
            catch (Exception ex)
            {
                // Load errors are shown to the user and not rethrown; any date not yet read stays
                // null, and the default image is used.
                UserNotificationService.Instance.Notify(ex.Message);
            }

            if (bitmapSource == null)
            {
                bitmapSource = _defaultImage.Value;
            }

            return (bitmapSource, created, modified);
        }

        private static ImageSource InitDefaultImage(int size)
        {
            Uri url = new Uri("pack://application:,,,/CMS.ResX;component/Images/report_256.png", UriKind.Absolute);
            if (url == null)
            {
                return null;
            }

            System.Windows.Media.Imaging.BitmapImage source = new System.Windows.Media.Imaging.BitmapImage();
            source.BeginInit();
            source.UriSource = url;
            source.DecodePixelWidth = size;
            source.EndInit();
            // Freezing makes the image read-only and usable from any thread, which the shared
            // static instance relies on.
            source.Freeze();
            return source;
        }
    }
}
