using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Core.Integrations.Connectors.Authentication.OAuth2;

/// <summary>
/// Sign in handler which throws an exception when attempting to sign in.
/// </summary>
/// <remarks>
/// This is used when a desktop is not available to sign in. For example, when running in a service.
/// </remarks>
internal class UnavailableSignInHandler : IOAuth2SignInHandler
{
    /// <inheritdoc/>
    public Task<SignInResult> SignInAsync(SignInContext context, CancellationToken cancellation_token)
    {
        // The method is not async, so the exception is thrown by the call itself rather than
        // stored in a returned task.
        throw new NotSupportedException("OAuth signin is not available in the current context");
    }
}
