/*
 * Shows a modal message box for a notification and turns the button the user clicked into a
 * nullable bool. The message type picks the localized caption and icon, and canCancel adds a
 * Cancel button.
 */
using CMS.Infrastructure.UserNotifications;
using System.Windows;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace CMS2.UserNotification
{
    class MessageBoxNotificationListener : INotificationListener
    {
        public bool IsSuspended { get; set; }

        public bool CanResolve => true;

        public bool? Notify(string message, MessageType type, bool canCancel)
        {
            MessageBoxResult result = MessageBoxResult.None;
            MessageBoxButton buttons = MessageBoxButton.OK;
            if(canCancel)
            {
                buttons = MessageBoxButton.OKCancel;
            }

            // Invoke blocks until the delegate has run on the UI dispatcher thread. That way
            // result is assigned before the switch below reads it, and a caller on any thread gets
            // the user's answer back.
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch(type)
                {
                case MessageType.Info:
                    result = MessageBox.Show(message, CMS.ResX.CMS.Information, buttons, MessageBoxImage.Asterisk);
                    break;
                case MessageType.Error:
                    result = MessageBox.Show(message, CMS.ResX.CMS.Error, buttons, MessageBoxImage.Error);
                    break;
                case MessageType.Warning:
                    result = MessageBox.Show(message, CMS.ResX.CMS.Warning, buttons, MessageBoxImage.Exclamation);
                    break;
                case MessageType.Question:
                    {
                        // Questions replace the OK buttons chosen above with Yes/No, adding Cancel
                        // when canCancel is true; for example, canCancel true gives YesNoCancel.
                        buttons = canCancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo;
                        result = MessageBox.Show(message, CMS.ResX.CMS.Question, buttons, MessageBoxImage.Question);
                    }
                    break;
                default:
                    // An unknown type shows no box and leaves None, which Notify then returns as
                    // null.
                    result = MessageBoxResult.None;
                    break;
                }
            });

            // OK and Yes give true; Cancel gives false, and so does No unless Cancel is offered
            // besides it: then No gives null; anything else gives null.
            switch(result)
            {
            case MessageBoxResult.OK:
                return true;
            case MessageBoxResult.Cancel:
                return false;
            case MessageBoxResult.Yes:
                return true;
            case MessageBoxResult.No:
                return canCancel ? (bool?)null : false;
            default:
                return null;
            }
        }

        public MessageBoxNotificationListener()
        {
        }
    }
}
