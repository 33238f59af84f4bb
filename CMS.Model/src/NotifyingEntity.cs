using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CMS.Model
{
    /// <summary>
    /// An entity whose views follow some of its properties: those raise
    /// <see cref="PropertyChanged"/> when they change.
    /// </summary>
    public abstract class NotifyingEntity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
