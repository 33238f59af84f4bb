/*
 * Shows progress reported by a view model in a WPF window. Assigning ViewModel makes it the
 * DataContext and subscribes to its PropertyChanged event. A Value change updates the progress bar
 * and the percentage label, and a Text change updates the text block. Both updates are sent to the
 * window's dispatcher at Background priority, so the view model can raise changes from another
 * thread.
 */
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Threading;
using System.ComponentModel;

namespace CMS.Views.General
{
    /// <summary>
    /// WindowCircularProgress.xaml 的交互逻辑
    /// </summary>
    public partial class WindowCircularProgress : Window, IView
    {
        public WindowCircularProgress()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set
            {
                // The assigned value must be a CircularProgressViewModel, because the next line
                // casts it and subscribes without a null check.
                DataContext = value;
                (DataContext as CircularProgressViewModel).PropertyChanged += delegate (object sender, PropertyChangedEventArgs args)
                {
                    if (args.PropertyName == nameof(CircularProgressViewModel.Value))
                    {
                        // Invoke blocks the thread raising the change until the UI thread applies
                        // it, and the empty catch discards any exception from the update.
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (ThreadStart)(() =>
                        {
                            try
                            {
                                progressBar.Value = (DataContext as CircularProgressViewModel).Value;
                                // The label appends a percent sign to the raw value, so a Value of
                                // 42 shows "42%".
                                progressLabel.Text = (DataContext as CircularProgressViewModel).Value + "%";
                            }
                            catch { }                            

                        }));
                    }
                    else if (args.PropertyName == nameof(CircularProgressViewModel.Text))
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, (ThreadStart)(() =>
                        {
                            try
                            {
                                textBlock.Text = (DataContext as CircularProgressViewModel).Text;
                            }
                            catch { }

                        }));
                    }
                };
            }
        }
    }
}
