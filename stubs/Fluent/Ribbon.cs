// Stand-in for the Fluent.Ribbon library (namespace Fluent, XAML namespace urn:fluent-ribbon): only the
// ribbon types and members that the suite's windows use, built on plain WPF controls.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:fluent-ribbon", "Fluent")]

namespace Fluent
{
    /// <summary>
    /// A window that hosts a ribbon.
    /// </summary>
    public class RibbonWindow : Window
    {
    }

    /// <summary>
    /// The ribbon: a tab control of RibbonTabItems. The backstage menu becomes its first tab, and
    /// the first ribbon tab is selected at start.
    /// </summary>
    public class Ribbon : TabControl
    {
        public object Menu { get; set; }

        public RibbonTabItem SelectedTabItem
        {
            get => SelectedItem as RibbonTabItem;
            set => SelectedItem = value;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (Menu != null)
            {
                Items.Insert(0, Menu);
            }
            SelectedTabItem = Items.OfType<RibbonTabItem>().FirstOrDefault();
        }
    }

    /// <summary>
    /// A ribbon tab; its groups stand side by side.
    /// </summary>
    [ContentProperty(nameof(Groups))]
    public class RibbonTabItem : TabItem
    {
        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonTabItem()
        {
            Content = panel;
        }

        public UIElementCollection Groups => panel.Children;

        /// <summary>
        /// Names of the groups in the order they would shrink; the stand-in never shrinks them.
        /// </summary>
        public string ReduceOrder { get; set; }
    }

    /// <summary>
    /// A group of ribbon items under a header; the items stand side by side.
    /// </summary>
    public class RibbonGroupBox : GroupBox
    {
        private readonly ItemsControl items = new ItemsControl();

        public RibbonGroupBox()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            items.ItemsPanel = new ItemsPanelTemplate(panel);
            Content = items;
        }

        public IEnumerable ItemsSource
        {
            get => items.ItemsSource;
            set => items.ItemsSource = value;
        }

        public object Icon { get; set; }
    }

    /// <summary>
    /// The application menu, shown as the ribbon's first tab.
    /// </summary>
    public class Backstage : TabItem
    {
        public Backstage()
        {
            Header = "File";
        }
    }

    /// <summary>
    /// The backstage's list of commands.
    /// </summary>
    public class BackstageTabControl : ItemsControl
    {
    }

    /// <summary>
    /// A ribbon button; its header is its caption.
    /// </summary>
    public class Button : System.Windows.Controls.Button
    {
        public object Header
        {
            get => Content;
            set => Content = value;
        }
    }
}
