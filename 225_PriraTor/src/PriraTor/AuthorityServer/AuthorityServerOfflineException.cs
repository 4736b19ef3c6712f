/*
 * Signals that the Authority Server is offline, either with a reason placed in the message (for
 * example "Reason=timeout") or by wrapping the exception that caused it.
 */
using System;

namespace PriraTor.AuthorityServer
{
    public sealed class AuthorityServerOfflineException : Exception
    {
        public AuthorityServerOfflineException(string reason)
            : base($"Authority Server is offline. Reason={reason}")
        { }

        public AuthorityServerOfflineException(Exception inner_exception)
            : base("Authority Server is offline.", inner_exception)
        { }
    }
}
