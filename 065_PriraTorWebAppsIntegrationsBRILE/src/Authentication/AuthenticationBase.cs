using System.Runtime.Serialization;

namespace PriraTor.WebApps.Integrations.BRILELIN.Authentication;

/// <summary>
/// Base type for authentication settings; KnownType lets data-contract serialization handle both
/// derived types.
/// </summary>
[KnownType(typeof(NoAuthentication))]
[KnownType(typeof(ApiKeyAuthentication))]
internal abstract class AuthenticationBase
{
}
