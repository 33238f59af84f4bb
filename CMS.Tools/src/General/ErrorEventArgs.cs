/*
 * Carries an exception for an error event. The constructor is private, so instances come only from
 * the static Exception method, and Message reads the exception's own message.
 */
using System;

namespace CMS.Tools.General
{
    public class ErrorEventArgs : EventArgs
    {
        ErrorEventArgs(System.Exception exception)
        {
            ErrorException = exception;
        }

        /// <summary>
        /// The event arguments for an exception.
        /// </summary>
        public static ErrorEventArgs Exception(System.Exception exception) => new ErrorEventArgs(exception);

        public System.Exception ErrorException { get; }

        public string Message => ErrorException.Message;
    }
}
