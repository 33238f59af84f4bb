/*
 * Holds the label, title and editable text for a prompt that asks the user for one text value.
 * Validate rejects blank text by showing an error notification and returning false, and it does
 * not throw.
 */
using CMS.Infrastructure.UserNotifications;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.General
{
    public class GetTextViewModel : ViewModel, IValidatingViewModel
    {
        #region Constructor

        public GetTextViewModel(string label, string title, string text = null):base()
        {
            this.Label = label;
            this.Title = title;
            this.Text = text;
        }

        #endregion Constructor

        #region Properties

        public string Label { get; private set; }

        public string Title { get; private set; }

        public string Text { get; set; }

        #endregion Properties

        #region Methods

        public bool Validate()
        {
            // Whitespace-only text counts as empty, so "   " fails just as null or "" do.
            if (string.IsNullOrWhiteSpace(Text))
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageTextMayNotBeEmptyError, MessageType.Error, false);
                return false;
            }

            return true;
            
        }

        #endregion Methods

    }
}
