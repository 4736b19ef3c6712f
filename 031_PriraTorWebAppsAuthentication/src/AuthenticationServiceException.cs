using System;

namespace PriraTor.WebApps.Authentication
{
    /// <summary>
    /// A sign-in directory could not be reached or used; the cause is the inner exception.
    /// </summary>
    public class AuthenticationServiceException : Exception
    {
        public AuthenticationServiceException(string message) : base(message)
        {
        }

        public AuthenticationServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
