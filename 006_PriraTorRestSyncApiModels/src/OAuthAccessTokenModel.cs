/*
 * Result of an OAuth token request: access token, expiry, refresh token and scope, plus an error
 * code and description. All fields are optional, and ExpiresAt uses SetNullableProperty because it
 * is a nullable struct.
 */
namespace PriraTor.RestSync.Api.Models;

public class OAuthAccessTokenModel : ModelBase
{
    private string? _accessToken;
    private DateTimeOffset? _expiresAt;
    private string? _refreshToken;
    private string? _scope;
    /// <summary>
    /// The error fields sit beside the token fields in one object; nothing here makes them mutually
    /// exclusive.
    /// </summary>
    private string? _errorCode;
    private string? _errorDescription;

    public string? AccessToken
    {
        get => _accessToken;
        set => SetProperty(ref _accessToken, value);
    }

    public DateTimeOffset? ExpiresAt
    {
        get => _expiresAt;
        set => SetNullableProperty(ref _expiresAt, value);
    }

    public string? RefreshToken
    {
        get => _refreshToken;
        set => SetProperty(ref _refreshToken, value);
    }
    
    public string? Scope
    {
        get => _scope;
        set => SetProperty(ref _scope, value);
    }

    public string? ErrorCode
    {
        get => _errorCode;
        set => SetProperty(ref _errorCode, value);
    }

    public string? ErrorDescription
    {
        get => _errorDescription;
        set => SetProperty(ref _errorDescription, value);
    }
}
