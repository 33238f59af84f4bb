/*
 * A DocumentPanel subclass whose layout comes from its XAML markup.
 */
namespace CMS.Views.Time {
    /// <summary>
    /// WindowTime
    /// </summary>
    public partial class WindowTime : CMS.Views.Controls.DocumentPanel {

        public WindowTime() {
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
