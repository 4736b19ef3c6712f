/*
 * Exception built from an OAuth error response. It keeps the response in ErrorInfo and composes
 * the message from its fields.
 */
using System;

namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// Represents an OAuth authorization exception
/// </summary>
public class OAuthAuthorizationException : Exception
{
    /// <summary>
    /// Creates a new instance of the authorization exception.
    /// </summary>
    /// <param name="error_info">Contains the details of the authorization error.</param>
    public OAuthAuthorizationException(Responses.ErrorResponse error_info) : base(BuildErrorMessage(error_info))
    {
        ErrorInfo = error_info;
    }

    public Responses.ErrorResponse ErrorInfo { get; }

    private static string BuildErrorMessage(Responses.ErrorResponse error_info)
    {
        // The message is the error code, then ': ' and the description if present, then a blank
        // line and the error URI if present. For example, invalid_grant with the description Code
        // expired gives 'invalid_grant: Code expired'.
        string message_contents = error_info.Error;

        if (!string.IsNullOrEmpty(error_info.ErrorDescription))
        {
            message_contents += ": " + error_info.ErrorDescription;
        }

        if (!string.IsNullOrEmpty(error_info.ErrorUri))
        {
            message_contents += "\n\n" + error_info.ErrorUri;
        }

        return message_contents;
    }
}
