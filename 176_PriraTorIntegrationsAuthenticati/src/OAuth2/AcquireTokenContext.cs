/*
 * Carries the redirect URI, the callback URI received after sign-in and the state code that
 * callback is expected to carry, from the sign-in step to the token request. Because this is a
 * record, equality compares these values.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Integrations.Authentication.OAuth2;

public partial record AcquireTokenContext
{
    private readonly string _redirect_uri;
    private readonly Uri _callback_uri;
    private readonly string _expected_state;

    private AcquireTokenContext()
    { }

    [SetsRequiredMembers]
    public AcquireTokenContext(
        string redirect_uri,
        Uri callback_uri,
        string expected_state)
    {
        _redirect_uri = redirect_uri;
        _callback_uri = callback_uri;
        _expected_state = expected_state;
    }

    public string RedirectUri => _redirect_uri;

    public Uri CallbackUri => _callback_uri;

    public string ExpectedState => _expected_state;
}
