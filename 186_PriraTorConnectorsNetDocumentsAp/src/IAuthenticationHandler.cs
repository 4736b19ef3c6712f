namespace PriraTor.Connectors.NetDocuments.ApiClients;

/// <summary>Hands the client the access token it sends with every request (the connector's OAuth2 sign-in).</summary>
public interface IAuthenticationHandler
{
    /// <summary>The access token, or null when there is none.</summary>
    Task<string?> GetAccessTokenAsync(CancellationToken cancellation_token);

    /// <summary>Whether the token can be dropped so that the next call fetches a new one.</summary>
    bool CanBeInvalidated { get; }

    Task InvalidateAsync(CancellationToken cancellation_token);
}
