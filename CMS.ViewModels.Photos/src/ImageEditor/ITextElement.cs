using System.Windows.Media;

namespace CMS.ViewModels.Photos.ImageEditor
{
    /// <summary>
    /// Text and font settings for a drawn text element.
    /// </summary>
    interface ITextElement
    {
        /// <summary>
        /// Wlasciwosc okreslajaca tekst rysowanej kontrolki
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Kolor tekstu (koloruje rowniez wylyczony tekst)
        /// </summary>
        Color TextColor { get; set; }

        /// <summary>
        /// Font family used to draw the text.
        /// </summary>
        FontFamily FontFace { get; set; }

        /// <summary>
        /// Wielkosc czcionki
        /// </summary>
        double FontSize { get; set; }

        /// <summary>
        /// Bold and italic can be set independently.
        /// </summary>
        bool IsBold { get; set; }
        bool IsItalic { get; set; }
    }
}
