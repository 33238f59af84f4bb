/*
 * Dialog that shows a SampleDataViewModel and mirrors its progress into a progress bar and a text
 * block. The constructor subscribes to the view model's PropertyChanged, and the handler copies
 * Progress, ProgressText and ProgressVisible into the matching dependency properties through the
 * window's Dispatcher. This lets the view model raise these events from a worker thread while the
 * controls are still changed on the UI thread. OK closes the dialog with a true result.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using CMS.Config.ViewModels;

using ES.Tools.Core.MVVM;

namespace CMS.Config
{
    /// <summary>
    /// Interaction logic for WindowSampleData.xaml
    /// </summary>
    public partial class WindowSampleData : Window
    {
        public WindowSampleData(SampleDataViewModel viewModel)
        {
            this.InitializeComponent();
            this.Title = ResX.Config.AddSampleData;
            this.DataContext = viewModel;


            viewModel.PropertyChanged += this.ViewModel_PropertyChanged;
        }

        /// <summary>
        /// Property names are matched as literal strings, so renaming a view-model property
        /// silently stops the matching control update.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Progress")
            {
                // Invoke is synchronous: the raising thread waits until the UI thread has applied
                // the value at Background priority.
                this.Dispatcher.Invoke(new UpdateDelegate(this.progressBar.SetValue), DispatcherPriority.Background, RangeBase.ValueProperty, (sender as SampleDataViewModel).Progress);
            }
            else if (e.PropertyName == "ProgressText")
            {
                this.Dispatcher.Invoke(new UpdateDelegate(this.progressText.SetValue), DispatcherPriority.Background, System.Windows.Controls.TextBlock.TextProperty, (sender as SampleDataViewModel).ProgressText);
            }
            else if (e.PropertyName == "ProgressVisible")
            {
                // Hidden rather than Collapsed keeps the bar and text occupying their layout space
                // while invisible.
                if ((sender as SampleDataViewModel).ProgressVisible)
                {
                    this.Dispatcher.Invoke(new UpdateDelegate(this.progressBar.SetValue), DispatcherPriority.Background, UIElement.VisibilityProperty, Visibility.Visible);
                    this.Dispatcher.Invoke(new UpdateDelegate(this.progressText.SetValue), DispatcherPriority.Background, UIElement.VisibilityProperty, Visibility.Visible);
                }
                else
                {
                    this.Dispatcher.Invoke(new UpdateDelegate(this.progressBar.SetValue), DispatcherPriority.Background, UIElement.VisibilityProperty, Visibility.Hidden);
                    this.Dispatcher.Invoke(new UpdateDelegate(this.progressText.SetValue), DispatcherPriority.Background, UIElement.VisibilityProperty, Visibility.Hidden);
                }
            }
        }


        /// <summary>
        /// Matches DependencyObject.SetValue(DependencyProperty, object), so each control's
        /// SetValue can be wrapped and called through Dispatcher.Invoke.
        /// </summary>
        private delegate void UpdateDelegate(DependencyProperty dp, Object value); 

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }

}
