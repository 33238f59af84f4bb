/*
 * Wraps a ColumnDefinition with a display name, a sort order and a checked state for column
 * selection.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Diagnostics;

namespace CMS.ViewModels.General
{
    [DebuggerDisplay("ColumnModel {Name} ({Order})")]
    public class ColumnModel : NotifyObject
    {
        private bool isChecked;

        public ColumnModel(ColumnDefinition column, string name)
        {
            this.Column = column;
            this.Name = name;
        }


        #region Properties

        public ColumnDefinition Column { get; private set; }

        /// <summary>
        /// Read-only status comes straight from the wrapped column definition.
        /// </summary>
        public bool IsReadOnly => this.Column.IsReadOnly;

        public string Name { get; }

        public int Order { get; set; }

        public bool IsChecked
        {
            get { return this.isChecked; }
            set
            {
                // For a column that is not read-only, any assigned value becomes true. For
                // example, setting false on such a column stores true, so only read-only columns
                // can be unchecked.
                if (!this.IsReadOnly)
                {
                    value = true;
                }

                // A change notification is raised only when the stored value actually changes.
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    this.OnPropertyChanged(() => IsChecked);
                }
            }
        }

        #endregion Properties
    }
}
