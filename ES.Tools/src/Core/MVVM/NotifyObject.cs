using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace ES.Tools.Core.MVVM
{
    /// <summary>
    /// Base for objects that tell bindings when one of their properties changes.
    /// </summary>
    public class NotifyObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name; without an argument, for the calling member.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged for the property the expression reads, e.g. () => Name.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body as MemberExpression ?? (MemberExpression)((UnaryExpression)property.Body).Operand;
            OnPropertyChanged(body.Member.Name);
        }
    }
}
