using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// Stores the output of an existing implementation of <see cref="IOAuth2AuthenticationHandlerFactory"/>,
/// for use by a procedural api. Very much like a Singleton.
/// </summary>
internal sealed class OAuth2AuthenticationHandlerFactoryAccessor
{
    /// <summary>
    /// Set by whoever owns the factory before the procedural API uses it. Until then it is null.
    /// </summary>
    public IOAuth2AuthenticationHandlerFactory Instance { get; set; }
}
