/*
 * Decides whether the current user may submit a page action through an upload integration, and if
 * so which integration takes the upload. Handle loads the page, checks View permission, finds the
 * action and its first IntegrationUploadStage. An action without such a stage gets an empty
 * response and touches no session or integration. Otherwise it needs a valid session, resolves the
 * provider for the stage's instance id and builds two filter contexts from the user's profile
 * summary and settings. It then passes them, with session overrides and client authorisation, to
 * the provider's CheckUserAuth and maps the outcome to a response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Query;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class AuthorisedToSubmitHandler : IRequestHandler<AuthorisedToSubmit, AuthorisedToSubmitResponse>
{
  private readonly IPageManagementService _pageManagement;
  private readonly IPermissionsService _authz;
  private readonly IPrincipal _user;
  private readonly IntegrationProviderResolver _integrationProviderResolver;
  private readonly ISessionAccessor _sessionAccessor;
  /// <summary>
  /// Queried twice per upload check, once for each filter context, with the same user id.
  /// </summary>
  private readonly IProfileService _profileService;
  private readonly IConnectionStringService _connectionStringService;
  private readonly SettingsModel _settingsModel;

  public AuthorisedToSubmitHandler(IPageManagementService pageManagement, IPermissionsService authz,
    IPrincipal user, IntegrationProviderResolver integrationProviderResolver, ISessionAccessor sessionAccessor,
    IProfileService profileService, IConnectionStringService connectionStringService, SettingsModel settingsModel)
  {
    _pageManagement = pageManagement;
    _authz = authz;
    _user = user;
    _integrationProviderResolver = integrationProviderResolver;
    _sessionAccessor = sessionAccessor;
    _profileService = profileService;
    _connectionStringService = connectionStringService;
    _settingsModel = settingsModel;
  }
  
  public async Task<AuthorisedToSubmitResponse> Handle(AuthorisedToSubmit request, CancellationToken cancellationToken)
  {
    // Throws NotFound when the page service returns null for the id.
    var page = getPage(request.PageId);

    // Only page View permission is checked here; the guard runs before anything else, so a
    // forbidden caller never reaches the session or the integration.
    await guard(page);

    var action = getAction(request, page);

    var configuration = getUploadConfiguration(action);

    // No upload stage means nothing needs integration auth, so the response keeps its defaults
    // even when the session is invalid.
    if (configuration == null)
    {
      return authNotRequired();
    }

    // An upload stage without an instance id cannot be checked against any integration, so it is
    // treated as a server fault rather than skipped.
    if (!configuration.Settings.InstanceId.HasValue)
    {
      throw new HttpResponseException(HttpStatusCode.InternalServerError, "Integration not configured");
    }

    var instanceId = configuration.Settings.InstanceId.GetValueOrDefault();

    // Throws Unauthorized for a missing or invalid session; overrides, client authorisation and
    // the password filter all read from it.
    var session = getSession();

    var integrationProvider = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);

    var filter = await getFilter();

    var passwordFilter = await getPasswordFilter(session);

    // Overrides and client authorisation are both keyed by instanceId, so each integration
    // instance reads its own values from the session.
    var overrides = IntegrationSettingsOverrides.FromSession(session, instanceId);

    var clientAuthorisation = ClientAuthorisationFactory.FromSessionOrDefault(session, instanceId);

    var response = await checkIntegrationAuth(integrationProvider, cancellationToken, filter, clientAuthorisation,
      overrides, configuration, passwordFilter);

    return response;
  }
  
  /// <summary>
  /// An ActionId not present on the page yields 500, not 404; the first action with a matching Id
  /// wins.
  /// </summary>
  private static IActionConfiguration getAction(AuthorisedToSubmit request, IIndexingPage page)
  {
    var action = page.Actions.FirstOrDefault(a => a.Id == request.ActionId);

    if (action == null)
    {
      throw new HttpResponseException(HttpStatusCode.InternalServerError);
    }

    return action;
  }

  private ISession getSession()
  {
    var session = _sessionAccessor.Session;

    if (session == null || !session.Valid)
    {
      throw new HttpResponseException(HttpStatusCode.Unauthorized);
    }

    return session;
  }

  /// <summary>
  /// All properties keep their defaults, so SubmitType and the integration fields are not set,
  /// which is how this case differs from an upload response.
  /// </summary>
  private AuthorisedToSubmitResponse authNotRequired()
  {
    return new AuthorisedToSubmitResponse();
  }

  private Task guard(IPage page)
  {
    if (!_authz.Authorize(_user, IndexingResource.ForPage(page.Id), IndexingOperations.Page.View))
    {
      throw new HttpResponseException(HttpStatusCode.Forbidden);
    }

    return Task.CompletedTask;
  }

  private IIndexingPage getPage(string pageId)
  {
    var page = _pageManagement.GetPage<IIndexingPage>(pageId);

    if (page == null)
    {
      throw new HttpResponseException(HttpStatusCode.NotFound);
    }

    return page;
  }

  /// <summary>
  /// Success and Error both return an upload response naming the integration; Error adds the first
  /// error message and sets Error, so the caller can show it instead of failing. Any other status
  /// becomes a 500 carrying the first error; a null or empty Errors list gives a null message.
  /// </summary>
  private async Task<AuthorisedToSubmitResponse> checkIntegrationAuth(
    IIntegrationProvider integrationProvider,
    CancellationToken cancellationToken,
    IFilterContext filter,
    ClientAuthorisation clientAuthorisation,
    IDictionary<string, string> overrides,
    IntegrationUploadStage configuration,
    IFilterContext passwordFilter)
  {
    var options = new IntegrationOptions(filter, clientAuthorisation, overrides, passwordFilter);

    var checkAuthResult = await integrationProvider.CheckUserAuth(options, cancellationToken);

    switch (checkAuthResult.StatusCode)
    {
      case IntegrationServices.Client.StatusCode.Success:
        return new AuthorisedToSubmitResponse
        {
          SubmitType = "upload",
          UploadIntegrationId = configuration.Settings.InstanceId,
          UploadIntegrationName = integrationProvider.Name
        };
      
      case IntegrationServices.Client.StatusCode.Error:
        return new AuthorisedToSubmitResponse
        {
          SubmitType = "upload",
          UploadIntegrationId = configuration.Settings.InstanceId,
          UploadIntegrationName = integrationProvider.Name,
          Message = checkAuthResult.Errors?.FirstOrDefault(),
          Error = true
        };

      default:
        throw new HttpResponseException(HttpStatusCode.InternalServerError, checkAuthResult.Errors?.FirstOrDefault());
    }
  }
  
  /// <summary>
  /// Global placeholders are added before the user here but after the user in the password filter;
  /// this context carries no credentials or passwords.
  /// </summary>
  private async Task<IFilterContext> getFilter()
  {
    var contextBuilder = new FilterContextBuilderFactory()
      .Default()
      .AddGlobalPlaceholders(_settingsModel);

    var profile = await _profileService.GetSummary(IdentityHelper.GetUserId(_user));

    var context = contextBuilder
      .AddUser(profile)
      .Build();

    return context;
  }

  /// <summary>
  /// Session is already known valid when called from Handle; a missing credential or password is
  /// passed on as an empty string rather than null.
  /// </summary>
  private async Task<IFilterContext> getPasswordFilter(ISession session)
  {
    var contextBuilder = new FilterContextBuilderFactory()
      .Default();

    var profile = await _profileService.GetSummary(IdentityHelper.GetUserId(_user));

    var context = contextBuilder
      .AddUser(profile)
      .AddGlobalPlaceholders(_settingsModel)
      .AddIntegrationCredentials(session?.Credentials?.Password ?? string.Empty)
      .AddPasswords(_connectionStringService.GetPasswords())
      .Build();

    return context;
  }

  /// <summary>
  /// Takes the first IntegrationUploadStage in stage order, so later upload stages are ignored;
  /// returns null when the action has none.
  /// </summary>
  private IntegrationUploadStage getUploadConfiguration(IActionConfiguration action)
  {
    var uploadConfiguration = action.Stages.OfType<IntegrationUploadStage>().FirstOrDefault();

    return uploadConfiguration;
  }
}
