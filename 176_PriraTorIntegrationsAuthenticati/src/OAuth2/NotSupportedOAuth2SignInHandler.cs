/*
 * Sign-in handler for flows that need no user interaction. Every call to SignInAsync throws
 * NotSupportedException, so pairing it with an interactive flow fails when a new token is first
 * acquired.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// A sign-in handler that does not support user sign-in operations.
/// Used for OAuth flows that don't require interactive sign-in like client credentials flow.
/// </summary>
public class NotSupportedOAuth2SignInHandler : IOAuth2SignInHandler
{
    /// <inheritdoc />
    public Task<SignInResult> SignInAsync(SignInContext context, CancellationToken cancellation_token)
    {
        throw new NotSupportedException("Sign-in is not supported in this context");
    }
}
