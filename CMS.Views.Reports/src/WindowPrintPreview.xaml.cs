/*
 * Window that keeps its view model in DataContext and defines no event handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps.Packaging;
using ES.Tools.Core.MVVM;
using Xceed.Wpf.Toolkit;

namespace CMS.Views.Reports
{
    public partial class WindowPrintPreview : Window, IView
    {
        public WindowPrintPreview()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            // Returns null when DataContext holds something other than an IViewModel.
            get { return this.DataContext as IViewModel; }
            set { this.DataContext = value; }
        }
    }
}
