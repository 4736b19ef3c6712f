using PriraTor.Integrations.TokenServices.Persistence;
using Microsoft.Extensions.Logging;
using static Microsoft.Extensions.Logging.LoggerExtensions;

namespace PriraTor.Integrations.TokenServices;

/// <summary>
/// Creates <see cref="TokenManagerService"/> instances.
/// </summary>
/// <param name="logger">The logger.</param>
/// <param name="token_repository_factory">Used to construct <see cref="ITokenRepository"/> objects.</param>
/// <param name="token_locker_factory">Used to construct <see cref="ITokenLocker"/> objects.</param>
/// <param name="identity">The consumer identity.</param>
public class TokenManagerServiceFactory(
    ILogger logger,
    ITokenRepositoryFactory token_repository_factory,
    TokenLockerFactory token_locker_factory,
    ConsumerIdentity identity
    )
{
    private readonly ILogger _logger = logger;
    private readonly ITokenRepositoryFactory _repositoryFactory = token_repository_factory;
    private readonly TokenLockerFactory _tokenLockerFactory = token_locker_factory;
    private readonly ConsumerIdentity _identity = identity;

    /// <summary>
    /// Create a <see cref="TokenManagerService"/> object.
    /// </summary>
    /// <returns><see cref="TokenManagerService"/> object.</returns>
    public TokenManagerService Create()
    {
        // All services created here share the same factories and consumer identity; only the
        // per-token managers they create hold disposable resources.
        return new TokenManagerService(_logger, _repositoryFactory, _tokenLockerFactory, _identity);
    }
}
