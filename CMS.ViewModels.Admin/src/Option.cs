/*
 * A sortable option with one name per language plus Locked and Order values. Name returns only the
 * German name, and the PropertyChanged accessors discard handlers, so the option raises no change
 * notifications.
 */
using System.ComponentModel;
using System.Globalization;

namespace CMS.ViewModels.Admin {
    public class Option : CMS.Model.IOption, CMS.Model.ISortableItem, INotifyPropertyChanged {

        public string NameDE { get; set; }

        public string NameEN { get; set; }

        public string NameFR { get; set; }

        public string NameIT { get; set; }

        public string NameES { get; set; }

        public bool Locked { get; set; }

        public int Order { get; set; }

        #region IOption
        public string Name
        {
            get
            {
                return NameDE;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are accepted here but not stored, so a subscriber attached to this event is
            // never called.
            add { }
            remove { }
        }

        public string GetName(CultureInfo cultureInfo) {
            return "";
        }
        #endregion
    }
}
