/*
 * Wraps one SendingDrawing model in a view model; the wrapped instance is fixed when constructed.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Drawings
{
    public class SendingDrawingViewModel : ViewModel
    {
        public SendingDrawingViewModel(SendingDrawing sendingDrawing)
        {
            CurrentSendingDrawing = sendingDrawing;
        }

        /// <summary>
        /// Get-only, so it always returns the instance passed to the constructor, with no null
        /// check.
        /// </summary>
        public SendingDrawing CurrentSendingDrawing { get; }
    }
}
