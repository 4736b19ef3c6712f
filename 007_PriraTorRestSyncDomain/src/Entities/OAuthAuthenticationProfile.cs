/*
 * OAuth 2.0 settings for a project: grant type, client authentication method, endpoints, user and
 * client credentials, redirect path and scope. The public constructor tags it OAuth20.
 */
using System;
using PriraTor.RestSync.Domain.Enums;

namespace PriraTor.RestSync.Domain.Entities;

/// <summary>
/// Profile for <see cref="AuthenticationTypes.OAuth20"/>
/// </summary>
public class OAuthAuthenticationProfile : AuthenticationProfile
{
    #pragma warning disable CS8618
    private OAuthAuthenticationProfile() { }
    #pragma warning restore CS8618

    public OAuthAuthenticationProfile(Guid id, Guid project_id) :
        base(id, project_id)
    {
        AuthenticationType = AuthenticationTypes.OAuth20;
    }

    /// <summary>
    /// Until set, this is AuthorizationCode, the enum's zero value.
    /// </summary>
    public OAuthGrantTypes GrantType { get; set; }

    /// <summary>
    /// Until set, this is BasicAuthorizationHeader, the enum's first member.
    /// </summary>
    public OAuthClientAuthenticationTypes OAuthClientAuthenticationType { get; set; }

    /// <summary>
    /// For resource owner authorization code grant type only, must use a URI starting with https.
    /// </summary>
    public string AuthorizationEndpoint { get; set; }

    public string TokenEndpoint { get; set; }

    public string Username { get; set; }

    public string Password { get; set; }

    public string ClientId { get; set; }

    public string ClientSecret { get; set; }

    public string RedirectPath { get; set; }

    public string Scope { get; set; }

    public override AuthenticationProfile DeepClone()
    {
        // Every member is a string, Guid or enum, so a memberwise copy is complete.
        return (OAuthAuthenticationProfile)MemberwiseClone();
    }
}
