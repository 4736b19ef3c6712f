/*
 * Lists the ECM sign-in methods and lets option types report which one they use.
 */
using System;
using PriraTor.Integrations.Authentication.OAuth2;

// ReSharper disable once CheckNamespace
namespace PriraTor.Connectors.VelviNix.Ecm.Library;

public enum AuthenticationMethods
{
    Default,
    ClaimsBased,
    OAuth
}

public interface IAuthenticationOptions
{
    AuthenticationMethods Type { get; }
}
