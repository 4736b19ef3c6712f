// What a sign-in handler gets and gives back (missing from the shipped part; written from its callers,
// GetNewTokenAcquirer and the sign-in handlers): the authorization URI to open, where the answer comes back, and the
// state sent; the result is the callback URI the user's sign-in returned to. A state generator makes the state value.
using System.Security.Cryptography;

namespace PriraTor.Integrations.Authentication.OAuth2;

public sealed class SignInContext
{
    public required Uri AuthorizationUri { get; init; }
    public required OAuth2CallbackParameterSource ParameterSource { get; init; }
    public required string RedirectUri { get; init; }
    public required string StateCode { get; init; }
}

public sealed class SignInResult
{
    public required Uri CallbackUri { get; init; }
}

/// <summary>
/// A state value no one can guess (RFC 6749 10.12): 32 random bytes, URL-safe base64.
/// </summary>
public sealed class UniqueOAuthStateGenerator
{
    public string Generate() =>
        Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}
