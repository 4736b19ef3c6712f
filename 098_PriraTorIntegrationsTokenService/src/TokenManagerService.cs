using PriraTor.Integrations.TokenServices.Persistence;
using Microsoft.Extensions.Logging;
using static Microsoft.Extensions.Logging.LoggerExtensions;

namespace PriraTor.Integrations.TokenServices;

/// <summary>
/// Factory to create <see cref="TokenManager"/> objects.
/// </summary>
/// <param name="logger">The logger.</param>
/// <param name="repository_factory">Used to construct <see cref="ITokenRepository"/> objects.</param>
/// <param name="token_locker_factory">Used to construct <see cref="ITokenLocker"/> objects.</param>
/// <param name="identity">The consumer's identity.</param>
public class TokenManagerService(
    ILogger logger,
    ITokenRepositoryFactory repository_factory,
    TokenLockerFactory token_locker_factory,
    ConsumerIdentity identity
    )
{
    private readonly ILogger _logger = logger;
    private readonly ITokenRepositoryFactory _repositoryFactory = repository_factory;
    private readonly TokenLockerFactory _tokenLockerFactory = token_locker_factory;
    private readonly ConsumerIdentity _identity = identity;

    /// <summary>
    /// Create a new <see cref="TokenManager"/> instance for a connector.
    /// </summary>
    /// <param name="integration_id">The identifier of the integration that own the token.</param>
    /// <param name="id">The identifier of the token.</param>
    /// <returns><see cref="ITokenManager"/> object.</returns>
    public ITokenManager GetToken(string id, string integration_id)
    {
        // Each call creates a new event handle and repository, and the returned manager owns both,
        // so every manager returned must be disposed.
        var token_locker = _tokenLockerFactory.Create(id);
        var token_repo = _repositoryFactory.Create();

        _logger.LogInformation("Getting connector token manager: Id='{Id:l}', IntegrationId='{IntegrationId:l}'", id, integration_id);

        // The same consumer identity is passed to every manager this service creates, so all saves
        // through it are recorded against one caller.
        return new TokenManager(_logger, id, integration_id, token_repo, token_locker, _identity);
    }
}
