/*
 * Shows a file from a PreviewViewModel in a Gnostice DocumentViewer and adds toolbar controls for
 * paging, zooming and rotating pages. Assigning ViewModel runs InitializeVM, which checks the
 * file's extension against the viewer's formats and then loads from vm.Path or vm.Stream through
 * setFile; if neither works, it sets isCanceled instead. IView.ShowDialog reads isCanceled, so a
 * canceled preview never opens. A FileStream opened from a path belongs to the form and is
 * disposed when the form closes. Viewer events write the current page and zoom back into the
 * toolbar text boxes, and the two key handlers let through only digits and editing keys, acting
 * when Enter is pressed.
 */
using System;
using System.Linq;
using System.IO;


using System.Windows.Forms;

using Gnostice.Documents;
using Gnostice.Documents.Controls.WinForms;

using ES.Tools.Core.MVVM;
using CMS.ViewModels.Drawings;
using CMS.Infrastructure.UserNotifications;
using CMS.ResX;

namespace CMS.Views.Drawings
{
    public partial class FormPreview : Form, IView
    {
        #region BASIC SETUP

        /// <summary>
        /// A static constructor runs once, before the first instance is created. This means the
        /// license is active before InitializeComponent builds the DocumentViewer.
        /// </summary>
        static FormPreview()
        {
            Framework.ActivateLicense("YOUR-GNOSTICE-LICENSE-KEY");
        }

        public FormPreview()
        {
            InitializeComponent();

            // Only a stream opened here from vm.Path is kept in fileStream, so only that stream is
            // disposed here; a stream from vm.Stream is left to its owner. Setting the field to
            // null means a second close has nothing left to dispose.
            FormClosed += (sender, args) =>
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                    fileStream = null;
                }
            };

            // Keeps the page box in step with every page change, including keyboard navigation,
            // which the designer turns on through Preferences.KeyNavigation.
            documentViewer.PageChanged += (sender, args) => { txtGoToPage.Text = args.PageNumber.ToString(); };

            // Mirrors the zoom percent into the box, so after Fit Width, for example, it shows the
            // percent the viewer chose. Invalidate makes the box repaint with the new text.
            documentViewer.ZoomChanged += (sender, args) =>
            {
                txtZoom.Text = args.ZoomPercent.ToString();
                txtZoom.Invalidate();
            };

            // The password and Cancel = false are set only when the password dialog returns true;
            // otherwise args keep the values the viewer gave them.
            documentViewer.NeedPassword += (sender, args) =>
            {
                PasswordViewModel vm = new PasswordViewModel();
                if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
                {
                    args.Password = vm.Password;
                    args.Cancel = false;
                }
            };
        }

        private PreviewViewModel vm;
        /// <summary>
        /// Set only when the file is opened from vm.Path; FormClosed disposes it.
        /// </summary>
        private Stream fileStream;
        /// <summary>
        /// Setting this loads the document, so it must happen before IView.ShowDialog, which
        /// depends on the isCanceled value that loading sets. Any other view model type makes the
        /// cast throw.
        /// </summary>
        public IViewModel ViewModel
        {
            get { return vm; }
            set
            {
                vm = (PreviewViewModel)value;
                InitializeVM();
            }
        }

        private void InitializeVM()
        {
            string extension = Path.GetExtension(vm.FileName);

            // GetSupportedFormats entries may each list several extensions separated by commas, so
            // they are split before matching. The test ignores case, and Path.GetExtension keeps the
            // leading dot and gives an empty string for a name without an extension.
            if (documentViewer.GetSupportedFormats().SelectMany(x => x.Split(',')).Any(x => string.Equals(x, extension, StringComparison.OrdinalIgnoreCase)) == true)
            {
                Stream stream;
                // A valid path takes priority over vm.Stream. FileShare.ReadWrite lets other
                // processes keep the file open for writing while it is previewed.
                if (string.IsNullOrWhiteSpace(vm.Path) == false && File.Exists(vm.Path) == true)
                {
                    stream = fileStream = new FileStream(vm.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    setFile(stream);
                }
                else if (vm.Stream != null)
                {
                    setFile(vm.Stream);
                }
                else
                {
                    // With no path and no stream, the user sees an error and the method returns
                    // before isCanceled is reset below.
                    UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageFileNotFoundOrBroken, MessageType.Error, false);
                    isCanceled = true;
                    return;
                }

                // Cleared here because the setter may run more than once, and an earlier failure
                // would otherwise keep blocking the dialog. setFile reports load errors itself and
                // does not touch this flag.
                isCanceled = false;
            }
            else
            {
                // For an unsupported format, the file is handed to vm.StartExternally only when
                // Notify returns true; in both cases the preview is canceled.
                if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageFileFormatNotSupported, MessageType.Alert, true) == true)
                {
                    vm.StartExternally();
                }

                isCanceled = true;
            }
        }

        System.Windows.Window IView.Owner { get; set; }

        /// <summary>
        /// Maps the IView property onto the WinForms TopMost property.
        /// </summary>
        public bool Topmost { get { return TopMost; } set { TopMost = value; } }

        #endregion

        /// <summary>
        /// Short-circuits: when loading was canceled, the form is never shown and false is
        /// returned. Otherwise the result is true only if the form closes with DialogResult.OK.
        /// </summary>
        bool? IView.ShowDialog() { return isCanceled == false && ShowDialog() == DialogResult.OK; }

        bool isCanceled;
        /// <summary>
        /// Closes any loaded document first so that a reload replaces it. Load errors go to a
        /// message box instead of propagating, so InitializeVM still finishes.
        /// </summary>
        private void setFile(Stream stream)
        {
            try
            {
                if (documentViewer.IsDocumentLoaded == true)
                {
                    documentViewer.CloseDocument();
                }

                documentViewer.LoadDocument(stream, "");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CMS.ResX.CMS.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region NAVIGATION

        #region FIRST PAGE

        /// <summary>
        /// Every toolbar button handler checks IsDocumentLoaded, so clicks before a document loads
        /// do nothing.
        /// </summary>
        private void btnFirstPage_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                documentViewer.GoToPage(1);
            }
        }

        #endregion

        #region LAST PAGE

        private void btnLastPage_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                // Pages count from 1, as GoToPage(1) above shows, so PageCount is the number of
                // the last page.
                documentViewer.GoToPage(documentViewer.PageCount);
            }
        }
        #endregion

        #region PREVIOUS PAGE

        private void btnPrvPage_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                documentViewer.PreviousPage();
            }
        }

        #endregion

        #region NEXT PAGE

        private void btnNxtPage_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                documentViewer.NextPage();
            }
        }

        #endregion

        #region GO TO PAGE

        /// <summary>
        /// Selects all the text so that a typed number replaces the current page number instead of
        /// adding to it.
        /// </summary>
        private void txtGoToPage_Click(object sender, EventArgs e)
        {
            txtGoToPage.TextBox.SelectAll();
        }

        /// <summary>
        /// Filters keys before they reach the box. Typing "1", "2" and then Enter calls
        /// GoToPage(12). Keys not listed are suppressed, so letters and punctuation never appear.
        /// </summary>
        private void txtGoToPage_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.D0:
                case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                    {
                        // Shift with a top-row digit key types a symbol, so those presses are
                        // dropped.
                        e.SuppressKeyPress = e.Shift;
                        break;
                    }
                case Keys.NumPad0:
                case Keys.NumPad1:
                case Keys.NumPad2:
                case Keys.NumPad3:
                case Keys.NumPad4:
                case Keys.NumPad5:
                case Keys.NumPad6:
                case Keys.NumPad7:
                case Keys.NumPad8:
                case Keys.NumPad9:
                case Keys.End:
                case Keys.Home:
                case Keys.Delete:
                case Keys.Back:
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    {
                        e.SuppressKeyPress = false;
                        break;
                    }
                case Keys.Return:
                    {
                        e.SuppressKeyPress = false;
                        // Empty or whitespace-only text is skipped, so Enter on a cleared box does
                        // nothing.
                        if (txtGoToPage.Text.Trim() != "")
                        {
                            documentViewer.GoToPage(Convert.ToInt32(txtGoToPage.Text));
                        }
                        break;
                    }
                default:
                    {
                        e.SuppressKeyPress = true;
                        break;
                    }

            }
        }

        #endregion

        #endregion

        #region ZOOMING

        #region ACTUAL SIZE

        /// <summary>
        /// ZoomChanged writes the resulting percent back into txtZoom after each of these mode
        /// changes.
        /// </summary>
        private void tsActSize_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                documentViewer.Zoom.ZoomMode = ZoomMode.ActualSize;
            }
        }

        #endregion

        #region FIT PAGE

        private void tsFitPage_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                documentViewer.Zoom.ZoomMode = ZoomMode.FitPage;
            }
        }

        #endregion

        #region FIT WIDTH

        private void tsFitWidth_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                documentViewer.Zoom.ZoomMode = ZoomMode.FitWidth;
            }
        }

        #endregion

        #region ZOOM OUT

        private void tsZoomOut_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                documentViewer.ZoomOut();
            }
        }

        #endregion

        #region ZOOM TXT

        /// <summary>
        /// Selects all the text so that a typed value replaces the current zoom.
        /// </summary>
        private void txtZoom_Click(object sender, EventArgs e)
        {
            txtZoom.TextBox.SelectAll();
        }

        /// <summary>
        /// Uses the same key filter as the page box. Enter applies the typed value as a percent,
        /// and the designer's MaxLength of 4 caps input at four digits, so typing "250" gives 250%.
        /// </summary>
        private void txtZoom_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.D0:
                case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                    {
                        e.SuppressKeyPress = e.Shift;
                        break;
                    }
                case Keys.NumPad0:
                case Keys.NumPad1:
                case Keys.NumPad2:
                case Keys.NumPad3:
                case Keys.NumPad4:
                case Keys.NumPad5:
                case Keys.NumPad6:
                case Keys.NumPad7:
                case Keys.NumPad8:
                case Keys.NumPad9:
                case Keys.End:
                case Keys.Home:
                case Keys.Delete:
                case Keys.Back:
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    {
                        e.SuppressKeyPress = false;
                        break;
                    }
                case Keys.Return:
                    {
                        e.SuppressKeyPress = false;
                        if (this.txtZoom.Text.Trim() != "")
                        {
                            // The key filter lets only digits into the box, so the text parses as
                            // a whole number of percent.
                            this.documentViewer.Zoom.ZoomPercent = Double.Parse(this.txtZoom.Text);
                        }
                        break;
                    }
                default:
                    {
                        e.SuppressKeyPress = true;
                        break;
                    }
            }
        }

        #endregion

        #region ZOOM IN

        private void tsZoomIn_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                documentViewer.ZoomIn();
            }
        }

        #endregion

        #endregion

        #region ROTATION

        #region ANTICLOCKWISE

        /// <summary>
        /// Each click turns the pages a further 90 degrees anticlockwise, so four clicks bring them
        /// back to their starting orientation.
        /// </summary>
        private void tsAntiClockwise_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                documentViewer.RotatePagesAntiClockwise90("");
            }
        }

        #endregion

        #region CLOCKWISE

        /// <summary>
        /// The clockwise counterpart of the handler above, with the same check that a document is
        /// loaded.
        /// </summary>
        private void tsClockwise_Click(object sender, EventArgs e)
        {
            if (documentViewer.IsDocumentLoaded == true)
            {
                documentViewer.RotatePagesClockwise90("");
            }
        }

        #endregion

        #endregion
    }
}
