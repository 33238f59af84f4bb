using System;

namespace ES.Tools.Core.MVVM
{
    /// <summary>
    /// Base of the view models: property change notification, and disposal of what a subclass
    /// owns through <see cref="Dispose(bool)"/>.
    /// </summary>
    public class ViewModel : NotifyObject, IViewModel, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
