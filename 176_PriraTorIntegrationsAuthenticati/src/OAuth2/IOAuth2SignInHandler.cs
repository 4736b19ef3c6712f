/*
 * Contract for running an OAuth2 sign-in and returning its result.
 */
namespace PriraTor.Integrations.Authentication.OAuth2;

public interface IOAuth2SignInHandler
{
    // Run OAuth2 sign-in process
    Task<SignInResult> SignInAsync(SignInContext context, CancellationToken cancellation_token);
}
