/*
 * Describes one grouping entry as a column type, a display colour and a sort position. Each setter
 * raises a property change only when the new value differs from the stored one, so bound views
 * refresh without redundant notifications.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Linq;
using System.Windows.Media;

namespace CMS.ViewModels.General
{
    public class GroupingDefinition:ViewModel, ISortableItem
    {

        #region Fields

        private ColumnType columnType;

        private Color color;
        private int order;

        #endregion Fields

        #region Properties

        public ColumnType ColumnType
        {
            get { return columnType; }
            set
            {
                // Reassigning the current column type raises no notification.
                if (columnType != value)
                {
                    columnType = value;
                    OnPropertyChanged(() => this.ColumnType);
                }
            }
        }

        public Color Color
        {
            get { return color; }
            set
            {
                if (color != value)
                {
                    color = value;
                    OnPropertyChanged(() => this.Color);
                }
            }
        }

        public int Order
        {
            get { return order; }
            set
            {
                // No range or uniqueness check is made, so two definitions can share the same
                // Order value, including negatives.
                if (order != value)
                {
                    order = value;
                    OnPropertyChanged(() => this.Order);
                }
            }
        }
        #endregion Properties
    }
}
