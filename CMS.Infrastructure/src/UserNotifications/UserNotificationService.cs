using System.Collections.Generic;

namespace CMS.Infrastructure.UserNotifications
{
    /// <summary>
    /// Hands each notification to the registered listeners; the program registers them at start.
    /// </summary>
    public class UserNotificationService
    {
        readonly List<INotificationListener> listeners = new List<INotificationListener>();

        public static UserNotificationService Instance { get; } = new UserNotificationService();

        public void RegisterListener(INotificationListener listener)
        {
            listeners.Add(listener);
        }

        /// <summary>
        /// Hands the message to every listener that is not suspended. The answer (true for OK or
        /// Yes, false for No or Cancel) is the first one given by a listener that can resolve;
        /// null when none answers. Without a type the message is an error.
        /// </summary>
        public bool? Notify(string message, MessageType type = MessageType.Error, bool canCancel = false)
        {
            bool? answer = null;
            foreach (var listener in listeners.ToArray())
            {
                if (!listener.IsSuspended)
                {
                    var result = listener.Notify(message, type, canCancel);
                    if (answer == null && listener.CanResolve)
                    {
                        answer = result;
                    }
                }
            }

            return answer;
        }
    }
}
