/*
 * Draws a box with a styled border and fill, and optional text inside it. Every visual setting is
 * a dependency property registered with AffectsRender, so changing one schedules a new OnRender.
 * The element has no visual children and asks layout for exactly its Width and Height. OnRender
 * builds the border pen and draws the rectangle, then lays out the text. The text is inset from
 * the border and limited to the box's inner width and height.
 */
namespace CMS.ViewModels.Photos.ImageEditor
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;

    public class TextElement : FilledLineElementBase, ITextElement
    {
        // ========= Constructors =========

        public TextElement()
        {
            // New text elements start with a white fill.
            this.FillColor = Colors.White;
        }

        // ========= Dependency Properties =========

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string),
            typeof(TextElement),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public string Text
        { 
            get => (string)this.GetValue(TextProperty);
            set => this.SetValue(TextProperty, value);
        }

        public static readonly DependencyProperty TextColorProperty = DependencyProperty.Register(
            "TextColor",
            typeof(Color),
            typeof(TextElement),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        public Color TextColor
        {
            get => (Color)this.GetValue(TextColorProperty);
            set => this.SetValue(TextColorProperty, value);
        }

        public static readonly DependencyProperty FontFaceProperty = DependencyProperty.Register(
            "FontFace", typeof(FontFamily),
            typeof(TextElement),
            new FrameworkPropertyMetadata(new FontFamily("Arial"), FrameworkPropertyMetadataOptions.AffectsRender));

        public FontFamily FontFace
        {
            get => (FontFamily)this.GetValue(FontFaceProperty);
            set => this.SetValue(FontFaceProperty, value);
        }

        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register(
            "FontSize", typeof(double),
            typeof(TextElement),
            new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender));
        
        public double FontSize
        {
            get => (double)this.GetValue(FontSizeProperty);
            set => this.SetValue(FontSizeProperty, value);
        }

        public static readonly DependencyProperty IsBoldProperty = DependencyProperty.Register(
            "IsBold",
            typeof(bool),
            typeof(TextElement),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool IsBold
        {
            get => (bool)this.GetValue(IsBoldProperty);
            set => this.SetValue(IsBoldProperty, value);
        }

        public static readonly DependencyProperty IsItalicProperty = DependencyProperty.Register(
            "IsItalic",
            typeof(bool),
            typeof(TextElement),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool IsItalic
        {
            get => (bool)this.GetValue(IsItalicProperty);
            set => this.SetValue(IsItalicProperty, value);
        }

        // ========= FrameworkElement Methods =========

        protected override int VisualChildrenCount => 0;

        /// <summary>
        /// No children exist, so there is nothing to return.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return null;
        }

        /// <summary>
        /// Layout receives the element's own Width and Height, whatever space is available.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Set the element size to what we will need
            return new Size(this.Width, this.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            SolidColorBrush fillBrush = new SolidColorBrush(this.FillColor);
            Pen borderPen = new Pen(new SolidColorBrush(this.LineColor), this.LineWidth)
            {
                DashCap = PenLineCap.Round,
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round
            };

            // Dashes are given in multiples of the pen thickness: Dashed draws 2 on and 2 off,
            // Dotted draws 2 on and 4 off.
            if (this.LineType == LineType.Dashed || this.LineType == LineType.Dotted)
            {
                DashStyle ds = new DashStyle();
                DoubleCollection dc = new DoubleCollection { 2 };
                if (this.LineType == LineType.Dashed)
                {
                    dc.Add(2);
                }
                else
                {
                    dc.Add(4);
                }

                ds.Dashes = dc;

                borderPen.DashStyle = ds;
            }

            // Render rectangle
            drawingContext.DrawRectangle(fillBrush, borderPen, new Rect(0, 0, this.Width, this.Height));

            if (this.Text != null)
            {
                // Create the initial formatted text string
                FlowDirection flowDirection = FlowDirection.LeftToRight;

                // Text direction follows the current culture rather than the element's
                // FlowDirection.
                if (CultureInfo.CurrentCulture.TextInfo.IsRightToLeft)
                {
                    flowDirection = FlowDirection.RightToLeft;
                }

                // Define the typeface.
                FontStyle fontStyle = FontStyles.Normal;

                if (this.IsItalic)
                {
                    fontStyle = FontStyles.Italic;
                }

                FontWeight fontWeight = FontWeights.Normal;

                if (this.IsBold)
                {
                    fontWeight = FontWeights.Bold;
                }
                
                // Arial is the fallback when FontFace has been set to null.
                FontFamily fontFamily = new FontFamily("Arial");

                if (this.FontFace != null)
                {
                    fontFamily = this.FontFace;
                }

                Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);

                // Format the text with the selected typeface.
                DpiScale dpi = VisualTreeHelper.GetDpi(this);
                FormattedText formattedText = new FormattedText(
                    this.Text,
                    CultureInfo.CurrentCulture,
                    flowDirection,
                    typeface,
                    this.FontSize,
                    new SolidColorBrush(this.TextColor),
                    dpi.PixelsPerDip)
                {
                    MaxTextWidth = Math.Max(0, this.Width - 4 - this.LineWidth)
                };

                // Same inset vertically; with Height 5 and LineWidth 1 this gives 0, and no text
                // is drawn at all.
                double maxTextHeight = this.Height - 4 - this.LineWidth;
                if (maxTextHeight > 0)
                {
                    formattedText.MaxTextHeight = maxTextHeight;

                    // Draw the formatted text string to the DrawingContext of the control.
                    drawingContext.DrawText(formattedText, new Point(2 + (this.LineWidth / 2), 2 + (this.LineWidth / 2)));
                }
            }
        }
    }
}
