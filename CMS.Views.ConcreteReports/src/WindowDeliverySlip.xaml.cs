/*
 * Code-behind for a delivery slip dialog whose layout follows the view model's
 * IsConcreteAccordingToCharacteristics flag. Assigning the view model sets the DataContext,
 * listens for changes to that flag and lays out the grid at once. RefreshView hides or shows the
 * second grid column and halves or doubles the window width to match. OK closes only after
 * validation.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ES.Tools.Core.MVVM;
using CMS.ViewModels.ConcreteReports;
using CMS.ViewModels;

namespace CMS.Views.ConcreteReports
{
    /// <summary>
    /// Lógica de interacción para WindowDeliverySlip.xaml
    /// </summary>
    public partial class WindowDeliverySlip : System.Windows.Window, IView
    {
        public WindowDeliverySlip ()
        {
            InitializeComponent ();
            Title = ResX.CMS.DeliverySlip;
        }

        #region IView Implementation

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set {
                DataContext = value;
                ((System.ComponentModel.INotifyPropertyChanged)value).PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof (ViewModels.ConcreteReports.DeliverySlipViewModel.IsConcreteAccordingToCharacteristics))
                        RefreshView (value);
                };
                // This first call applies the layout for the flag's current value, since the
                // handler only reacts to later changes.
                RefreshView (value);
            }
        }

        private void RefreshView(IViewModel viewModel)
        {
            foreach (var child in MainGrid.Children)
            {
                // Elements with no column set report column 0 and are left alone.
                if (Grid.GetColumn (child as UIElement) == 1)
                {
                    (child as UIElement).Visibility = (viewModel as DeliverySlipViewModel).IsConcreteAccordingToCharacteristics ?
                        Visibility.Collapsed : Visibility.Visible;

                    if ((viewModel as DeliverySlipViewModel).IsConcreteAccordingToCharacteristics)
                    {
                        // The count checks make each change happen once even with several column-1
                        // children; for example, an 800-wide window with two columns becomes 400
                        // wide with one, and clearing the flag restores two columns and 800.
                        if (MainGrid.ColumnDefinitions.Count > 1)
                        {
                            MainGrid.ColumnDefinitions.Remove (MainGrid.ColumnDefinitions.Last ());
                            Width /= 2;
                        }
                    }
                    else if (MainGrid.ColumnDefinitions.Count == 1)
                    {
                        MainGrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = new GridLength (1, GridUnitType.Star) });
                        Width *= 2;
                    }
                }
            }
        }

        #endregion

        private void buttonCancel_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            if ((DataContext as IValidatingViewModel).Validate ())
                DialogResult = true;
        }
    }
}
