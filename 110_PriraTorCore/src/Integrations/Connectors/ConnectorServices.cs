using System.Diagnostics;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors.Authentication.OAuth2;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Logging;
using PriraTor.Integrations;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.TokenServices;
using PriraTor.Integrations.TokenServices.Persistence;
using PriraTor.Integrations.TokenServices.Persistence.Sqlite;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using ApplicationInstance = PriraTor.Core.Common.ApplicationInstance;
using LoggerFactory = PriraTor.Core.Logging.LoggerFactory;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// Provides centralised management of integration services.
/// </summary>
public class ConnectorServices
{
    /// <summary>
    /// Stored in the common data folder, so all instances that use the same folder share one token
    /// database.
    /// </summary>
    private const string INTEGRATION_TOKENS_DATABASE_NAME = "IntegrationTokens.db";

    private readonly Common.AppContext _appContext;
    private readonly IConnectorsManager _connectorsManager;
    private readonly ITokenRepositoryFactory _tokenRepositoryFactory;
    private readonly TokenManagerServiceFactory _tokenManagerServiceFactory;
    private readonly IDesktopSignInHandlerFactory _desktopSignInHandlerFactory;
    private readonly ILogger _logger;

    /// <summary>
    /// Create a new ConnectorServices object.
    /// </summary>
    public ConnectorServices(
        Common.AppContext app_context,
        IConnectorsManager connectors_manager,
        IDesktopSignInHandlerFactory desktop_sign_in_handler_factory,
        ILogger logger)
    {
        _appContext = app_context;

        _connectorsManager = connectors_manager;
        _desktopSignInHandlerFactory = desktop_sign_in_handler_factory;

        _logger = logger;

        // The token database path comes from the common data folder and is fixed once, when this
        // object is constructed.
        var databasePath = Path.Combine(app_context.CommonDataFolder, INTEGRATION_TOKENS_DATABASE_NAME);
        var sqliteRepositoryFactory = new SqliteTokenRepositoryFactory(logger, databasePath);

        // Wrap the repository factory with cleanup support to automatically remove old tokens and logs
        _tokenRepositoryFactory = new ConnectorTokenRepositoryCleanup(logger, sqliteRepositoryFactory, new ConnectorTokenRepositoryCleanupOptions
        {
            CleanupInterval = TimeSpan.FromHours(4),
            LogRetentionPeriod = TimeSpan.FromDays(15)
        });

        // The Global\ prefix makes the lock names visible across sessions, and the instance number
        // keeps locks for separate application instances apart.
        var lockNamePrefix = $"Global\\PriraTor[{ApplicationInstance.ApplicationInfo.InstanceNumber}]:Tokens";
        var lockerFactory = new TokenLockerFactory(logger, lockNamePrefix);
        // Identifies this process, user and machine to the token manager.
        var identity = new ConsumerIdentity
        {
            ApplicationName = ApplicationInstance.ApplicationInfo.ApplicationName,
            ComputerName = System.Environment.MachineName,
            UserName = System.Environment.UserName,
            ProcessId = Process.GetCurrentProcess().Id,
        };

        _tokenManagerServiceFactory = new TokenManagerServiceFactory(logger, _tokenRepositoryFactory, lockerFactory, identity);
    }

    /// <summary>
    /// Gets the factory used create instances of <see cref="ITokenRepository"/>.
    /// </summary>
    public ITokenRepositoryFactory TokenRepositoryFactory => _tokenRepositoryFactory;

    /// <summary>
    /// Gets the factory used to create instances of <see cref="TokenManagerServiceFactory"/>.
    /// </summary>
    public TokenManagerServiceFactory TokenManagerServiceFactory => _tokenManagerServiceFactory;

    /// <summary>
    /// Creates a new <see cref="ITokenRepository"/> instance used to storing account selection state.
    /// </summary>
    public ITokenRepository CreateTokenRepository() => _tokenRepositoryFactory.Create();

    /// <summary>
    /// Each call creates a new token manager service.
    /// </summary>
    private ConnectorTokenProvider CreateTokenProvider(string connector_id)
    {
        var tokenManager = _tokenManagerServiceFactory.Create();
        return new ConnectorTokenProvider(connector_id, tokenManager);
    }

    /// <summary>
    /// Creates a new instance of an <see cref="OAuth2TokenManager"/> using the specified <see cref="ConnectionId"/>.
    /// </summary>
    /// <param name="integration_id">The integration that is used to obtain the authentication token.</param>
    /// <param name="connection_id">The connection details used to authenticate against the OAuth2 HTTP token endpoint.</param>
    public OAuth2TokenManager CreateOAuth2TokenManager(string integration_id, string connection_id)
    {
        // Token lookups go through a provider keyed on the integration id, so the same connection
        // id under another integration gives a different token.
        var logger = LoggerFactory.CreateLogger<OAuth2TokenManager>();

        var tokenProvider = CreateTokenProvider(integration_id);
        var tokenManager = tokenProvider.GetTokenById(connection_id);

        return new OAuth2TokenManager(logger, tokenManager);
    }

    /// <summary>
    /// Creates a new instance of an <see cref="IOAuth2SignInHandler"/> related to the specified <paramref name="is_headless"/> state.
    /// </summary>
    /// <param name="is_headless">If <see langword="true"/> the <see cref="UnavailableSignInHandler"/> is created.</param>
    public IOAuth2SignInHandler CreateOAuthSignInHandler(bool is_headless, IntPtr owner_handle)
    {
        // Headless runs get a handler that cannot sign in, so no window is ever shown.
        if (is_headless)
        {
            return new UnavailableSignInHandler();
        }

        return _desktopSignInHandlerFactory.Create(owner_handle);
    }

    /// <summary>
    /// Creates a new instance of an <see cref="IOAuth2AuthenticationHandlerFactory"/>.
    /// </summary>
    /// <param name="connector">The connector used during authentication.</param>
    /// <param name="connection_id">The connection for the <paramref name="connector"/>.</param>
    /// <param name="ui_context">The host user interface context.</param>
    public IOAuth2AuthenticationHandlerFactory CreateAuthenticationHandlerFactory(IConnectorAdapter connector, ConnectionId connection_id, ConnectorUIContext ui_context)
    {
        // With no connection there is nothing to authenticate against, so a factory that cannot
        // authenticate is returned instead of throwing.
        if (connection_id is null)
            return new UnavailableOAuth2AuthenticationHandlerFactory();

        var logger = LoggerFactory.CreateLogger<OAuth2AuthenticationHandlerFactory>();
        // The owner window handle is read even in headless mode, so OwnerWindow must not be null.
        var signInHandler = CreateOAuthSignInHandler(ui_context.HeadlessMode, ui_context.OwnerWindow.Handle);
        var tokenEndpointClientFactory = new TokenEndpointClientFactory(logger);
        var authorisationFlowFactory = new OAuth2AuthorisationFlowFactory(logger, tokenEndpointClientFactory);
        var tokenManager = CreateOAuth2TokenManager(connector.Id, connection_id.Id);
        return new OAuth2AuthenticationHandlerFactory(logger, authorisationFlowFactory, signInHandler, tokenManager);
    }

    /// <summary>
    /// Creates a new <see cref="ConnectorContext"/> instance.
    /// </summary>
    /// <param name="connector">The connector associated with the returned context.</param>
    /// <param name="ui_context">The host user interface context.</param>
    /// <param name="connection_id">The current user connection details.</param>
    public ConnectorContext CreateContext(IConnectorAdapter connector, PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, ConnectionId connection_id)
    {
        // The authentication factory is built before the context, so every context holds one, even
        // if it is the unavailable variant.
        var oauth2_handler_factory = CreateAuthenticationHandlerFactory(connector, connection_id, ui_context);
        // The app context serves as the current user query, so secure placeholders reflect whoever
        // is signed in when replacement runs.
        var connectorPlaceholderReplacer = new ConnectorPlaceholderReplacer(_appContext, placeholder_replacer);
        var connectorContext = new ConnectorContext(connector,
            _appContext,
            connectorPlaceholderReplacer,
            ui_context,
            connection_id,
            oauth2_handler_factory,
            _logger);

        return connectorContext;
    }

    /// <summary>
    /// Creates a new instance of a <see cref="ConnectorActionExecutorFactory"/>.
    /// </summary>
    public ConnectorActionExecutorFactory CreateConnectorActionExecutorFactory()
    {
        // Uses the null events instance so callers that do not track events still get an executor
        // factory.
        return CreateConnectorActionExecutorFactory(NullIntegrationEvents.Instance);
    }

    /// <summary>
    /// Creates a new instance of a <see cref="ConnectorActionExecutorFactory"/>.
    /// </summary>
    public ConnectorActionExecutorFactory CreateConnectorActionExecutorFactory(IIntegrationEvents integration_events)
    {

        return new ConnectorActionExecutorFactory(_logger, _appContext, _connectorsManager, integration_events);
    }

    /// <summary>
    /// Creates a new instance of a <see cref="DataSourceLookupHandlerFactory"/>.
    /// </summary>
    /// <param name="ui_context">Contains the host application user interface context.</param>
    public DataSourceLookupHandlerFactory CreateDataSourceLookupHandlerFactory(PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context)
    {
        return CreateDataSourceLookupHandlerFactory(placeholder_replacer, ui_context, NullIntegrationEvents.Instance);
    }
    /// <summary>
    /// Creates a new instance of a <see cref="DataSourceLookupHandlerFactory"/>.
    /// </summary>
    /// <param name="ui_context">Contains the host application user interface context.</param>
    public DataSourceLookupHandlerFactory CreateDataSourceLookupHandlerFactory(PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, IIntegrationEvents integration_events)
    {
        // Each lookup handler factory gets its own executor factory tied to the given events.
        var executorFactory = CreateConnectorActionExecutorFactory(integration_events);

        return new DataSourceLookupHandlerFactory(executorFactory, placeholder_replacer, ui_context, _logger);
    }
}
