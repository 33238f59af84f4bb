namespace CMS.Views.Drawings
{
    partial class FormPreview
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPreview));
            Gnostice.Documents.FormatterSettings formatterSettings13 = new Gnostice.Documents.FormatterSettings();
            Gnostice.Documents.TXTFormatterSettings tXTFormatterSettings7 = new Gnostice.Documents.TXTFormatterSettings();
            Gnostice.Documents.PageSettings pageSettings15 = new Gnostice.Documents.PageSettings();
            Gnostice.Documents.Margins margins15 = new Gnostice.Documents.Margins();
            Gnostice.Graphics.RenderingSettings renderingSettings15 = new Gnostice.Graphics.RenderingSettings();
            Gnostice.Graphics.ImageRenderingSettings imageRenderingSettings15 = new Gnostice.Graphics.ImageRenderingSettings();
            Gnostice.Graphics.LineArtRenderingSettings lineArtRenderingSettings15 = new Gnostice.Graphics.LineArtRenderingSettings();
            Gnostice.Graphics.ResolutionSettings resolutionSettings15 = new Gnostice.Graphics.ResolutionSettings();
            Gnostice.Graphics.TextRenderingSettings textRenderingSettings15 = new Gnostice.Graphics.TextRenderingSettings();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnFirstPage = new System.Windows.Forms.ToolStripButton();
            this.btnPrvPage = new System.Windows.Forms.ToolStripButton();
            this.txtGoToPage = new System.Windows.Forms.ToolStripTextBox();
            this.btnNxtPage = new System.Windows.Forms.ToolStripButton();
            this.btnLastPage = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsAntiClockwise = new System.Windows.Forms.ToolStripButton();
            this.tsClockwise = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsFitWidth = new System.Windows.Forms.ToolStripButton();
            this.tsFitPage = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsZoomIn = new System.Windows.Forms.ToolStripButton();
            this.txtZoom = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripPercentlabel = new System.Windows.Forms.ToolStripLabel();
            this.tsZoomOut = new System.Windows.Forms.ToolStripButton();
            this.tsActSize = new System.Windows.Forms.ToolStripButton();
            this.documentViewer = new Gnostice.Documents.Controls.WinForms.DocumentViewer();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnFirstPage,
            this.btnPrvPage,
            this.txtGoToPage,
            this.btnNxtPage,
            this.btnLastPage,
            this.toolStripSeparator4,
            this.tsAntiClockwise,
            this.tsClockwise,
            this.toolStripSeparator1,
            this.tsFitWidth,
            this.tsFitPage,
            this.toolStripSeparator7,
            this.tsZoomIn,
            this.txtZoom,
            this.toolStripPercentlabel,
            this.tsZoomOut,
            this.tsActSize});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(799, 25);
            this.toolStrip1.TabIndex = 5;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnFirstPage
            // 
            this.btnFirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnFirstPage.Image = ((System.Drawing.Image)(resources.GetObject("btnFirstPage.Image")));
            this.btnFirstPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFirstPage.Name = "btnFirstPage";
            this.btnFirstPage.Size = new System.Drawing.Size(23, 22);
            this.btnFirstPage.Text = "toolStripButton1";
            this.btnFirstPage.ToolTipText = "Go To First Page";
            this.btnFirstPage.Click += new System.EventHandler(this.btnFirstPage_Click);
            // 
            // btnPrvPage
            // 
            this.btnPrvPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPrvPage.Image = ((System.Drawing.Image)(resources.GetObject("btnPrvPage.Image")));
            this.btnPrvPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrvPage.Name = "btnPrvPage";
            this.btnPrvPage.Size = new System.Drawing.Size(23, 22);
            this.btnPrvPage.Text = ".";
            this.btnPrvPage.ToolTipText = "Goto Previous Page";
            this.btnPrvPage.Click += new System.EventHandler(this.btnPrvPage_Click);
            // 
            // txtGoToPage
            // 
            this.txtGoToPage.Name = "txtGoToPage";
            this.txtGoToPage.Size = new System.Drawing.Size(100, 25);
            this.txtGoToPage.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtGoToPage_KeyDown);
            this.txtGoToPage.Click += new System.EventHandler(this.txtGoToPage_Click);
            // 
            // btnNxtPage
            // 
            this.btnNxtPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnNxtPage.Image = ((System.Drawing.Image)(resources.GetObject("btnNxtPage.Image")));
            this.btnNxtPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnNxtPage.Name = "btnNxtPage";
            this.btnNxtPage.Size = new System.Drawing.Size(23, 22);
            this.btnNxtPage.Text = "toolStripButton1";
            this.btnNxtPage.ToolTipText = "Goto Next Page";
            this.btnNxtPage.Click += new System.EventHandler(this.btnNxtPage_Click);
            // 
            // btnLastPage
            // 
            this.btnLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnLastPage.Image = ((System.Drawing.Image)(resources.GetObject("btnLastPage.Image")));
            this.btnLastPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLastPage.Name = "btnLastPage";
            this.btnLastPage.Size = new System.Drawing.Size(23, 22);
            this.btnLastPage.ToolTipText = "Go To Last Page";
            this.btnLastPage.Click += new System.EventHandler(this.btnLastPage_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // tsAntiClockwise
            // 
            this.tsAntiClockwise.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsAntiClockwise.Image = ((System.Drawing.Image)(resources.GetObject("tsAntiClockwise.Image")));
            this.tsAntiClockwise.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsAntiClockwise.Name = "tsAntiClockwise";
            this.tsAntiClockwise.Size = new System.Drawing.Size(23, 22);
            this.tsAntiClockwise.Text = "toolStripButton1";
            this.tsAntiClockwise.ToolTipText = "Rotate AniClockwise 90";
            this.tsAntiClockwise.Click += new System.EventHandler(this.tsAntiClockwise_Click);
            // 
            // tsClockwise
            // 
            this.tsClockwise.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsClockwise.Image = ((System.Drawing.Image)(resources.GetObject("tsClockwise.Image")));
            this.tsClockwise.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsClockwise.Name = "tsClockwise";
            this.tsClockwise.Size = new System.Drawing.Size(23, 22);
            this.tsClockwise.Text = "toolStripButton1";
            this.tsClockwise.ToolTipText = "Rotate Clockwise 90";
            this.tsClockwise.Click += new System.EventHandler(this.tsClockwise_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsFitWidth
            // 
            this.tsFitWidth.Image = ((System.Drawing.Image)(resources.GetObject("tsFitWidth.Image")));
            this.tsFitWidth.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsFitWidth.Name = "tsFitWidth";
            this.tsFitWidth.Size = new System.Drawing.Size(75, 22);
            this.tsFitWidth.Text = "Fit Width";
            this.tsFitWidth.Click += new System.EventHandler(this.tsFitWidth_Click);
            // 
            // tsFitPage
            // 
            this.tsFitPage.Image = ((System.Drawing.Image)(resources.GetObject("tsFitPage.Image")));
            this.tsFitPage.ImageTransparentColor = System.Drawing.Color.White;
            this.tsFitPage.Name = "tsFitPage";
            this.tsFitPage.Size = new System.Drawing.Size(69, 22);
            this.tsFitPage.Text = "Fit Page";
            this.tsFitPage.Click += new System.EventHandler(this.tsFitPage_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // tsZoomIn
            // 
            this.tsZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("tsZoomIn.Image")));
            this.tsZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsZoomIn.Name = "tsZoomIn";
            this.tsZoomIn.Size = new System.Drawing.Size(23, 22);
            this.tsZoomIn.Text = "Zoom In";
            this.tsZoomIn.Click += new System.EventHandler(this.tsZoomIn_Click);
            // 
            // txtZoom
            // 
            this.txtZoom.MaxLength = 4;
            this.txtZoom.Name = "txtZoom";
            this.txtZoom.Size = new System.Drawing.Size(35, 25);
            this.txtZoom.Text = "100";
            this.txtZoom.ToolTipText = "Key in the zoom value and press enter";
            this.txtZoom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtZoom_KeyDown);
            this.txtZoom.Click += new System.EventHandler(this.txtZoom_Click);
            // 
            // toolStripPercentlabel
            // 
            this.toolStripPercentlabel.Name = "toolStripPercentlabel";
            this.toolStripPercentlabel.Size = new System.Drawing.Size(17, 22);
            this.toolStripPercentlabel.Text = "%";
            // 
            // tsZoomOut
            // 
            this.tsZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("tsZoomOut.Image")));
            this.tsZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsZoomOut.Name = "tsZoomOut";
            this.tsZoomOut.Size = new System.Drawing.Size(23, 22);
            this.tsZoomOut.Text = "Zoom Out";
            this.tsZoomOut.Click += new System.EventHandler(this.tsZoomOut_Click);
            // 
            // tsActSize
            // 
            this.tsActSize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.tsActSize.Image = ((System.Drawing.Image)(resources.GetObject("tsActSize.Image")));
            this.tsActSize.ImageTransparentColor = System.Drawing.Color.White;
            this.tsActSize.Name = "tsActSize";
            this.tsActSize.Size = new System.Drawing.Size(84, 22);
            this.tsActSize.Text = "Actual Size";
            this.tsActSize.Click += new System.EventHandler(this.tsActSize_Click);
            // 
            // documentViewer
            // 
            this.documentViewer.BackColor = System.Drawing.SystemColors.ControlDark;
            this.documentViewer.BorderWidth = 10;
            this.documentViewer.CurrentPage = 0;
            this.documentViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentViewer.HScrollBar.LargeChange = 40;
            this.documentViewer.HScrollBar.SmallChange = 20;
            this.documentViewer.HScrollBar.Value = 0;
            this.documentViewer.HScrollBar.Visibility = Gnostice.Documents.Controls.WinForms.ScrollBarVisibility.Never;
            this.documentViewer.Location = new System.Drawing.Point(0, 25);
            this.documentViewer.Name = "documentViewer";
            this.documentViewer.NavigationPane.ActivePage = null;
            this.documentViewer.NavigationPane.Location = new System.Drawing.Point(0, 0);
            this.documentViewer.NavigationPane.Name = "";
            this.documentViewer.NavigationPane.TabIndex = 0;
            this.documentViewer.NavigationPane.Visibility = Gnostice.Documents.Controls.WinForms.Visibility.Never;
            this.documentViewer.NavigationPane.WidthPercentage = 20;
            this.documentViewer.PageLayout = null;
            this.documentViewer.PageRotation = Gnostice.Documents.Controls.WinForms.RotationAngle.Clockwise0;
            formatterSettings13.TXT = tXTFormatterSettings7;
            this.documentViewer.Preferences.FormatterSettings = formatterSettings13;
            this.documentViewer.Preferences.KeyNavigation = true;
            tXTFormatterSettings7.Font = new System.Drawing.Font("Calibri", 12F);
            pageSettings15.Height = 11.6929F;
            margins15.Bottom = 1F;
            margins15.Footer = 0F;
            margins15.Header = 0F;
            margins15.Left = 1F;
            margins15.Right = 1F;
            margins15.Top = 1F;
            pageSettings15.Margin = margins15;
            pageSettings15.Orientation = Gnostice.Graphics.Orientation.Portrait;
            pageSettings15.PageSize = Gnostice.Documents.PageSize.Letter;
            pageSettings15.Width = 8.2677F;
            tXTFormatterSettings7.PageSettings = pageSettings15;
            imageRenderingSettings15.CompositingMode = Gnostice.Graphics.CompositingMode.SourceOver;
            imageRenderingSettings15.CompositingQuality = Gnostice.Graphics.CompositingQuality.Default;
            imageRenderingSettings15.InterpolationMode = Gnostice.Graphics.InterpolationMode.Bilinear;
            imageRenderingSettings15.PixelOffsetMode = Gnostice.Graphics.PixelOffsetMode.Default;
            renderingSettings15.Image = imageRenderingSettings15;
            lineArtRenderingSettings15.SmoothingMode = Gnostice.Graphics.SmoothingMode.AntiAlias;
            renderingSettings15.LineArt = lineArtRenderingSettings15;
            resolutionSettings15.DpiX = 96F;
            resolutionSettings15.DpiY = 96F;
            resolutionSettings15.ResolutionMode = Gnostice.Graphics.ResolutionMode.EnhancedReadability;
            renderingSettings15.Resolution = resolutionSettings15;
            textRenderingSettings15.TextContrast = 3;
            textRenderingSettings15.TextRenderingHint = Gnostice.Graphics.TextRenderingHint.AntiAlias;
            renderingSettings15.Text = textRenderingSettings15;
            this.documentViewer.Preferences.RenderingSettings = renderingSettings15;
            this.documentViewer.Preferences.Units = Gnostice.Graphics.MeasurementUnit.Inch;
            this.documentViewer.Size = new System.Drawing.Size(799, 409);
            this.documentViewer.TabIndex = 6;
            this.documentViewer.VScrollBar.LargeChange = 40;
            this.documentViewer.VScrollBar.SmallChange = 20;
            this.documentViewer.VScrollBar.Value = 0;
            this.documentViewer.VScrollBar.Visibility = Gnostice.Documents.Controls.WinForms.ScrollBarVisibility.Never;
            this.documentViewer.Zoom.ZoomMode = Gnostice.Documents.Controls.WinForms.ZoomMode.ActualSize;
            this.documentViewer.Zoom.ZoomPercent = 100D;
            // 
            // FormPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(799, 434);
            this.Controls.Add(this.documentViewer);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormPreview";
            this.ShowInTaskbar = false;
            this.Text = "Preview";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnFirstPage;
        private System.Windows.Forms.ToolStripButton btnPrvPage;
        private System.Windows.Forms.ToolStripTextBox txtGoToPage;
        private System.Windows.Forms.ToolStripButton btnNxtPage;
        private System.Windows.Forms.ToolStripButton btnLastPage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tsActSize;
        private System.Windows.Forms.ToolStripButton tsFitPage;
        private System.Windows.Forms.ToolStripButton tsFitWidth;
        private System.Windows.Forms.ToolStripButton tsZoomOut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripTextBox txtZoom;
        private System.Windows.Forms.ToolStripLabel toolStripPercentlabel;
        private System.Windows.Forms.ToolStripButton tsZoomIn;
        private System.Windows.Forms.ToolStripButton tsAntiClockwise;
        private System.Windows.Forms.ToolStripButton tsClockwise;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private Gnostice.Documents.Controls.WinForms.DocumentViewer documentViewer;
    }
}
