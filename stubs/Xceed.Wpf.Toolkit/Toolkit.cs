// Stand-in for the Xceed Extended WPF Toolkit (namespace Xceed.Wpf.Toolkit, XAML namespace
// http://schemas.xceed.com/wpf/xaml/toolkit): the message box, wizard, busy indicator and the text and
// selection boxes that the suite's windows use, built on plain WPF controls.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return System.Windows.MessageBox.Show(messageText, caption, button, icon);
        }
    }

    /// <summary>
    /// Shows one WizardPage at a time above Back, Next, Finish and Cancel buttons. Finish (on the last
    /// page) and Cancel raise their event and then close the window that holds the wizard; a dialog returns true for Finish.
    /// </summary>
    public class Wizard : ItemsControl
    {
        public static readonly RoutedCommand FinishCommand = new RoutedCommand();

        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register(
            nameof(CurrentPage), typeof(WizardPage), typeof(Wizard));

        private static readonly ControlTemplate template = (ControlTemplate)XamlReader.Parse(
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'" +
            " xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'" +
            " xmlns:w='clr-namespace:Xceed.Wpf.Toolkit;assembly=Xceed.Wpf.Toolkit'><DockPanel>" +
            "<StackPanel DockPanel.Dock='Bottom' Orientation='Horizontal' HorizontalAlignment='Right'>" +
            "<Button Content='&lt; Back' Command='BrowseBack' MinWidth='75' Margin='4' />" +
            "<Button Content='Next &gt;' Command='BrowseForward' MinWidth='75' Margin='4' />" +
            "<Button Content='Finish' Command='{x:Static w:Wizard.FinishCommand}' MinWidth='75' Margin='4' />" +
            "<Button Content='Cancel' Command='Close' MinWidth='75' Margin='4' /></StackPanel>" +
            "<ContentPresenter Content='{Binding CurrentPage, RelativeSource={RelativeSource TemplatedParent}}' />" +
            "</DockPanel></ControlTemplate>");

        public Wizard()
        {
            Template = template;
            CommandBindings.Add(new CommandBinding(NavigationCommands.BrowseBack, (sender, e) => Step(-1), (sender, e) => e.CanExecute = PageIndex > 0));
            CommandBindings.Add(new CommandBinding(NavigationCommands.BrowseForward, (sender, e) => Step(1), (sender, e) => e.CanExecute = PageIndex < Items.Count - 1));
            CommandBindings.Add(new CommandBinding(FinishCommand, (sender, e) => End(Finish, true), (sender, e) => e.CanExecute = PageIndex == Items.Count - 1));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, e) => End(Cancel, false)));
        }

        public event RoutedEventHandler Finish;

        public event RoutedEventHandler Cancel;

        public WizardPage CurrentPage
        {
            get => (WizardPage)GetValue(CurrentPageProperty);
            set => SetValue(CurrentPageProperty, value);
        }

        private int PageIndex => CurrentPage == null ? -1 : Items.IndexOf(CurrentPage);

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            CurrentPage ??= Items.OfType<WizardPage>().FirstOrDefault();
        }

        private void Step(int by)
        {
            CurrentPage = (WizardPage)Items[PageIndex + by];
            CommandManager.InvalidateRequerySuggested();
        }

        private void End(RoutedEventHandler handler, bool finished)
        {
            handler?.Invoke(this, new RoutedEventArgs());
            var window = Window.GetWindow(this);
            if (window != null && window.IsVisible)
            {
                // A window shown as a dialog tells whether the wizard was finished.
                if (ComponentDispatcher.IsThreadModal)
                {
                    window.DialogResult = finished;
                }
                else
                {
                    window.Close();
                }
            }
        }
    }

    public class WizardPage : ContentControl
    {
    }

    /// <summary>
    /// A rich text box whose Text is the document's plain text, in both directions.
    /// </summary>
    public class RichTextBox : System.Windows.Controls.RichTextBox
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(RichTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RichTextBox)d).ShowText()));

        private bool updating;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private void ShowText()
        {
            if (!updating)
            {
                updating = true;
                Document = new System.Windows.Documents.FlowDocument(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(Text ?? string.Empty)));
                updating = false;
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!updating)
            {
                updating = true;
                Text = new System.Windows.Documents.TextRange(Document.ContentStart, Document.ContentEnd).Text.TrimEnd('\r', '\n');
                updating = false;
            }
        }
    }

    /// <summary>
    /// Holds the content that waits for work to finish.
    /// </summary>
    public class BusyIndicator : ContentControl
    {
    }

    /// <summary>
    /// A text box that shows its Watermark in grey while it is empty.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            nameof(Watermark), typeof(object), typeof(WatermarkTextBox),
            new PropertyMetadata(null, (d, e) => ((WatermarkTextBox)d).ShowWatermark()));

        public object Watermark
        {
            get => GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            ShowWatermark();
        }

        private void ShowWatermark()
        {
            if (string.IsNullOrEmpty(Text) && Watermark != null)
            {
                var label = new TextBlock { Text = Watermark.ToString(), Foreground = Brushes.Gray, Margin = new Thickness(3, 0, 0, 0) };
                Background = new VisualBrush(label) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left };
            }
            else
            {
                ClearValue(BackgroundProperty);
            }
        }
    }

    /// <summary>
    /// A list in which any number of items can be ticked; SelectedItems holds them.
    /// </summary>
    public class CheckComboBox : ListBox
    {
        public CheckComboBox()
        {
            SelectionMode = SelectionMode.Multiple;
        }
    }
}
