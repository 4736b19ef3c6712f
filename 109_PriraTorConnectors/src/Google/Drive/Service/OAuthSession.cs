/*
 * Adapts a ClientAuthorisation to the Drive library's ISession. Each token request returns the
 * OAuth access token held in that authorisation, or null when it has no OAuth part. The session
 * reports that it cannot be invalidated, and InvalidateAsync throws NotSupportedException.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.Google.Drive.Service;

/// <summary>
/// OAuth 2.0 Session
/// </summary>
internal class OAuthSession : ISession
{
    #region Variables

    private readonly ClientAuthorisation _clientAuthorisation;

    #endregion

    #region Constructors

    public OAuthSession(ClientAuthorisation client_authorisation)
    {
        _clientAuthorisation = client_authorisation;
    }

    #endregion

    #region Methods

    /// <inheritdoc />
    public bool CanBeInvalidated => false;

    /// <inheritdoc />
    public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token) => Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);

    /// <inheritdoc />
    public Task InvalidateAsync(CancellationToken cancellation_token) => throw new System.NotSupportedException();

    #endregion

}
