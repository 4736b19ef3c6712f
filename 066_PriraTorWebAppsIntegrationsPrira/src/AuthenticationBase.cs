/*
 * Abstract root of the authentication variants; the KnownType attributes let data-contract
 * serialization read and write each listed subclass through a base-typed property.
 */
using System.Runtime.Serialization;
using PriraTor.WebApps.Integrations.PriraTor.Authentication;

namespace PriraTor.WebApps.Integrations.PriraTor;

[KnownType(typeof(NoAuthentication))]
[KnownType(typeof(OAuthAuthentication))]
[KnownType(typeof(ApiKeyAuthentication))]
public abstract class AuthenticationBase;
