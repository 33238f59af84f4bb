/*
 * Carries one message text, set once at construction.
 */
using System;

namespace CMS.Tools.General
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
