using System;
using System.Linq;
using PriraTor.WebApps.Connectors.Authentication.OAuth2.Responses;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2
{
    /// <summary>
    /// An exception that is thrown when an error was returned from an OAuth 2.0 token request.
    /// </summary>
    /// <seealso cref="Exception" />
    public class OAuthAuthorizationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OAuthAuthorizationException"/> class.
        /// </summary>
        /// <param name="errorInfo">The error information.</param>
        public OAuthAuthorizationException(ErrorResponse errorInfo)
            : base(BuildErrorMessage(errorInfo))
        {
            ErrorInfo = errorInfo;
        }

        /// <summary>
        /// Gets the object containing the error that was returned.
        /// </summary>
        public ErrorResponse ErrorInfo { get; }

        private static string BuildErrorMessage(ErrorResponse errorInfo)
        {
            // Message format is "error: description" followed by a blank line and the error URI,
            // each part added only when non-empty. For example "invalid_client: bad secret".
            string message = errorInfo.Error;

            if (!string.IsNullOrEmpty(errorInfo.ErrorDescription))
            {
                message += ": " + errorInfo.ErrorDescription;
            }

            if (!string.IsNullOrEmpty(errorInfo.ErrorUri))
            {
                message += "\n\n" + errorInfo.ErrorUri;
            }

            return message;
        }
    }
}
