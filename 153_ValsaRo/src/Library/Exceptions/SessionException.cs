/*
 * Exception type for session errors with the usual three constructors; the third keeps the causing
 * exception as InnerException.
 */
using System;

namespace ValsaRo.Library.Exceptions
{
    public class SessionException : Exception
    {
        public SessionException()
        { }

        public SessionException(string message)
            : base(message)
        { }

        public SessionException(string message, Exception inner_exception)
            : base(message, inner_exception)
        { }
    }
}
