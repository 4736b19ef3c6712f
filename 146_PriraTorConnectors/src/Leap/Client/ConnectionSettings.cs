/*
 * Holds, as an init-only record, the service address, API key, client credentials and redirect
 * URI, plus two settings objects for the token and the form position.
 */
using System;
using PriraTor.Connectors.Leap.Common;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Leap.Client;

internal record ConnectionSettings
{
    public Uri ServiceUrl { get; init; }

    public string ApiKey { get; init; }

    public string ClientId { get; init; }

    public string ClientSecret { get; init; }

    public string RedirectUri { get; init; }

    public ISetting AuthorisationToken { get; init; }

    public ISetting AuthorisationFormPosition { get; init; }
}
