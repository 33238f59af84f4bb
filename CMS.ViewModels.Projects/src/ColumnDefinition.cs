/*
 * Sortable column entry pairing a column type with its position, raising change notification only
 * when a value actually changes.
 */
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Projects
{
    public class ColumnDefinition : NotifyObject,ISortableItem
    {
		private ColumnType columnType;
		public ColumnType ColumnType
		{
			get
			{
				return columnType;
			}
			set
			{
				if (columnType != value)
				{
					columnType = value;
					OnPropertyChanged(() => ColumnType);					
				}
			}
		}

		private int order;
		public int Order
		{
			get
			{
				return order;
			}
			set
			{
				if (order != value)
				{
					order = value;
					OnPropertyChanged(() => Order);					
				}
			}
		}
	}
}
