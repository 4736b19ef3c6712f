/*
 * Tests whether a connector can authenticate with settings entered by an administrator. The
 * handler looks up the connector and chooses client authorisation from the request Id and the
 * session. It builds two filter contexts for placeholder replacement and maps the submitted
 * settings through them into an Id-to-value dictionary. That dictionary goes to
 * ConnectorsService.TestAuthenticationAsync, and the outcome comes back as the response.
 */
using System.Security.Principal;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Query;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

public class TestConnectorAuthenticationHandler : IRequestHandler<TestConnectorAuthenticationRequest, TestConnectorAuthenticationResponse>
{
    private readonly ILogger _logger;
    private readonly ConnectorsService _connectorsService;
    private readonly IProfileService _profileService;
    private readonly IPrincipal _user;
    private readonly ISessionAccessor _sessionAccessor;
    private readonly IConnectionStringService _connectionStringService;
    private readonly SettingsModel _settingsModel;

    public TestConnectorAuthenticationHandler(ILogger<TestConnectorAuthenticationHandler> logger,
        ConnectorsService connectorsService,
        IProfileService profileService,
        IPrincipal user,
        ISessionAccessor sessionAccessor,
        IConnectionStringService connectionStringService,
        SettingsModel settingsModel)
    {
        _logger = logger;
        _connectorsService = connectorsService;
        _profileService = profileService;
        _user = user;
        _sessionAccessor = sessionAccessor;
        _connectionStringService = connectionStringService;
        _settingsModel = settingsModel;
    }

    public async Task<TestConnectorAuthenticationResponse> Handle(TestConnectorAuthenticationRequest request, CancellationToken cancellationToken)
    {
        // An unknown ConnectorId stops the request with a plain Exception before any profile
        // lookup or session access.
        var connector = _connectorsService.FindConnector(request.ConnectorId);
        if (connector is null)
            throw new Exception("Connector not found. Id=" + request.ConnectorId);

        // A null request Id yields anonymous authorisation; otherwise the credentials for that
        // instance are taken from the session.
        var clientAuthorisation = getClientAuthorisation(request.Id, _sessionAccessor.Session);

        var settingsDefinitions = _connectorsService.GetConnectionSettingsTemplate(connector);

        // The first context holds user and global placeholders; the second also adds the session's
        // integration password and the stored connection passwords, and the replacer receives
        // both.
        var valueReplacementContext = await getFilter();
        var passwordStoreContext = await getPasswordFilter(_sessionAccessor.Session);

        var valueReplacer =
            new ConnectorSettingValuePlaceholderReplacer(_logger, valueReplacementContext, passwordStoreContext);

        var mapper = new ConnectorInstaceMapper(connector, settingsDefinitions, valueReplacer);

        // Null setting values become empty strings; two mapped settings with the same Id would
        // make ToDictionary throw ArgumentException.
        var settings = mapper
            .Map(request.ConnectionSettings)
            .ToDictionary(x => x.Id, x => x.Value ?? string.Empty);

        var result = await _connectorsService.TestAuthenticationAsync(connector, settings, clientAuthorisation, cancellationToken);

        // Only Succeeded, OAuthRequired and ErrorMessage from the test result are copied into the
        // response.
        return new TestConnectorAuthenticationResponse
        {
            Success = result.Succeeded,
            RequiresOauth = result.OAuthRequired,
            ErrorMessage = result.ErrorMessage,
        };
    }

    /// <summary>
    /// Fetches the current user's profile summary and adds it, with the global placeholders from
    /// SettingsModel, to a default filter context.
    /// </summary>
    private async Task<IFilterContext> getFilter()
    {
        var builder = new FilterContextBuilderFactory().Default();

        var profile = await _profileService.GetSummary(IdentityHelper.GetUserId(_user));

        return builder
            .AddUser(profile)
            .AddGlobalPlaceholders(_settingsModel)
            .Build();
    }

    /// <summary>
    /// Builds the same user and global placeholders as getFilter, fetching the profile again, then
    /// adds credentials; a null session or null Credentials gives an empty integration password
    /// rather than an error.
    /// </summary>
    private  async Task<IFilterContext> getPasswordFilter(ISession session)
    {
        var builder = new FilterContextBuilderFactory().Default();

        var profile = await _profileService.GetSummary(IdentityHelper.GetUserId(_user));

        return builder
            .AddUser(profile)
            .AddGlobalPlaceholders(_settingsModel)
            .AddIntegrationCredentials(session?.Credentials?.Password ?? string.Empty)
            .AddPasswords(_connectionStringService.GetPasswords())
            .Build();
    }

    /// <summary>
    /// After the null check the cast only unwraps the Guid; the credentials found for that instance
    /// in the session are converted to ClientAuthorisation by ClientAuthorisationMapper.
    /// </summary>
    private static ClientAuthorisation getClientAuthorisation(Guid? instanceId, ISession session)
    {
        if (instanceId is null)
            return CreateDefaultAuthorisation();

        var credentials = ClientAuthorisationFactory.FromSessionOrDefault(session, (Guid)instanceId);

        return ClientAuthorisationMapper.Map(credentials);
    }

    private static ClientAuthorisation CreateDefaultAuthorisation()
    {
        // Credentials not specified, means test has been requested from connector setup. Use anonymous authorisation.
        return new ClientAuthorisation
        {
            Type = InteractiveAuthorisationTypes.None
        };
    }
}
