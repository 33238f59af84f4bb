// Stand-in for AvalonDock (namespaces AvalonDock, AvalonDock.Layout and AvalonDock.Themes, XAML
// namespace https://github.com/Dirkster99/AvalonDock): the main window's document area as a tab
// control with one closable tab for each document, and the layout and theme types its callers name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using AvalonDock.Layout;

[assembly: XmlnsDefinition("https://github.com/Dirkster99/AvalonDock", "AvalonDock")]
[assembly: XmlnsDefinition("https://github.com/Dirkster99/AvalonDock", "AvalonDock.Layout")]

namespace AvalonDock
{
    /// <summary>
    /// Shows each item of DocumentsSource as a tab headed by its Title, with a button that closes
    /// it. ActiveContent follows the selected tab and selects it.
    /// </summary>
    [ContentProperty(nameof(Layout))]
    public class DockingManager : TabControl
    {
        private static readonly DataTemplate headerTemplate = (DataTemplate)XamlReader.Parse(
            "<DataTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'><DockPanel>" +
            "<Button DockPanel.Dock='Right' Content='x' Margin='6,0,0,0' Command='Close' CommandParameter='{Binding}' />" +
            "<TextBlock Text='{Binding Title}' /></DockPanel></DataTemplate>");

        public static readonly DependencyProperty DocumentsSourceProperty = DependencyProperty.Register(
            nameof(DocumentsSource), typeof(IEnumerable), typeof(DockingManager),
            new PropertyMetadata(null, (d, e) => ((DockingManager)d).ItemsSource = (IEnumerable)e.NewValue));

        public static readonly DependencyProperty ActiveContentProperty = DependencyProperty.Register(
            nameof(ActiveContent), typeof(object), typeof(DockingManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => d.SetCurrentValue(SelectedItemProperty, e.NewValue)));

        public DockingManager()
        {
            ItemTemplate = headerTemplate;
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, e) => CloseDocument(e.Parameter)));
        }

        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;

        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;

        public LayoutRoot Layout { get; set; }

        public IEnumerable DocumentsSource
        {
            get => (IEnumerable)GetValue(DocumentsSourceProperty);
            set => SetValue(DocumentsSourceProperty, value);
        }

        public object ActiveContent
        {
            get => GetValue(ActiveContentProperty);
            set => SetValue(ActiveContentProperty, value);
        }

        /// <summary>
        /// Picks the template that shows a document's content.
        /// </summary>
        public DataTemplateSelector LayoutItemTemplateSelector
        {
            get => ContentTemplateSelector;
            set => ContentTemplateSelector = value;
        }

        public Themes.Theme Theme { get; set; }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SetCurrentValue(ActiveContentProperty, SelectedItem);
        }

        /// <summary>
        /// Asks DocumentClosing first; unless it cancels, DocumentClosed follows. Removing the
        /// document from DocumentsSource is left to the handlers.
        /// </summary>
        private void CloseDocument(object content)
        {
            var document = new LayoutDocument { Content = content };
            var closing = new DocumentClosingEventArgs(document);
            DocumentClosing?.Invoke(this, closing);
            if (!closing.Cancel)
            {
                DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(document));
            }
        }
    }

    public class DocumentClosingEventArgs : CancelEventArgs
    {
        public DocumentClosingEventArgs(LayoutDocument document)
        {
            Document = document;
        }

        public LayoutDocument Document { get; }
    }

    public class DocumentClosedEventArgs : EventArgs
    {
        public DocumentClosedEventArgs(LayoutDocument document)
        {
            Document = document;
        }

        public LayoutDocument Document { get; }
    }
}

namespace AvalonDock.Layout
{
    /// <summary>
    /// The arrangement of panes that the XAML declares; the stand-in shows every document as a tab,
    /// whatever the layout.
    /// </summary>
    [ContentProperty(nameof(RootPanel))]
    public class LayoutRoot
    {
        public LayoutPanel RootPanel { get; set; }
    }

    [ContentProperty(nameof(Children))]
    public class LayoutPanel
    {
        public List<object> Children { get; } = new List<object>();
    }

    public class LayoutDocumentPane
    {
    }

    public class LayoutContent
    {
        public object Content { get; set; }
    }

    public class LayoutDocument : LayoutContent
    {
    }
}

namespace AvalonDock.Themes
{
    /// <summary>
    /// A look of the docking manager; the stand-in draws every theme with the system colours.
    /// </summary>
    public abstract class Theme
    {
    }

    public class AeroTheme : Theme
    {
    }

    public class ExpressionLightTheme : Theme
    {
    }

    public class MetroTheme : Theme
    {
    }

    public class Vs2013LightTheme : Theme
    {
    }
}
