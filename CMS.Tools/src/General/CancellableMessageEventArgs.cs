using System;

namespace CMS.Tools.General
{
    /// <summary>
    /// A message that the handler may refuse by setting <see cref="Cancel"/>.
    /// </summary>
    public class CancellableMessageEventArgs : EventArgs
    {
        public CancellableMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public bool Cancel { get; set; }
    }
}
