/*
 * Holds a project's stored OAuth token state: access and refresh tokens, expiry, scope, and any
 * error code and description.
 */
using System;

namespace PriraTor.RestSync.Domain.Entities;

public class OAuthAccessToken : Entity
{
    /// <summary>
    /// This property is get-only, so only the public constructor sets it. The parameterless
    /// constructor leaves it as Guid.Empty.
    /// </summary>
    public Guid ProjectId { get; }

    public string AccessToken { get; set; }

    public DateTimeOffset? ExpiresAt { get; set; }

    public string RefreshToken { get; set; }

    public string Scope { get; set; }

    public string ErrorCode { get; set; }

    public string ErrorDescription { get; set; }

    #pragma warning disable CS8618
    private OAuthAccessToken() { }
    #pragma warning restore CS8618

    public OAuthAccessToken(Guid id, Guid project_id)
    {
        Id = id;
        ProjectId = project_id;
    }

    public static OAuthAccessToken Create(Guid project_id)
    {
        return new OAuthAccessToken(Guid.NewGuid(), project_id);
    }
}
