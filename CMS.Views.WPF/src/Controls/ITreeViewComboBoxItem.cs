using System.Collections.Generic;

namespace CMS.WPF.Controls
{
    /// <summary>
    /// An entry of a tree shown in a drop-down: its name and the entries below it.
    /// </summary>
    public interface ITreeViewComboBoxItem
    {
        string Name { get; }

        IEnumerable<ITreeViewComboBoxItem> Children { get; }
    }
}
