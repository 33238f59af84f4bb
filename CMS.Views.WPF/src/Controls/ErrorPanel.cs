using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace CMS.WPF.Controls
{
    /// <summary>
    /// Lists, in red, the validation errors of the window it stands in: the messages of the
    /// window's binding group rules after a failed CommitEdit, so a dialog that stays open shows
    /// why.
    /// </summary>
    public class ErrorPanel : ItemsControl
    {
        public ErrorPanel()
        {
            Foreground = Brushes.Red;
            DisplayMemberPath = nameof(ValidationError.ErrorContent);
            SetBinding(ItemsSourceProperty, new Binding
            {
                Path = new PropertyPath(Validation.ErrorsProperty),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Window), 1)
            });
        }
    }
}
