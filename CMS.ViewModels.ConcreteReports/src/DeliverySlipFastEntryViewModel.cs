using CMS.Controllers.ConcreteReports;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.ConcreteReports
{
    /// <summary>
    /// Collects the rows of many delivery slips at once; the caller adds one slip per row to the
    /// current placement.
    /// </summary>
    public class DeliverySlipFastEntryViewModel : ViewModel
    {
        private readonly FastEntryItem defaults;
        private FastEntryItem currentItem;

        /// <summary>
        /// A new row takes supplier, concrete type, specification and date from the row before;
        /// the first from the concrete type (of the current slip) and the current slip.
        /// </summary>
        public DeliverySlipFastEntryViewModel(ConcreteDeliverySlip deliverySlip, Concrete concrete)
        {
            defaults = new FastEntryItem()
            {
                Supplier = concrete?.Company ?? deliverySlip?.Supplier,
                ConcreteType = concrete?.Number ?? deliverySlip?.ConcreteType,
                ConcreteSpecification = deliverySlip?.ConcreteSpecification,
                DeliveryDate = deliverySlip?.DeliveryDate ?? DateTime.Today
            };
            Items = new ObservableCollection<FastEntryItem>();

            AddItemCommand = new ActionCommand(param => AddItemCommandExecute());
            DeleteItemCommand = new ActionCommand(param => Items.Remove(CurrentItem), param => CurrentItem != null);
        }

        public ObservableCollection<FastEntryItem> Items { get; }

        public FastEntryItem CurrentItem
        {
            get { return currentItem; }
            set
            {
                if (currentItem != value)
                {
                    currentItem = value;
                    OnPropertyChanged(nameof(CurrentItem));
                }
            }
        }

        public ICommand AddItemCommand { get; }
        private void AddItemCommandExecute()
        {
            var previous = Items.LastOrDefault() ?? defaults;
            var item = new FastEntryItem()
            {
                Supplier = previous.Supplier,
                ConcreteType = previous.ConcreteType,
                ConcreteSpecification = previous.ConcreteSpecification,
                DeliveryDate = previous.DeliveryDate
            };
            Items.Add(item);
            CurrentItem = item;
        }

        public ICommand DeleteItemCommand { get; }
    }
}
