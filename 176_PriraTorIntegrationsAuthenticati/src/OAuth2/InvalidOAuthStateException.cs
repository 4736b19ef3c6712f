/*
 * Exception carrying both the state returned by the authorization server and the state the session
 * expected. Both are also embedded in the message, so callers can read them without parsing it.
 */
using System;

namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// Marks an exception thrown when the caller can detect that an OAuth session is invalid
/// </summary>
public class InvalidOAuthStateException : Exception
{
    public string SessionState { get; }
    public string ReturnedState { get; }

    public InvalidOAuthStateException(string returned_state, string session_state)
        : base($"OAuth Authorization returned an invalid state: State='{returned_state}', Expected='{session_state}'")
    {
        SessionState = session_state;
        ReturnedState = returned_state;
    }
}
