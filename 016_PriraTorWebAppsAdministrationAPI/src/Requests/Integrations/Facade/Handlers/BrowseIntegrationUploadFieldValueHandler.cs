/*
 * Answers a request to browse the possible values of one upload field. Handle reads the caller's
 * session from the HTTP context and derives client authorisation from it. It then builds a plain
 * filter context and a password filter context, resolves the integration provider for the
 * instance, and creates an upload action provider for the requested action with those options. The
 * request's fields, settings, view path, target field name and page descriptor become browse
 * options. The provider's result is copied back, with its items and page descriptors mapped to the
 * response types.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Integrations.Upload;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Query;
using MediatR;
using Microsoft.AspNetCore.Http;
using IntegrationApi = PriraTor.WebApps.Administration.Infrastructure.Models.SettingsModel;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

public class BrowseIntegrationUploadFieldValueHandler
    : IRequestHandler<BrowseIntegrationUploadFieldValue, BrowseUploadFieldValueResponse>
{
    private readonly IntegrationProviderResolver _integrationProviderResolver;
    private readonly ISessionAccessor _sessionAccessor;
    private readonly ISessionService _sessionService;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IntegrationApi _settingsModel;

    private readonly IConnectionStringService _connectionStringService;

    public BrowseIntegrationUploadFieldValueHandler(
        IntegrationProviderResolver integrationProviderResolver,
        ISessionService sessionService,
        IHttpContextAccessor httpContextAccessor,
        ISessionAccessor sessionAccessor,
        IntegrationApi settingsModel,
        IConnectionStringService connectionStringService)
    {
        _integrationProviderResolver = integrationProviderResolver;
        _sessionService = sessionService;
        _httpContextAccessor = httpContextAccessor;
        _sessionAccessor = sessionAccessor;
        _settingsModel = settingsModel;
        _connectionStringService = connectionStringService;
    }

    public async Task<BrowseUploadFieldValueResponse> Handle(
        BrowseIntegrationUploadFieldValue request,
        CancellationToken cancellationToken)
    {
        // Null when the request has no session id or the session service cannot find one;
        // FromSessionOrDefault is then given null.
        var session = getSession();
        var clientAuthorisation = ClientAuthorisationFactory.FromSessionOrDefault(session, request.InstanceId);
        var filter = createFilter();
        // Built separately from the plain filter: the same defaults and global placeholders, plus
        // integration credentials and connection-string passwords.
        var passwordFilter = createPasswordFilter();
        var options = new IntegrationOptions(filter, clientAuthorisation, null, passwordFilter);

        // The provider must be resolved for the instance before an action provider can be created
        // from its upload actions, and the options built above are handed to that action provider.
        var integrationProvider = await _integrationProviderResolver.ForInstance(request.InstanceId, cancellationToken);
        var uploadActionProvider = integrationProvider.UploadActions.CreateActionProvider(request.ActionId, options);

        var uploadOptions = new BrowseUploadFieldValueOptions
        {
            Fields = request.Fields.Select(UploadMetadataItemMapper.Map).ToArray(),
            Settings = request.Settings,
            ViewPath = request.ViewPath,
            TargetFieldName = request.TargetFieldName,
            PageDescriptor = StaticValueBrowsePageDescriptorMapper.MapOrNull(request.PageDescriptor)
        };

        // Errors, status code and the interactive authorisation flag are copied through unchanged
        // rather than turned into exceptions here.
        var result = await uploadActionProvider.BrowseUploadFieldValue(uploadOptions, cancellationToken);
        return new BrowseUploadFieldValueResponse
        {
            Errors = result.Errors,
            InteractiveAuthorisationRequired = result.InteractiveAuthorisationRequired,
            StatusCode = result.StatusCode,
            Items = result.Items.Select(StaticValueBrowseItemMapper.Map).ToArray(),
            HasMorePages = result.HasMorePages,
            TotalPages = result.TotalPages,
            CurrentPageDescriptor = StaticValueBrowsePageDescriptorMapper.MapOrNull(result.CurrentPageDescriptor),
            NextPageDescriptor = StaticValueBrowsePageDescriptorMapper.MapOrNull(result.NextPageDescriptor)
        };
    }

    private global::PriraTor.WebApps.Session.ISession? getSession()
    {
        // The null-forgiving operator assumes an active HTTP request; without one, HttpContext is
        // null and this line throws.
        var sessionId = _httpContextAccessor.HttpContext!.GetSessionId();
        return sessionId.IsNullOrWhitespace()
                ? null
                : _sessionService.TryGet(sessionId, out var session, true)
                    ? session
                    : null;
    }

    private IFilterContext createFilter() =>
        new FilterContextBuilderFactory()
            .Default()
            .AddGlobalPlaceholders(_settingsModel)
            .Build();

    /// <summary>
    /// The password comes from the session held by the session accessor, not the one getSession
    /// finds; with no session or no credentials an empty string is added.
    /// </summary>
    private IFilterContext createPasswordFilter() =>
        new FilterContextBuilderFactory()
            .Default()
            .AddGlobalPlaceholders(_settingsModel)
            .AddIntegrationCredentials(_sessionAccessor.Session?.Credentials?.Password ?? string.Empty)
            .AddPasswords(_connectionStringService.GetPasswords())
            .Build();

}
