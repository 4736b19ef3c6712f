/*
 * Checks whether an integration instance, as edited by the caller, would authenticate. The handler
 * loads the stored instance by id, or a fresh template for the type when none is found. It copies
 * the request's name, description and setting values onto it. It then builds two filter contexts
 * and reads the session overrides and client authorisation. A provider created for the instance
 * checks the login, and its status code becomes the response. The handler itself calls no save.
 */
using AutoMapper;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Integrations.BRILELIN;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Query;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN
{
    /// <summary>
    /// Carries the instance as edited by the caller; its Id, Type.Id, Name, Description and
    /// ConnectionSettings are all read by the handler.
    /// </summary>
    public class CheckIntegrationLoginRequest : IRequest<CheckIntegrationLoginResponse>
    {
        public IntegrationInstance Instance { get; set; }

        public CheckIntegrationLoginRequest(IntegrationInstance instance)
        {
            Instance = instance;
        }
    }
}

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers
{
    public class CheckIntegrationLoginRequestHandler : IRequestHandler<CheckIntegrationLoginRequest, CheckIntegrationLoginResponse>
    {
        /// <summary>
        /// These dependencies are only read, so the handler holds no state between calls beyond
        /// what it is injected with.
        /// </summary>
        private readonly IntegrationProviderFactory _integrationProviderFactory;
        private readonly IProfileService _profileService;
        private readonly System.Security.Principal.IPrincipal _user;
        private readonly Session.ISessionAccessor _sessionAccessor;
        private readonly IntegrationsRepository _integrationsRepository;
        private readonly IConnectionStringService _connectionStringService;
        private readonly SettingsModel _settingsModel;

        public CheckIntegrationLoginRequestHandler(IntegrationProviderFactory integrationProviderFactory,
            IProfileService profileService,
            System.Security.Principal.IPrincipal user,
            Session.ISessionAccessor sessionAccessor,
            IntegrationsRepository integrationsRepository,
            IConnectionStringService connectionStringService,
            SettingsModel settingsModel)
        {
            _integrationProviderFactory = integrationProviderFactory;
            _profileService = profileService;
            _user = user;
            _sessionAccessor = sessionAccessor;
            _integrationsRepository = integrationsRepository;
            _connectionStringService = connectionStringService;
            _settingsModel = settingsModel;
        }

        public async Task<CheckIntegrationLoginResponse> Handle(CheckIntegrationLoginRequest request, CancellationToken cancellationToken)
        {
            // A null result for the id falls through to a template built from the type id, so a
            // new, unsaved instance can be checked too.
            var instance = await _integrationsRepository.GetExistingIntegrationInstance(request.Instance.Id, cancellationToken) ??
                       await _integrationsRepository.GenerateNewIntegrationInstanceTemplate(request.Instance.Type.Id, cancellationToken);

            instance.Name = request.Instance.Name;
            instance.Description = request.Instance.Description;
            
            // The loop walks the stored or template settings, not the request's, so request
            // settings with unknown ids are ignored. Each stored setting needs a request setting
            // with the same id, or requestSetting is null and reading its Value throws.
            foreach (var setting in instance.Connection.Settings)
            {
                var requestSetting = request.Instance.ConnectionSettings.FirstOrDefault(cs => cs.Id == setting.Id);
                setting.Value = requestSetting.Value;
            }

            // The session may be null; it is passed on to the password filter, the overrides and
            // the client authorisation, all keyed to this instance's id.
            var session = getSession();
            var filter = await getFilter();
            var passwordFilter = await getPasswordFilter(session);
            var integrationSessionOverrides = IntegrationSettingsOverrides.FromSession(session, instance.Id);
            var clientAuthorisation = ClientAuthorisationFactory.FromSessionOrDefault(session, instance.Id);
            
            return await checkIntegrationAuth(instance, cancellationToken, filter, clientAuthorisation, integrationSessionOverrides, passwordFilter);
        }
        
        /// <summary>
        /// Builds the plain filter context from the current user's profile summary and the global
        /// placeholders in the settings model.
        /// </summary>
        private async Task<IFilterContext> getFilter()
        {
            var contextBuilderFactory = new FilterContextBuilderFactory();
            var filterContextBuilder = contextBuilderFactory.Default();
            
            var profile = await _profileService.GetSummary(_user.GetUserId());
            var fcPostProfile = filterContextBuilder.AddUser(profile);

            return fcPostProfile.AddGlobalPlaceholders(_settingsModel).Build();
        }
        
        /// <summary>
        /// Builds the same base context as getFilter, then adds the session's integration password
        /// and the connection string passwords. It reads the profile again rather than sharing
        /// getFilter's context.
        /// </summary>
        private async Task<IFilterContext> getPasswordFilter(Session.ISession? session)
        {
            var contextBuilderFactory = new FilterContextBuilderFactory();
            var filterContextBuilder = contextBuilderFactory.Default();
            
            var profile = await _profileService.GetSummary(_user.GetUserId());
            var fcPostProfile = filterContextBuilder.AddUser(profile);
            var fcPostGlobal = fcPostProfile.AddGlobalPlaceholders(_settingsModel);
            // Any null in the session, credentials or password chain gives an empty string here.
            var fcPostIntegrationCreds = fcPostGlobal
                .AddIntegrationCredentials(session?.Credentials?.Password ?? string.Empty);

            return fcPostIntegrationCreds.AddPasswords(_connectionStringService.GetPasswords()).Build();
        }

        /// <summary>
        /// Returns whatever session the accessor holds, possibly null.
        /// </summary>
        private Session.ISession? getSession()
        {
            var session = _sessionAccessor.Session;

            return session;
        }

        private async Task<CheckIntegrationLoginResponse> checkIntegrationAuth(IIntegrationInstance instance, CancellationToken cancellationToken, IFilterContext filter,
            WebApps.Integrations.Authentication.ClientAuthorisation clientAuthorisation, IDictionary<string, string>? overrides, IFilterContext passwordFilter)
        {
            // Both filter contexts travel in one options object, which is also reused below for
            // the interactive authorisation lookup.
            var options = new IntegrationOptions(filter, clientAuthorisation, overrides, passwordFilter);
            // The provider is created from the instance assembled above, so its edited settings are
            // checked, whether or not it has been saved.
            var integrationProvider = _integrationProviderFactory.Create(instance);
            
            var response = await integrationProvider.CheckUserAuth(options, cancellationToken);

            // Only Success yields Success = true; every other status is a failure.
            switch (response.StatusCode)
            {
                case global::PriraTor.IntegrationServices.Client.StatusCode.Success:
                    return new CheckIntegrationLoginResponse
                    {
                        Success = true
                    };
                // Unauthorized makes a second provider call to learn the interactive authorisation
                // type. RequiresOauth is true only when that type is OAuth2, and the message is
                // the first error or "Invalid credentials".
                case global::PriraTor.IntegrationServices.Client.StatusCode.Unauthorized:
                    var interactiveAuth = await integrationProvider.GetInteractiveAuthorisationParameters(options, cancellationToken);

                    return new CheckIntegrationLoginResponse
                    {
                        Success = false,
                        Response = response.Errors.FirstOrDefault() ?? "Invalid credentials",
                        RequiresOauth = interactiveAuth.Type == InteractiveAuthenticationTypes.OAuth2
                    };
                // Any other status reports the first error, with "Invalid credentials" used when
                // Errors is null or empty.
                default:
                    return new CheckIntegrationLoginResponse
                    {
                        Success = false,
                        Response = response.Errors?.FirstOrDefault() ?? "Invalid credentials"
                    };
            }
        }
    }
}
