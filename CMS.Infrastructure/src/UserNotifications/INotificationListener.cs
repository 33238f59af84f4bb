namespace CMS.Infrastructure.UserNotifications
{
    /// <summary>
    /// Shows notifications to the user, e.g. as message boxes.
    /// </summary>
    public interface INotificationListener
    {
        /// <summary>
        /// A suspended listener is handed no notifications.
        /// </summary>
        bool IsSuspended { get; set; }

        /// <summary>
        /// True when the listener asks the user and so can answer a question.
        /// </summary>
        bool CanResolve { get; }

        /// <summary>
        /// Shows the message; true for OK or Yes, false for No or Cancel, null for no answer.
        /// </summary>
        bool? Notify(string message, MessageType type, bool canCancel);
    }
}
