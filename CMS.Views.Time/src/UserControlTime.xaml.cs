using System.Windows.Controls;

namespace CMS.Views.Time
{
    /// <summary>
    /// Interaction logic for UserControlTime.xaml: the days of the month shown by the time module
    /// and the bookings of the selected day, from the panel's view model.
    /// </summary>
    public partial class UserControlTime : UserControl
    {
        public UserControlTime()
        {
            InitializeComponent();
        }
    }
}
